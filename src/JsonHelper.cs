/*
 * Keeps JSON trees (nested Dictionary<string, object> and List<object> values, as Json.Deserialize
 * yields) with each leaf stored as an AES-encrypted string, and reads and writes them through
 * typed getters and setters. Every read decrypts with EncryptValue(..., false) and converts the
 * text, and every write turns the value into text and encrypts it. The getters and setters first
 * call IfKeyNotContainInsertKey, so a missing key is added to the tree as an encrypted 0 or an
 * empty list, which means reads can change the data. EncryptAllValues and CloneDictinary walk
 * whole trees, and the list helpers find items by their encrypted "T" field.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;

using MiniJSON;
using UnityEngine;


internal class JsonHelper : SingletonWithoutMono<JsonHelper>
{
    /// <summary>
    /// Key for every encrypt and decrypt; it is filled with random bytes per instance and kept only
    /// in memory, so text encrypted by one instance does not decrypt with another instance's key.
    /// </summary>
    private byte[] encryptKey;

    /// <summary>
    /// Length in bytes of the random key made in the constructor.
    /// </summary>
    private static int ENCRPYT_KEY_LENGHT = 16;
    
    public JsonHelper()
    {
        this.encryptKey = new byte[ENCRPYT_KEY_LENGHT];
        new RNGCryptoServiceProvider().GetBytes(this.encryptKey);
    }

    /// <summary>
    /// Builds a deep copy, recursing into nested dictionaries and lists so that edits to the copy's
    /// containers do not reach the original; any other value is cast to string and copied through
    /// Clone.
    /// </summary>
    public Dictionary<string, object> CloneDictinary(
        Dictionary<string, object> original)
    {
        // Keeping the original comparer makes key lookups on the copy behave the same, for example
        // with a case-insensitive comparer.
        var ret = new Dictionary<string, object>(original.Count,
                                     original.Comparer);

        foreach (KeyValuePair<string, object> entry in original)
        {
            Type propertyType = entry.Value.GetType();
                       
            if(propertyType == typeof(Dictionary<string, object>))
            {
                var data = entry.Value as Dictionary<string, object>;
                var clone = CloneDictinary(data);
                ret.Add(entry.Key, clone);
            }
            else if(propertyType == typeof(List<object>))
            {
                var data = entry.Value as List<object>;

                var clone = new List<object>();
                for (var i = 0; i < data.Count; ++i)
                {
                    // Nested dictionaries and lists are cloned; other items are shared with the
                    // original.
                    if(data[i].GetType() == typeof(Dictionary<string, object>)) 
                    {
                        var dict = data[i] as Dictionary<string, object>;
                        
                        var clonedDict = CloneDictinary(dict);
                        clone.Add(clonedDict);
                    }
                    else if(data[i].GetType() == typeof(List<object>))
                    {
                        // A nested list goes through the same walk, under its key.
                        clone.Add(CloneDictinary(new Dictionary<string, object> { { entry.Key, data[i] } })[entry.Key]);
                    }
                    else
                    {
                        clone.Add(data[i]);
                    }
                }
                ret.Add(entry.Key, clone);
            }
            else
            {
                var data = entry.Value as string;
                ret.Add(entry.Key, data.Clone());
            }
        }

        return ret;
    }

    /// <summary>
    /// Encrypts (encode true) or decrypts (encode false) every leaf in place, recursing through
    /// nested dictionaries and lists; each leaf becomes the string EncryptValue returns, so {"a":
    /// 5, "b": {"c": true}} becomes {"a": enc("5"), "b": {"c": enc("True")}}.
    /// </summary>
    public void EncryptAllValues(Dictionary<string, object> jsonData, bool encode = true)
    {
        // The keys are copied first because the loop removes and reassigns entries, and changing a
        // dictionary while enumerating its Keys throws.
        var keyCollector = new List<string>(jsonData.Keys);
        foreach (var key in keyCollector)
        {
            var elem = jsonData[key];
            if(elem == null)
            {
                // Null values are dropped from dictionaries, unlike null list items, which stay.
                jsonData.Remove(key);
                continue;
            }

            
            Type propertyType = elem.GetType();
            if(propertyType == typeof(Dictionary<string, object>))
            {
                var data = jsonData[key] as Dictionary<string, object>;
                this.EncryptAllValues(data, encode);
            }
            else if(propertyType == typeof(List<object>))
            {
                var data = jsonData[key] as List<object>;
                for(int i = 0; i < data.Count; ++i)
                {
                    // Null items are kept as they are.
                    if(data[i] == null)
                    {
                        continue;
                    }
                    if(data[i].GetType() == typeof(Dictionary<string, object>))
                    {
                        var dict = data[i] as Dictionary<string, object>;
                        this.EncryptAllValues(dict, encode);
                    } 
                    else if(data[i].GetType() == typeof(List<object>))
                    {
                        // A nested list goes through the same pass, under its key.
                        this.EncryptAllValues(new Dictionary<string, object> { { key, data[i] } }, encode);
                    }
                    else
                    {
                        // Written back at the same index; the list object is the one held by the
                        // parent, so the parent sees the change.
                        data[i] = this.EncryptValue(data[i], encode);
                    }
                }
            }
            else
            {
                jsonData[key] = this.EncryptValue(jsonData[key], encode);
            }
        }
    }    

    /// <summary>
    /// Encoding turns the value into text with Convert.ToString, which gives an empty string for
    /// null; decoding calls ToString. A CryptographicException is swallowed and an empty string is
    /// returned, so a value that fails to decrypt reads as empty text.
    /// </summary>
    public string EncryptValue(object value, bool encode = true)
    {
        string ret = string.Empty;
        
        try
        {
            if (encode)
            {
                ret = AES256Cipher.AES_encrypt(Convert.ToString(value), this.encryptKey);
            }
            else
            {
                ret = AES256Cipher.AES_decrypt(value.ToString(), this.encryptKey);
            }
        }
        catch (CryptographicException)
        {
        }
        return ret;
    }

    /// <summary>
    /// Each entry is written as indent plus "key : value"; with isPrintInner, nested dictionaries
    /// print five spaces deeper and lists sit between [ and ] lines with each item prefixed by its
    /// index. Each dictionary's dump ends with a line of indent plus a comma, so {"a": 1} gives "a
    /// : 1\n,\n".
    /// </summary>
    public string printInnerDictionaryData(Dictionary<string, object> dic, bool isPrintInner = false, string indent = "")
    {
        StringBuilder builder = new StringBuilder();
        
        foreach (KeyValuePair<string, object> kvp in dic)
        {
            string key = kvp.Key;
            object value = kvp.Value;

            builder.AppendFormat("{2}{0} : {1}\n", key, value, indent);

            if(isPrintInner && value != null)
            {
                var valueType = value.GetType();
                if(valueType == typeof(Dictionary<string, object>))
                {
                    var data = value as Dictionary<string, object>;
                    var innerPrint = printInnerDictionaryData(data, true, indent + "     ");
                    builder.Append(innerPrint);
                }
                else if(valueType == typeof(List<object>))
                {
                    builder.AppendFormat("{0}[\n", indent);

                    var data = value as List<object>;
                    for(int i = 0; i < data.Count; ++i)
                    {
                        var type = data[i].GetType();
                        if(type == typeof(Dictionary<string, object>))
                        {
                            var dict = data[i] as Dictionary<string, object>;
                            var innerPrint = printInnerDictionaryData(dict, true, indent + "     ");

                            builder.AppendFormat("{0}[{1}]\n", indent, i);
                            builder.Append(innerPrint);
                        }
                        else
                        {
                            builder.AppendFormat("{2}[{0}] : {1}\n", i, data[i], indent);
                        }
                    }

                    builder.AppendFormat("{0}]\n", indent);
                }
            }
        }

        builder.AppendFormat("{0},\n", indent);

        return builder.ToString();
    }
    //복호화되려면 키가 있어야 한다. 셋팅시점에 없으면 넣는다 

    public bool GetEncryptDataToBool(Dictionary<string, object> jsonData, string name)
    {
        // A missing key is first stored as an encrypted 0, so a missing int reads as 0 and a
        // missing bool as false.
        IfKeyNotContainInsertKey(jsonData, name);

        string decResult = EncryptValue(jsonData[name], false);
        // A stored 0 decrypts to "0", which Convert.ToBoolean cannot parse, so that case returns
        // false here before parsing; text such as "True" or "False" is parsed normally.
        return decResult != "0" && Convert.ToBoolean(decResult);
    }


    public int GetEncryptDataToInt(Dictionary<string, object> jsonData, string name)
    {
        IfKeyNotContainInsertKey(jsonData, name);

        string decResult = EncryptValue(jsonData[name], false);
        // Example: after SetEncryptData(d, "gold", 150) the value is enc("150"), which decrypts to
        // "150" and returns 150.
        return Convert.ToInt32(decResult);
    }


    public long GetEncryptDataToLong(Dictionary<string, object> jsonData, string name)
    {
        IfKeyNotContainInsertKey(jsonData, name);

        string decResult = EncryptValue(jsonData[name], false);
        return Convert.ToInt64(decResult);
    }

    public double GetEncryptDataToDouble(Dictionary<string, object> jsonData, string name)
    {
        IfKeyNotContainInsertKey(jsonData, name);

        string decResult = EncryptValue(jsonData[name], false);
        return Convert.ToDouble(decResult);
    }

    public uint GetEncryptDataToUint(Dictionary<string, object> jsonData, string name)
    {
        IfKeyNotContainInsertKey(jsonData, name);

        string decResult = EncryptValue(jsonData[name], false);
        return Convert.ToUInt32(decResult);
    }

    public string GetEncryptDataToString(Dictionary<string, object> jsonData, string name)
    {
        IfKeyNotContainInsertKey(jsonData, name);

        return EncryptValue(jsonData[name], false);
    }


    //1뎁스 3버전. 
    public Dictionary<string, object> GetJsonData(Dictionary<string, object> jsonData, string rootName)         //현재 json 파일에서 시작해서, 멤버명에 해당하는 데이터를 가져옴 //wrap 관련 멤버인 경우, 해당 데이터를 가져오기 전에 결과를 늘 수 있음(하위가 암호화 되어 있으니)
    {
        // Unlike the list getter this inserts nothing: a missing root makes the indexer throw
        // KeyNotFoundException, and a value that is not a dictionary gives null.
        return jsonData[rootName] as Dictionary<string, object>;
    }

    public List<object> GetJsonDataToList(Dictionary<string, object> jsonData, string rootName)
    {
        // A missing key gets an empty list that is stored in the tree, so items added to the
        // returned list stay in jsonData.
        IfKeyNotContainInsertKey(jsonData, rootName, true);

        return jsonData[rootName] as List<object>;
    }

    //2뎁스. 
    public Dictionary<string, object> GetJsonData(Dictionary<string, object> jsonData, string rootName, string nodeName)         //현재 json 파일에서 시작해서, 멤버명에 해당하는 데이터를 가져옴 //wrap 관련 멤버인 경우, 해당 데이터를 가져오기 전에 결과를 늘 수 있음(하위가 암호화 되어 있으니)
    {
        Dictionary<string, object> rootElem = jsonData[rootName] as Dictionary<string, object>;

        return rootElem[nodeName] as Dictionary<string, object>;
    }

    //하위 키값들은 암호화 되어 있으니. 
    public int GetEncryptDataToInt(Dictionary<string, object> jsonData, string rootName, string nodeName)
    {
        // The root entry must already exist; only the node level is filled in when missing.
        var rootElem = jsonData[rootName] as Dictionary<string, object>;

        return GetEncryptDataToInt(rootElem, nodeName);
    }

    //하위 키값들은 암호화 되어 있으니. 
    public bool GetEncryptDataToBool(Dictionary<string, object> jsonData, string rootName, string nodeName)
    {
        var rootElem = jsonData[rootName] as Dictionary<string, object>;

        return GetEncryptDataToBool(rootElem, nodeName);
    }

    //하위 키값들은 암호화 되어 있으니. 
    public long GetEncryptDataToLong(Dictionary<string, object> jsonData, string rootName, string nodeName)
    {
        var rootElem = jsonData[rootName] as Dictionary<string, object>;

        return GetEncryptDataToLong(rootElem, nodeName);
    }

    public List<object> GetJsonDataToList(Dictionary<string, object> jsonData, string rootName, string nodeName)         //현재 json 파일에서 시작해서, 멤버명에 해당하는 데이터를 가져옴 //wrap 관련 멤버인 경우, 해당 데이터를 가져오기 전에 결과를 늘 수 있음(하위가 암호화 되어 있으니)
    {
        var rootElem = jsonData[rootName] as Dictionary<string, object>;

        IfKeyNotContainInsertKey(rootElem, nodeName, true);

        return rootElem[nodeName] as List<object>;
    }

    /// <summary>
    /// Reports whether any item's decrypted "T" equals type; an item without "T" gets an encrypted
    /// 0 added by the lookup, so it matches type 0.
    /// </summary>
    public bool IsContainInList(List<object> jsonDataArray, int type )
    {
        if(jsonDataArray == null)
            return false;

        for (int i = 0; i < jsonDataArray.Count; ++i)
        {
            Dictionary<string, object> rootElem = jsonDataArray[i] as Dictionary<string, object>;

            int myType = GetEncryptDataToInt(rootElem, "T");

            if(myType == type)
                return true;
        }

        return false;
    }

    public List<object> InsertJsonDataToList(List<object> jsonDataArray, string addedDataString)
    {
         // A parse result that is not a JSON object is added as null; the same list is returned,
         // already changed.
         Dictionary<string, object> jsonElem = Json.Deserialize(addedDataString) as Dictionary<string, object>;

         jsonDataArray.Add(jsonElem);

         return jsonDataArray;
    }

    /// <summary>
    /// Removes in place every item whose decrypted "T" equals type, then returns that same list.
    /// </summary>
    public List<object> RemoveJsonDataToList(List<object> jsonDataArray, int type)
    {
        for (int i = 0; i< jsonDataArray.Count; ++i )
        {
            Dictionary<string, object> rootElem = jsonDataArray[i] as Dictionary<string, object>;

            int myType = GetEncryptDataToInt(rootElem, "T");

            if (type == myType)
            {
                // Stepping the index back makes the loop's ++i land on the item that moved into
                // this slot; without it, the second of two matching neighbors would be skipped.
                jsonDataArray.Remove(jsonDataArray[i--]);
            }
        }

        
        return jsonDataArray;

    }

    /// <summary>
    /// Returns a new empty list and leaves the passed list's items as they were, so callers must
    /// store the result.
    /// </summary>
    public List<object> RemoveAllJsonDataToList(List<object> jsonDataArray)
    {
        jsonDataArray = null;

        return new List<object>();
    }

    /// <summary>
    /// Example: value true is stored as enc("True"), and GetEncryptDataToBool later returns true.
    /// </summary>
    public void SetEncryptData(Dictionary<string, object> jsonData, string name, object value)
    {
        string encResult = EncryptValue(value, true);

        IfKeyNotContainInsertKey(jsonData, name, false);

        jsonData[name] = encResult;
    }


    //하위 키값들은 암호화 되어 있으니. 
    public void SetEncryptData(Dictionary<string, object> jsonData, string rootName, string nodeName, object value)
    {
        string encResult = EncryptValue(value, true);

        // The root entry must already exist; only nodeName is added when absent.
        Dictionary<string, object> jsonRootElem = jsonData[rootName] as Dictionary<string, object>;

        IfKeyNotContainInsertKey(jsonRootElem, nodeName, false);


        //해당 안의 내용을 바로 바꿔버린다. 
        jsonRootElem[nodeName] = encResult;

    }

    /// <summary>
    /// Adds name only when absent: an encrypted 0 for scalar fields, which reads back as 0, false
    /// or "0", or an empty list when isList is set; existing values of any type are left alone.
    /// </summary>
    public void IfKeyNotContainInsertKey(Dictionary<string, object> jsonData, string name, bool isList = false)
    {
        if (jsonData.ContainsKey(name) == false)
        {
            object value;
            if (isList == false)
            {
                value = EncryptValue(0, true);
            }
            else
            {
                value = new List<object>();
            }
            jsonData.Add(name, value);
        }
    }

}
