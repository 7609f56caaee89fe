/*
 * Links an achievement id to a quest and resolves the quest object from the Quest table at
 * construction. The Quest table is therefore loaded no later than the first achievement is built.
 */
using UnityEngine;

public class DataAchievement {
	public readonly int id;
	public readonly DataQuest quest;
	public readonly string achievementId;

	public DataAchievement(int id, int questId, string achievementId) {
		this.id = id;
		this.quest = SingletonWithoutMono<CsvDataManager.Quest>.Instance.GetQuest(questId);
		this.achievementId = achievementId;
	}
}
