/*
 * Shared mutable state of one vehicle: tuning values, its position on the current block, its
 * height and side offset, and the flags its components write.
 */
using UnityEngine;

public class VehicleProperties
{
	public float forwardSpeed;
	public float jumpDuration;
	public float transferDuration;
	public float characterCollisionHeight;

	public PositionIndicatorOnBlock currentIndicator;

	public float currentHeight;
	public Vector3 currentSideOffset;

	public bool stepObstacle;
	public bool hasFallen;
	public bool generateRoadObjectEvent;
	public bool canStepObstacle;

	public VehicleProperties()
	{ }

	public bool IsOnTransfering()
	{
		// Any non-zero side offset counts as mid-transfer.
		return currentSideOffset != Vector3.zero;
	}

	public bool IsGrounded()
	{
		const bool yes = true;

		// A fallen vehicle is never grounded, even at height 0 or on an obstacle.
		if (hasFallen)
		{
			return false;
		}
		return currentHeight <= 0f || stepObstacle == yes;
	}
}
