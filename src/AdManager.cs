using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

/// <summary>
/// Rewarded videos through Appodeal: shows one when it is loaded and passes the SDK's answers on
/// as events. A video watched to its end raises onVideoAdShowFinished, one closed early
/// onVideoAdShowSkipped.
/// </summary>
public class AdManager : MonoBehaviour, IRewardedVideoAdListener
{
    public static string appKey = string.Empty;

    public delegate void VideoAdEvent();
    public delegate void VideoAdLoadedEvent(bool loaded);

    public static event VideoAdEvent onVideoAdShowFinished;
    public static event VideoAdEvent onVideoAdShowSkipped;
    public static event VideoAdLoadedEvent onVideoAdLoaded;

    private bool videoFinished;

    void Awake()
    {
        Appodeal.setRewardedVideoCallbacks(this);
    }

    public bool VideoIsLoaded()
    {
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }

    public void ShowVideoAds()
    {
        if (VideoIsLoaded())
        {
            videoFinished = false;
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
    }

    public void onRewardedVideoLoaded(bool precache)
    {
        if (onVideoAdLoaded != null) onVideoAdLoaded(true);
    }

    public void onRewardedVideoFailedToLoad()
    {
        if (onVideoAdLoaded != null) onVideoAdLoaded(false);
    }

    public void onRewardedVideoFinished(double amount, string name)
    {
        videoFinished = true;
        if (onVideoAdShowFinished != null) onVideoAdShowFinished();
    }

    public void onRewardedVideoClosed(bool finished)
    {
        if (!finished && !videoFinished && onVideoAdShowSkipped != null) onVideoAdShowSkipped();
    }
}
