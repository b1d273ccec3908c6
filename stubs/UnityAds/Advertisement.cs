// Stands in for Unity Ads (legacy Advertisement API): ready AdPlayback.AdSeconds after Initialize, a shown ad finishes after AdPlayback.AdSeconds.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool s_showing;
        // How a shown ad ends; only a test sets another (a skipped or failed ad).
        public static ShowResult TestResult = ShowResult.Finished;
        static bool s_initialized => AdPlayback.Loaded("UnityAds");
        public static bool isShowing => s_showing && AdPlayback.Alive;

        public static void Initialize(string gameId, bool testMode = false)
        {
            AdPlayback.Load("UnityAds");
            Debug.Log("[UnityAds] initialize " + gameId + (testMode ? " (test mode)" : ""));
        }

        // Any placement (null is the default one) is ready once initialized and nothing is showing.
        public static bool IsReady(string placementId = null)
        {
            return s_initialized && !isShowing;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Action<ShowResult> cb = showOptions != null ? showOptions.resultCallback : null;
            if (!IsReady(placementId))
            {
                Debug.Log("[UnityAds] show " + placementId + ": not ready");
                cb?.Invoke(ShowResult.Failed);
                return;
            }
            s_showing = true;
            Debug.Log("[UnityAds] show " + (placementId ?? "default placement"));
            AdPlayback.After(AdPlayback.AdSeconds, () =>
            {
                s_showing = false;
                Debug.Log("[UnityAds] " + TestResult.ToString().ToLowerInvariant() + " " + (placementId ?? "default placement"));
                cb?.Invoke(TestResult);
            });
        }
    }
}
