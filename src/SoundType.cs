/// <summary>
/// Sound groups; values index SoundManager's per-group arrays.
/// </summary>
public enum SoundType
{
	BGM = 0,
	EFFECT = 1,
}
