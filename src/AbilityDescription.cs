/*
 * Shows a character's buff as an icon and a label. The whole object is hidden when the character's
 * level data has no buff name. SetAbility decides visibility first and only then fills in the
 * icon, the text and the vertical offset.
 */
using UnityEngine;

public class AbilityDescription : MonoBehaviour
{
  public UILabel label;
  public UISprite icon;

  private Vector3 defaultPosition;
  private Transform cachedTransform;

  private void Awake()
  {
    cachedTransform = transform;
    // Each offset is applied to this stored start position, so repeated calls do not add up.
    defaultPosition = cachedTransform.localPosition;
    
    icon.atlas = GenericSingleton<AssetBundleManager>.Instance.GetAssetBundleData<UIAtlas>("ExtraGUI/Buff/Buff", false, new string[] { ".prefab" });
  }
  
  public void SetAbility(DataCharacter characterData)
  {
    SetAbility(characterData.GetLevelData());
  }

  private void SetAbility(DataCharacterEnchant levelData)
  {
    bool result = SetVisible(levelData.buffName);
    if (!result)
    {
      return;
    }
    
    SetIcon(levelData.buffName);
    SetLabel(levelData.localizedBuffDescription);
    AdjustPosition(levelData.offset);
  }
  
  private bool SetVisible(string buffName)
  {
    bool value = !string.IsNullOrEmpty(buffName);
    gameObject.SetActive(value);
    return value;
  }
  
  private void SetIcon(string buffName)
  {
    // The small icon is the buff name with "_s" added.
    icon.spriteName = buffName + "_s";
  }

  private void SetLabel(string description)
  {
    label.text = description;
  }
  
  private void AdjustPosition(float offset)
  {
    // For example, a default of (0, 5, 0) and an offset of 10 give (0, 15, 0), whatever offset
    // came before.
    cachedTransform.localPosition = defaultPosition + (Vector3.up * offset);
  }
}
