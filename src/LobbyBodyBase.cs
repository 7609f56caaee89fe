using UnityEngine;

/// <summary>
/// A screen of the lobby (such as the character selector). LobbyManager hands Escape to the body on
/// screen through Cancel.
/// </summary>
public class LobbyBodyBase : MonoBehaviour
{
  public virtual void Cancel()
  {
  }
}
