/// <summary>
/// Where something is on the road: the block, the lane and the distance from the lane's start.
/// </summary>
public class PositionIndicatorOnBlock
{
	public int currentBlockId;
	public LanePosition currentLane;
	public float distanceFromLaneStart;

	public PositionIndicatorOnBlock(int blockId, LanePosition lane, float distance)
	{
		currentBlockId = blockId;
		currentLane = lane;
		distanceFromLaneStart = distance;
	}

	/// <summary>
	/// Moves along the lane, on into the next blocks; the road's last block ends the move.
	/// </summary>
	public void MoveForward(float delta)
	{
		CollisionManager collisions = GenericSingleton<CollisionManager>.Instance;
		distanceFromLaneStart += delta;

		float length = collisions.GetLaneLength(currentBlockId, currentLane);
		while (distanceFromLaneStart >= length)
		{
			if (!collisions.HasLane(currentBlockId + 1, currentLane))
			{
				distanceFromLaneStart = length;
				return;
			}
			distanceFromLaneStart -= length;
			currentBlockId++;
			length = collisions.GetLaneLength(currentBlockId, currentLane);
		}
	}
}
