/// <summary>
/// What a quest screen reads from a quest: the definition (DataQuest) or the player's progress
/// (BaseQuest).
/// </summary>
public interface QuestLookupInterface
{
	int id { get; }
	int quota { get; }
	int currentAmount { get; }
	bool isAchieved { get; }
	float progressRatio { get; }
}
