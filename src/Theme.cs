using System;
using System.Collections.Generic;

/// <summary>
/// A level theme; its data is read by ThemeInformation into DataTheme.
/// </summary>
public class Theme
{
	/// <summary>
	/// Look of a theme, named in its JSON as "environment".
	/// </summary>
	public enum ThemeEnvironment
	{
		DAY,
		NIGHT,
	}
}

/// <summary>
/// Reads a theme from JSON:
/// {"file":..,"name":..,"thumb":..,"effect":..,"unlockQuest":id,"environment":"DAY","roadObjects":[ids],"sequences":[sequence,..]}
/// A sequence is {"count":n,"random":bool,"arrangement":[pattern name or a list of sequences,..]}.
/// </summary>
public static class ThemeInformation
{
	public static void DeserializeTheme(string json, out string fileName, out string themeName, out string thumbImage, out string effect,
		out int unlockQuestId, out Theme.ThemeEnvironment environment, out List<object> roadObjectList, out List<object> sequences)
	{
		var theme = (Dictionary<string, object>)MiniJSON.Json.Deserialize(json);
		fileName = (string)theme["file"];
		themeName = (string)theme["name"];
		thumbImage = (string)theme["thumb"];
		effect = (string)theme["effect"];
		unlockQuestId = (int)(long)theme["unlockQuest"];
		environment = (Theme.ThemeEnvironment)Enum.Parse(typeof(Theme.ThemeEnvironment), (string)theme["environment"]);
		// A theme without road objects gives an empty enumeration.
		roadObjectList = theme.ContainsKey("roadObjects") ? (List<object>)theme["roadObjects"] : null;
		sequences = (List<object>)theme["sequences"];
	}

	public static void DeserializeSequence(object sequence, out int count, out bool isRandomized, out List<object> arrangement)
	{
		var data = (Dictionary<string, object>)sequence;
		count = (int)(long)data["count"];
		isRandomized = (bool)data["random"];
		arrangement = (List<object>)data["arrangement"];
	}
}
