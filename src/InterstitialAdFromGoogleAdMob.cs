/*
 * Wraps an AdMob interstitial: it loads an ad at construction and again each time one is closed,
 * so one is ready for the next Show. Show stores the caller's callback, which receives FINISHED
 * when the ad closes. A failed load is only logged, and IsReady stays false until another request
 * is made.
 */
using UnityEngine;

using GoogleMobileAds.Api;

using System;

class InterstitialAdFromGoogleAdMob : IDisposable, AdvertisementInterface
{
    const string AD_UNIT_ID = "YOUR_ADMOB_AD_UNIT_ID";
    
    InterstitialAd interstitial = null;
    Action<AdResult> resultCallback = null;

    public InterstitialAdFromGoogleAdMob()
    {
        RequestNewAds();
    }
    
    public void Dispose()
    {
        if (null != interstitial)
        {
            interstitial.Destroy();
            interstitial = null;
        }
    }

    public bool IsReady()
    {
        if (null == interstitial) return false;

        return interstitial.IsLoaded();
    }

    public void Show(Action<AdResult> resultCallback)
    {
        if (null == interstitial)
            return;

        this.resultCallback = resultCallback;

        interstitial.Show();
    }
    
    void RequestNewAds()
    {
        // Destroys the previous ad before creating a new one, so only one is held.
        if (null != interstitial)
        {
            interstitial.Destroy();
            interstitial = null;
        }

        interstitial = new InterstitialAd(AD_UNIT_ID);

        interstitial.AdClosed += OnAdClosed;
        interstitial.AdFailedToLoad += OnFailedToLoad;

        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }
    
    void OnAdClosed(object sender, EventArgs args)
    {
        DebugUtil.Log("OnAdClosed() " + args.ToString());

        // Requests the next ad before reporting, so a new ad may already be loading when the
        // callback runs.
        RequestNewAds();

        if (null != resultCallback) resultCallback(AdResult.FINISHED);
    }

    void OnFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        DebugUtil.Log("OnFailedToLoad() " + args.ToString());
    }
}
