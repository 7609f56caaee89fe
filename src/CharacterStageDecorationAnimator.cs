/*
 * Plays a decoration's hide animation and runs a callback once the animation reports it is done
 * through an OnHidden call.
 */
using UnityEngine;
using System;

public class CharacterStageDecorationAnimator : MonoBehaviour
{
    private static readonly int HIDE = Animator.StringToHash("Hide");


    
    private Animator anim;

    private Action onHidden;

    void Awake()
    {
        // Looks on this object first, then in children; Awake throws if neither has one, so Hide
        // can assume the Animator is set.
        anim = GetComponent<Animator>();
        if (anim == null)
        {
            anim = GetComponentInChildren<Animator>();
            if (anim == null)
            {
                throw new NullReferenceException("Cannot find Animator from " + this.name);
            }
        }
    }

    public void Hide( Action onFinishAnim )
    {
        anim.SetTrigger(HIDE);
        this.onHidden = onFinishAnim;
    }

    void OnHidden()
    {
        if (onHidden != null)
        {
            onHidden();
        }
    }
}
