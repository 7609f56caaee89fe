using System;

/// <summary>
/// A sign-in service (Facebook, the platform game service) the player signs in to and out of.
/// </summary>
public interface SnsServerInterface
{
	bool IsAuthenticated();

	/// <summary>
	/// Reports whether the player signed in.
	/// </summary>
	void Login(Action<bool> onFinished);

	void Logout();
}
