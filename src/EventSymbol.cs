/*
 * Shows a symbol for characters whose ids are in targets, tweening it in or out, and raises it by
 * the character's level offset.
 */
using UnityEngine;
using System;

public class EventSymbol : CharacterSelectorGUIDecorator
{
    Transform cachedTransform;
    Vector3 originalPosition;

	public UITweener tweener;
	
	public int[] targets;

	void Awake()
	{
		cachedTransform = this.transform;
		originalPosition = cachedTransform.localPosition;
	}

	public override void OnCharacterChanged( DataCharacter character )
	{
		var contained = Array.Exists( targets, (e)=>{ return e == character.id; });

		if( contained )
		{
			this.gameObject.SetActive(true);
			this.tweener.PlayForward();
            // Clearing the finish callbacks stops a pending reverse from deactivating the object
            // after it is shown again.
            tweener.onFinished.Clear();
		}
		else if( gameObject.activeSelf && !contained )
		{
			tweener.PlayReverse();
			this.tweener.SetOnFinished(()=>{
                this.gameObject.SetActive(false);
			});
		}

        if( gameObject.activeSelf )
        {
            // Position is rebuilt from the one cached in Awake, so offsets do not add up across
            // changes.
            cachedTransform.localPosition = originalPosition + Vector3.up * character.GetLevelData().offset;
        }
	}
}
