using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

/// <summary>
/// Plain class singleton, created on first access; the constructor may be private.
/// </summary>
public class SingletonWithoutMono<T> where T : class
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				try
				{
					instance = (T)Activator.CreateInstance(typeof(T), true);
				}
				catch (TargetInvocationException e)
				{
					// The constructor's own exception reaches the caller, not the reflection wrapper.
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
			return instance;
		}
	}
}
