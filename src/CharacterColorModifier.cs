/*
 * Collects every material under this object that uses one particular toon shader. It then sets
 * their monotone and power values to grey characters out or bring their colour back. Materials are
 * collected once in Awake, so renderers added later are not affected.
 */
using UnityEngine;

public class CharacterColorModifier : MonoBehaviour
{
  private const string TARGET_SHADER_NAME = "Toon/Basic Lighted With Monotone";
  private Material[] cachedMaterials;
  
  static private readonly int MONOTONE = Shader.PropertyToID("_Monotone");
  static private readonly int POWER = Shader.PropertyToID("_Power");
  /// <summary>
  /// These are shared by every instance, and the parameterless Desaturate reads them.
  /// </summary>
  public static float _desaturatePower, _dimAmount;
  
  private void Awake()
  {
    FindAllMaterials();
    Colorize();
  }
  
  private void FindAllMaterials()
  {
    System.Collections.Generic.List<Material> collector = new System.Collections.Generic.List<Material>();
    Renderer[] renderers = GetComponentsInChildren<Renderer>();
    
    foreach (Renderer renderer in renderers)
    {
      // Reading renderer.materials gives this renderer its own material instances, so changes here
      // leave the shared material assets alone.
      foreach (Material mat in renderer.materials)
      {
        // Materials with no shader or another shader are skipped.
        bool legalCondition = (null != mat.shader) && (TARGET_SHADER_NAME == mat.shader.name);
        if (!legalCondition)
        {
          continue;
        }
        
        collector.Add(mat);
      }
    }
    
    cachedMaterials = collector.ToArray();
  }

  public void Desaturate()
  {
    Desaturate(_desaturatePower, _dimAmount);
  }
  
  public void Desaturate(float desaturatePower, float dimAmount)
  {    
    foreach (Material mat in cachedMaterials)
    {
      mat.SetFloat(MONOTONE, desaturatePower);
      mat.SetFloat(POWER, dimAmount);
    }
  }
  
  public void Colorize()
  {
    foreach (Material mat in cachedMaterials)
    {
      // Only the monotone value is reset to 1; the power value keeps whatever the last Desaturate
      // call set.
      mat.SetFloat(MONOTONE, 1.0f);
    }
  }
}
