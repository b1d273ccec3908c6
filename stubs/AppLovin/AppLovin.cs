// Stands in for the legacy AppLovin SDK: ads ready AdPlayback.AdSeconds after InitializeSdk; events reach the listener object through SendMessage("onAppLovinEventReceived").
using UnityEngine;

public static class AppLovin
{
    static string s_listener;
    static bool s_showing;
    // A rewarded video closed before its end (no approval); only a test sets it.
    public static bool TestClosedEarly;
    static bool s_initialized => AdPlayback.Loaded("AppLovin");

    static bool Showing => s_showing && AdPlayback.Alive;

    /// <summary>
    /// Only logs, unlike the SDK, which applies the key and user name; this stub keeps neither.
    /// </summary>
    public static void SetSdkKey(string key) { Debug.Log("[AppLovin] sdk key " + key); }
    public static void SetRewardedVideoUsername(string name) { Debug.Log("[AppLovin] rewarded video user " + name); }

    public static void InitializeSdk()
    {
        AdPlayback.Load("AppLovin");
        Debug.Log("[AppLovin] initialize");
    }

    // Names the GameObject that receives the SDK's events.
    public static void SetUnityAdListener(string gameObjectName)
    {
        s_listener = gameObjectName;
    }

    public static void PreloadInterstitial() { if (s_initialized) Send("LOADEDINTER"); }
    public static void LoadRewardedInterstitial() { if (s_initialized) Send("LOADEDREWARDED"); }

    public static bool IsIncentInterstitialReady()
    {
        return s_initialized && !Showing;
    }

    public static void ShowRewardedInterstitial()
    {
        if (Begin("VIDEOBEGAN"))
            AdPlayback.After(AdPlayback.AdSeconds, () => End(TestClosedEarly ? new[] { "VIDEOSTOPPED", "HIDDENREWARDED" } : new[] { "VIDEOSTOPPED", "REWARDAPPROVEDINFO", "HIDDENREWARDED" }));
    }

    public static void ShowInterstitial()
    {
        if (Begin("DISPLAYEDINTER"))
            AdPlayback.After(AdPlayback.AdSeconds, () => End("HIDDENINTER"));
    }

    /// <summary>
    /// Only logs: this stub shows and hides no banner, unlike the SDK, which displays one at the
    /// given position.
    /// </summary>
    public static void ShowAd(float x, float y) { Debug.Log("[AppLovin] show banner at " + x + ", " + y); }
    public static void HideAd() { Debug.Log("[AppLovin] hide banner"); }

    static bool Begin(string evt)
    {
        if (!s_initialized || Showing)
        {
            Send(evt == "VIDEOBEGAN" ? "LOADREWARDEDFAILED" : "LOADINTERFAILED");
            return false;
        }
        s_showing = true;
        Send(evt);
        return true;
    }

    static void End(params string[] events)
    {
        s_showing = false;
        foreach (string evt in events)
            Send(evt);
    }

    static void Send(string evt)
    {
        Debug.Log("[AppLovin] event " + evt);
        GameObject listener = s_listener != null ? GameObject.Find(s_listener) : null;
        if (listener != null)
            listener.SendMessage("onAppLovinEventReceived", evt);
    }
}
