/// <summary>
/// Vertical motion under a constant gravity. Velocities are upward positive, in units per second.
/// </summary>
public static class JumpingPhysics
{
	const float GRAVITY = 60f;

	/// <summary>
	/// The upward speed that lands back at the start height after the given time.
	/// </summary>
	public static float InitialJumpVelocity(float duration)
	{
		return GRAVITY * duration * .5f;
	}

	public static float UpdateVelocity(float velocity, float deltaTime)
	{
		return velocity - GRAVITY * deltaTime;
	}

	/// <summary>
	/// Height gained over deltaTime, given the velocity already updated for its end.
	/// </summary>
	public static float DeltaHeight(float velocityAtEnd, float deltaTime)
	{
		return velocityAtEnd * deltaTime + .5f * GRAVITY * deltaTime * deltaTime;
	}

	public static float JumpHeightAtTime(float initialVelocity, float time)
	{
		return initialVelocity * time - .5f * GRAVITY * time * time;
	}
}
