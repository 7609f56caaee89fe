/*
 * Wraps a server message whose type, pipe-separated parameters, gifts and accept and expiry times
 * are read on demand from an encrypted JSON object. MessageList turns each array element into a
 * DataMessage, and gifts turns the nested list into typed UserItems.
 */
using System;
using System.Collections.Generic;

public class DataMessage : JsonObjectWrapper {
	private const string MESSAGE_ID = "messageId";
	private const string MESSAGE_TYPE = "messageType";
	private const string MESSAGE_PARAMS = "messageParams";
	private const string GIFTS = "gifts";
	private const string ACCEPT_AT = "acceptAt";
	private const string EXPIRE_AT = "expireAt";

	public enum MessageType {
		NONE = -1,
		INVITEE_HAS_RECOMMENDED = 0,
		INVITEE_HAS_UNLOCKED_A_CHARACTER = 1,
		INVITEE_HAS_PURCHASED_COINS = 2,
		WELCOME = 3,
		WEEKLY_PRIZE = 4,
		ATTENDANCE_REWARD = 5,
		GIFT_FREE_COUPON = 6,
		GIFT_RANDOM_BOX = 7,
		GIFT_COINS = 8,
		GIFT_SPECIFIC_COUPON = 9,
	}

	public DataMessage() {
	}

	public DataMessage(JsonEncryptor data) : base(data) {
	}

	//メール固有のID
	public int messageId {
		get {
			return datas.Get(MESSAGE_ID, 0);
		}
		set {
			datas.Set(MESSAGE_ID, value);
		}
	}

	public double expireAt {
		get {
			return datas.Get(EXPIRE_AT, 0L);
		}
		set {
			datas.Set(EXPIRE_AT, (long)value);
		}
	}

	public UserItemList gifts {
		get {
			// A new UserItemList is built on each read; items with unknown ids convert to null
			// through CreatePolymorphicInstance.
			return new UserItemList(datas.GetList(GIFTS));
		}
		set {
			datas.SetList(GIFTS, value.list);
		}
	}

	public double acceptAt {
		get {
			return datas.Get(ACCEPT_AT, 0L);
		}
		set {
			datas.Set(ACCEPT_AT, (long)value);
		}
	}

	public bool isAccepted {
		get {
			// An unset acceptAt reads as 0, meaning not yet accepted.
			return acceptAt != 0;
		}
	}

	public bool isValid {
		get {
			// A missing type reads as NONE (-1) and fails the >= 0 test; a missing expireAt reads
			// as 0, which any positive server time exceeds.
			return !isAccepted &&
				(int)messageType >= 0 &&
				expireAt > SingletonWithoutMono<UserDataManager>.Instance.GetCurrentServerTime(); //現在の時刻
		}
	}

	public MessageType messageType {
		get {
			return (MessageType)datas.Get(MESSAGE_TYPE, (int)MessageType.NONE);
		}
	}

	public string[] messageParams
	{
		get
		{
			string param = datas.Get(MESSAGE_PARAMS, (string)null);
			if (String.IsNullOrEmpty(param)) {
				return null;
			}

			// For example "a|b" gives ["a", "b"]; null or empty input gives null rather than an
			// empty array.
			return param.Split('|');
		}
	}
}

public class MessageList : JsonArrayWrapper<DataMessage>
{
	public MessageList() : base()
	{
	}

	public MessageList(List<System.Object> list) : base(list)
	{
	}

	protected override DataMessage ConvertItem(JsonEncryptor item)
	{
		return new DataMessage(item);
	}
}
