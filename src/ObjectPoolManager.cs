using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of instantiated prefabs keyed by resource path; objects are parked inactive under one root
/// and reused last in, first out.
/// </summary>
public static class ObjectPoolManager
{
	static readonly Dictionary<string, LinkedList<GameObject>> pool = new Dictionary<string, LinkedList<GameObject>>();
	static GameObject rootPool;

	public static GameObject GetObject(string resourceFilePath, bool mayNotExist)
	{
		LinkedList<GameObject> idle;
		if (pool.TryGetValue(resourceFilePath, out idle))
		{
			while (idle.Count > 0)
			{
				GameObject pooled = idle.Last.Value;
				idle.RemoveLast();
				// Pooled objects destroyed meanwhile (e.g. by a reset) are skipped.
				if (pooled != null)
				{
					pooled.SetActive(true);
					pooled.transform.parent = null;
					return pooled;
				}
			}
		}

		GameObject created = GenericSingleton<AssetBundleManager>.Instance.GetAssetBundleDataAsGameObject(resourceFilePath, true, mayNotExist);
		if (created != null)
		{
			created.AddComponent<PoolableObjectProperty>().SetPooledResourceName(resourceFilePath);
		}
		return created;
	}

	/// <summary>
	/// Objects not made by GetObject (no PoolableObjectProperty) are destroyed.
	/// </summary>
	public static void PoolObject(GameObject gameObject)
	{
		PoolableObjectProperty property = gameObject.GetComponent<PoolableObjectProperty>();
		if (property == null)
		{
			Object.Destroy(gameObject);
			return;
		}

		if (rootPool == null)
		{
			rootPool = new GameObject("ObjectPool");
			Object.DontDestroyOnLoad(rootPool);
		}
		gameObject.SetActive(false);
		gameObject.transform.parent = rootPool.transform;

		string resourceName = property.GetPooledResourceName();
		if (!pool.ContainsKey(resourceName))
		{
			pool.Add(resourceName, new LinkedList<GameObject>());
		}
		pool[resourceName].AddLast(gameObject);
	}
}
