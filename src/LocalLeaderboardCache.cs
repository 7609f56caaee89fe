using UnityEngine;

/// <summary>
/// The league borders the game server last sent with the friends ranking, kept on this device.
/// </summary>
public static class LocalLeaderboardCache
{
	const string SCORE_BORDER = "ScoreBorder_";

	/// <summary>
	/// 0 when the server has not sent one.
	/// </summary>
	public static uint GetScoreBorder(DataRankingFriend.LEAGUE_TYPE type)
	{
		return (uint)PlayerPrefs.GetInt(SCORE_BORDER + type, 0);
	}

	/// <summary>
	/// Borders indexed by league (GOLD, SILVER, BRONZE).
	/// </summary>
	public static void SetScoreBorders(uint[] borders)
	{
		for (int i = 0; i < borders.Length; i++)
		{
			PlayerPrefs.SetInt(SCORE_BORDER + (DataRankingFriend.LEAGUE_TYPE)i, (int)borders[i]);
		}
		PlayerPrefs.Save();
	}
}
