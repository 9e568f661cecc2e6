/*
 * Lazily created singleton that owns one ad backend, a YomobAd built and initialized with a fixed
 * app id in the constructor. Every public call forwards to that backend. ShowAd wraps the caller's
 * handlers so that a show success or a reward success also records a StatManager event. Init only
 * switches the backend into debug mode in debug builds.
 */
using System;
using UnityEngine;
using ClientCore;

/// <summary>
/// Optional handlers, each taking a string; YomobAd copies all four into its static callback slots
/// exactly as given, nulls included.
/// </summary>
public class AdPreloadCallback
{
    public Action<String> onPreloadSuccess;
    public Action<String> onPreloadFailed;
    public Action<String> onCPAdLoaded;
    public Action<String> onVideoAdLoaded;
}

/// <summary>
/// Optional show handlers; AdManager.ShowAd copies five of them unchanged and wraps onShowSuccess
/// and onRewardSuccess.
/// </summary>
public class AdShowCallback
{
    public Action<String> onShowSuccess;
    public Action<String> onShowFailed;
    public Action<String> onPlayCompleted;
    public Action<String> onClosed;
    public Action<String> onClicked;
    public Action<String> onRewardSuccess;
    public Action<String> onRewardFailed;
}

public class AdManager
{
    private static AdManager _instance;

    /// <summary>
    /// The first access creates the manager, which also initializes the ad backend.
    /// </summary>
    public static AdManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdManager();
            }
            return _instance;
        }
    }

    private BaseAd _ad;
    

    private AdManager()
    {
        // This line fixes the concrete backend; every other method reaches the ad library only
        // through _ad.
        _ad = new YomobAd();
        _ad.Init("YOUR_TGSDK_APP_ID");
    }

    /// <summary>
    /// Release builds skip the call entirely, so the backend keeps its own default mode there.
    /// </summary>
    public void Init()
    {
        if (Debug.isDebugBuild) {
            SetDebugModel(true);
        }
    }

    public void PreloadAd(AdPreloadCallback preloadCallback)
    {
        _ad.PreloadAd(preloadCallback);
    }

    public void ShowAd(string adId, AdShowCallback showCallback)
    {
        // A new wrapper is built on each call, so the caller's object is never modified;
        // showCallback must not be null, since its fields are read directly.
        AdShowCallback newShowCallback = new AdShowCallback();
        newShowCallback.onClicked = showCallback.onClicked;
        newShowCallback.onClosed = showCallback.onClosed;
        // The caller's handler is optional; the stat event is recorded after it even when no
        // handler was given.
        newShowCallback.onShowSuccess = (id) =>
        {
            if (showCallback.onShowSuccess != null)
            {
                showCallback.onShowSuccess(id);
            }

            StatManager.instance.Event(StatEvent.Show_Video);
        };
        newShowCallback.onShowFailed = showCallback.onShowFailed;
        newShowCallback.onRewardSuccess = (id) =>
        {
            if (showCallback.onRewardSuccess != null)
            {
                showCallback.onRewardSuccess(id);
            }

            StatManager.instance.Event(StatEvent.Reward_Video);
        };
        newShowCallback.onRewardFailed = showCallback.onRewardFailed;
        newShowCallback.onPlayCompleted = showCallback.onPlayCompleted;
        // The wrapper takes effect only if the backend can show the ad.
        _ad.ShowAd(adId, newShowCallback);
    }
    
    public void SetDebugModel(bool isDebug)
    {
        _ad.SetDebugModel(isDebug);
    }

    /// <summary>
    /// BaseAd returns false here, so the answer depends on the concrete backend.
    /// </summary>
    public bool HasVideo(string sceneId)
    {
        return _ad.HasVideo(sceneId);
    }
}
