using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the given callbacks on the next frame instead of inside the caller.
/// </summary>
public class LazyInvokeCallback : GenericSingleton<LazyInvokeCallback>
{
	readonly Queue<Action> callbacks = new Queue<Action>();

	public void Call(Action callback)
	{
		callbacks.Enqueue(callback);
	}

	void Update()
	{
		// Callbacks queued while these run wait for the next frame.
		for (int count = callbacks.Count; count > 0; --count)
		{
			callbacks.Dequeue()();
		}
	}
}
