/*
 * Scene singleton that holds references to in-game UI pieces and exposes them through static
 * properties. Gameplay code can reach popups, gauges and the scoreboard without looking them up.
 * The nested static classes group fever and boss calls. They play one-shot animations by turning a
 * target on and broadcasting restart and play messages to it. Every accessor goes through the
 * singleton instance.
 */
using UnityEngine;

public class InGameUIManager : GenericSingleton<InGameUIManager>
{
  public PopupBuff buffPopup;

  public LoadingPopup loadingPopup;

  public GameObject feverPopup;

  public Scoreboard scoreboard;

  public ScoreBubbleGenerator scoreBubbleGenerator;

  public ComboFinish finishGui;

  public PopupPause pause;

  public PopupNotEnoughCoin notEnoughCoin;

  public UIPopupBase coinShop;

  public UIPopupBase revivePopup;

  public BuffGauge feverGauge;
  
  public BuffGauge abilityGauge;

  public InGameQuestPopup quest;

  public BossGauge bossGauge;
  /// <summary>
  /// Boss banners: warning at the start, and kill or miss at the end.
  /// </summary>
  public GameObject warning, kill, miss;
  /// <summary>
  /// Separate from scoreBubbleGenerator; only boss damage numbers use this one.
  /// </summary>
  public ScoreBubbleGenerator bubble;

  public static PopupBuff CharacterBuff
  {
    get
    {
      return GenericSingleton<InGameUIManager>.Instance.buffPopup;
    }
  }

  public static LoadingPopup Loading
  {
    get
    {
      return GenericSingleton<InGameUIManager>.Instance.loadingPopup;
    }
  }

  public static Scoreboard Scoreboard
  {
    get
    {
      return GenericSingleton<InGameUIManager>.Instance.scoreboard;
    }
  }
    
  public static ScoreBubbleGenerator ScoreBubble
  {
    get
    {
      return GenericSingleton<InGameUIManager>.Instance.scoreBubbleGenerator;
    }
  }

  public static ComboFinish ComboFinishText
  {
    get
    {
      return GenericSingleton<InGameUIManager>.Instance.finishGui;
    }
  }

  public static PopupPause Pause
  {
    get
    {
      return GenericSingleton<InGameUIManager>.Instance.pause;
    }
  }

  public static PopupNotEnoughCoin NotEnoughCoin
  {
    get
    {
      return GenericSingleton<InGameUIManager>.Instance.notEnoughCoin;
    }
  }

  public static UIPopupBase CoinShop
  {
    get
    {
      return GenericSingleton<InGameUIManager>.Instance.coinShop;
    }
  }

  public static UIPopupBase RevivePopup
  {
    get
    {
      return GenericSingleton<InGameUIManager>.Instance.revivePopup;
    }
  }

  public static BuffGauge FeverGauge
  {
    get
    {
      return GenericSingleton<InGameUIManager>.Instance.feverGauge;
    }
  }

  public static BuffGauge AbilityGauge
  {
    get
    {
      return GenericSingleton<InGameUIManager>.Instance.abilityGauge;
    }
  }
    
  public static void ShowQuests()
  {
    GenericSingleton<InGameUIManager>.Instance.quest.gameObject.SetActive(true);
  }

  /// <summary>
  /// The target is turned on before broadcasting so the messages reach it. ResetToBeginning comes
  /// before PlayForward, so a repeat call replays the animation from the start.
  /// </summary>
  private static void PlayAnim(GameObject target)
  {
    target.SetActive(true);
    target.BroadcastMessage("ResetToBeginning");
    target.BroadcastMessage("PlayForward");
  }

  private void RefreshGUIs()
  {
  }

  public static class Fever
  {
    public static void Show()
    {
      GameObject target = GenericSingleton<InGameUIManager>.Instance.feverPopup;
      InGameUIManager.PlayAnim(target);
    }
  }

  public static class Boss
  {
    public static BossGauge HP
    {
      get
      {
        return GenericSingleton<InGameUIManager>.Instance.bossGauge;
      }
    }

    public static void ShowDamage(int damage)
    {
      // Damage is negated so the bubble shows a negative score; 250 becomes -250.
      GenericSingleton<InGameUIManager>.Instance.bubble.AddScore(-damage, 0, null);
    }

    public static void Start()
    {
      PlayAnim(GenericSingleton<InGameUIManager>.Instance.warning);
    }

    public static void Finish(bool killed)
    {
      if (killed) {
        PlayAnim(GenericSingleton<InGameUIManager>.Instance.kill);
      } else {
        PlayAnim(GenericSingleton<InGameUIManager>.Instance.miss);
      }
    }
  }
}
