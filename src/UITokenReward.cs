/*
 * Shows one pending gold or gem reward in a dialog and credits it to the local player profile.
 * Each of the five InitReward overloads loads one reward source and clears the other four. It then
 * shows the gold or gem icon and writes the amount to the label. The player can claim the shown
 * amount through Claim. Through WatchAdsAndGetReward, a completed rewarded ad swaps the bottom bar
 * and doubles the label, and ClaimX2 credits twice the amount. Claim hides the dialog, adds the
 * amount times the factor, saves, and runs the one-shot callback.
 */
using System.Globalization;
using DoozyUI;
using TMPro;
using UnityEngine;

public class UITokenReward : MonoBehaviour
{
    /// <summary>
    /// Amounts are written with en-US grouping, so 1500 shows as "1,500".
    /// </summary>
    private TextMeshProUGUI lblTokenReward;
    private GameObject gemImg;
    private GameObject goldImg;
    /// <summary>
    /// botBar and botBarBeforeReward are switched as a pair by StatusBotBar, so one of them is
    /// visible at a time.
    /// </summary>
    private GameObject botBar;
    private GameObject botBarBeforeReward;
    /// <summary>
    /// These five fields hold the reward sources. Each InitReward overload sets one of them and
    /// clears the rest, and Claim and ChangeReward read whichever is set. gem counts as set only
    /// when it is above zero.
    /// </summary>
    private FortuneReward prizeFortune;
    private DailyGiftObj gift;
    private Mission mission;
    private MissionInfo missionInfo;
    private int gem;
    /// <summary>
    /// Awake sets this to the last instance woken; UITrigger_Ads reaches the dialog through it.
    /// </summary>
    public static UITokenReward Instance;
    /// <summary>
    /// Invoked at the end of Claim after currencies are added and saved; cleared before it runs, so
    /// it serves the claim at hand only.
    /// </summary>
    public System.Action callback;

    private void Awake()
    {
        Instance = this;
        InitUI();
    }

    private void InitUI()
    {
        // Children are found by fixed names, so renaming panel, CircleImg, award, lblValue,
        // GEM_IMG, Gold_IMG, BotBar, BotBar_Before_Claim_X2, Frame or Light breaks these lookups.
        Transform panel = transform.Find("panel").Find("CircleImg");
        Transform awardHolder = panel.Find("award");
        lblTokenReward = awardHolder.Find("lblValue").GetComponent<TextMeshProUGUI>();
        gemImg = awardHolder.Find("GEM_IMG").gameObject;
        goldImg = awardHolder.Find("Gold_IMG").gameObject;

        botBar = panel.Find("BotBar").gameObject;
        botBarBeforeReward = panel.Find("BotBar_Before_Claim_X2").gameObject;
        lightObject = transform.Find("panel").Find("Frame").Find("Light").gameObject;

        // Turns the light a full circle every 7.5 seconds and repeats the turn.
        LeanTween.rotateAround(lightObject, Vector3.forward, 360, 7.5f).setLoopClamp();
    }

    private GameObject lightObject;

    public void InitReward(FortuneReward prize)
    {
        // Every overload starts with botBar shown and clears the previous reward's fields, so
        // Claim credits only the new prize.
        StatusBotBar(true);
        this.prizeFortune = prize;
        gift = null;
        gem = 0;
        mission = null;
        missionInfo = null;

        // A type other than Gold or Gem leaves both icons as the last reward set them.
        switch (prize.typeFortune)
        {
            case TypeFortuneReward.Gold:
                gemImg.SetActive(false);
                goldImg.SetActive(true);
                break;
            case TypeFortuneReward.Gem:
                gemImg.SetActive(true);
                goldImg.SetActive(false);
                break;
            default:
                break;
        }

        lblTokenReward.text = prize.reward.ToString("N0", new CultureInfo("en-US"));
    }

