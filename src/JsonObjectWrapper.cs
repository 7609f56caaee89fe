using System.Collections.Generic;

/// <summary>
/// Base of objects kept as encrypted JSON: the fields live in datas, not in members.
/// </summary>
public abstract class JsonObjectWrapper
{
	public JsonEncryptor datas;

	/// <summary>
	/// A new, empty object.
	/// </summary>
	public JsonObjectWrapper()
	{
		datas = new JsonEncryptor(new Dictionary<string, object>());
	}

	/// <summary>
	/// Wraps the given data by reference, so writes reach its dictionary.
	/// </summary>
	public JsonObjectWrapper(JsonEncryptor datas)
	{
		this.datas = datas;
	}

	/// <summary>
	/// A deep copy: later writes to either object do not reach the other.
	/// </summary>
	public JsonObjectWrapper(JsonObjectWrapper source)
	{
		datas = new JsonEncryptor(SingletonWithoutMono<JsonHelper>.Instance.CloneDictinary(source.datas.encryptedJson));
	}
}
