/*
 * Buff popup driven by a small state machine. Callers set a destination state, and chained
 * coroutines move the popup toward it. The states link as disable, activate, store, so store is
 * reached from disable by way of activate. Each step plays tween group 1 or 2 forward or in
 * reverse and waits for the tween to end. The activate and store coroutines check every frame
 * until the destination changes. Tween timings are set by tween type from a lookup table just
 * before each play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupBuff : MonoBehaviour
{
  private enum State { DISABLE, ACTIVATE, STORE }
  private delegate void SetDurationAction(UITweener tweener, bool isPlayForward);

  private Dictionary<System.Type, SetDurationAction> setDuration;
  private UITweener[] tweeners;

  public UISprite buffIconBig;
  public UISprite buffIconSmall;
  public UILabel description;
  public float popupDuration = 2.0f;
  public float storeDuration = 0.5f;

  /// <summary>
  /// False when the buff has no sprite name; both popup calls then do nothing.
  /// </summary>
  private bool isEnabled;
  /// <summary>
  /// This is the state the coroutines are heading for, not the current one. Expire and Hide change
  /// it while a coroutine is waiting.
  /// </summary>
  private State destination;

  private IEnumerator onDisableState()
  {
    switch (destination) {
    case State.ACTIVATE:
    case State.STORE:
      PlayForward(1);
      // Waits popupDuration, the same value SetScaleDuration gives to group 1 scale tweens.
      yield return new WaitForSeconds(popupDuration);
      StartCoroutine(onActivateState());
      break;
    case State.DISABLE:
      gameObject.SetActive(false);
      break;
    }
  }

  private IEnumerator onActivateState()
  {
    // Stays here while the destination is ACTIVATE, which after PopupPersistent lasts until Expire
    // or Hide.
    while (State.ACTIVATE == destination) {
      yield return null;
    }

    switch (destination) {
    case State.STORE:
      PlayForward(2);
      yield return new WaitForSeconds(storeDuration);
      StartCoroutine(onStoreState());
      break;
    case State.DISABLE:
      // Going from activate to disable reverses group 1 and then enters the disable state, which
      // turns the object off.
      PlayReverse(1);
      yield return new WaitForSeconds(popupDuration);
      StartCoroutine(onDisableState());
      break;
    }
  }

  private IEnumerator onStoreState()
  {
    while (State.STORE == destination) {
      yield return null;
    }

    // From STORE, both DISABLE and ACTIVATE first reverse group 2 back to the activate state. A
    // DISABLE target then goes on to reverse group 1 from there.
    switch (destination) {
    case State.DISABLE:
    case State.ACTIVATE:
      PlayReverse(2);
      yield return new WaitForSeconds(storeDuration);
      StartCoroutine(onActivateState());
      break;
    }
  }
	
  public void SetBuff(DataCharacterEnchant character)
  {
    isEnabled = SetSprites(character.buffName);
    if (!isEnabled) {
      return;
    }
    
    description.text = character.localizedBuffDescription;
  }

  /// <summary>
  /// Only starts from DISABLE; a call during a transition is ignored. The popup shows and then
  /// moves on to the stored state.
  /// </summary>
  public void PopupAndStore()
  {
    if (!isEnabled) {
      return;
    }
    
    if (State.DISABLE != destination) {
      return;
    }
    
    gameObject.SetActive(true);
    destination = State.STORE;
    StartCoroutine(onDisableState());
  }

  /// <summary>
  /// Like PopupAndStore, but stops in the activate state until the destination changes.
  /// </summary>
  public void PopupPersistent()
  {
    if (!isEnabled) {
      return;
    }
    
    if (State.DISABLE != destination) {
      return;
    }
    
    gameObject.SetActive(true);
    destination = State.ACTIVATE;
    StartCoroutine(onDisableState());
  }

  /// <summary>
  /// Goes to the stored state while the ability gauge is active, otherwise closes fully.
  /// </summary>
  public void Expire()
  {
    if (InGameUIManager.AbilityGauge.isActiveAndEnabled) {
      destination = State.STORE;
    } else {
      destination = State.DISABLE;
    }
  }

  /// <summary>
  /// Turning the object off stops its running coroutines at once. Resetting the destination lets
  /// the next popup call be accepted.
  /// </summary>
  public void Hide()
  {
    gameObject.SetActive(false);
    destination = State.DISABLE;
  }

  private void Awake()
  {
    tweeners = gameObject.GetComponentsInChildren<UITweener>();
    setDuration = CreateSetDurationTable();
    InitSprite();
  }
  
  public void InitSprite() {
    UIAtlas buffs = GenericSingleton<AssetBundleManager>.Instance.GetAssetBundleData<UIAtlas>("ExtraGUI/Buff/Buff", false, new string[] { ".prefab" });
    UISprite[] icons = gameObject.GetComponentsInChildren<UISprite>();
    
    for (int i = 0; i < icons.Length; ++i) {
      // Sprites that already have an atlas keep it; only those without one get the buff atlas.
      if (icons[i].atlas != null) {
        continue;
      }
      
      icons[i].atlas = buffs;
    }
  }

  private Dictionary<System.Type, SetDurationAction> CreateSetDurationTable()
  {
    Dictionary<System.Type, SetDurationAction> table = new Dictionary<System.Type, SetDurationAction>();

    table.Add(typeof(TweenScale), SetScaleDuration);
    table.Add(typeof(TweenPosition), SetPositionDuration);
    table.Add(typeof(TweenAlpha), SetAlphaDuration);
    return table;
  }

  private void SetScaleDuration(UITweener tweener, bool isPlayForward)
  {
    tweener.delay = 0;
    // Group 1 scale tweens use popupDuration; scale tweens in any other group use storeDuration.
    if (1 == tweener.tweenGroup) {
      tweener.duration = popupDuration;
    } else {
      tweener.duration = storeDuration;
    }
  }

  private void SetPositionDuration(UITweener tweener, bool isPlayForward)
  {
    tweener.delay = 0;
    tweener.duration = storeDuration;
  }

  private void SetAlphaDuration(UITweener tweener, bool isPlayForward)
  {
    // Alpha tweens take half the store time. Forward they start at once; in reverse they wait the
    // first half. With a storeDuration of 0.5, a reverse fade runs from 0.25 s to 0.5 s.
    tweener.delay = isPlayForward ? 0 : storeDuration * 0.5f;
    tweener.duration = storeDuration * 0.5f;
  }

  private void SetDuration(UITweener tweener, bool isPlayForward)
  {
    SetDurationAction action = null;
    
    // Tween types not in the table keep their own delay and duration.
    if (setDuration.TryGetValue(tweener.GetType(), out action)) {
      action(tweener, isPlayForward);
    }
  }

  private void PlayForward(int tweenGroup)
  {
    // PlayForward turns the object on itself; PlayReverse does not.
    gameObject.SetActive(true);
    for (int i = 0; i < tweeners.Length; ++i) {
      UITweener tween = tweeners[i];
      if (tween.tweenGroup != tweenGroup) {
        continue;
      }
      
      SetDuration(tween, true);
      tween.PlayForward();
    }
  }

  private void PlayReverse(int tweenGroup)
  {
    for (int i = 0; i < tweeners.Length; ++i) {
      UITweener tween = tweeners[i];
      if (tween.tweenGroup != tweenGroup) {
        continue;
      }

      SetDuration(tween, false);
      tween.PlayReverse();
    }
  }
  
  private bool SetSprites(string spriteName)
  {
    if (string.IsNullOrEmpty(spriteName)) {
      return false;
    }
    
    // The big icon uses the "_l" suffix and the small one "_m".
    buffIconBig.spriteName = spriteName + "_l";
    buffIconSmall.spriteName = spriteName + "_m";
    return true;
  }
}
