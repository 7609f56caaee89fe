using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public abstract class CharacterStageDecorator : MonoBehaviour
{
    public const string CHARACTER_ETC = "Characters/Etc/";

    public abstract void Spawn( DataCharacter current);

    /// <summary>
    /// OnEnable 이 발생할 때(씬 재진입 등)에 남아 있는 node들을 모두 Pool 로 되돌린다.
    /// </summary>
    void OnEnable()
    {
        // Nodes still waiting for their hide animation when the object was disabled would never
        // finish, so they go back to the pool here.
        while (removeList.Count > 0)
        {
            GameObject go = removeList.First.Value;
            ObjectPoolManager.PoolObject( go );
            removeList.RemoveFirst();
        }
    }

    protected void AddElement( string modelPath )
    {
        GameObject spawned = null;
        if (string.IsNullOrEmpty(modelPath))
        {
            spawned = null;
        }
        else
        {
            spawned = SpawnElement( this.transform, modelPath );
        }

        // A null entry is kept for unlocked characters so the previous decoration still gets
        // hidden when switching to one.
        list.AddLast( spawned );

        // Only the second entry starts the loop; with more than two queued, the running coroutine
        // keeps draining until one node, the newest, remains.
        if (list.Count == 2)
            StartCoroutine( UpdateElements() );
    }


    /// <summary>
    /// removeList 는 사용 안되는 node, list는 create 대기 node
    /// </summary>
    /// <returns></returns>
    private IEnumerator UpdateElements()
    {
    	// 프리팹 가지고 인스턴트화 한 것을 list 에 모아놨./다가 1개(root) 을 빼고 제거
        while( list.Count > 1 )
        {
            // The oldest node is the one being replaced; null entries are just dropped.
            GameObject root = list.First.Value;
			if ( root != null )
            {
                Action onFinishAnim = () =>
                {
                    ObjectPoolManager.PoolObject(root);
                    removeList.Remove(root);
                };

                // RequireReceiver logs an error if nothing answers Hide; SpawnElement always adds
                // CharacterStageDecorationAnimator to cover this.
                root.SendMessage("Hide", onFinishAnim, SendMessageOptions.RequireReceiver );
                // Tracked until its hide finishes so OnEnable can reclaim it if the hide is cut
                // short.
                removeList.AddLast(root);

            }

            list.RemoveFirst();        
            // One node is retired per frame, so rapid character switches hide in order.
            yield return null;
        }
    }


    /// <summary>
    /// pool 에 미리 로딩 된 prefab을 Parent 에 스폰하고 마우스 인터셉트 되도록 collider 등도 추가.
    /// manager 에서 나중에 Destroy 시켜준다고 함.
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public static GameObject SpawnElement( Transform parent, string path )
    {
        GameObject spawned = ObjectPoolManager.GetObject(path, false);

        spawned.transform.parent = parent;
        spawned.transform.localPosition = Vector3.zero;
        spawned.transform.localRotation = Quaternion.identity;
        spawned.transform.localScale = Vector3.one;

        // NOTE: 이런식으로 리소스가 안 붙은 것을 체크하는데에 의의를 두고 Null Check을 부끄러워하지 말자
        CharacterStageDecorationAnimator animator = spawned.GetComponent<CharacterStageDecorationAnimator>();
        if (animator == null)
            spawned.AddComponent<CharacterStageDecorationAnimator>();

        return spawned;
    }

    #region Private

    //item 이 Create 중(Coroutine 과 list 가 다름)일때와 이전에 만들었다가 Pool 의 Destroy 를 기다릴 때의 둘로 분리됨.
    private LinkedList<GameObject> list = new LinkedList<GameObject>();
    private LinkedList<GameObject> removeList = new LinkedList<GameObject>();
    #endregion
}
