/// <summary>
/// The run's quest list, shown by InGameUIManager.ShowQuests.
/// </summary>
public class InGameQuestPopup : UIPopupBase
{
}
