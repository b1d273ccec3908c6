// The shop (issue 12): upgrades, hats and themes bought from the menu or the result screen, and starter buffs.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Tests.Session;
using Object = UnityEngine.Object;

namespace Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Looked up again on every use, so it always finds the dialog that exists now.
        /// </summary>
        static Transform Shop => DialogManager.Instance.FindDialog(DialogIndex.Shop).transform;
        /// <summary>
        /// Path prefix under the shop to the hat tabs; it ends in a slash so that child names can
        /// be appended.
        /// </summary>
        const string HatTabs = "portrait/Panel/Frame/ContentUI/tabs_sub/";
        /// <summary>
        /// Joins the text of every active TMP label under t with " | ", so one Contains can match
        /// text across labels, such as "REQUIRES: | Horde Lv3".
        /// </summary>
        static string Texts(Transform t) => string.Join(" | ", t.GetComponentsInChildren<TMP_Text>().Select(x => x.text));

        /// <summary>
        /// Hides a dialog directly, without a click on one of its buttons.
        /// </summary>
        static void Hide(DialogIndex dialog) => DialogManager.Instance.HideDialog(DialogManager.Instance.FindDialog(dialog));

        [Fact]
        public void ShopOpensFromMenuAndResultAndSwitchesTabs()
        {
            Menu();
            Click("btn_shop");
            Assert.True(Shown(DialogIndex.Shop));
            Advertisement.TestResult = ShowResult.Failed; // the free coins' ad: no reward, no prize
            Click("btn_ads", 1.5f);
            Assert.False(Shown(DialogIndex.Reward));
            Advertisement.TestResult = ShowResult.Finished;
            // The shop opens from the menu on the hats tab.
            Assert.Equal("hats", Shop.Find("portrait/Panel/Frame/LabelShop").GetComponent<TMP_Text>().text);
            GameObject hats = Shop.Find("portrait/Panel/Frame/ContentUI/tabs_sub/scvHatCoinsShop").gameObject;
            GameObject upgrades = Shop.Find("portrait/Panel/Frame/ContentUI/scvUpgradeShop").gameObject;
            GameObject themes = Shop.Find("portrait/Panel/Frame/ContentUI/scvThemeShop").gameObject;
            Assert.True(hats.activeInHierarchy && !upgrades.activeInHierarchy);
            Click("tab_upgrades");
            Assert.True(upgrades.activeInHierarchy && !hats.activeInHierarchy);
            Click("tab_themes");
            Assert.True(themes.activeInHierarchy && !upgrades.activeInHierarchy);
            Click("btn_back");
            Assert.False(Shown(DialogIndex.Shop));
            // The menu's upgrade button opens the shop straight on the upgrades tab.
            Click("btn_upgrade");
            Assert.True(Shown(DialogIndex.Shop) && upgrades.activeInHierarchy);
            Click("btn_back");

            // A run lost (its one zombie's death ends), the second chance skipped: the result screen.
            Click("btnRun");
            // Ends the run's only zombie; half a second later the second-chance dialog is skipped
            // and the result screen shows.
            Object.FindObjectOfType<ZombieObject>().DieDone();
            EngineHost.RunSeconds(0.5f);
            Click("btn_skip");
            Assert.True(Shown(DialogIndex.Result));
            Click("btn_shop");
            // From the result screen the shop opens over the result, on the hats tab, and closing
            // it leaves the result.
            Assert.True(Shown(DialogIndex.Shop) && Shown(DialogIndex.Result) && hats.activeInHierarchy);
            Click("btn_back");
            Assert.False(Shown(DialogIndex.Shop));
            NoException();
        }

        // A tier needs the tier before it; a listed prerequisite (Tsunami Lv4 needs Horde Lv3) is checked too, up to a NONE
        // entry that ends the list; a free tier is owned.
        [Fact]
        public void UpgradePrerequisitesGateTheBuy()
        {
            // Tsunami Lv1 to Lv3 (indices 4 to 6) are owned but no horde tier is, so Tsunami Lv4
            // is blocked only by its Horde Lv3 prerequisite.
            Menu(d => { d.gold = 10000; d.gem = 100; d.boughtSkillUpgrades[4] = d.boughtSkillUpgrades[5] = d.boughtSkillUpgrades[6] = true; });
            // With no horde tier the run has a single zombie.
            Assert.Equal(1, Gameplay.Instance.CountZombie());
            Click("btn_upgrade");
            // The free tier is owned from opening the shop alone.
            Assert.True(Data.boughtSkillUpgrades[8]); // Ninja Lv1 costs nothing
            // Here, cell n shows the upgrade at index n − 1; the ninth cell is Ninja Lv1.
            Click("UpgradeCell(Clone)", 9);
            Assert.Contains("OWNED", Texts(Shop));
            Click("UpgradeCell(Clone)", 10); // Ninja Lv2's preview throws a shuriken
            // Horde Lv2 without Lv1: the buy button does nothing and the shop asks for the earlier
            // tier.
            Click("UpgradeCell(Clone)", 2);
            Assert.False(EngineHost.Click("btn_upgrade", 2));
            Assert.Contains("UNLOCK THE LEVEL BEFORE FIRST", Texts(Shop));
            // Tsunami Lv4 has its own earlier tier, but its listed prerequisite, Horde Lv3, is
            // missing.
            Click("UpgradeCell(Clone)", 8);
            Assert.False(EngineHost.Click("btn_upgrade", 2));
            Assert.Contains("REQUIRES: | Horde Lv3", Texts(Shop));
            UIUpgradeShopScrollViewAdapter grid = Shop.GetComponentInChildren<UIUpgradeShopScrollViewAdapter>();
            // Calling BuyUpgrade directly is refused too, and no tokens are taken.
            Assert.False(grid.currentSelectedSlot.BuyUpgrade());
            Assert.Equal(100, Data.gem);
            // Horde Lv1 to Lv3 bought in order, for 500, 2,000 and 6,000 coins, leave 10,000 −
            // 8,500 = 1,500.
            for (int i = 1; i <= 3; i++)
            {
                Click("UpgradeCell(Clone)", i);
                Click("btn_upgrade", 2);
            }
            Assert.Equal(10000 - 500 - 2000 - 6000, Data.gold);
            // The appended NONE entry comes after Horde Lv3 in the list, ends it, and blocks
            // nothing.
            UpgradeConfig.Instance.FindUpgrade(TypeConditionIndex.Tsunami_4).conditions.Add(TypeConditionIndex.NONE);
            Click("UpgradeCell(Clone)", 8);
            Click("btn_upgrade", 2);
            // Tsunami Lv4 costs 30 tokens (100 → 70), and the Tsunami bonus level reads 3.
            Assert.True(Data.boughtSkillUpgrades[7]);
            Assert.Equal(70, Data.gem);
            Assert.Equal(3, Gameplay.Instance.GetBonusLevel(BonusType.Tsunami));
            // The horde's tiers raise the horde, and stay after a restart.
            Click("btn_back");
            // Three horde tiers make the single zombie 4.
            Assert.Equal(4, Gameplay.Instance.CountZombie());
            GameStart.Restart();
            ToMenu();
            Assert.Equal((10000 - 500 - 2000 - 6000, 70), (Data.gold, Data.gem));
            Assert.Equal(new[] { true, true, true }, Data.boughtSkillUpgrades.Take(3));
            Assert.Equal(4, Gameplay.Instance.CountZombie());
            NoException();
        }

        // Too few coins opens Trigger_IAP, too few tokens Trigger_Token; nothing is taken or owned.
        [Fact]
        public void ShortMoneyOpensARefillDialogAndBuysNothing()
        {
            // 400 coins is under the 1,000 Tsunami Lv1 costs and 5 tokens under the 25 Horde Lv4
            // costs; Horde Lv1 to Lv3 are owned, so Horde Lv4 is the next tier and allowed.
            Menu(d => { d.gold = 400; d.gem = 5; d.boughtSkillUpgrades[0] = d.boughtSkillUpgrades[1] = d.boughtSkillUpgrades[2] = true; });
            Click("btn_upgrade");
            Click("UpgradeCell(Clone)", 5); // Tsunami Lv1, 1,000 coins
            Click("btn_upgrade", 2);
            Assert.True(Shown(DialogIndex.Trigger_IAP));
            Hide(DialogIndex.Trigger_IAP);
            Click("UpgradeCell(Clone)", 4); // Horde Lv4, 25 tokens
            Click("btn_upgrade", 2);
            Assert.True(Shown(DialogIndex.Trigger_Token));
            Hide(DialogIndex.Trigger_Token);
            // Neither upgrade was bought.
            Assert.False(Data.boughtSkillUpgrades[4] || Data.boughtSkillUpgrades[3]);

            Click("tab_hats");
            // The first coin hat with too few coins opens the refill dialog, not the confirmation
            // pop-up; the token hat and the token theme do the same with Trigger_Token.
            Click("btn_unlock_coins", 1);
            Assert.True(Shown(DialogIndex.Trigger_IAP) && !Shown(DialogIndex.PopUp));
            Hide(DialogIndex.Trigger_IAP);
            Click("tab_tokens");
            Click("btn_unlock_token", 1);
            Assert.True(Shown(DialogIndex.Trigger_Token) && !Shown(DialogIndex.PopUp));
            Hide(DialogIndex.Trigger_Token);
            Click("tab_themes");
            Click("btn_buy", 1);
            Assert.True(Shown(DialogIndex.Trigger_Token));
            // Nothing was taken, and no hat or theme is owned.
            Assert.Equal((400, 5), (Data.gold, Data.gem));
            Assert.DoesNotContain(true, Data.ownedHats);
            Assert.False(Data.ownThemes[1]);
            NoException();
        }

        [Fact]
        public void HatBoughtWithCoinsIsPreviewedEquippedAndWornInTheRun()
        {
            Menu(d => d.gold = 1500);
            Click("btn_shop");
            Click("btn_unlock_coins", 1);
            // The confirmation pop-up names the hat's price of 1,000 coins.
            Assert.Contains("1,000 coins?", Texts(DialogManager.Instance.FindDialog(DialogIndex.PopUp).transform));
            Click("btn_yes");
            // 1,500 − 1,000 = 500, and the bought hat is equipped at once.
            Assert.Equal(500, Data.gold);
            Assert.True(Data.ownedHats[0] && Data.equippedHats[0]);
            Assert.Contains("Your Hat: 1 | Equipped Hat: 1", Texts(Shop));
            // The shop's preview draws the front sprite of the equipped hat.
            SpriteRenderer preview = Shop.GetComponentInChildren<MonsterReviewManager>().GetComponentInChildren<SpriteRenderer>();
            Assert.Equal("hat_00_front", preview.sprite.name);
            Click("btn_back");
            Click("btnRun");
            ZombieObject zombie = Object.FindObjectOfType<ZombieObject>();
            // The run's zombie wears it.
            Assert.Equal("hat_00", zombie.WearingHatId);
            Assert.Contains(zombie.GetComponentsInChildren<SpriteRenderer>(), r => r.sprite?.name == "hat_00_front");
            // The owned and equipped hat comes back after the restart.
            GameStart.Restart();
            ToMenu();
            Assert.True(Data.ownedHats[0] && Data.equippedHats[0]);
            Assert.Equal("hat_00", Object.FindObjectOfType<ZombieObject>().WearingHatId);
            Click("btn_cancel"); // the day's gift, open by itself
            Click("btn_shop");
            Assert.Contains("Equipped Hat: 1", Texts(Shop));
            NoException();
        }

        // Tokens buy after the confirm pop-up, three videos unlock the Santa Hat (its lock goes), a done quest group (1) the
        // Army Helmet; only the two quest hats are in the missions tab. A cell rebound to another currency's hat (as a
        // scroll view recycles it) shows only that hat's widgets.
        [Fact]
        public void HatsUnlockByTokensVideosAndMissionsAndEquip()
        {
            // 15 tokens, and quests 2 to 4 with full progress, saved before the menu opens.
            Menu(d =>
            {
                d.gem = 15;
                for (int i = 0; i < 3; i++)
                    d.activeQuests[i] = new QuestDetail { id = 2 + i, process = 30, maxProcess = 30 };
                LocalPlayerProfile.Instance.SaveIngameData(false);
            });
            Click("btn_shop");
            Click("tab_tokens");
            // After the confirmation, the token hat at index 5 costs 10 tokens (15 → 5) and is
            // equipped at once.
            Click("btn_unlock_token", 1);
            Click("btn_yes");
            Assert.Equal(5, Data.gem);
            Assert.True(Data.ownedHats[5] && Data.equippedHats[5]);
            // Unequipping keeps the hat owned.
            Click("btn_unequip", 1);
            Assert.False(Data.equippedHats[5]);

            Click("tab_videos");
            Advertisement.TestResult = ShowResult.Failed; // a video without reward counts nothing
            // The failed video adds nothing to the hat's watch count.
            Click("btn_unlock_ads", 1, 1.5f);
            Assert.Equal(0, Data.commonData.watchAdsTimeOfHat[8]);
            Advertisement.TestResult = ShowResult.Finished;
            // The hat is still locked before each of the three videos and unlocked after the
            // third.
            for (int i = 0; i < 3; i++)
            {
                Assert.False(Data.ownedHats[8]);
                Click("btn_unlock_ads", 1, 1.5f);
            }
            Assert.Equal(3, Data.commonData.watchAdsTimeOfHat[8]);
            Assert.True(Data.ownedHats[8]);
            // The first video cell no longer shows its lock.
            Assert.False(Shop.Find(HatTabs + "scvHatVideoShop/Content").GetChild(0).Find("Views/lockAds").gameObject.activeSelf);
            Click("btn_equip", 1);
            Assert.True(Data.equippedHats[8]);

            Click("tab_missions");
            // Only the two quest hats are listed in the missions tab.
            Assert.Equal(2, Shop.Find(HatTabs + "scvHatMissionShop/Content").childCount);
            // The done quest group unlocks this hat, so equipping it also makes it owned, with no
            // payment.
            Click("btn_equip", 1);
            Assert.True(Data.ownedHats[10] && Data.equippedHats[10]);
            Assert.Contains("Equipped Hat: 2", Texts(Shop));
            // A cell from the token tab, taken with inactive objects included since that tab is
            // hidden, is rebound to the second mission hat.
            HatSlotViewHolder cell = Shop.GetComponentInChildren<UIHatTokenShopScrollViewAdapter>(true).GetCellViewsHolder(0);
            cell.UpdateHat(Shop.GetComponentInChildren<UIHatMissionShopScrollViewAdapter>().Data[1]);
            // Besides its icon, only the mission lock and mission count show; the token widgets
            // are hidden.
            Assert.Equal(new[] { "lockMission", "countMission" }, cell.root.Find("Views").Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name != "icon").Select(t => t.name));
            Click("btn_back");
            // Both equipped hats, in index order.
            Assert.Equal(new[] { "hat_08", "hat_10" }, Gameplay.Instance.EquippedHatIdx);
            NoException();
        }

        [Fact]
        public void ThemeBoughtWithGemsIsSelectedAndShownInTheRun()
        {
            Menu(d => d.gem = 25);
            Click("btn_shop");
            Click("tab_themes");
            // The theme costs 20 tokens: 25 → 5.
            Click("btn_buy", 1);
            Assert.True(Data.ownThemes[1]);
            Assert.Equal(5, Data.gem);
            // The second select button picks theme 1.
            Click("SelectBtn", 2);
            Assert.Equal(1, Data.indexCurrentThemeSelect);
            Click("btn_back");
            GameStart.Restart();
            ToMenu();
            Assert.True(Data.ownThemes[1]);
            Click("btn_cancel"); // the day's gift, open by itself
            Click("btnRun");
            // The run uses theme 1, and it is the only active Theme-tagged object.
            Assert.Equal("Theme1(Clone)", Gameplay.Instance.currentActiveTheme.name);
            Assert.Equal(new[] { "Theme1(Clone)" }, GameObject.FindGameObjectsWithTag("Theme").Where(t => t.activeSelf).Select(t => t.name));
            NoException();
        }

        // The info panel's condition view, with its panels wired: only the condition panels show.
        [Fact]
        public void InfoPanelShowsTheConditionView()
        {
            Menu();
            Click("btn_upgrade");
            InfoInShop info = Shop.GetComponentInChildren<InfoInShop>();
            // New GameObjects are active, so after ShowInfo only the panels it keeps shown are
            // still active; the names tell the panels apart.
            GameObject[] panels = { info.panel_Mission = new GameObject("mission"), info.panel_Upgrade_Portrail = new GameObject("upgrade"),
                info.panel_Upgrade_Landscape = new GameObject("upgrade"), info.panel_ConditionUpgrade_Portrail = new GameObject("condition"),
                info.panel_ConditionUpgrade_Landscape = new GameObject("condition") };
            info.ShowInfo(TypeShop.ConditionUpgrade, 0);
            Assert.Equal(new[] { "condition", "condition" }, panels.Where(p => p.activeSelf).Select(p => p.name));
        }

        // X2 Monsters, Bonus +10s, Coins Bomb and Coins Car picked before the run: used up, saved, and in effect.
        [Fact]
        public void StarterBuffsAreUsedUpAndApplyInTheRun()
        {
            // One of each of the five buffs.
            Menu(d => { for (int i = 0; i < 5; i++) d.consumeObjects[i] = 1; });
            // Buff buttons 2 to 5 pick the buffs at indices 1 to 4, which starting the run uses
            // up, leaving only index 0.
            for (int i = 2; i <= 5; i++)
                Click("btn_buff_" + i);
            Click("btnRun");
            Assert.Equal(new[] { 1, 0, 0, 0, 0 }, Data.consumeObjects);
            // The one left is used in the run from its starter button, once.
            Click("btn_starter_0");
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, Data.consumeObjects);
            // The starter button is disabled after its one use.
            Assert.False(GameObject.Find("btn_starter_0").GetComponent<UnityEngine.UI.Button>().interactable);
            // The used buff doubles the single zombie to 2.
            Assert.Equal(2, Gameplay.Instance.CountZombie());
            // The coin car always rolls true, while the coin bomb is random, so it needs only one
            // true in 200 tries.
            Assert.True(Gameplay.Instance.RandomCoinCar());
            Assert.Contains(true, Enumerable.Range(0, 200).Select(i => Gameplay.Instance.RandomCoinBomb()));
            Gameplay.Instance.OnGainBonus(BonusType.Tsunami);
            // Reads the private bonus duration: the base 15 seconds plus the 10 from Bonus +10s.
            Assert.Equal(15f + 10f, typeof(Gameplay).GetField("m_bonusDuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Gameplay.Instance));
            GameStart.Restart();
            ToMenu();
            // The used-up counts come back from the save as zero.
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, Data.consumeObjects);
            NoException();
        }

        // A later fill of the same layout (here after a chest gave another buff) picks the buff it shows.
        [Fact]
        public void BuffSlotPicksTheBuffItShowsAfterARefill()
        {
            // Buff 1 is seeded, then swapped in memory for buff 2, and the same layout is refilled
            // with InitBUff.
            Menu(d => d.consumeObjects[1] = 1);
            Data.consumeObjects[1] = 0;
            Data.consumeObjects[2] = 1;
            Object.FindObjectOfType<UIBuff>().InitBUff();
            Assert.Contains("Bonus + 10s", Texts(Object.FindObjectOfType<UIBuff>().transform));
            // The first slot now shows buff 2, so its button picks buff 2.
            Click("btn_buff_1");
            Click("btnRun");
            // Buff 2 is used, and the run keeps its single zombie.
            Assert.Equal(0, Data.consumeObjects[2]);
            Assert.Equal(1, Gameplay.Instance.CountZombie());
            NoException();
        }
    }
}
