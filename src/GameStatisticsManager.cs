/// <summary>
/// Counts of the current run. The in-game level holds it, so each run starts from zero.
/// </summary>
public class GameStatisticsManager : GenericSingleton<GameStatisticsManager>
{
	uint continueCount;

	/// <summary>
	/// How many times the player revived in this run, paid or by an ad.
	/// </summary>
	public uint GetContinueCount()
	{
		return continueCount;
	}

	public void AddContinueCount()
	{
		++continueCount;
	}
}
