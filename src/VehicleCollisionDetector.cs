/*
 * Sweeps the vehicle's movement since the previous update, as a segment in the plane of lane
 * distance and altitude, against the colliders of the lane it travelled and a thin ground strip.
 * When the block changes, the segment is split at the block boundary, the altitude there is
 * interpolated, and each part is checked on its own block. Each collider is classed as collided,
 * evaded or stepped on; with road events enabled this triggers collide or evade events or cancels
 * a lane transfer. Stepping on an obstacle raises adjustedAltitude, which then lifts
 * currentHeight. The block, lane, distance and altitude saved at the end feed the next update.
 */
using UnityEngine;
using System.Collections.Generic;


public class VehicleCollisionDetector : VehicleComponent
{
	private enum CollisionResult
	{
		Collide,
		Evade,
		StepOn,
	}
	const string CANCEL_TRANSFER_EVENT_METHOD_NAME = "CancelTransfer";


	int prevBlockId;
	LanePosition prevLanePosition;
	float prevDistanceFromLaneStart, prevAltitude;

	/// <summary>
	/// Highest altitude reached on obstacles during the current sweep; CheckAndAdjustAltitude only
	/// ever raises it.
	/// </summary>
	float adjustedAltitude;

	/// <summary>
	/// Reused by both the collision check and the other-lane check, so each clears it before
	/// filling it.
	/// </summary>
	List<CustomCollider> candidates = new List<CustomCollider>();
	CollisionDetectRange range = new CollisionDetectRange();

	public VehicleCollisionDetector()
	{ }

	public void SaveStats(int currentBlockId, LanePosition currentLane, float distanceFromLaneStart, float altitude)
	{
		prevBlockId = currentBlockId;
		prevLanePosition = currentLane;
		prevDistanceFromLaneStart = distanceFromLaneStart;
		prevAltitude = altitude;
	}

	internal override void Reset()
	{
		prevBlockId = indicator.currentBlockId;
		prevLanePosition = indicator.currentLane;
		prevDistanceFromLaneStart = indicator.distanceFromLaneStart;
		// Altitude starts at 0, so the first sweep begins from ground level.
		prevAltitude = 0f;
	}

	internal override void UpdateVehicleComponent(float deltaTime)
	{
		int currentBlockId = indicator.currentBlockId;
		LanePosition currentLane = indicator.currentLane;
		float distanceFromLaneStart = indicator.distanceFromLaneStart;
		float deltaLength = forwardSpeed * deltaTime;
		float altitude = currentHeight;

		if (prevBlockId == currentBlockId)
		{
			// During a lane transfer the saved distance belongs to the old lane, so the start
			// point is rebuilt as this frame's travel back from the current distance.
			if (currentLane != prevLanePosition && isOnTransfering)
			{
				prevDistanceFromLaneStart = distanceFromLaneStart - deltaLength;
			}
			adjustedAltitude = altitude;

			Vector2 from = new Vector2(prevDistanceFromLaneStart, prevAltitude);
			Vector2 to = new Vector2(distanceFromLaneStart, altitude);
			CheckRange(currentBlockId, currentLane, from, to, isOnTransfering);
		}
		else if (prevBlockId < currentBlockId)
		{
			// The weight is the share of this frame's travel spent in the old block, e.g.
			// deltaLength 2 with 0.5 into the new block gives 0.75, so going from altitude 0 to 4
			// puts the boundary at 3.
			adjustedAltitude = Mathf.Lerp(prevAltitude, altitude, 1f - distanceFromLaneStart / deltaLength);

			float prevLaneLength = GenericSingleton<CollisionManager>.Instance.GetLaneLength(prevBlockId, prevLanePosition);

			Vector2 from = new Vector2(prevDistanceFromLaneStart, prevAltitude);
			Vector2 to = new Vector2(prevLaneLength, adjustedAltitude);
			CheckRange(prevBlockId, prevLanePosition, from, to, isOnTransfering);

			// The second part starts at the boundary altitude, possibly raised by obstacles
			// stepped on in the old block; adjustedAltitude is then reset to the current altitude
			// for the new block's sweep.
			from = new Vector2(0, adjustedAltitude);
			to = new Vector2(distanceFromLaneStart, altitude);
			adjustedAltitude = altitude;
			CheckRange(currentBlockId, currentLane, from, to, isOnTransfering);
		}
		else
		{
			// Backward into an earlier block: the boundary is the old block's start, so the
			// interpolation weight is the distance travelled back in the old block, out of the
			// frame's travel (deltaLength is negative when moving back).
			adjustedAltitude = Mathf.Lerp(prevAltitude, altitude, prevDistanceFromLaneStart / -deltaLength);

			Vector2 from = new Vector2(prevDistanceFromLaneStart, prevAltitude);
			Vector2 to = new Vector2(0, adjustedAltitude);
			CheckRange(prevBlockId, prevLanePosition, from, to, isOnTransfering);

			// Moving back enters the earlier block at its far end, so its sweep starts at that
			// lane's length and runs down to the current distance.
			float currentLaneLength = GenericSingleton<CollisionManager>.Instance.GetLaneLength(currentBlockId, currentLane);

			from = new Vector2(currentLaneLength, adjustedAltitude);
			to = new Vector2(distanceFromLaneStart, altitude);
			adjustedAltitude = altitude;
			CheckRange(currentBlockId, currentLane, from, to, isOnTransfering);
		}

		// If currentHeight changed during the checks, that height is saved and stepping is
		// cleared. Otherwise the saved altitude is adjustedAltitude, and when that is above the
		// sampled altitude the vehicle is lifted onto the obstacle.
		if (currentHeight != altitude)
		{
			stepObstacle = false;
			SaveStats(currentBlockId, currentLane, distanceFromLaneStart, currentHeight);
		}
		else
		{
			SaveStats(currentBlockId, currentLane, distanceFromLaneStart, adjustedAltitude);
			stepObstacle = (adjustedAltitude > altitude);
			if (stepObstacle)
			{
				currentHeight = adjustedAltitude;
			}
		}
	}

