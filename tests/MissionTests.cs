// Issue 11: the 3-star mission through a run to the FadeWin chest and reward, the Reward pop-up, mission info and
// refresh, and the daily missions joined to the main menu.
using System;
using System.Linq;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Tests.Session;

namespace Tests
{
    public class MissionTests
    {

        // The saved current mission: collect 5, 10, 20 coins for 50, 100, 200 gold.
        static void BootWithCollectorMission()
        {
            GameStart.Boot(data =>
            {
                data.HasDoneTutorial = true;
                SaveMission(8, "COLLECTOR", "Collect %d coins", "%d coins to go", 5, 10, 20);
            });
            EngineHost.RunSeconds(3f);
        }

        [Fact]
        public void StagesReachedInARunEndItThroughFadeWinChestAndReward()
        {
            BootWithCollectorMission();
            MissionInfo mission = MissionTargetManager.Instance.CurrentMissionTarget;
            Assert.Equal("Collect 5 coins", Text(ViewManager.Instance.currentView, "FrameMission/lblDescription"));
            Click("btnRun", 1f);
            IngameView ingame = ViewManager.Instance.FindView(ViewIndex.InGame).GetComponent<IngameView>();

            // Coins as DiamondObject reports them to the mission during the run.
            MissionTargetManager.Instance.TriggerMission(MissionTrigger.COLL_COIN, 1);
            Assert.Equal(1, mission.doing);
            Assert.Equal("4 coins to go", ingame.detailMission.text);
            MissionTargetManager.Instance.TriggerMission(MissionTrigger.COLL_COIN, 4);
            Assert.Equal(2, mission.currentTarget);
            Assert.Equal(50, mission.reward);
            Assert.True(ingame.starLst[0].activeSelf);
            MissionTargetManager.Instance.TriggerMission(MissionTrigger.COLL_COIN, 15);
            Assert.True(mission.isFinish);
            Assert.Equal(200, mission.reward);

            // The notify ends the run, FadeWin shows the stars and the gold chest, the chest opens the reward.
            EngineHost.RunSeconds(6f);
            Assert.True(Dialog(DialogIndex.FadeWin).isVisible);
            Assert.Equal("ALL TARGET HAS BEEN REACHED!", Text(Dialog(DialogIndex.FadeWin), "lblTitle"));
            Assert.Equal(3, Dialog(DialogIndex.FadeWin).GetComponent<FadeWinDialog>().currentTarget);
            Click("btn_open_chest", 1.5f);
            Assert.Equal("200", Text(Dialog(DialogIndex.Reward), "panel/CircleImg/award/lblValue"));
            Click("btn_claim", 4f);
            Assert.Equal(200, Data.gold);
            Assert.Equal("MainMenu", ViewManager.Instance.currentView.elementName);
            Assert.NotSame(mission, MissionTargetManager.Instance.CurrentMissionTarget);
            Assert.Equal(MissionTargetManager.Instance.CurrentMissionTarget.typeName, Text(ViewManager.Instance.currentView, "FrameMission/lblTypeName"));
            NoException();
        }

        [Fact]
        public void ADeathAfterAStageEndsTheRunThroughFadeWinWithThatStagesReward()
        {
            BootWithCollectorMission();
            MissionInfo mission = MissionTargetManager.Instance.CurrentMissionTarget;
            Click("btnRun", 1f);
            MissionTargetManager.Instance.TriggerMission(MissionTrigger.COLL_COIN, 6);
            Assert.Equal(2, mission.currentTarget);
            // The horde dies (as the run reports it), the second chance is skipped.
            Gameplay.Instance.EndGame(false);
            EngineHost.RunSeconds(0.5f);
            Click("btn_skip", 6f);
            UIElement fadeWin = Dialog(DialogIndex.FadeWin);
            Assert.True(fadeWin.isVisible);
            Assert.Equal("YOU REACHED 1 TARGET", Text(fadeWin, "lblTitle"));
            Assert.True(fadeWin.transform.Find("Stars/star1").gameObject.activeSelf);
            Assert.False(fadeWin.transform.Find("Stars/star2").gameObject.activeSelf);
            Click("btn_open_chest", 1.5f);
            Click("btn_claim", 4f);
            Assert.Equal(50, Data.gold);
            Assert.NotSame(mission, MissionTargetManager.Instance.CurrentMissionTarget);
        }

