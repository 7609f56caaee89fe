// Stand-in for the ad SDKs: Unity Ads (UnityEngine.Advertisements) and the Google Mobile Ads
// interstitial (GoogleMobileAds.Api). No ad service is reached: an initialized zone is ready and a
// show reports Finished at once, a loaded interstitial closes at once. A test's own call may set
// Advertisement.nextResult (the next show's result) or InterstitialAd.failNextLoad (the next load
// fails) to exercise the callers' other paths.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public enum DebugLevel { ERROR = 1 }

		public static DebugLevel debugLevel { get; set; }
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }

		/// <summary>Result of the next Show (test setting); back to Finished after each show.</summary>
		public static ShowResult nextResult = ShowResult.Finished;

		public static void Initialize(string appId, bool testMode) { isInitialized = true; }

		public static bool IsReady(string zoneId) { return isInitialized; }

		public static void Show(string zoneId, ShowOptions options)
		{
			ShowResult result = isInitialized ? nextResult : ShowResult.Failed;
			nextResult = ShowResult.Finished;
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }

		public override string ToString() { return Message; }
	}

	public class InterstitialAd
	{
		/// <summary>Makes the next LoadAd fail (test setting); cleared by that load.</summary>
		public static bool failNextLoad = false;

		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		bool loaded = false;
		bool destroyed = false;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request)
		{
			if (destroyed) return;
			bool fail = failNextLoad;
			failNextLoad = false;
			loaded = !fail;
			if (fail && AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
		}

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			if (AdClosed != null) AdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			destroyed = true;
			loaded = false;
		}
	}
}
