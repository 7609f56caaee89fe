using UnityEngine;

public static class NGUIHelper
{
	public const string INPUT_BLOCKER_NAME = "InputBlocker";

	/// <summary>
	/// An object that, while active, takes every touch so the screen below gets no clicks. The
	/// host's click dispatch (as NGUI's camera) ignores clicks while one is active.
	/// </summary>
	public static GameObject CreateInputBlocker()
	{
		return new GameObject(INPUT_BLOCKER_NAME);
	}
}
