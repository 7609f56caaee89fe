/*
 * Describes a purchasable package: header data plus a content list that the package loader fills
 * one item at a time through AddContent. ParseItem turns each item id into a user item, first by
 * special price type and then by the id's CSV category. cannotPurchase checks the contents, while
 * the thumbnail and the display name are worked out again on each read.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataPackage {
	private const string IMAGE_PATH = "ExtraGUI/SpecialDeal/";
	
	public readonly int id;
	public readonly string koreanName;
	public readonly string englishName;
	public readonly string description;
    private readonly string image;
	public readonly GuardedInteger price;

    public readonly UserItemList contents;

    public DataPackage(int id, string koreanName, string englishName, string description, string image, int price) {
		this.id = id;
		this.koreanName = koreanName;
		this.englishName = englishName;
        this.description = description;
		this.image = image;
		this.price = price;
        contents = new UserItemList(new List<object>());
	}

    public bool cannotPurchase {
        get {
            // An empty package counts as not purchasable, and so does one with any content whose
            // isAvailable is false.
            if (contents == null || contents.Count == 0) {
                return true;
            }

            foreach (UserItem content in contents) {
                if (!content.isAvailable) {
                    return true;
                }
            }

            return false;
        }
    }

    public Texture thumbImage {
        get {
            if (string.IsNullOrEmpty(image)) {
                return null;
            }

            // The texture is loaded from the asset bundle on every read, with no caching in this
            // class.
            return GenericSingleton<AssetBundleManager>.Instance.GetAssetBundleData<Texture2D>(IMAGE_PATH + image, false, ".png");
        }
    }

    public string localizedName {
        get {
            var language = LanguageSelector.current;
            // Korean shows koreanName; every other language gets englishName.
            switch (language) {
                case SystemLanguage.Korean: return koreanName;
                default: return englishName;
            }
        }
    }

    public void AddContent(int id, int amount, params string[] param) {
        var item = ParseItem(id, amount, param);
        contents.Add(item);
    }
    
    private UserItem ParseItem(int id, int amount, params string[] param)
    {
        // Price types are checked before categories, and free and paid coin ids both yield
        // FreeCoins with the amount.
        switch ((PRICE_TYPE) id)
        {
            case PRICE_TYPE.FREE_COIN:
            case PRICE_TYPE.PAID_COIN:
                return new FreeCoins(amount);
            case PRICE_TYPE.CHARACTER_COUPON:
                int characterId = 0;

                // The character id comes from the first parameter; a missing or non-numeric
                // parameter gives 0.
                if (param == null || param.Length < 1) {
                    characterId = 0;
                } else if (int.TryParse(param[0], out characterId) == false) {
                    characterId = 0;
                }

                return new CharacterCoupon(characterId, amount);
        }

        // Other ids go by category and ignore the amount and parameters. A category other than
        // character or theme returns null.
        CSVType csvType = CategoryManager.GetCSVType(id);
        switch (csvType)
        {
            case CSVType.CHARACTER:
                return new FreeCharacter(id);
            case CSVType.THEME:
                return new FreeTheme(id);
        }
        return null;
    }
}
