/*
 * Base for items stored as id and amount JSON objects, with UserItemWithTargetId adding a target
 * id. CreatePolymorphicInstance picks the subclass from the stored id, and UserItemList uses it to
 * convert each element of an item array.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ユーザーの持っているアイテム
/// </summary>
public abstract class UserItem : JsonObjectWrapper {
	private const string ID = "id";
	private const string AMOUNT = "amount";

	/// <summary>
	/// Runs the base's parameterless constructor, then writes id and amount into its data.
	/// </summary>
	public UserItem(int id, int amount) {
		this.id = id;
		this.amount = amount;
	}

	public UserItem(JsonEncryptor datas) : base(datas) {
	}

	public int id {
		get {
			// -1 marks an item with no stored id, which CreatePolymorphicInstance maps to null.
			return datas.Get(ID, -1);
		}
		private set {
			datas.Set(ID, value);
		}
	}

	/// <summary>
	/// 所持数
	/// </summary>
	public int amount {
		get {
			return datas.Get(AMOUNT, 0);
		}
		set {
			datas.Set(AMOUNT, value);
		}
	}

	/// <summary>
	/// 有効かどうか
	/// </summary>
	public virtual bool isAvailable {
		get {
			// FreeCharacter and FreeTheme override this to report already-owned rewards as
			// unavailable.
			return true;
		}
	}

	public static UserItem CreatePolymorphicInstance(JsonEncryptor datas)
	{
		int id = datas.Get(ID, -1);
		switch (id) {
		case CharacterCoupon.ITEM_ID:
			return new CharacterCoupon(datas);
		case FreeCoins.ITEM_ID:
			return new FreeCoins(datas);
		case ThemeDoor.ITEM_ID:
			return new ThemeDoor(datas);
		case FreeCharacter.ITEM_ID:
			return new FreeCharacter(datas);
		case FreeTheme.ITEM_ID:
			return new FreeTheme(datas);
		default:
			// Any id not listed, including -1, yields null rather than an exception.
			return null;
		}
	}
}

public abstract class UserItemWithTargetId : UserItem {
	private const string TARGET_ID = "targetId";

	public UserItemWithTargetId(JsonEncryptor datas) : base(datas) {
	}

	public UserItemWithTargetId(int itemId, int targetId, int amount) : base(itemId, amount) {
		this.targetId = targetId;
	}

	public int targetId {
		get {
			return datas.Get(TARGET_ID, 0);
		}
		private set {
			datas.Set(TARGET_ID, value);
		}
	}
}

public class UserItemList : JsonArrayWrapper<UserItem>
{
	public UserItemList(List<System.Object> list) : base(list) {
	}

	protected override UserItem ConvertItem(JsonEncryptor item) {
		return UserItem.CreatePolymorphicInstance(item);
	}
}
