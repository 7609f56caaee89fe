using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The user's data on this device: kept encrypted in PlayerPrefs and, once the user logged in
/// (LateLoginProcess), sent to the game server after each change. Coins and items are given and
/// taken here; honey and duck collections, friends and purchases go through the game server.
/// </summary>
public class UserDataManager : SingletonWithoutMono<UserDataManager>
{
	public const int ONE_WEEK = 7;

	const string USER_ID = "UserId";
	const string USER_DATA = "UserData";
	static readonly byte[] LOCAL_KEY = Encoding.UTF8.GetBytes("USER_DATA_KEY");

	readonly DNPServerCommunicator gameServer = StartupUtil.GetGameServerCommunicator<DNPServerCommunicator>();
	CachedUserData cached;
	CharacterUnlockQuest characterUnlockQuest;
	double serverTimeOffset;

	public FacebookService currentFacebookService { get; private set; }
	public PlatformGameService currentPlatformGameService { get; private set; }

	/// <summary>
	/// Facebook friends who play, with the player, best score first; null until loaded.
	/// </summary>
	public List<DataRankingFriend> friendsLeaderboard;

	/// <summary>
	/// Facebook friends who do not play yet.
	/// </summary>
	public List<DataInviteFriend> friendsToInvite;

	public bool isLoggedIn { get; private set; }

	UserDataManager()
	{
		LoadLocalUserData();
	}

	/// <summary>
	/// Starts a session (the start of the app): the data saved on this device, not logged in,
	/// signed out of the sign-in services.
	/// </summary>
	public void LoadLocalUserData()
	{
		cached = new CachedUserData();
		string saved = PlayerPrefs.GetString(USER_DATA, null);
		if (!string.IsNullOrEmpty(saved))
		{
			try
			{
				cached = CachedUserData.FromJson(AES256Cipher.AES_decrypt(saved, LOCAL_KEY));
			}
			catch (CryptographicException)
			{
			}
		}
		characterUnlockQuest = null;
		isLoggedIn = false;
		serverTimeOffset = 0;
		friendsLeaderboard = null;
		friendsToInvite = null;
		currentFacebookService = new FacebookService();
		currentPlatformGameService = new PlatformGameService();
	}

	/// <summary>
	/// Empty until the game server gave this device a user id.
	/// </summary>
	public string GetUserId()
	{
		return PlayerPrefs.GetString(USER_ID, string.Empty);
	}

	/// <summary>
	/// The data itself, for screens that show coins, items and counts.
	/// </summary>
	public CachedUserData userData
	{
		get { return cached; }
	}

	/// <summary>
	/// The login answer of the game server: its user id, the user's data and its clock.
	/// </summary>
	public void OnLoggedIn(string userId, CachedUserData userData, double serverTime)
	{
		PlayerPrefs.SetString(USER_ID, userId);
		serverTimeOffset = serverTime - LocalTime();
		isLoggedIn = true;
		OverwriteCachedUserData(userData);
		if (currentFacebookService.IsAuthenticated())
		{
			UpdateUserProfile(false);
		}
	}

	public void OverwriteCachedUserData(CachedUserData userData)
	{
		cached = userData;
		characterUnlockQuest = null;
		Save();
	}

	void Save()
	{
		string json = cached.ToJson();
		PlayerPrefs.SetString(USER_DATA, AES256Cipher.AES_encrypt(json, LOCAL_KEY));
		PlayerPrefs.Save();
		if (isLoggedIn)
		{
			gameServer.SaveUserData(GetUserId(), json, null);
		}
	}

	/// <summary>
	/// Sends this device's data to the game server before a purchase; null on success, else the
	/// error key.
	/// </summary>
	public void PreparePurchase(Action<string> onFinished)
	{
		if (!isLoggedIn)
		{
			onFinished("ERROR_REQUIRE_LOGIN");
			return;
		}
		gameServer.SaveUserData(GetUserId(), cached.ToJson(), onFinished);
	}

	static double LocalTime()
	{
		return Converter.ConvertDateTimeToDouble(DateTime.UtcNow);
	}

	/// <summary>
	/// Unix seconds by the game server's clock (this device's clock before the first login).
	/// </summary>
	public double GetCurrentServerTime()
	{
		return LocalTime() + serverTimeOffset;
	}

	public int GetAttendanceCount()
	{
		return cached.attendanceCount;
	}

	/// <summary>
	/// Takes the fee and counts the revive; refuses, taking nothing, when coins are short.
	/// </summary>
	public bool PayForRevive(uint fee)
	{
		if (cached.coins < fee)
		{
			return false;
		}
		cached.coins -= (int)fee;
		GenericSingleton<GameStatisticsManager>.Instance.AddContinueCount();
		Save();
		return true;
	}

	/// <summary>
	/// Buys the character for good; refuses, taking nothing, when coins are short.
	/// </summary>
	public bool PurchaseCharacter(int characterId, int price)
	{
		if (cached.coins < price)
		{
			return false;
		}
		cached.coins -= price;
		cached.characterExpireAt.Set(characterId.ToString(), long.MaxValue);
		Save();
		return true;
	}

	/// <summary>
	/// Gives free items, package contents and gifts (see CachedUserData.GiveItem).
	/// </summary>
	public void GiveItems(IEnumerable<UserItem> items)
	{
		foreach (UserItem item in items)
		{
			cached.GiveItem(item);
		}
		Save();
	}

