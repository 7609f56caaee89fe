/*
 * Shows a weekly attendance stamp card over a background chosen by language. AllowPopup decides
 * whether the card should appear at all.
 */
using UnityEngine;

public class AttendancePopup : MonoBehaviour
{
  public UITexture background;
  public GameObject[] stamps = new GameObject[UserDataManager.ONE_WEEK];

  /// <summary>
  /// Returns true at most once per attendance count. An allowed count is saved locally, so a later
  /// call with the same count returns false. A count of zero or less never allows the popup. The
  /// promotionId argument is not read.
  /// </summary>
  public static bool AllowPopup(int promotionId)
  {
    int attendance = currentAttendanceCount;
    if (0 >= attendance || LocalPropertyManager.attendanceCount == attendance)
    {
      return false;
    }
    
    LocalPropertyManager.attendanceCount = attendance;
    return true;
  }

  private static int currentAttendanceCount
  {
    get
    {
      return SingletonWithoutMono<UserDataManager>.Instance.GetAttendanceCount();
    }
  }
  
  private void Awake()
  {
    SetBackground();
    SetStamps();
  }

  private void SetBackground()
  {
    string path = GetBackgroundTexturePath(LanguageSelector.current);

    Texture2D texture = GenericSingleton<AssetBundleManager>.Instance.GetAssetBundleData<Texture2D>(path, false, new string[] { ".png" });
    background.mainTexture = texture;
  }

  private static string GetBackgroundTexturePath(SystemLanguage current)
  {
    switch (current)
    {
    case SystemLanguage.Korean:
      return "ExtraGUI/Event/Attendance/jb_event_bg_ko";
    case SystemLanguage.English:
    default:
      // Any language other than Korean gets the English background.
      return "ExtraGUI/Event/Attendance/jb_event_bg_en";
    }
  }

  private void SetStamps()
  {
    // Stamps are zero-based. A count of 3 gives 2 here and turns on stamps 0, 1 and 2; a count of
    // 0 gives -1 and turns all of them off.
    int obtainedCount = currentAttendanceCount - 1;
    
    for (int i = 0; i < stamps.Length; ++i)
    {
      stamps[i].SetActive(i <= obtainedCount);
    }
  }
}
