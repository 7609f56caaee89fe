/*
 * Duck session: a draw is requested only when the user holds no ducks, and items may drop once per
 * ready session.
 */
using System;
using System.Collections.Generic;


public class DuckCollection : BaseCollection
{
	public bool hasDroppedAlready;

	public DuckCollection()
	{ }

	protected override void OnStart(Action<bool> onResponse)
	{
		int duckCount = SingletonWithoutMono<UserDataManager>.Instance.GetDuckCount();
		// With ducks already held, onResponse is never called, so the start step does not complete
		// and no list is created.
		if (duckCount != 0)
		{
			return;
		}

		SingletonWithoutMono<UserDataManager>.Instance.DrawADuck(onResponse);
	}

	protected override void OnFinish(List<object> collection, Action<bool> onResponse)
	{
		SingletonWithoutMono<UserDataManager>.Instance.FinishDuckCollect(collection, onResponse);
		EventPrizePopup.Reserve();
	}

	public override bool DoesAllowItemDrop()
	{
		if (!isReady)
		{
			return false;
		}
		return !hasDroppedAlready;
	}

	public void Redraw()
	{
		// Once set, the flag stays true, so Redraw reinitializes only while the collection is
		// neither ready nor already dropped.
		hasDroppedAlready |= isReady;
		if (!hasDroppedAlready)
		{
			Initialize();
		}
	}
}
