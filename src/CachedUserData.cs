using System.Collections.Generic;

/// <summary>
/// The user's data as the game server and this device keep it. In memory the values are encrypted
/// (JsonEncryptor); ToJson gives the plain JSON that is sent and saved.
/// </summary>
public class CachedUserData : JsonObjectWrapper
{
	const string COINS = "coins";
	const string ITEMS = "items";
	const string CHARACTER_EXPIRE_AT = "characterExpireAt";
	const string CURRENT_CHARACTER = "currentCharacter";
	const string UNLOCKED_CHARACTER = "unlockedCharacter";
	const string CHARACTER_UNLOCK_QUEST = "characterUnlockQuest";
	const string THEMES = "themes";
	const string EVENT_ITEMS = "eventItems";
	const string HIGH_SCORE = "highScore";
	const string ATTENDANCE_COUNT = "attendanceCount";
	const string ATTENDANCE_DAY = "attendanceDay";

	public CachedUserData()
	{ }

	public CachedUserData(JsonEncryptor datas) : base(datas)
	{ }

	public static CachedUserData FromJson(string json)
	{
		var plain = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
		SingletonWithoutMono<JsonHelper>.Instance.EncryptAllValues(plain, true);
		return new CachedUserData(new JsonEncryptor(plain));
	}

	public string ToJson()
	{
		var plain = SingletonWithoutMono<JsonHelper>.Instance.CloneDictinary(datas.encryptedJson);
		SingletonWithoutMono<JsonHelper>.Instance.EncryptAllValues(plain, false);
		return MiniJSON.Json.Serialize(plain);
	}

	public int coins
	{
		get { return datas.Get(COINS, 0); }
		set { datas.Set(COINS, value); }
	}

	/// <summary>
	/// Items counted by amount: coupons and theme doors.
	/// </summary>
	public UserItemList items
	{
		get { return new UserItemList(datas.GetList(ITEMS)); }
	}

	/// <summary>
	/// Purchase records: the unix time each character's ownership ends (long.MaxValue: for good).
	/// </summary>
	public JsonEncryptor characterExpireAt
	{
		get { return datas.GetSubJsonObject(CHARACTER_EXPIRE_AT); }
	}

	public int currentCharacterId
	{
		get { return datas.Get(CURRENT_CHARACTER, 0); }
		set { datas.Set(CURRENT_CHARACTER, value); }
	}

	/// <summary>
	/// A character unlocked but not yet shown to the player; 0 for none.
	/// </summary>
	public int unlockedCharacterId
	{
		get { return datas.Get(UNLOCKED_CHARACTER, 0); }
		set { datas.Set(UNLOCKED_CHARACTER, value); }
	}

	public JsonEncryptor characterUnlockQuest
	{
		get { return datas.GetSubJsonObject(CHARACTER_UNLOCK_QUEST); }
	}

	public ThemeStatus themeStatus
	{
		get { return new ThemeStatus(datas.GetSubJsonObject(THEMES)); }
	}

	public EventItemCounter eventItemCounter
	{
		get { return new EventItemCounter(datas.GetSubJsonObject(EVENT_ITEMS)); }
	}

	public HighScore highScore
	{
		get { return new HighScore(datas.GetSubJsonObject(HIGH_SCORE)); }
	}

	/// <summary>
	/// Days attended in the current week (1 to UserDataManager.ONE_WEEK), counted by the server.
	/// </summary>
	public int attendanceCount
	{
		get { return datas.Get(ATTENDANCE_COUNT, 0); }
		set { datas.Set(ATTENDANCE_COUNT, value); }
	}

	/// <summary>
	/// The last day (unix days) the server counted.
	/// </summary>
	public long attendanceDay
	{
		get { return datas.Get(ATTENDANCE_DAY, 0L); }
		set { datas.Set(ATTENDANCE_DAY, value); }
	}

	/// <summary>
	/// Coins add up, a character or theme becomes owned for good, other items add to the amount
	/// of the same item (and target) or are kept as a copy. An unknown item (null) gives nothing.
	/// </summary>
	public void GiveItem(UserItem item)
	{
		if (item is FreeCoins)
		{
			coins += item.amount;
			return;
		}
		if (item is FreeCharacter)
		{
			characterExpireAt.Set(((FreeCharacter)item).targetId.ToString(), long.MaxValue);
			return;
		}
		if (item is FreeTheme)
		{
			themeStatus.Own(((FreeTheme)item).targetId);
			return;
		}
		if (item == null)
		{
			return;
		}

		UserItemList list = items;
		UserItem owned = list.Find(current => current != null && current.id == item.id && TargetOf(current) == TargetOf(item));
		if (owned != null)
		{
			owned.amount += item.amount;
			return;
		}
		var copy = SingletonWithoutMono<JsonHelper>.Instance.CloneDictinary(item.datas.encryptedJson);
		list.Add(UserItem.CreatePolymorphicInstance(new JsonEncryptor(copy)));
	}

	static int TargetOf(UserItem item)
	{
		var withTarget = item as UserItemWithTargetId;
		return withTarget == null ? 0 : withTarget.targetId;
	}
}