        [Fact]
        public void RewardDoublesAfterAdBackClaimsAndOnlyItsOwnCallerIsCalledBack()
        {
            GameStart.Boot(data => { data.HasDoneTutorial = true; data.gold = 100; });
            EngineHost.RunSeconds(3f);
            Click("btn_daily_gift");
            Click("btn_claim");
            UIElement reward = Dialog(DialogIndex.Reward);
            Assert.Equal("100", Text(reward, "panel/CircleImg/award/lblValue"));
            Advertisement.TestResult = ShowResult.Failed; // no reward, not doubled
            Click("btn_ads", 1.5f);
            Assert.Equal("100", Text(reward, "panel/CircleImg/award/lblValue"));
            Advertisement.TestResult = ShowResult.Finished;
            Click("btn_ads", 1.5f);
            Assert.Equal("200", Text(reward, "panel/CircleImg/award/lblValue"));
            Click("btn_claim_x2");
            Assert.Equal(300, Data.gold);
            Assert.Equal(1, Data.IndexDailyGift);

            // A later claim (a lucky-spin prize) pays its own prize and no longer advances the daily gift.
            Click("btn_cancel");
            Click("btn_spin");
            Click("btn_spin", 4f);
            Assert.True(reward.isVisible);
            int prize = int.Parse(Text(reward, "panel/CircleImg/award/lblValue"));
            bool gem = reward.transform.Find("panel/CircleImg/award/GEM_IMG").gameObject.activeSelf;
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.RunSeconds(0.5f);
            Assert.False(reward.isVisible);
            Assert.Equal(gem ? 200 : 200 + prize, Data.gold);
            Assert.Equal(gem ? prize : 0, Data.gem);
            Assert.Equal(1, Data.IndexDailyGift);
        }

        [Fact]
        public void MissionInfoShowsTargetsAndRefreshSwapsForTwelveGems()
        {
            GameStart.Boot(data => { data.HasDoneTutorial = true; data.gem = 20; });
            EngineHost.RunSeconds(3f);
            MissionInfo old = MissionTargetManager.Instance.CurrentMissionTarget;
            Click("btnInfoMission");
            UIElement info = Dialog(DialogIndex.Mission_Info);
            Assert.True(info.isVisible);
            Assert.Equal(old.target3.ToString(), Text(info, "Frame/target3"));
            Assert.Equal(old.description.Replace("%d", old.target1 + "/" + old.target2 + "/" + old.target3), Text(info, "Frame/lblDetail"));

            Click("btnRefesh");
            MissionInfo swapped = MissionTargetManager.Instance.CurrentMissionTarget;
            Assert.NotSame(old, swapped);
            Assert.Equal(8, Data.gem);
            Assert.Equal(swapped.target1.ToString(), Text(info, "Frame/target1"));
            Assert.Equal(swapped.typeName, Text(ViewManager.Instance.currentView, "FrameMission/lblTypeName"));

            // Short of gems: the token offer opens and the mission stays.
            Click("btnRefesh");
            Assert.True(Dialog(DialogIndex.Trigger_Token).isVisible);
            Assert.Same(swapped, MissionTargetManager.Instance.CurrentMissionTarget);
            Assert.Equal(8, Data.gem);

            // BACK closes the info for good: one back key on the menu then asks to quit.
            Click("btn_cancel");
            Click("btn_back");
            Assert.False(info.isVisible);
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.RunSeconds(0.5f);
            Assert.True(Shown(DialogIndex.PopUp));
        }

        [Fact]
        public void DailyMissionsFillFromStatisticsPayRewardsAndTheBigChest()
        {
            GameStart.Boot(data =>
            {
                data.HasDoneTutorial = true;
                data.CurDayMission = DateTime.Now.Day;
                int[] ids = { 106, 206, 373 }, max = { 3, 2, 1 };
                for (int i = 0; i < 3; i++) { data.CurrentMission[i] = ids[i]; data.CurrentProcess[i] = 0; data.MaxProcess[i] = max[i]; }
            });
            EngineHost.RunSeconds(3f);
            // Coins and an upgrade as the run and the shop report them to the statistics.
            for (int i = 0; i < 3; i++)
                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_COLLECT_COIN, null, BonusType.None);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_UPGRADE_MONSTER);
            Click("btn_daily_mission");
            UIElement panel = Dialog(DialogIndex.Daily_mission);
            Assert.True(panel.isVisible);
            Assert.Equal("Collect 3 coins today", Text(panel, "slots/slot_1/status_enable/lblDescription"));
            Assert.Equal("Buy 1 upgrade", Text(panel, "slots/slot_3/status_enable/lblDescription"));
            Assert.True(panel.transform.Find("slots/slot_1/status_enable/btn_claim").gameObject.activeSelf);
            Assert.True(MainMenuView.Instance.iconNotify.activeSelf);

