using System.Collections.Generic;
using UnityEngine;

internal class SoundPool : SingletonWithoutMono<SoundPool>
{
    /// <summary>
    /// Created by a static initializer when the class is first used and kept across scene loads, so
    /// pooled objects survive scene changes.
    /// </summary>
    private static GameObject rootPool = new GameObject("SoundPoolObject");
    private static readonly Dictionary<string, LinkedList<GameObject>> pool = new Dictionary<string, LinkedList<GameObject>>();

    public SoundPool()
    {
        Object.DontDestroyOnLoad(rootPool);
    }    

    public void Reset()
    {
        //전부 지우고 다시 시작합니다.
        pool.Clear();

        var tr = rootPool.transform;
        // Destroy is deferred until the end of the frame, so the child count stays the same and
        // the loop reaches every child.
        for (int i = 0; i < tr.childCount; ++i)
        {
            Object.Destroy(tr.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// 미리 생성해야할 풀 오브젝트를 지정한 개수만큼 만들어
    /// 풀에 넣어 두는 것입니다.
    /// </summary>
    public void ReserveObject(string resourceFilePath, int numberOfItems = 1)
    {
        for (int i = 0; i < numberOfItems; ++i)
        {
            GameObject reserveObj = this.Instantiate(resourceFilePath);
            if (reserveObj == null)
            {
                return;
            }
            PoolObject(reserveObj);
        }
    }

    /// <summary>
    /// 오브젝트가 필요할 때 오브젝트 이름을 보내서 해당 오브젝트를 얻어옵니다.
    /// </summary>

    public GameObject GetObject(string resourceFilePath)
    {
        GameObject retObj = null;

        // Creates a new object when no idle object exists; this can return null when the asset
        // cannot be loaded.
        if (!pool.ContainsKey(resourceFilePath) || pool[resourceFilePath].Count == 0) //pool이 기본값만 있어도 count가 0이 반환된다.
        {
            retObj = this.Instantiate(resourceFilePath);
        }
        else
        {
            // Takes the most recently pooled object, so reuse is last in, first out.
            retObj = pool[resourceFilePath].Last.Value;
            pool[resourceFilePath].RemoveLast();
            retObj.SetActive(true);
            retObj.transform.parent = null;
        }
        
        return retObj;
    }

    /// <summary>
    /// 사용한 오브젝트를 반환하는 메서드입니다.
    /// </summary>
    public void PoolObject(GameObject gameObject)
    {
        // Objects without a PoolableObjectProperty are destroyed instead of pooled, because the
        // pool key comes from that property.
        var property = gameObject.GetComponent<PoolableObjectProperty>();
        if(property == null)
        {
            Object.Destroy(gameObject);
            return;
        }

        gameObject.SetActive(false);
        gameObject.transform.parent = rootPool.transform;

        // The stored resource name must match the path passed to GetObject, or pooled objects are
        // never reused.
        var resourceName = property.GetPooledResourceName();
        if (!pool.ContainsKey(resourceName))
        {
            pool.Add(resourceName, new LinkedList<GameObject>());
        }
        pool[resourceName].AddLast(gameObject);
    }    

    /// <summary>
    /// 생성에 관련된 메서드입니다. 한 부분에서 처리하게 만드므로 수정이 용이하도록 제작하였습니다.
    /// </summary>
    private GameObject Instantiate(string resourceFilePath)
    {
        //에셋파일이면 에셋파일로 얻도록 시도
        var obj = GenericSingleton<AssetBundleManager>.Instance.GetAssetBundleDataAsGameObject(resourceFilePath, true, true);
        if (obj != null)
        {
            return obj;
        }

        //에셋파일이 아닌 경우에는 리소스로 찾아본다. (mp3, wave pcm 등의 AudioClip은 에셋으로 만들수 없다.)
        var res = GenericSingleton<AssetBundleManager>.Instance.GetAssetBundleData<UnityEngine.Object>(resourceFilePath, false, ".mp3", ".wav");
        if (res == null)
        {
            return null;
        }

        //사운드를 pool에 추가할때는 리소스에서 불러오는 것으로 바꾸어준다.
        var go = GameObjectHelper.GetEmptyObject("empty");
        go.AddComponent<AudioSource>();

        go.audio.clip = res as AudioClip;

        var property = go.AddComponent<PoolableObjectProperty>();
        // The load path is saved so that PoolObject files the object under the same key that
        // GetObject looks up.
        property.SetPooledResourceName(resourceFilePath);

        return go;
    }
}
