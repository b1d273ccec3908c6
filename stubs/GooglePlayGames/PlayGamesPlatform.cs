// Stands in for the Google Play Games plugin: initialize/activate are kept and logged; leaderboards answer with the scores the device kept.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { TopScores }
    public enum LeaderboardCollection { Public }
    public enum LeaderboardTimeSpan { AllTime }

    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }

    public class LeaderboardScoreData
    {
        public string Id;
        public bool Valid;
        public ulong ApproximateCount;
        public IScore PlayerScore;
        public IScore[] Scores = new IScore[0];
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    // Activate makes it Social.Active; the social calls go to a local platform of its own (see Social.cs).
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>
        /// Never read here, whereas in the plugin it turns on the plugin's debug logging.
        /// </summary>
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; private set; }
        readonly Local m_local = new Local();

        /// <summary>
        /// The configuration is ignored here, whereas the plugin sets up its client from it.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = Instance ?? new PlayGamesPlatform();
            Debug.Log("[PlayGames] initialize");
        }

        public static PlayGamesPlatform Activate()
        {
            InitializeInstance(new PlayGamesClientConfiguration());
            Social.Active = Instance;
            Debug.Log("[PlayGames] activate");
            return Instance;
        }

        // The top rowCount scores kept on this device, and the player's own (null when they have none).
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            // start, collection and timeSpan only reach the log here, whereas the plugin uses them
            // to choose which scores come back.
            Debug.Log("[PlayGames] load scores " + leaderboardId + " " + start + " " + rowCount + " " + collection + " " + timeSpan);
            IScore[] all = m_local.Board(leaderboardId);
            callback?.Invoke(new LeaderboardScoreData { Id = leaderboardId, Valid = true, ApproximateCount = (ulong)all.Length, Scores = all.Take(rowCount).ToArray(),
                PlayerScore = all.FirstOrDefault(s => s.userID == m_local.localUser.id) });
        }

        public ILocalUser localUser => m_local.localUser;
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => m_local.LoadUsers(userIDs, callback);
        public void ReportScore(long score, string board, Action<bool> callback) => m_local.ReportScore(score, board, callback);
        public void ShowAchievementsUI() => m_local.ShowAchievementsUI();
        public void ShowLeaderboardUI() => m_local.ShowLeaderboardUI();
        public void Authenticate(ILocalUser user, Action<bool> callback) => m_local.Authenticate(user, callback);
        public void LoadScores(ILeaderboard board, Action<bool> callback) => m_local.LoadScores(board, callback);
    }
}
