/*
 * Shows a leaderboard screen: a header with the local player's name, best score, rank badge and
 * avatar, plus a recycled list of the top entries. A refresh runs as a chain:
 * GetLocalUserDataFromServer submits the stored best score, OnReceivedLocalUserData fills the
 * header from the reply and requests the top 10 entries, and
 * OnReceivedGooglePlayServiceLeaderBoard stores them and resets the list. List models are created
 * on demand by CreateNewModel from currentLeaderBoard, so that list must be filled before the item
 * count is reset. The Facebook log-in button, shown only while the leaderboard service is not
 * authenticated, pushes name and profile and then starts the same refresh.
 */
using UnityEngine;
using frame8.ScrollRectItemsAdapter.Util;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using GameUtility;
using DoozyUI;
using TMPro;
using Facebook.Unity;


/// <summary>
/// Serializable so the list settings, including the item prefab, can be set in the inspector.
/// </summary>
[System.Serializable]
public class LeaderBoardParams : BaseParamsWithPrefabAndLazyData<LeaderBoardSlot> { }

/// <summary>
/// Per-row model handed to LeaderBoardItemViewHolder; playerScore is kept as a string and parsed to
/// an integer when the row is shown.
/// </summary>
public class LeaderBoardSlot
{
    public int playerRank;
    public string playerName;
    public string playerScore;
    public string playerProfile;
    public Texture2D playerAvatar;
    public Texture2D defaultAvatar;
}

public class UILeaderBoardScrollViewAdapter : SRIA<LeaderBoardParams, LeaderBoardItemViewHolder>
{
    #region Editable Scroll Params
    System.Action<GooglePlayGames.BasicApi.LeaderboardScoreData> onReceiveLeaderBoard;

    public Text playerNameText;
    public TextMeshProUGUI playerScoreText;

    public GameObject displayTop1;
    public GameObject displayTop2;
    public GameObject displayTop3;
    public GameObject displayTopOther;

    public LeaderboardView leaderboardView;
    public RawImage rawImage;
    public Texture2D defaultTexture;

    TextMeshProUGUI playerRankText;
    public Button logInFbBtn;
    #endregion

    #region Private Var
    /// <summary>
    /// Raw rows of the latest top-entries response; CreateNewModel indexes it by list position, so
    /// its order is the display order.
    /// </summary>
    List<LeaderBoardUserData> currentLeaderBoard = new List<LeaderBoardUserData>();
    #endregion

    #region Overrides

    protected override void Start()
    {
        // Assigned before base.Start() so the list's lazy data has a model factory from the start.
        _Params.NewModelCreator = (index) => CreateNewModel(index);
        base.Start(); // This will initialize the list view
        // Header badges stay hidden until OnReceivedLocalUserData shows the one for the player's
        // rank.
        displayTop1.SetActive(false);
        displayTop2.SetActive(false);
        displayTop3.SetActive(false);
        displayTopOther.SetActive(false);
        logInFbBtn.onClick.AddListener(HandleLogInFaceBook);
        logInFbBtn.gameObject.SetActive(!AltalixLeaderBoardServices.Instance.ISAuthenticated());
    }

