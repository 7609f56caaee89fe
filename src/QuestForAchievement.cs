/*
 * Quest whose row comes from the achievement table, looked up by id. The lookup also records the
 * row's achievementId, which is not saved in JSON and stays null until GetQuestData runs.
 */
using System;
using CsvDataManager;


public class QuestForAchievement : QuestFromCsv
{
	public QuestForAchievement(DataAchievement data) : base(data.id)
	{ }

	public QuestForAchievement(JsonEncryptor datas) : base(datas)
	{ }

	public string achievementId
	{
		get;
		private set;
	}

	protected override DataQuest GetQuestData(int id)
	{
		DataAchievement data = CsvUtil.Find<DataAchievement>(SingletonWithoutMono<CsvDataManager.Achievements>.Instance.achievementsList, delegate(DataAchievement item) { return item.id == id; });
		if (data == null)
		{
			// Unknown ids throw instead of returning null.
			throw new ArgumentOutOfRangeException("Unknown id for achievement : " + id);
		}

		achievementId = data.achievementId;
		return data.quest;
	}
}
