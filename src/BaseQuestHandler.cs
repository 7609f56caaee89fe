/*
 * Base for handlers that turn an event's arguments into a quest's new progress count. Helpers
 * count matching ids, keep the higher value capped at the quota, and clamp unsigned parameters.
 */
using UnityEngine;

public abstract class BaseQuestHandler
{
	public abstract OzEventType requireEventType
	{
		get;
	}

	public abstract int HandleEvent(object[] args, DataQuest questData, int currentAmount);

	protected BaseQuestHandler()
	{ }

	public virtual int AdjustQuota(int rawQuota)
	{
		return rawQuota;
	}

	protected static int CountIfContainedId(int id, DataQuest questData, int currentAmount)
	{
		if (questData.IsContainedIdOrAllowedAll(id))
		{
			return currentAmount + 1;
		}
		return currentAmount;
	}

	protected static int CalculateCurrentValue(int value, int currentAmountValue, DataQuest quest)
	{
		int current = Mathf.Max(value, currentAmountValue);
		// e.g. value 7, current 5 and quota 6 give 6.
		return Mathf.Min(current, quest.quota);
	}

	protected static int ConvertUintParamToInt(object param)
	{
		// Unboxing needs a boxed uint; values above int.MaxValue are clamped, e.g. 3000000000
		// becomes 2147483647.
		uint unsignedValue = (uint) param;
		if (unsignedValue > int.MaxValue)
		{
			return int.MaxValue;
		}
		return (int) unsignedValue;
	}
}
