/*
 * Base for vehicle behaviours that share one VehicleProperties object. The properties read and
 * write straight through to it, so a change made by one component, such as a raised currentHeight,
 * is seen by the others. Init must supply the properties before Reset or UpdateVehicleComponent
 * runs, or every accessor throws a NullReferenceException.
 */
using UnityEngine;

public abstract class VehicleComponent : MonoBehaviour
{
	protected VehicleProperties prop;

	protected float forwardSpeed
	{ get { return prop.forwardSpeed; } }

	protected float jumpDuration
	{ get { return prop.jumpDuration; } }

	protected float transferDuration
	{ get { return prop.transferDuration; } }

	protected float characterCollisionHeight
	{ get { return prop.characterCollisionHeight; } }

	protected PositionIndicatorOnBlock indicator
	{ get { return prop.currentIndicator; } }

	protected float currentHeight
	{
		get { return prop.currentHeight; }
		set { prop.currentHeight = value; }
	}

	protected Vector3 currentSideOffset
	{
		get { return prop.currentSideOffset; }
		set { prop.currentSideOffset = value; }
	}

	protected bool stepObstacle
	{
		get { return prop.stepObstacle; }
		set { prop.stepObstacle = value; }
	}

	protected bool isOnTransfering
	{
		get { return prop.IsOnTransfering(); }
	}

	protected bool isGrounded
	{
		get { return prop.IsGrounded(); }
	}

	protected bool hasFallen
	{
		get { return prop.hasFallen; }
		set { prop.hasFallen = value; }
	}

	protected bool canStepObstacle
	{
		get { return prop.canStepObstacle; }
	}

	internal void Init(VehicleProperties properties)
	{
		prop = properties;
	}

	internal abstract void Reset();
	internal abstract void UpdateVehicleComponent(float deltaTime);
}
