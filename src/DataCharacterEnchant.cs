/// <summary>
/// Holds one enchant level of a character: its price, the buff it grants, and a mesh name with an
/// offset. The mesh name is appended to "Characters/Players/" for the in-game prefab and to
/// "Characters/Lobby/" for the lobby one. The buff property looks up the DataBuff in the Buff table
/// on first use and caches it, trying again on later reads while the lookup gives null.
/// localizedBuffDescription forms the key "BUFF_DESCRIPTION_" plus buffName, and gives an empty
/// string when buffName is empty.
/// </summary>
public class DataCharacterEnchant {
    public readonly GuardedInteger enChantPrice;
    public readonly GuardedInteger buffId;
	public readonly string buffName;
	private readonly string _mesh;
	public readonly int offset;
    private DataBuff _buff;

	public DataCharacterEnchant( int goldPrice, int specialAbilityId, string specialAbilityName, string mesh, int offset ) {
		this.enChantPrice = goldPrice;
		this.buffId = specialAbilityId;
		this.buffName = specialAbilityName;
	
		this._mesh = mesh;
		this.offset = offset;
	}

    private static readonly string CHARACTER_ROOT_PATH = "Characters/Players/";
    private static readonly string CHARACTER_LOBBY_PATH = "Characters/Lobby/";
    public string prefabPath {
		get {
            return CHARACTER_ROOT_PATH + _mesh;
		}
	}

    public string lobbyPrefab
    {
        get
        {
            return CHARACTER_LOBBY_PATH + _mesh;
        }
    }

    public DataBuff buff {
        get {
            if (_buff == null) {
                _buff = SingletonWithoutMono<CsvDataManager.Buff>.Instance.GetBuff(buffId);
            }
            return _buff;
        }
    }

    #region locallization
	private static readonly string DESCRIPTION_FORMAT = "BUFF_DESCRIPTION_";
    public string localizedBuffDescription
    {
        get
        {
            if (string.IsNullOrEmpty(buffName))
            {
                return string.Empty;
            }
            return Localization.Get(DESCRIPTION_FORMAT + buffName);
        }
    }
	#endregion

}
