/// <summary>
/// Grants one theme named by targetId; isAvailable is false if theme status is null or the theme is
/// already owned.
/// </summary>
public class FreeTheme : UserItemWithTargetId {
	public const int ITEM_ID = 40;

	public FreeTheme(JsonEncryptor datas) : base(datas) {
	}

	public FreeTheme(int themeId) : base(FreeTheme.ITEM_ID, themeId, 1) {
	}

	public override bool isAvailable {
		get {
			ThemeStatus status = SingletonWithoutMono<UserDataManager>.Instance.GetThemeStatus();
			if (status == null) {
				return false;
			}
			return !status.IsOwned(this.targetId);
		}
	}
}
