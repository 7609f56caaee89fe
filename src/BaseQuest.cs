/*
 * Base for quests whose state lives in a JSON object under the keys id, type and achievedTime.
 * Register stores a completion callback and lets the subclass subscribe. Subclasses call
 * CheckComplete when progress changes; once the quota is met it stamps the server time, fires the
 * callback and unregisters. The type value written by GetClassType lets RestorePolymorphicInstance
 * rebuild the right subclass from saved JSON, so the two mappings must stay in step.
 */
using UnityEngine;

public abstract class BaseQuest : JsonObjectWrapper, QuestLookupInterface
{
	const string ID = "id";
	const string CLASS_TYPE = "type";
	const string ACHIEVED_TIME = "achievedTime";

	public delegate void QuestCompleteCallback(BaseQuest self);
	QuestCompleteCallback onCompleteCallback;

	public BaseQuest(JsonEncryptor datas) : base(datas)
	{ }

	public BaseQuest(int id)
	{
		this.id = id;
		this.classType = GetClassType(this);
	}

	/// <summary>
	/// Returned by id when the JSON has no id key.
	/// </summary>
	protected virtual int defaultIdValue
	{
		get { return 0; }
	}

	public int id
	{
		get { return datas.Get(ID, defaultIdValue); }
		private set { datas.Set(ID, value); }
	}

	int classType
	{
		set { datas.Set(CLASS_TYPE, value); }
	}

	protected double achievedTime
	{
		get { return datas.Get(ACHIEVED_TIME, 0L); }
		set { datas.Set(ACHIEVED_TIME, (long) value); }
	}

	public void Register(QuestCompleteCallback onCompleteCallback)
	{
		if (isAchieved)
		{
			return;
		}
		this.onCompleteCallback = onCompleteCallback;

		RegisterInternal();
	}

	protected abstract void RegisterInternal();

	protected void CheckComplete()
	{
		// Runs once: after achievedTime is stamped, later calls return early, and isAchieved stays
		// true even if currentAmount later drops.
		if (!isAchieved || achievedTime != 0)
		{
			return;
		}
		
		achievedTime = SingletonWithoutMono<UserDataManager>.Instance.GetCurrentServerTime();
		if (onCompleteCallback != null)
		{
			onCompleteCallback(this);
		}
		Unregister();
	}

	public void Unregister()
	{
		UnregisterInternal();
		onCompleteCallback = null;
	}


	protected abstract void UnregisterInternal();

	public float progressRatio
	{
		// Plain float division, so a quota of 0 gives NaN or Infinity.
		get { return (float) currentAmount / (float) quota; }
	}

	public abstract int quota
	{
		get;
	}

	public abstract int currentAmount
	{
		get;
	}

	public bool isAchieved
	{
		get
		{
			if (achievedTime > 0)
			{
				return true;
			}
			return currentAmount >= quota;
		}
	}

	public bool HasAchievedSince(double time)
	{
		// Unachieved quests keep achievedTime at 0, so any positive time yields false for them.
		if (time <= 0)
		{
			return false;
		}
		return achievedTime >= time;
	}

	static int GetClassType(BaseQuest instance)
	{
		// Matches exact types only, so a further subclass of any of these types throws.
		if (instance.GetType() == typeof (WaitContentUpdateForQuest))
		{
			return 0;
		}
		if (instance.GetType() == typeof (QuestFromCsv))
		{
			return 1;
		}
		if (instance.GetType() == typeof (CompositeQuest))
		{
			return 2;
		}
		if (instance.GetType() == typeof (CharacterUnlockQuest))
		{
			return 3;
		}
		if (instance.GetType() == typeof (ThemeUnlockQuest))
		{
			return 4;
		}
		if (instance.GetType() == typeof (QuestForAchievement))
		{
			return 5;
		}
		throw new System.ArgumentOutOfRangeException("Unknown Quest Type Detected '" + instance + "'");
	}

	public static BaseQuest RestorePolymorphicInstance(JsonEncryptor datas)
	{
		// A missing type key reads as -1; it and any unknown value both yield null rather than
		// throwing.
		int quest_type = datas.Get(CLASS_TYPE, -1);
		switch (quest_type)
		{
		case 0:
			return new WaitContentUpdateForQuest(datas);
		case 1:
			return new QuestFromCsv(datas);
		case 2:
			return new CompositeQuest(datas);
		case 3:
			return new CharacterUnlockQuest(datas);
		case 4:
			return new ThemeUnlockQuest(datas);
		case 5:
			return new QuestForAchievement(datas);
		case -1:
			return null;
		default:
			return null;
		}
	}
}
