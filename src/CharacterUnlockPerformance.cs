/*
 * Plays the character unlock sequence when the user data holds an unlocked character id above
 * zero. It blocks input, shows the popup text, spawns the unlock model and runs the scroller's
 * unlock animation. It then waits animDuration and plays the coupon tween. Finally it tells the
 * user data the unlock was performed and lifts the input block.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(CharacterSelector))]
public class CharacterUnlockPerformance : MonoBehaviour
{
    public string modelPath = "Characters/Etc/ReleaseLock";
    public string facebookModelPath = "Characters/Etc/FacebookReleaseLock";
    public GameObject popupText;
    public Transform modelPosition;
    public ModelScroller scroller;
    public float animDuration;
    public TweenScale coupon;

    GameObject inputBlocker;

    /// <summary>
    /// A positive id means an unlock is waiting to be shown; zero or less skips the whole sequence.
    /// </summary>
    public static bool IsReady()
    {
        return (SingletonWithoutMono<UserDataManager>.Instance.GetUnlockedCharacterId() > 0);
    }

    void Start()
    {
        if (!IsReady())
            return;

        StartCoroutine(StartPerformance());
    }

    void Refresh()
    {
        Start();
    }
    
    IEnumerator StartPerformance()
    {
        HideCoupon();

        BlockInput(true);

        yield return null;

        PlayPopupText();
        PlayUnlock();
        PlayCharacterAnim();
        
        yield return new WaitForSeconds(animDuration);
        // PlayCouponAnim returns null when the coupon is inactive, and yielding null only waits
        // one frame, so the sequence still finishes.
        yield return PlayCouponAnim();

        SingletonWithoutMono<UserDataManager>.Instance.CharacterUnlockPerformed();

        BlockInput(false);
        
    }

    void BlockInput(bool enable)
    {
        if (inputBlocker == null)
        {
            // The blocker is made on first use and reused when input is unblocked.
            inputBlocker = NGUIHelper.CreateInputBlocker();
        }
        inputBlocker.SetActive( enable );

    }
    
    void PlayPopupText()
    {
        popupText.SetActive(true);
    }

    void PlayUnlock()
    {
        string lockModel = GetLockModel();
        CharacterStageDecorator.SpawnElement(modelPosition, lockModel);
    }

    string GetLockModel()
    {
        // Only the Facebook character gets its own unlock model; every other id uses modelPath.
        bool isFacebook = SingletonWithoutMono<UserDataManager>.Instance.GetUnlockedCharacterId() == CsvDataManager.Character.FACEBOOK_CHARACTER;
        if( isFacebook )
        {
            return facebookModelPath;
        }

        return modelPath;
    }

    void PlayCharacterAnim()
    {
        scroller.PlayUnlockAnim();
    }

    void HideCoupon()
    {
        if (!coupon.gameObject.activeInHierarchy)
            return;

        // Scale zero keeps the coupon invisible until PlayCouponAnim tweens it forward.
        coupon.transform.localScale = Vector3.zero;
    }

    YieldInstruction PlayCouponAnim()
    {
        if (!coupon.gameObject.activeInHierarchy)
            return null;

        coupon.SendMessage("PlayForward");

        return new WaitForSeconds(coupon.duration);
    }
}
