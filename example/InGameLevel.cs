using System;
using UnityEngine;
using static LobbyLevel;

/// <summary>
/// The host's readout of the run, as a player sees it on the screen: where the vehicle is on the
/// road and where the camera following it stands.
/// </summary>
public class VehicleReadout : MonoBehaviour
{
	public Vehicle vehicle;
	public Transform followingCamera;
	public UILabel label;

	void LateUpdate()
	{
		PositionIndicatorOnBlock at = vehicle.indicator;
		label.text = string.Format("block {0} {1} {2:0.0}, height {3:0.00}; camera at ({4:0.0}, {5:0.0}, {6:0.0})",
			at.currentBlockId, at.currentLane, at.distanceFromLaneStart, vehicle.transform.position.y,
			followingCamera.position.x, followingCamera.position.y, followingCamera.position.z);
	}
}

/// <summary>
/// The in-game scene as the engine would load it: the road's blocks with a wall beside the start,
/// a box to jump onto, a springboard and a wall too tall to clear; the vehicle with its camera;
/// spinning coins; the in-game UI with its pop-ups. Commands: send Vehicle Jump / Slide true /
/// TransferLeft / TransferRight, click Revive / Advertise / ReviveClose.
/// </summary>
public static class InGameLevel
{
	const int BLOCKS = 3;
	const float BLOCK_LENGTH = 100f, LANE_WIDTH = 2f;

	public static GameObject Build()
	{
		// Built inactive and switched on at the end, so every Awake and Start sees its references
		// set, as at a scene load.
		GameObject root = new GameObject("InGame");
		root.SetActive(false);

		GameObject managers = Child(root, "GameManager");
		managers.AddComponent<GamePlayManager>().gameoverCountdown = 5f;
		managers.AddComponent<PlayerManager>();
		managers.AddComponent<GameStatisticsManager>();
		CollisionManager road = managers.AddComponent<CollisionManager>();
		for (int block = 0; block < BLOCKS; ++block)
		{
			for (LanePosition lane = LanePosition.LEFT; lane <= LanePosition.RIGHT; ++lane)
			{
				Vector3 start = new Vector3(((int)lane - 1) * LANE_WIDTH, 0f, block * BLOCK_LENGTH);
				road.AddLane(block, lane, new PointWithOrientation(start, Quaternion.identity), BLOCK_LENGTH);
			}
		}
		Obstacle(root, road, "SideWall", LanePosition.LEFT, 0, 5f, 40f, 3f);
		Obstacle(root, road, "Box", LanePosition.CENTER, 0, 30f, 10f, 1f);
		Springboard board = Child(root, "Springboard").AddComponent<Springboard>();
		board.lane = LanePosition.CENTER;
		board.distance = 60f;
		Obstacle(root, road, "Wall", LanePosition.CENTER, 1, 50f, 2f, 10f);
		for (int i = 0; i < 3; ++i)
		{
			Child(root, "Coin" + i).AddComponent<Rotate>().transform.position = new Vector3(0f, 1f, 10f + 5f * i);
		}

		GameObject vehicleObject = Child(root, "Vehicle");
		vehicleObject.AddComponent<VerticalMover>();
		vehicleObject.AddComponent<VehicleCollisionDetector>();
		Vehicle vehicle = vehicleObject.AddComponent<Vehicle>();
		GameObject viewPoint = Child(vehicleObject, "ViewPoint");
		viewPoint.transform.localPosition = new Vector3(0f, 1f, 10f);
		GameObject cameraObject = Child(vehicleObject, "Camera");
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<PlayerCamera>().viewPoint = viewPoint.transform;

		InGameUIManager ui = BuildUI(root);
		VehicleReadout readout = Child(root, "Run").AddComponent<VehicleReadout>();
		readout.vehicle = vehicle;
		readout.followingCamera = cameraObject.transform;
		readout.label = readout.gameObject.AddComponent<UILabel>();

		root.SetActive(true);

		// The run starts by showing the current character's buff, which then shrinks into its icon.
		int characterId = SingletonWithoutMono<UserDataManager>.Instance.GetCurrentCharacterId();
		ui.buffPopup.SetBuff(SingletonWithoutMono<CsvDataManager.Character>.Instance.GetCharacter(characterId).GetLevelData());
		ui.buffPopup.PopupAndStore();
		return root;
	}

