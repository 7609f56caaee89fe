/// <summary>
/// Table of a CSV id: id / 100000 (see CategoryManager), e.g. items 11xxxxx, characters 20xxxxx,
/// currencies 50xxxxx. FreeCharacter.ITEM_ID and FreeTheme.ITEM_ID are these values too.
/// </summary>
public enum CSVType
{
	INGAME_ITEM = 11,
	OBSTACLE = 12,
	CHARACTER = 20,
	THEME = 40,
	CURRENCY = 50,
}
