/*
 * Finds the portrait back button among the buttons ViewManager collects, matching its exact object
 * name, and hooks it to play a close sound and hide this view's dialog.
 */
using DoozyUI;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class LeaderboardView : MonoBehaviour
{
    public string leaderboardID;
    public Button portrail_backBtn;

    /// <summary>
    /// Read-only access to the serialized leaderboardID.
    /// </summary>
    public string LeaderBoarID {
        get
        {
            return leaderboardID;
        }
    }

    void Start()
    {
        Button[] buttons = ViewManager.Instance.uIButtons;
        // If several buttons share the name, the last one in the array wins. If none match, the
        // value set in the inspector is kept.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].gameObject.name == "BackBtnLeaderboard_Portrail")
            {
                portrail_backBtn = buttons[i];
            }
        }

        if (portrail_backBtn != null)
        {
            portrail_backBtn.onClick.AddListener(BackToMainMenu);
        }
    }

    private void BackToMainMenu()
    {
        UIManager.PlaySound("sfxClose");
        Singleton<DialogManager>.Instance.HideDialog(GetComponent<UIElement>());
    }
}
