using UnityEngine;

/// <summary>
/// The boss's hit points gauge, reached through InGameUIManager.Boss.HP.
/// </summary>
public class BossGauge : MonoBehaviour
{
}
