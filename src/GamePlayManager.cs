using UnityEngine;

/// <summary>
/// The run's state: a crash pauses the run and offers the revive popup, which either continues the
/// run or ends it.
/// </summary>
public class GamePlayManager : GenericSingleton<GamePlayManager>
{
	const string LOBBY_LEVEL = "Lobby";

	public float gameoverCountdown = 5f;

	bool paused;
	CustomCollider crashedInto;

	public bool IsPaused()
	{
		return paused;
	}

	public void GameOver(CustomCollider obstacle)
	{
		paused = true;
		crashedInto = obstacle;
		string[] deathSounds = SoundManager.defaultSounds.deathSound;
		GenericSingleton<SoundManager>.Instance.PlaySoundEffect(deathSounds[Random.Range(0, deathSounds.Length)], true);
		InGameUIManager.RevivePopup.Open();
	}

	public void ReviveAndContinueRun()
	{
		// The obstacle that ended the run is cleared, or the run would end on it again at once.
		GenericSingleton<CollisionManager>.Instance.RemoveCollider(crashedInto);
		InGameUIManager.RevivePopup.Close();
		paused = false;
	}

	public void DoesNotRevive()
	{
		InGameUIManager.RevivePopup.Close();
		Application.LoadLevel(LOBBY_LEVEL);
	}
}
