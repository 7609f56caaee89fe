using UnityEngine;

/// <summary>
/// The game's language: Korean on Korean devices, English everywhere else.
/// </summary>
public static class LanguageSelector
{
	public static SystemLanguage current
	{
		get
		{
			return Application.systemLanguage == SystemLanguage.Korean ? SystemLanguage.Korean : SystemLanguage.English;
		}
	}
}
