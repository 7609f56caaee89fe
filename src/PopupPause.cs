/// <summary>
/// In-run pause pop-up. InGameUIManager only holds it.
/// </summary>
public class PopupPause : UIPopupBase
{
}
