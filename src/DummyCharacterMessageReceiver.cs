/*
 * Empty receivers, so messages sent by name to characters find a target.
 */
using UnityEngine;
using System;

public class DummyCharacterMessageReceiver : MonoBehaviour
{
	void Select()
	{

	}

	void Idle()
	{

	}

	void StartGame( Action onFinishAnim )
	{
	}

    void SelectedFromRandom()
    {
        
    }
}
