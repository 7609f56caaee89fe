using UnityEngine;

/// <summary>
/// A button that signs in to a service, or out of it when already signed in. The screen is
/// dimmed (input blocked) while the sign-in and what follows it run.
/// </summary>
public abstract class LoginButton : MonoBehaviour
{
	GameObject dim;

	protected abstract SnsServerInterface target { get; }

	void Start()
	{
		UpdateButton(target.IsAuthenticated());
	}

	void OnClick()
	{
		if (target.IsAuthenticated())
		{
			target.Logout();
			OnPostLogout();
			return;
		}

		dim = NGUIHelper.CreateInputBlocker();
		target.Login(OnPostLogin);
	}

	protected abstract void OnPostLogin(bool isSuccess);

	protected abstract void OnPostLogout();

	protected abstract void UpdateButton(bool isAuthenticated);

	protected void UpdateButtonAndDisableDim()
	{
		if (dim != null)
		{
			Destroy(dim);
			dim = null;
		}
		UpdateButton(target.IsAuthenticated());
	}
}
