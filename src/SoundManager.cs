/*
 * Plays and stops pooled sounds in BGM and EFFECT categories, each parented under its own child
 * object of the manager. Play builds the asset path from the category folder and name, takes an
 * object from SoundPool, names it after the sound and applies the category's mute and volume.
 * Looping plays are also recorded in loopList by name, so SoundStop and StopLoopSound can pool
 * them later. Category parents are static and built once in Awake, where the mute flags are read
 * from local settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : GenericSingleton<SoundManager>
{
    public static readonly string PATH_BGM = "Sound/bgm/";
    public static readonly string PATH_EFFECT = "Sound/effect/";

    public static readonly string[] SoundAssetExtensions = { ".mp3", ".wav", ".ogg" };
    
    /// <summary>
    /// One parent per category, indexed by (int)SoundType; being static, it outlives a single
    /// manager instance, and IsInit checks it.
    /// </summary>
    private static readonly GameObject[] categoryList = new GameObject[2];
    private static SoundPlayList _list;
    /// <summary>
    /// Loaded on first access and cached in _list for later calls.
    /// </summary>
    public static SoundPlayList defaultSounds
    {
        get
        {
            if (_list == null)
            {
                _list = GenericSingleton<AssetBundleManager>.Instance.GetAssetBundleData<SoundPlayList>(SoundPlayList.FILE_NAME, false, SoundPlayList.EXTENSION);
            }
            return _list;
        }
    }

    /// <summary>
    /// Indexed by (int)SoundType; mute starts true until Initialize reads the stored settings.
    /// </summary>
    private bool[] muteSetting = new bool[] { true, true };
    private float[] volumeSetting = new float[] { 1f, 1f };

    /// <summary>
    /// Looping instances by sound name; one name can have several instances playing at once.
    /// </summary>
    private Dictionary<string, List<GameObject>> loopList = new Dictionary<string, List<GameObject>>();

    private void Awake()
    {
        var initialized = IsInit();

        if (initialized == false)
        {
            Initialize();
        }
    }

    private void Initialize()
    {
        this.muteSetting[(int)SoundType.BGM] = LocalPropertyManager.IsMuteBgmSound();
        this.muteSetting[(int)SoundType.EFFECT] = LocalPropertyManager.IsMuteEffectSound();

        int index = 0;
        // The enum values fill the slots in order, so each category's int value matches its
        // parent's index.
        foreach (SoundType type in System.Enum.GetValues(typeof(SoundType)))
        {
            var go = GameObjectHelper.GetEmptyObject(type.ToString());
            go.transform.parent = this.transform;
            categoryList[index] = go;

            ++index;
        }
    }
    
    public void SoundStop(SoundType category, string name)
    {
        // Searches the category child for an object named after the sound, the name Play gives it.
        var p = RecursiveFinder.FindChild(this.transform, category.ToString());

        var obj = RecursiveFinder.FindChild(p, name);
        if(obj == null)
        {
            return;
        }

        var controller = obj.GetComponent<SoundController>();
        controller.audio.Stop();
        if (loopList.ContainsKey(name))
        {
            loopList[name].Remove(obj.gameObject);
        }

        SoundPool.Instance.PoolObject(obj.gameObject);
    }
    
    public SoundController Play(SoundType category, string name, bool playOnce, SoundController.OnPlayCompleted onPlayComplted = null)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        GameObject go = null;
        try
        {
            // Example: (EFFECT, "click") loads from "Sound/effect/click"; a NullReferenceException
            // during the lookup is treated as no sound and returns null.
            go = SoundPool.Instance.GetObject(GetSoundAssetPath(category, name));
        }
        catch (System.NullReferenceException)
        {
            return null;
        }

        go.transform.parent = categoryList[(int)category].transform;
        go.name = name;

        var controller = go.GetComponent<SoundController>();
        if (controller == null)
        {
            controller = go.AddComponent<SoundController>();
        }
        bool looping = (!playOnce);
        // A muted category gets volume 0 as well as the mute flag.
        float volume = muteSetting[(int)category] ? 0f : volumeSetting[(int)category];
        bool mute = muteSetting[(int)category];

        controller.Play(looping, volume, mute, onPlayComplted);

        //!playOnce 인경우 리스트에 담아서 관리한다.
        if(!playOnce)
        {
            if (loopList.ContainsKey(name) == false)
            {
                loopList.Add(name, new List<GameObject>());
            }
            loopList[name].Add(go);
        }
        return controller;
    }

    public void PlaySoundEffect(string name, Vector3 position, bool playOnce, float startTime = 0)
    {
        var controller = this.Play(SoundType.EFFECT, name, playOnce);
        if(controller != null)
        {
            controller.transform.position = position;

            // startTime is the offset in seconds into the clip.
            controller.audio.time = startTime;
        }
    }

    public void PlaySoundEffect(string name, bool playOnce)
    {
        this.Play(SoundType.EFFECT, name, playOnce);
    }

    public void PlayBgm(string name, float volume)
    {
        var controller = Play(SoundType.BGM, name, false);
        if (controller != null)
        {
            // This volume replaces the category volume, but the mute flag set by Play still holds,
            // so a muted BGM stays silent.
            controller.audio.volume = volume;
        }
    }

    public void StopLoopSound(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        
        if(loopList.ContainsKey(key))
        {
            foreach (var go in loopList[key])
            {
                SoundPool.Instance.PoolObject(go);
            }
            loopList.Remove(key);
        }
    }
    
    /// <summary>
    /// Stores the flag for later plays and applies it at once to every controller under the
    /// category parent.
    /// </summary>
    public void SetGroupMute(SoundType category, bool mute)
    {
        this.muteSetting[(int)category] = mute;

        var p = categoryList[(int)category];

        var controllers = p.GetComponentsInChildren<SoundController>();
        foreach(var controller in controllers)
        {
            controller.audio.volume = mute ? 0f : volumeSetting[(int)category];
            controller.audio.mute = mute;
        }
    }
    
    private static string GetSoundAssetPath(SoundType category, string key)
    {
        string path = category == SoundType.BGM ? PATH_BGM : PATH_EFFECT;
        return path + key;
    }

    /// <summary>
    /// True once both category parents exist, which keeps Awake from building them twice.
    /// </summary>
    private bool IsInit()
    {
        var bgmParent = categoryList[(int)SoundType.BGM];
        var effectParent = categoryList[(int)SoundType.EFFECT];

        if(bgmParent == null || effectParent == null)
        {
            return false;
        }

        return true;
    }
}
