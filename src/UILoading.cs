/*
 * Runs the startup loading screen: Awake starts the ad, leaderboard, tracking and statistics
 * services and object preloading, then two coroutines run side by side. CheckInternet decides
 * whether a network is reachable, while LoadingCoroutine polls five readiness conditions every
 * frame, adds 20 percent the first time each holds and draws the total on both the portrait and
 * landscape bars. At 100 percent it loads the MainGame_AfterLoad scene and then shows the black
 * panel dialog. Update animates the trailing dots of the loading label on its own.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using System;
using DoozyUI;

public class UILoading : MonoBehaviour
{
    #region Serialize Properties
    //Desgin Varibales
    [Header("Portrail")]
    TextMeshProUGUI portrail_ProgressText;
    TextMeshProUGUI portrail_LoadingText;
    Image portrail_LoadingProgressBar;
    [Header("Landscape")]
    TextMeshProUGUI landscape_ProgressText;
    TextMeshProUGUI landscape_LoadingText;
    Image landscape_LoadingProgressBar;
    #endregion
    /// <summary>
    /// Starts true, so the IAP step counts as done from the first poll; IAPManager_initDoneCallback
    /// only ever sets it true, on result code 0.
    /// </summary>
    bool iapInitDone = true;
    bool fbTrackingInitDone = false;
    bool leaderBoardInitDone = false;

    bool m_HasInternet = false;
    bool m_HasCheckNetworkDone = false;
    int loadingProgress = 0;
    int countDot = 0;
    /// <summary>
    /// Frames since the last dot change; Update advances the dots once it passes 30.
    /// </summary>
    int frameCount = 0;

    /// <summary>
    /// Start time for the 20-second ad timeout in LoadingCoroutine.
    /// </summary>
    DateTime m_timeCheckLoading;
    public string checkInternetUrl = "http://www.google.com";
    void InitUI()
    {
        // Children are found by name under "portrait" and "landscape"; every later update writes
        // both layouts.
        Transform portraitTrans = transform.Find("portrait");
        portrail_ProgressText = portraitTrans.Find("lblPercent").GetComponent<TextMeshProUGUI>();
        portrail_LoadingText = portraitTrans.Find("textLoading").GetComponent<TextMeshProUGUI>();
        portrail_LoadingProgressBar = portraitTrans.Find("bar").GetComponent<Image>();

        Transform landscapeTrans = transform.Find("landscape");
        landscape_ProgressText = landscapeTrans.Find("lblPercent").GetComponent<TextMeshProUGUI>();
        landscape_LoadingText = landscapeTrans.Find("textLoading").GetComponent<TextMeshProUGUI>();
        landscape_LoadingProgressBar = landscapeTrans.Find("bar").GetComponent<Image>();
    }
    private void Awake()
    {
        InitUI();
        AdsManager.Instance.InitAds();
        AltalixLeaderBoardServices.Instance.Init();
        // The leaderboard and tracking flags are set right after their init calls return, so those
        // steps count as done on the first poll.
        leaderBoardInitDone = true;
        TrackingManager.Instance.InitTracking();
        LocalStatisticsTracker.Instance.Load();
        fbTrackingInitDone = true;
        GameObjectPreloader.Fetch();
        LocalPlayerProfile playerProfile = LocalPlayerProfile.Instance;
        portrail_LoadingProgressBar.GetComponent<Image>().fillAmount = 0;
        landscape_LoadingProgressBar.GetComponent<Image>().fillAmount = 0;

        // Taken just before the coroutines start, so the ad timeout counts from the end of Awake.
        m_timeCheckLoading = DateTime.UtcNow;
        StartCoroutine(CheckInternet());
        StartCoroutine(LoadingCoroutine());
    }
    private void LeaderBoard_initDoneCallback()
    {
        leaderBoardInitDone = true;
    }
    private void IAPManager_initDoneCallback(int resCode)
    {
        if (resCode == 0)
        {
            iapInitDone = true;
        }
    }

    IEnumerator LoadingCoroutine()
    {
        bool isLoadingObjectDone = GameObjectPreloader.AllObjectsLoaded;
        bool isAdInitDone = true;

        isAdInitDone = AdsManager.Instance.IsRewardAdAvailable();
        bool hasCheckPreloadObject = false;
        bool hasCheckTracking = false;
        bool hasCheckIAP = false;
        bool hasCheckLeaderBoard = false;
        bool hasCheckAds = false;
        bool isTrackingInitDone = fbTrackingInitDone;
        // Each pass is one frame; the hasCheck flags let every condition add its 20 percent once,
        // so five conditions give exactly 100. Example: with preloading unfinished and no ad
        // ready, tracking, IAP and leaderboard give 60% until the other two arrive.
        do
        {
            isLoadingObjectDone = GameObjectPreloader.AllObjectsLoaded;
            if (isLoadingObjectDone && !hasCheckPreloadObject)
            {
                LoggerUtils.Log("************ Loading Object Done ************");
                hasCheckPreloadObject = true;
                loadingProgress += 20;
            }
            isTrackingInitDone = fbTrackingInitDone;
            if (isTrackingInitDone && !hasCheckTracking)
            {
                LoggerUtils.Log("************ Tracking Init Done ************");
                hasCheckTracking = true;
                loadingProgress += 20;
            }

            if (iapInitDone && !hasCheckIAP)
            {
                LoggerUtils.Log("************ IAP INIT Done ************");
                hasCheckIAP = true;
                loadingProgress += 20;
            }

            if (leaderBoardInitDone && !hasCheckLeaderBoard)
            {
                LoggerUtils.Log("************ LeaderBoard INIT Done ************");
                hasCheckLeaderBoard = true;
                loadingProgress += 20;
            }
            isAdInitDone = AdsManager.Instance.IsRewardAdAvailable();
            // Without internet no reward ad can be expected, so once the network check has
            // finished with no connection the ad step counts as done.
            if (m_HasCheckNetworkDone && !m_HasInternet)
            {
                isAdInitDone = true;
            }
            ////set timeoutAds
            if (!isAdInitDone)
            {
                // If the check is still running, or the network is up but no ad is ready, the ad
                // step completes 20 seconds after Awake anyway.
                if (DateTime.UtcNow.Subtract(m_timeCheckLoading).TotalSeconds > 20)
                {
                    isAdInitDone = true;
                }
            }

            if (isAdInitDone && !hasCheckAds)
            {
                LoggerUtils.Log("************ ADS INIT Done ************");
                hasCheckAds = true;
                loadingProgress += 20;
            }

            // The five one-time steps reach at most 100, so this clamp only guards the display.
            if (loadingProgress > 100)
            {
                loadingProgress = 100;
            }
            portrail_ProgressText.text = loadingProgress.ToString() + "%";
            landscape_ProgressText.text = loadingProgress.ToString() + "%";
            portrail_LoadingProgressBar.fillAmount = (float)loadingProgress / 100f;
            landscape_LoadingProgressBar.fillAmount = (float)loadingProgress / 100f;
            yield return new WaitForEndOfFrame();
        }
        while (loadingProgress < 100);
        // Reached after a frame has been drawn at 100%.
        StartCoroutine(LoadMainGame());
    }

    IEnumerator LoadMainGame()
    {
        AsyncOperation asyncLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MainGame_AfterLoad");
        // Waits until the scene finishes loading (LoaderManager.Instance asked before that would
        // create a stray, persistent LoaderManager).
        while (!asyncLoad.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        DialogManager.Instance.ShowDialog(DialogIndex.PanelBlack);
    }
    void Update()
    {
        frameCount++;
        // With frameCount reset to 0 each time, the dots change every 31 frames and cycle through
        // 1, 2, 3 and then 0 dots.
        if (frameCount > 30)
        {
            countDot++;
            if (countDot > 3)
            {
                countDot = 0;
            }
            portrail_LoadingText.text = "Now Loading";
            landscape_LoadingText.text = "Now Loading";
            for (int i = 0; i < countDot; i++)
            {
                portrail_LoadingText.text += ".";
                landscape_LoadingText.text += ".";
            }
            frameCount = 0;
        }
    }
    IEnumerator CheckInternet()
    {
        m_HasInternet = false;
        // Only LAN or carrier reachability triggers the request; otherwise no internet is recorded
        // at once.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
            Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            WWW request = new WWW(checkInternetUrl);
            // Yielding the WWW waits until the request finishes; any error text counts as no
            // internet.
            yield return request;
            if (!string.IsNullOrEmpty(request.error))
            {
                m_HasInternet = false;
            }
            else
            {
                m_HasInternet = true;
            }
            request.Dispose();
            // Set after m_HasInternet so LoadingCoroutine never sees a finished check with a stale
            // result.
            m_HasCheckNetworkDone = true;
        }
        else
        {
            m_HasCheckNetworkDone = true;
            m_HasInternet = false;
        }
    }
}