	/// <summary>
	/// False when the character has no purchase record; otherwise remain is the seconds its
	/// ownership still lasts (0 or less: ended, the character is only unlocked).
	/// </summary>
	public bool GetCharacterPurchasedTime(int characterId, out double remain)
	{
		remain = 0;
		JsonEncryptor records = cached.characterExpireAt;
		string key = characterId.ToString();
		if (!records.ContainsKey(key))
		{
			return false;
		}
		long expireAt = records.Get(key, 0L);
		remain = expireAt == long.MaxValue ? double.MaxValue : expireAt - GetCurrentServerTime();
		return true;
	}

	/// <summary>
	/// Unlocks the character (a purchase record that has already ended) and keeps its id for the
	/// unlock performance. An id with no character data is ignored.
	/// </summary>
	public void UnlockCharacter(int characterId)
	{
		if (SingletonWithoutMono<CsvDataManager.Character>.Instance.GetCharacter(characterId) == null)
		{
			return;
		}
		JsonEncryptor records = cached.characterExpireAt;
		if (!records.ContainsKey(characterId.ToString()))
		{
			records.Set(characterId.ToString(), (long)GetCurrentServerTime());
		}
		cached.unlockedCharacterId = characterId;
		Save();

		// A lobby already open shows the unlock now, as it does on entering the lobby.
		LobbyManager lobby = UnityEngine.Object.FindObjectOfType<LobbyManager>();
		if (null != lobby)
		{
			lobby.Refresh();
		}
	}

	public int GetUnlockedCharacterId()
	{
		return cached.unlockedCharacterId;
	}

	public void CharacterUnlockPerformed()
	{
		cached.unlockedCharacterId = 0;
		Save();
	}

	public int GetCurrentCharacterId()
	{
		return cached.currentCharacterId;
	}

	public void SetCurrentCharacterId(int characterId)
	{
		cached.currentCharacterId = characterId;
		Save();
	}

	public CharacterUnlockQuest GetCharacterUnlockQuest()
	{
		if (characterUnlockQuest == null)
		{
			characterUnlockQuest = new CharacterUnlockQuest(cached.characterUnlockQuest);
		}
		return characterUnlockQuest;
	}

	public ThemeStatus GetThemeStatus()
	{
		return cached.themeStatus;
	}

	public int GetDuckCount()
	{
		return cached.eventItemCounter.ducks;
	}

	public void StartHoneyCollect(Action<bool> onResponse)
	{
		gameServer.StartCollect(GetUserId(), DNPServerCommunicator.HONEY, onResponse);
	}

	public void FinishHoneyCollect(List<object> collection, Action<bool> onResponse)
	{
		FinishCollect(DNPServerCommunicator.HONEY, collection, total => cached.eventItemCounter.honeys = total, onResponse);
	}

	/// <summary>
	/// Asks the game server to draw a duck for the next run.
	/// </summary>
	public void DrawADuck(Action<bool> onResponse)
	{
		gameServer.StartCollect(GetUserId(), DNPServerCommunicator.DUCK, onResponse);
	}

	public void FinishDuckCollect(List<object> collection, Action<bool> onResponse)
	{
		FinishCollect(DNPServerCommunicator.DUCK, collection, total => cached.eventItemCounter.ducks = total, onResponse);
	}

	/// <summary>
	/// Sends a finished collection; the server's new total is kept when it answers one.
	/// </summary>
	void FinishCollect(string kind, List<object> collection, Action<int> keepTotal, Action<bool> onResponse)
	{
		gameServer.FinishCollect(GetUserId(), kind, collection, total =>
		{
			if (total >= 0)
			{
				keepTotal(total);
				Save();
			}
			onResponse(total >= 0);
		});
	}

	/// <summary>
	/// Tells the game server which Facebook account (none after logout) the user has. The first
	/// link of an account unlocks the Facebook character. loadFriends also reloads the friends.
	/// </summary>
	public void UpdateUserProfile(bool loadFriends)
	{
		if (isLoggedIn)
		{
			FacebookService facebook = currentFacebookService;
			string facebookId = facebook.IsAuthenticated() ? facebook.userId : null;
			gameServer.UpdateProfile(GetUserId(), facebookId, facebook.userName, firstLink =>
			{
				if (firstLink)
				{
					UnlockCharacter(CsvDataManager.Character.FACEBOOK_CHARACTER);
				}
			});
		}
		if (loadFriends)
		{
			LoadFriendsData(null, null);
		}
	}

	/// <summary>
	/// Loads the Facebook friends' ranking and who to invite; onLoaded runs when they came,
	/// onFinished in every case.
	/// </summary>
	public void LoadFriendsData(Action onLoaded, Action onFinished)
	{
		FacebookService facebook = currentFacebookService;
		if (!facebook.IsAuthenticated())
		{
			if (onFinished != null)
			{
				onFinished();
			}
			return;
		}

		var ids = new List<string>(facebook.friends.Keys);
		ids.Add(facebook.userId);
		gameServer.LoadRanking(ids, (entries, borders) =>
		{
			var ranking = entries.ConvertAll(entry => new DataRankingFriend(entry));
			ranking.Sort((a, b) => b.score.CompareTo(a.score));
			friendsLeaderboard = ranking;

			friendsToInvite = new List<DataInviteFriend>();
			foreach (KeyValuePair<string, string> friend in facebook.friends)
			{
				if (!ranking.Exists(ranked => ranked.userId == friend.Key))
				{
					var invite = new DataInviteFriend(new DataFriend(friend.Key, friend.Value, string.Empty, false).data);
					invite.invited = false;
					friendsToInvite.Add(invite);
				}
			}
			LocalLeaderboardCache.SetScoreBorders(borders);

			if (onLoaded != null)
			{
				onLoaded();
			}
			if (onFinished != null)
			{
				onFinished();
			}
		});
	}
}
