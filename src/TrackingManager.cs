using GameAnalyticsSDK;

/// <summary>
/// Analytics events, sent to GameAnalytics. The SDK is initialised once, on InitTracking or the
/// first event.
/// </summary>
public class TrackingManager : Simple_Utility_Template.Singleton_Template<TrackingManager>
{
    private bool m_initialized;

    public void InitTracking()
    {
        if (m_initialized)
            return;
        m_initialized = true;
        GameAnalytics.Initialize();
    }

    /// <summary>
    /// A design event; value 0 sends the event without a value.
    /// </summary>
    public void sendTracking(string evt, int value = 0)
    {
        InitTracking();
        if (value != 0)
            GameAnalytics.NewDesignEvent(evt, value);
        else
            GameAnalytics.NewDesignEvent(evt);
    }

    public void sendTrackingGAProgression(GAProgressionStatus status, string name, int score = 0)
    {
        InitTracking();
        if (score != 0)
            GameAnalytics.NewProgressionEvent(status, name, score);
        else
            GameAnalytics.NewProgressionEvent(status, name);
    }
}
