using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Settings and caches kept on this device (PlayerPrefs).
/// </summary>
public static class LocalPropertyManager
{
	const string MUTE_BGM = "MuteBgmSound";
	const string MUTE_EFFECT = "MuteEffectSound";
	const string ATTENDANCE_COUNT = "AttendanceCount";
	const string COLLECTION = "Collection_";

	public static bool IsMuteBgmSound()
	{
		return PlayerPrefs.GetInt(MUTE_BGM, 0) != 0;
	}

	public static bool IsMuteEffectSound()
	{
		return PlayerPrefs.GetInt(MUTE_EFFECT, 0) != 0;
	}

	/// <summary>
	/// The attendance count whose popup was last shown.
	/// </summary>
	public static int attendanceCount
	{
		get { return PlayerPrefs.GetInt(ATTENDANCE_COUNT, 0); }
		set
		{
			PlayerPrefs.SetInt(ATTENDANCE_COUNT, value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Stores the json of a collection per class and user, encrypted with the given key; null removes it.
	/// </summary>
	public static void SetCollection(string json, string className, string userId, char[] key)
	{
		string prefKey = COLLECTION + className + "_" + userId;
		if (json == null)
		{
			PlayerPrefs.DeleteKey(prefKey);
		}
		else
		{
			PlayerPrefs.SetString(prefKey, AES256Cipher.AES_encrypt(json, Encoding.UTF8.GetBytes(key)));
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Null when nothing is stored or the stored text does not decrypt with this key.
	/// </summary>
	public static string GetCollection(string className, string userId, char[] key)
	{
		string prefKey = COLLECTION + className + "_" + userId;
		if (!PlayerPrefs.HasKey(prefKey))
		{
			return null;
		}
		try
		{
			return AES256Cipher.AES_decrypt(PlayerPrefs.GetString(prefKey), Encoding.UTF8.GetBytes(key));
		}
		catch (CryptographicException)
		{
			return null;
		}
	}
}
