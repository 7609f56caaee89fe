using System.Collections;
using UnityEngine;

/// <summary>
/// The first scene's script: downloads the asset bundles when bundleAddress is set, loads the data
/// tables and the user data, then loads the lobby. It shows how the download goes; a failed
/// download stays on its error message.
/// </summary>
public class GameStarter : MonoBehaviour, AssetBundleDownloadListener
{
  public const string LOBBY_LEVEL = "Lobby";

  /// <summary>
  /// Where the bundle index and the bundles are served; empty plays from the built-in Resources.
  /// </summary>
  public string bundleAddress;

  void Start()
  {
    if (string.IsNullOrEmpty(bundleAddress))
    {
      StartCoroutine(LoadData());
      return;
    }

    AssetBundleDownloader.progressListener = this;
    GenericSingleton<AssetBundleManager>.Instance.DownLoadAllAssetBundles(() => StartCoroutine(LoadData()), bundleAddress);
  }

  public void OnStartDownload(string fileName, int current, int total)
  {
    DebugUtil.Log("Downloading " + fileName + " (" + current + "/" + total + ")");
  }

  public void OnProgressDownload(float progress)
  {
  }

  public void OnError(string message, bool needUpdate)
  {
    NotificationPopup.Instance.PopupWithNoButton(message);
  }

  /// <summary>
  /// The tables read the "Csv" bundle when one was downloaded, so they are built only after it.
  /// </summary>
  private IEnumerator LoadData()
  {
    // Each table reads its CSV when first reached; the user data starts from this device's copy.
    object[] loaded = {
      SingletonWithoutMono<CsvDataManager.Constants>.Instance,
      SingletonWithoutMono<CsvDataManager.Character>.Instance,
      SingletonWithoutMono<CsvDataManager.Buff>.Instance,
      SingletonWithoutMono<CsvDataManager.Item>.Instance,
      SingletonWithoutMono<CsvDataManager.Obstacle>.Instance,
      SingletonWithoutMono<CsvDataManager.Currency>.Instance,
      SingletonWithoutMono<CsvDataManager.Event>.Instance,
      SingletonWithoutMono<CsvDataManager.Package>.Instance,
      SingletonWithoutMono<CsvDataManager.CashShopProductList>.Instance,
      SingletonWithoutMono<CsvDataManager.Achievements>.Instance,
      SingletonWithoutMono<CsvDataManager.Quest>.Instance,
      SingletonWithoutMono<CsvDataManager.TipMessage>.Instance,
      SingletonWithoutMono<UserDataManager>.Instance,
    };
    DebugUtil.Log(loaded.Length + " data tables and the user data loaded");

    // A failed login is not retried here: the game goes on with this device's data and logs in
    // when something needs it (LateLoginProcess).
    DNPServerCommunicator gameServer = StartupUtil.GetGameServerCommunicator<DNPServerCommunicator>();
    yield return StartCoroutine(LoadUserDataProcess.StartProcess(gameServer, () => { }, error => false));

    Application.LoadLevel(LOBBY_LEVEL);
  }
}
