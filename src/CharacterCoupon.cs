/// <summary>
/// UserItemWithTargetId under ITEM_ID; COUPON_TARGET_FOR_ANY_CHARACTER is 0, also the targetId read
/// when none is stored.
/// </summary>
public class CharacterCoupon : UserItemWithTargetId {
	public const int ITEM_ID = 5000004;
	public const int COUPON_TARGET_FOR_ANY_CHARACTER = 0;

	public CharacterCoupon(JsonEncryptor datas) : base(datas) {
	}

	public CharacterCoupon(int targetId, int amount) : base(CharacterCoupon.ITEM_ID, targetId, amount) {
	}
}
