/// <summary>
/// Quest conditions, read from the quest CSV as ints; values index QuestHandlerFactory's cache (0 to 7).
/// </summary>
public enum QuestType
{
	PLAY_GAME_WITH_SPECIFIC_CHARACTER = 1,
	ACTIVATE_COMBO_BUFF_BY_CHARACTER_ABILITY = 2,
	ACHIEVE_MAX_COMBO_COUNT = 3,
	TAKE_ITEMS = 4,
	GET_SPECIFIC_LEAGUE_OR_HIGHER = 5,
	DIE_BY_SPECIFIC_OBSTACLE = 6,
	EARN_COINS_DURING_SINGLE_GAME = 7,
}
