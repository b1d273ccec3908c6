// Purchases, prompts, rewarded ads and the rate dialog (issue 14), from the main menu of a saved profile.
using System;
using System.Linq;
using DoozyUI;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Tests.Session;

namespace Tests
{
    /// <summary>
    /// Every test starts from Menu(), a fresh boot with the tutorial done, so gold, gems and
    /// purchases begin empty and the ad and billing test switches are back at their first values.
    /// </summary>
    public class ServicesTests
    {

        [Fact]
        public void IapDialogListsThePacksTheVideoPaysGoldAndBillingAnswersNotPaid()
        {
            Menu();
            Click("btn_iap");
            // The shop dialog must list both coin packs with their prices and the no-ads offer, in
            // this order.
            Assert.Contains("Small Pack | 2,000 COINS | $0.99 | Big Pack | 12,000 COINS | $4.99 | No Ads", Program.Screen());
            // Billing is not paid unless a test sets IAPManager.TestPaid, so both buys are
            // cancelled: the log shows it for the small pack, and the no-ads flag below shows it
            // for remove_ads.
            Click("monrush.small_pack/btn_buy");
            Click("monrush.remove_ads/btn_buy");
            Assert.Contains("[SIS] purchase monrush.small_pack: purchase cancelled: not paid", GameStart.Log.ToString());
            Assert.Equal(0, Data.gold);
            Assert.False(LocalStatisticsTracker.Instance.trackingData.iapData.hasBoughtNoAds);

            // A failed video must not open the Reward pop-up; only the finished one below pays the
            // 50 coins.
            Advertisement.TestResult = ShowResult.Failed; // no reward, no prize
            Click("monrush.video_coins/btn_buy", 1.5f);
            Assert.False(Shown(DialogIndex.Reward));
            Advertisement.TestResult = ShowResult.Finished;
            Click("monrush.video_coins/btn_buy", 1.5f);
            Assert.True(Shown(DialogIndex.Reward));
            Assert.Contains("COINS | 50 | CLAIM", Program.Screen());
            // EngineHost.Click is called directly because it returns false when a dialog on top
            // takes the touch; Session.Click would fail the assert instead.
            Assert.False(EngineHost.Click("monrush.video_coins/btn_buy")); // the reward over the packs takes the touch
            Click("btn_claim");
            Assert.Equal(50, Data.gold);
            NoException();
        }

        // Only a test's own call makes billing pay: each pack then gets what it promises; restore gives back
        // the non-consumable (no ads, so Settings no longer offers it) but no coins.
        [Fact]
        public void APaidPurchaseGrantsWhatThePackPromises()
        {
            Menu();
            // This switch makes billing pay; the next Boot resets it with the other statics, so it
            // lasts for this test only.
            SIS.IAPManager.TestPaid = true;
            Click("btn_settings");
            Click("btn_restore_purchase");
            Assert.True(LocalStatisticsTracker.Instance.trackingData.iapData.hasBoughtNoAds);
            // Restore gives back only the non-consumable, so the coin count stays 0.
            Assert.Equal(0, Data.gold);
            Click("btn_back");
            // Settings is opened again so the screen is rebuilt after the restore and no longer
            // lists the remove-ads button.
            Click("btn_settings");
            Assert.DoesNotContain("btn_remove_ads", Program.Screen());
            Click("btn_back");
            Click("btn_iap");
            Click("monrush.small_pack/btn_buy");
            Assert.Equal(2000, Data.gold);
            Click("monrush.large_pack/btn_buy");
            // 2,000 from the small pack plus 12,000 from the large one makes 14,000.
            Assert.Equal(14000, Data.gold);
        }

        [Fact]
        public void ShortMoneyPromptsOfferThePackAVideoAndTheWheel()
        {
            Menu();
            Click("btn_spin");
            // The first click opens the wheel; this one spins it, which costs 100 coins, so with 0
            // coins the pack prompt opens.
            Click("btn_spin"); // the wheel's: 100 coins, there are none
            Assert.Contains("NOT ENOUGH COINS! | 2,000 COINS | Spend $0.99 for 2000 COINS", Program.Screen());
            // Billing is unpaid here, so buying closes the prompt and adds no coins.
            Click("btn_buy_now");
            Assert.False(Shown(DialogIndex.Trigger_IAP));
            Assert.Equal(0, Data.gold);

            Click("btn_spin");
            // Cancelling the pack prompt moves on to the video offer.
            Click("Trigger_IAP/portrait/panel/btn_cancel");
            Assert.True(Shown(DialogIndex.Trigger_ADS));
            Advertisement.TestResult = ShowResult.Failed;
            Click("btn_get", 1.5f);
            // A failed video keeps the video offer open and opens no Reward.
            Assert.True(Shown(DialogIndex.Trigger_ADS) && !Shown(DialogIndex.Reward));
            Advertisement.TestResult = ShowResult.Finished;
            Click("btn_get", 1.5f);
            Assert.False(Shown(DialogIndex.Trigger_ADS));
            Assert.Contains("COINS | 150 | CLAIM", Program.Screen());
            Click("btn_claim");
            Assert.Equal(150, Data.gold);

            Click("LeftBar/btn_back");
            // A new mission costs 12 diamonds, and there are none, so the token offer opens.
            Click("btn_refresh"); // a new mission: 12 diamonds, there are none
            Assert.True(Shown(DialogIndex.Trigger_Token));
            // Finding diamonds closes the offer and opens the fortune wheel.
            Click("btn_find");
            Assert.False(Shown(DialogIndex.Trigger_Token));
            Assert.True(Shown(DialogIndex.Fortune));
        }

