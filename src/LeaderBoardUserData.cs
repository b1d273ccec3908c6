/*
 * Holds one leaderboard row (id, rank, formatted score, name, profile string and avatar texture)
 * as plain read/write properties over private fields. The constructor's defaults act as
 * placeholders, so an entry built with no arguments reads as unknown and unranked.
 */
using UnityEngine;

public class LeaderBoardUserData
{
    /// <summary>
    /// Rank defaults to int.MaxValue, above any real rank, and it keeps that value when the local
    /// player has no score on a board.
    /// </summary>
    public LeaderBoardUserData(string playerID = "Unindetified", int playerRank = int.MaxValue, string playerScore = "xxxxx", string playerName = "Unknow", string playerProfile = "{fbID:-1}", Texture2D avatar = null)
    {
        m_playerName = playerName;
        m_playerRank = playerRank;
        m_playerScore = playerScore;
        m_playerId = playerID;
        m_playerProfile = playerProfile;
        m_avatar = avatar;
    }

    private string m_playerName;
    public string PlayerName
    {
        set
        {
            m_playerName = value;
        }
        get
        {
            return m_playerName;
        }
    }

    private int m_playerRank;
    public int PlayerRank
    {
        set
        {
            m_playerRank = value;
        }
        get
        {
            return m_playerRank;
        }
    }

    private string m_playerScore;
    public string PlayerScore
    {
        set
        {
            m_playerScore = value;
        }
        get
        {
            return m_playerScore;
        }
    }

    private string m_playerId;
    public string PlayerId
    {
        set
        {
            m_playerId = value;
        }
        get
        {
            return m_playerId;
        }
    }
    /// <summary>
    /// avatar
    /// </summary>
    private Texture2D m_avatar;
    /// <summary>
    /// Stays null until LoadUserAndDisplay assigns the loaded profile image.
    /// </summary>
    public Texture2D Avatar
    {
        set
        {
            m_avatar = value;
        }
        get
        {
            return m_avatar;
        }
    }

    private string m_playerProfile;
    public string PlayerProfile
    {
        set{
            m_playerProfile = value;
        }
        get{
            return m_playerProfile;
        }
    }
}
