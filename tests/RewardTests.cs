// Issue 13: coin boosts, the daily gift, the lucky spin and the chest, from the main menu.
using System;
using System.Linq;
using DoozyUI;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Tests.Session;
using static Tests.MissionTests;

namespace Tests
{
    public class RewardTests
    {
        // Seeds the engine's random numbers so that the wheel's next draw in 1..97 meets the test.
        static void SeedWheelDraw(Func<int, bool> wanted)
        {
            int seed = 0;
            do { UnityEngine.Random.InitState(++seed); } while (!wanted(UnityEngine.Random.Range(1, 98)));
            // Drawing the probe value used up the draw, so the winning seed is applied once more.
            UnityEngine.Random.InitState(seed);
        }

        [Fact]
        public void CoinBoostsStepUpMultiplyRunCoinsAndComeBackAfterRestart()
        {
            // The callback marks the tutorial done, so the boot ends on the main menu; three
            // seconds let it finish.
            GameStart.Boot(data => data.HasDoneTutorial = true);
            EngineHost.RunSeconds(3f);
            Transform menu = ViewManager.Instance.currentView.transform;
            Advertisement.TestResult = ShowResult.Failed; // no reward, no boost
            // The 1.5 s extra wait covers the ad. A failed ad gives no boost, and the x2 button
            // stays on offer.
            Click("btn_boost_x2", 1.5f);
            Assert.True(menu.Find("BoostFrame/btn_boost_x2").gameObject.activeSelf);
            Advertisement.TestResult = ShowResult.Finished;
            Click("btn_boost_x2", 1.5f); // a rewarded ad, then the boost
            Assert.Equal(2, BoostControl.Instance.currentBoost.boost);
            // Boosts step up one at a time: after x3 only the x4 button is offered and the x3
            // button is hidden.
            Click("btn_boost_x3", 1.5f);
            Assert.Equal(3, BoostControl.Instance.currentBoost.boost);
            Assert.True(menu.Find("BoostFrame/btn_boost_x4").gameObject.activeSelf);
            Assert.False(menu.Find("BoostFrame/btn_boost_x3").gameObject.activeSelf);
            // The five-minute boost reads 04:59 after the 1.5 s wait.
            Assert.Equal("04:59", Text(menu, "panel_status/status_x3/lblTime"));

            // A coin the horde takes in the run counts three.
            Click("btnRun", 2f);
            // Spawns a pooled coin under the zombie's parent, at the zombie's position, so the
            // horde collects it within the half second that follows.
            BaseObject coin = GameObjectPreloader.SpawnGameObject("DiamondObject");
            Transform zombie = UnityEngine.Object.FindObjectOfType<ZombieObject>().transform;
            coin.transform.SetParent(zombie.parent, false);
            coin.gameObject.SetActive(true);
            coin.transform.position = zombie.position;
            EngineHost.RunSeconds(0.5f);
            // One coin under the x3 boost shows as 3 collected.
            Assert.Equal("3", DataInGame.Instance.goldCollectedText.text);
            int left = BoostControl.Instance.currentBoost.time;
            // 300 seconds minus the few seconds run since the boost started.
            Assert.InRange(left, 290, 297);

            GameStart.Restart();
            EngineHost.RunSeconds(3f);
            Assert.Equal(3, BoostControl.Instance.currentBoost.boost);
            // The restart and the three seconds after it take at most three seconds off the saved
            // time.
            Assert.InRange(BoostControl.Instance.currentBoost.time, left - 3, left);
            // The x4 button is offered again after the restart, so the saved step is the x3 one.
            Assert.True(ViewManager.Instance.currentView.transform.Find("BoostFrame/btn_boost_x4").gameObject.activeSelf);
        }

        [Fact]
        public void DailyGiftFirstFreeNextAfterAdNewDayRestartsAndOpensByItselfAfterFirstPlay()
        {
            // CurDay is set to a day other than today: Day % 28 + 1 is today plus one for days up
            // to 27, and 1 to 4 for days 28 to 31. IndexDailyGift 4 shows whether the index is
            // reset.
            GameStart.Boot(data => { data.HasDoneTutorial = true; data.CurDay = DateTime.Now.Day % 28 + 1; data.IndexDailyGift = 4; });
            EngineHost.RunSeconds(3f);
            UIElement gift = Dialog(DialogIndex.Daily_gift);
            // A fresh boot is the first play, so the gift doesn't open by itself.
            Assert.False(gift.isVisible);
            Click("btn_daily_gift");
            Assert.True(gift.isVisible);
            // Opening the gift on a new day sets the index back to 0 and CurDay to today.
            Assert.Equal(0, Data.IndexDailyGift);
            Assert.Equal(DateTime.Now.Day, Data.CurDay);
            Click("btn_claim");          // day 1 is free
            // The first claim shows the prize; the second claim, on the reward dialog, adds it to
            // gold.
            Assert.Equal("100", Text(Dialog(DialogIndex.Reward), "panel/CircleImg/award/lblValue"));
            Click("btn_claim");
            Assert.Equal(100, Data.gold);
            Advertisement.TestResult = ShowResult.Failed; // day 2: no reward, no gift
            Click("btn_claim", 1.5f);
            Assert.False(Shown(DialogIndex.Reward));
            Advertisement.TestResult = ShowResult.Finished;
            Click("btn_claim", 1.5f);    // day 2 after a rewarded ad
            // Day 2 gives 200, so gold becomes 100 + 200 = 300 and the index moves to 2.
            Assert.Equal("200", Text(Dialog(DialogIndex.Reward), "panel/CircleImg/award/lblValue"));
            Click("btn_claim");
            Assert.Equal(300, Data.gold);
            Assert.Equal(2, Data.IndexDailyGift);

            GameStart.Restart();
            EngineHost.RunSeconds(3f);
            // The restart is the second play, so the gift opens by itself, with two days claimed.
            Assert.True(Dialog(DialogIndex.Daily_gift).isVisible);
            Assert.Equal(2, Data.IndexDailyGift);
            // With index 2, the third slot carries the claim button.
            Assert.True(Dialog(DialogIndex.Daily_gift).transform.Find("portrait/panel/slot_3/btn_claim").gameObject.activeSelf);
            Assert.False(EngineHost.Click("btnRun")); // the gift over the menu takes the touch
        }