    /// <summary>
    /// Chain: authenticate, fetch the social name, store it locally, push it to the leaderboard,
    /// then push the social profile, then refresh. The loading popup also closes when the name push
    /// fails, and the log-in button stays for another try.
    /// </summary>
    void HandleLogInFaceBook()
    {
        // The leaderboard ID for the name and profile pushes comes from the Leaderboard dialog's
        // view, while the refresh uses this adapter's leaderboardView.
        LeaderboardView lbView = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.Leaderboard).GetComponent<LeaderboardView>();
        UIElement loadingPopup = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.LoadingPopup);
        AltalixLeaderBoardServices.Instance.Authenticate((success) =>
        {
            if (success)
            {
                Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.LoadingPopup);
                FB.API("me?fields=name", HttpMethod.GET, (result) =>
                {
                    // The Graph API reply is read for its "name" entry, which becomes both the
                    // stored user name and the leaderboard display name.
                    var name = result.ResultDictionary["name"].ToString();
                    LocalStatisticsTracker.Instance.trackingData.playerData.userName = name;
                    LocalStatisticsTracker.Instance.Save();
                    AltalixLeaderBoardServices.Instance.UpdateName(lbView.leaderboardID, LocalStatisticsTracker.Instance.trackingData.playerData.userID, name, (ok) =>
                    {
                        if (ok)
                        {
                            logInFbBtn.gameObject.SetActive(false);
                            // The current Facebook user ID goes into a small JSON profile; rows
                            // parse it back into UserProfile to fetch that player's picture.
                            var fbProfile = "{\"fbID\":" + AccessToken.CurrentAccessToken.UserId + "}";
                            AltalixLeaderBoardServices.Instance.UpdateProfile(lbView.leaderboardID, LocalStatisticsTracker.Instance.trackingData.playerData.userID, fbProfile, (ok2) =>
                            {
                                // The refresh starts whatever the profile push reports, and the
                                // loading popup is hidden right after.
                                GetLocalUserDataFromServer();
                                Singleton<DialogManager>.Instance.HideDialog(loadingPopup, true);
                            });
                        }
                        else
                        {
                            Singleton<DialogManager>.Instance.HideDialog(loadingPopup, true);
                        }
                    });
                });
            }
            else
            {
                Singleton<DialogManager>.Instance.HideDialog(loadingPopup, true);
                UIPopupToast.Instance.ShowPopup("Log in facebook canceled");
            }
        });
    }

    protected override LeaderBoardItemViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new LeaderBoardItemViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex, true, true);

        return instance;
    }

    protected override void UpdateViewsHolder(LeaderBoardItemViewHolder newOrRecycled)
    {
        // Runs for new and recycled holders alike; UpdateViews reads the slot at the holder's
        // ItemIndex.
        newOrRecycled.UpdateViews(_Params);
    }
    #endregion


    #region Data Helpers

    private LeaderBoardSlot CreateNewModel(int index)
    {
        LeaderBoardSlot mdl = new LeaderBoardSlot();
        // index is the list position, so it stays below currentLeaderBoard.Count because that
        // count is what InitWithNewCount received.
        mdl.playerRank = currentLeaderBoard[index].PlayerRank;
        mdl.playerName = currentLeaderBoard[index].PlayerName;
        mdl.playerProfile = currentLeaderBoard[index].PlayerProfile;
        mdl.playerScore = currentLeaderBoard[index].PlayerScore;
        mdl.playerAvatar = currentLeaderBoard[index].Avatar;
        mdl.defaultAvatar = defaultTexture;
        return mdl;
    }

    #endregion
    //===============================GooglePlay Service===============================
    public void OnReceivedGooglePlayServiceLeaderBoard(List<LeaderBoardUserData> lbData)
    {
        LoggerUtils.Log("Recieve leaderboard data OK! : " + lbData.Count);
        currentLeaderBoard.Clear();
        currentLeaderBoard.AddRange(lbData);
        // Old models are dropped and the count reset so models are rebuilt lazily from the new
        // currentLeaderBoard rows; ResetItems then rebinds the visible rows.
        _Params.Data.Clear();
        _Params.Data.InitWithNewCount(lbData.Count);
        this.ResetItems(_Params.Data.Count, false, false);
        UIElement panelLoading = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.LoadingPopup);
        // This ends the refresh chain, closing the loading popup opened during log-in or
        // elsewhere.
        Singleton<DialogManager>.Instance.HideDialog(panelLoading, true);
    }

    public void GetLeaderBoardFromServer(int newCount)
    {
        // newCount is not used; the refresh always starts from the score submission, and the list
        // size comes from the response.
        GetLocalUserDataFromServer();
    }

    public void OnReceivedLocalUserData(LeaderBoardUserData lbData)
    {
        if (lbData == null)
        {
            LoggerUtils.LogError("Local User Data is Null");
            return;
        }
        Debug.LogError("Rank: " + lbData.PlayerRank);

        // Name and score come from the locally stored player data, not from lbData; only rank and
        // avatar come from the server reply.
        playerNameText.text = LocalStatisticsTracker.Instance.trackingData.playerData.userName;
        if (lbData.Avatar != null)
        {
            rawImage.texture = lbData.Avatar;
        }
        else
        {
            rawImage.texture = defaultTexture;
        }
        playerScoreText.text = LocalStatisticsTracker.Instance.trackingData.playerData.maxScore.ToString();

        // Ranks 1 to 3 get their own badge; everything else, including 0 or negative, uses the
        // generic badge. The badge of an earlier refresh is hidden first.
        displayTop1.SetActive(false);
        displayTop2.SetActive(false);
        displayTop3.SetActive(false);
        displayTopOther.SetActive(false);
        if (lbData.PlayerRank == 1)
        {
            displayTop1.gameObject.SetActive(true);
            playerRankText = displayTop1.GetComponentInChildren<TextMeshProUGUI>();
        }
        else if (lbData.PlayerRank == 2)
        {
            displayTop2.gameObject.SetActive(true);
            playerRankText = displayTop2.GetComponentInChildren<TextMeshProUGUI>();
        }
        else if (lbData.PlayerRank == 3)
        {
            displayTop3.gameObject.SetActive(true);
            playerRankText = displayTop3.GetComponentInChildren<TextMeshProUGUI>();
        }
        else
        {
            displayTopOther.gameObject.SetActive(true);
            playerRankText = displayTopOther.GetComponentInChildren<TextMeshProUGUI>();
        }

        // en-US grouping, so rank 1234 shows as "1,234".
        playerRankText.text = lbData.PlayerRank.ToString("N0", new System.Globalization.CultureInfo("en-US"));
        // The top 10 entries are requested only after the header is filled; a null lbData returns
        // above and stops the chain there.
        AltalixLeaderBoardServices.Instance.LoadLeaderBoard(leaderboardView.LeaderBoarID, 10, OnReceivedGooglePlayServiceLeaderBoard);
    }

    /// <summary>
    /// Submitting the score doubles as the request for the local user's rank; only on success does
    /// the header and list refresh follow. On failure the loading popup goes.
    /// </summary>
    public void GetLocalUserDataFromServer()
    {
        AltalixLeaderBoardServices.Instance.SubmitScore(leaderboardView.LeaderBoarID, LocalStatisticsTracker.Instance.trackingData.playerData.userID
            , LocalStatisticsTracker.Instance.trackingData.playerData.maxScore
            , LocalStatisticsTracker.Instance.trackingData.playerData.userName
            , (isSubmitDone, userData) =>
             {
                 if (isSubmitDone)
                 {
                     OnReceivedLocalUserData(userData);
                 }
                 else
                 {
                     LoggerUtils.LogError("CAnnot get leaderboard!!!");
                     UIElement panelLoading = Singleton<DialogManager>.Instance.FindDialog(DialogIndex.LoadingPopup);
                     Singleton<DialogManager>.Instance.HideDialog(panelLoading, true);
                 }
             });
    }
}
