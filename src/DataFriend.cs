using UnityEngine;
using System;
using System.Collections.Generic;

public class DataInviteFriend : DataFriend {
	private const string HAS_INVITE = "hasInvite";

	public DataInviteFriend(Dictionary<string, object> data) : base(data) {
	}

	/// <summary>
	/// 招待済みかどうか
	/// </summary>
	public bool invited {
		get {
			// Boolean.Parse accepts only "True"/"False" (case-insensitive); a missing key or other
			// text throws.
			return Boolean.Parse(data[HAS_INVITE] as string);
		}
		set {
			data[HAS_INVITE] = value.ToString();
		}
	}
}

public class DataInvitee
{
	/// <summary>
	/// Time is converted with the same helper used for server time.
	/// </summary>
	public DataInvitee(string name, double time) : this(name, Converter.ConvertDoubleToDateTime(time)) {
	}
	public DataInvitee(string name, DateTime time) {
		nickName = name;
		invitedTime = time;
	}

	public string nickName { get; private set; }

	public DateTime invitedTime { get; private set; }
}
