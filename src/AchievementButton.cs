/*
 * On click, runs a login step first and only then logs an analytics event and opens the platform
 * achievement screen.
 */
using UnityEngine;

public class AchievementButton : MonoBehaviour
{
	public void OnButtonClicked()
  {
    LateLoginProcess.SimpleLogin(ShowAchievements);
	}

  private static void ShowAchievements()
  {
    SingletonWithoutMono<AnalyticsManager>.Instance.SendEvent("Reach", "LobbyPopup", "Achievement", 1);
    SingletonWithoutMono<UserDataManager>.Instance.currentPlatformGameService.ShowAchievements();
  }
}
