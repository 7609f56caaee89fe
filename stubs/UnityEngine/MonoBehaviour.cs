// Stand-in for the Unity engine (UnityEngine): Behaviour, MonoBehaviour (lifecycle messages, coroutines, Invoke)
// and the yield instructions. EngineHost.Step drives them frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		internal bool awoken;
		internal bool live;		// OnEnable sent and OnDisable not yet
		internal bool started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && !destroyed)
				{
					if (value)
					{
						Activate();
					}
					else
					{
						Disable();
					}
				}
			}
		}

		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }

		internal override void Activate()
		{
			if (!awoken)
			{
				awoken = true;
				Message("Awake");
			}
			if (isEnabled && !live && !destroyed && gameObject.activeInHierarchy)
			{
				live = true;
				Message("OnEnable");
			}
		}

		internal override void Deactivate() { Disable(); }

		internal override void OnDestroyed()
		{
			Disable();
			if (awoken)
			{
				Message("OnDestroy");
			}
		}

		private void Disable()
		{
			if (live)
			{
				live = false;
				Message("OnDisable");
			}
		}

		internal void Message(string methodName)
		{
			if (this is MonoBehaviour)
			{
				Messages.Call(this, methodName, null, false);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal override void Deactivate()
		{
			base.Deactivate();
			StopAllCoroutines();
		}

		internal override void OnDestroyed()
		{
			base.OnDestroyed();
			StopAllCoroutines();
		}

		// Runs the routine up to its first yield now; the frame loop resumes it.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			EngineHost.coroutines.Add(c);
			c.Advance();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineHost.coroutines)
			{
				if (c.owner == this)
				{
					c.done = true;
				}
			}
		}

		public void Invoke(string methodName, float time)
		{
			EngineHost.Schedule(this, time, () => Messages.Call(this, methodName, null, false));
		}
	}

	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}

	// A running routine: a stack of nested IEnumerators and what the top one waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal bool done;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private object waitFor;
		private double waitUntil;
		private int resumeFrame;
		private readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready()
		{
			if (Time.frameCount < resumeFrame)
			{
				return false;
			}
			if (waitFor is WaitForSeconds)
			{
				return Time.now >= waitUntil;
			}
			if (waitFor is Coroutine)
			{
				return ((Coroutine)waitFor).done;
			}
			if (waitFor is AsyncOperation)
			{
				return ((AsyncOperation)waitFor).isDone;
			}
			return true;
		}

		// Runs until the next yield that waits, or to the end.
		internal void Advance()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish();
					return;
				}
				if (done)
				{
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Finish();
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				waitFor = current;
				resumeFrame = Time.frameCount + 1;
				if (current is WaitForSeconds)
				{
					waitUntil = Time.now + ((WaitForSeconds)current).seconds;
				}
				else if (current is Coroutine && !((Coroutine)current).done)
				{
					((Coroutine)current).waiters.Add(this);
				}
				return;
			}
		}

		// A routine waiting on this one goes on in the same frame, as in Unity.
		private void Finish()
		{
			done = true;
			foreach (Coroutine waiter in waiters)
			{
				if (!waiter.done && waiter.waitFor == this)
				{
					waiter.Advance();
				}
			}
		}
	}
}
