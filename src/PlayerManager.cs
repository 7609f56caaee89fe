/// <summary>
/// Keeps the player's vehicle and measures road distances from it.
/// </summary>
public class PlayerManager : GenericSingleton<PlayerManager>
{
	public Vehicle player;

	/// <summary>
	/// How far ahead of the player a point on the road is, measured along the given lane; negative
	/// once the player is past it.
	/// </summary>
	public float CalculateDistanceFromPlayer(int blockId, LanePosition lane, float distance)
	{
		CollisionManager collisions = GenericSingleton<CollisionManager>.Instance;
		PositionIndicatorOnBlock position = player.indicator;
		float result = distance - position.distanceFromLaneStart;

		for (int id = position.currentBlockId; id < blockId; id++)
		{
			result += collisions.GetLaneLength(id, lane);
		}
		for (int id = blockId; id < position.currentBlockId; id++)
		{
			result -= collisions.GetLaneLength(id, lane);
		}
		return result;
	}
}
