/*
 * Wraps AdColony video ads: CreateInstance registers one V4VC zone, routes the SDK's finish event
 * to OnVideoFinished and configures the SDK, so it must be called before anything else.
 * OnVideoFinished passes the adShown flag to the one callback stored by SetFinishCallback, if
 * there is one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AdColony 동영상 광고. CreateInstance 를 먼저 불러야 한다
/// </summary>
public class AdColonyManager : MonoBehaviourSingleton<AdColonyManager>
{
    public string appId = "YOUR_ADCOLONY_APP_ID";
    public string zoneString = "YOUR_ADCOLONY_ZONE_ID";
    public string zoneType1 = "V4VC";

    private Dictionary<string, ADCVideoZone> zones = new Dictionary<string, ADCVideoZone>();
    private VideoFinishedDelegate videoFinishedDelegate = null;

    public void CreateInstance()
    {
        // Zones are added only here, keyed by zoneType1 ("V4VC" by default), so
        // ShowVideoAdByZoneKey returns without showing anything for any other key.
        zones[zoneType1] = new ADCVideoZone(zoneString, ADCVideoZoneType.V4VC);
        AdColony.OnVideoFinished = OnVideoFinished;
        AdColony.Configure(Game.strVersion, appId, zoneString);
    }

    private void OnVideoFinished(bool adShown_)
    {
        if (videoFinishedDelegate != null)
        {
            videoFinishedDelegate(adShown_);
        }
    }

    public bool IsReady()
    {
        return AdColony.IsVideoAvailable(zoneString);
    }

    public void SetFinishCallback(VideoFinishedDelegate videoFinishedDelegate_)
    {
        videoFinishedDelegate = videoFinishedDelegate_;
    }

    public void ShowVideoAdByZoneKey(string zoneKey_, bool showPrePopup_, bool showPostPopup_)
    {
        ADCVideoZone zone;
        if (!zones.TryGetValue(zoneKey_, out zone))
        {
            return;
        }

        // The stored zone type, not the key, picks the SDK call: a V4VC zone goes through ShowV4VC
        // with the pre-popup flag, and any other type plays a plain video.
        if (zone.zoneType == ADCVideoZoneType.V4VC)
        {
            AdColony.ShowV4VC(showPrePopup_, zone.zoneId);
        }
        else
        {
            AdColony.ShowVideoAd(zone.zoneId);
        }
    }
}
