/*
 * Plays its clip on the AudioSource with the given loop, volume and mute, and for one-shot plays
 * waits out the clip length, calls the callback and returns the object to SoundPool. Looping plays
 * get no callback and are not pooled here; SoundManager keeps them and pools them when stopped.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundController : MonoBehaviour
{
    public delegate void OnPlayCompleted();

    private WaitForSeconds waitInstruction;

    public void Play(bool looping, float volume, bool mute, OnPlayCompleted onComplete)
    {
        if (this.audio.clip == null)
        {
            return;
        }

        this.audio.loop = looping;
        this.audio.volume = volume;
        this.audio.mute = mute;
        
        this.audio.Play();

        if (looping)
        {            
            //사운드가 반복되는 경우는 리소스를 따로 관리해준다.
            return;
        }

        //playOnetShot인경우에는 wait를 해준다.
        this.StartCoroutine(WaitForComplete(onComplete));
    }

    private IEnumerator WaitForComplete(OnPlayCompleted onCompleted)
    {
        if (this.waitInstruction == null)
        {
            // Made once from the clip length at first use and reused by later plays of this
            // controller.
            this.waitInstruction = new WaitForSeconds(this.audio.clip.length);
        }
        yield return this.waitInstruction;

        if (onCompleted != null)
        {
            onCompleted();
        }

        SoundPool.Instance.PoolObject(this.gameObject);
    }
}