	void CheckRange(int blockId, LanePosition lane, Vector2 from, Vector2 to, bool isOnTransfering)
	{
		CheckCollisionInRange(blockId, lane, from, to, isOnTransfering);
		// Checks for objects passed in other lanes run only when road events are on, and only
		// after the collision check has finished with the shared candidates list.
		if (prop.generateRoadObjectEvent)
		{
			CheckEvasionWithOtherLanes(blockId, lane, from.x, to.x);
		}
	}

	void CheckCollisionInRange(int blockId, LanePosition lane, Vector2 from, Vector2 to, bool isOnTransfering)
	{
		candidates.Clear();

		if (!hasFallen)
		{
			// A fallen vehicle gets no ground strip, so nothing stops its drop.
			candidates.Add(CreateGroundCollider(from.x, to.x));
		}
		GenericSingleton<CollisionManager>.Instance.FindCandidates(blockId, lane, from.x, to.x, prop.generateRoadObjectEvent, candidates);
		if (candidates.Count <= 0)
		{
			return;
		}

		bool isForward = (from.x < to.x);
		// The range always gets the lower distance first; for backward travel the candidate order
		// is reversed as well.
		if (isForward)
		{
			range.Init(from, to);
		}
		else
		{
			range.Init(to, from);
			candidates.Reverse();
		}

		for (int i = 0; i < candidates.Count; i++)
		{
			CustomCollider col = candidates[i];
			CollisionResult result = CheckAndAdjustAltitude(col, range, isForward);
			if (prop.generateRoadObjectEvent)
			{
				if (result == CollisionResult.Collide)
				{
					// A solid obstacle hit while changing lanes with stepping enabled cancels the
					// transfer through SendMessage, which requires a receiver on this object; the
					// remaining candidates are then not processed.
					if (canStepObstacle && !col.IsTrigger() && isOnTransfering)
					{
						SendMessage(CANCEL_TRANSFER_EVENT_METHOD_NAME, col, SendMessageOptions.RequireReceiver);
						break;
					}
					col.CauseCollideEvent(gameObject);
				}
				else
				{
					// Both Evade and StepOn raise evade events.
					col.CauseEvadeEvent(gameObject);
				}
			}
		}	
	}

