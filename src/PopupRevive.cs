/*
 * Revive offer shown on game over. A gauge counts down while the player can pay coins or, when no
 * revive has been used and a revive ad is ready, watch an ad. The fee doubles with each revive
 * already used, up to a cap. Running out of time reports no revive, and an ad that does not finish
 * sets the popup up again through OnEnable.
 */
using System.Collections;
using UnityEngine;

public class PopupRevive : UIPopupBase
{
  public UISprite countdownGauge;
  public UILabel[] priceLabels;
  public UIButton onTimeout;
  public GameObject oneButton, twoButtons;

  public int maxReviveLimit = 12;
  private bool showingAdvertisement = true;

  /// <summary>
  /// The fee is 1000 × 2^min(continueCount, maxReviveLimit). A count of 0 gives 1000 and 3 gives
  /// 8000; the default cap of 12 stops at 4,096,000.
  /// </summary>
  private uint reviveFee {
    get {
      float pow = Mathf.Min(GenericSingleton<GameStatisticsManager>.Instance.GetContinueCount(), maxReviveLimit);
      uint multi = (uint)Mathf.Pow(2, pow);
      return multi * 1000;
    }
  }

  void OnEnable()
  {
    ShowButtons();
    SetPriceLabel();
    StartCoroutine(Countdown(GenericSingleton<GamePlayManager>.Instance.gameoverCountdown));
  }

  private IEnumerator Countdown(float remainedTime)
  {
    float totalTime = remainedTime;
    while (remainedTime > 0f)
    {
      remainedTime -= Time.deltaTime;
      // The fill runs from 1 down toward 0. A countdown of 0 or less skips the loop and cancels at
      // once.
      countdownGauge.fillAmount = remainedTime / totalTime;
      yield return null;
    }
    
    countdownGauge.fillAmount = 0f;
    this.Cancel();
  }

  private void ShowButtons()
  {
    int available = GetAvailableButtons();
    oneButton.SetActive(1 == available);
    twoButtons.SetActive(1 < available);
  }

  private static int GetAvailableButtons()
  {
    // Once any revive has been used, only the one-button layout shows. The two-button layout also
    // needs a ready revive ad.
    uint paymentCount = GenericSingleton<GameStatisticsManager>.Instance.GetContinueCount();
    if (paymentCount > 0)
    {
      return 1;
    }

    bool readyToShowAd = SingletonWithoutMono<AdvertisementManager>.Instance.IsReady(AdType.REVIVE);
    if (!readyToShowAd)
    {
      return 1;
    }

    return 2;
  }

  private void SetPriceLabel()
  {
    uint fee = reviveFee;
    for (int i = 0; i < priceLabels.Length; ++i)
    {
      priceLabels[i].text = fee.ToString();
    }
  }

  public void OnRevive()
  {
    bool paymentSuccess = SingletonWithoutMono<UserDataManager>.Instance.PayForRevive(reviveFee);
    if (!paymentSuccess)
    {
      GenericSingleton<InGameUIManager>.Instance.notEnoughCoin.Open();

      // Stops the countdown, so a timeout no longer cancels while the coin popup is open.
      StopAllCoroutines();
      return;
    }

    GenericSingleton<GamePlayManager>.Instance.ReviveAndContinueRun();
  }

  public void OnAdvertise()
  {
    // The countdown is stopped before the ad plays. WaitForAdFinish revives once OnAdFinished
    // clears the flag, and records the revive with a fee of 0.
    StopAllCoroutines();
    StartCoroutine(WaitForAdFinish());

    // Set back to true before Show, because a previous FINISHED result leaves it false.
    showingAdvertisement = true;
    SingletonWithoutMono<AdvertisementManager>.Instance.Show(AdType.REVIVE, OnAdFinished);
  }

  public void OnAdFinished(AdResult result)
  {
    // Any result other than FINISHED grants no revive: the wait ends and the countdown starts again.
    if (AdResult.FINISHED != result)
    {
      StopAllCoroutines();
      OnEnable();
      return;
    }

    showingAdvertisement = false;
  }
  
  private IEnumerator WaitForAdFinish()
  {
    while (showingAdvertisement)
    {
      yield return null;
    }

    SingletonWithoutMono<UserDataManager>.Instance.PayForRevive(0);
    GenericSingleton<GamePlayManager>.Instance.ReviveAndContinueRun();
  }

  public override void Cancel()
  {
    GenericSingleton<GamePlayManager>.Instance.DoesNotRevive();
  }
}
