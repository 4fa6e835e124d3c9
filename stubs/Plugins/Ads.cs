// Stand-ins for the ad SDKs: Unity Ads (UnityEngine.Advertisements), AdColony and Chartboost.
// A video is always ready; showing one reports that it was watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }
	public class ShowOptions { public Action<ShowResult> resultCallback; }
	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }
		public static void Initialize(string gameId, bool testMode = false) { isInitialized = true; }
		public static bool IsReady(string placement = null) { return isInitialized; }
		/// <summary>
		/// Calls resultCallback with Finished at once, before returning, whereas Unity Ads does so
		/// only after the video closes.
		/// </summary>
		public static void Show(string placement = null, ShowOptions options = null)
		{
			Debug.Log("Unity Ads: video shown");
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}

public static class AdColony
{
	public delegate void VideoFinishedDelegate(bool adShown);
	public static VideoFinishedDelegate OnVideoFinished;
	static bool configured;
	public static void Configure(string appVersion, string appId, params string[] zoneIds) { configured = true; }
	public static bool IsVideoAvailable(string zoneId) { return configured; }
	public static bool ShowVideoAd(string zoneId) { return Show(); }
	/// <summary>
	/// Ignores popup, which in AdColony shows a prompt before the video.
	/// </summary>
	public static bool ShowV4VC(bool popup, string zoneId) { return Show(); }
	static bool Show()
	{
		UnityEngine.Debug.Log("AdColony: video shown");
		if (OnVideoFinished != null) OnVideoFinished(true);
		return true;
	}
}

public enum CBLocation { Default }

public static class Chartboost
{
	public static event Action<CBLocation, int> didCompleteRewardedVideo;
	static bool cached;
	public static void cacheRewardedVideo(CBLocation location) { cached = true; }
	public static bool hasRewardedVideo(CBLocation location) { return cached; }
	public static void showRewardedVideo(CBLocation location)
	{
		UnityEngine.Debug.Log("Chartboost: video shown");
		if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, 1);
	}
}
