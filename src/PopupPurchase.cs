using System;
using UnityEngine;

/// <summary>
/// Asks to buy a character for its purchase price in coins and reports a Result code.
/// </summary>
public class PopupPurchase : UIPopupBase
{
  public static class Result
  {
    public const int OK = 0;
    public const int CANCEL = 1;
    public const int NOT_ENOUGH_COIN = 2;
  }

  public UILabel nameLabel;
  public UILabel priceLabel;

  private DataCharacter character;
  private Action<int> onResult;

  /// <summary>
  /// A null character (data not loaded yet) opens nothing.
  /// </summary>
  public void Open(DataCharacter character, Action<int> onResult)
  {
    if (null == character)
    {
      return;
    }

    this.character = character;
    this.onResult = onResult;
    nameLabel.text = character.localizedName;
    priceLabel.text = CommonGuiUtil.AddCommaToNumber((int)character.purchasePrice);
    Open();
  }

  /// <summary>
  /// The OK button. Short coins leave the character unpaid and say so.
  /// </summary>
  public void OnPurchase()
  {
    bool paid = SingletonWithoutMono<UserDataManager>.Instance.PurchaseCharacter(character.id, character.purchasePrice);
    if (!paid)
    {
      NotificationPopup.Instance.Popup("PURCHASE_NOT_ENOUGH_COIN");
    }
    else
    {
      GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundManager.defaultSounds.purchaseSound, true);
    }

    Finish(paid ? Result.OK : Result.NOT_ENOUGH_COIN);
  }

  public override void Cancel()
  {
    Finish(Result.CANCEL);
  }

  private void Finish(int result)
  {
    Action<int> callback = onResult;
    onResult = null;
    Close();

    if (null != callback)
    {
      callback(result);
    }
  }
}
