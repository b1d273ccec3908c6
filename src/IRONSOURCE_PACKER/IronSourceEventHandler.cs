namespace IRONSOURCE_PACKER
{
    /// <summary>
    /// The studio's IronSource wrapper: starts the SDK and hands its ad results to AdsManager.
    /// </summary>
    public class IronSourceEventHandler : Simple_Utility_Template.Singleton_Template<IronSourceEventHandler>
    {
        private bool m_listening;

        public void InitAds(string appKey)
        {
            if (!m_listening)
            {
                m_listening = true;
                IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewarded;
                IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedClosed;
                IronSourceEvents.onInterstitialAdClosedEvent += OnInterstitialClosed;
            }
            IronSource.Agent.init(appKey);
            IronSource.Agent.loadInterstitial();
        }

        private void OnDestroy()
        {
            if (!m_listening)
                return;
            IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewarded;
            IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedClosed;
            IronSourceEvents.onInterstitialAdClosedEvent -= OnInterstitialClosed;
        }

        // The reward comes before the close, so the close finds no callback left to refuse.
        private void OnRewarded(IronSourcePlacement placement)
        {
            AdsManager.Instance.IronSource_onRewardAds(placement);
        }

        private void OnRewardedClosed()
        {
            AdsManager.Instance.IronSource_onRewardAdsClosed();
        }

        private void OnInterstitialClosed()
        {
            AdsManager.Instance.IronSource_onIntersialAdClose();
        }
    }
}
