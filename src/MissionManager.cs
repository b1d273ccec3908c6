/*
 * Drives the daily mission panels. Init collects every child UIPanelMission, initialises each, and
 * calls ShowMission. ShowMission reloads the panels, refreshes their finished and notify states,
 * and restarts a once-per-second countdown to midnight. Each tick checks whether the stored
 * mission day differs from today; if so, ResetDay clears the player's mission slots, stores today
 * and shows the missions again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using Newtonsoft.Json;
using Firebase.Analytics;

public class MissionManager : Singleton<MissionManager>
{
    /// <summary>
    /// Filled only in Init, so the other panel methods need Init to have run first.
    /// </summary>
    private UIPanelMission[] panelUIMission;
    public Sprite goldSpr;
    public Sprite tokenSpr;

    /// <summary>
    /// Compares only the day of the month stored in the profile with today's.
    /// </summary>
    public bool IsChangeDay
    {
        get
        {
            return LocalPlayerProfile.Instance.gameData.CurDayMission != this.CurDay;
        }
    }

    public int CurDay
    {
        get
        {
            return DateTime.Now.Day;
        }
    }

    public void Init(System.Action callback = null)
    {
        panelUIMission = gameObject.GetComponentsInChildren<UIPanelMission>();
        for (int i = 0; i < panelUIMission.Length; i++)
        {
            panelUIMission[i].Init();
        }

        this.ShowMission();

        if (callback != null)
            callback();
    }

    public void CheckNotify()
    {
        for (int i = 0; i < panelUIMission.Length; i++)
        {
            panelUIMission[i].CheckNotify();
        }
    }

    public void CheckFinishAllMission()
    {
        for (int i = 0; i < panelUIMission.Length; i++)
        {
            panelUIMission[i].CheckFinishAllMission();
        }
    }

    public void ShowMission()
    {
        this.CreateAndReloadMission();
        CheckFinishAllMission();
        CheckNotify();
        // The coroutine is started by name, so stopping it by the same name first keeps a single
        // countdown running.
        StopCoroutine("CountDownToEndDay");
        StartCoroutine("CountDownToEndDay");
    }

    private void CreateAndReloadMission()
    {
        for (int i = 0; i < panelUIMission.Length; i++)
        {
            panelUIMission[i].CreateAndReloadMission();
        }
    }

    private IEnumerator CountDownToEndDay()
    {
        while (true)
        {
            // This counts the seconds left until midnight, between 1 and 86400.
            int curTime = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
            int timeCount = 86400 - curTime;

            // The first tick of a new day runs ResetDay.
            if (this.IsChangeDay)
            {
                this.ResetDay();
            }

            // At 23:59:59, curTime is 86399 and timeCount is 1, which shows "00:00:01".
            string countDown = FormatTime(timeCount);

            for (int i = 0; i < panelUIMission.Length; i++)
            {
                panelUIMission[i].UpdateCountDown(countDown);
            }

            yield return new WaitForSeconds(1f);
        }
    }

    public void SetDay(int day)
    {
        LocalPlayerProfile.Instance.gameData.CurDayMission = day;
        LocalPlayerProfile.Instance.SaveCommonData();
    }

    public void ResetDay()
    {
        // Rechecked here, so a call on a day that has not changed does nothing.
        if (this.IsChangeDay)
        {
            var userData = LocalPlayerProfile.Instance.gameData;
            for (int i = 0; i < userData.CurrentMission.Length; i++)
            {
                // -1 marks each slot as having no mission and no progress.
                userData.CurrentMission[i] = -1;
                userData.CurrentProcess[i] = -1;
                userData.MaxProcess[i] = -1;
                userData.ClaimMission[i] = false;
                userData.ClaimBigReward = false;

                Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.sessionData.ResetSession();
                Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.dialyMissionData.ResetDaily();
            }

            // Today is stored before ShowMission, so IsChangeDay is false when the countdown
            // restarts, and the reset does not run again.
            this.SetDay(this.CurDay);
            this.ShowMission();
        }
    }

    public string FormatTime(int time)
    {
        // time / 60 is integer division done before the cast. For 3725 seconds this gives 62
        // minutes, 1 hour, 2 minutes and 5 seconds, so "01:02:05".
        float totalMinutes = Mathf.Floor((float)(time / 60));
        float hours = Mathf.Floor(totalMinutes / 60f);
        string hoursText = hours.ToString("00");
        float minutes = totalMinutes - hours * 60f;
        string minutesText = minutes.ToString("00");
        string secondsText = (time % 60).ToString("00");
        return hoursText + ":" + minutesText + ":" + secondsText;
    }

    private void BackToMainMenu()
    {
        ViewManager.Instance.SwitchView(ViewIndex.MainMenu);
    }
}
