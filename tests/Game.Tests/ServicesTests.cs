/*
 * Tests the service wrappers around the engine: the ad manager's ad types and results, analytics
 * reaching a tracker object, the sound manager's pooled sources and mute groups, the log
 * reporter's save file, and build configuration. Each test begins with EngineHost.Reset. Several
 * tests then look up objects by name or type in the scene that the reset leaves.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ServicesTests
{
	[Fact]
	public void AdsReportTheirResultsAndAFailedLoadLeavesTheInterstitialUnready()
	{
		EngineHost.Reset();
		// This flag is set before the manager is built, so that manager's interstitial load fails:
		// RESULT is not ready while REVIVE is.
		InterstitialAd.failNextLoad = true;
		var ads = new AdvertisementManager();
		Assert.True(ads.IsReady(AdType.REVIVE));
		Assert.False(ads.IsReady(AdType.RESULT));

		var results = new List<AdResult>();
		bool blockedWhileShowing = false;
		// The callback records whether the input blocker exists at the moment a result is
		// reported, which shows that the blocker covers the ad while it shows.
		System.Action<AdResult> report = r => { results.Add(r); blockedWhileShowing = GameObject.Find(NGUIHelper.INPUT_BLOCKER_NAME) != null; };
		ads.Show(AdType.REVIVE, report);
		Assert.True(blockedWhileShowing);
		// This makes the LOBBY ad report SKIPPED; the REVIVE ad before it reported FINISHED.
		Advertisement.nextResult = ShowResult.Skipped;
		ads.Show(AdType.LOBBY, report);

		// A second manager loads again, and this time the load succeeds, so RESULT becomes ready.
		ads = new AdvertisementManager();
		Assert.True(ads.IsReady(AdType.RESULT));
		ads.Show(AdType.RESULT, report);

		// Results arrive in show order: REVIVE, LOBBY, RESULT.
		Assert.Equal(new[] { AdResult.FINISHED, AdResult.SKIPPED, AdResult.FINISHED }, results);
		// A closed interstitial requests the next one at once, and the blocker is gone.
		Assert.True(ads.IsReady(AdType.RESULT));
		Assert.Null(GameObject.Find(NGUIHelper.INPUT_BLOCKER_NAME));
	}

	[Fact]
	public void AnalyticsEventReachesTheTrackerLoadedFromResources()
	{
		EngineHost.Reset();
		// The four arguments reach the tracker joined by commas, as the assertion below shows.
		new AnalyticsManager().SendEvent("Reach", "LobbyPopup", "Achievement", 1);

		var ga = (GoogleAnalyticsV4)Object.FindObjectOfType(typeof(GoogleAnalyticsV4));
		Assert.Equal(new[] { "Reach,LobbyPopup,Achievement,1" }, ga.loggedEvents);
	}

	[Fact]
	public void SoundsPlayFromTheDefaultListMutedAsTheLocalSettingsSay()
	{
		EngineHost.Reset();
		// The pool is cleared, so sources from earlier tests are not handed out again.
		SoundPool.Instance.Reset();
		// Background music is unmuted (0) and effects are muted (1); the sources played below
		// reflect these settings.
		PlayerPrefs.SetInt("MuteBgmSound", 0);
		PlayerPrefs.SetInt("MuteEffectSound", 1);
		var sounds = SoundManager.Instance;

		var bgm = sounds.Play(SoundType.BGM, "lobby", false);
		Assert.True(bgm.audio.isPlaying);
		Assert.False(bgm.audio.mute);

		bool finished = false;
		var effect = sounds.Play(SoundType.EFFECT, SoundManager.defaultSounds.openButton, true, () => finished = true);
		Assert.True(effect.audio.isPlaying);
		Assert.True(effect.audio.mute);

		// Muting a group also drops its volume to 0.
		sounds.SetGroupMute(SoundType.BGM, true);
		Assert.True(bgm.audio.mute);
		Assert.Equal(0f, bgm.audio.volume);

		// Unmuted, the pooled source plays at the group's volume; a stopped loop leaves its name,
		// and a loop played twice stops twice under it.
		sounds.StopLoopSound("lobby");
		sounds.SetGroupMute(SoundType.BGM, false);
		// After unmuting, a newly played source is back at volume 1.
		Assert.Equal(1f, sounds.Play(SoundType.BGM, "lobby", false).audio.volume);
		sounds.SoundStop(SoundType.BGM, "lobby");
		// The first call is a one-shot; the other two are loops of the same name. StopLoopSound
		// deactivates both loops but leaves the one-shot active.
		var oneShot = sounds.Play(SoundType.BGM, "lobby", true);
		var first = sounds.Play(SoundType.BGM, "lobby", false);
		var second = sounds.Play(SoundType.BGM, "lobby", false);
		sounds.StopLoopSound("lobby");
		Assert.True(oneShot.gameObject.activeSelf);
		Assert.False(first.gameObject.activeSelf || second.gameObject.activeSelf);

		// The one-shot effect goes back to the pool once its clip has played.
		EngineHost.Run(10);
		Assert.True(finished);
		Assert.False(effect.gameObject.activeSelf);
		// An unknown clip name yields null instead of a source.
		Assert.Null(sounds.Play(SoundType.EFFECT, "no_such_clip", true));
	}

	[Fact]
	public void SavedLogReadsBack()
	{
		EngineHost.Reset();
		// The Reporter component collects the Debug log calls made after it is added.
		var reporter = new GameObject("Reporter").AddComponent<Reporter>();
		Debug.LogError("it's broken");

		// save writes the entries as a JSON list and returns the file path, which lies under
		// persistentDataPath.
		string path = ReporterExtension.save(reporter.logs);

		Assert.StartsWith(Application.persistentDataPath, path);
		var saved = (List<object>)MiniJSON.Json.Deserialize(File.ReadAllText(path));
		var entry = (Dictionary<string, object>)saved[0];
		Assert.Equal("Error", entry["type"]);
		// The single quote reads back as a double quote.
		Assert.Equal("it\"s broken", entry["message"]);
		Assert.Contains("SavedLogReadsBack", (string)entry["stacktrace"]);
		// The file is removed so it does not linger in persistentDataPath.
		File.Delete(path);
	}

	[Fact]
	public void FirstScenesReporterOutlivesTheLoadAndSavesTheLogsOnItsMessage()
	{
		EngineHost.Reset();
		Program.StartFirstScene(null);
		// No "Start" object remains after the first scene starts, but the Reporter is still found
		// below.
		Assert.Null(GameObject.Find("Start"));
		Debug.LogException(new System.Exception("x"));
		// The SaveLogs message writes exactly one logs_*.txt file, holding both the startup
		// message and the exception.
		GameObject.Find("Reporter").SendMessage("SaveLogs");

		string path = Assert.Single(Directory.GetFiles(Application.persistentDataPath, "logs_*.txt"));
		string saved = File.ReadAllText(path);
		Assert.Contains("data tables and the user data loaded", saved);
		Assert.Contains("Exception: x", saved);
		// Saving logs its own file path as the newest entry.
		Assert.EndsWith(path, GameObject.Find("Reporter").GetComponent<Reporter>().logs.Last().condition);
	}

	[Fact]
	public void ConfigurationAnswersForTheDebugBuild()
	{
		EngineHost.Reset();
		// In this build the server address is "dummy" with http added, the meta file name is
		// fixed, cheats are on, and SET_STAGE_INDEX is -1.
		Assert.Equal(BuildMode.DEBUG_MODE, ConfigManager.BUILD_MODE);
		Assert.Equal(UrlRedirector.AddHttp("dummy"), ConfigManager.GetServerAddress());
		Assert.Equal("live-v1.0.4.xml", ConfigManager.GetMetaXMLFileName());
		Assert.True(ConfigManager.CHEAT_ENABLED);
		Assert.Equal(-1, ConfigManager.SET_STAGE_INDEX);
	}
}
