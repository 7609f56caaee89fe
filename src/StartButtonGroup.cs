using UnityEngine;

/// <summary>
/// The lobby's bottom buttons: start for an owned character, purchase for one on sale, and the lock
/// sign for a locked one.
/// </summary>
public class StartButtonGroup : MonoBehaviour
{
  public GameObject startButton;
  public GameObject purchaseButton;
  public GameObject lockedSign;

  public void SetCharacter(DataCharacter character)
  {
    DataCharacter.Status status = character.lockedStatus;
    startButton.SetActive(DataCharacter.Status.OWNED == status);
    purchaseButton.SetActive(DataCharacter.Status.UNLOCKED == status);
    lockedSign.SetActive(DataCharacter.Status.LOCKED == status);
  }
}
