/// <summary>
/// In-run loading pop-up. InGameUIManager only holds it.
/// </summary>
public class LoadingPopup : UIPopupBase
{
}
