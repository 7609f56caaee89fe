/// <summary>
/// Grants one character named by targetId; isAvailable is false when the character table has no
/// such character or it is already OWNED.
/// </summary>
public class FreeCharacter : UserItemWithTargetId {
	public const int ITEM_ID = 20;

	public FreeCharacter(JsonEncryptor datas) : base(datas) {
	}

	public FreeCharacter(int characterId) : base(FreeCharacter.ITEM_ID, characterId, 1) {
	}

	public override bool isAvailable {
		get {
			DataCharacter character = SingletonWithoutMono<CsvDataManager.Character>.Instance.GetCharacter(this.targetId);
			if (character == null) {
				return false;
			}
			return character.lockedStatus != DataCharacter.Status.OWNED;
		}
	}
}
