/*
 * Honey session that starts and finishes through UserDataManager and allows item drops whenever
 * the collection is ready, which ends once it holds 100 entries.
 */
using System;
using System.Collections.Generic;

public class HoneyCollection : BaseCollection
{
	public HoneyCollection()
	{ }

	protected override void OnStart(Action<bool> onResponse)
	{
		SingletonWithoutMono<UserDataManager>.Instance.StartHoneyCollect(onResponse);
	}

	protected override void OnFinish(List<object> collection, Action<bool> onResponse)
	{
		SingletonWithoutMono<UserDataManager>.Instance.FinishHoneyCollect(collection, onResponse);
	}

	public override bool DoesAllowItemDrop()
	{
		return isReady;
	}
}
