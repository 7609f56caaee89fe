/*
 * Shows a Unity Ads video for one placement and converts the SDK's result into an AdResult.
 * Initialization is skipped on unsupported platforms, though the placement id is still kept.
 */
using UnityEngine;

using UnityEngine.Advertisements;

using System;

class VideoAdFromUnityAds : AdvertisementInterface
{
    const string APP_ID = "YOUR_UNITY_ADS_GAME_ID";

    readonly string ZONE_ID = null;

    public VideoAdFromUnityAds(string zoneId)
    {
        ZONE_ID = zoneId;

        if (false == Advertisement.isSupported) return;

        // The second argument turns test mode off.
        Advertisement.Initialize(APP_ID, false);
        Advertisement.debugLevel = Advertisement.DebugLevel.ERROR;
    }

    public bool IsReady()
    {
        return Advertisement.IsReady(ZONE_ID);
    }
    
	public void Show(Action<AdResult> resultCallback)
	{
		// The lambda carries the caller's callback through to OnAdFinished.
		Advertisement.Show(ZONE_ID, new ShowOptions
		{
			resultCallback = result => OnAdFinished(result, resultCallback)
		}); 
	}
    
    public void OnAdFinished(ShowResult result, Action<AdResult> callback)
    {
        if (null == callback)
            return;
        
        // Any result other than the three listed produces no callback.
        switch (result)
        {
            case ShowResult.Finished:
                //보상 지급
                callback(AdResult.FINISHED);
                break;
                
            case ShowResult.Skipped:
                //보상 없음
                callback(AdResult.SKIPPED);
                break;
                
            case ShowResult.Failed:
                //광고 출력 도중 에러
                callback(AdResult.FAILED);
                break;
        }
    }
}
