// Stand-in for the Together ad SDK (TGSDK): an ad is always ready, and a shown ad completes and rewards.
using System;

namespace Together
{
    public class TGSDK
    {
        public static Action<string> PreloadAdSuccessCallback;
        public static Action<string> PreloadAdFailedCallback;
        public static Action<string> CPAdLoadedCallback;
        public static Action<string> VideoAdLoadedCallback;
        public static Action<string> AdShowSuccessCallback;
        public static Action<string> AdShowFailedCallback;
        public static Action<string> AdCompleteCallback;
        public static Action<string> AdCloseCallback;
        public static Action<string> AdClickCallback;
        public static Action<string> AdRewardSuccessCallback;
        public static Action<string> AdRewardFailedCallback;

        private static string appId;
        private static bool debugModel;

        public static void Initialize(string appId)
        {
            TGSDK.appId = appId;
            Console.WriteLine("TGSDK: Initialize " + appId);
        }

        public static void SetDebugModel(bool debug)
        {
            debugModel = debug;
        }

        /// <summary>
        /// The preload succeeds at once and both kinds of ad are loaded.
        /// </summary>
        public static void PreloadAd()
        {
            if (appId == null)
            {
                Call(PreloadAdFailedCallback, "TGSDK is not initialized");
                return;
            }
            Call(PreloadAdSuccessCallback, appId);
            Call(CPAdLoadedCallback, appId);
            Call(VideoAdLoadedCallback, appId);
        }

        public static bool CouldShowAd(string sceneId)
        {
            return appId != null;
        }

        public static void ShowAd(string sceneId)
        {
            Show(sceneId, "ShowAd");
        }

        public static void ShowTestView(string sceneId)
        {
            Show(sceneId, "ShowTestView");
        }

        /// <summary>
        /// The ad is shown, played to its end, rewarded and closed, in that order, before this returns.
        /// </summary>
        private static void Show(string sceneId, string how)
        {
            if (!CouldShowAd(sceneId))
            {
                Call(AdShowFailedCallback, sceneId);
                return;
            }
            Console.WriteLine("TGSDK: " + how + " " + sceneId + (debugModel ? " (debug)" : ""));
            Call(AdShowSuccessCallback, sceneId);
            Call(AdCompleteCallback, sceneId);
            Call(AdRewardSuccessCallback, sceneId);
            Call(AdCloseCallback, sceneId);
        }

        private static void Call(Action<string> callback, string argument)
        {
            if (callback != null)
            {
                callback(argument);
            }
        }
    }
}
