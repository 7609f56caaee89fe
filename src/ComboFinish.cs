using UnityEngine;

/// <summary>
/// Text shown when a combo ends. InGameUIManager only holds it.
/// </summary>
public class ComboFinish : MonoBehaviour
{
}
