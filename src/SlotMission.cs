/*
 * Drives one daily-mission slot: it picks or restores the slot's mission, shows its text, reward
 * and progress, and handles claiming. ReloadMissionInSlot must run before CreateMission, because
 * it refreshes the hat and upgrade counts and fills the candidate list that CreateMission draws
 * from. Progress from the statistics tracker is merged into the saved profile arrays indexed by
 * slot. ClaimRewardMission marks the slot claimed only when the reward UI fires its callback.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using System;
using SIS;
using System.Globalization;
using Firebase.Analytics;
using Simple_Utility_Template;

public class SlotMission : MonoBehaviour
{
    GameObject enableMission;
    TextMeshProUGUI descriptionLbl;
    TextMeshProUGUI rewardLbl;
    Image progress;
    TextMeshProUGUI curProgressLbl;
    GameObject claimPanel;
    GameObject progressPanel;
    Image rewardIcon;

    GameObject disableMission;
    TextMeshProUGUI timeCountDownLbl;

    /// <summary>
    /// Candidate missions for this slot. ReloadMissionInSlot rebuilds the list, and CreateMission
    /// picks from it at random.
    /// </summary>
    public List<Mission> missions = new List<Mission>();
    public Mission curMissionInSlot;

    /// <summary>
    /// Hat shop items are sorted by which virtualPrice entry is positive: entry 0 for coinHat, 1
    /// for tokenHat, 2 for videoHat.
    /// </summary>
    List<IAPObject> coinHat = new List<IAPObject>();
    List<IAPObject> videoHat = new List<IAPObject>();
    List<IAPObject> tokenHat = new List<IAPObject>();
    /// <summary>
    /// Index into the profile's CurrentMission, CurrentProcess, MaxProcess and ClaimMission arrays;
    /// CreateMission assigns it.
    /// </summary>
    public int slot;

    int countOwnCoinHat;
    int countOwnVideoHat;
    int countOwnTokenHat;
    int countAllOwnHat;
    int countAllHat;

    int countOwnUpgrade;
    int countAllUpgrade;

    private void Awake()
    {
        InitUI();
    }

    /// <summary>
    /// The prefab must contain these children under these exact names, since each lookup is chained
    /// without checks.
    /// </summary>
    private void InitUI()
    {
        enableMission = transform.Find("status_enable").gameObject;
        descriptionLbl = enableMission.transform.Find("lblDescription").GetComponent<TextMeshProUGUI>();
        rewardLbl = enableMission.transform.Find("reward").Find("lblNum").GetComponent<TextMeshProUGUI>();
        progressPanel = enableMission.transform.Find("ProgressMission").gameObject;
        progress = progressPanel.transform.Find("progress_bar").GetComponent<Image>();
        curProgressLbl = progressPanel.transform.Find("lblProgress").GetComponent<TextMeshProUGUI>();
        claimPanel = enableMission.transform.Find("btn_claim").gameObject;
        rewardIcon = enableMission.transform.Find("reward").Find("iconReward").GetComponent<Image>();

        disableMission = transform.Find("status_disable").gameObject;
        timeCountDownLbl = disableMission.transform.Find("btn_claim").GetComponentInChildren<TextMeshProUGUI>();


    }

    /// <summary>
    /// The enabled and disabled views are exclusive; the disabled one holds the countdown label.
    /// </summary>
    private void StatusSlotMission(bool isActive)
    {
        enableMission.SetActive(isActive);
        disableMission.SetActive(!isActive);
    }

    /// <summary>
    /// The claim button and the progress panel swap, so only one of them is shown.
    /// </summary>
    private void StatusClaimPanel(bool isActive)
    {
        claimPanel.SetActive(isActive);
        progressPanel.SetActive(!isActive);
    }

    /// <summary>
    /// The parameter only filters missions by slot; the slot field is not changed here.
    /// </summary>
    public void ReloadMissionInSlot(int slot)
    {
        CountHat();
        CountUpgrade();
        if (missions == null)
        {
            missions = new List<Mission>();
        }
        else
        {
            missions.Clear();
        }
        // Without loaded mission data, the candidate list stays empty and CreateMission later does
        // nothing.
        if (MissionDataManager.Instance.D_MissionData != null)
        {
            List<Mission> allMisions = MissionDataManager.Instance.missions;
            for (int i = 0; i < allMisions.Count; i++)
            {
                // A mission in this slot qualifies in three cases: its bonus is nonzero and
                // CheckUpgrade finds that bonus's entry bought; its bonus is zero and typeMission
                // is not 2; or typeMission is 2 and CheckMission returns true.
                if (allMisions[i].slot == slot && allMisions[i].bonus != 0 && CheckUpgrade((BonusType)allMisions[i].bonus) || (allMisions[i].slot == slot && allMisions[i].bonus == 0 && allMisions[i].typeMission != 2 || (allMisions[i].slot == slot && allMisions[i].typeMission == 2 && CheckMission(allMisions[i]))))
                {
                    missions.Add(allMisions[i]);
                }
            }
        }
    }

    private bool CheckMission(Mission mission)
    {
        // Only these five ids can pass. Each one passes while the player owns fewer items than
        // exist in the matching group, so a fully collected group drops the mission. Any other id
        // returns false.
        switch (mission.Id)
        {
            case 369:
                if (countAllOwnHat < countAllHat)
                {
                    return true;
                }
                return false;
            case 370:
                if (countOwnCoinHat < coinHat.Count)
                {
                    return true;
                }
                return false;
            case 371:
                if (countOwnTokenHat < tokenHat.Count)
                {
                    return true;

                }
                return false;
            case 372:
                if (countOwnVideoHat < videoHat.Count)
                {
                    return true;
                }
                return false;
            case 373:
                if (countOwnUpgrade < countAllUpgrade)
                {
                    return true;
                }
                return false;
        }
        return false;
    }

    private void CountHat()
    {
        IAPGroup hatShop = null;
        List<IAPGroup> IAPs = IAPManager.GetInstance().IAPs;
        coinHat.Clear();
        videoHat.Clear();
        tokenHat.Clear();
        countOwnCoinHat = countOwnTokenHat = countOwnVideoHat = 0;
        // A group named HATSHOP must exist, since its items are read without a check.
        hatShop = IAPs.Find(group => group.name == "HATSHOP");
        // The three filters are independent, so an item with several positive prices lands in
        // several lists.
        coinHat.AddRange(hatShop.items.FindAll(item => item.virtualPrice[0].amount > 0));
        tokenHat.AddRange(hatShop.items.FindAll(item => item.virtualPrice[1].amount > 0));
        videoHat.AddRange(hatShop.items.FindAll(item => item.virtualPrice[2].amount > 0));
        // Ownership flags are read as consecutive blocks: coin hats first, then token hats, then
        // video hats. With 3 coin, 2 token and 4 video hats, indices 0–2, 3–4 and 5–8 are counted.
        for (int i = 0; i < coinHat.Count; i++)
        {
            if (LocalPlayerProfile.Instance.gameData.ownedHats[i])
            {
                countOwnCoinHat++;
            }
        }

        for (int i = coinHat.Count; i < coinHat.Count + tokenHat.Count; i++)
        {
            if (LocalPlayerProfile.Instance.gameData.ownedHats[i])
            {
                countOwnTokenHat++;
            }
        }

        for (int i = coinHat.Count + tokenHat.Count; i < coinHat.Count + tokenHat.Count + videoHat.Count; i++)
        {
            if (LocalPlayerProfile.Instance.gameData.ownedHats[i])
            {
                countOwnVideoHat++;
            }
        }

        countAllOwnHat = countOwnCoinHat + countOwnTokenHat + countOwnVideoHat;
        countAllHat = coinHat.Count + videoHat.Count + tokenHat.Count;
    }

    private void CountUpgrade()
    {
        countOwnUpgrade = 0;
        // Every true flag counts, so countOwnUpgrade ranges from 0 to the array length.
        countAllUpgrade = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades.Length;
        for (int j = 0; j < countAllUpgrade; j++)
        {
            if (LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[j])
            {
                countOwnUpgrade++;
            }
        }
    }

    private bool CheckUpgrade(BonusType bonusType)
    {
        // Each bonus type maps to every fourth entry, and only that entry is checked; bonus type 2
        // reads entry 8.
        if (LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[(int)bonusType * 4])
        {
            return true;
        }
        return false;
    }

    public void CreateMission(int slot)
    {

        UserData gameData = LocalPlayerProfile.Instance.gameData;

        // An empty candidate list leaves the slot's UI untouched.
        if (missions.Count != 0)
        {
            // -1 marks a slot without a mission, so a new one is picked, saved and shown.
            if (gameData.CurrentMission[slot] == -1)
            {
                int ranMis = UnityEngine.Random.Range(0, missions.Count);
                missions[ranMis].progress = 0;

                // The drawn target is saved in MaxProcess, so later runs restore the same target
                // instead of drawing again.
                missions[ranMis].maxProgress = UnityEngine.Random.Range(missions[ranMis].Nb01Min, missions[ranMis].Nb01Max);
                gameData.CurrentMission[slot] = missions[ranMis].Id;
                gameData.CurrentProcess[slot] = missions[ranMis].progress;
                gameData.MaxProcess[slot] = missions[ranMis].maxProgress;
                LocalPlayerProfile.Instance.SaveCommonData(false);

                // Progress was just reset to 0, so the claim panel appears here only when
                // maxProgress is 0 or less.
                if (missions[ranMis].progress < missions[ranMis].maxProgress)
                {
                    StatusClaimPanel(false);
                }
                else
                {
                    StatusClaimPanel(true);
                }

                curMissionInSlot = missions[ranMis];
                StatusSlotMission(true);
            }
            else
            {
                // Restores the saved mission by writing the saved progress and target onto the
                // object FindMission returns.
                StatusSlotMission(true);
                int idCurMis = gameData.CurrentMission[slot];
                int processCurMis = gameData.CurrentProcess[slot];
                int maxProcessCurMis = gameData.MaxProcess[slot];

                if (processCurMis < maxProcessCurMis)
                {
                    StatusClaimPanel(false);
                }
                else
                {
                    StatusClaimPanel(true);
                }

                Mission savedMission = MissionDataManager.Instance.FindMission(idCurMis);
                savedMission.progress = processCurMis;
                savedMission.maxProgress = maxProcessCurMis;
                curMissionInSlot = savedMission;
            }
            // slot must be set before ShowMisison and UpdateProgress, which index the profile
            // arrays with it.
            this.slot = slot;
            ShowMisison();
            UpdateProgress();
        }
    }

    public void UpdateProgress()
    {
        // Merge rule: session progress raises the saved value only if it is larger, while a
        // tracked daily value overwrites it outright; -1 means that source has nothing. Saved 5,
        // session 8 and daily 6 give 6; with daily -1 the result is 8.
        if (curMissionInSlot != null && LocalStatisticsTracker.Instance.trackingData != null)
        {
            int progressSs = LocalStatisticsTracker.Instance.sessionData.Progress((idQuest)curMissionInSlot.Id);
            int progressData = LocalStatisticsTracker.Instance.trackingData.dialyMissionData.Progress((idQuest)curMissionInSlot.Id);
            if (progressSs != -1)
            {
                if (LocalPlayerProfile.Instance.gameData.CurrentProcess[slot] < progressSs)
                { LocalPlayerProfile.Instance.gameData.CurrentProcess[slot] = progressSs; }
            }
            if (progressData != -1)
            { LocalPlayerProfile.Instance.gameData.CurrentProcess[slot] = progressData; }
            curMissionInSlot.progress = LocalPlayerProfile.Instance.gameData.CurrentProcess[slot];
            // This saves on every call, including the calls from CheckClaimMission and
            // CheckDoneMission.
            LocalPlayerProfile.Instance.SaveCommonData(false);
        }
    }

    public void ShowMisison()
    {
        if (curMissionInSlot != null)
        {
            string curText = curMissionInSlot.FormatText;
            // N0 with en-US groups thousands with commas and drops decimals, so 12345 becomes
            // 12,345.
            curText = curText.Replace("%nb01", curMissionInSlot.maxProgress.ToString("N0",new CultureInfo("en-US")));
            descriptionLbl.text = curText;
            rewardLbl.text = curMissionInSlot.reward.ToString();
            curProgressLbl.text = curMissionInSlot.progress.ToString("N0", new CultureInfo("en-US")) +"/"+ curMissionInSlot.maxProgress.ToString("N0", new CultureInfo("en-US"));
            // 1f forces float division: progress 30 of 120 fills a quarter of the bar.
            progress.fillAmount = 1f * curMissionInSlot.progress / curMissionInSlot.maxProgress;

            if (curMissionInSlot.typeReward == 0)    // gold = 0, token = 1
            {
                rewardIcon.sprite = MissionManager.Instance.goldSpr;
            }
            else if (curMissionInSlot.typeReward == 1)
            {
                rewardIcon.sprite = MissionManager.Instance.tokenSpr;
            }

            // An already claimed slot switches to the disabled view with the countdown label.
            if (LocalPlayerProfile.Instance.gameData.ClaimMission[slot])
            {
                StatusSlotMission(false);
            }
        }

    }

    public bool CheckClaimMission()
    {
        UpdateProgress();
        // Claimable means the target is reached and not yet claimed; otherwise the label and bar
        // are refreshed instead.
        if (curMissionInSlot != null && curMissionInSlot.progress >= curMissionInSlot.maxProgress && !LocalPlayerProfile.Instance.gameData.ClaimMission[slot])
        {
            StatusClaimPanel(true);
            return true;
        }
        else
        {
            StatusClaimPanel(false);
            if (curMissionInSlot != null)
            {
                curProgressLbl.text = curMissionInSlot.progress.ToString("N0", new CultureInfo("en-US")) + " / " + curMissionInSlot.maxProgress.ToString("N0", new CultureInfo("en-US"));
                progress.fillAmount = 1f * curMissionInSlot.progress / curMissionInSlot.maxProgress;
            }
            return false;
        }
    }

    public bool CheckDoneMission()
    {
        UpdateProgress();
        // Unlike CheckClaimMission, a mission that was already claimed still counts as done here.
        if (curMissionInSlot != null && curMissionInSlot.progress >= curMissionInSlot.maxProgress)
        {
            return true;
        }
        return false;
    }

    public void ClaimRewardMission()
    {
        DoozyUI.UIManager.PlaySound(TypeSoundUI.sfxClaim.ToString());
        UITokenReward.Instance.InitReward(curMissionInSlot);
        DoozyUI.UIManager.ShowUiElement("Reward", "MontersRun");
        // Removing before adding keeps a single subscription when the claim is pressed more than
        // once.
        UITokenReward.Instance.callback -= HandleClaimRewardMission;
        UITokenReward.Instance.callback += HandleClaimRewardMission;
    }

    void HandleClaimRewardMission()
    {
        // The slot is marked claimed and saved before the manager rechecks the big reward and the
        // notification icon, so both see the new state.
        LocalPlayerProfile.Instance.gameData.ClaimMission[slot] = true;
        LocalPlayerProfile.Instance.SaveCommonData(false);
        MissionManager.Instance.CheckFinishAllMission();
        MissionManager.Instance.CheckNotify();
        StatusSlotMission(false);
    }

    public void UpdateCountDown(string time)
    {
        timeCountDownLbl.text = time;
    }
}
