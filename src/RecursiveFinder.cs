using UnityEngine;

public static class RecursiveFinder
{
	/// <summary>
	/// Depth-first search of the descendants; null when none has the name (or parent is null).
	/// </summary>
	public static Transform FindChild(Transform parent, string name)
	{
		if (parent == null)
		{
			return null;
		}
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindChild(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
