// The saved profile, statistics and analytics across a restart (issue 17).
using System;
using System.IO;
using System.Linq;
using DoozyUI;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;
using static Tests.Session;
using Object = UnityEngine.Object;

namespace Tests
{
    public class ProfileTests
    {
        [Fact]
        public void ProfileSurvivesARestart()
        {
            Menu(d =>
            {
                // Each seeded field gets a value other than its fresh default, so every assertion
                // after the restart shows that value came back from the save.
                d.gold = 5000; d.gem = 30; d.LastHighestBrain = 321; d.boughtSkillUpgrades[4] = true;
                d.ownedHats[2] = d.equippedHats[2] = true; d.ownThemes[1] = true; d.indexCurrentThemeSelect = 1; d.consumeObjects[0] = 2;
            });
            // Opens the daily gift and claims the free first day: the first btn_claim shows the
            // 100-coin prize, the second takes it. btn_cancel then closes the gift.
            Click("btn_daily_gift");
            Click("btn_claim");
            Click("btn_claim");
            Click("btn_cancel");
            // Turns the sound off in settings, so SoundStatus must come back false.
            Click("btn_settings");
            Click("btn_sound");
            Click("btn_back");
            // Starts the x2 coin boost; CurrentBoost must come back as 2.
            Click("btn_boost_x2");
            // Lets the boost timer run down from its five minutes, so after the restart TimeBoost
            // sits between 290 and 299 seconds rather than at 300.
            EngineHost.RunSeconds(2);

            // Restart reloads everything from the saved profile; the menu and Data read after it
            // come only from what was saved.
            GameStart.Restart();
            ToMenu();
            UIElement menu = ViewManager.Instance.currentView;
            UserData d = Data;
            // 5,000 seeded coins plus the 100 from the first day's gift gives 5,100, shown with a
            // thousands separator.
            Assert.Equal("5,100", menu.transform.Find("TopBar/bar_coin/lblCoin").GetComponent<TMPro.TMP_Text>().text);
            // The menu's score label shows LastHighestBrain.
            Assert.Equal("321", menu.transform.Find("Frame/lblScore").GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal((5100, 30, true, true, true, 1, 2), (d.gold, d.gem, d.boughtSkillUpgrades[4], d.equippedHats[2], d.ownThemes[1], d.indexCurrentThemeSelect, d.consumeObjects[0]));
            // CurDay is today's day of the month because opening the gift moved it to today;
            // IndexDailyGift 1 means only the first day was claimed.
            Assert.Equal((true, false, 1, DateTime.Now.Day, 2), (d.HasDoneTutorial, d.SoundStatus, d.IndexDailyGift, d.CurDay, d.CurrentBoost));
            Assert.InRange(d.TimeBoost, 290, 299);
            // A restart with the tutorial done goes to the main menu, not to the tutorial run.
            Assert.Equal(ViewIndex.MainMenu.ToString(), menu.elementName);
        }

        [Fact]
        public void DamagedSaveStartsANewProfile()
        {
            Menu(d => d.gold = 5000);
            // Quits first, so the damaged file written next is the one the following boot reads
            // and nothing overwrites it.
            EngineHost.Quit();
            // Writes JSON cut off in the middle of a key into the common profile file, so it can't
            // be parsed.
            File.WriteAllText(Path.Combine(GameStart.DataPath, "profile_common.json"), "{\"gold\": 12, \"hasDoneTu");
            // keepData: true boots on the existing files instead of starting from clean data.
            GameStart.Boot(keepData: true);
            ToMenu();
            // Neither the 12 in the damaged file nor the 5,000 saved before it is kept: the
            // profile is a new one with 0 gold and the tutorial not done.
            Assert.Equal((0, false), (Data.gold, Data.HasDoneTutorial));
            Assert.Equal("InGame", ViewManager.Instance.currentView.elementName); // the tutorial run
        }

        // One play per launch, the first makes the user; the wheel, the shop and the run count; a pause saves; a new
        // UTC day clears the daily counters.
        [Fact]
        public void StatisticsCountSaveOnPauseAndSurviveARestart()
        {
            Menu(d => d.gold = 1000);
            // This reference belongs to the tracker instance from this launch; it is read again
            // after the reboot.
            LocalStatisticsTracker.TrackingData data = LocalStatisticsTracker.Instance.trackingData;
            string id = data.playerData.userID;
            // The generated user id is exactly ten digits, and the default user name is "Player"
            // followed by that id.
            Assert.Matches("^[0-9]{10}$", id);
            Assert.Equal((1, "Player" + id), (data.playerData.numberOfPlayTime, data.playerData.userName));
            Assert.False(Shown(DialogIndex.Daily_gift)); // it opens from the second play on

            // The first btn_spin opens the wheel and the second spins it for 100 of the 1,000
            // seeded coins; the four seconds let the wheel stop before its prize is claimed.
            Click("btn_spin");
            Click("btn_spin");
            EngineHost.RunSeconds(4);
            Click("btn_claim");
            Click("btn_back");
            // Opens the shop on the upgrades tab, selects the first upgrade cell, buys it and
            // leaves, so the shop's bought-upgrade count becomes 1.
            Click("btn_upgrade");
            Object.FindObjectsOfType<UnityEngine.UI.Button>().First(b => b.name == "UpgradeCell(Clone)").onClick.Invoke(); // Horde Lv1
            Click("btn_upgrade");
            Click("btn_back");
            Click("btnRun");
            EngineHost.RunSeconds(2);
            // Sets the daily mission counters as if they had last been collected on yesterday's
            // UTC date, so the reboot must treat today as a new day and clear them.
            data.dialyMissionData.buyHatTime = 3;
            data.dialyMissionData.collectOnDateOfYear = DateTime.UtcNow.AddDays(-1).DayOfYear;
            // Going to the background saves the statistics; the saved file already holds the one
            // spin before any reboot.
            EngineHost.Pause(true);
            Assert.Contains("\"numberOfSpinTime\":1", File.ReadAllText(Path.Combine(GameStart.DataPath, "LocalStatisticsTracker")));

            GameStart.Boot(keepData: true); // as after the app was killed in the background
            ToMenu();
            data = LocalStatisticsTracker.Instance.trackingData;
            // Second play with the same user id, one spin and one bought upgrade.
            Assert.Equal((2, id, 1, 1), (data.playerData.numberOfPlayTime, data.playerData.userID, data.luckySpinData.numberOfSpinTime, data.shopData.numberOfBoughtUpgarade));
            Assert.Equal(DateTime.UtcNow.Date, data.playerData.lastPlayTime.Date);
            // The day change reset buyHatTime from the 3 set above to 0 and moved the collection
            // day to today's UTC day of year.
            Assert.Equal((0, DateTime.UtcNow.DayOfYear), (data.dialyMissionData.buyHatTime, data.dialyMissionData.collectOnDateOfYear));
            Assert.True(Shown(DialogIndex.Daily_gift));
        }

        [Fact]
        public void RoundAndAdEventsReachAnalytics()
        {
            Menu();
            // Records how many events exist now, so only events raised after this point are
            // checked.
            int seen = GameAnalytics.Events.Count;
            Click("btn_boost_x2");
            EngineHost.RunSeconds(2);
            Click("btnRun");
            EngineHost.RunSeconds(2);
            Click("btn_pause");
            Click("btn_menu");
            string[] events = GameAnalytics.Events.Skip(seen).ToArray();
            // The boost's rewarded ad raises three events first; the fourth, the ad's completion,
            // is only checked by its prefix, and the fifth is not checked.
            Assert.Equal(new[] { "design:Show Reward Ads=1", "progression:Start:ADS Unity rewardedVideo", "design:Start ADS Unity rewardedVideo" }, events.Take(3));
            Assert.StartsWith("progression:Complete:ADS Unity", events[3]);
            // Leaving the run through the pause menu completes round 1: four round events, from
            // the sixth event to the last.
            Assert.Equal(new[] { "design:Start Round", "progression:Start:Round", "progression:Complete:Round=1", "design:Complete Round=1" }, events.Skip(5));
            // Going to the menu from the pause dialog ends the run on the result dialog.
            Assert.True(Shown(DialogIndex.Result));
        }
    }
}
