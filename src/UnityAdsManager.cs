using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// CreateInstance must run first. Before it, OnShowUnityAds does nothing and no result arrives.
/// </summary>
public class UnityAdsManager   : MonoBehaviourSingleton<UnityAdsManager>
{
    public string mstrAdsID = "YOUR_UNITY_ADS_GAME_ID";

    public bool mbTestMode = false;

    private VideoFinishedDelegate videoFinishedDelegate = null;

    ShowOptions mShowOpt = new ShowOptions();

    public void CreateInstance()
    {
        Advertisement.Initialize(mstrAdsID, mbTestMode);

        mShowOpt.resultCallback = OnAdsShowResultCallBack;
    }

    private void OnAdsShowResultCallBack(ShowResult result_)
    {

        // Only a fully watched video reports true; any other result gives false. The delegate must
        // be set through SetFinishCallback before an ad is shown.
        if( result_ == ShowResult.Finished)
        {
            videoFinishedDelegate(true);
        }
        else
        {
            videoFinishedDelegate(false);
        }
    }

    public void OnShowUnityAds()
    {
        if (!Advertisement.isInitialized)
        {
            return;
        }

        Advertisement.Show(null, mShowOpt);
    }

    public bool IsReady()
    {
        return Advertisement.IsReady();
    }

    public void SetFinishCallback(VideoFinishedDelegate videoFinishedDelegate_)
    {
        videoFinishedDelegate = videoFinishedDelegate_;
    }
}
