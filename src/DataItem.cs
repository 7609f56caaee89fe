/*
 * Describes an in-game item: a road object under the "Item/" root with a buff, a buff duration and
 * a description, whose type is just its id.
 */
using System;
using UnityEngine;

public class DataItem : DataRoadObject {
    public readonly int buffId;
    public readonly float buffDuration;
    public readonly string description;
	
    public override string subfolder {
        get {
			// Takes the text before the last slash of the raw prefab path, so "Coins/Gold" gives
			// "Coins" and "a/b/c" gives "a/b". No slash, or a slash at position 0, gives
			// "Default".
			int lastIndex = _prefabPath.LastIndexOf('/');
			if(lastIndex <= 0) {
				return "Default";
			}
			return _prefabPath.Substring(0, lastIndex);
		}
    }

    private DataBuff _buff;
    public DataBuff buff {
        get {
			// Buff id 0 means no buff. Any other id is looked up once and cached, and a null
			// result is looked up again on the next read.
			if (buffId == 0) { return null; }

            if (_buff == null)
            {
                _buff = SingletonWithoutMono<CsvDataManager.Buff>.Instance.GetBuff(buffId);
            }
            return _buff;
        }
    }

    public readonly int type;

    public DataItem( int id, string prefabPath, string name, int score, int buffId, float buffDuration, string description )
        : base(id, prefabPath, name, score)
    {
        this.buffId = buffId;
        this.buffDuration = buffDuration;
        this.description = description;
        this.type = id;
    }

    protected override string RootPath()
    {
        return "Item/";
    }
}
