/*
 * Wraps Chartboost rewarded videos at the default location. CreateInstance subscribes to the
 * completion event and caches a first video, and each completion caches the next one and reports
 * true to the callback stored by SetFinishCallback.
 */
using UnityEngine;

/// <summary>
/// Chartboost 보상형 동영상. CreateInstance 를 먼저 불러야 한다
/// </summary>
public class ChartboostManager : MonoBehaviourSingleton<ChartboostManager>
{
    private VideoFinishedDelegate videoFinishedDelegate = null;

    public void CreateInstance()
    {
        Chartboost.didCompleteRewardedVideo += OnCompleteRewardedVideo;
        Chartboost.cacheRewardedVideo(CBLocation.Default);
    }

    private void OnCompleteRewardedVideo(CBLocation location_, int reward_)
    {
        // Caching again before notifying keeps a video ready for the next IsReady check.
        Chartboost.cacheRewardedVideo(CBLocation.Default);
        if (videoFinishedDelegate != null)
        {
            videoFinishedDelegate(true);
        }
    }

    public bool IsReady()
    {
        return Chartboost.hasRewardedVideo(CBLocation.Default);
    }

    public void SetFinishCallback(VideoFinishedDelegate videoFinishedDelegate_)
    {
        videoFinishedDelegate = videoFinishedDelegate_;
    }

    public void ShowVideoButtonClick()
    {
        Chartboost.showRewardedVideo(CBLocation.Default);
    }
}
