// Stands in for UnityEngine.Social and UnityEngine.SocialPlatforms: a local platform that keeps what is called,
// signs in the device's player named by environment variables and keeps their scores. Social.Active can be replaced (Play Games does).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }
    public interface IScore
    {
        long value { get; }
        string userID { get; }
        string formattedValue { get; }
        int rank { get; }
    }
    public interface ILeaderboard
    {
        string id { get; set; }
        IScore[] scores { get; }
        void LoadScores(Action<bool> callback);
    }
    /// <summary>
    /// Unity's interface also holds achievement calls such as ReportProgress and LoadAchievements;
    /// a platform set into Social.Active here needs only these members.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        void Authenticate(ILocalUser user, Action<bool> callback);
        void LoadScores(ILeaderboard board, Action<bool> callback);
    }

    public class LocalUser : ILocalUser
    {
        internal string m_id = "", m_name = "";
        public string userName => m_name;
        public string id => m_id;
        public Texture2D image => null;
        public bool authenticated { get; internal set; }
        public void Authenticate(Action<bool> callback) => Social.Active.Authenticate(this, callback);
    }

    public class Score : IScore
    {
        public long value { get; internal set; }
        public string userID { get; internal set; }
        public string formattedValue => value.ToString();
        public int rank { get; internal set; }
    }

    public class Leaderboard : ILeaderboard
    {
        internal IScore[] m_scores = new IScore[0];
        public string id { get; set; } = "";
        public IScore[] scores => m_scores;
        public void LoadScores(Action<bool> callback) => Social.Active.LoadScores(this, callback);
    }

    // The local platform: records every call in Calls and answers as this device. Sign-in succeeds when
    // SOCIAL_USER_ID (and SOCIAL_USER_NAME) are set; a signed-in player's best score per board is kept.
    public class Local : ISocialPlatform
    {
        public readonly List<string> Calls = new List<string>();
        readonly LocalUser m_User = new LocalUser();
        readonly Dictionary<string, Dictionary<string, long>> m_boards = new Dictionary<string, Dictionary<string, long>>();
        readonly Dictionary<string, string> m_names = new Dictionary<string, string>();
        // Set by a test only: LoadUsers also answers the other players who signed in on this device.
        public bool OthersKnown;
        public ILocalUser localUser => m_User;
        void Log(string call) { Calls.Add(call); Debug.Log("Social: " + call); }
        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            Log("Authenticate");
            string id = Environment.GetEnvironmentVariable("SOCIAL_USER_ID");
            m_User.authenticated = !string.IsNullOrEmpty(id);
            m_User.m_id = id ?? "";
            m_User.m_name = Environment.GetEnvironmentVariable("SOCIAL_USER_NAME") ?? m_User.m_id;
            if (m_User.authenticated) m_names[m_User.m_id] = m_User.m_name;
            callback?.Invoke(m_User.authenticated);
        }
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            Log("LoadUsers " + string.Join(",", userIDs));
            if (OthersKnown)
                callback?.Invoke(userIDs.Where(m_names.ContainsKey).Select(id => (IUserProfile)new LocalUser { m_id = id, m_name = m_names[id] }).ToArray());
            else
                callback?.Invoke(m_User.authenticated && Array.IndexOf(userIDs, m_User.id) >= 0 ? new IUserProfile[] { m_User } : new IUserProfile[0]);
        }
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Log("ReportScore " + board + " " + score);
            if (m_User.authenticated)
            {
                if (!m_boards.TryGetValue(board, out var scores)) m_boards[board] = scores = new Dictionary<string, long>();
                scores[m_User.id] = scores.TryGetValue(m_User.id, out long best) ? Math.Max(best, score) : score;
            }
            callback?.Invoke(m_User.authenticated);
        }
        // The board's scores, best first, ranked from 1.
        internal IScore[] Board(string board)
        {
            if (!m_boards.TryGetValue(board, out var scores)) return new IScore[0];
            int rank = 0;
            return scores.OrderByDescending(s => s.Value).Select(s => (IScore)new Score { userID = s.Key, value = s.Value, rank = ++rank }).ToArray();
        }
        public void LoadScores(ILeaderboard board, Action<bool> callback)
        {
            Log("LoadScores " + board.id);
            if (board is Leaderboard l) l.m_scores = Board(board.id);
            callback?.Invoke(m_User.authenticated);
        }
        public void ShowAchievementsUI() => Log("ShowAchievementsUI");
        public void ShowLeaderboardUI() => Log("ShowLeaderboardUI");
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    /// <summary>
    /// Unity's Social also has ReportProgress, LoadScores by board id and CreateLeaderboard; this
    /// one offers only the calls below.
    /// </summary>
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();
        public static ILocalUser localUser => Active.localUser;
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => Active.LoadUsers(userIDs, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
