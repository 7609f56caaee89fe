using UnityEngine;

/// <summary>
/// The character's swept path in one frame, as distance along the lane (x) and altitude (y), kept
/// ordered from low x to high x.
/// </summary>
public class CollisionDetectRange
{
	public Vector2 from, to;

	public void Init(Vector2 from, Vector2 to)
	{
		this.from = from;
		this.to = to;
	}

	/// <summary>
	/// The altitude of the path at x, clamped to its ends.
	/// </summary>
	public float LerpAltitude(float x)
	{
		return Mathf.Lerp(from.y, to.y, Mathf.InverseLerp(from.x, to.x, x));
	}

	/// <summary>
	/// Lifts the path onto an obstacle's top (y) past its edge x: the end when moving forward, the
	/// start when moving backward, so later colliders are tested from the top.
	/// </summary>
	public void StepObstacle(float x, float y, float minY, bool isForward)
	{
		if (isForward)
		{
			to.y = Mathf.Max(to.y, y);
		}
		else
		{
			from.y = Mathf.Max(from.y, y);
		}
	}
}
