// Stands in for the IronSource SDK (IronSource.Agent, IronSourceEvents, IronSourcePlacement): ads ready AdPlayback.AdSeconds after init, a shown ad ends after AdPlayback.AdSeconds.
using System;
using UnityEngine;

// The rewarded video's placement (src only passes it on).
public class IronSourcePlacement
{
    internal IronSourcePlacement()
    {
    }
}

public static class IronSourceEvents
{
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action onInterstitialAdClosedEvent;

    internal static void Rewarded(IronSourcePlacement p) { onRewardedVideoAdRewardedEvent?.Invoke(p); }
    internal static void RewardedClosed() { onRewardedVideoAdClosedEvent?.Invoke(); }
    internal static void InterstitialClosed() { onInterstitialAdClosedEvent?.Invoke(); }
}

public class IronSource
{
    public static readonly IronSource Agent = new IronSource();
    bool m_showing;
    bool m_initialized => AdPlayback.Loaded("IronSource");

    bool Showing => m_showing && AdPlayback.Alive;

    public void init(string appKey)
    {
        AdPlayback.Load("IronSource");
        Debug.Log("[IronSource] init " + appKey);
    }

    public void loadInterstitial()
    {
        Debug.Log("[IronSource] load interstitial");
    }

    public void displayBanner() { Debug.Log("[IronSource] display banner"); }
    public void hideBanner() { Debug.Log("[IronSource] hide banner"); }

    public bool isRewardedVideoAvailable() { return m_initialized && !Showing; }
    public bool isInterstitialReady() { return m_initialized && !Showing; }

    // After the ad time: the reward, then closed.
    public void showRewardedVideo()
    {
        if (!Begin("rewarded video"))
            return;
        AdPlayback.After(AdPlayback.AdSeconds, () =>
        {
            m_showing = false;
            Debug.Log("[IronSource] rewarded video finished");
            IronSourceEvents.Rewarded(new IronSourcePlacement());
            IronSourceEvents.RewardedClosed();
        });
    }

    public void showInterstitial()
    {
        if (!Begin("interstitial"))
            return;
        AdPlayback.After(AdPlayback.AdSeconds, () =>
        {
            m_showing = false;
            Debug.Log("[IronSource] interstitial closed");
            IronSourceEvents.InterstitialClosed();
        });
    }

    bool Begin(string what)
    {
        bool ok = m_initialized && !Showing;
        Debug.Log("[IronSource] show " + what + (ok ? "" : ": not ready"));
        if (ok)
            m_showing = true;
        return ok;
    }
}
