/*
 * Creates an empty named GameObject, placed in the currently active scene.
 */
using UnityEngine;

public static class GameObjectHelper
{
	public static GameObject GetEmptyObject(string name)
	{
		return new GameObject(name);
	}
}
