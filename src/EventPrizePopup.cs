/// <summary>
/// Shows the event prize once after a finished collection; the lobby's popup opens when it starts
/// if a prize was reserved.
/// </summary>
public class EventPrizePopup : UIPopupBase
{
	static bool reserved;

	public static void Reserve()
	{
		reserved = true;
	}

	void Start()
	{
		if (!reserved)
		{
			return;
		}
		reserved = false;
		Open();
	}
}
