using UnityEngine;

/// <summary>
/// Shows a score change (a boss's damage comes as a negative score) on its label, replaying the
/// label's tweens.
/// </summary>
public class ScoreBubbleGenerator : MonoBehaviour
{
	public UILabel label;

	public void AddScore(int score, int combo, Transform target)
	{
		label.text = score.ToString();
		gameObject.SetActive(true);
		gameObject.BroadcastMessage("ResetToBeginning", SendMessageOptions.DontRequireReceiver);
		gameObject.BroadcastMessage("PlayForward", SendMessageOptions.DontRequireReceiver);
	}
}
