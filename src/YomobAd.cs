/*
 * Ad backend built on the static TGSDK API. Handlers go into static callback slots, so each
 * PreloadAd or ShowAd call replaces the handlers set by earlier calls. Showing is gated on
 * CouldShowAd, which HasVideo also returns.
 */
using Together;
using UnityEngine;

public class YomobAd : BaseAd
{
    public override void Init(string appId)
    {
        TGSDK.Initialize(appId);
    }

    public override void PreloadAd(AdPreloadCallback preloadCallback)
    {
        // With a null argument the previously installed handlers stay in place, and the preload
        // still runs.
        if(preloadCallback != null)
        {
            TGSDK.PreloadAdSuccessCallback = preloadCallback.onPreloadSuccess;
            TGSDK.PreloadAdFailedCallback = preloadCallback.onPreloadFailed;
            TGSDK.CPAdLoadedCallback = preloadCallback.onCPAdLoaded;
            TGSDK.VideoAdLoadedCallback = preloadCallback.onVideoAdLoaded;
        }
        TGSDK.PreloadAd();
    }

    public override void ShowAd(string adId, AdShowCallback showCallback)
    {
        // When the ad cannot be shown, no handlers are installed and none is called from here,
        // including onShowFailed.
        if (TGSDK.CouldShowAd(adId))
        {
            if (showCallback != null)
            {
                TGSDK.AdShowSuccessCallback = showCallback.onShowSuccess;
                TGSDK.AdShowFailedCallback = showCallback.onShowFailed;
                TGSDK.AdCompleteCallback = showCallback.onPlayCompleted;
                TGSDK.AdCloseCallback = showCallback.onClosed;
                TGSDK.AdClickCallback = showCallback.onClicked;
                TGSDK.AdRewardSuccessCallback = showCallback.onRewardSuccess;
                TGSDK.AdRewardFailedCallback = showCallback.onRewardFailed;
            }
            // Debug builds open the test view for the id instead of the real ad.
            if (Debug.isDebugBuild) {
                TGSDK.ShowTestView(adId);
            } else {
                TGSDK.ShowAd(adId);
            }
        }
    }

    public override void SetDebugModel(bool isDebug)
    {
        TGSDK.SetDebugModel(isDebug);
    }
    
    public override bool HasVideo(string id)
    {
        // This is the same check that gates ShowAd, so true means a ShowAd call with this id would
        // proceed.
        return TGSDK.CouldShowAd(id);
    }
}
