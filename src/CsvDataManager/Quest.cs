using System.Collections.Generic;

namespace CsvDataManager
{
	/// <summary>
	/// Quest table, loaded once from the "quest" CSV.
	/// </summary>
	public class Quest : SingletonWithoutMono<Quest>
	{
		readonly List<DataQuest> questList = new List<DataQuest>();

		public Quest()
		{
			CsvUtil.ParseCsvData("quest", AddNewQuest);
		}

		/// <summary>
		/// Columns: 1 id, 2 description, 3 icon, 4 quest type, 5 quota, 6 subject ids ("a/b", blank for any).
		/// </summary>
		public void AddNewQuest(CsvParser csvParser, CsvRow row, int categoryId)
		{
			int id = row.GetInt(1);
			string description = row.GetString(2);
			string icon = row.GetString(3);
			int type = row.GetInt(4);
			int quota = row.GetInt(5);
			string ids = row.GetString(6);

			questList.Add(new DataQuest(id, description, icon, type, quota, ids));
		}

		public DataQuest GetQuest(int id)
		{
			return CsvUtil.Find(questList, data => data.id == id);
		}
	}
}
