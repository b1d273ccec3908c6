/*
 * Wraps Unity's Social API around one leaderboard held in the static lb field. It covers signing
 * in the local user, reporting scores, opening the platform UIs, and turning scores into
 * LeaderBoardUserData records. lb is not assigned here, and LoadUsersProfile reads lb.scores as
 * they stand, while GetScoreUser calls LoadScores itself. Score reporting and the achievements UI
 * start authentication instead when the user is not signed in. The default leaderboard id is kept
 * in PlayerPrefs, and LeaderboardInit holds ids for one frame before destroying its GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
namespace TalroDor.social
{
    public class LeaderboardInit : MonoBehaviour
    {
        public LEADERBOARDIDS leaderboardIds;

        public void SetLEADERBORDIDS(LEADERBOARDIDS leaderboardIds) {
            this.leaderboardIds = leaderboardIds;
        }
        /// <summary>
        /// Waits one frame and then destroys the whole GameObject, so leaderboardIds can only be
        /// read before that.
        /// </summary>
        IEnumerator Start()
        {
            yield return 0;
            Destroy(gameObject);
        }
    }
    public static class LeaderboardManager
    {
        public static ILeaderboard lb;
        /// <summary>
        /// The same list object is cleared and refilled on each load and passed to every callback,
        /// so a list a caller kept from an earlier load changes too.
        /// </summary>
        public static List<LeaderBoardUserData> leaderBoardUserDatas;
        private static List<string> usersID = new List<string>();
        /// <summary>
        /// Static, so it keeps the last load's local record; if a load processes no entry, the
        /// callback gets that old value, or null before any load.
        /// </summary>
        static LeaderBoardUserData userLocalData;
        static Action<bool> sl;
        static Action<bool> sm;
        static Action<bool> sn;
        public static bool LEADERBOARD_INIT_IS_INITIALIZED = false;
        /// <summary>
        /// Stored under a fixed PlayerPrefs key; the setter logs and saves at once, and the int
        /// overload of ReportScore reads it.
        /// </summary>
        public static string LEADERBOARDID
        {
            get
            {
                return PlayerPrefs.GetString("__LEADERBOARDID");
            }
            set
            {
                LoggerUtils.Log("setting leaderboard id = " + value);
                PlayerPrefs.SetString("__LEADERBOARDID", value);
                PlayerPrefs.Save();
            }

        }


        public static void Init()
        {
        }

        /// <summary>
        /// Both branches end in LoadProfile; the unauthenticated branch calls Init first.
        /// </summary>
        public static void LoadUsersProfile(int topNum, Action<List<LeaderBoardUserData>, LeaderBoardUserData> cb)
        {
            if (Social.localUser.authenticated)
            {
                Debug.Log("Da xac thuc");
                LoadProfile(topNum, cb);
            }
            else
            {
                Debug.Log("Chua xac thuc");
                Init();
                LoadProfile(topNum, cb);
            }


        }

        /// <summary>
        /// Copies the top entries of lb.scores with placeholder names, then fills names and avatars
        /// once Social.LoadUsers answers, and hands the list plus the local player's record to cb.
        /// </summary>
        private static void LoadProfile(int topNum, Action<List<LeaderBoardUserData>, LeaderBoardUserData> cb)
        {
            if (leaderBoardUserDatas != null)
            {
                leaderBoardUserDatas.Clear();
            }
            else
            {
                leaderBoardUserDatas = new List<LeaderBoardUserData>();
            }

            if(usersID != null)
            {
                usersID.Clear();
            }else
            {
                usersID = new List<string>();
            }


            int total = lb.scores.Count();
            for (var i = 0; i < total; i++)
            {
                // The loop still walks every score but keeps only the first topNum. With 10 scores
                // and topNum 3 it keeps 3, and with topNum 20 it keeps all 10.
                if (i < topNum)
                {
                    IScore score = lb.scores[i];

                    usersID.Add(lb.scores[i].userID);

                    // The list shows formattedValue, while the local record below takes the raw
                    // score.value.
                    leaderBoardUserDatas.Add(new LeaderBoardUserData(score.userID, score.rank, score.formattedValue, "Unknow", "{fbID:-1}"));
                }


            }
            Social.LoadUsers(usersID.ToArray(), (users) =>
            {
                bool localFound = false;
                // Users outside the top entries were never loaded, so FindUser returns null for
                // them and they are skipped, along with any local entry ranked below topNum.
                foreach (var score in lb.scores)
                {
                    IUserProfile user = FindUser(users, score.userID);
                    LeaderBoardUserData lbData = leaderBoardUserDatas.Find(lbUser =>
                    {
                        return lbUser.PlayerId == score.userID;
                    });
                    if (user == null || lbData == null)
                        continue;
                    lbData.PlayerName = user.userName;
                    lbData.Avatar = user.image;

                    // When the local entry comes after other entries, the placeholder they built
                    // is reused and overwritten with the real rank and score.
                    if (score.userID == Social.localUser.id)
                    {
                        localFound = true;
                        if (userLocalData == null)
                        {
                            userLocalData = new LeaderBoardUserData("Unindetified", int.MaxValue, "xxxxx", "Unknow", "{fbID:-1}");
                        }
                        userLocalData.PlayerId = score.userID;
                        userLocalData.PlayerName = user.userName;
                        userLocalData.PlayerScore = score.value.ToString();
                        userLocalData.PlayerRank = score.rank;
                    }
                    else if (!localFound)
                    {
                        // A rank of 100000 and a score of "0" stand for "not on the board", until the
                        // local player's own score comes. GetScoreUser uses the same values.
                        userLocalData = new LeaderBoardUserData("Unindetified", int.MaxValue, "xxxxx", "Unknow", "{fbID:-1}");
                        userLocalData.PlayerId = Social.localUser.id;
                        userLocalData.PlayerName = Social.localUser.userName;
                        userLocalData.PlayerScore = "0";
                        userLocalData.PlayerRank = 100000;
                    }
                }
                if(cb!=null)
                cb(leaderBoardUserDatas, userLocalData);

           

            });
        }

        /// <summary>
        /// Linear search by id, returning null when no profile matches.
        /// </summary>
        private static IUserProfile FindUser(IUserProfile[] users, string userid)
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
        /// The callback gets the local user's score and rank, or "0" and 100000 when they are not
        /// among the loaded scores. The load result is ignored.
        /// </summary>
        public static void GetScoreUser(Action<string,int> callback)
        {
            string score = "0";
            int rank = 100000;
            // The callback runs inside the LoadScores completion, not before GetScoreUser returns.
            lb.LoadScores((bool result) =>
            {
                foreach (var s in lb.scores)
                {
                    Debug.Log("Scores in leaderboard: " + s.value);
                    Debug.Log(s.userID + " " + Social.localUser.id);
                    // Fires the callback once for each entry matching the local id.
                    if (s.userID == Social.localUser.id)
                    {
                        score = s.value.ToString();
                        rank = s.rank;
                        if (callback != null)
                        {
                            callback(score, rank);
                        }

                    }
                }
                // The fallback runs only when no entry matched, so the callback never gets both a
                // real score and the defaults.
                if (callback != null && !lb.scores.Any(s => s.userID == Social.localUser.id))
                {
                    callback(score, rank);
                }
            });
        }

        public static Texture2D GetUserImage()
        {
            return Social.localUser.image;
        }

        /// <summary>
        /// Only logs whether sign-in worked; callers that fell back here must try their action
        /// again afterwards.
        /// </summary>
        public static void AuthAndroid()
        {
            Social.localUser.Authenticate((bool success) =>
            {
                Debug.Log("AuthAndroid success = " + success);
            });

        }

        /// <summary>
        /// Both handlers only log.
        /// </summary>
        static void serviceNotReadyHandler(string error)
        {
            Debug.Log("Service is not ready");

        }

        static void serviceReadyHandler()
        {
            Debug.Log("Service is ready");
        }

        public static void ProcessAuthentication(bool success)
        {
        }


        public static string Getname()
        {

            return Social.localUser.userName;
        }
        /// <summary>
        /// Unlike ShowAchievementsUI, this does not check sign-in first.
        /// </summary>
        public static void ShowLeaderboardUI()
        {
                Social.ShowLeaderboardUI();

        }
        /// <summary>
        /// When not signed in, this starts sign-in and shows nothing.
        /// </summary>
        public static void ShowAchievementsUI()
        {
            if (IsInitialized())
                Social.ShowAchievementsUI();
            else
            {
                AuthAndroid();
            }
        }
        public static bool IsInitialized()
        {

            return Social.localUser.authenticated;
        }

        /// <summary>
        /// The score goes to the given leaderboard id. When not signed in, the score is dropped
        /// rather than queued, and sign-in starts instead.
        /// </summary>
        public static void ReportScore(string leaderboardID, int score)
        {
            if (IsInitialized())
            {
                Social.Active.ReportScore(score, leaderboardID, success =>
                {
                    if (success)
                    {
                        Debug.Log("Update Score Success");
                    }
                    else
                    {
                        Debug.Log("Update Score Fail");
                    }
                });
            }
            else {
                AuthAndroid();
            }
        }
        /// <summary>
        /// Same as the overload above but posts to the stored LEADERBOARDID.
        /// </summary>
        public static void ReportScore(int score)
        {
            if (IsInitialized())
            {
                Social.Active.ReportScore(score, LEADERBOARDID, success =>
                {
                    if (success)
                    {
                        Debug.Log("Update Score Success");
                    }
                    else
                    {
                        Debug.Log("Update Score Fail");
                    }
                });
            }
            else {
                AuthAndroid();
            }
        }

    }

}
