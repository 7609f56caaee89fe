/*
 * Passes a message to Unity's console as an ordinary info log entry.
 */
using UnityEngine;

public static class DebugUtil
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
