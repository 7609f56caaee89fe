/*
 * Loads the "constants" CSV into two tables keyed by column 2: type 0 rows become guarded integers
 * and every other type is stored as a string. Lookups return 0 or an empty string for keys that
 * are not there.
 */
using System.Collections.Generic;

namespace CsvDataManager
{
	public class Constants : SingletonWithoutMono<Constants>
	{
		public const string FACEBOOK_PAGE = "https://www.facebook.com/example-game-page/";

		private readonly Dictionary<string, GuardedInteger> constants = new Dictionary<string, GuardedInteger>();

		private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

		public Constants()
		{
			CsvUtil.ParseCsvData("constants", ParseConstants);
		}

		public void ParseConstants(CsvParser csvParser, CsvRow row, int categoryId)
		{
			int type = row.GetInt(1);
			string key = row.GetString(2);
			if (type == 0)
			{
				// Dictionary.Add throws if a key appears twice within the same table.
				constants.Add(key, (GuardedInteger)row.GetInt(3));
			}
			else
			{
				strings.Add(key, row.GetString(3));
			}
		}

		public int Get(string key)
		{
			if (!constants.ContainsKey(key))
			{
				return 0;
			}
			return (int)constants[key];
		}

		public string GetString(string key)
		{
			if (!strings.ContainsKey(key))
			{
				return string.Empty;
			}
			return strings[key];
		}

		public static string GetStoreLink()
		{
			return "market://details?id=com.example.game";
		}
	}
}
