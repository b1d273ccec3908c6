/*
 * Binds one row of a recycling leaderboard list to a LeaderBoardSlot. CollectViews caches the
 * row's child widgets once, and UpdateViews rewrites every widget each time the row is bound,
 * because a recycled row still shows the previous player's badge and avatar. The row shows the
 * name, a grouped score, one rank badge and an avatar that starts as the slot's default texture.
 * When the slot's profile JSON parses to a UserProfile, the picture for its fbID comes from a
 * static cache shared by all rows, or it is fetched asynchronously and then cached.
 */
using UnityEngine;
using UnityEngine.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using System.Globalization;
using TMPro;
using System.Collections.Generic;
using GameUtility;

public class LeaderBoardItemViewHolder : BaseItemViewsHolder
{
    #region Private Properties
    private Text playerName;
    private TextMeshProUGUI playerScore;
    private TextMeshProUGUI playerRank;
    GameObject displayTop1;
    GameObject displayTop2;
    GameObject displayTop3;
    GameObject displayOther;
    RawImage avatar;
    /// <summary>
    /// Static, so every row reuses a picture already fetched for the same fbID; entries are added
    /// on download and never removed here.
    /// </summary>
    static Dictionary<string, Texture2D> fbAvatar = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Slot bound most recently; the download callback compares against it to tell whether the row
    /// has since been rebound.
    /// </summary>
    LeaderBoardSlot m_dataModel;
    #endregion

    public class UserProfile
    {
        public string fbID;
    }

    public override void CollectViews()
    {
        base.CollectViews();
        // Children are located by name under the row's root, so renaming them in the prefab breaks
        // this lookup. playerRank is not cached here because its text lives in whichever badge
        // UpdateViews activates.
        playerName = root.Find("lblName").GetComponentInChildren<Text>();
        playerScore = root.Find("panel_brain").GetComponentInChildren<TextMeshProUGUI>();
        displayTop1 = root.Find("top_1").gameObject;
        displayTop2 = root.Find("top_2").gameObject;
        displayTop3 = root.Find("top_3").gameObject;
        displayOther = root.Find("top_others").gameObject;
        avatar = root.Find("RawImage").GetComponent<RawImage>();
    }

    public void UpdateViews(LeaderBoardParams p)
    {
        // All four badges are hidden first so exactly one is active after the rank branch below.
        displayTop1.gameObject.SetActive(false);
        displayTop2.gameObject.SetActive(false);
        displayTop3.gameObject.SetActive(false);
        displayOther.gameObject.SetActive(false);

        var dataModel = p.Data[ItemIndex];
        m_dataModel = dataModel;

        playerName.text = dataModel.playerName;

        // playerScore must hold a plain integer string; for example "1234567" is shown as
        // "1,234,567" with en-US grouping.
        int score = int.Parse(dataModel.playerScore);
        playerScore.text = score.ToString("N0", new CultureInfo("en-US"));

        if (dataModel.playerRank == 1)
        {
            displayTop1.gameObject.SetActive(true);
            playerRank = displayTop1.GetComponentInChildren<TextMeshProUGUI>();
        }
        else if (dataModel.playerRank == 2)
        {
            displayTop2.gameObject.SetActive(true);
            playerRank = displayTop2.GetComponentInChildren<TextMeshProUGUI>();
        }
        else if (dataModel.playerRank == 3)
        {
            displayTop3.gameObject.SetActive(true);
            playerRank = displayTop3.GetComponentInChildren<TextMeshProUGUI>();
        }
        else
        {
            displayOther.gameObject.SetActive(true);
            playerRank = displayOther.GetComponentInChildren<TextMeshProUGUI>();
        }

        playerRank.text = dataModel.playerRank.ToString();
        // The default shows while a picture downloads, and stays when the profile is empty or
        // yields no picture.
        avatar.texture = m_dataModel.defaultAvatar;
        string profileData = dataModel.playerProfile;
        if (profileData.Length > 0)
        {
            try
            {
                UserProfile profile = JsonUtility.FromJson<UserProfile>(profileData);
                if (profile != null)
                {
                    UpdateFBAvatar(profile.fbID);
                }
                else
                {
                    avatar.texture = m_dataModel.defaultAvatar;
                }

            }
            catch
            {
                LoggerUtils.LogError("Parse json error!!");
            }
        }
    }

    void UpdateScores(LeaderBoardSlot dataModel)
    {
    }

    void UpdateFBAvatar(string fbID)
    {
        // Captured now because the callback may run after this row is rebound to another slot.
        RawImage saveAvatar = avatar;
        LeaderBoardSlot saveModel = m_dataModel;
        if (fbAvatar.ContainsKey(fbID))
        {
            saveAvatar.texture = fbAvatar[fbID];
        }
        else
        {
            FBHelper.GetFBProfiePicWithID(fbID, (texture) =>
            {
                Debug.Log("CALL FB GEt Profile pic!!");
                // The row may have been recycled to another player by the time the picture
                // arrives; then it keeps that player's avatar. A failed download (no picture)
                // keeps the default avatar.
                if (texture == null)
                {
                    return;
                }
                fbAvatar[fbID] = texture;
                if (saveModel == m_dataModel)
                {
                    saveAvatar.texture = texture;
                }
            });
        }
    }

    void UpdateFriendsAvatars(LeaderBoardSlot dataModel, LeaderBoardParams p)
    {
    }
}
