// Stand-in for the Unity engine (UnityEngine): AndroidJavaClass / AndroidJavaObject. A class name resolves to a
// stand-in object made by the factory registered in AndroidJavaRegistry; calls go to its members of the same
// name by reflection. An unknown class name throws AndroidJavaException, as on a device without the plug-in.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class AndroidJavaRegistry
	{
		private static readonly Dictionary<string, Func<object>> factories = new Dictionary<string, Func<object>>();

		public static void Register(string className, Func<object> factory) { factories[className] = factory; }

		internal static object Create(string className)
		{
			Func<object> factory;
			if (!factories.TryGetValue(className, out factory))
			{
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			}
			return factory();
		}
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) {}
	}

	public class AndroidJavaObject : IDisposable
	{
		private readonly object target;

		internal AndroidJavaObject(object target) { this.target = target; }

		public T Call<T>(string methodName, params object[] args) { return Convert<T>(Invoke(methodName, args)); }

		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }

		public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(Invoke(methodName, args)); }

		public void Dispose() {}

		private object Invoke(string methodName, object[] args)
		{
			foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
			{
				if (m.Name == methodName && m.GetParameters().Length == args.Length)
				{
					try
					{
						return m.Invoke(m.IsStatic ? null : target, args);
					}
					catch (TargetInvocationException e)
					{
						throw e.InnerException as AndroidJavaException ?? new AndroidJavaException(e.InnerException.ToString());
					}
				}
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
		}

		// Plain objects come back wrapped when the caller asks for AndroidJavaObjects.
		private static T Convert<T>(object value)
		{
			if (typeof(T) == typeof(AndroidJavaObject[]) && value is Array)
			{
				List<AndroidJavaObject> list = new List<AndroidJavaObject>();
				foreach (object item in (Array)value)
				{
					list.Add(new AndroidJavaObject(item));
				}
				return (T)(object)list.ToArray();
			}
			return value == null || value is T ? (T)value : (T)System.Convert.ChangeType(value, typeof(T));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(AndroidJavaRegistry.Create(className)) {}
	}
}
