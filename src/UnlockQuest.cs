/// <summary>
/// Composite quest that walks through unlock targets one at a time. targetId in JSON names the
/// current target, and the subquests are its requirements. Once they are all achieved,
/// CheckCompletionAndAdvance unlocks the target and then swaps in the next target's subquests.
/// AdvanceQuest unregisters any pending subquests, asks the subclass for the next target and
/// quests, resets achievedTime so completion is judged from the new list, and registers again
/// without an outer callback. The character variant picks the first locked character other than
/// FACEBOOK_CHARACTER, or falls back to a single content-update wait quest with target -1 when none
/// remain.
/// </summary>
public abstract class UnlockQuest<T> : CompositeQuest
{
	const string TARGET_ID = "targetId";

	public UnlockQuest(JsonEncryptor datas) : base(datas)
	{ }

	public int targetId
	{
		get { return datas.Get(TARGET_ID, -1); }
		set { datas.Set(TARGET_ID, value); }
	}

	protected abstract T GetTargetData(int targetId);
	protected abstract bool ValidateTarget(int targetId);

	public T CheckCompletionAndAdvance()
	{
		// An empty list or a target that no longer validates is skipped without unlocking;
		// default(T) is returned in those cases and while requirements are still pending.
		if (!hasAnySubquests)
		{
			AdvanceQuest();
			return default(T);
		}

		int targetId = this.targetId;
		if (!ValidateTarget(targetId))
		{
			AdvanceQuest();
			return default(T);
		}
		if (!isAchieved)
		{
			return default(T);
		}

		DoUnlock(targetId);

		AdvanceQuest();
		return GetTargetData(targetId);
	}

	protected abstract void DoUnlock(int targetId);
	protected abstract void GetNextQuests(out int targetId, out BaseQuest[] quests);
	
	void AdvanceQuest()
	{
		if (hasAnySubquests && !isAchieved)
		{
			Unregister();
		}

		BaseQuest[] quests;
		int targetId;
		GetNextQuests(out targetId, out quests);

		this.targetId = targetId;

		SubquestList list = new SubquestList();
		for (int i = 0; i < quests.Length; i++)
		{
			list.Add(quests[i]);
		}
		subquests = list;

		// Without this reset the old stamp would keep isAchieved true, and Register would return
		// early without registering the new subquests.
		achievedTime = 0d;
		Register(onCompleteCallback: null);
	}
}


public class CharacterUnlockQuest : UnlockQuest<DataCharacter>
{
	public CharacterUnlockQuest(JsonEncryptor datas) : base(datas)
	{ }

	protected override int defaultIdValue
	{
		get { return 20; }
	}

	protected override DataCharacter GetTargetData(int targetId)
	{
		return SingletonWithoutMono<CsvDataManager.Character>.Instance.GetCharacter(targetId);
	}

	protected override bool ValidateTarget(int targetId)
	{
		
		DataCharacter data = SingletonWithoutMono<CsvDataManager.Character>.Instance.GetCharacter(targetId);
		if (data != null)
		{
			return data.lockedStatus == DataCharacter.Status.LOCKED;
		}
		
		// An unknown target such as -1 still validates while the list holds the content-update
		// wait, so the quest keeps waiting instead of advancing.
		BaseQuest waitContentUpdate = subquests.Get(0);
		return (waitContentUpdate is WaitContentUpdateForQuest);
	}

	protected override void DoUnlock(int targetId)
	{
		SingletonWithoutMono<UserDataManager>.Instance.UnlockCharacter(targetId);
	}

	protected override void GetNextQuests(out int targetId, out BaseQuest[] quests)
	{
		DataCharacter nextTarget = GetNextLockedCharacter();
		if (nextTarget == null)
		{
			targetId = -1;
		}
		else
		{
			targetId = nextTarget.id;
		}
		quests = GetNextQuests(nextTarget);
	}

	static BaseQuest[] GetNextQuests(DataCharacter nextTarget)
	{
		BaseQuest[] quests;
		if (nextTarget == null)
		{
			quests = new BaseQuest[] { new WaitContentUpdateForQuest(CSVType.CHARACTER) };
		}
		else
		{
			// A character with no quest ids gets an empty list, so the next
			// CheckCompletionAndAdvance advances again without unlocking it.
			quests = new BaseQuest[nextTarget.questIds.Length];
			for (int i = 0; i < quests.Length; i++)
			{
				quests[i] = new QuestFromCsv(nextTarget.questIds[i]);
			}
		}
		return quests;
	}

	static DataCharacter GetNextLockedCharacter()
	{
		System.Collections.Generic.List<DataCharacter> characters = SingletonWithoutMono<CsvDataManager.Character>.Instance.GetCharacterList();
		for (int i = 0; i < characters.Count; i++)
		{
			DataCharacter item = characters[i];
			if (item.id == CsvDataManager.Character.FACEBOOK_CHARACTER)
			{
				continue;
			}
			if (item.lockedStatus == DataCharacter.Status.LOCKED)
			{
				return item;
			}
		}
		return null;
	}
}
