using System;

/// <summary>
/// Marks a string field as holding the name of a sound effect (the editor offers a sound list for it).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SelectSoundEffectAttribute : Attribute
{
}
