/// <summary>
/// The event prize pop-up of the lobby: after a finished collection reserved a prize, it shows
/// when the lobby starts; otherwise it hides itself.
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
			gameObject.SetActive(false);
			return;
		}
		reserved = false;
		Open();
	}
}
