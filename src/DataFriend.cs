/*
 * Wraps a server-provided dictionary of string values for a friend and exposes typed views that
 * parse on each read. DataInviteFriend adds an invited flag written back into the same dictionary,
 * and DataInvitee pairs a nickname with an invite time converted from a double.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A Facebook friend; the fields are strings in data, as the game server sends them.
/// </summary>
public class DataFriend {
	private const string USER_ID = "userId";
	private const string NICKNAME = "nickname";
	private const string PROFILE_IMAGE_URL = "profileImageUrl";
	private const string MESSAGE_BLOCKED = "messageBlocked";

	public readonly Dictionary<string, object> data;

	public DataFriend(Dictionary<string, object> data) {
		// The dictionary is kept by reference, so setters such as invited write into the caller's
		// data.
		this.data = data;
	}

	public DataFriend(string userId, string nickname, string profileImageUrl, bool hasMessageBlocked) : this(new Dictionary<string, object>()) {
		data[USER_ID] = userId;
		data[NICKNAME] = nickname;
		data[PROFILE_IMAGE_URL] = profileImageUrl;
		// Stored as "True" or "False" so the string-based getters can Boolean.Parse it back.
		data[MESSAGE_BLOCKED] = hasMessageBlocked.ToString();
	}

	/// <summary>
	/// The friend's Facebook id.
	/// </summary>
	public string userId {
		get {
			return data[USER_ID] as string;
		}
	}

	public string nickname {
		get {
			return data[NICKNAME] as string;
		}
	}

	protected bool message_blocked {
		get {
			// Throws if the key is absent or the value is not a parseable boolean string.
			return Boolean.Parse(data[MESSAGE_BLOCKED] as string);
		}
	}
}

public class DataInviteFriend : DataFriend {
	private const string HAS_INVITE = "hasInvite";

	public DataInviteFriend(Dictionary<string, object> data) : base(data) {
	}

	/// <summary>
	/// 招待済みかどうか
	/// </summary>
	public bool invited {
		get {
			return Boolean.Parse(data[HAS_INVITE] as string);
		}
		set {
			data[HAS_INVITE] = value.ToString();
		}
	}
}

public class DataInvitee
{
	public DataInvitee(string name, double time) : this(name, Converter.ConvertDoubleToDateTime(time)) {
	}
	public DataInvitee(string name, DateTime time) {
		nickName = name;
		invitedTime = time;
	}

	public string nickName { get; private set; }

	public DateTime invitedTime { get; private set; }
}