        [Fact]
        public void LuckySpinPaysItsCostGivesTheWeightedPrizeOrAsksForGold()
        {
            // 99 coins is one below the spin's cost of 100.
            GameStart.Boot(data => { data.HasDoneTutorial = true; data.gold = 99; });
            EngineHost.RunSeconds(3f);
            // The first btn_spin opens the wheel; inside the wheel, the help dialog opens and
            // closes again.
            Click("btn_spin");
            UIElement fortune = Dialog(DialogIndex.Fortune);
            Assert.True(fortune.isVisible);
            Click("btn_help");
            Assert.True(Dialog(DialogIndex.Help).isVisible);
            Click("btn_cancel");
            Assert.False(Dialog(DialogIndex.Help).isVisible);
            // Spinning with too few coins opens the coin refill dialog and takes nothing.
            Click("btn_spin");
            Assert.True(Dialog(DialogIndex.Trigger_IAP).isVisible);
            Assert.Equal(99, Data.gold);

            // A draw of 97, the top of 1..97, lands on the last slot (weight 2): 1,000 coins.
            GameStart.Boot(data => { data.HasDoneTutorial = true; data.gold = 100; });
            EngineHost.RunSeconds(3f);
            // Opens the wheel first, then seeds, so that no other random draw comes between the
            // seeding and the spin.
            Click("btn_spin");
            SeedWheelDraw(draw => draw == 97);
            // Four seconds let the wheel stop; the 100-coin cost is taken before the prize is
            // added.
            Click("btn_spin", 4f);
            Assert.Equal(0, Data.gold);
            Assert.Equal("1,000", Text(Dialog(DialogIndex.Reward), "panel/CircleImg/award/lblValue"));
            Click("btn_claim");
            Assert.Equal(1000, Data.gold);
            // The spin is counted once in the statistics.
            Assert.Equal(1, LocalStatisticsTracker.Instance.trackingData.luckySpinData.numberOfSpinTime);
        }

        [Fact]
        public void ChestFromTheWheelGivesABuffTwiceAfterAnAdAndTheBuffPanelShowsIt()
        {
            GameStart.Boot(data => { data.HasDoneTutorial = true; data.gold = 100; });
            EngineHost.RunSeconds(3f);
            Click("btn_spin");
            // Any draw from 1 to 5 stops the wheel on the chest, which the assertions that follow
            // show.
            SeedWheelDraw(draw => draw <= 5);
            Click("btn_spin", 4f);
            UIElement chest = Dialog(DialogIndex.Chest);
            Assert.True(chest.isVisible);
            Click("btnOpen");
            Assert.True(UIChest.Instance.isOpen);
            Advertisement.TestResult = ShowResult.Skipped; // no reward: nothing given, both claims offered again
            Click("btnClaim_x2", 1.5f);
            // A skipped ad adds no buff and leaves the chest open.
            Assert.Equal(0, Data.consumeObjects.Sum());
            Assert.True(UIChest.Instance.isOpen);
            Advertisement.TestResult = ShowResult.Finished;
            Click("btnClaim_x2");       // the ad, then the buffs fly out; back meanwhile takes nothing more
            // Escape is pressed while the buffs fly out; two seconds then let the chest close.
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.RunSeconds(2f);
            Assert.False(chest.isVisible);
            // A sum of 2 and a largest count of 2 mean a single buff, given twice.
            Assert.Equal(2, Data.consumeObjects.Sum());
            Assert.Equal(2, Data.consumeObjects.Max());
            Transform buffs = MainMenuView.Instance.uiBuff.transform;
            Assert.True(buffs.gameObject.activeSelf);
            // The menu's buff panel shows that buff in its first slot as x2.
            Assert.Equal("x2", Text(buffs, "layout_1/slot_1/lblNum"));
            NoException();
        }
    }
}
