using UnityEngine;

using System;
using System.IO;
using System.Collections;

public enum DownLoadType
{
    INSTANT,    // fetch now and overwrite the saved copy
}

public enum DownResponse
{
    FILE_SAVED,
    FILE_EXITS,
    PATH_ERROR,
    DOWN_ERROR,
}

/// <summary>
/// Fetches one file over WWW and saves it under the platform's save folder by its file name.
/// The callback comes in a later frame, never inside DownLoad.
/// </summary>
public class DownLoader : MonoBehaviour
{
    public delegate void OnCallBack(DownResponse response, WWW result, int id = 0, string saveFileName = null);

    /// <summary>
    /// The save folder is made here, so disk errors reach the caller as IOException.
    /// </summary>
    public void DownLoad(string url, string savePath, OnCallBack callBack, DownLoadType type)
    {
        string saveFolder = FileUtile.GetPathForPlatform(savePath);
        Directory.CreateDirectory(saveFolder);

        StartCoroutine(DownLoadProcess(url, Path.Combine(saveFolder, Path.GetFileName(url)), callBack));
    }

    IEnumerator DownLoadProcess(string url, string saveFileName, OnCallBack callBack)
    {
        Uri uri;
        if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
        {
            yield return null;
            callBack(DownResponse.PATH_ERROR, null, 0, saveFileName);
            yield break;
        }

        WWW www = new WWW(url);
        do
        {
            yield return null;
        }
        while (!www.isDone);

        if (www.error != null)
        {
            callBack(DownResponse.DOWN_ERROR, www, 0, saveFileName);
            yield break;
        }

        File.WriteAllBytes(saveFileName, www.bytes);
        callBack(DownResponse.FILE_SAVED, www, 0, saveFileName);
    }
}
