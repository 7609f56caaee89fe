/*
 * Wraps a string-keyed dictionary so typed values can be read and written by key. Writes pass each
 * value through JsonHelper.EncryptValue with true, and reads pass the stored value through it with
 * false and then parse the resulting string. Setting null removes the key. Every typed Get also
 * writes its default back when the key is missing or unparsable, so reads can change the
 * dictionary. Sub-objects and lists are returned over the same stored instances, so edits through
 * them land in this dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JsonEncryptor  

{
	/// <summary>
	/// Shared by reference with the caller and with JsonArrayWrapper, which stores this dictionary
	/// directly in its list.
	/// </summary>
	public Dictionary<string, object> encryptedJson;
    
	#region public method

	public JsonEncryptor(Dictionary<string, object> datas)
	{
        this.encryptedJson = datas;
		// Checked after assignment, so a null input makes the constructor throw and no wrapper
		// over null is returned.
		if (this.encryptedJson == null)
			throw new InvalidOperationException("Invalid data has inputed to JsonEncryptor.");
	}

	public void SetSubJsonObject(string key, JsonEncryptor subObject)
	{
        if (subObject == null)
		{
			RemoveKey(key);
			return;
		}
        // Stores the sub-object's dictionary itself, so later edits through that wrapper still
        // change this entry.
        encryptedJson[key] = subObject.encryptedJson;
    }

    public void SetList(string key, List<object> list)
    {
        if (list == null)
        {
            RemoveKey(key);
            return;
        }
        encryptedJson[key] = list;
    }

    public void Set(string key, object value)
	{
		if (value == null)
		{
			RemoveKey(key);
			return;
		}
        encryptedJson[key] = SingletonWithoutMono<JsonHelper>.Instance.EncryptValue(value, true);
	}

	private void RemoveKey(string key)
	{
        if (encryptedJson.ContainsKey(key))
            encryptedJson.Remove(key);
	}

	public int Get(string key, int defaultValue)
	{        
        object value;
		if (encryptedJson.TryGetValue(key, out value))
		{
            string result = SingletonWithoutMono<JsonHelper>.Instance.EncryptValue(value, false);
		    int intResult;
			if (int.TryParse(result, out intResult))
				return intResult;
		}

        // Reached when the key is missing or the decoded text is not an int; for example, "abc"
        // with default 5 stores the encoded 5 and returns 5.
        encryptedJson[key] = SingletonWithoutMono<JsonHelper>.Instance.EncryptValue(defaultValue, true);
		return defaultValue;
	}

	public bool Get(string key, bool defaultValue)
	{
        object value;
        if (encryptedJson.TryGetValue(key, out value))
		{
            string result = SingletonWithoutMono<JsonHelper>.Instance.EncryptValue(value, false);

		    bool boolResult;
		    if (bool.TryParse(result, out boolResult))
		        return boolResult;
		}

        encryptedJson[key] = SingletonWithoutMono<JsonHelper>.Instance.EncryptValue(defaultValue, true);
		return defaultValue;
	}

	public string Get(string key, string defaultValue)
	{
        object value;
        if (encryptedJson.TryGetValue(key, out value))
		{
            // There is no parsing here, so any stored value comes back as its decoded string.
            return SingletonWithoutMono<JsonHelper>.Instance.EncryptValue(value, false);
		}

        encryptedJson[key] = SingletonWithoutMono<JsonHelper>.Instance.EncryptValue(defaultValue, true);
        return defaultValue;
	}

    public long Get(string key, long defaultValue)
    {
        object value;
        if (encryptedJson.TryGetValue(key, out value))
        {
            string result = SingletonWithoutMono<JsonHelper>.Instance.EncryptValue(value, false);

            long longResult;
            if (long.TryParse(result, out longResult))
                return longResult;
        }

        encryptedJson[key] = SingletonWithoutMono<JsonHelper>.Instance.EncryptValue(defaultValue, true);
        return defaultValue;
    }

    public uint Get(string key, uint defaultValue)
    {
        object value;
        if (encryptedJson.TryGetValue(key, out value))
        {
            string result = SingletonWithoutMono<JsonHelper>.Instance.EncryptValue(value, false);
            uint uintResult;
            if (uint.TryParse(result, out uintResult))
                return uintResult;
        }

        encryptedJson[key] = SingletonWithoutMono<JsonHelper>.Instance.EncryptValue(defaultValue, true);
        return defaultValue;
    }

    public List<object> GetList(string key)
    {
        if (!encryptedJson.ContainsKey(key))
            encryptedJson[key] = new List<object>();

        return SingletonWithoutMono<JsonHelper>.Instance.GetJsonDataToList(encryptedJson, key);
    }

	public JsonEncryptor GetSubJsonObject(string key)
	{
        if (!encryptedJson.ContainsKey(key))
            encryptedJson[key] = new Dictionary<string, object>();

        var child = encryptedJson[key] as Dictionary<string, object>;
	    // An existing value that is not a dictionary, such as a number, is replaced by an empty
	    // one, and its old content is lost.
	    if (child == null)
	    {
	        child = new Dictionary<string, object>();
            encryptedJson[key] = child;
	    }
	    return new JsonEncryptor(child);
	}

    public bool ContainsKey(string key)
    {
        return encryptedJson.ContainsKey(key);
    }

	#endregion

    public string DebugDump()
    {
        return String.Empty;
    }
}
