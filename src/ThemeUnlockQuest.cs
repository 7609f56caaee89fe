using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unlocks the themes one by one: the next theme the user does not own that has an unlock quest.
/// Themes are read from "Csv/theme", one "id,json" line each (see DataTheme).
/// </summary>
public class ThemeUnlockQuest : UnlockQuest<DataTheme>
{
	public ThemeUnlockQuest(JsonEncryptor datas) : base(datas)
	{ }

	protected override int defaultIdValue
	{
		get { return 40; }
	}

	public static List<DataTheme> GetThemeList()
	{
		List<DataTheme> themes = new List<DataTheme>();
		TextAsset table = GenericSingleton<AssetBundleManager>.Instance.GetAssetBundleData<TextAsset>("Csv/theme", false, ".txt");
		foreach (string line in table.text.Split('\n'))
		{
			if (line.Trim().Length > 0)
			{
				themes.Add(new DataTheme(line.Trim()));
			}
		}
		return themes;
	}

	protected override DataTheme GetTargetData(int targetId)
	{
		return GetThemeList().Find(theme => theme.id == targetId);
	}

	protected override bool ValidateTarget(int targetId)
	{
		if (GetTargetData(targetId) != null)
		{
			return !SingletonWithoutMono<UserDataManager>.Instance.GetThemeStatus().IsOwned(targetId);
		}
		// With no theme data for the target, the quest stays valid only while it is waiting for a
		// content update.
		return subquests.Get(0) is WaitContentUpdateForQuest;
	}

	/// <summary>
	/// A target with no theme data (after waiting for a content update) owns nothing.
	/// </summary>
	protected override void DoUnlock(int targetId)
	{
		if (GetTargetData(targetId) == null)
		{
			return;
		}
		SingletonWithoutMono<UserDataManager>.Instance.GetThemeStatus().Own(targetId);
	}

	protected override void GetNextQuests(out int targetId, out BaseQuest[] quests)
	{
		DataTheme nextTarget = GetNextLockedTheme();
		if (nextTarget == null)
		{
			targetId = -1;
			quests = new BaseQuest[] { new WaitContentUpdateForQuest(CSVType.THEME) };
			return;
		}
		targetId = nextTarget.id;
		quests = new BaseQuest[] { new QuestFromCsv(nextTarget.unlockQuestId) };
	}

	public static DataTheme GetNextLockedTheme()
	{
		ThemeStatus status = SingletonWithoutMono<UserDataManager>.Instance.GetThemeStatus();
		return GetThemeList().Find(theme => theme.unlockQuestId != 0 && !status.IsOwned(theme.id));
	}
}
