using UnityEngine;

/// <summary>
/// Gauge of a running buff (fever or ability); PopupBuff checks whether it is showing.
/// </summary>
public class BuffGauge : MonoBehaviour
{
}
