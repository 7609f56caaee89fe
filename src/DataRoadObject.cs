/// <summary>
/// Base for objects placed on the road, holding id, name, raw prefab path and score. prefabPath
/// prepends the root that each subclass returns from RootPath, and subfolder is null unless a
/// subclass overrides it.
/// </summary>
public abstract class DataRoadObject {
	public readonly int id;
    public readonly string name;
    public readonly string _prefabPath;
    public readonly GuardedInteger score;
    
    protected abstract string RootPath();

    public DataRoadObject(int id, string prefabName, string name, int score)
    {
        this.id = id;
        this._prefabPath = prefabName;
        this.name = name;
		this.score = score;
	}

    public string prefabPath
    {
        get
        {
            return RootPath() + _prefabPath;
        }
    }

    public virtual string subfolder {
        get {
            return null;
        }
    }
}
