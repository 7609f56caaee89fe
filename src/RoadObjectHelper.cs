/// <summary>
/// Kinds of objects placed on the road, and where their prefabs are.
/// </summary>
public static class RoadObjectHelper
{
	public enum RoadObject
	{
		OBSTACLE,
		ITEM,
		TUTORIAL,
	}

	/// <summary>
	/// The prefab path of the obstacle or item row with this id; null for ids the table lacks and for TUTORIAL.
	/// </summary>
	public static string GetResourcePath(RoadObject type, int id)
	{
		DataRoadObject data = null;
		switch (type)
		{
		case RoadObject.OBSTACLE:
			data = CsvDataManager.CsvUtil.Find(SingletonWithoutMono<CsvDataManager.Obstacle>.Instance.obstacleDatas, obstacle => obstacle.id == id);
			break;
		case RoadObject.ITEM:
			data = SingletonWithoutMono<CsvDataManager.Item>.Instance.GetItem(id);
			break;
		}
		return data == null ? null : data.prefabPath;
	}
}
