// Stand-in for NGUI's localization (Localization.Get, UILocalize). The text comes from the
// Resources text asset "Localization": CSV whose first row is KEY followed by the language names.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> mDictionary;

	/// <summary>The text of the key in the first language, or the key itself when it has none.</summary>
	public static string Get(string key)
	{
		if (mDictionary == null) Load();

		string[] values;
		if (key == null || !mDictionary.TryGetValue(key, out values)) return key;
		return values[1];
	}

	static void Load()
	{
		mDictionary = new Dictionary<string, string[]>();

		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return;

		string[] lines = asset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] row = ReadRow(lines[i].TrimEnd('\r'));
			if (row.Length >= 2) mDictionary[row[0]] = row;
		}
	}

	// One CSV row: fields split by commas, quoted fields may hold commas and doubled quotes.
	static string[] ReadRow(string line)
	{
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; ++i)
		{
			char c = line[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); ++i; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { fields.Add(field.ToString()); field.Length = 0; }
			else field.Append(c);
		}
		fields.Add(field.ToString());
		return fields.ToArray();
	}
}

/// <summary>Sets the text of the UILabel beside it from Localization.</summary>
public class UILocalize : MonoBehaviour
{
	public string key;

	void OnEnable() { OnLocalize(); }

	void Start() { OnLocalize(); }

	public void SetKey(string newKey)
	{
		key = newKey;
		OnLocalize();
	}

	void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
	}
}