    public void InitReward(DailyGiftObj gift)
    {
        StatusBotBar(true);
        this.gift = gift;
        prizeFortune = null;
        gem = 0;
        mission = null;
        missionInfo = null;
        switch (gift.typeGift)
        {
            case TypeFortuneReward.Gold:
                gemImg.SetActive(false);
                goldImg.SetActive(true);
                break;
            case TypeFortuneReward.Gem:
                gemImg.SetActive(true);
                goldImg.SetActive(false);
                break;
            default:
                break;
        }

        this.lblTokenReward.text = gift.giftValue.ToString("N0", new CultureInfo("en-US"));
    }

    /// <summary>
    /// A gem-only reward. Claim treats it as set only when gem is above zero, so InitReward(0)
    /// credits nothing. When it is credited, Claim also sets IsRate and hides the Rating dialog.
    /// </summary>
    public void InitReward(int gem)
    {
        StatusBotBar(true);
        gift = null;
        prizeFortune = null;
        this.gem = gem;
        mission = null;
        missionInfo = null;
        gemImg.SetActive(true);
        goldImg.SetActive(false);
        this.lblTokenReward.text = gem.ToString("N0", new CultureInfo("en-US"));
    }

    public void InitReward(Mission mission)
    {
        StatusBotBar(true);
        this.mission = mission;
        gift = null;
        gem = 0;
        prizeFortune = null;
        missionInfo = null;
        // typeReward is shifted by one, so 0 shows gold and 1 shows gem, matching the checks in
        // Claim.
        switch (mission.typeReward + 1)
        {
            case 1:
                gemImg.SetActive(false);
                goldImg.SetActive(true);
                break;
            case 2:
                gemImg.SetActive(true);
                goldImg.SetActive(false);
                break;
            default:
                break;
        }

        this.lblTokenReward.text = mission.reward.ToString("N0", new CultureInfo("en-US"));
    }

    /// <summary>
    /// The parameter is named mission but is stored in missionInfo, and the mission field is
    /// cleared.
    /// </summary>
    public void InitReward(MissionInfo mission)
    {
        StatusBotBar(true);
        missionInfo = mission;
        gift = null;
        gem = 0;
        prizeFortune = null;
        this.mission = null;
        switch (missionInfo.typeReward)
        {
            case TypeFortuneReward.Gold:
                gemImg.SetActive(false);
                goldImg.SetActive(true);
                break;
            case TypeFortuneReward.Gem:
                gemImg.SetActive(true);
                goldImg.SetActive(false);
                break;
            default:
                break;
        }

        lblTokenReward.text = mission.reward.ToString("N0", new CultureInfo("en-US"));
    }

    public void WatchAdsAndGetReward(int factor)
    {
        // A factor above 1 credits nothing here; a completed rewarded ad only swaps the bottom bar
        // and doubles the label. A factor of 1 or less goes straight to Claim with that factor.
        if (factor > 1)
        {
            UIManager.PlaySound(TypeSoundUI.sfxPurchase.ToString());
            // Only a rewarded ad brings the doubled view.
            AdsManager.Instance.ShowRewardedAds((bool reward) =>
            {
                // A skipped or failed ad leaves the bar and label as they were.
                if (!reward)
                    return;
                StatusBotBar(false);

                ChangeReward();
            });
        }
        else
        {
            Claim(factor);
        }
    }

