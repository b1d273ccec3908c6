/*
 * Serves ads from Unity Ads, IronSource and AppLovin behind one singleton, picking the first
 * network that reports an ad ready. A rewarded request stores the caller's Action<bool> in
 * rewardAdsCallback, and each network's completion path later calls it with true or false and
 * clears it. Unity Ads and IronSource results are queued on ExecuteOnMainThread and run from
 * Update, while AppLovin events arrive as strings in onAppLovinEventReceived. m_bIsShowingAds
 * blocks new rewarded requests until a completion path clears it, and m_lastShowInter with
 * m_freePassInter decide whether an interstitial may show. InitAds sets up all three SDKs that the
 * show and availability methods query.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using UnityEngine.Advertisements;
using IRONSOURCE_PACKER;
using Simple_Utility_Template;


public class AdsManager : Singleton_Template<AdsManager>
{
	/// <summary>
	/// Drained in Update, so closures queued here by ad result handlers run inside Update, in the
	/// order they were queued.
	/// </summary>
	public static readonly ConcurrentQueue<Action> ExecuteOnMainThread = new ConcurrentQueue<Action>();

	/// <summary>
	/// Placement last passed to ShowUnityAd; AdCallbackhandler reads it to decide whether a
	/// finished ad earns a reward, then resets it to "".
	/// </summary>
	string m_currentUnityZone = "";
	public enum AdsDisplayType{
		APPLOVIN,
		UNITY,
		IRONSRC,
		ALL
	}

	/// <summary>
	/// Set when a rewarded request starts; while true, _showRewardedVideoAds returns without
	/// showing. Completion handlers set it back to false.
	/// </summary>
	bool m_bIsShowingAds = false;
	/// <summary>
	/// Starts as DateTime's default value, so the first interstitial passes the interval check;
	/// rewarded ads also update it.
	/// </summary>
	public DateTime m_lastShowInter;
	/// <summary>
	/// Counts interstitial requests refused by ShowInterstitial; the gate needs it to be at least
	/// AD_INTERSTITIAL_FREE.
	/// </summary>
	public int m_freePassInter = 0;

	/// <summary>
	/// 120 seconds must pass after the last ad before an unforced interstitial shows.
	/// </summary>
	public static int AD_INTERSTITIAL_INTERVAL = 2*60;
	/// <summary>
	/// With 0, and m_freePassInter starting at 0 and only increasing in this class, the count check
	/// passes and only the interval gates.
	/// </summary>
	public static int AD_INTERSTITIAL_FREE = 0;
	public static bool AD_SHOW_BANNER = true;
	public static int AD_INTERSTITIAL_RESUME_DELAY = 60;
	/// <summary>
	/// Chooses the banner network: APPLOVIN or ALL use AppLovin, UNITY and IRONSRC use IronSource.
	/// </summary>
	public static AdsDisplayType m_iAdsType = AdsDisplayType.UNITY;

	public void Awake(){
		DontDestroyOnLoad (this.gameObject);
	}

	/// <summary>
	/// Freezes game time while a Unity ad is showing and restores the previous scale afterwards. It
	/// yields one frame before polling Advertisement.isShowing.
	/// </summary>
	IEnumerator WaitForAd () {
		float currentTimeScale = Time.timeScale;
		Time.timeScale = 0f;

		yield return null;

		while (Advertisement.isShowing)
			yield return null;

		Time.timeScale = currentTimeScale;
	}

	void Update () {
		Action action;
		while (ExecuteOnMainThread.TryDequeue (out action))
		{
			Debug.Log ("KAI- EVOKLE REWARD!!");
			action.Invoke();
		}
	}

	const string UNITY_GAME_ID = "YOUR_UNITY_GAME_ID";
	const string IRONSRC_GAME_ID = "YOUR_IRONSOURCE_APP_KEY";
	const string APPLOVIN_SDK_KEY = "YOUR_APPLOVIN_SDK_KEY";
	const string APPLOVIN_REWARDAD_USERNAME = "SydaLix User";

	public enum AdsRewardType
    {
        TYPE_1,
        TYPE_2,
        TYPE_3,
        NONE
    }

    public AdsRewardType m_thisRewardType = AdsRewardType.NONE;

	public void InitAds()
	{

		LoadConfigFromLocalProfile();

		IronSourceEventHandler.Instance.InitAds (IRONSRC_GAME_ID);

		Advertisement.Initialize (UNITY_GAME_ID, false);

		AppLovin.SetSdkKey(APPLOVIN_SDK_KEY);
		AppLovin.InitializeSdk();
		AppLovin.SetRewardedVideoUsername(APPLOVIN_REWARDAD_USERNAME); 

		// After three frames, passes the object name "AdsManager" to AppLovin as its event
		// listener and starts loading an interstitial and a rewarded ad.
		StartCoroutine (UtilityHandler.WaitForFrames (3, () => { 
			Debug.Log ("Has set Listener for applovin");
			AppLovin.SetUnityAdListener("AdsManager");
			AppLovin.PreloadInterstitial();
			AppLovin.LoadRewardedInterstitial();
		}));

		HideBanner ();
	}


	public void LoadConfigFromLocalProfile()
	{
	}

	public void LoadConfigFromFirebase()
	{
	}

	public void ShowBanner(){

		if (m_iAdsType == AdsDisplayType.APPLOVIN || m_iAdsType == AdsDisplayType.ALL) {
			AppLovin.ShowAd (-10000.0f, -50000.0f);
		} else {
			IronSource.Agent.displayBanner();
		}
	}

	/// <summary>
	/// The IronSource banner is hidden in every case; AppLovin's is hidden as well under APPLOVIN
	/// or ALL.
	/// </summary>
	public void HideBanner(){

		if (m_iAdsType == AdsDisplayType.APPLOVIN || m_iAdsType == AdsDisplayType.ALL) {
			AppLovin.HideAd ();
		}
		IronSource.Agent.hideBanner();
	}

	/// <summary>
	/// Pending result for the current rewarded request. Each handler that calls it also sets it to
	/// null, so it fires at most once per request.
	/// </summary>
	Action<bool> rewardAdsCallback = null;
	Action skipRewardAdCallback = null;

	/// <summary>
	/// Setting m_lastShowInter after the rewarded ad makes the next unforced interstitial wait the
	/// full interval.
	/// </summary>
	public void ShowRewardedAds(Action<bool> cb)
	{
		Singleton_Template<TrackingManager>.Instance.sendTracking ("Show Reward Ads", 1);

		_showRewardedVideoAds (cb);

		m_lastShowInter = DateTime.UtcNow;
	}

	/// <summary>
	/// Tries Unity "rewardedVideo", then IronSource, then AppLovin, then a forced interstitial. If
	/// an ad is already showing, it returns before cb is stored.
	/// </summary>
	void _showRewardedVideoAds(Action<bool> cb){

		if (m_bIsShowingAds) {
			Debug.Log("KAI - ADS SHOWING!!");
			return;
		}

		rewardAdsCallback = cb;
		if (Advertisement.IsReady ("rewardedVideo")) {
			Debug.Log ("LEO - SHOW REWARD AD START UNITY");
			ShowUnityAd ("rewardedVideo");
		} else if (IronSource.Agent.isRewardedVideoAvailable ()) {
			Debug.Log ("LEO - SHOW REWARD AD START IRONSRC");
			IronSource.Agent.showRewardedVideo ();
		}
		else if (AppLovin.IsIncentInterstitialReady()) {
			Debug.Log ("LEO - SHOW REWARD AD START APPLOVIN");
			AppLovin.ShowRewardedInterstitial();
		} else {
			Debug.Log ("LEO - SHOW REWARD AD START ALTERNATIVE");
			ShowInterstitial (true);
			isDisplayRewardIntersial = true;
		}

		m_bIsShowingAds = true;
	}

	Action intersialCallback = null;
	bool isDisplayRewardIntersial = false;

	/// <summary>
	/// Uses the same gate as ShowInterstitial and runs action only when that gate passes. A refused
	/// call here does not add to m_freePassInter.
	/// </summary>
	public void ShowInterstitialWithPopup(Action action, bool force = false)
	{
		if ((m_lastShowInter.AddSeconds (AD_INTERSTITIAL_INTERVAL) < DateTime.UtcNow && m_freePassInter >= AD_INTERSTITIAL_FREE) || force) {
			ShowInterstitial (force);
			if (action != null)
				action ();
		}
	}

	public void ShowInterstitial(bool force = false)
	{
		// Example: last ad at 10:00:00 UTC with the 120-second interval means unforced calls pass
		// only after 10:02:00 UTC.
		if ((m_lastShowInter.AddSeconds (AD_INTERSTITIAL_INTERVAL) < DateTime.UtcNow && m_freePassInter >= AD_INTERSTITIAL_FREE) || force) {
			// Unity "video" first, then IronSource; AppLovin is called last without a readiness
			// check.
			if (Advertisement.IsReady ("video")) {
				Debug.Log ("LEO - SHOW INTER AD START UNITY");
				ShowUnityAd ("video");
			}
			else if (IronSource.Agent.isInterstitialReady ()) {
				Debug.Log ("LEO - SHOW INTER AD START IRONSRC");
				IronSource.Agent.showInterstitial ();

                // The IronSource branch clears this state as soon as it shows, since
                // IronSource_onIntersialAdClose does not clear it.
                m_thisRewardType = AdsRewardType.NONE;

                m_bIsShowingAds = false;
			}
			else {
				Debug.Log ("LEO - SHOW INTER AD START APPLOVIN ALTERNATIVE");
				AppLovin.ShowInterstitial ();
			}

			Singleton_Template<TrackingManager>.Instance.sendTracking ("Show Inter Ads", 1);

			m_lastShowInter = DateTime.UtcNow;
		} else {
			// A refused request counts toward the AD_INTERSTITIAL_FREE threshold.
			m_freePassInter++;
		}
	}

	/// <summary>
	/// Handles AppLovin events passed in as strings. Display events pause time, audio and tracking;
	/// hide events resume them. Two independent if-chains then handle the rewarded events and the
	/// interstitial events, so one event can go through both chains.
	/// </summary>
	private void onAppLovinEventReceived(string ev)
	{
		Debug.Log ("KAI - Apploving receivent!!");
		Debug.Log (ev);

		// Exact matches here, while the chains below use Contains.
		if (string.Equals (ev, "DISPLAYEDINTER") || string.Equals (ev, "VIDEOBEGAN"))
		{
			Time.timeScale = 0;
			AudioListener.pause = true;
			Singleton_Template<TrackingManager>.Instance.sendTrackingGAProgression (GameAnalyticsSDK.GAProgressionStatus.Start, "ADS Applovin");
			Singleton_Template<TrackingManager>.Instance.sendTracking ("Start ADS Applovin");
		}

		if (string.Equals (ev, "HIDDENINTER") || string.Equals (ev, "HIDDENREWARDED"))
		{
			Time.timeScale = 1;
			AudioListener.pause = false;
			Singleton_Template<TrackingManager>.Instance.sendTrackingGAProgression (GameAnalyticsSDK.GAProgressionStatus.Complete, "ADS Applovin");
			Singleton_Template<TrackingManager>.Instance.sendTracking ("Complete ADS Applovin");
		}

		// The reward fires only on the approval event. A hidden-rewarded event afterwards reloads
		// the next ad and refuses a callback that no approval took (the ad was closed early).
		if (ev.Contains("REWARDAPPROVEDINFO"))
		{
			if (rewardAdsCallback != null)
			{
				rewardAdsCallback(true);
			}
			rewardAdsCallback = null;
		}

		else if (ev.Contains("LOADEDREWARDED"))
		{
			Debug.Log ("LEO - SHOW REWARD AD APPLOVIN LOADEDREWARDED");
		}

		else if (ev.Contains("LOADREWARDEDFAILED"))
		{
			Debug.Log ("LEO - SHOW REWARD AD APPLOVIN LOADREWARDEDFAILED");
		}

		else if (ev.Contains("HIDDENREWARDED"))
		{
			AppLovin.LoadRewardedInterstitial();
			if (rewardAdsCallback != null)
			{
				rewardAdsCallback(false);
			}
			rewardAdsCallback = null;
		}

		// HIDDENINTER preloads the next interstitial. If that interstitial stood in for a rewarded
		// ad, it also grants the reward.
		if (ev.Contains("DISPLAYEDINTER"))
		{
		}

		else if (ev.Contains("HIDDENINTER"))
		{
			AppLovin.PreloadInterstitial();

			if (isDisplayRewardIntersial) {
				isDisplayRewardIntersial = false;
				if (rewardAdsCallback != null)
				{
					rewardAdsCallback(true);
				}
				rewardAdsCallback = null;
			}
		}

        // Runs for every AppLovin event, load notifications included, so any event clears the
        // showing flag.
        m_thisRewardType = AdsRewardType.NONE;

        m_bIsShowingAds = false;
	}

	/// <summary>
	/// An empty zone becomes null so Unity Ads uses its default placement. Nothing happens if that
	/// placement is not ready. Time and audio are paused before Show, and AdCallbackhandler resumes
	/// them.
	/// </summary>
	public void ShowUnityAd(string zone = ""){
		m_currentUnityZone = zone;
		if (zone.Equals (string.Empty))
			zone = null;
		var options = new ShowOptions { resultCallback = AdCallbackhandler };

		if (Advertisement.IsReady (zone))
		{
			Time.timeScale = 0;
			AudioListener.pause = true;
			Singleton_Template<TrackingManager>.Instance.sendTrackingGAProgression (GameAnalyticsSDK.GAProgressionStatus.Start, "ADS Unity "+m_currentUnityZone);
			Singleton_Template<TrackingManager>.Instance.sendTracking ("Start ADS Unity "+m_currentUnityZone);

			Advertisement.Show(zone, options);
		}
	}

	/// <summary>
	/// State is reset at once, but the queued closures run later in Update. A Finished result
	/// rewards only when the closure's check passes.
	/// </summary>
	private void AdCallbackhandler(ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
			// reward
			Debug.Log ("LEO - SHOW REWARD AD UNITY SUCCESS");
			// Example: zone "rewardedVideo" finishing always rewards. Zone "video" rewards only as
			// the forced fallback from _showRewardedVideoAds with a callback still pending.
			if (m_currentUnityZone == "rewardedVideo" || (m_currentUnityZone == "video" && isDisplayRewardIntersial && rewardAdsCallback != null))
			{
				ExecuteOnMainThread.Enqueue (() => {
				Time.timeScale = 1;
				AudioListener.pause = false;
				Singleton_Template<TrackingManager>.Instance.sendTrackingGAProgression (GameAnalyticsSDK.GAProgressionStatus.Complete, "ADS Unity "+m_currentUnityZone);
				Singleton_Template<TrackingManager>.Instance.sendTracking ("Complete ADS Unity "+m_currentUnityZone+" Success");
				if (rewardAdsCallback != null)
					rewardAdsCallback(true);
				rewardAdsCallback = null;
				isDisplayRewardIntersial = false;
				});
			}
			else
			{
				ExecuteOnMainThread.Enqueue (() => {
				Time.timeScale = 1;
				AudioListener.pause = false;
				});
			}
			break;
		case ShowResult.Skipped:
			Debug.Log ("LEO - SHOW REWARD AD UNITY SKIPPED");
			ExecuteOnMainThread.Enqueue (() => {
			Time.timeScale = 1;
			AudioListener.pause = false;
			Singleton_Template<TrackingManager>.Instance.sendTrackingGAProgression (GameAnalyticsSDK.GAProgressionStatus.Complete, "ADS Unity");
			Singleton_Template<TrackingManager>.Instance.sendTracking ("Complete ADS Unity "+m_currentUnityZone+" Skipped");
			if (this.skipRewardAdCallback != null){
					this.skipRewardAdCallback();
					this.skipRewardAdCallback = null;
			}
			if (rewardAdsCallback != null)
			{
				rewardAdsCallback(false);
				rewardAdsCallback = null;
			}
			});
			break;
		case ShowResult.Failed:
			Debug.Log ("LEO - SHOW REWARD AD UNITY FAILED");
			ExecuteOnMainThread.Enqueue (() => {
			Time.timeScale = 1;
			AudioListener.pause = false;
			Singleton_Template<TrackingManager>.Instance.sendTrackingGAProgression (GameAnalyticsSDK.GAProgressionStatus.Complete, "ADS Unity");
			Singleton_Template<TrackingManager>.Instance.sendTracking ("Complete ADS Unity "+m_currentUnityZone+" Failed");
			if (rewardAdsCallback != null)
			{
				rewardAdsCallback(false);
				rewardAdsCallback = null;
			}
	        });
			break;
		}

		m_thisRewardType = AdsRewardType.NONE;

		m_bIsShowingAds = false;

		m_currentUnityZone = "";
	}

	/// <summary>
	/// Runs when IronSource grants a reward: calls the pending callback with true and clears the
	/// request state on the main thread.
	/// </summary>
	public void IronSource_onRewardAds(IronSourcePlacement placement)
	{
		ExecuteOnMainThread.Enqueue (() => {
			Debug.Log ("LEO - SHOW REWARD AD SUCCESS IRONSRC");
			Singleton_Template<TrackingManager>.Instance.sendTracking ("Complete ADS Ironsrc Success");
			if (rewardAdsCallback != null)
			{
				rewardAdsCallback(true);
				rewardAdsCallback = null;
			}

			m_thisRewardType = AdsRewardType.NONE;

			m_bIsShowingAds = false;
		});
	}

	public void IronSource_onAdsSkipped()
	{
		ExecuteOnMainThread.Enqueue (() => {
			Debug.Log ("LEO - SHOW REWARD AD SKIPPED IRONSRC");
			Singleton_Template<TrackingManager>.Instance.sendTracking ("Complete ADS Ironsrc Skipped");
			if (rewardAdsCallback != null)
			{
				rewardAdsCallback(false);
				rewardAdsCallback = null;
			}

			m_thisRewardType = AdsRewardType.NONE;

			m_bIsShowingAds = false;
		});
	}

	/// <summary>
	/// A close also reports false when the callback is still pending, so a close after the reward
	/// does not reach the caller.
	/// </summary>
	public void IronSource_onRewardAdsClosed()
	{
		ExecuteOnMainThread.Enqueue (() => {
			Debug.Log ("LEO - SHOW REWARD AD CLOSED IRONSRC");
			Singleton_Template<TrackingManager>.Instance.sendTracking ("Complete ADS Ironsrc Closed");
			if (rewardAdsCallback != null)
			{
				rewardAdsCallback(false);
				rewardAdsCallback = null;
			}

			m_thisRewardType = AdsRewardType.NONE;

			m_bIsShowingAds = false;
		});
	}

	/// <summary>
	/// Grants the reward only when the interstitial stood in for a rewarded ad; it leaves
	/// m_bIsShowingAds and m_thisRewardType unchanged.
	/// </summary>
	public void IronSource_onIntersialAdClose()
	{
		ExecuteOnMainThread.Enqueue (() => {
			Debug.Log ("LEO - SHOW Intersial AD CLOSED IRONSRC");
			Singleton_Template<TrackingManager>.Instance.sendTracking ("Complete ADS Ironsrc Closed");
			if (isDisplayRewardIntersial && rewardAdsCallback != null)
			{
				rewardAdsCallback(true);
				rewardAdsCallback = null;
				isDisplayRewardIntersial = false;
			}
		});
	}

	/// <summary>
	/// Interstitial readiness on Unity and IronSource also counts, since _showRewardedVideoAds can
	/// fall back to an interstitial.
	/// </summary>
	public bool IsRewardAdAvailable()
	{
		bool isRewardAvailable = false;

		if (Advertisement.IsReady("rewardedVideo") ||
			AppLovin.IsIncentInterstitialReady()      ||
			IronSource.Agent.isRewardedVideoAvailable ()||
			Advertisement.IsReady("video") ||
			IronSource.Agent.isInterstitialReady ())
		{
			isRewardAvailable = true;
		}

		return isRewardAvailable;
	}

}
