/*
 * Integrates the vehicle's vertical velocity and height each update through JumpingPhysics,
 * resting at ground level 0 or on an obstacle, and sets the velocity for jumps, slides and
 * springboard super jumps.
 */
using UnityEngine;

public class VerticalMover : VehicleComponent
{
	float currentVerticalVelocity;
	/// <summary>
	/// Starts true so the first update does not zero the velocity.
	/// </summary>
	bool jumped = true;

	public VerticalMover()
	{ }

	internal override void Reset()
	{ }

	internal override void UpdateVehicleComponent(float deltaTime)
	{
		// While the vehicle stands on an obstacle its fall is cancelled, unless a jump has set the
		// velocity since the last update.
		if (jumped == false && stepObstacle)
		{
			currentVerticalVelocity = 0f;
		}

		jumped = false;
		// Below ground and not rising, the vehicle is snapped back to 0 unless it has fallen.
		if (!hasFallen && currentHeight < 0f && currentVerticalVelocity <= 0f)
		{
			currentHeight = 0f;
			currentVerticalVelocity = 0f;
		}
		currentVerticalVelocity = JumpingPhysics.UpdateVelocity(currentVerticalVelocity, deltaTime);

		float deltaHeight = JumpingPhysics.DeltaHeight(currentVerticalVelocity, deltaTime);
		currentHeight += deltaHeight;
	}

	void Jump()
	{
		JumpWithSpecificDuration(jumpDuration);
	}

	void JumpWithSpecificDuration(float duration)
	{
		currentVerticalVelocity = JumpingPhysics.InitialJumpVelocity(duration);
		jumped = true;
	}

	void Slide(bool enable)
	{
		const float slideVelocity = -20f;

		if (enable)
		{
			currentVerticalVelocity = slideVelocity;
		}
	}

	void SuperJump(Springboard instigator)
	{
		float distance = GenericSingleton<PlayerManager>.Instance.CalculateDistanceFromPlayer(instigator.blockId, instigator.lane, instigator.distance);
		// e.g. distance -3 at speed 6 gives 0.5, so height and velocity are set as if the jump
		// began 0.5 s earlier, raised by the springboard's height.
		float elapsedTime = -distance / forwardSpeed;

		float desiredJumpingSpeed = JumpingPhysics.InitialJumpVelocity(instigator.superJumpDuration);
		currentHeight = JumpingPhysics.JumpHeightAtTime(desiredJumpingSpeed, elapsedTime) + instigator.height;
		currentVerticalVelocity = JumpingPhysics.UpdateVelocity(desiredJumpingSpeed, elapsedTime);
		jumped = true;
	}
}
