/*
 * Handles the rate prompt. Rate asks RatingManager to show the rating; when it calls back, the
 * dialog loads the gem reward, closes itself and opens the reward dialog. Cancel only closes the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;

public class RateDialog : MonoBehaviour {
    [SerializeField]
    int gem;

    Button btnCancel;
    Button btnRate;

    void Awake() {
        Transform bg = transform.Find("panel").Find("Frame");
        btnCancel = bg.Find("btn_cancel").GetComponent<Button>();
        btnRate = bg.Find("btn_rate").GetComponent<Button>();

        btnCancel.onClick.RemoveAllListeners();
        btnCancel.onClick.AddListener(() => { LostRewardRate(); });

        btnRate.onClick.RemoveAllListeners();
        btnRate.onClick.AddListener(() => { ClaimRewardRate(); });
    }

    public void ClaimRewardRate() {
        DoozyUI.UIManager.PlaySound(TypeSoundUI.sfxClaim.ToString());

        RatingManager.Instance.showRating("999999", () => {
            // The reward is set before the reward dialog is shown, so it opens with the gem amount
            // already in place.
            UITokenReward.Instance.InitReward(gem);

            LostRewardRate();

            DialogManager.Instance.ShowDialog(DialogIndex.Reward);
        });
    }

    public void LostRewardRate() {
        UIElement dialog = DialogManager.Instance.FindDialog(DialogIndex.Rating);
        DialogManager.Instance.HideDialog(dialog);
        
        // Also hides the Rating element of the MontersRun category through Doozy by name. The main
        // menu status element is then shown only when a current boost is set.
        UIManager.HideUiElement("Rating", "MontersRun");

        if (BoostControl.Instance.currentBoost != null)
            UIManager.ShowUiElement("MainMenu_status", "MontersRun");
    }
}
