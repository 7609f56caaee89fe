/*
 * Tests UserDataManager across fresh app sessions against the game server communicator that
 * StartupUtil provides. Each test starts from NewSession, which resets the engine and the server
 * clock offset and loads local user data; most tests also log in. The tests cover event item
 * collections, item and package delivery, a purchase charged late by the store, the Facebook
 * button and friends ranking, the achievement button, character unlocks and attendance counting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UserDataTests
{
	/// <summary>
	/// One communicator is shared by every test, so state it keeps, such as chargingErrors and
	/// clockOffset, carries over between tests unless it is reset.
	/// </summary>
	static readonly DNPServerCommunicator server = StartupUtil.GetGameServerCommunicator<DNPServerCommunicator>();

	// A new app start on a fresh device.
	static UserDataManager NewSession()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", null); // Reset then makes a fresh temp folder
		EngineHost.Reset();
		// clockOffset shifts server time. The attendance test advances it, so each session sets it
		// back to 0.
		server.clockOffset = 0;
		UserDataManager manager = SingletonWithoutMono<UserDataManager>.Instance;
		manager.LoadLocalUserData();
		return manager;
	}

	static void Login()
	{
		LateLoginProcess.SimpleLogin(() => { });
		// Two engine steps let the login finish before NeedLogin is checked.
		EngineHost.Run(2);
		Assert.False(LateLoginProcess.NeedLogin());
	}

	static DataCharacter Character(int id)
	{
		return SingletonWithoutMono<CsvDataManager.Character>.Instance.GetCharacter(id);
	}

	[Fact]
	public void HoneyAndDuckCollectionsCountThroughTheServer()
	{
		UserDataManager manager = NewSession();
		Login();
		Assert.False(new HoneyCollection().DoesAllowItemDrop()); // needs Facebook
		manager.currentFacebookService.Login(ok => { });

		var honey = new HoneyCollection();
		Assert.True(honey.DoesAllowItemDrop());
		honey.Add(manager.GetCurrentServerTime());
		honey.Add(manager.GetCurrentServerTime());
		honey.Add(manager.GetCurrentServerTime() - 3600); // before the collection opened
		// Counts reach eventItemCounter only on Dispose: two honeys at current time count, and the
		// one stamped an hour early does not.
		honey.Dispose();
		Assert.Equal(2, manager.userData.eventItemCounter.honeys);

		var duck = new DuckCollection();
		Assert.True(duck.DoesAllowItemDrop());
		duck.Add(manager.GetCurrentServerTime());
		// After one duck, Redraw turns further drops off.
		duck.Redraw();
		Assert.False(duck.DoesAllowItemDrop());
		duck.Dispose();
		Assert.Equal(1, manager.GetDuckCount());
		// The lobby built afterwards shows the prize popup, and clicking close hides it.
		LobbyLevel.Build();
		EngineHost.Step();
		GameObject prize = GameObject.Find("EventPrizePopup"); // the prize shows in the lobby
		GameObject.Find("EventPrizeClose").SendMessage("OnClick");
		Assert.False(prize.activeSelf);
		Assert.False(new DuckCollection().DoesAllowItemDrop()); // a user with a duck draws none
	}

	[Fact]
	public void FullHoneyCollectionIsCountedOnDispose()
	{
		UserDataManager manager = NewSession();
		Login();
		manager.currentFacebookService.Login(ok => { });
		var honey = new HoneyCollection();
		for (int i = 0; i < 120; i++)
		{
			honey.Add(manager.GetCurrentServerTime());
		}
		// 120 honeys are added, but only 100 are counted.
		honey.Dispose();
		Assert.Equal(100, manager.userData.eventItemCounter.honeys);
	}

	[Fact]
	public void HoneyCollectionOpensAfterTwoWereOpenAtOnce()
	{
		UserDataManager manager = NewSession();
		Login();
		manager.currentFacebookService.Login(ok => { });
		var first = new HoneyCollection();
		var second = new HoneyCollection();
		second.Add(manager.GetCurrentServerTime());
		first.Dispose();
		second.Dispose();
		// While two collections were open at the same time, the second one's single honey still
		// counted, and a later collection still allows drops.
		Assert.True(new HoneyCollection().DoesAllowItemDrop());
		Assert.Equal(1, manager.userData.eventItemCounter.honeys);
	}

	[Fact]
	public void ShopItemsAndPackagesLandInTheUserData()
	{
		UserDataManager manager = NewSession();
		var theme = new FreeTheme(3);
		Assert.True(theme.isAvailable);
		// Coins end at 5300: the 300 given here plus the package's coins.
		manager.GiveItems(new UserItem[] { new FreeCoins(300), new FreeCharacter(2000002), theme, new CharacterCoupon(2000003, 2) });
		DataPackage package = SingletonWithoutMono<CsvDataManager.Package>.Instance.Get(9000001);
		Assert.False(package.cannotPurchase);
		manager.GiveItems(package.contents);

		Assert.Equal(5300, manager.userData.coins);
		Assert.Equal(DataCharacter.Status.OWNED, Character(2000002).lockedStatus);
		// Character 2000001 comes from the package.
		Assert.Equal(DataCharacter.Status.OWNED, Character(2000001).lockedStatus);
		Assert.False(theme.isAvailable);
		Assert.False(new FreeCharacter(2000002).isAvailable);
		Assert.True(package.cannotPurchase); // its rabbit is owned now
		UserItemList items = manager.userData.items;
		Assert.Equal(1, items.Count);
		// The items list holds a single entry of amount 3, although the coupon given here had 2.
		Assert.Equal(3, items[0].amount);

		// Reloading from the device keeps the coins.
		manager.LoadLocalUserData(); // kept on the device
		Assert.Equal(5300, manager.userData.coins);
	}

	[Fact]
	public void PurchaseEndsUnpaidUntilTheStoreIsPaid()
	{
		UserDataManager manager = NewSession();
		Login();
		// This baseline lets the test check that exactly one charging error is added.
		int errors = server.chargingErrors.Count;
		bool? result = null;

		InAppPurchaseManager.Instance.PurchaseProduct("coins_1000", ok => result = ok);
		EngineHost.Run(5);
		// The store never pays this charge, so the purchase ends false with no coins and an error
		// popup.
		Assert.False(result);
		Assert.Equal(0, manager.userData.coins);
		Assert.Equal(errors + 1, server.chargingErrors.Count);
		Assert.Equal(Localization.Get("PURCHASE_ERROR_CHARGING"), NotificationPopup.Instance.message.text);

		// The store completes the payment late; the next purchase delivers it first.
		BillingPlugin.PayLastRequest();
		result = null;
		InAppPurchaseManager.Instance.PurchaseProduct("coins_1000", ok => result = ok);
		EngineHost.Run(5);
		Assert.Equal(1000, manager.userData.coins);
		Assert.Contains("1000", NotificationPopup.Instance.message.text);
		// Dismissing the popup lets the new purchase go on; it is unpaid again, so coins stay at
		// 1000.
		NotificationPopup.Instance.SendMessage("OnClick");
		EngineHost.Run(5);
		Assert.False(result); // the new charge is unpaid again
		Assert.Equal(1000, manager.userData.coins);
	}

	[Fact]
	public void FacebookButtonSignsInAndOutWithFriendsRanking()
	{
		UserDataManager manager = NewSession();
		Login();
		var friend = new CachedUserData();
		friend.highScore.score = 900;
		// Bob logs in to the server with score 900 under the id "fb-bob"; GOLD below is the league
		// for that score.
		server.Login(null, friend.ToJson(), (id, data, time) => server.UpdateProfile(id, "fb-bob", "Bob", first => { }), null);
		FacebookService facebook = manager.currentFacebookService;
		// A fresh id makes the server treat this user as new.
		facebook.userId = "fb-" + Guid.NewGuid();
		facebook.friends["fb-bob"] = "Bob";
		facebook.friends["fb-carol"] = "Carol";

		var go = new GameObject("FacebookButton");
		var button = go.AddComponent<FacebookLoginButton>();
		button.buttonText = go.AddComponent<UILocalize>();
		go.AddComponent<UILabel>();
		// One step lets the button set its label.
		EngineHost.Step();
		Assert.Equal(Localization.Get("SETTING_FACEBOOK_LOGIN"), go.GetComponent<UILabel>().text);

		go.SendMessage("OnClick");
		EngineHost.Step();
		Assert.True(facebook.IsAuthenticated());
		Assert.Equal(Localization.Get("SETTING_FACEBOOK_LOGOUT"), go.GetComponent<UILabel>().text);
		// Bob, with 900, ranks above this user. Carol has no server data, so she appears only in
		// the invite list.
		Assert.Equal(new[] { "fb-bob", facebook.userId }, manager.friendsLeaderboard.ConvertAll(f => f.userId));
		Assert.Equal(DataRankingFriend.LEAGUE_TYPE.GOLD, manager.friendsLeaderboard[0].league);
		Assert.True(manager.friendsLeaderboard[0].canSendClover); // Bob has not blocked messages
		Assert.Equal("Carol", Assert.Single(manager.friendsToInvite).nickname);
		// The first Facebook link unlocks the Facebook character.
		Assert.Equal(CsvDataManager.Character.FACEBOOK_CHARACTER, manager.GetUnlockedCharacterId()); // first link

		go.SendMessage("OnClick");
		EngineHost.Step();
		Assert.False(facebook.IsAuthenticated());
		Assert.Null(manager.friendsLeaderboard);
		Assert.Equal(Localization.Get("SETTING_FACEBOOK_LOGIN"), go.GetComponent<UILabel>().text);
	}

	[Fact]
	public void AchievementButtonLogsInThenShowsAchievements()
	{
		UserDataManager manager = NewSession();
		var go = new GameObject("Achievements");
		// The click logs in first and then shows achievements once.
		go.AddComponent<AchievementButton>().OnButtonClicked();
		EngineHost.Run(2);
		Assert.False(LateLoginProcess.NeedLogin());
		Assert.Equal(1, manager.currentPlatformGameService.achievementsShown);
	}

	[Fact]
	public void UnlockIgnoresUnknownCharacters()
	{
		UserDataManager manager = NewSession();
		// An unknown id is ignored, so the unlocked id stays 0.
		manager.UnlockCharacter(2099990);
		Assert.Equal(0, manager.GetUnlockedCharacterId());
		manager.UnlockCharacter(2000003);
		Assert.Equal(DataCharacter.Status.UNLOCKED, Character(2000003).lockedStatus);
		// The unlock performance stays ready until CharacterUnlockPerformed is called.
		Assert.True(CharacterUnlockPerformance.IsReady());
		manager.CharacterUnlockPerformed();
		Assert.False(CharacterUnlockPerformance.IsReady());
	}

	[Fact]
	public void AttendanceCountsDaysWithinAWeek()
	{
		UserDataManager manager = NewSession();
		Login();
		Assert.Equal(1, manager.GetAttendanceCount());
		// The popup is allowed once per attendance; the second call is refused.
		Assert.True(AttendancePopup.AllowPopup(0));
		Assert.False(AttendancePopup.AllowPopup(0));

		var counts = new List<int>();
		// The loop runs ONE_WEEK + 1 times. Eight counts means one week is 7 days: the first login
		// repeats day one, days two to seven count up, and the eighth login restarts at 1.
		for (int day = 0; day <= UserDataManager.ONE_WEEK; day++)
		{
			// Reloading from the device makes each pass a new app start.
			manager.LoadLocalUserData();
			Login(); // the same day counts once
			counts.Add(manager.GetAttendanceCount());
			server.clockOffset += 24 * 60 * 60;
		}
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 1 }, counts);
	}
}
