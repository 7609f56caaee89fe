using UnityEngine;

/// <summary>
/// A texture picked by the character's name, such as the name plate. A character without one shows
/// none.
/// </summary>
public class CharacterDependTexture : MonoBehaviour
{
  public UITexture texture;
  public string pathPrefix = "ExtraGUI/CharacterName/";

  public void Set(string characterName)
  {
    texture.mainTexture = GenericSingleton<AssetBundleManager>.Instance.GetAssetBundleData<Texture2D>(pathPrefix + characterName, false, true, ".png");
  }
}
