using UnityEngine;

/// <summary>
/// Drives a character along the road. It holds the VehicleProperties its VehicleComponents share,
/// moves forward and between lanes each frame, runs the components (in the order they were added)
/// and places the object. It takes the TransferLeft/TransferRight commands, and CancelTransfer and
/// Crash from the collision detector.
/// </summary>
public class Vehicle : MonoBehaviour
{
	public float forwardSpeed = 10f;
	public float jumpDuration = .6f;
	public float transferDuration = .2f;
	public float characterCollisionHeight = 1.5f;
	public bool canStepObstacle = true;
	public bool generateRoadObjectEvent = true;

	VehicleProperties prop;
	VehicleComponent[] components;
	float transferSpeed;
	LanePosition transferFrom;

	public PositionIndicatorOnBlock indicator
	{ get { return prop.currentIndicator; } }

	/// <summary>
	/// Built at Start, so the settings a scene or host gives after adding the component are used.
	/// </summary>
	void Start()
	{
		prop = new VehicleProperties();
		prop.forwardSpeed = forwardSpeed;
		prop.jumpDuration = jumpDuration;
		prop.transferDuration = transferDuration;
		prop.characterCollisionHeight = characterCollisionHeight;
		prop.canStepObstacle = canStepObstacle;
		prop.generateRoadObjectEvent = generateRoadObjectEvent;
		// The run starts at the beginning of the first block's centre lane.
		prop.currentIndicator = new PositionIndicatorOnBlock(0, LanePosition.CENTER, 0f);

		components = GetComponents<VehicleComponent>();
		foreach (VehicleComponent component in components)
		{
			component.Init(prop);
			component.Reset();
		}
		if (generateRoadObjectEvent)
		{
			GenericSingleton<PlayerManager>.Instance.player = this;
		}
		Place();
	}

	void Update()
	{
		if (GenericSingleton<GamePlayManager>.Instance.IsPaused())
		{
			return;
		}
		float deltaTime = Time.deltaTime;
		indicator.MoveForward(forwardSpeed * deltaTime);
		prop.currentSideOffset = Vector3.MoveTowards(prop.currentSideOffset, Vector3.zero, transferSpeed * deltaTime);

		foreach (VehicleComponent component in components)
		{
			component.UpdateVehicleComponent(deltaTime);
		}
		Place();
	}

	void Place()
	{
		CollisionManager collisions = GenericSingleton<CollisionManager>.Instance;
		transform.position = collisions.GetPosition(indicator.currentBlockId, indicator.currentLane, indicator.distanceFromLaneStart)
			+ prop.currentSideOffset + Vector3.up * prop.currentHeight;
		transform.rotation = collisions.GetOrientation(indicator.currentBlockId, indicator.currentLane);
	}

	void TransferLeft()
	{
		TransferTo(indicator.currentLane - 1);
	}

	void TransferRight()
	{
		TransferTo(indicator.currentLane + 1);
	}

	/// <summary>
	/// The lane changes at once; the side offset keeps the character where it was and shrinks to
	/// zero over transferDuration.
	/// </summary>
	void TransferTo(LanePosition lane)
	{
		CollisionManager collisions = GenericSingleton<CollisionManager>.Instance;
		if (!collisions.HasLane(indicator.currentBlockId, lane))
		{
			return;
		}
		Vector3 from = collisions.GetPosition(indicator.currentBlockId, indicator.currentLane, indicator.distanceFromLaneStart) + prop.currentSideOffset;
		transferFrom = indicator.currentLane;
		indicator.currentLane = lane;
		prop.currentSideOffset = from - collisions.GetPosition(indicator.currentBlockId, lane, indicator.distanceFromLaneStart);
		transferSpeed = prop.currentSideOffset.magnitude / transferDuration;
	}

	/// <summary>
	/// A solid obstacle met on the way to another lane sends the character back to the lane it
	/// came from.
	/// </summary>
	void CancelTransfer(CustomCollider col)
	{
		TransferTo(transferFrom);
	}

	void Crash(CustomCollider col)
	{
		GenericSingleton<GamePlayManager>.Instance.GameOver(col);
	}
}
