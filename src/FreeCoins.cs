/// <summary>
/// Plain UserItem carrying a coin amount under its fixed ITEM_ID.
/// </summary>
public class FreeCoins : UserItem {
	public const int ITEM_ID = 5000000;

	public FreeCoins(int amount) : base(FreeCoins.ITEM_ID, amount) {
	}

	public FreeCoins(JsonEncryptor datas) : base(datas) {
	}
}
