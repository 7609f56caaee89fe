/*
 * Drives the lobby level through its UI, finding objects by name. Clicks go as OnClick messages,
 * swipes as OnPress and OnDrag to ModelScroller, and Escape as a key press, each followed by two
 * frames so the UI can react. The constructor resets the engine, loads the local user data and
 * records loaded levels. Dispose unhooks that handler, since xUnit builds a new instance for each
 * test. Most tests close the promotion popup that opens with the lobby before doing anything else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby level as example/ builds it: character selector, stage, attendance and promotions.
/// </summary>
public class LobbyTests : IDisposable
{
	readonly List<string> loadedLevels = new List<string>();

	public LobbyTests()
	{
		EngineHost.Reset();
		EngineHost.LevelLoaded += loadedLevels.Add;
		SingletonWithoutMono<UserDataManager>.Instance.LoadLocalUserData();
	}

	public void Dispose()
	{
		EngineHost.LevelLoaded -= loadedLevels.Add;
	}

	static CachedUserData user { get { return SingletonWithoutMono<UserDataManager>.Instance.userData; } }

	static GameObject OpenLobby()
	{
		// Two frames let the lobby's start-up run and its first popup open.
		GameObject lobby = LobbyLevel.Build();
		EngineHost.Run(2);
		return lobby;
	}

	static GameObject Find(string name) { return GameObject.Find(name); }

	static string Text(string name) { return Find(name).GetComponent<UILabel>().text; }

	static void Click(string name) { Find(name).SendMessage("OnClick"); EngineHost.Run(2); }

	/// <summary>
	/// A negative distance moves on to the next character: BEAR, then RABBIT, then FOX.
	/// </summary>
	static void Swipe(float distance)
	{
		GameObject stage = Find("ModelScroller");
		stage.SendMessage("OnPress", true);
		stage.SendMessage("OnDrag", new Vector2(distance, 0f));
		stage.SendMessage("OnPress", false);
		EngineHost.Run(2);
	}

	static void Escape() { EngineHost.PressKey(KeyCode.Escape); EngineHost.Run(2); }

	/// <summary>
	/// The sounds playing after the action, once the earlier ones have played out.
	/// </summary>
	static string Sounds(Action action)
	{
		EngineHost.Run(5);
		action();
		// Sorting gives a stable string such as "button popup" whatever order the pool returns.
		return string.Join(" ", UnityEngine.Object.FindObjectsOfType<SoundController>().Where(s => s.audio.isPlaying).Select(s => s.name).OrderBy(n => n));
	}

	static string NameTexture() { return Find("CharacterName").GetComponent<UITexture>().mainTexture.name; }

	/// <summary>
	/// The promotion is the top popup after opening, so Escape closes it.
	/// </summary>
	static void ClosePromotion() { Escape(); }

	[Fact]
	public void CharacterSelectorShowsSwipesBuysStartsAndQuits()
	{
		OpenLobby();
		ClosePromotion();

		Assert.Equal("BEAR", NameTexture());
		Assert.Equal("Combo bonus lasts longer", Text("AbilityLabel"));
		Assert.NotNull(Find("StartButton"));
		Assert.Null(Find("PurchaseButton"));

		Swipe(-200f);
		Assert.Equal("RABBIT", NameTexture());
		Assert.Equal("Starts the run with a magnet", Text("AbilityLabel"));
		// Rabbit's price of 3000 is shown with a thousands separator.
		Assert.Equal("3,000", Text("PurchasePrice"));

		// No coins: the purchase ends unpaid and says so.
		Click("PurchaseButton");
		Assert.Equal("Rabbit", Text("PurchaseName"));
		Click("PurchaseOK");
		Assert.Null(Find("PurchasePopup"));
		Assert.Equal("Not enough coins.", Text("NotificationPopup"));
		Assert.NotNull(Find("PurchaseButton"));
		Escape(); // closes the notice, and only it
		Assert.Null(Find("NotificationPopup"));
		Assert.Null(Find("QuitPopup"));

		// With 5000 coins the 3000 purchase leaves 2000, and the start button replaces the
		// purchase button.
		user.coins = 5000;
		Click("PurchaseButton");
		Click("PurchaseOK");
		Assert.Equal(2000, user.coins);
		Assert.NotNull(Find("StartButton"));

		// With no popup left, Escape opens the quit dialog, and a second Escape closes it.
		Escape();
		Assert.NotNull(Find("QuitPopup"));
		Assert.Equal("Do you want to quit the game?", Text("QuitMessage"));
		Escape();
		Assert.Null(Find("QuitPopup"));

		// The start animation plays before the level changes, so InGame loads only after the extra
		// 40 frames.
		Click("StartButton");
		Assert.Empty(loadedLevels);
		EngineHost.Run(40);
		Assert.Equal(new[] { "InGame" }, loadedLevels);
	}

	[Fact]
	public void PopupsSwipesPurchasesAndTheCrashPlayTheDefaultSounds()
	{
		// The engine's reset destroyed the objects the sound pool still holds.
		SoundPool.Instance.Reset();
		Assert.Equal("button", Sounds(() => OpenLobby()));
		Assert.Equal("button", Sounds(ClosePromotion));
		Assert.Equal("button", Sounds(() => Swipe(-200f)));
		Click("PurchaseButton");
		Assert.Equal("button popup", Sounds(() => Click("PurchaseOK")));
		Click("NotificationPopup");
		user.coins = 5000;
		Click("PurchaseButton");
		Assert.Equal("button purchase", Sounds(() => Click("PurchaseOK")));

		// The default character is set as current before the in-game level is built.
		SingletonWithoutMono<UserDataManager>.Instance.SetCurrentCharacterId(CsvDataManager.Character.DEFAULT_CHARACTER_ID);
		InGameLevel.Build();
		Assert.Equal("button death", Sounds(() => GenericSingleton<GamePlayManager>.Instance.GameOver(null)));
	}

	[Fact]
	public void StartAnimationCallbackComesOnceForADummyModel()
	{
		// The model name has no asset, so the scroller uses a dummy receiver. That receiver must
		// still call the start callback exactly once.
		var character = new DataCharacter(1, "NONE", "", 0, 0, "", "", 1, new[] { new DataCharacterEnchant(0, 0, "", "NoSuchModel", 0) });
		ModelScroller scroller = new GameObject("Stage").AddComponent<ModelScroller>();
		scroller.Init(1, index => character, 0);
		Assert.NotNull(scroller.GetComponentInChildren<DummyCharacterMessageReceiver>());

		int finished = 0;
		scroller.PlayStartGameAnim(() => ++finished);
		EngineHost.Run(60);
		Assert.Equal(1, finished);
	}

	[Fact]
	public void StageShowsLocksGreysAndPlaysTheUnlock()
	{
		OpenLobby();
		ClosePromotion();
		Transform locks = Find("LockModels").transform;

		Swipe(-200f);
		Swipe(-200f);
		// Two swipes reach FOX, which is locked and gets one lock decoration.
		Assert.Equal(DataCharacter.Status.LOCKED, SingletonWithoutMono<CsvDataManager.Character>.Instance.GetCharacter(2000002).lockedStatus);
		Assert.Single(locks.GetComponentsInChildren<CharacterStageDecorationAnimator>());

		// The lock of the character left behind hides and goes back to the pool.
		Swipe(200f);
		// 30 frames let the lock's hide animation finish before the pool takes it back.
		EngineHost.Run(30);
		Assert.Empty(locks.GetComponentsInChildren<CharacterStageDecorationAnimator>());

		// Models not owned are greyed with the scroller's power and dim.
		GameObject model = new GameObject("Model");
		model.SetActive(false);
		model.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Toon/Basic Lighted With Monotone"));
		CharacterColorModifier color = model.AddComponent<CharacterColorModifier>();
		model.SetActive(true);
		// Desaturate sets _Monotone 0.2 and _Power 0.6 on the material, and Colorize restores
		// _Monotone to 1.
		color.Desaturate();
		Material material = model.GetComponent<MeshRenderer>().sharedMaterial;
		Assert.Equal(0.2f, material.GetFloat("_Monotone"));
		Assert.Equal(0.6f, material.GetFloat("_Power"));
		color.Colorize();
		Assert.Equal(1f, material.GetFloat("_Monotone"));

		// A new unlock opens the lobby on that character and plays once, blocking input meanwhile.
		EngineHost.Reset();
		// The unlock is recorded before the lobby opens, so the lobby starts on FOX and plays the
		// unlock. The input blocker is gone within 60 frames, and the pending unlock id is cleared
		// to 0.
		SingletonWithoutMono<UserDataManager>.Instance.UnlockCharacter(2000002);
		OpenLobby();
		Assert.Equal("FOX", NameTexture());
		Assert.NotNull(Find("UnlockText"));
		Assert.NotNull(Find(NGUIHelper.INPUT_BLOCKER_NAME));
		EngineHost.Run(60);
		Assert.Null(Find(NGUIHelper.INPUT_BLOCKER_NAME));
		Assert.Equal(0, SingletonWithoutMono<UserDataManager>.Instance.GetUnlockedCharacterId());
		Assert.NotNull(Find("PurchaseButton"));
	}

	[Fact]
	public void FacebookUnlockWhileTheLobbyIsOpenPlaysOnItsCharacter()
	{
		// The login is done before the lobby opens. Clicking the login button then moves the stage
		// to PANDA and plays its unlock.
		LateLoginProcess.SimpleLogin(() => { });
		OpenLobby();
		ClosePromotion();
		Click("FacebookLoginButton");
		Assert.Equal("PANDA", NameTexture());
		Assert.NotNull(Find("UnlockText"));
		EngineHost.Run(60);
		Assert.Equal(0, SingletonWithoutMono<UserDataManager>.Instance.GetUnlockedCharacterId());
	}

	[Fact]
	public void AttendancePopupShowsTheStampsOncePerCount()
	{
		// Stamps are created up to the count, so Stamp3 exists and Stamp4 does not.
		user.attendanceCount = 3;
		OpenLobby();
		Assert.NotNull(Find("AttendancePopup"));
		Assert.Equal("jb_event_bg_en", Find("AttendanceBackground").GetComponent<UITexture>().mainTexture.name);
		Assert.NotNull(Find("Stamp3"));
		Assert.Null(Find("Stamp4"));

		// Closing it brings the promotion; the next lobby shows it no more.
		Click("AttendanceClose");
		Assert.Null(Find("AttendancePopup"));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<LobbyManager>().GetComponentInChildren<UIPopupBase>());
		// The lobby is destroyed and rebuilt to check that the same count does not show the popup
		// a second time.
		UnityEngine.Object.Destroy(Find("Lobby"));
		EngineHost.Run(1);
		OpenLobby();
		Assert.Null(Find("AttendancePopup"));
	}

	[Fact]
	public void PromotionOpensUnderTheLobbyOnlyBetweenItsDates()
	{
		GameObject lobby = OpenLobby();
		UIPopupBase[] open = lobby.GetComponentsInChildren<UIPopupBase>();
		Assert.Single(open);

		// The shipped table's second row is over: closing the first opens nothing more.
		open[0].Close();
		EngineHost.Run(2);
		Assert.Empty(lobby.GetComponentsInChildren<UIPopupBase>());

		DateTime today = DateTime.UtcNow;
		// IsOutdated is true before the start date as well as after the end. An empty end date
		// leaves a started promotion open.
		Assert.True(new DataPromotion(3, "Next", "Promotion/NewCharacter", today.AddDays(2).ToString("yyyy-MM-dd"), today.AddDays(9).ToString("yyyy-MM-dd")).IsOutdated());
		var current = new DataPromotion(4, "Now", "Promotion/NewCharacter", today.AddDays(-1).ToString("yyyy-MM-dd"), "");
		Assert.False(current.IsOutdated());
		bool closed = false;
		current.Open(() => closed = true);
		UIPopupBase popup = Assert.Single(lobby.GetComponentsInChildren<UIPopupBase>());
		// The promotion popup is parented under LobbyManager, and Cancel still calls the close
		// callback.
		Assert.Equal("LobbyManager", popup.transform.parent.name);
		popup.Cancel();
		Assert.True(closed);
	}
}
