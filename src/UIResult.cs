/*
 * Runs the result dialog shown after a run. InitUI on Awake finds the labels and buttons by child
 * path, and Start wires the button clicks. StartInit zeroes the labels and shows the ad button
 * again. InitScore tweens the mission progress and then the run's gold into the labels, decides
 * whether a rating prompt may follow, reboots the mission, adds the gold to the saved total and
 * saves. PlayAgain resets the game, shows the rating dialog if InitScore allowed it, and returns
 * to the main menu. currentMissionFailed must be set before InitScore runs, as UISecondChance.Skip
 * does.
 */
using CodeSmile.Extension;
using DoozyUI;
using Firebase.Analytics;
using Simple_Utility_Template;
using SIS;
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIResult : MonoBehaviour
{
    /// <summary>
    /// Set only in InitScore and read only in ShowRateUI, so the rating dialog can follow only a
    /// run that beat the saved highest brain count.
    /// </summary>
    private bool canShowRate = false;
    public MissionInfo currentMissionFailed;

    public Button btnIAP;

    private Transform frameTop_Portrail;

    [Header("Portrail")] private TextMeshProUGUI txtScore_Portrail, txtGoldCollect_Portrail, detail_Portrail;
    private Button btnAds_Portrail;
    private Button btnShop_Portrail, btnPlayAgain_Portrail;
    /// <summary>
    /// Starts at 2 so the first qualifying new high score passes the even check, and rises on each
    /// new high score, so the prompt is eligible every other time: 2 yes, 3 no, 4 yes. The counter
    /// lives on this instance and is not saved.
    /// </summary>
    int countShow = 2;

    void Awake()
    {
        InitUI();
    }

    private void Start()
    {
        // Clearing first leaves each button with only the handler added here.
        btnAds_Portrail.onClick.RemoveAllListeners();
        btnAds_Portrail.onClick.AddListener(() => { UIManager.PlaySound("sfxPurchase"); ShowAdsAndGetCoin(25); });
        btnShop_Portrail.onClick.RemoveAllListeners();
        btnShop_Portrail.onClick.AddListener(MoveToShop);

        btnPlayAgain_Portrail.onClick.RemoveAllListeners();
        btnPlayAgain_Portrail.onClick.AddListener(PlayAgain);
        btnIAP.onClick.RemoveAllListeners();
        btnIAP.onClick.AddListener(() => { DialogManager.Instance.ShowDialog(DialogIndex.IAP); });
    }

    /// <summary>
    /// Shows the ad button again after ShowAdsAndGetCoin hid it, and resets both labels to 0 before
    /// InitScore tweens them.
    /// </summary>
    public void StartInit() {
        btnAds_Portrail.gameObject.SetActive(true);
        UpdateScore(0f);
        UpdateGold(0f);
    }


    public void RebootMission() {
        MissionTargetManager.Instance.RebootMission();
    }

    public void InitScore()
    {
        int curScore = 0, curGold = 0;
        // Puts target1 in place of "%d" in the progress text, so "Kill %d zombies" with a target
        // of 30 reads "Kill 30 zombies".
        detail_Portrail.text = currentMissionFailed.detailProgress.Replace("%d", currentMissionFailed.target1.ToString());
        // Two chained 0.5 s tweens: the score counts from 0 up to the mission's doing value, and
        // only when that finishes does gold count up to GoldCollected. Each frame passes a float
        // to UpdateScore or UpdateGold.
        LeanTween.value(curScore, currentMissionFailed.doing, 0.5f).setOnUpdate(UpdateScore).setOnComplete(() =>
        {
            LeanTween.value(curGold, LocalPlayerProfile.Instance.gameResultData.GoldCollected, 0.5f).setOnUpdate(UpdateGold);
        });
        canShowRate = false;
        // Only a strictly higher count is a new high. An equal score takes the else branch, which
        // resets the top frame scale to one.
        if (LocalPlayerProfile.Instance.gameResultData.BrainCollected > LocalPlayerProfile.Instance.gameData.LastHighestBrain)
        {
            // A prompt needs the tutorial done, a previous high score other than 0 (so the first
            // score ever recorded never prompts), no rating given yet, and an even countShow.
            if (LocalPlayerProfile.Instance.gameData.HasDoneTutorial && LocalPlayerProfile.Instance.gameData.LastHighestBrain != 0 && !LocalPlayerProfile.Instance.gameData.IsRate && countShow % 2 == 0) {
                canShowRate = true;
            }
            countShow++;
            // The new high is set in memory here and written to storage by SaveCommonData below.
            LocalPlayerProfile.Instance.gameData.LastHighestBrain = LocalPlayerProfile.Instance.gameResultData.BrainCollected;
        }
        else
        {
            frameTop_Portrail.localScale = Vector3.one;
        }
        MissionTargetManager.Instance.RebootMission();
        LoggerUtils.LogError("Score: " + LocalPlayerProfile.Instance.gameResultData.BrainCollected + " gold " + LocalPlayerProfile.Instance.gameResultData.GoldCollected + " High score: " + LocalPlayerProfile.Instance.gameData.LastHighestBrain);
        // The run's gold is added each time InitScore runs, so it must run once per result.
        LocalPlayerProfile.Instance.gameData.gold += LocalPlayerProfile.Instance.gameResultData.GoldCollected;
        LocalPlayerProfile.Instance.SaveCommonData(false);
    }


    /// <summary>
    /// Uses the decision made by the last InitScore. PlayAgain calls this while leaving the result
    /// screen.
    /// </summary>
    public void ShowRateUI() {
        if (canShowRate) {
            DialogManager.Instance.ShowDialog(DialogIndex.Rating);
            DoozyUI.UIManager.HideUiElement("MainMenu_status", "MontersRun");
        }
    }

    public void PlaySoundBG() {
        MusicManager.instance.RunSoundBG();
    }
    /// <summary>
    /// After a rewarded ad the button is hidden, so the offer is taken once per result screen
    /// until StartInit shows it again.
    /// </summary>
    private void ShowAdsAndGetCoin(int coin) {

        // When the callback gets false, nothing is granted and the button stays visible for
        // another try.
        AdsManager.Instance.ShowRewardedAds((bool reward) => {
            if (!reward)
                return;
            // A 25-coin call builds a gold reward of 25, and the Reward dialog is opened before
            // InitReward fills it.
            FortuneReward goldReward = new FortuneReward();
            goldReward.reward = coin;
            goldReward.typeFortune = TypeFortuneReward.Gold;
            DialogManager.Instance.ShowDialog(DialogIndex.Reward);
            UITokenReward.Instance.InitReward(goldReward);
            btnAds_Portrail.gameObject.SetActive(false);
        });

    }
    private void MoveToShop()
    {
        // GetUIShop opens the shop dialog so that its UIShop can be found, and the hats view is
        // chosen before the dialog is shown.
        GetUIShop().SwitchViewShop(IndexViewShop.hats);
        DialogManager.Instance.ShowDialog(DialogIndex.Shop);
    }
    /// <summary>
    /// Resets the game first, then uses the rate flag from InitScore, restarts the background
    /// music, and closes this dialog before moving to the main menu.
    /// </summary>
    private void PlayAgain()
    {
        Gameplay.Instance.ResetGame();
        ShowRateUI();
        PlaySoundBG();
        DialogManager.Instance.HideDialog(GetComponent<UIElement>());
        // The view is switched only when the main menu is hidden, so an already visible menu is
        // not switched again.
        if (!ViewManager.Instance.FindView(ViewIndex.MainMenu).isVisible)
        {
            ViewManager.Instance.SwitchView(ViewIndex.MainMenu);
        }
    }


    /// <summary>
    /// The dialog is shown before it is looked up, and the method returns the UIShop component on
    /// it.
    /// </summary>
    private UIShop GetUIShop()
    {
        DialogManager.Instance.ShowDialog(DialogIndex.Shop);
        return DialogManager.Instance.FindDialog(DialogIndex.Shop).GetComponent<UIShop>();
    }
    /// <summary>
    /// Every lookup is by child name. If a name changes, Find returns null and the next call
    /// throws. This also replaces any btnIAP set in the inspector.
    /// </summary>
    private void InitUI()
    {
        Transform portrait = transform.Find("portrait");
        Transform mainFrame = portrait.Find("MainFrame");
        frameTop_Portrail = mainFrame.Find("FrameTop");
        txtScore_Portrail = mainFrame.Find("FrameScore").Find("lblScore").GetComponent<TextMeshProUGUI>();
        txtGoldCollect_Portrail = mainFrame.Find("FrameBot").Find("panel_coin").Find("lblCoin").GetComponent<TextMeshProUGUI>();
        btnAds_Portrail = mainFrame.Find("FrameBot").Find("btn_ads").GetComponent<Button>();
        detail_Portrail = mainFrame.Find("FrameScore").Find("lblDescription").GetComponent<TextMeshProUGUI>();
        btnShop_Portrail = portrait.Find("btn_shop").GetComponent<Button>();
        btnPlayAgain_Portrail = portrait.Find("btn_restart").GetComponent<Button>();
        btnIAP = portrait.Find("Bar_Coin").Find("btn_iap").GetComponent<Button>();
   
    }
    private void UpdateScore(float score)
    {
        // The cast truncates, so 12.9 shows as "12".
        txtScore_Portrail.text = (int)score + "";
   
    }

    private void UpdateGold(float gold)
    {
        // N0 in en-US groups thousands with commas after truncation, so 12345.7 shows as "12,345".
        txtGoldCollect_Portrail.text = ((int)gold).ToString("N0", new CultureInfo("en-US"));
    }
    
}
