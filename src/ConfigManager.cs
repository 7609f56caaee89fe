/*
 * Build settings: the build mode, server and store addresses, meta file name and debug switches.
 * Each debug switch returns its given value only in DEBUG_MODE. In LIVE_MODE the switches fall
 * back to false or -1, so cheats and forced purchase success are off in live builds.
 */
using UnityEngine;

public enum BuildMode
{
    DEBUG_MODE,
    LIVE_MODE
}

public class ConfigManager
{
    public const string OS_NAME = "Android/";

    /// <summary>
    /// GetServerAddress, the meta file name and every debug switch read this value.
    /// </summary>
    public static readonly BuildMode BUILD_MODE = BuildMode.DEBUG_MODE;
    const bool useLiveServer = true;

    public static string GetServerAddress()
    {
        string result;

        if (BUILD_MODE == BuildMode.LIVE_MODE)
        {
            if (useLiveServer)
            {
                result = UrlRedirector.AddHttp("dummy");
            }
            else
            {
                result = UrlRedirector.AddHttp("dummy"); 
            }
        }
        else
        {
            result = UrlRedirector.AddHttp("dummy");
        }

        return result;
    }

    /// <summary>
    /// 라이브서버에서 업데이트버튼 눌렀을때 나오는페이지
    /// </summary>
    public static string UPDATE_CLIENT_PATH
    {
        get
        {
            // Picks the store page by the running platform; platforms other than Android and iOS
            // get a web page.
            if (Application.platform == RuntimePlatform.Android)
            {
                return "market://details?id=YOUR_PACKAGE_NAME";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return "itms-apps://itunes.apple.com/app/idYOUR_APP_ID";
            }
            else
            {
                return "http://store.example/app_store.php";
            }
        }
    }

    /// <summary>
    /// 인앱결제 코드를 테스트할 때 구매가 됬다고 처리하려면 이 값을 true로 두어야 합니다.
    /// </summary>
    public static bool IS_PURCHASE_ALWAYS_SUCCEESS
    {
        get { return GetDebugValue(true); }
    }    

    public static int SET_STAGE_INDEX
    {
        // Returns -1 in both modes, because the debug value passed is also -1.
        get { return GetDebugValue(-1); }
    }

    public static bool CHEAT_ENABLED
    {
        get { return GetDebugValue(true); }
    }

    public static string GetMetaXMLFileName()
    {
        // Gives the same result as calling GetMetaXMLFileName with BUILD_MODE.
        return (BUILD_MODE == BuildMode.DEBUG_MODE ? GetMetaXMLFileName(BuildMode.DEBUG_MODE) : GetMetaXMLFileName(BuildMode.LIVE_MODE));
    }

    public static string GetMetaXMLFileName(BuildMode buildMode)
    {
        if(buildMode == BuildMode.LIVE_MODE)
        {
            return "live-v1.0.4.xml";
        }

        return "live-v1.0.4.xml";
    }

    static bool GetDebugValue(bool current)
    {
        return (BUILD_MODE == BuildMode.DEBUG_MODE ? current : false);
    }

    /// <summary>
    /// Returns -1 in live builds.
    /// </summary>
    static int GetDebugValue(int current)
    {
        return (BUILD_MODE == BuildMode.DEBUG_MODE ? current : -1);
    }
}
