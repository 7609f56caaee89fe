using System;
using System.Collections;

/// <summary>
/// Logs in: signs in to the platform game service, then the game server answers with the user's
/// data (a new user starts from this device's data).
/// </summary>
public static class LoadUserDataProcess
{
	/// <summary>
	/// On an error, onError says whether to try again.
	/// </summary>
	public static IEnumerator StartProcess(DNPServerCommunicator gameServer, Action onSuccess, Func<string, bool> onError)
	{
		UserDataManager userDataManager = SingletonWithoutMono<UserDataManager>.Instance;
		while (true)
		{
			bool finished = false;
			string error = null;

			userDataManager.currentPlatformGameService.Login(isSuccess =>
			{
				error = isSuccess ? null : "ERROR_REQUIRE_LOGIN";
				finished = true;
			});
			while (!finished)
			{
				yield return null;
			}

			if (error == null)
			{
				finished = false;
				gameServer.Login(userDataManager.GetUserId(), userDataManager.userData.ToJson(), (userId, userData, serverTime) =>
				{
					userDataManager.OnLoggedIn(userId, userData, serverTime);
					finished = true;
				}, errorMessage =>
				{
					error = errorMessage;
					finished = true;
				});
				while (!finished)
				{
					yield return null;
				}
			}

			if (error == null)
			{
				onSuccess();
				yield break;
			}
			if (!onError(error))
			{
				yield break;
			}
		}
	}
}
