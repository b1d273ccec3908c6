/*
 * Runs the daily mission panel: it collects the SlotMission components under its first child,
 * fills and refreshes them, and tracks a big reward that opens once every slot's mission is done.
 * Init must run first to find the UI parts and wire the claim and close buttons. The notification
 * icon is on while any slot is claimable or the big reward is open. Claiming the big reward is
 * saved to the profile only after the chest dialog calls back.
 */
using Simple_Utility_Template;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMission : MonoBehaviour
{
    GameObject bigReward_Progress;
    Image bigReward_Progress_Img;
    GameObject bigReward_Claim;
    Button bigReward_Claim_Btn;
    TextMeshProUGUI progressLb;

    [SerializeField]
    GameObject iconNotify;

    List<SlotMission> listSlotMission = new List<SlotMission>();
    Button btnClose;

    private bool bigRewardAvailable;

    public void Init()
    {
        bigReward_Claim = transform.Find("panel_big_reward").Find("panel_claim").gameObject;
        bigReward_Claim_Btn = bigReward_Claim.GetComponent<Button>();
        bigReward_Progress = transform.Find("panel_big_reward").Find("panel_progress").gameObject;
        bigReward_Progress_Img = bigReward_Progress.transform.Find("progress_bar").GetComponent<Image>();
        progressLb = bigReward_Progress.transform.GetComponentInChildren<TextMeshProUGUI>();
        btnClose = transform.Find("btn_cancel").GetComponent<Button>();

        // The serialized iconNotify is replaced by the main menu's icon.
        iconNotify = MainMenuView.Instance.iconNotify;
        // Slot order follows hierarchy order under the first child, and each position becomes that
        // slot's index.
        SlotMission[] slots = transform.GetChild(0).GetComponentsInChildren<SlotMission>();
        for (int i = 0; i < slots.Length; i++)
        {
            listSlotMission.Add(slots[i]);
        }
        bigReward_Claim_Btn.onClick.AddListener(ClaimBigReward);
        btnClose.onClick.AddListener(CloseDialog);
    }

    public void UpdateCountDown(string time)
    {
        for (int i = 0; i < listSlotMission.Count; i++)
        {
            listSlotMission[i].UpdateCountDown(time);
        }
    }

    public void CreateAndReloadMission()
    {
        // All slots reload their candidates before any slot creates a mission; slot i reads
        // profile entry i.
        for (int i = 0; i < listSlotMission.Count; i++)
        {
            listSlotMission[i].ReloadMissionInSlot(i);
        }

        for (int i = 0; i < listSlotMission.Count; i++)
        {
            listSlotMission[i].CreateMission(i);
        }
    }

    public void CheckNotify()
    {
        // isNotify turns false when any slot is claimable. Every slot is still checked, since
        // CheckClaimMission also refreshes that slot's panel and progress.
        bool isNotify = true;
        for (int i = 0; i < listSlotMission.Count; i++)
        {
            if (listSlotMission[i].CheckClaimMission())
            {
                isNotify = false;
            }
        }
        if (!isNotify || bigRewardAvailable)
        {
            iconNotify.SetActive(true);
        }
        else if (isNotify || !bigRewardAvailable)
        {
            iconNotify.SetActive(false);
        }
    }

    public void CheckFinishAllMission()
    {
        if (!LocalPlayerProfile.Instance.gameData.ClaimBigReward)
        {
            int curCountMission = 0;
            for (int i = 0; i < listSlotMission.Count; i++)
            {
                if (listSlotMission[i].CheckDoneMission())
                {
                    curCountMission++;
                }
            }

            // With three slots and two done, the bar fills to 2/3 and reads 2 / 3; with all three
            // done, the claim panel shows instead.
            if (curCountMission >= listSlotMission.Count)
            {
                StatusProgressAndClaim(false);
                bigRewardAvailable = true;
            }
            else
            {
                bigRewardAvailable = false;
                StatusProgressAndClaim(true);
                bigReward_Progress_Img.fillAmount = 1f * curCountMission / listSlotMission.Count;
                progressLb.text = curCountMission + " / " + listSlotMission.Count;
            }
        }
        else
        {
            // After the big reward is claimed, the bar resets to zero and claiming stays closed.
            bigRewardAvailable = false;
            StatusProgressAndClaim(true);
            bigReward_Progress_Img.fillAmount = 0;
            progressLb.text = 0 + " / " + listSlotMission.Count;
        }
    }

    private void ClaimBigReward()
    {
        DialogManager.Instance.ShowDialog(DialogIndex.Chest, null, false);
        // Unsubscribing first keeps one handler even when the chest is opened repeatedly.
        UIChest.Instance.callbackToMisManager -= HandleClaimBigReward;
        UIChest.Instance.callbackToMisManager += HandleClaimBigReward;
    }

    void HandleClaimBigReward()
    {
        StatusProgressAndClaim(true);
        // The claim flag is saved before the recheck, so CheckFinishAllMission takes its claimed
        // branch and CheckNotify sees no open big reward.
        LocalPlayerProfile.Instance.gameData.ClaimBigReward = true;
        LocalPlayerProfile.Instance.SaveCommonData(false);
        CheckFinishAllMission();
        CheckNotify();
    }

    private void StatusProgressAndClaim(bool isStatus)
    {
        bigReward_Progress.SetActive(isStatus);
        bigReward_Claim.SetActive(!isStatus);
    }

    void CloseDialog()
    {
        DoozyUI.UIElement dialog = DialogManager.Instance.FindDialog(DialogIndex.Daily_mission);
        DialogManager.Instance.HideDialog(dialog, true, null);
    }
}