	static InGameUIManager BuildUI(GameObject root)
	{
		InGameUIManager ui = Child(root, "UI Root").AddComponent<InGameUIManager>();
		GameObject uiRoot = ui.gameObject;

		ui.buffPopup = Child(uiRoot, "BuffPopup", false).AddComponent<PopupBuff>();
		ui.buffPopup.buffIconBig = Child(ui.buffPopup.gameObject, "BuffIconBig").AddComponent<UISprite>();
		ui.buffPopup.buffIconBig.gameObject.AddComponent<TweenScale>().tweenGroup = 1;
		ui.buffPopup.buffIconSmall = Child(ui.buffPopup.gameObject, "BuffIconSmall").AddComponent<UISprite>();
		ui.buffPopup.buffIconSmall.gameObject.AddComponent<TweenPosition>().tweenGroup = 2;
		ui.buffPopup.buffIconSmall.gameObject.AddComponent<TweenAlpha>().tweenGroup = 2;
		ui.buffPopup.description = Label(ui.buffPopup.gameObject, "BuffDescription", null);

		ui.loadingPopup = Child(uiRoot, "LoadingPopup", false).AddComponent<LoadingPopup>();
		ui.feverPopup = Child(uiRoot, "FeverPopup", false);
		ui.feverPopup.AddComponent<TweenScale>();
		ui.scoreboard = Child(uiRoot, "Scoreboard").AddComponent<Scoreboard>();
		ui.scoreBubbleGenerator = Child(uiRoot, "ScoreBubble", false).AddComponent<ScoreBubbleGenerator>();
		ui.scoreBubbleGenerator.label = ui.scoreBubbleGenerator.gameObject.AddComponent<UILabel>();
		ui.bubble = ui.scoreBubbleGenerator;
		ui.finishGui = Child(uiRoot, "ComboFinish", false).AddComponent<ComboFinish>();
		ui.pause = Child(uiRoot, "PausePopup", false).AddComponent<PopupPause>();
		ui.coinShop = Child(uiRoot, "CoinShop", false).AddComponent<UIPopupBase>();
		ui.feverGauge = Child(uiRoot, "FeverGauge", false).AddComponent<BuffGauge>();
		ui.abilityGauge = Child(uiRoot, "AbilityGauge", false).AddComponent<BuffGauge>();
		ui.quest = Child(uiRoot, "QuestPopup", false).AddComponent<InGameQuestPopup>();
		ui.bossGauge = Child(uiRoot, "BossGauge", false).AddComponent<BossGauge>();
		ui.warning = Child(uiRoot, "BossWarning", false);
		ui.kill = Child(uiRoot, "BossKill", false);
		ui.miss = Child(uiRoot, "BossMiss", false);

		ui.notEnoughCoin = Child(uiRoot, "NotEnoughCoin", false).AddComponent<PopupNotEnoughCoin>();
		Label(ui.notEnoughCoin.gameObject, "NotEnoughCoinMessage", "PURCHASE_NOT_ENOUGH_COIN");
		Button(ui.notEnoughCoin.gameObject, "NotEnoughCoinClose", ui.notEnoughCoin.Close);

		PopupRevive revive = Child(uiRoot, "RevivePopup", false).AddComponent<PopupRevive>();
		ui.revivePopup = revive;
		revive.countdownGauge = Child(revive.gameObject, "CountdownGauge").AddComponent<UISprite>();
		revive.onTimeout = Child(revive.gameObject, "Timeout").AddComponent<UIButton>();
		revive.oneButton = Child(revive.gameObject, "OneButton");
		revive.twoButtons = Child(revive.gameObject, "TwoButtons");
		revive.priceLabels = new UILabel[] {
			Label(Button(revive.oneButton, "Revive", revive.OnRevive), "RevivePrice", null),
			Label(Button(revive.twoButtons, "ReviveWithCoins", revive.OnRevive), "RevivePrice2", null),
		};
		Button(revive.twoButtons, "Advertise", revive.OnAdvertise);
		Button(revive.gameObject, "ReviveClose", revive.Cancel);
		return ui;
	}

	/// <summary>
	/// A solid box on a lane: its collider for the vehicles, and an object where it stands.
	/// </summary>
	static void Obstacle(GameObject root, CollisionManager road, string name, LanePosition lane, int blockId, float distance, float length, float height)
	{
		CustomCollider col = new CustomCollider();
		col.position = new Vector2(distance, 0f);
		col.size = new Vector2(length, height);
		col.type = ColliderType.OBSTACLE;
		col.owner = Child(root, name);
		col.owner.transform.position = road.GetPosition(blockId, lane, distance);
		road.AddCollider(blockId, lane, col);
	}
}
