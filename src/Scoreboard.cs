using UnityEngine;

/// <summary>
/// The run's score display. InGameUIManager only holds it.
/// </summary>
public class Scoreboard : MonoBehaviour
{
}
