/// <summary>
/// Stands in for the next unlock quest while every item of its CSV type is already unlocked. It is
/// achieved once a content update brings a locked item of that type.
/// </summary>
public class WaitContentUpdateForQuest : BaseQuest
{
	const string CSV_TYPE = "csvType";

	public WaitContentUpdateForQuest(JsonEncryptor datas) : base(datas)
	{ }

	public WaitContentUpdateForQuest(CSVType type) : base(0)
	{
		datas.Set(CSV_TYPE, (int) type);
	}

	CSVType csvType
	{
		get { return (CSVType) datas.Get(CSV_TYPE, 0); }
	}

	protected override void RegisterInternal()
	{ }

	protected override void UnregisterInternal()
	{ }

	public override int quota
	{
		get { return 1; }
	}

	public override int currentAmount
	{
		get { return HasLockedItem(csvType) ? 1 : 0; }
	}

	static bool HasLockedItem(CSVType type)
	{
		switch (type)
		{
		case CSVType.CHARACTER:
			foreach (DataCharacter item in SingletonWithoutMono<CsvDataManager.Character>.Instance.GetCharacterList())
			{
				// As CharacterUnlockQuest: the Facebook character is never an unlock target.
				if (item.id != CsvDataManager.Character.FACEBOOK_CHARACTER && item.lockedStatus == DataCharacter.Status.LOCKED)
				{
					return true;
				}
			}
			return false;
		case CSVType.THEME:
			return ThemeUnlockQuest.GetNextLockedTheme() != null;
		}
		return false;
	}
}
