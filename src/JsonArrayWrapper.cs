/*
 * Presents a list of raw JSON-style dictionaries as a typed collection of T. Each read wraps the
 * entry in a JsonEncryptor and hands it to the subclass's ConvertItem, and each write stores the
 * item's underlying dictionary, so both views share the same objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public abstract class JsonArrayWrapper<T> : System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<T>
                                            where T : JsonObjectWrapper 
{
    /// <summary>
    /// Holds raw dictionaries, not T instances; the list given to the second constructor is kept by
    /// reference, not copied.
    /// </summary>
    internal List<object> list;
    protected abstract T ConvertItem(JsonEncryptor item);

    public JsonArrayWrapper()
    {
        this.list = new List<object>();
    }

    public JsonArrayWrapper(List<object> list)
    {
        this.list = list;
    }

    // System.Collections.IEnumerable members (Required)
    System.Collections.IEnumerator
        System.Collections.IEnumerable.GetEnumerator()
    {
        for (var i = 0; i < this.list.Count; ++i)
            yield return this.list[i];
    }

    public int Count
    {
        get
        { return this.list.Count; }
    }

    T ConvertItem(object item)
    {
        // A non-dictionary entry becomes null here, which makes the JsonEncryptor constructor
        // throw InvalidOperationException.
        var datas = (item as Dictionary<string, object>);
        return ConvertItem(new JsonEncryptor(datas));
    }

    public System.Collections.Generic.IEnumerator<T>
        GetEnumerator()
    {
        for (var i = 0; i < this.list.Count; ++i)
            yield return this.ConvertItem(this.list[i]);
    }

    #region IList: insert, remove etc...

    public T this[int i]
    {
        get { return this.Get(i); }
        set { this.Set(i, value); }
    }

    public T Get(int index)
    {
        // Out-of-range indexes such as -1 or Count return null instead of throwing; Set likewise
        // ignores them.
        if (index < 0 || index >= list.Count)
        {
            return null;
        }
        return ConvertItem(list[index]);
    }

    public void Set(int index, T item)
    {
        if (index < 0 || index >= list.Count)
        {
            return;
        }
        list[index] = item.datas.encryptedJson;
    }

    public void Add(T item)
    {
        list.Add(item.datas.encryptedJson);
    }

    public void Remove(T item)
    {
        // Dictionary does not override Equals, so only the entry that is this very dictionary
        // instance is removed.
        list.Remove(item.datas.encryptedJson);
    }

    public void Clear()
    {
        list.Clear();
    }

    #endregion

    #region find
    public int FindIndex(Predicate<T> match)
    {
        return list.FindIndex(item => match(ConvertItem(item)));
    }

    public T Find(Predicate<T> match)
    {
        var result = list.Find(item => match(ConvertItem(item)));
        return result == null ? null : ConvertItem(result);
    }
    #endregion
}
