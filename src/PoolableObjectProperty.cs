using UnityEngine;

/// <summary>
/// Marks an object as poolable and remembers the resource path it was loaded from, which is the
/// pool's key for it.
/// </summary>
public class PoolableObjectProperty : MonoBehaviour
{
	string pooledResourceName;

	public void SetPooledResourceName(string name)
	{
		pooledResourceName = name;
	}

	public string GetPooledResourceName()
	{
		return pooledResourceName;
	}
}