    public void Claim(int factor)
    {
        // The dialog is hidden before any crediting. Each block below checks its own source, but
        // the InitReward overloads leave only one set. Example: a gold fortune prize of 150 with
        // factor 2 adds 300 gold.
        UIManager.PlaySound(TypeSoundUI.sfxClaim.ToString());

        UIElement current = DialogManager.Instance.FindDialog(DialogIndex.Reward);
        DialogManager.Instance.HideDialog(current, true);

        if (prizeFortune != null)
        {
            BackBtnManager.Instance.canBackBtn = true;
            if (prizeFortune.typeFortune == TypeFortuneReward.Gold)
            {
                LocalPlayerProfile.Instance.gameData.gold += prizeFortune.reward * factor;
            }

            if (prizeFortune.typeFortune == TypeFortuneReward.Gem)
            {
                LocalPlayerProfile.Instance.gameData.gem += prizeFortune.reward * factor;
            }

            LocalPlayerProfile.Instance.SaveCommonData();
        }

        if (gift != null)
        {
            BackBtnManager.Instance.canBackBtn = true;
            if (gift.typeGift == TypeFortuneReward.Gold)
            {
                LocalPlayerProfile.Instance.gameData.gold += this.gift.giftValue * factor;
            }

            if (gift.typeGift == TypeFortuneReward.Gem)
            {
                LocalPlayerProfile.Instance.gameData.gem += gift.giftValue * factor;
            }

            LocalPlayerProfile.Instance.SaveCommonData();
            // Daily gifts also close the daily gift screen after saving.
            DailyGiftManager.Instance.CloseDailyGift();
        }

        if (gem > 0)
        {
            BackBtnManager.Instance.canBackBtn = true;
            LocalPlayerProfile.Instance.gameData.gem += gem * factor;
            LocalPlayerProfile.Instance.gameData.IsRate = true;
            LocalPlayerProfile.Instance.SaveCommonData();
            UIElement rateDialog = DialogManager.Instance.FindDialog(DialogIndex.Rating);
            DialogManager.Instance.HideDialog(rateDialog, true);
        }

        if (mission != null)
        {
            BackBtnManager.Instance.canBackBtn = true;
            // Saving happens inside each branch, so a typeReward other than 0 or 1 neither credits
            // nor saves.
            if (mission.typeReward + 1 == 1)
            {
                LocalPlayerProfile.Instance.gameData.gold += (mission.reward * factor);
                LocalPlayerProfile.Instance.SaveCommonData();
            }

            if (mission.typeReward + 1 == 2)
            {
                LocalPlayerProfile.Instance.gameData.gem += (mission.reward * factor);
                LocalPlayerProfile.Instance.SaveCommonData();
            }
        }

        if (missionInfo != null)
        {
            BackBtnManager.Instance.canBackBtn = true;
            if (missionInfo.typeReward == TypeFortuneReward.Gold)
            {
                LocalPlayerProfile.Instance.gameData.gold += (missionInfo.reward * factor);
                LocalPlayerProfile.Instance.SaveCommonData();
            }

            if (missionInfo.typeReward == TypeFortuneReward.Gem)
            {
                LocalPlayerProfile.Instance.gameData.gem += (missionInfo.reward * factor);
                LocalPlayerProfile.Instance.SaveCommonData();
            }
        }

        // Copying to a local first means a callback that assigns a new one keeps it for the next
        // claim. A Claim re-entered from inside the callback does not run the same callback twice.
        System.Action done = callback;
        callback = null;
        if (done != null)
        {
            done();
        }
    }

    /// <summary>
    /// true shows botBar and hides the before-claim bar; false, used after a completed ad, does the
    /// opposite.
    /// </summary>
    private void StatusBotBar(bool isStatus)
    {
        botBar.SetActive(isStatus);
        botBarBeforeReward.SetActive(!isStatus);
    }

    /// <summary>
    /// Checks the sources in the same order as Claim and only rewrites the label at twice the
    /// amount. No currency changes until Claim runs; for example, gem 25 shows as "50".
    /// </summary>
    private void ChangeReward()
    {
        if (prizeFortune != null)
        {
            lblTokenReward.text = (prizeFortune.reward * 2).ToString("N0", new CultureInfo("en-US"));
        }
        else if (gift != null)
        {
            lblTokenReward.text = (gift.giftValue * 2).ToString("N0", new CultureInfo("en-US"));
        }
        else if (gem > 0)
        {
            lblTokenReward.text = (gem * 2).ToString("N0", new CultureInfo("en-US"));
        }
        else if (mission != null)
        {
            lblTokenReward.text = (mission.reward * 2).ToString("N0", new CultureInfo("en-US"));
        }
        else if (missionInfo != null)
        {
            lblTokenReward.text = (missionInfo.reward * 2).ToString("N0", new CultureInfo("en-US"));
        }
    }

    /// <summary>
    /// Takes no argument and credits twice the current reward through Claim(2).
    /// </summary>
    public void ClaimX2()
    {
        Claim(2);
    }
}