            // Each claim button goes through the Reward pop-up; the last claimable slot is clicked first.
            for (int i = 0; i < 3; i++)
            {
                Click("btn_claim");
                Click("btn_claim");
            }
            Assert.Equal(new[] { true, true, true }, Data.ClaimMission);
            Assert.Equal(250 + 150, Data.gold);
            Assert.Equal(5, Data.gem);
            Assert.True(panel.transform.Find("slots/slot_1/status_disable").gameObject.activeSelf);

            // All done: the big reward opens the chest; taking its buff marks it claimed.
            Click("panel_claim", 1f);
            Click("btnOpen");
            Click("btnClaim", 1.5f);
            Assert.True(Data.ClaimBigReward);
            Assert.Equal(1, Data.consumeObjects.Sum());
            Assert.Equal("0 / 3", Text(panel, "panel_big_reward/panel_progress/lblProgress"));
            Assert.False(MainMenuView.Instance.iconNotify.activeSelf);
            NoException();
        }

        [Fact]
        public void DailyMissionsRenewOnANewDay()
        {
            GameStart.Boot(data =>
            {
                data.HasDoneTutorial = true;
                data.CurDayMission = DateTime.Now.Day % 28 + 1;
                data.ClaimBigReward = true;
                for (int i = 0; i < 3; i++) { data.CurrentMission[i] = 106; data.CurrentProcess[i] = data.MaxProcess[i] = 1; data.ClaimMission[i] = true; }
                // Every hat owned and the first upgrade bought: of the shop missions only "Buy 1 upgrade" is left.
                data.boughtSkillUpgrades[0] = true;
                Array.Fill(data.ownedHats, true);
            });
            EngineHost.RunSeconds(3f);
            Assert.Equal(DateTime.Now.Day, Data.CurDayMission);
            Assert.False(Data.ClaimBigReward);
            Assert.Equal(new[] { false, false, false }, Data.ClaimMission);
            Assert.Equal(new[] { 0, 0, 0 }, Data.CurrentProcess);
            Assert.Equal(373, Data.CurrentMission[2]);

            // Left running past midnight: the stored day is the day before, and the next tick renews the missions.
            Data.CurDayMission = DateTime.Now.Day % 28 + 1;
            Data.ClaimMission[0] = true;
            EngineHost.RunSeconds(1.5f);
            Assert.Equal(DateTime.Now.Day, Data.CurDayMission);
            Assert.False(Data.ClaimMission[0]);
        }

        // Daily mission rows saved through SaveMissionData come back with their progress at the next launch.
        [Fact]
        public void SavedDailyMissionRowsComeBackAtTheNextLaunch()
        {
            Menu(data =>
            {
                data.CurDayMission = DateTime.Now.Day;
                int[] ids = { 106, 206, 373 };
                for (int i = 0; i < 3; i++) { data.CurrentMission[i] = ids[i]; data.CurrentProcess[i] = 0; data.MaxProcess[i] = 1; }
            });
            MissionDataManager.Instance.FindMission(101).progress = 7;
            MissionDataManager.Instance.SaveMissionData();
            GameStart.Restart();
            ToMenu();
            Assert.Equal(7, MissionDataManager.Instance.FindMission(101).progress);
        }

        // A finished target saved before the launch is swapped for an Easy one drawn from all the types.
        [Fact]
        public void AFinishedSavedMissionIsSwappedAtLaunchForAnEasyOneOfAnyType()
        {
            GameStart.Boot(data =>
            {
                data.HasDoneTutorial = true;
                PlayerPrefs.SetString(MissionDataManager.KEY_MS_Target, JsonUtility.ToJson(new MissionInfo { type = 8, typeName = "COLLECTOR",
                    description = "Collect %d coins", target1 = 5, target2 = 10, target3 = 20, currentTarget = 3, doing = 20, isFinish = true }));
            });
            EngineHost.RunSeconds(3f);
            MissionInfo mission = MissionTargetManager.Instance.CurrentMissionTarget;
            Assert.False(mission.isFinish);
            Assert.Equal(DifficultMisison.Easy, mission.difficult);
            Assert.NotEqual(1, mission.type); // the draw of the reset's seed; with no types counted it was always the first
            Assert.Equal(mission.typeName, Text(ViewManager.Instance.currentView, "FrameMission/lblTypeName"));
            NoException();
        }
    }
}
