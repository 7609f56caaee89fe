/*
 * Describes a playable character: prices, unlock quests, start theme and per-level enchant data
 * parsed from its table row. Its status comes in two layers. defaultStatus uses only the row,
 * while lockedStatus adds user data from UserDataManager, namely a purchase record with remaining
 * time, plus a rule for one special id. Enchant accessors index enChantData with a level bounded
 * by GetEnchantMaxLevel.
 */
using UnityEngine;

public class DataCharacter {
	/// <summary>
	/// 캐릭터 상태 값 입니다.
	/// </summary> 
	public enum Status {
		LOCKED = -1, 	// 잠긴
		UNLOCKED = 0,	// 해금된
		OWNED = 1		// 획득한
	}

	public readonly int id;
	public readonly string name;
	public readonly string description;
    public readonly GuardedInteger leasePrice;
    public readonly GuardedInteger purchasePrice;
    private readonly GuardedInteger enChantMaxLevel;
	private readonly DataCharacterEnchant[] enChantData;
	/// <summary>
	/// Quest ids come from the slash-separated unlockQuests text; a non-empty list makes the
	/// character start locked.
	/// </summary>
	public readonly int[] questIds;
    public readonly GuardedInteger startTheme;

    public DataCharacter(int id, string name, string description, int leasePrice, int purchasePrice, string unlockQuests,
        string startTheme, int enChantMaxLevel, DataCharacterEnchant[] enChantData) {
		this.id = id;
		this.name = name;
		this.description = description;
        this.leasePrice = leasePrice;
        this.purchasePrice = purchasePrice;
		this.enChantMaxLevel = enChantMaxLevel;
		this.enChantData = enChantData;
		this.questIds = CsvDataManager.CsvUtil.ParseIds(unlockQuests);
        // Non-numeric or empty text gives -1.
        this.startTheme = ParseToInt(startTheme, -1);
	}

    #region resource related properties
    private static int ParseToInt(string asString, int defaultValue)
    {
        int output;
        if (int.TryParse(asString, out output) == false)
        {
            return defaultValue;
        }
        else
        {
            return output;
        }
    }
    #endregion

    #region enchant related property and methods
    /// <summary>
    /// 캐릭터의 마법 레벨입니다.
    /// </summary>
    public int enChantLevel {
        // Mathf.Min with 0 makes the level 0 whenever enChantMaxLevel is 1 or more:
        // enChantMaxLevel 5 gives Min(4, 0) = 0. When enChantMaxLevel is 0 the result is -1.
        get {
            // 0을 기본값으로 사용합니다.
            return Mathf.Min(GetEnchantMaxLevel(), 0);
        }
    }
    #endregion

    #region about default status
    /// <summary>
    /// The checks run in order. Any unlock quest makes the character LOCKED even when it is free;
    /// otherwise a zero purchase price makes it OWNED; otherwise it is UNLOCKED.
    /// </summary>
    public Status defaultStatus {
        get {
            if (0 < questIds.Length) {
                return Status.LOCKED;
            }
            
            if (purchasePrice == 0) {
                return Status.OWNED;
            }

            return Status.UNLOCKED;
        }
    }
	#endregion

    #region about play status
    /// <summary>
    /// A row-based OWNED always wins. Otherwise id 2000400 depends only on whether the user's
    /// current Facebook service is authenticated, and every other id follows the purchase record.
    /// </summary>
    public Status lockedStatus {
        get {
            var defaultValue = defaultStatus;
            if (defaultStatus == Status.OWNED)
            {
                return Status.OWNED;
            }

            #region validation for special case
            if (id == 2000400)
            {
                if (SingletonWithoutMono<UserDataManager>.Instance.currentFacebookService.IsAuthenticated())
                {
                    return Status.OWNED;
                }
                else
                {
                    return Status.LOCKED;
                }
            }
            #endregion
				
            double remainDuration;
            var haveCharacterPurchaseRecord = SingletonWithoutMono<UserDataManager>.Instance.GetCharacterPurchasedTime(id, out remainDuration);
            // With no record the row-based status is kept, which at this point is LOCKED or
            // UNLOCKED.
            if (haveCharacterPurchaseRecord == false)
            {
                return defaultValue;
            }

            // A record with remaining time above zero is OWNED. One whose time has run out, at
            // zero or below, falls back to UNLOCKED rather than LOCKED.
            if (remainDuration <= 0)
            {
                return Status.UNLOCKED;
            }
            else
            {
                return Status.OWNED;
            }
        }
    }

    /// <summary>
    /// 구매된 캐릭터인지 알려줍니다.
    /// </summary>
    public bool purchased {
        get {
            return lockedStatus == Status.OWNED;
        }
    }
	#endregion
	
	#region enchant methods
	public bool IsEnchantAble() {
		// Because enChantLevel is fixed at 0 when enChantMaxLevel is 1 or more, this is true only
		// while enChantMaxLevel is 2 or more.
		return (enChantLevel < GetEnchantMaxLevel());
	}
	
	public int GetEnchantMaxLevel() {
		// enChantMaxLevel counts levels, so 5 levels give a top index of 4 into enChantData.
		return (enChantMaxLevel - 1);
	}

    public DataCharacterEnchant GetLevelData()
    {
        return enChantData[enChantLevel];
    }

    public DataCharacterEnchant GetNextLevelData() {
		// Clamps at the top: when the next level would pass the top index, the top level's data is
		// returned again.
		if (enChantLevel + 1 > GetEnchantMaxLevel()) {
            return enChantData[GetEnchantMaxLevel()];
		}
		return enChantData[enChantLevel + 1];
	}
	#endregion

    #region locallization
    public string localizedName
    {
        get
        {
            // The localization key is "CHARACTER_NAME_" followed by the raw name.
            return Localization.Get("CHARACTER_NAME_" + name);
        }
    }
    #endregion
}
