/// <summary>
/// Game events that quest handlers count.
/// </summary>
public enum OzEventType
{
	RESULT_UPDATE,
	COMBO_BUFF_ACTIVATED,
	DIED,
	ITEM_TAKEN,
}
