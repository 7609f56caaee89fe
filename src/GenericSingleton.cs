using System;
using UnityEngine;

/// <summary>
/// MonoBehaviour singleton. Instance is the component already in the scene, or else a new object
/// holding it (the component may have a private constructor). A destroyed instance is found or
/// created again on the next access.
/// </summary>
public class GenericSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
				if (instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					// 스스로 만든 오브젝트는 씬이 바뀌어도 남긴다.
					UnityEngine.Object.DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
