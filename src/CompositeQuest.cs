/*
 * A quest that completes when every stored subquest is achieved. Subquests live as a JSON array
 * under the submission key and are rebuilt polymorphically on each read, so the subquests property
 * returns a fresh wrapper every time. Registering the composite registers each subquest with
 * OnSubquestCompleted, which rechecks the composite's own completion.
 */
using JsonArray = System.Collections.Generic.List<object>;

public class CompositeQuest : BaseQuest
{
	const string SUBQUEST = "submission";

	public class SubquestList : JsonArrayWrapper<BaseQuest>
	{
		public SubquestList()
		{ }

		public SubquestList(JsonArray list) : base(list)
		{ }

		protected override BaseQuest ConvertItem(JsonEncryptor item)
		{
			return BaseQuest.RestorePolymorphicInstance(item);
		}
	}

	public CompositeQuest(JsonEncryptor datas) : base(datas)
	{ }

	public CompositeQuest(int myId) : base(myId)
	{ }

	public CompositeQuest(int myId, int[] subquestIds) : base(myId)
	{
		AddQuestsFromCsv(subquests, subquestIds);
	}

	public SubquestList subquests
	{
		get { return new SubquestList(datas.GetList(SUBQUEST)); }
		set { datas.SetList(SUBQUEST, value.list); }
	}

	protected static void AddQuestsFromCsv(SubquestList quests, int[] subquestIds)
	{
		for (int i = 0; i < subquestIds.Length; i++)
		{
			int subquestId = subquestIds[i];
			quests.Add(new QuestFromCsv(subquestId));
		}
	}

	protected override void RegisterInternal()
	{
		RegisterSubquests(doUnregister: false);
	}

	protected override void UnregisterInternal()
	{
		RegisterSubquests(doUnregister: true);
	}

	void RegisterSubquests(bool doUnregister = false)
	{
		// Entries that restore to null are skipped; unregistering also skips achieved subquests,
		// which unregister themselves when they complete.
		SubquestList list = subquests;
		for (int i = 0; i < list.Count; i++)
		{
			BaseQuest quest = list.Get(i);
			if (quest == null)
			{
				continue;
			}
			if (!doUnregister)
			{
				quest.Register(OnSubquestCompleted);
			}
			else if (!quest.isAchieved)
			{
				quest.Unregister();
			}
		}
	}

	void OnSubquestCompleted(BaseQuest completedQuest)
	{
		CheckComplete();
	}

	public override int quota
	{
		get
		{
			// Counts raw stored entries, including any that restore to null, while currentAmount
			// counts only non-null achieved ones, e.g. three entries with one unreadable reach at
			// most 2 of 3.
			return datas.GetList(SUBQUEST).Count;
		}
	}

	public override int currentAmount
	{
		get
		{
			return GetNumOfAchievedSubquests();
		}
	}

	public bool hasAnySubquests
	{
		get { return quota > 0; }
	}

	int GetNumOfAchievedSubquests()
	{
		int count = 0;
		SubquestList list = subquests;
		for (int i = 0; i < list.Count; i++)
		{
			BaseQuest quest = list.Get(i);
			if (quest == null)
			{
				continue;
			}
			if (quest.isAchieved)
			{
				count += 1;
			}
		}
		return count;
	}

	public static SubquestList GetSubquestList(BaseQuest quest)
	{
		CompositeQuest composite = quest as CompositeQuest;
		if (composite == null)
		{
			return null;
		}
		// Returns null for quests that are not composite.
		return composite.subquests;
	}
}
