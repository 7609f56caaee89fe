using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The road's blocks: each lane's start, length and colliders, for the vehicles to move along and
/// check against.
/// </summary>
public class CollisionManager : GenericSingleton<CollisionManager>
{
	class Lane
	{
		public PointWithOrientation start;
		public float length;
		public List<CustomCollider> colliders = new List<CustomCollider>();
	}

	Dictionary<int, Dictionary<LanePosition, Lane>> blocks = new Dictionary<int, Dictionary<LanePosition, Lane>>();

	public void AddLane(int blockId, LanePosition lane, PointWithOrientation start, float length)
	{
		if (!blocks.ContainsKey(blockId))
		{
			blocks[blockId] = new Dictionary<LanePosition, Lane>();
		}
		blocks[blockId][lane] = new Lane { start = start, length = length };
	}

	/// <summary>
	/// Colliders are kept in order of their start so the checks meet them in travel order.
	/// </summary>
	public void AddCollider(int blockId, LanePosition lane, CustomCollider col)
	{
		List<CustomCollider> colliders = GetLane(blockId, lane).colliders;
		int index = colliders.FindIndex(c => c.startX > col.startX);
		colliders.Insert(index < 0 ? colliders.Count : index, col);
	}

	public void RemoveCollider(CustomCollider col)
	{
		foreach (Dictionary<LanePosition, Lane> block in blocks.Values)
		{
			foreach (Lane lane in block.Values)
			{
				lane.colliders.Remove(col);
			}
		}
	}

	public bool HasLane(int blockId, LanePosition lane)
	{
		return GetLane(blockId, lane) != null;
	}

	public float GetLaneLength(int blockId, LanePosition lane)
	{
		Lane found = GetLane(blockId, lane);
		return found == null ? 0f : found.length;
	}

	public Vector3 GetPosition(int blockId, LanePosition lane, float distance)
	{
		Lane found = GetLane(blockId, lane);
		return found.start.GetPosition() + found.start.GetOrientation() * Vector3.forward * distance;
	}

	public Quaternion GetOrientation(int blockId, LanePosition lane)
	{
		return GetLane(blockId, lane).start.GetOrientation();
	}

	/// <summary>
	/// The lane's colliders that overlap from..to in either order; triggers only when asked for.
	/// </summary>
	public void FindCandidates(int blockId, LanePosition lane, float from, float to, bool includeTriggers, List<CustomCollider> result)
	{
		Lane found = GetLane(blockId, lane);
		if (found == null)
		{
			return;
		}
		float min = Mathf.Min(from, to), max = Mathf.Max(from, to);
		foreach (CustomCollider col in found.colliders)
		{
			if (col.endX >= min && col.startX <= max && (includeTriggers || !col.IsTrigger()))
			{
				result.Add(col);
			}
		}
	}

	/// <summary>
	/// Colliders on the block's other lanes whose end was passed between from and to.
	/// </summary>
	public void FindPassThroughObjects(int blockId, LanePosition lane, float from, float to, List<CustomCollider> result)
	{
		Dictionary<LanePosition, Lane> block;
		if (!blocks.TryGetValue(blockId, out block))
		{
			return;
		}
		float min = Mathf.Min(from, to), max = Mathf.Max(from, to);
		foreach (KeyValuePair<LanePosition, Lane> other in block)
		{
			if (other.Key == lane)
			{
				continue;
			}
			foreach (CustomCollider col in other.Value.colliders)
			{
				if (col.endX > min && col.endX <= max)
				{
					result.Add(col);
				}
			}
		}
	}

	Lane GetLane(int blockId, LanePosition lane)
	{
		Dictionary<LanePosition, Lane> block;
		Lane found;
		if (blocks.TryGetValue(blockId, out block) && block.TryGetValue(lane, out found))
		{
			return found;
		}
		return null;
	}
}
