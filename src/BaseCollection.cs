/*
 * Records timestamps in an encoded in-memory list and hands them to a subclass's server hooks as a
 * session. Construction starts a coroutine that first resends any list saved locally by an earlier
 * unfinished session, then calls OnStart, and only after that creates the list, so Add is ignored
 * until the start response succeeds. Dispose saves the list locally, sends it through OnFinish and
 * clears the saved copy once the send succeeds. Both paths share the list and a local slot keyed
 * by type name and user id.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class BaseCollection : IDisposable
{
	/// <summary>
	/// Cap on recorded entries: isReady turns false at 100 entries, after which Add does nothing.
	/// </summary>
	const int MAX_SIZE = 100;
	static readonly char[] randomKey = "RANDOM_KEY_PLACEHOLDER".ToCharArray();

	List<object> collection;

	protected bool isReady
	{
		// The list stays null until InitializeAux passes its start step, so being ready also means
		// the start request succeeded.
		get { return collection != null && collection.Count < MAX_SIZE; }
	}

	string className
	{
		// Full runtime type name, so each subclass gets its own local storage slot.
		get { return GetType().ToString(); }
	}

	public BaseCollection()
	{
		// No session starts when login is pending or the Facebook service is missing or
		// unauthenticated; collection stays null, so Add and Dispose do nothing.
		if (LateLoginProcess.NeedLogin())
		{
			return;
		}
		if (!IsFacebookEnabled())
		{
			return;
		}

		Initialize();
	}

	static bool IsFacebookEnabled()
	{
		SnsServerInterface current = SingletonWithoutMono<UserDataManager>.Instance.currentFacebookService;
		if (current == null)
		{
			return false;
		}
		return current.IsAuthenticated();
	}

	protected void Initialize()
	{
		CustomCoroutine.Start(delegate(CustomCoroutine.MoveNextTrigger moveNext)
		{
			return InitializeAux(moveNext);
		});
	}

	IEnumerator InitializeAux(CustomCoroutine.MoveNextTrigger moveNext)
	{
		List<object> previousData = LoadFromLocal(className);
		if (previousData != null)
		{
			// The saved copy is removed only after the resend succeeds; on failure moveNext is not
			// called, the coroutine does not go on, and the data stays saved for a later attempt.
			SendCollection(previousData, moveNext);
			yield return null;
			RemoveLocal(className);
		}

		InformStart(moveNext);
		yield return null;

		collection = new List<object>();
	}

	public void Dispose()
	{
		if (collection == null)
		{
			return;
		}

		CustomCoroutine.Start(delegate(CustomCoroutine.MoveNextTrigger moveNext)
		{
			return Finish(moveNext);
		});
	}

	IEnumerator Finish(CustomCoroutine.MoveNextTrigger moveNext)
	{
		// Saved first so the entries survive a failed send; RemoveLocal is reached only after a
		// successful response advances the coroutine.
		SaveToLocal(collection, className);

		SendCollection(collection, moveNext);
		yield return null;

		RemoveLocal(className);
	}

	void SendCollection(List<object> collection, CustomCoroutine.MoveNextTrigger moveNext)
	{
		List<object> decrypted = Decrypt(collection);
		OnFinish(decrypted, delegate (bool isSuccess)
		{
			if (isSuccess)
			{
				moveNext();
			}
		});
	}

	void InformStart(CustomCoroutine.MoveNextTrigger moveNext)
	{
		OnStart(delegate (bool isSuccess)
		{
			if (isSuccess)
			{
				moveNext();
			}
		});
	}

	protected abstract void OnStart(Action<bool> onResponse);
	protected abstract void OnFinish(List<object> collection, Action<bool> onResponse);

	public void Add(double currentTime)
	{
		if (!isReady)
		{
			return;
		}

		// The time is truncated to whole units before encoding, e.g. 12.9 is stored as 12.
		string encryptedTime = SingletonWithoutMono<JsonHelper>.Instance.EncryptValue((long)currentTime);
		collection.Add(encryptedTime);
	}

	static void RemoveLocal(string className)
	{
		string userId = SingletonWithoutMono<UserDataManager>.Instance.GetUserId();
		LocalPropertyManager.SetCollection(null, className, userId, randomKey);
	}

	static void SaveToLocal(List<object> collection, string className)
	{
		if (collection == null)
		{
			RemoveLocal(className);
			return;
		}
		if (collection.Count <= 0)
		{
			RemoveLocal(className);
			return;
		}

		// The stored JSON holds the same converted values that are passed to OnFinish;
		// LoadFromLocal encodes them again on load.
		string json = MiniJSON.Json.Serialize(Decrypt(collection));

		string userId = SingletonWithoutMono<UserDataManager>.Instance.GetUserId();
		LocalPropertyManager.SetCollection(json, className, userId, randomKey);
	}

	static List<object> Decrypt(List<object> collection)
	{
		if (collection == null)
		{
			return new List<object>(0);
		}

		List<object> decryptedList = new List<object>(collection.Count);
		foreach (object timeValue in collection)
		{
			decryptedList.Add(SingletonWithoutMono<JsonHelper>.Instance.EncryptValue(timeValue, false));
		}
		return decryptedList;
	}

	static List<object> LoadFromLocal(string className)
	{
		string userId = SingletonWithoutMono<UserDataManager>.Instance.GetUserId();
		string json = LocalPropertyManager.GetCollection(className, userId, randomKey);
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}

		List<object> decryptedList = MiniJSON.Json.Deserialize(json) as List<object>;
		if (decryptedList == null)
		{
			return null;
		}
		if (decryptedList.Count == 0)
		{
			return null;
		}

		// Each value is encoded again so the list matches the in-memory form that SendCollection
		// runs through Decrypt.
		List<object> encryptedList = new List<object>(decryptedList.Count);
		foreach (object timeValue in decryptedList)
		{
			string encryptedTime = SingletonWithoutMono<JsonHelper>.Instance.EncryptValue(timeValue);
			encryptedList.Add(encryptedTime);
		}

		return encryptedList;
	}


	public abstract bool DoesAllowItemDrop();
}
