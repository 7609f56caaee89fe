/*
 * Routes ad requests to one of three providers chosen by ad type, and blocks UI input while an ad
 * is showing. Show turns the blocker on, then gives the provider a combined callback that runs the
 * caller's handler first and then turns the blocker off.
 */
using UnityEngine;
using System;

public class AdvertisementManager : SingletonWithoutMono<AdvertisementManager>
{
    private static readonly int NUM_ADS = 3;
    private AdvertisementInterface[] ads = new AdvertisementInterface[NUM_ADS];
    GameObject inputBlocker = null;
    /// <summary>
    /// The enum value is used as the array index, so each AdType must be 0, 1 or 2.
    /// </summary>
    private AdvertisementInterface this[AdType type] { get { return ads[(int)type]; } set { ads[(int)type] = value; } }

    public AdvertisementManager()
    {
		this[AdType.REVIVE] = new VideoAdFromUnityAds("revive");
		this[AdType.LOBBY] = new VideoAdFromUnityAds("lobby");
        this[AdType.RESULT] = new InterstitialAdFromGoogleAdMob();
    }

    public void ForceCreateInstance()
    { }

    public bool IsReady(AdType type)
    {
        return this[type].IsReady();
    }

    public void Show(AdType type, Action<AdResult> result)
    {
        ActivateInputBlocker();

        this[type].Show(result + DeactivateInputBlocker);
    }

    void ActivateInputBlocker()
    {
        if (null == inputBlocker)
        {
            inputBlocker = NGUIHelper.CreateInputBlocker();
        }

        inputBlocker.SetActive(true);
    }

    void DeactivateInputBlocker(AdResult result)
    {
        if (null == inputBlocker) return;

        inputBlocker.SetActive(false);
    }
}
