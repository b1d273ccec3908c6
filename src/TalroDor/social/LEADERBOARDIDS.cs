namespace TalroDor.social
{
    /// <summary>
    /// The game's leaderboards (LeaderboardInit only holds the value).
    /// </summary>
    public enum LEADERBOARDIDS
    {
        HIGH_SCORE
    }
}
