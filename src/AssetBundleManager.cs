/*
 * Holds the downloaded asset bundles by name and loads assets from them. It falls back to Unity
 * Resources when the bundle named by a path's first segment is not loaded. DownLoadAllAssetBundles
 * fills the table once, through a temporary downloader component. Later lookups split a path such
 * as "Analytics/GAv4" into the bundle "Analytics", and use the full path as the asset name. Loaded
 * GameObjects have their renderer shaders looked up again by name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AssetBundleManager : GenericSingleton<AssetBundleManager>
{
    public const string CIPHER_KEY = "YOUR_CIPHER_KEY";

    Dictionary<string, AssetBundle> assetBundles;

    AssetBundleManager()
    {
        assetBundles = new Dictionary<string, AssetBundle>();
    }

    public void DownLoadAllAssetBundles(Action finishFunc, string path)
    {
        // A non-empty table means a download has already finished, so the callback runs at once
        // without downloading again.
        if (0 < assetBundles.Count)
        {
            finishFunc();
            return;
        }

        // Keeps the manager's object, and so the downloader on it, alive across scene loads.
        UnityEngine.Object.DontDestroyOnLoad(gameObject);

        AssetBundleDownloader downloader = base.gameObject.AddComponent<AssetBundleDownloader>();
        downloader.StartDownload(path, (downloadedBundles) => {
            // Replaces the whole table with the downloaded one before the downloader component is
            // removed.
            assetBundles = downloadedBundles;
            UnityEngine.Object.Destroy(downloader);

            finishFunc();
        });
    }

    public void Unload(string name, bool IsAllObjects)
    {
        AssetBundle assetBundle = null;

        if (assetBundles.TryGetValue(name, out assetBundle))
        {
            assetBundle.Unload(IsAllObjects);
            assetBundle = null;
            // Removing the entry makes IsAssetBundleExist return false, so later lookups for this
            // bundle go to Resources.
            assetBundles.Remove(name);
        }
    }

    public bool IsAssetBundleExist(string bundleName)
    {
        return assetBundles.ContainsKey(bundleName);
    }

    public GameObject GetAssetBundleDataAsGameObject(string filePath, bool isInstantiate = true, bool mayNotExist = false)
    {
        return GetAssetBundleData<GameObject>(filePath, isInstantiate, mayNotExist, ".prefab");
    }

    public T GetAssetBundleData<T>(string filePath, bool isInstantiate, params string[] fileExtensions) where T : UnityEngine.Object
    {
        return GetAssetBundleData<T>(filePath, isInstantiate, false, fileExtensions);
    }

    /// <summary>
    /// The extensions only feed the error messages. If the asset is missing and no extension was
    /// passed, reading fileExtensions[0] throws an index error instead.
    /// </summary>
    public T GetAssetBundleData<T>(string filePath, bool isInstantiate, bool mayNotExist, params string[] fileExtensions) where T : UnityEngine.Object
    {
        T result = null;

        // A path with no '/' gives IndexOf -1, and Substring throws.
        string bundleName = filePath.Substring(0, filePath.IndexOf('/'));

        bool findInBundle = AssetBundleManager.Instance.IsAssetBundleExist(bundleName);

        // Once the bundle is loaded there is no fallback: an asset missing from it is not looked
        // up in Resources.
        if (findInBundle)
        {
            result = FindAssetFromBundle<T>(filePath, bundleName, isInstantiate);
        }
        else
        {
            result = FindAssetFromLocalResources<T>(filePath, fileExtensions, isInstantiate);
        }

        if (result == null && !mayNotExist)
        {
            if (findInBundle)
            {
                throw new NullReferenceException("Cannot find asset '" + filePath + fileExtensions[0] + "' from assetBundle '" + bundleName + "'");
            }

            throw new NullReferenceException("Not existing resource! '" + filePath + fileExtensions[0] + "'");
        }
        
        return result;
    }

    /// <summary>
    /// dataName is the full path, e.g. "Analytics/GAv4". It is checked with Contains and loaded
    /// with the requested type. Returns null if the bundle or the asset is missing. Instances made
    /// here keep Unity's "(Clone)" name suffix.
    /// </summary>
    T FindAssetFromBundle<T>(string dataName, string bundleName, bool isInstantiate) where T : UnityEngine.Object
    {
        AssetBundle assetBundle = GetAssetBundle(bundleName, ref dataName);

        if (null == assetBundle)
        {
            return null;
        }

        UnityEngine.Object sourceAsset = assetBundle.Load(dataName, typeof(T));

        if (null == sourceAsset)
        {
            return null;
        }

        T result;

        if (isInstantiate)
        {
            result = UnityEngine.Object.Instantiate(sourceAsset) as T;
        }
        else
        {
            result = sourceAsset as T;
        }

        GameObject resultGameObject = result as UnityEngine.GameObject;

        //에셋번들 생성 당시 스크립트가 참조하고 있는 셰이더가 번들에 포함되지 않는 이슈때문에
        //스크립트에서 참조하던 셰이더 중에 본체가 NULL이 된것들은 해당 번들에 포함 되어있는
        //셰이더로 수동 연결해주어야함
        if (null != resultGameObject)
        {
            FindAndApplyShader(resultGameObject);
        }

        return result;
    }

    AssetBundle GetAssetBundle(string bundleName, ref string dataName)
    {
        AssetBundle assetBundle = null;

        // A key that is present with a null value is treated as missing.
        if (assetBundles.TryGetValue(bundleName, out assetBundle))
        {
            if (null == assetBundle)
            {
                return null;
            }

            if (false == assetBundle.Contains(dataName))
            {
                return null;
            }

            return assetBundle;
        }

        return null;
    }
    
    public void FindAndApplyShader(GameObject gameObject)
    {
        // Includes inactive children. Reading materials gives each renderer its own material
        // copies, and each copy gets the shader that Shader.Find returns for the same name.
        var renderList = gameObject.GetComponentsInChildren<Renderer>(true);

        foreach (Renderer r in renderList)
        {
            Material[] materials = r.materials;

            foreach (Material m in materials)
            {
                m.shader = Shader.Find(m.shader.name);
            }
        }
    }

    T FindAssetFromLocalResources<T>(string filePath, string[] fileExtensions, bool isInstantiate) where T : UnityEngine.Object
    {
        // filePath is used whole as the Resources path, without an extension.
        T sourceAsset = UnityEngine.Resources.Load<T>(filePath);

        if (null == sourceAsset)
        {
            return null;
        }

        if (isInstantiate)
        {
            T result = UnityEngine.Object.Instantiate(sourceAsset) as T;
            // Copies the source name so the instance lacks Unity's "(Clone)" suffix.
            result.name = sourceAsset.name;
            return result;
        }

        return sourceAsset;
    }
}
