using System;

/// <summary>
/// The game is played without logging in; the login (platform sign-in and the user's data from the
/// game server) happens later, when something needs it.
/// </summary>
public class LateLoginProcess : GenericSingleton<LateLoginProcess>
{
	public static bool NeedLogin()
	{
		return !SingletonWithoutMono<UserDataManager>.Instance.isLoggedIn;
	}

	/// <summary>
	/// Runs onLoggedIn now if logged in, else after logging in; a failed login shows its error.
	/// </summary>
	public static void SimpleLogin(Action onLoggedIn)
	{
		if (!NeedLogin())
		{
			onLoggedIn();
			return;
		}

		DNPServerCommunicator gameServer = StartupUtil.GetGameServerCommunicator<DNPServerCommunicator>();
		Instance.StartCoroutine(LoadUserDataProcess.StartProcess(gameServer, onLoggedIn, ShowError));
	}

	static bool ShowError(string errorMessageKey)
	{
		NotificationPopup.Instance.Popup(errorMessageKey);
		return false;
	}
}
