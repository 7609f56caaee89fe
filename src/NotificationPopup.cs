using UnityEngine;

/// <summary>
/// A message pop-up shown by key from Localization. PopupWithNoButton is a progress message that
/// cannot be closed by the player; Popup can be closed by a click.
/// </summary>
public class NotificationPopup : UIPopupBase
{
  public UILabel message;

  private bool closable;
  private static NotificationPopup instance;

  /// <summary>
  /// The pop-up the scene holds, or a plain one made on first use.
  /// </summary>
  public static NotificationPopup Instance
  {
    get
    {
      if (null == instance)
      {
        instance = FindObjectOfType<NotificationPopup>();
      }

      if (null == instance)
      {
        GameObject go = new GameObject("NotificationPopup");
        instance = go.AddComponent<NotificationPopup>();
        instance.message = go.AddComponent<UILabel>();
      }

      return instance;
    }
  }

  public void PopupWithNoButton(string key)
  {
    Show(Localization.Get(key), false);
  }

  public void Popup(string key)
  {
    Show(Localization.Get(key), true);
  }

  /// <summary>
  /// The text of the key is a format: {0} is the item name and {1} the amount.
  /// </summary>
  public void Popup(string key, string itemName, int amount)
  {
    Show(string.Format(Localization.Get(key), itemName, amount), true);
  }

  private void Show(string text, bool canClose)
  {
    message.text = text;
    closable = canClose;
    Open();
  }

  protected override string openSound
  {
    get { return SoundManager.defaultSounds.popupNotification; }
  }

  void OnClick()
  {
    if (closable)
    {
      Close();
    }
  }

  /// <summary>
  /// A progress message stays until the process replaces it.
  /// </summary>
  public override void Cancel()
  {
    OnClick();
  }
}
