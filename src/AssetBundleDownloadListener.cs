/// <summary>
/// Told by AssetBundleDownloader how the bundle download goes.
/// </summary>
public interface AssetBundleDownloadListener
{
    void OnStartDownload(string fileName, int current, int total);
    void OnProgressDownload(float progress);
    void OnError(string message, bool needUpdate);
}