        [Fact]
        public void RewardedVideoPausesTimeAndSoundThenReportsItsResult()
        {
            Menu();
            bool? result = null;
            int calls = 0;
            AdsManager.Instance.ShowRewardedAds(r => { result = r; calls++; });
            // While the first video shows, this call is ignored: calls must end at 1, so its
            // callback never runs.
            AdsManager.Instance.ShowRewardedAds(r => calls++); // ignored while one shows
            // One engine step is needed before time and sound are paused.
            EngineHost.Step();
            Assert.Equal(0f, Time.timeScale);
            Assert.True(AudioListener.pause);
            Assert.Null(result);
            // 1.2 s lets the test video finish; then the callback reports true, and time and sound
            // come back.
            EngineHost.RunSeconds(1.2f);
            Assert.True(result);
            Assert.Equal(1, calls);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(AudioListener.pause);

            // A plain interstitial gives them back too.
            AdsManager.Instance.ShowInterstitial(true);
            EngineHost.Step();
            Assert.Equal(0f, Time.timeScale);
            EngineHost.RunSeconds(1.2f);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(AudioListener.pause);
        }

        // Unity Ads busy: IronSource shows; Unity Ads and IronSource busy: AppLovin, which pauses too.
        [Fact]
        public void BusyNetworksFallBackInTurn()
        {
            Menu();
            bool? result = null;
            // A video shown straight through Unity Ads keeps it busy, so AdsManager turns to
            // IronSource.
            Advertisement.Show("video", null);
            AdsManager.Instance.ShowRewardedAds(r => result = r);
            EngineHost.RunSeconds(1.2f);
            Assert.True(result);
            Assert.Contains("[IronSource] rewarded video finished", GameStart.Log.ToString());

            result = null;
            Advertisement.Show("video", null);
            // An IronSource interstitial keeps IronSource busy too, so the rewarded video falls to
            // AppLovin.
            IronSource.Agent.showInterstitial();
            AdsManager.Instance.ShowRewardedAds(r => result = r);
            EngineHost.Step();
            Assert.Equal(0f, Time.timeScale);
            EngineHost.RunSeconds(1.2f);
            Assert.True(result);
            Assert.Contains("[AppLovin] event REWARDAPPROVEDINFO", GameStart.Log.ToString());
            Assert.Equal(1f, Time.timeScale);

            // AppLovin's video closed early reports no reward.
            result = null;
            // This AppLovin switch lasts until the next Boot resets the statics.
            AppLovin.TestClosedEarly = true;
            Advertisement.Show("video", null);
            IronSource.Agent.showInterstitial();
            AdsManager.Instance.ShowRewardedAds(r => result = r);
            EngineHost.RunSeconds(1.2f);
            Assert.False(result);
        }

        // A run's end as Gameplay writes it: the brains of the run, then the Result dialog; then "play again".
        static void EndRunAndPlayAgain(int brains)
        {
            // The brains and the mission are set before the dialog shows, so the Result has a run
            // to report.
            LocalPlayerProfile.Instance.gameResultData.BrainCollected = brains;
            UIResult result = DialogManager.Instance.FindDialog(DialogIndex.Result).GetComponent<UIResult>();
            result.currentMissionFailed = MissionTargetManager.Instance.CurrentMissionTarget;
            DialogManager.Instance.ShowDialog(DialogIndex.Result);
            EngineHost.RunSeconds(1.5f);
            Click("btn_restart", 1f);
        }

        // Every other new best asks for a rating; rating opens the store page and pays the gems once claimed.
        [Fact]
        public void RateDialogFollowsEveryOtherNewBest()
        {
            // A best of 1 makes 5, 6 and 7 each a new best; only the 1st and 3rd ask for a rating.
            Menu(data => data.LastHighestBrain = 1);
            EndRunAndPlayAgain(5);
            Assert.True(Shown(DialogIndex.Rating));
            Click("btn_cancel");
            Assert.False(Shown(DialogIndex.Rating));
            // Cancelling opens no store page.
            Assert.Empty(EngineHost.OpenedUrls);

            EndRunAndPlayAgain(6);
            Assert.False(Shown(DialogIndex.Rating));
            EndRunAndPlayAgain(7);
            Assert.True(Shown(DialogIndex.Rating));
            Click("btn_rate");
            // Single asserts that rating opened exactly one URL.
            Assert.Equal("market://details?id=" + Application.identifier, EngineHost.OpenedUrls.Single());
            Assert.False(Shown(DialogIndex.Rating));
            // The 10-diamond reward is paid only after its claim; IsRate is then set.
            Assert.Contains("DIAMONDS | 10 | CLAIM", Program.Screen());
            Click("btn_claim");
            Assert.Equal(10, Data.gem);
            Assert.True(Data.IsRate);
        }
    }
}
