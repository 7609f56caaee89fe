/// <summary>
/// Currencies; each value is the currency's id in the currency table (FreeCoins.ITEM_ID,
/// CharacterCoupon.ITEM_ID).
/// </summary>
public enum PRICE_TYPE
{
	FREE_COIN = 5000000,
	PAID_COIN = 5000001,
	CHARACTER_COUPON = 5000004,
}
