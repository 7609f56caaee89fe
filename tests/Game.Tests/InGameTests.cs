/*
 * Tests in-run gameplay on a scene built by hand: buff and event popups, the revive flow after a
 * crash, vehicle movement and collision, the springboard, the camera and a spinning object.
 * Helpers create GameObjects and register lanes and colliders with the CollisionManager singleton.
 * EngineHost.Run then advances a fixed number of frames before the asserts. The frame counts are
 * tied to the timing the rotate test shows: 15 frames turn 50° at 100° a second, so 30 frames are
 * one second. Most distances below rest on that.
 */
using UnityEngine;
using Xunit;

public class InGameTests
{
	/// <summary>
	/// The object is deactivated before any component is added, so their Awake does not run until
	/// something activates it.
	/// </summary>
	static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static DataCharacter Character(int id)
	{
		return SingletonWithoutMono<CsvDataManager.Character>.Instance.GetCharacter(id);
	}

	/// <summary>
	/// Two blocks of three lanes 2 apart, the UI's revive popup, and a vehicle on the centre lane.
	/// </summary>
	static Vehicle Road()
	{
		// x is (lane − 1) × 2, and the lane change test shows CENTER at 0 and RIGHT at 2. Block 1
		// starts at z 100, and each lane is 100 long.
		CollisionManager road = new GameObject("GameManager").AddComponent<CollisionManager>();
		for (int block = 0; block < 2; block++)
		{
			for (LanePosition lane = LanePosition.LEFT; lane <= LanePosition.RIGHT; lane++)
			{
				road.AddLane(block, lane, new PointWithOrientation(new Vector3(((int)lane - 1) * 2f, 0f, block * 100f), Quaternion.identity), 100f);
			}
		}
		// A crash opens the UI manager's revive popup, so the UI must exist even in tests that
		// never check it.
		new GameObject("UI").AddComponent<InGameUIManager>().revivePopup = Inactive("RevivePopup").AddComponent<UIPopupBase>();
		GameObject go = new GameObject("Vehicle");
		go.AddComponent<VerticalMover>();
		go.AddComponent<VehicleCollisionDetector>();
		return go.AddComponent<Vehicle>();
	}

	static void Box(LanePosition lane, float at, float length, float height)
	{
		// position.x is the distance along the lane and size is (length, height). Colliders go
		// into block 0 only.
		CustomCollider col = new CustomCollider();
		col.position = new Vector2(at, 0f);
		col.size = new Vector2(length, height);
		col.type = ColliderType.OBSTACLE;
		GenericSingleton<CollisionManager>.Instance.AddCollider(0, lane, col);
	}

	/// <summary>
	/// The revive popup keeps the run paused while it is open.
	/// </summary>
	static bool paused
	{ get { return GenericSingleton<GamePlayManager>.Instance.IsPaused(); } }

	[Fact]
	public void BuffPopupShowsTheBuffAndClosesWhenItExpiresWithoutAbilityGauge()
	{
		EngineHost.Reset();
		InGameUIManager ui = new GameObject("UI").AddComponent<InGameUIManager>();
		ui.abilityGauge = Inactive("AbilityGauge").AddComponent<BuffGauge>();
		GameObject go = new GameObject("BuffPopup");
		PopupBuff popup = go.AddComponent<PopupBuff>();
		popup.buffIconBig = go.AddComponent<UISprite>();
		popup.buffIconSmall = new GameObject("Small").AddComponent<UISprite>();
		popup.description = go.AddComponent<UILabel>();
		go.AddComponent<TweenScale>().tweenGroup = 1;
		ui.bubble = Inactive("Bubble").AddComponent<ScoreBubbleGenerator>();
		ui.bubble.label = ui.bubble.gameObject.AddComponent<UILabel>();
		// One step runs the components' start-up before SetBuff.
		EngineHost.Step();

		// Character 2000001's level buff supplies the description and both icon sprites.
		popup.SetBuff(Character(2000001).GetLevelData());
		Assert.Equal("Starts the run with a magnet", popup.description.text);
		Assert.Equal("magnet_l", popup.buffIconBig.spriteName);
		Assert.Equal("magnet_m", popup.buffIconSmall.spriteName);

		// A persistent popup stays open until Expire. Within 70 frames after Expire it has closed,
		// while the ability gauge stays inactive.
		popup.PopupPersistent();
		EngineHost.Run(70);
		popup.Expire();
		EngineHost.Run(70);
		Assert.False(go.activeSelf);

		// Boss damage goes to the bubble generator, which writes the amount with a minus sign and
		// activates itself.
		InGameUIManager.Boss.ShowDamage(30);
		Assert.Equal("-30", ui.bubble.label.text);
		Assert.True(ui.bubble.gameObject.activeSelf);
	}

