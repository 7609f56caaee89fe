/// <summary>
/// Tells the player the coins are short, opened by the revive pop-up.
/// </summary>
public class PopupNotEnoughCoin : UIPopupBase
{
}
