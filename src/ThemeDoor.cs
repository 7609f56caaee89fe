/// <summary>
/// Plain UserItem carrying an amount under its fixed ITEM_ID.
/// </summary>
public class ThemeDoor : UserItem {
	public const int ITEM_ID = 1100035;

	public ThemeDoor(int amount) : base(ThemeDoor.ITEM_ID, amount) {
	}

	public ThemeDoor(JsonEncryptor datas) : base(datas) {
	}
}
