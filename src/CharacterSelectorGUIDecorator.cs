/*
 * Base for GUI parts that react when the selected character changes.
 */
using UnityEngine;

public abstract class CharacterSelectorGUIDecorator : MonoBehaviour
{
    public abstract void OnCharacterChanged( DataCharacter character);
}
