using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The character stage: one model on show at a time, moved by a horizontal swipe. A model that is
/// not owned is greyed out, and the stage decorators (such as the lock models) follow the character
/// on show.
/// </summary>
public class ModelScroller : MonoBehaviour
{
  private const string DUMMY_MODEL_PATH = "Characters/Etc/Dummy";

  public CharacterStageDecorator[] stageDecorators = new CharacterStageDecorator[0];
  public float swipeThreshold = 50f;
  public float startAnimDuration = 1f;
  public float desaturatePower = 0.2f;
  public float dimAmount = 0.6f;

  public event Action<int> onChangeIndex;

  public int currentIndex { get; private set; }

  private Func<int, DataCharacter> getData;
  private GameObject[] models = new GameObject[0];
  private float dragged;

  public void Init(int count, Func<int, DataCharacter> getData, int startIndex)
  {
    CharacterColorModifier._desaturatePower = desaturatePower;
    CharacterColorModifier._dimAmount = dimAmount;

    this.getData = getData;
    models = new GameObject[count];
    currentIndex = -1;
    Move(startIndex);
  }

  /// <summary>
  /// A swipe to the left shows the next character, to the right the one before; the ends stop it.
  /// </summary>
  void OnPress(bool pressed)
  {
    if (pressed)
    {
      dragged = 0f;
    }
    else if (swipeThreshold < dragged)
    {
      Move(currentIndex - 1);
    }
    else if (-swipeThreshold > dragged)
    {
      Move(currentIndex + 1);
    }
  }

  void OnDrag(Vector2 delta)
  {
    dragged += delta.x;
  }

  private void Move(int index)
  {
    if (0 > index || models.Length <= index || currentIndex == index)
    {
      return;
    }

    if (0 <= currentIndex)
    {
      models[currentIndex].SetActive(false);
      GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundManager.defaultSounds.characterSelection, true);
    }

    currentIndex = index;
    GetModel(index).SetActive(true);
    Decorate();
    Play("Select", null);

    if (null != onChangeIndex)
    {
      onChangeIndex(index);
    }
  }

  /// <summary>
  /// Models are loaded on first show; a character without its own model gets the dummy.
  /// </summary>
  private GameObject GetModel(int index)
  {
    if (null == models[index])
    {
      AssetBundleManager assets = GenericSingleton<AssetBundleManager>.Instance;
      GameObject model = assets.GetAssetBundleDataAsGameObject(getData(index).GetLevelData().lobbyPrefab, true, true);
      if (null == model)
      {
        model = assets.GetAssetBundleDataAsGameObject(DUMMY_MODEL_PATH);
      }

      model.transform.parent = transform;
      model.transform.localPosition = Vector3.zero;
      models[index] = model;
    }

    return models[index];
  }

  private void Decorate()
  {
    DataCharacter current = getData(currentIndex);
    CharacterColorModifier color = models[currentIndex].GetComponent<CharacterColorModifier>();
    if (null != color)
    {
      if (current.purchased)
      {
        color.Colorize();
      }
      else
      {
        color.Desaturate();
      }
    }

    foreach (CharacterStageDecorator decorator in stageDecorators)
    {
      decorator.Spawn(current);
    }
  }

  /// <summary>
  /// Sends the animation message to the model (a dummy model takes it and does nothing) and sets
  /// the trigger of the same name on its Animator.
  /// </summary>
  private void Play(string anim, Action onFinish)
  {
    GameObject model = models[currentIndex];
    if (null == onFinish)
    {
      model.SendMessage(anim, SendMessageOptions.DontRequireReceiver);
    }
    else
    {
      model.SendMessage(anim, onFinish, SendMessageOptions.DontRequireReceiver);
    }

    Animator animator = model.GetComponentInChildren<Animator>();
    if (null != animator)
    {
      animator.SetTrigger(anim);
    }
  }

  public void PurchaseCharacter()
  {
    Decorate();
    Play("Select", null);
  }

  /// <summary>
  /// Shows the newly unlocked character (an index below 0 means none) and renews the colours and
  /// decorations of the one on show.
  /// </summary>
  public void Refresh(int unlockIndex)
  {
    if (0 <= unlockIndex && currentIndex != unlockIndex)
    {
      Move(unlockIndex);
      return;
    }

    Decorate();
  }

  /// <summary>
  /// The character on show becomes the one the run is played with. The callback comes once: from
  /// the model when it reports the end of its animation, or after startAnimDuration when it does
  /// not (as a dummy model never does).
  /// </summary>
  public void PlayStartGameAnim(Action onFinish)
  {
    SingletonWithoutMono<UserDataManager>.Instance.SetCurrentCharacterId(getData(currentIndex).id);

    bool finished = false;
    Action finishOnce = () =>
    {
      if (finished)
      {
        return;
      }

      finished = true;
      onFinish();
    };

    Play("StartGame", finishOnce);
    StartCoroutine(CallAfter(startAnimDuration, finishOnce));
  }

  private static IEnumerator CallAfter(float seconds, Action callback)
  {
    yield return new WaitForSeconds(seconds);
    callback();
  }

  public void PlayUnlockAnim()
  {
    Decorate();
    Play("Select", null);
  }
}
