using UnityEngine;

/// <summary>
/// A box on a lane, in distance along the lane (x) and altitude (y). Triggers pass their events to
/// the owner object; a solid obstacle that is hit makes the vehicle crash.
/// </summary>
public class CustomCollider
{
	public Vector2 position;
	public Vector2 size;
	public ColliderType type;
	public bool isTrigger;
	public GameObject owner;

	public float startX
	{ get { return position.x; } }

	public float endX
	{ get { return position.x + size.x; } }

	public float startY
	{ get { return position.y; } }

	/// <summary>
	/// The top at x. The boxes are flat, so it is the same all along.
	/// </summary>
	public float GetYPositionAt(float x)
	{
		return position.y + size.y;
	}

	public bool IsTrigger()
	{
		return isTrigger;
	}

	public void CauseCollideEvent(GameObject vehicle)
	{
		if (owner != null)
		{
			owner.SendMessage("OnCollide", vehicle, SendMessageOptions.DontRequireReceiver);
		}
		if (type == ColliderType.OBSTACLE && !isTrigger)
		{
			vehicle.SendMessage("Crash", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void CauseEvadeEvent(GameObject vehicle)
	{
		if (owner != null)
		{
			owner.SendMessage("OnEvade", vehicle, SendMessageOptions.DontRequireReceiver);
		}
	}
}
