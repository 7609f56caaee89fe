/*
 * Lobby screen where the player scrolls through character models. Each index change the scroller
 * reports refreshes the name, ability, buttons, price and decorators for that character. The start
 * index comes from a newly unlocked character, then the saved selection, then a default id. A
 * purchase goes through a popup, and an OK result refreshes the labels and tells the scroller.
 * Starting a game blocks input and plays the scroller's start animation before handing off to the
 * lobby manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterSelector : LobbyBodyBase
{
  public ModelScroller scroller;
  public CharacterDependTexture nameLabel;
  public AbilityDescription abilityLabel;
  public UILabel purchasePriceLabel;
  public UIPopupBase quitPopup;
  public StartButtonGroup buttons;
  public CharacterSelectorGUIDecorator[] decorations;

  private List<DataCharacter> characterDatas;

  void Start()
  {
    InitModelScroller();
  }

  private void InitModelScroller()
  {
    characterDatas = SingletonWithoutMono<CsvDataManager.Character>.Instance.GetCharacterList();
    // The handler is subscribed before Init, so an index change reported during Init is already
    // handled.
    scroller.onChangeIndex += OnChangeIndex;
    scroller.Init(characterDatas.Count, GetCharacterData, GetCurrentIndex());
  }

  private DataCharacter GetCharacterData(int index)
  {
    return characterDatas[index];
  }

  private int GetCurrentIndex()
  {
    int characterId = GetCurrentCharacterId();
    int index = characterDatas.FindIndex(character => (characterId == character.id));
    
    // An id that is not in the list falls back to index 1, the second entry, not to the default
    // character id.
    if (0 > index)
    {
      // default
      return 1;
    }
    
    return index;
  }

  private static int GetCurrentCharacterId()
  {
    // A newly unlocked character wins over the saved selection. Ids of zero or less count as none.
    int unlockedId = SingletonWithoutMono<UserDataManager>.Instance.GetUnlockedCharacterId();
    if (0 < unlockedId)
    {
      return unlockedId;
    }
    
    int selectedId = SingletonWithoutMono<UserDataManager>.Instance.GetCurrentCharacterId();
    if (0 < selectedId)
    {
      return selectedId;
    }
    
    return CsvDataManager.Character.DEFAULT_CHARACTER_ID;
  }

  private void OnChangeIndex(int current)
  {
    DataCharacter characterData = characterDatas[current];
    UpdateLabels(characterData);

    foreach (CharacterSelectorGUIDecorator decorator in decorations)
    {
      // Empty slots in the decorations array are skipped.
      if (null == decorator)
      {
        continue;
      }
      
      decorator.OnCharacterChanged(characterData);
    }
  }

  private void UpdateLabels(DataCharacter current)
  {
    nameLabel.Set(current.name);
    abilityLabel.SetAbility(current);
    buttons.SetCharacter(current);
    // The price is cast to int before commas are added.
    purchasePriceLabel.text = CommonGuiUtil.AddCommaToNumber((int)current.purchasePrice);
  }

  public void OnPurchaseButtonClicked(PopupPurchase popup)
  {
    if (null == popup)
    {
      return;
    }
    
    popup.Open(currentCharacter, OnPurchaseCharacter);
  }

  /// <summary>
  /// Returns null when the list or the scroller is missing, or when the scroller's index is out of
  /// range, instead of throwing.
  /// </summary>
  DataCharacter currentCharacter
  {
    get
    {
      if (null == characterDatas || null == scroller)
      {
        return null;
      }
      
      int index = scroller.currentIndex;
      if (0 > index || characterDatas.Count <= index)
      {
        return null;
      }
      
      return characterDatas[index];
    }
  }

  private void OnPurchaseCharacter(int result)
  {
    // Any result other than OK leaves labels and scroller unchanged.
    if (PopupPurchase.Result.OK != result)
    {
      return;
    }
    
    UpdateLabels(currentCharacter);
    scroller.PurchaseCharacter();
  }
  
  private void Refresh()
  {
    if (null == characterDatas)
    {
      return;
    }
    
    int unlock = FindUnlockCharacter();
    
    if(scroller != null)
      scroller.Refresh(unlock);
  }
  
  /// <summary>
  /// Returns -1 when nothing is unlocked, the same value FindIndex gives for an id not in the list.
  /// </summary>
  private int FindUnlockCharacter()
  {
    int unlocked = SingletonWithoutMono<UserDataManager>.Instance.GetUnlockedCharacterId();
    if (0 >= unlocked)
    {
      return -1;
    }
    
    return characterDatas.FindIndex(delegate(DataCharacter current) {
      return (current.id == unlocked);
    });
  }

  public void StartGame()
  {
    CustomCoroutine.Start(StartGameAfterStartAnimation);
  }
  
  /// <summary>
  /// The animation gets moveNext as its completion callback. The lobby manager's StartGame runs
  /// only after the coroutine is advanced past the yield.
  /// </summary>
  public IEnumerator StartGameAfterStartAnimation(CustomCoroutine.MoveNextTrigger moveNext)
  {
    NGUIHelper.CreateInputBlocker();
    scroller.PlayStartGameAnim(moveNext.Invoke);
    yield return null;
    
    GenericSingleton<LobbyManager>.Instance.StartGame();
  }
  
  public override void Cancel()
  {
    quitPopup.Open();
  }
}
