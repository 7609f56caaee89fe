using System.Collections.Generic;

namespace CsvDataManager
{
	/// <summary>
	/// Loading tips, read once from the "tip" CSV. Each row names a localization key.
	/// </summary>
	public class TipMessage : SingletonWithoutMono<TipMessage>
	{
		readonly List<string> tipKeys = new List<string>();

		public TipMessage()
		{
			CsvUtil.ParseCsvData("tip", AddNewTip);
		}

		/// <summary>
		/// Columns: 1 id, 2 localization key of the tip text.
		/// </summary>
		public void AddNewTip(CsvParser csvParser, CsvRow row, int categoryId)
		{
			tipKeys.Add(row.GetString(2));
		}

		public string GetRandTipMessage()
		{
			int index = UnityEngine.Random.Range(0, tipKeys.Count);
			return Localization.Get(tipKeys[index]);
		}
	}
}