	[Fact]
	public void EventSymbolShowsOverTargetCharactersAndHidesAfterItsTween()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("EventSymbol");
		EventSymbol symbol = go.AddComponent<EventSymbol>();
		symbol.tweener = go.AddComponent<TweenScale>();
		symbol.targets = new int[] { 2000001 };
		// Start-up runs while the object is active. It is then hidden, so only OnCharacterChanged
		// can reveal it.
		EngineHost.Step();
		go.SetActive(false);

		symbol.OnCharacterChanged(Character(2000001));
		Assert.True(go.activeSelf);
		Assert.Equal(10f, go.transform.localPosition.y);

		// Back on a target while the badge reverses out: it stays.
		symbol.OnCharacterChanged(Character(2000000));
		symbol.OnCharacterChanged(Character(2000001));
		EngineHost.Run(40);
		Assert.True(go.activeSelf);

		// Leaving the target for good: the badge stays through the reverse tween and is hidden
		// once the tween ends within 40 frames.
		symbol.OnCharacterChanged(Character(2000000));
		Assert.True(go.activeSelf);
		EngineHost.Run(40);
		Assert.False(go.activeSelf);
	}

	/// <summary>
	/// The in-game UI with the revive and not-enough-coin popups, and a crash that opens the first.
	/// </summary>
	static PopupRevive Crash(int coins)
	{
		EngineHost.Reset();
		// Coins are set before the crash. GameOver(null) then opens the revive popup and pauses
		// the run.
		SingletonWithoutMono<UserDataManager>.Instance.userData.coins = coins;
		InGameUIManager ui = new GameObject("UI").AddComponent<InGameUIManager>();
		ui.notEnoughCoin = Inactive("NotEnoughCoin").AddComponent<PopupNotEnoughCoin>();
		GameObject go = Inactive("RevivePopup");
		PopupRevive revive = go.AddComponent<PopupRevive>();
		revive.countdownGauge = go.AddComponent<UISprite>();
		revive.priceLabels = new UILabel[] { go.AddComponent<UILabel>() };
		revive.oneButton = new GameObject("OneButton");
		revive.twoButtons = new GameObject("TwoButtons");
		ui.revivePopup = revive;
		GenericSingleton<GamePlayManager>.Instance.GameOver(null);
		EngineHost.Step();
		return revive;
	}

	/// <summary>
	/// The level loaded while the action runs and the frames after it, or null.
	/// </summary>
	static string LevelLoadedDuring(System.Action action, int frames)
	{
		string loaded = null;
		// Keeps only the last level name. It is unhooked after the frames so it does not outlive
		// the test.
		System.Action<string> onLoaded = name => loaded = name;
		EngineHost.LevelLoaded += onLoaded;
		action();
		EngineHost.Run(frames);
		EngineHost.LevelLoaded -= onLoaded;
		return loaded;
	}

	[Fact]
	public void RevivePaysTheFeeAndContinuesTheRun()
	{
		PopupRevive revive = Crash(5000);
		Assert.True(revive.gameObject.activeSelf && paused);
		// The fee reads 1000, so paying from 5000 leaves 4000 and counts one continue.
		Assert.Equal("1000", revive.priceLabels[0].text);
		Assert.True(revive.twoButtons.activeSelf);

		revive.OnRevive();
		Assert.Equal(4000, SingletonWithoutMono<UserDataManager>.Instance.userData.coins);
		Assert.False(revive.gameObject.activeSelf || paused);
		Assert.Equal(1u, GenericSingleton<GameStatisticsManager>.Instance.GetContinueCount());
	}

	[Fact]
	public void ReviveShortOfCoinsOpensNotEnoughCoinAndStopsTheCountdown()
	{
		PopupRevive revive = Crash(500);
		// 500 coins fall short of the 1000 fee, so nothing is paid and the not-enough-coin popup
		// opens. The countdown stops: 200 frames pass without the lobby loading, though a timeout
		// loads it within 160.
		string loaded = LevelLoadedDuring(revive.OnRevive, 200);

		Assert.Equal(500, SingletonWithoutMono<UserDataManager>.Instance.userData.coins);
		Assert.True(InGameUIManager.NotEnoughCoin.gameObject.activeSelf);
		Assert.True(revive.gameObject.activeSelf && paused);
		Assert.Null(loaded);
	}

	[Fact]
	public void ReviveByAdIsFreeButCountsTheContinue()
	{
		PopupRevive revive = Crash(0);
		revive.OnAdvertise();
		EngineHost.Run(5);
		Assert.False(revive.gameObject.activeSelf || paused);
		Assert.Equal(1u, GenericSingleton<GameStatisticsManager>.Instance.GetContinueCount());
	}

	[Fact]
	public void ReviveAdSkippedGrantsNothingAndTheCountdownGoesOn()
	{
		PopupRevive revive = Crash(0);
		// The ad stub's next result is Skipped, so no continue is granted and the countdown runs
		// out into the lobby.
		UnityEngine.Advertisements.Advertisement.nextResult = UnityEngine.Advertisements.ShowResult.Skipped;
		Assert.Equal("Lobby", LevelLoadedDuring(revive.OnAdvertise, 160));
		Assert.Equal(0u, GenericSingleton<GameStatisticsManager>.Instance.GetContinueCount());
	}

	[Fact]
	public void ReviveTimingOutGivesUpAndReturnsToTheLobby()
	{
		PopupRevive revive = Crash(5000);
		// With no input the gauge empties to 0 and the lobby loads without charging coins.
		Assert.Equal("Lobby", LevelLoadedDuring(() => { }, 160));
		Assert.Equal(0f, revive.countdownGauge.fillAmount);
		Assert.Equal(5000, SingletonWithoutMono<UserDataManager>.Instance.userData.coins);
	}

	[Fact]
	public void VehicleRunsForwardJumpsAndSlidesBackDown()
	{
		EngineHost.Reset();
		Vehicle vehicle = Road();
		EngineHost.Run(30);
		// 30 frames are one second at the rate the rotate test shows, so the vehicle runs about 10
		// units a second.
		Assert.Equal(10f, vehicle.transform.position.z, 1);
		Assert.Equal(0f, vehicle.transform.position.y);

		vehicle.SendMessage("Jump");
		EngineHost.Run(9);
		Assert.True(vehicle.transform.position.y > 2f);
		// A slide mid-jump brings the vehicle to the ground within two frames.
		Program.Execute("send Vehicle Slide true"); // as the host's command gives it
		EngineHost.Run(2);
		Assert.Equal(0f, vehicle.transform.position.y);
	}

	[Fact]
	public void VehicleLandsOnALowBoxAndCrashesIntoAWall()
	{
		EngineHost.Reset();
		Vehicle vehicle = Road();
		// A 1-high box spans 10 to 20 and a 10-high wall spans 30 to 32 on the centre lane.
		// Jumping after 21 frames, near z 7, the vehicle lands on the box. The next 60 frames
		// reach the wall, where the crash pauses the run with the vehicle stopped between 30 and
		// 30.4.
		Box(LanePosition.CENTER, 10f, 10f, 1f);
		Box(LanePosition.CENTER, 30f, 2f, 10f);
		EngineHost.Run(21);
		vehicle.SendMessage("Jump");
		EngineHost.Run(20);
		Assert.Equal(1f, vehicle.transform.position.y, 3);
		Assert.False(paused);

		EngineHost.Run(60);
		Assert.True(paused);
		Assert.True(InGameUIManager.RevivePopup.gameObject.activeSelf);
		Assert.InRange(vehicle.indicator.distanceFromLaneStart, 30f, 30.4f);
	}

	[Fact]
	public void SpringboardThrowsTheVehicleHigh()
	{
		EngineHost.Reset();
		Road();
		// The vehicle reaches the board at distance 10 well within 50 frames and is thrown above y
		// 10.
		Springboard board = new GameObject("Springboard").AddComponent<Springboard>();
		board.lane = LanePosition.CENTER;
		board.distance = 10f;
		EngineHost.Run(50);
		Assert.True(GenericSingleton<PlayerManager>.Instance.player.transform.position.y > 10f);
	}

	[Fact]
	public void LaneChangeIntoAWallIsCancelledAndAFreeOneIsDone()
	{
		EngineHost.Reset();
		Vehicle vehicle = Road();
		// A 3-high wall blocks the left lane for the first 50 units. The left move is cancelled,
		// the vehicle stays at x 0 and the run is not paused. The right move starts at once: one
		// frame later x is between the lanes, and 10 frames later it is at 2.
		Box(LanePosition.LEFT, 0f, 50f, 3f);
		EngineHost.Run(10);

		vehicle.SendMessage("TransferLeft");
		EngineHost.Run(10);
		Assert.Equal(LanePosition.CENTER, vehicle.indicator.currentLane);
		Assert.Equal(0f, vehicle.transform.position.x, 3);
		Assert.False(paused);

		vehicle.SendMessage("TransferRight");
		EngineHost.Step();
		Assert.InRange(vehicle.transform.position.x, 0.1f, 1.9f);
		EngineHost.Run(10);
		Assert.Equal(LanePosition.RIGHT, vehicle.indicator.currentLane);
		Assert.Equal(2f, vehicle.transform.position.x, 3);
	}

	[Fact]
	public void CameraFollowsBehindAndAboveThePlayer()
	{
		EngineHost.Reset();
		Vehicle vehicle = Road();
		GameObject view = new GameObject("ViewPoint");
		view.transform.parent = vehicle.transform;
		GameObject cam = new GameObject("Camera");
		cam.transform.parent = vehicle.transform;
		cam.AddComponent<Camera>();
		// With the view point at the vehicle's origin, the camera settles 3 above and 6 behind it.
		// The field of view of 60 equals CAMERA_FOV in the constants table.
		cam.AddComponent<PlayerCamera>().viewPoint = view.transform;
		EngineHost.Run(30);

		Vector3 offset = cam.transform.position - vehicle.transform.position;
		Assert.True(vehicle.transform.position.z > 9f);
		Assert.Equal(3f, offset.y, 3);
		Assert.Equal(-6f, offset.z, 3);
		Assert.Equal(60f, cam.GetComponent<Camera>().fieldOfView);

		// A shake while the player stands still ends back at the followed position.
		GameObject still = new GameObject("StillCamera");
		// The still camera's parent never moves. After Shake(0.5) and 30 frames it must be back
		// within 0.001 of where one step left it.
		still.transform.parent = new GameObject("Stand").transform;
		still.AddComponent<Camera>();
		PlayerCamera shaking = still.AddComponent<PlayerCamera>();
		shaking.viewPoint = view.transform;
		EngineHost.Step();
		Vector3 followed = still.transform.position;
		shaking.Shake(0.5f);
		EngineHost.Run(30);
		Assert.True((still.transform.position - followed).magnitude < 0.001f);
	}

	[Fact]
	public void RotateSpinsAHundredDegreesASecond()
	{
		EngineHost.Reset();
		GameObject coin = new GameObject("Coin");
		coin.AddComponent<Rotate>();
		EngineHost.Run(15);
		// 15 frames at 30 a second are 0.5 s, and 100° a second gives 50°.
		Assert.Equal(50f, coin.transform.eulerAngles.y, 1);
	}
}
