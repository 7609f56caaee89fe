using UnityEngine;

/// <summary>
/// A ramp on a lane: a vehicle that runs into it is thrown into a super jump from its top.
/// </summary>
public class Springboard : MonoBehaviour
{
	public int blockId;
	public LanePosition lane;
	public float distance;
	public float length = 2f;
	public float height = 1f;
	public float superJumpDuration = 1.5f;

	void Start()
	{
		CustomCollider col = new CustomCollider();
		col.position = new Vector2(distance, 0f);
		col.size = new Vector2(length, height);
		col.type = ColliderType.OBSTACLE;
		col.isTrigger = true;
		col.owner = gameObject;
		GenericSingleton<CollisionManager>.Instance.AddCollider(blockId, lane, col);
	}

	void OnCollide(GameObject vehicle)
	{
		vehicle.SendMessage("SuperJump", this, SendMessageOptions.DontRequireReceiver);
	}
}
