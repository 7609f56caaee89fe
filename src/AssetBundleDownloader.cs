/*
 * Downloads an index file and then each asset bundle it lists, one after another, and passes the
 * loaded bundles to a finish callback, keyed by file name. DownloadProcess is an iterator that
 * Unity does not run. It is stepped by hand through StepNext, which the index callback and the end
 * of each bundle coroutine call, so each yield waits for the previous download to end. Start,
 * progress and error notices go to the static listener. IO or access errors while a download
 * starts are reported as a full disk and stop the process.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleDownloader : MonoBehaviour 
{
    public const string SAVE_PATH = "csv/";
    /// <summary>
    /// Shared by every instance; all notices are skipped while it is null.
    /// </summary>
    public static AssetBundleDownloadListener progressListener = null;

    const string PATH = "/asset_bundles/";
    const int BUNDLE_LIFE_TIME_Days = 30;
    const int BUNDLE_CAPACITY_MiBs = 250;

    static string DOWNLOAD_SERVER = string.Empty;
    public static bool isShowLog = false;

    
    IEnumerator downloadProcess;
    
    public bool SetAddress(string root)
    {
        DOWNLOAD_SERVER = UrlRedirector.AddHttp(root);

        return true;
    }

    public void StartDownload(string path, Action<Dictionary<string, AssetBundle>> finishFunc)
    {
        // SetAddress always returns true, so this early return is never taken.
        if (false == SetAddress(path))
        {
            return;
        }

        // 30 × 24 × 3600 = 2,592,000 seconds.
        Caching.expirationDelay = BUNDLE_LIFE_TIME_Days * 24 * 3600;		// 30 days
        // 250 × 1024 × 1024 = 262,144,000 bytes.
        Caching.maximumAvailableDiskSpace = BUNDLE_CAPACITY_MiBs * 1024 * 1024;		// 250 MiB

        downloadProcess = DownloadProcess(finishFunc);
        // The first step runs up to the yield after the index request; every later step comes from
        // StepNext.
        downloadProcess.MoveNext();
    }

    /// <summary>
    /// Each yield suspends until a callback calls StepNext. When a download fails, that callback is
    /// never reached, so finishFunc is not called.
    /// </summary>
    IEnumerator DownloadProcess(Action<Dictionary<string, AssetBundle>> finishFunc)
    {
        Dictionary<string, AssetBundle> db = new Dictionary<string, AssetBundle>();

        Log("Start AssetBundle download!!! >>>>>");

        try
        {
            DownloadIndex();
        }
        catch (System.IO.IOException)
        {
            DiskFullError();
            yield break;
        }
        catch (UnauthorizedAccessException)
        {
            DiskFullError();
            yield break;
        }

        yield return 0;

        Log("===== Download AssetBundle Files =====");
        // Reads the index that the first step saved under SAVE_PATH.
        DownloadFileIndex index = DownloadFileIndex.Load(FileUtile.GetPathForPlatform(SAVE_PATH));
        List<DownloadFileIndex.DownloadFileInfo> downloadList = index.GetFileList();

        for (int i = 0; i < downloadList.Count; ++i)
        {
            try
            {
                DownloadFileIndex.DownloadFileInfo file = downloadList[i];
                if (null != progressListener)
                {
                    // Counts are one-based, so the first of five files reports 1 of 5.
                    progressListener.OnStartDownload(file.fileName, i + 1, downloadList.Count);
                }
                DownloadFile(file, (downloadedBundle) => {
                    // The key drops the folder and the extension, so "a/b.unity3d" is stored as
                    // "b". Two files with the same resulting name make Add throw.
                    string fileName = Path.GetFileNameWithoutExtension(file.fileName);
                    db.Add(fileName, downloadedBundle);
                });
            }
            catch (System.IO.IOException)
            {
                DiskFullError();
                yield break;
            }
            catch (UnauthorizedAccessException)
            {
                DiskFullError();
                yield break;
            }

            // Resumes when DownloadAssetBundle finishes and calls StepNext.
            yield return 0;
        }

        Log("All downloads has finished!!! >>>>>");

        if (null != finishFunc)
        {
            finishFunc(db);
        }
    }

    void StepNext()
    {
        downloadProcess.MoveNext();
    }

    void DownloadFailed(string error)
    {
        OnError("ERROR_SERVER_CONNECTION_ERROR", false);
    }

    void NotifyForClientUpdate(string errorLog)
    {
        OnError("ERROR_CLIENT_VERSION_MISMATCH", true);

        if (isShowLog)
        {
            DebugUtil.Log("error :  " + errorLog);
        }
    }

    void DiskFullError()
    {
        OnError("ERROR_FILE_IO_DISK_FULL", false);
    }

    static void Log(string logMessage)
    {
        if (!isShowLog)
        {
            return;
        }

        DebugUtil.Log(logMessage);
    }

    #region request Asset Bundle

    private void DownloadIndex()
    {
        // Outside play mode nothing is requested and nothing calls StepNext, so the process stays
        // at its first yield.
        if (!UnityEngine.Application.isPlaying)
        {
            return;
        }

        // Adds a new downloader component on each call.
        DownLoader downloader = gameObject.AddComponent<DownLoader>();
        string url = DOWNLOAD_SERVER + "index.txt";

        Log("Start download : " + url);

        downloader.DownLoad(url, SAVE_PATH, new DownLoader.OnCallBack(OnIndexDownloadComplete), DownLoadType.INSTANT);
    }

    private void OnIndexDownloadComplete(DownResponse response, WWW result, int id = 0, string saveFileName = null)
    {
        // Responses other than the four listed do nothing and leave the process waiting.
        switch (response)
        {
            case DownResponse.FILE_SAVED:
            case DownResponse.FILE_EXITS:
                Log("Complete download : index.txt");
                StepNext();
                break;
            case DownResponse.PATH_ERROR:
                DownloadFailed("invalid server path");
                break;
            case DownResponse.DOWN_ERROR:
                DownloadFailed("cannot download index file : " + result.error);
                break;
        }
    }

    private void DownloadFile(DownloadFileIndex.DownloadFileInfo info, Action<AssetBundle> completeCallback)
    {
        string url = DOWNLOAD_SERVER + info.fileName;
        // The version is month, day, hour, minute and second as ten digits, parsed as an int. The
        // largest value, 1231235959, fits in an int, and a leading zero in the month is dropped. A
        // changed timestamp makes the cache fetch a fresh copy.
        int version = int.Parse(info.lastModifiedTime.ToString("MMddHHmmss"));

        Log("Start download : " + info.fileName + " / " + version);

        StartCoroutine(DownloadAssetBundle(url, version, completeCallback));
    }

    IEnumerator DownloadAssetBundle(string url, int version, Action<AssetBundle> completeCallback)
    {        
        // LoadFromCacheOrDownload needs the cache to be ready first.
        while (!Caching.ready)
        {
            yield return null;
        }
        using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
        {
            float elapsedTime = 0f;

            // Polls once per frame; the log line fires about once per second of elapsed time.
            do
            {
                yield return 0;

                elapsedTime += Time.deltaTime;
                if (elapsedTime > 1f)
                {
                    elapsedTime = 0;
                    Log("On download : " + url + " : " + www.progress);
                }

                OnProgressDownload(www.progress);
            }
            while (!www.isDone);

            if (www.error != null)
            {
                // An error containing "Rebuild" is reported as a client version mismatch with
                // needUpdate set to true. Any other error is reported as a connection error.
                if (www.error.Contains("Rebuild"))
                {
                    NotifyForClientUpdate(www.error);
                }
                else
                {
                    DownloadFailed("WWW download had an error:" + www.error);
                }
                yield break;
            }

            if (www.assetBundle == null)
            {
                DownloadFailed("WWW download had an error:" + www.error);
                yield break;
            }

            OnProgressDownload(www.progress);

            AssetBundle downloadedBundle;
            // A bundle with a main asset is treated as encrypted: that asset must be a TextAsset
            // holding cipher text, or the cast throws.
            if (www.assetBundle.mainAsset == null)
            {
                downloadedBundle = www.assetBundle;
            }
            else
            {
                Log("Decrypt bundle " + url);

                AssetBundle encryptedBundle = www.assetBundle;
                TextAsset encryptedData = (TextAsset)encryptedBundle.mainAsset;

                string encrypted = encryptedData.text;
                byte[] decryptedData = AES256Cipher.AES_decrypt_byte(encrypted, AssetBundleManager.CIPHER_KEY);

                // Releases the wrapper bundle and its loaded objects before the decrypted bytes
                // are loaded as a new bundle.
                encryptedBundle.Unload(true);

                AssetBundleCreateRequest createRequest = AssetBundle.CreateFromMemory(decryptedData);
                // Waits until the bundle built from memory is ready.
                yield return createRequest;
                downloadedBundle = createRequest.assetBundle;
            }

            if (null != completeCallback)
            {
                completeCallback(downloadedBundle);
            }
        }

        Log("Complete download" + downloadProcess.Current + " : " + url);

        // Resumes DownloadProcess for the next file; both error paths above leave before this
        // call.
        StepNext();
    }

    static void OnProgressDownload(float progress)
    {
        if (progressListener != null)
        {
            progressListener.OnProgressDownload(progress);
        }
    }

    /// <summary>
    /// needUpdate is true only for the client version mismatch.
    /// </summary>
    static void OnError(string message, bool needUpdate)
    {
        if (progressListener != null)
        {
            progressListener.OnError(message, needUpdate);
        }
    }
    #endregion
}