	static CustomCollider CreateGroundCollider(float from, float to)
	{
		CustomCollider col = new CustomCollider();
		col.position = new Vector2(from, -.1f);
		col.size = new Vector2(to - from, .1f);
		col.type = ColliderType.FLOOR;

		return col;
	}
			
	CollisionResult CheckAndAdjustAltitude(CustomCollider col, CollisionDetectRange range, bool isForward)
	{
		const bool enable = true;
		// Each end compares the character's band, from its altitude at the collider's x up by
		// characterCollisionHeight, with the collider's span from startY to its slope height at
		// the range end. The span's top is lowered by 0.5 on the side the motion starts from.
		float minYAtStart = range.LerpAltitude(col.startX);
		float slopeYAtStart = col.GetYPositionAt(range.from.x);
		float startResult = CheckOverlapBetween2Lines(col.startY, slopeYAtStart - (isForward ? .5f : 0), minYAtStart, minYAtStart + characterCollisionHeight);

		float minYAtEnd = range.LerpAltitude(col.endX);
		float slopeYAtEnd = col.GetYPositionAt(range.to.x);
		float endResult = CheckOverlapBetween2Lines(col.startY, slopeYAtEnd - (isForward ? 0 : .5f), minYAtEnd, minYAtEnd + characterCollisionHeight);

		// Triggers, and vehicles that cannot step, are judged only on overlap or crossing;
		// otherwise the collider may also be stepped on.
		bool canStepOnThisObstacle = !col.IsTrigger() && (canStepObstacle == enable);
		if (!canStepOnThisObstacle)
		{
			return EstimateResult(startResult, endResult);
		}

		if (isForward == false)
		{
			// After the swap, startResult is the end where the motion began, which step-on
			// detection relies on.
			Util.Swap(ref startResult, ref endResult);
		}
		CollisionResult result = EstimateResultWithObstacle(startResult, endResult);
		if (result == CollisionResult.StepOn)
		{
			// Stepping on moves the range to the collider's far end in the travel direction, and
			// adjustedAltitude keeps the highest result.
			if (isForward)
			{
				range.StepObstacle(col.endX, slopeYAtEnd, minYAtEnd, isForward);
				adjustedAltitude = Mathf.Max(adjustedAltitude, range.to.y);
			}
			else
			{
				range.StepObstacle(col.startX, slopeYAtStart, minYAtStart, isForward);
				adjustedAltitude = Mathf.Max(adjustedAltitude, range.from.y);
			}
		}
		return result;
	}

	static float CheckOverlapBetween2Lines(float startCol, float endCol, float startThis, float endThis) // Do not use Sign. Result values are used to multiply, not to check.
	{
		// -1 means the collider lies at or above the character's top, 1 means at or below its
		// feet, and 0 means they overlap.
		if (startCol >= endThis)
		{
			return -1;
		}
		if (endCol <= startThis)
		{
			return 1;
		}
		return 0;
	}

	static CollisionResult EstimateResultWithObstacle(float startResult, float endResult)
	{
		// Above the collider at the start and overlapping or below at the end means landing on it,
		// e.g. 1 then 0.
		if (startResult > 0 && endResult <= 0)
		{
			return CollisionResult.StepOn;
		}
		return EstimateResult(startResult, endResult);
	}

	static CollisionResult EstimateResult(float startResult, float endResult)
	{
		// Overlap at either end, or opposite sides such as 1 and -1 (the path crossed the
		// collider), is a collision; the same side at both ends, e.g. 1 and 1, is an evasion.
		return (startResult * endResult <= 0) ? CollisionResult.Collide : CollisionResult.Evade;
	}

	void CheckEvasionWithOtherLanes(int blockId, LanePosition lane, float from, float to)
	{
		candidates.Clear();

		// Objects found here only receive evade events; no collision is tested for them.
		GenericSingleton<CollisionManager>.Instance.FindPassThroughObjects(blockId, lane, from, to, candidates);
		if (candidates.Count <= 0)
		{
			return;
		}

		for (int i = 0; i < candidates.Count; i++)
		{
			CustomCollider col = candidates[i];
			col.CauseEvadeEvent(gameObject);
		}
	}
}
