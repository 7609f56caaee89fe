using System.IO;
using UnityEngine;

public static class FileUtile
{
	/// <summary>
	/// Full path of a file the game writes: under the platform's persistent data folder.
	/// </summary>
	public static string GetPathForPlatform(string relativePath)
	{
		return Path.Combine(Application.persistentDataPath, relativePath);
	}
}
