/*
 * Wraps Google Play Games leaderboards behind a singleton. Init configures and activates the
 * platform once, signs the player in and raises initDoneCallback either way. GetLeaderBoardData
 * loads a board's top scores, signing in first if needed, and caches the result in
 * currentLeaderBoardData. LoadUserAndDisplay turns those scores into LeaderBoardUserData entries,
 * then fills in names and avatars from loaded profiles. LoadLocalUserDataAndDisplay builds the
 * local player's entry from the cache or from a fresh load. Results reach callers only through
 * callbacks.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Simple_Utility_Template;
using UnityEngine.SocialPlatforms;
using UnityEngine;
public class GoogleLeaderboard : Singleton_Template<GoogleLeaderboard> {
    /// <summary>
    /// Init Done Call Back
    /// </summary>
    public event Action initDoneCallback;
    #region Private Member

    /// <summary>
    /// Has Inited
    /// </summary>
    private bool hasInited = false;

    /// <summary>
    /// Current LeaderBoard Data
    /// </summary>
    private LeaderboardScoreData currentLeaderBoardData = null;
    /// <summary>
    /// Reused across calls to LoadUserAndDisplay: it is cleared and refilled each time, and this
    /// same list instance is handed to the callback.
    /// </summary>
    private List<LeaderBoardUserData> currentLeaderBoardUserData = new List<LeaderBoardUserData>();

    #endregion
    /// <summary>
    /// Init the google player service
    /// </summary>
    public void Init()
    {
        // A second call returns at once, so the platform is activated and sign-in is tried only
        // once, even if the first sign-in failed.
        if (hasInited)
        {
            return;
        }
        hasInited = true;
        // Builds a default configuration; the instance must be initialized before Activate makes
        // Play Games the Social platform.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();


        LoggerUtils.Log("Init Google Player Service");

        // The callback fires on both success and failure, so listeners must check
        // Social.localUser.authenticated themselves.
        Social.localUser.Authenticate((bool success) => {
            if (success)
            {
                LoggerUtils.Log("LeaderBoard Authenticate success");

            }
            else
            {
                LoggerUtils.Log("LeaderBoard Authenticate fail");
            }
            if (null != initDoneCallback)
            {
                initDoneCallback();
            }

        });
    }
    /// <summary>
    /// Update user score
    /// </summary>
    /// <param name="leaderBoardId"></param>
    /// <param name="score"></param>
    public void UpdateScore(string leaderBoardId, long score)
    {
        // When the player is not signed in, the score is dropped silently and no sign-in is
        // attempted.
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, leaderBoardId, (bool success) => {
                if (success)
                {
                    LoggerUtils.Log("Update Score Success");
                }
                else
                {
                    LoggerUtils.Log("Update Score Fail");
                }
            });
        }
    }
    /// <summary>
    /// Load User And Display
    /// </summary>
    public void LoadUserAndDisplay(string leaderBoardId,int topNum, System.Action<List<LeaderBoardUserData>> cb)
    {
        //Load Score Data From leaderboard
        GetLeaderBoardData(leaderBoardId, topNum,
            (LeaderboardScoreData data)=>
            {  
                //Clear Old Data
                currentLeaderBoardUserData.Clear();
                // Ids are collected in board order so that a single LoadUsers call fetches every
                // profile.
                List<string> userIds = new List<string>();

                //Collect Load From Google Info And Parse To local user structure
                foreach (var score in data.Scores)
                {
                    userIds.Add(score.userID);
                    // Each entry is created up front with the score's rank and formatted value;
                    // its name and avatar keep their defaults until the profiles arrive.
                    currentLeaderBoardUserData.Add(new LeaderBoardUserData(score.userID, score.rank, score.formattedValue));
                }

                Social.LoadUsers(userIds.ToArray(), (IUserProfile[] users) =>
                {
                    //Need to simple update name and avatar
                    foreach (var score in data.Scores)
                    {
                        // Each score scans the whole profile array, so a board of 10 scores with
                        // 10 profiles takes up to 100 id comparisons.
                        var profile = FindUser(users, score.userID);
                        // A player whose profile did not load keeps the entry's default name.
                        if (null == profile)
                        {
                            continue;
                        }

                        // Find returns the first entry with this id, and that entry is the object
                        // held in the shared list, so setting its name and avatar changes what cb
                        // receives.
                        var localUserData = currentLeaderBoardUserData.Find((LeaderBoardUserData lbUser) => { return lbUser.PlayerId == score.userID; });

                        localUserData.PlayerName = profile.userName;
                        localUserData.Avatar = profile.image;

                    }

                    // cb gets the shared list, which the next LoadUserAndDisplay call clears and
                    // refills.
                    if(null != cb)
                    {
                        cb(currentLeaderBoardUserData);
                    }
                });
            }
        );
    }

    /// <summary>
    /// The cached branch serves only the board GetLeaderBoardData loaded last; another board is
    /// loaded. Without a cache, only one top score is requested because just the local player's
    /// PlayerScore is read. A player without a score on the board stays unranked.
    /// </summary>
    public void LoadLocalUserDataAndDisplay(string leaderBoardId, System.Action<LeaderBoardUserData> cb)
    { 
        //Collect Local User 
        if (null == Social.localUser || null == currentLeaderBoardData || currentLeaderBoardData.Id != leaderBoardId)
        {
            // This load also overwrites currentLeaderBoardData, so a later call for the same board
            // takes the cached branch.
            GetLeaderBoardData(leaderBoardId, 1, (LeaderboardScoreData data) =>
            {
                LeaderBoardUserData userData = new LeaderBoardUserData();
                userData.PlayerName = Social.localUser.userName;
                userData.PlayerId = Social.localUser.id;
                // Rank then keeps its int.MaxValue default and score keeps the constructor's
                // placeholder text.
                if (null != data.PlayerScore)
                {
                    userData.PlayerRank = data.PlayerScore.rank;
                    userData.PlayerScore = data.PlayerScore.formattedValue;
                }
                if (null != cb)
                {
                    cb(userData);
                }
            });
        }
        else
        {
            if (null != currentLeaderBoardData)
            {
                LeaderBoardUserData userData = new LeaderBoardUserData();
                userData.PlayerName = Social.localUser.userName;
                userData.PlayerId = Social.localUser.id;
                if (null != currentLeaderBoardData.PlayerScore)
                {
                    userData.PlayerRank = currentLeaderBoardData.PlayerScore.rank;
                    userData.PlayerScore = currentLeaderBoardData.PlayerScore.formattedValue;
                }
                if (null != cb)
                {
                    cb(userData);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first profile whose id matches, or null when none does, including for an empty
    /// array.
    /// </summary>
    private IUserProfile FindUser(IUserProfile[] users, string userid)
    {
        foreach (var user in users)
        {
            if (user.id == userid)
            {
                return user;
            }
        }
        return null;
    }
    /// <summary>
    /// Get Leaderboard Data
    /// </summary>
    /// <param name="leaderBoardID"></param>
    /// <param name="topNum"></param>
    /// <param name="cb"></param>
    public void GetLeaderBoardData(string leaderBoardID, int topNum, System.Action<LeaderboardScoreData> cb)
    {
        // Both branches send the same LoadScores request: top scores, public collection, all-time
        // span, up to topNum entries.
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.LoadScores(leaderBoardID, LeaderboardStart.TopScores, topNum, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime,
                (LeaderboardScoreData data)=> {
                    // The data is cached before cb runs, so LoadLocalUserDataAndDisplay can reuse
                    // this board's data without another request.
                    currentLeaderBoardData = data;

                    if (null != cb)
                    {
                        cb(data);
                    }

                    // Logs validity and how many of the approximate total were returned, for
                    // example " approx:5000 have 10" for a 10-entry load.
                    LoggerUtils.Log("Leaderboard data valid: " + data.Valid);
                    LoggerUtils.Log(" approx:" + data.ApproximateCount + " have " + data.Scores.Length);
                }
            );
        }
        else
        {
            // When the player is not signed in, sign-in is tried first and scores load only on
            // success. On failure cb is never called, so callers get no result.
            Social.localUser.Authenticate((bool success) => {
                if (success)
                {
                    
                    PlayGamesPlatform.Instance.LoadScores(leaderBoardID, LeaderboardStart.TopScores, topNum, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime,
                        (LeaderboardScoreData data) => {
                            currentLeaderBoardData = data;
                            if (null != cb)
                            {
                                cb(data);
                            }

                            LoggerUtils.Log("Leaderboard data valid: " + data.Valid);
                            LoggerUtils.Log(" approx:" + data.ApproximateCount + " have " + data.Scores.Length);
                        }
                    );

                }
                else
                {
                    LoggerUtils.Log("2048 Authenticate fail");
                }

            });
        }

    }


}
