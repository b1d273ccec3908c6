// Stands in for UnityEngine.Social and UnityEngine.SocialPlatforms: a local platform that keeps what is called,
// signs nobody in (callbacks get false) and has no scores. Social.Active can be replaced (Play Games does).
using System;
using System.Collections.Generic;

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
        string id { get; }
        IScore[] scores { get; }
        void LoadScores(Action<bool> callback);
    }
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        void Authenticate(ILocalUser user, Action<bool> callback);
        void LoadScores(ILeaderboard board, Action<bool> callback);
        bool GetLoading(ILeaderboard board);
    }

    public class LocalUser : ILocalUser
    {
        public string userName => "";
        public string id => "";
        public Texture2D image => null;
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback) => Social.Active.Authenticate(this, callback);
    }

    public class Leaderboard : ILeaderboard
    {
        public string id => "";
        public IScore[] scores => new IScore[0];
        public void LoadScores(Action<bool> callback) => Social.Active.LoadScores(this, callback);
    }

    // The local platform: records every call in Calls and answers as an offline, signed-out device.
    public class Local : ISocialPlatform
    {
        public readonly List<string> Calls = new List<string>();
        readonly LocalUser m_User = new LocalUser();
        public ILocalUser localUser => m_User;
        void Log(string call) { Calls.Add(call); Debug.Log("Social: " + call); }
        public void Authenticate(ILocalUser user, Action<bool> callback) { Log("Authenticate"); callback?.Invoke(false); }
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { Log("LoadUsers " + string.Join(",", userIDs)); callback?.Invoke(new IUserProfile[0]); }
        public void ReportScore(long score, string board, Action<bool> callback) { Log("ReportScore " + board + " " + score); callback?.Invoke(false); }
        public void LoadScores(string leaderboardID, Action<IScore[]> callback) { Log("LoadScores " + leaderboardID); callback?.Invoke(new IScore[0]); }
        public void LoadScores(ILeaderboard board, Action<bool> callback) { Log("LoadScores " + board.id); callback?.Invoke(false); }
        public bool GetLoading(ILeaderboard board) => false;
        public ILeaderboard CreateLeaderboard() { Log("CreateLeaderboard"); return new Leaderboard(); }
        public void ShowAchievementsUI() => Log("ShowAchievementsUI");
        public void ShowLeaderboardUI() => Log("ShowLeaderboardUI");
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();
        public static ILocalUser localUser => Active.localUser;
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => Active.LoadUsers(userIDs, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) => Active.LoadScores(leaderboardID, callback);
        public static ILeaderboard CreateLeaderboard() => Active.CreateLeaderboard();
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
