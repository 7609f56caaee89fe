using System;
using System.Collections;

/// <summary>
/// A coroutine driven by its own callbacks instead of frames: the first step runs at Start, and
/// each later step runs when the routine's MoveNextTrigger is invoked. A trigger fired while a step
/// is still running (a synchronous answer) runs the next step as soon as that step returns.
/// </summary>
public class CustomCoroutine
{
	public delegate void MoveNextTrigger();

	IEnumerator routine;
	bool isRunning;
	int pendingSteps;

	public static void Start(Func<MoveNextTrigger, IEnumerator> body)
	{
		CustomCoroutine coroutine = new CustomCoroutine();
		coroutine.routine = body(coroutine.MoveNext);
		coroutine.MoveNext();
	}

	void MoveNext()
	{
		++pendingSteps;
		if (isRunning)
		{
			return;
		}

		isRunning = true;
		try
		{
			while (pendingSteps > 0)
			{
				--pendingSteps;
				if (!routine.MoveNext())
				{
					pendingSteps = 0;
				}
			}
		}
		finally
		{
			isRunning = false;
		}
	}
}
