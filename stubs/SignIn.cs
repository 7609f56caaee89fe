// Stands in for the sign-in SDKs: Facebook login (with the player's friends list) and the platform
// game service (Google Play Games) with its achievements screen. The player signs in and signs out;
// nothing leaves this machine.
using System;
using System.Collections.Generic;

public class SignInService : SnsServerInterface
{
	bool authenticated;

	/// <summary>
	/// The player's account on the service.
	/// </summary>
	public string userId = "player";
	public string userName = "Player";

	public bool IsAuthenticated()
	{
		return authenticated;
	}

	public void Login(Action<bool> onFinished)
	{
		authenticated = true;
		onFinished(authenticated);
	}

	public void Logout()
	{
		authenticated = false;
	}
}

public class FacebookService : SignInService
{
	/// <summary>
	/// The player's Facebook friends: id and name.
	/// </summary>
	public readonly Dictionary<string, string> friends = new Dictionary<string, string>();
}

public class PlatformGameService : SignInService
{
	/// <summary>
	/// How many times the achievements screen was opened; it opens only when signed in.
	/// </summary>
	public int achievementsShown;

	public void ShowAchievements()
	{
		if (IsAuthenticated())
		{
			++achievementsShown;
		}
	}
}
