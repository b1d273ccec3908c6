/*
 * Tracks daily gifts through the saved profile: CurDay holds the last day of the month seen and
 * IndexDailyGift counts the gifts claimed. Start finds the main-menu button and the gift dialogs.
 * Half a second later it hides the button if every gift is taken, and calls ShowUI(true) once the
 * player's play count exceeds 1. ShowUI resets the index on a new day, HandleGetGift advances it,
 * and both refresh every dialog through CheckGiftAvailable. Update shows the button whenever the
 * day has changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DoozyUI;
using Simple_Utility_Template;
using TMPro;
using UnityEngine;

public class DailyGiftManager : Singleton<DailyGiftManager> {

    [HideInInspector]
    public UIElement uiDailygift;
    
    private GameObject btnDailyGift;
    private DailyGiftDialog[] dailyGiftDialogs;

    void Awake()
    {
        uiDailygift = GetComponent<UIElement>();
    }

    private void Start()
    {
        btnDailyGift = Singleton<MainMenuView>.Instance.dailyGift;

        dailyGiftDialogs = GetComponentsInChildren<DailyGiftDialog>();
        
        StartCoroutine(WaitShowGift());
    }

    private IEnumerator WaitShowGift()
    {
        yield return new WaitForSeconds(0.5f);
        // The gift count is read from the first dialog's list, so at least one DailyGiftDialog
        // child is required.
        if (LocalPlayerProfile.Instance.gameData.IndexDailyGift >= dailyGiftDialogs[0].lstDailyGift.Count)
            btnDailyGift.SetActive(false);
        if(Singleton<LocalStatisticsTracker>.Instance.trackingData.playerData.numberOfPlayTime > 1)
            ShowUI(true);
    }

    private void Update()
    {
        if (IsChangeDay)
        {
            btnDailyGift.SetActive(true);
        }
    }

    public bool IsChangeDay
    {
        get
        {
            // Only the day of the month is compared. Example: a stored 5 and today being the 5th
            // of a later month count as the same day.
            if (LocalPlayerProfile.Instance.gameData.CurDay != CurDay)
            {
                return true;
            }
            return false;
        }
    }

    public int CurDay
    {
        get
        {
            return System.DateTime.Now.Day;
        }
    }

    public void ShowUI(bool isStart)
    {
        // On a new day the index returns to 0 and the day is saved even when isStart is false;
        // only a start shows the dialog.
        if (IsChangeDay)
        {
            if (isStart)
            {
                DialogManager.Instance.ShowDialog(DialogIndex.Daily_gift);
                
            }
            LocalPlayerProfile.Instance.gameData.IndexDailyGift = 0;
            SetDay(CurDay);
        }
        else
        {
            int index = LocalPlayerProfile.Instance.gameData.IndexDailyGift;
            // On the same day, a start with every gift claimed hides the dialog instead of opening
            // it.
            if (isStart && index >= dailyGiftDialogs[0].lstDailyGift.Count)
            {
                DialogManager.Instance.HideDialog(uiDailygift);
            }
            else
            {
                DialogManager.Instance.ShowDialog(DialogIndex.Daily_gift);
               
            }
        }
        CheckGiftAvailable();
    }

    public void SetDay(int day)
    {
        LocalPlayerProfile.Instance.gameData.CurDay = day;
        LocalPlayerProfile.Instance.SaveCommonData(false);
    }

    void CheckGiftAvailable()
    {
        for (int i = 0; i < dailyGiftDialogs.Length; i++)
        {
            dailyGiftDialogs[i].CheckGiftAvailable();
        }
    }

    public void HandleGetGift()
    {
        // The index is advanced and saved before the dialogs refresh, so they see the new count.
        LocalPlayerProfile.Instance.gameData.IndexDailyGift += 1;
        LocalPlayerProfile.Instance.SaveCommonData(false);
        CheckGiftAvailable();
    }

    public void CloseDailyGift()
    {
        // The threshold is Count - 1. Example: with 7 gifts, closing at an index of 6 or more
        // hides the button and the dialog.
        if (LocalPlayerProfile.Instance.gameData.IndexDailyGift >= dailyGiftDialogs[0].lstDailyGift.Count - 1)
        {
            btnDailyGift.SetActive(false);
            DialogManager.Instance.HideDialog(uiDailygift);
        }
    }

}
/// <summary>
/// One gift slot. Each of the three methods shows exactly one of the claim, received and
/// not-claimable buttons and hides the other two.
/// </summary>
[System.Serializable]
public class DailyGiftObj
{
    [SerializeField]
    string name;
    public TextMeshProUGUI reward;
    public GameObject claimBtn;
    public GameObject receivedBtn;
    public GameObject nonClaimBtn;
    public int giftValue;
    public TypeFortuneReward typeGift;
    public void ClaimActive()
    {
        claimBtn.SetActive(true);
        receivedBtn.SetActive(false);
        nonClaimBtn.SetActive(false);
    }

    public void ReceivedActive()
    {
        claimBtn.SetActive(false);
        receivedBtn.SetActive(true);
        nonClaimBtn.SetActive(false);
    }

    public void NonClaimActive()
    {
        claimBtn.SetActive(false);
        receivedBtn.SetActive(false);
        nonClaimBtn.SetActive(true);
    }
}
