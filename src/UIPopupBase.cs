using System;
using UnityEngine;

/// <summary>
/// Base of the NGUI pop-ups. Open shows the object; Close hides it and runs the close callback
/// once; Cancel (the cancel button or Escape) closes unless a pop-up says otherwise. Open and
/// Close play their default sounds.
/// </summary>
public class UIPopupBase : MonoBehaviour
{
  private Action closeCallback;

  public void SetCloseCallback(Action callback)
  {
    closeCallback = callback;
  }

  public virtual void Open()
  {
    gameObject.SetActive(true);
    GenericSingleton<SoundManager>.Instance.PlaySoundEffect(openSound, true);
  }

  protected virtual string openSound
  {
    get { return SoundManager.defaultSounds.openButton; }
  }

  public virtual void Close()
  {
    gameObject.SetActive(false);
    GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundManager.defaultSounds.closeButton, true);

    // Cleared before the call, so a callback that opens this pop-up again can set a new one.
    Action callback = closeCallback;
    closeCallback = null;
    if (null != callback)
    {
      callback();
    }
  }

  public virtual void Cancel()
  {
    Close();
  }
}
