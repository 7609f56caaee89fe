/*
 * Facebook variant of the login button: it hands the Facebook service to the base class and
 * handles what follows login and logout.
 */
using UnityEngine;

public class FacebookLoginButton : LoginButton
{
    public UILocalize buttonText;
    
    protected override SnsServerInterface target
    {
        get
        {
            return SingletonWithoutMono<UserDataManager>.Instance.currentFacebookService;
        }
    }

    protected override void OnPostLogin(bool isSuccess)
    {
        // On a failed login only the button and dim are refreshed and the dialog stays open.
        if (!isSuccess)
        {
            UpdateButtonAndDisableDim();
            return;
        }

        // 얼리버드 처리를 위한 UserProfile 로딩..
        SingletonWithoutMono<UserDataManager>.Instance.UpdateUserProfile( false );
        // 자동으로 Friends 데이타를 로드합니다.
        SingletonWithoutMono<UserDataManager>.Instance.LoadFriendsData(null, UpdateButtonAndDisableDim );

        // Close goes up the parent chain while friends data may still be loading; a missing
        // receiver is allowed.
        SendMessageUpwards("Close", SendMessageOptions.DontRequireReceiver);
    }

    protected override void OnPostLogout()
    {
        SingletonWithoutMono<UserDataManager>.Instance.UpdateUserProfile(false);
        // The friends leaderboard is cleared together with the session.
        SingletonWithoutMono<UserDataManager>.Instance.friendsLeaderboard = null;

        UpdateButtonAndDisableDim();
    }

    protected override void UpdateButton(bool isAuthenticated)
    {
        if (buttonText == null)
            return;

        // Authenticated users see the logout label, others the login label.
        string key =
            isAuthenticated
            ? "SETTING_FACEBOOK_LOGOUT"
            : "SETTING_FACEBOOK_LOGIN";
        
        buttonText.SetKey(key);
    }
}
