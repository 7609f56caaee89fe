using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of the lobby level. On start it shows the attendance pop-up and then the promotions that are
/// inside their dates; Escape cancels the top open pop-up, or else the body on screen.
/// </summary>
public class LobbyManager : GenericSingleton<LobbyManager>
{
  public const string IN_GAME_LEVEL = "InGame";
  private const string PROMOTION_TABLE = "promotion";
  private const int ATTENDANCE_PROMOTION_ID = 0;

  public LobbyBodyBase currentBody;
  public UIPopupBase attendancePopup;

  private readonly Queue<DataPromotion> promotions = new Queue<DataPromotion>();
  private bool started;

  void Awake()
  {
    // The character whose unlock quests are done is unlocked before the stage shows it; the
    // quest stays registered so the next run's events count for it.
    CharacterUnlockQuest unlockQuest = SingletonWithoutMono<UserDataManager>.Instance.GetCharacterUnlockQuest();
    unlockQuest.CheckCompletionAndAdvance();
    unlockQuest.Register(null);
  }

  void Start()
  {
    started = true;
    CsvDataManager.CsvUtil.ParseCsvData(PROMOTION_TABLE, AddPromotion);

    if (null != attendancePopup && AttendancePopup.AllowPopup(ATTENDANCE_PROMOTION_ID))
    {
      attendancePopup.SetCloseCallback(ShowNextPromotion);
      attendancePopup.Open();
      return;
    }

    ShowNextPromotion();
  }

  /// <summary>
  /// Columns 1 to 5: id, name, template path, start date, end date.
  /// </summary>
  private void AddPromotion(CsvParser csvParser, CsvRow row, int categoryId)
  {
    promotions.Enqueue(new DataPromotion(row.GetInt(1), row.GetString(2), row.GetString(3), row.GetString(4), row.GetString(5)));
  }

  /// <summary>
  /// Each promotion opens when the one before it closes.
  /// </summary>
  private void ShowNextPromotion()
  {
    while (0 < promotions.Count)
    {
      DataPromotion promotion = promotions.Dequeue();
      if (!promotion.IsOutdated())
      {
        promotion.Open(ShowNextPromotion);
        return;
      }
    }
  }

  void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      Cancel();
    }
  }

  private void Cancel()
  {
    // The notice is made outside the lobby and shows over everything in it.
    NotificationPopup notice = FindObjectOfType<NotificationPopup>();
    if (null != notice)
    {
      notice.Cancel();
      return;
    }

    UIPopupBase[] popups = GetComponentsInChildren<UIPopupBase>();
    if (0 < popups.Length)
    {
      popups[popups.Length - 1].Cancel();
      return;
    }

    if (null != currentBody)
    {
      currentBody.Cancel();
    }
  }

  /// <summary>
  /// The body on screen shows a character unlocked after the lobby started ("Refresh" to its stage
  /// and unlock performance); an unlock before that is shown by the body's own start.
  /// </summary>
  public void Refresh()
  {
    if (started && null != currentBody)
    {
      currentBody.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
    }
  }

  public void StartGame()
  {
    Application.LoadLevel(IN_GAME_LEVEL);
  }
}
