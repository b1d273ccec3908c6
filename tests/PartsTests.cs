// Parts with no caller in src (issue 18): the quests behind the mission hats, the social leaderboards, pools,
// fly-outs, Gameplay's and the menu's leftovers, and the debug components attached as a scene would.
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Session;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Each test starts from the menu through the statically imported Session helpers (Menu, Click,
    /// NoException), drives one part directly and then checks the state it leaves behind.
    /// </summary>
    public class PartsTests
    {
        /// <summary>
        /// Adds T to the object passed in. With none, it adds T to a new GameObject named after the
        /// type, so several components can share one object the way a scene would place them.
        /// </summary>
        static T Attach<T>(GameObject go = null) where T : Component => (go ?? new GameObject(typeof(T).Name)).AddComponent<T>();

        // The first quest event rolls the empty slots (the first group: quests 2, 3, 4); eating, bonus pickups and
        // roof landings then finish them.
        [Fact]
        public void QuestsRollOnTheFirstEventAndAdvanceFromTheRun()
        {
            Menu();
            // The plain menu starts with every quest slot null, so the first event below has three
            // empty slots to fill.
            Assert.All(Data.activeQuests, q => Assert.Null(q));
            // This one eat event both rolls the three slots and counts toward the first quest,
            // which is why progress reads 1, 0, 0 straight away.
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN);
            Assert.Equal(new[] { 2, 3, 4 }, Data.activeQuests.Select(q => q.id));
            Assert.Equal(new[] { 1, 0, 0 }, Data.activeQuests.Select(q => q.process));
            // maxProcess is rolled, so only its range is checked: 30 to 50 for the first quest and
            // 5 to 10 for the third.
            Assert.InRange(Data.activeQuests[0].maxProcess, 30, 50);
            Assert.InRange(Data.activeQuests[2].maxProcess, 5, 10);

            // The vehicle is spawned once and reset with Setup(2) on each pass. The roof quest
            // expects 49 after 49 passes, so the second SignalHasAnythingOnRoof in a pass must add
            // nothing.
            VehicleObject car = Gameplay.Instance.SpawnVehicleObject(1);
            // The loop starts at 1 because the first eat already counted. That gives 1 + 49 = 50
            // eats, while the bonus and roof quests start at 0 and reach 49.
            for (int i = 1; i < 50; i++)
            {
                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN);
                Gameplay.Instance.StatisticBonus();
                car.Setup(2);
                car.SignalHasAnythingOnRoof();
                car.SignalHasAnythingOnRoof();
            }
            Assert.Equal(new[] { 50, 49, 49 }, Data.activeQuests.Select(q => q.process));
            // Restart must keep quest progress, so the same three values are expected afterwards.
            GameStart.Restart();
            Assert.Equal(new[] { 50, 49, 49 }, Data.activeQuests.Select(q => q.process));
            NoException();
        }

        // A COMPARE quest keeps the event's value when it reaches the target; quest 39 also needs the distance within nb02.
        [Fact]
        public void CompareQuestsTakeTheEventValueOnlyAtTheirTarget()
        {
            // The delegate seeds two quests of setTypeValue 2 into the first two slots and saves
            // them, leaving the third slot unseeded.
            Menu(d =>
            {
                d.activeQuests[0] = new QuestDetail { id = 5, maxProcess = 40, setTypeValue = 2 };
                d.activeQuests[1] = new QuestDetail { id = 39, maxProcess = 30, nb02 = 100, setTypeValue = 2 };
                LocalPlayerProfile.Instance.SaveIngameData(false);
            });
            // 39 is below the target of 40, so the first quest stays at 0.
            QuestMgr.Instance.SignalAction("horde_pedestrian", 39);
            Assert.Equal(0, Data.activeQuests[0].process);
            // 45 reaches the target and 41 still does. The expected 41 shows that the latest value
            // at or above the target wins, not the largest one.
            QuestMgr.Instance.SignalAction("horde_pedestrian", 45);
            QuestMgr.Instance.SignalAction("horde_pedestrian", 41);
            Assert.Equal(41, Data.activeQuests[0].process);
            // For quest 39 the first number is the distance and the second the value taken. A
            // distance of 120 lies past nb02 = 100, so 35 is not kept.
            QuestMgr.Instance.SignalAction("end_game", 120, 35, false);
            Assert.Equal(0, Data.activeQuests[1].process);
            // A distance of 100 is within nb02, and 35 is at least maxProcess 30, so 35 is kept.
            QuestMgr.Instance.SignalAction("end_game", 100, 35, false);
            Assert.Equal(35, Data.activeQuests[1].process);
            // The unseeded third slot is rolled on the first event and receives quest 2.
            Assert.Equal(2, Data.activeQuests[2].id);
        }

        [Fact]
        public void QuestNotifyShowsTheQuestText()
        {
            Menu();
            NotiFyQuestComplete notify = Attach<NotiFyQuestComplete>();
            // The notifier shows itself through a UIElement with this name and category, so both
            // must match before Show can make it visible.
            notify.gameObject.AddComponent<DoozyUI.UIElement>().elementName = "Quest_Notify";
            notify.GetComponent<DoozyUI.UIElement>().elementCategory = "MontersRun";
            TextMeshProUGUI text = Attach<TextMeshProUGUI>();
            // contentQuest is a non-public instance field, so reflection puts the text component
            // into it.
            typeof(NotiFyQuestComplete).GetField("contentQuest", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(notify, text);
            // Show is reached through the static instance, which the test relies on pointing at
            // the component attached above. Quest 39's text fills in maxProcess 30 and nb02 120.
            NotiFyQuestComplete.instance.Show(new QuestDetail { id = 39, maxProcess = 30, nb02 = 120 });
            // Half a second lets the element finish showing before its text and visibility are
            // read.
            EngineHost.RunSeconds(0.5f);
            Assert.Equal("Collect 30 coins within 120 m", text.text);
            Assert.True(notify.GetComponent<DoozyUI.UIElement>().isVisible);
        }

        [Fact]
        public void GooglePlayLeaderboardLoadsTheReportedScoreWithThePlayersName()
        {
            Menu();
            // The signed-in social user is taken from these variables. They are cleared in finally
            // so later tests see no user.
            Environment.SetEnvironmentVariable("SOCIAL_USER_ID", "g-7");
            Environment.SetEnvironmentVariable("SOCIAL_USER_NAME", "Zed");
            try
            {
                bool signedIn = false;
                // The callback reads authentication at the moment Init completes. signedIn being
                // true proves sign-in had already happened when initDoneCallback fired.
                GoogleLeaderboard.Instance.initDoneCallback += () => signedIn = Social.localUser.authenticated;
                GoogleLeaderboard.Instance.Init();
                Assert.True(signedIn);
                // The second, lower report of 900 must not replace 1200, and Single() below also
                // requires one row per player despite the two reports.
                GoogleLeaderboard.Instance.UpdateScore("lb_brains", 1200);
                GoogleLeaderboard.Instance.UpdateScore("lb_brains", 900);
                List<LeaderBoardUserData> top = null;
                GoogleLeaderboard.Instance.LoadUserAndDisplay("lb_brains", 10, list => top = list.ToList());
                LeaderBoardUserData me = null;
                GoogleLeaderboard.Instance.LoadLocalUserDataAndDisplay("lb_brains", user => me = user);
                Assert.Equal(("g-7", "Zed", 1, "1200"), (top.Single().PlayerId, top[0].PlayerName, top[0].PlayerRank, top[0].PlayerScore));
                Assert.Equal(("Zed", 1, "1200"), (me.PlayerName, me.PlayerRank, me.PlayerScore));

                // Another player signs in on the device: the first one's profile doesn't load, their row keeps no name.
                Environment.SetEnvironmentVariable("SOCIAL_USER_ID", "g-8");
                Environment.SetEnvironmentVariable("SOCIAL_USER_NAME", "Ann");
                // Authenticate(null) reads the variables again and switches the local user to g-8.
                Social.localUser.Authenticate(null);
                GoogleLeaderboard.Instance.UpdateScore("lb_brains", 1500);
                GoogleLeaderboard.Instance.UpdateScore("lb_coins", 30);
                GoogleLeaderboard.Instance.LoadUserAndDisplay("lb_brains", 10, list => top = list.ToList());
                // Rows come highest score first. The earlier player's row shows the placeholder
                // Unknow because their profile no longer loads.
                Assert.Equal(new[] { "Ann 1500", "Unknow 1200" }, top.Select(u => u.PlayerName + " " + u.PlayerScore));
                // The player's own entry is the one of the board asked for; on a board without their score, unranked.
                GoogleLeaderboard.Instance.LoadLocalUserDataAndDisplay("lb_coins", user => me = user);
                // Rank 1 with score 30 comes from lb_coins alone, not from the 1500 on lb_brains.
                Assert.Equal(("Ann", 1, "30"), (me.PlayerName, me.PlayerRank, me.PlayerScore));
                GoogleLeaderboard.Instance.LoadLocalUserDataAndDisplay("lb_days", user => me = user);
                // A board with no score for the player gives rank int.MaxValue.
                Assert.Equal(("Ann", int.MaxValue), (me.PlayerName, me.PlayerRank));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SOCIAL_USER_ID", null);
                Environment.SetEnvironmentVariable("SOCIAL_USER_NAME", null);
            }
        }

        // TalroDor's Unity Social wrapper: signed out, a report only signs in; then the saved board gets the score.
        [Fact]
        public void SocialLeaderboardReportsToTheSavedBoardAndFindsThePlayer()
        {
            Menu();
            // Swaps in a local social platform with OthersKnown set, so this test's users share
            // one board.
            Social.Active = new UnityEngine.SocialPlatforms.Local { OthersKnown = true };
            Environment.SetEnvironmentVariable("SOCIAL_USER_ID", "u1");
            try
            {
                TalroDor.social.LeaderboardManager.LEADERBOARDID = "lb_main";
                // The first report of 300 only signs in. The same score is reported again once
                // IsInitialized holds, and a single rank-1 entry is still expected.
                TalroDor.social.LeaderboardManager.ReportScore(300);
                Assert.True(TalroDor.social.LeaderboardManager.IsInitialized());
                TalroDor.social.LeaderboardManager.ReportScore(300);
                // lb is the board that GetScoreUser and LoadUsersProfile read, so it is set here
                // to the saved id.
                TalroDor.social.LeaderboardManager.lb = new UnityEngine.SocialPlatforms.Leaderboard { id = TalroDor.social.LeaderboardManager.LEADERBOARDID };
                (string score, int rank) mine = default;
                TalroDor.social.LeaderboardManager.GetScoreUser((s, r) => mine = (s, r));
                Assert.Equal(("300", 1), mine);
                LeaderBoardUserData local = null;
                TalroDor.social.LeaderboardManager.LoadUsersProfile(5, (list, user) => local = user);
                Assert.Equal(("u1", "300", 1), (local.PlayerId, local.PlayerScore, local.PlayerRank));

                // A second player scores less on this device; back as the first, the board still finds them.
                Environment.SetEnvironmentVariable("SOCIAL_USER_ID", "u2");
                Social.localUser.Authenticate(null);
                TalroDor.social.LeaderboardManager.ReportScore(100);
                Environment.SetEnvironmentVariable("SOCIAL_USER_ID", "u1");
                Social.localUser.Authenticate(null);
                // After switching back to u1, LoadScores(null) refreshes the board without a
                // callback before the profile lookup.
                TalroDor.social.LeaderboardManager.lb.LoadScores(null);
                TalroDor.social.LeaderboardManager.LoadUsersProfile(5, (list, user) => local = user);
                Assert.Equal(("u1", "300", 1), (local.PlayerId, local.PlayerScore, local.PlayerRank));
                // A player without a score hears they're not on the board.
                Environment.SetEnvironmentVariable("SOCIAL_USER_ID", "u3");
                Social.localUser.Authenticate(null);
                TalroDor.social.LeaderboardManager.GetScoreUser((s, r) => mine = (s, r));
                // A player with no score gets "0" and rank 100000, unlike the int.MaxValue of the
                // other leaderboard class.
                Assert.Equal(("0", 100000), mine);
            }
            finally
            {
                // Resets the user id so later tests start signed out.
                Environment.SetEnvironmentVariable("SOCIAL_USER_ID", null);
            }
        }

        [Fact]
        public void ShopChangeMonsterCyclesThePreview()
        {
            Menu();
            Click("btn_shop");
            Transform monster = DialogManager.Instance.FindDialog(DialogIndex.Shop).transform.Find("portrait/Monster");
            // All preview names are joined, so a single expected name also proves only one preview
            // is present at a time.
            string Shown() => string.Join(",", monster.GetComponentsInChildren<MonsterReviewObject>().Select(m => m.name));
            Assert.Equal("monster_1", Shown());
            Click("btn_change_monster");
            Assert.Equal("monster_2", Shown());
            Click("btn_change_monster");
            // The preview wraps from monster_2 back to monster_0.
            Assert.Equal("monster_0", Shown());
        }

        // The pool (made by UIHelper.New from prefabs/SpineAvatarPool) hands out clones and takes back the ones
        // switched off or under a parent switched off; a reused one goes under the parent asked for; one destroyed
        // with its parent leaves the pool.
        [Fact]
        public void SpineAvatarPoolReusesAvatarsSwitchedOff()
        {
            Menu();
            Transform holder = new GameObject("holder").transform;
            SkeletonAnimation a = SpineAvatarPool.Instance.New("Tsunami_Spine", holder);
            // With no free avatar, two requests give two different clones.
            Assert.NotSame(a, SpineAvatarPool.Instance.New("Tsunami_Spine", holder));
            // An unknown name gives null rather than a clone.
            Assert.Null(SpineAvatarPool.Instance.New("Nobody"));
            a.gameObject.SetActive(false);
            // One step is needed for the pool to notice the switched-off avatar and move it under
            // its Unused holder.
            EngineHost.Step();
            Assert.Equal("Unused", a.transform.parent.name);
            // The freed avatar comes back even without a parent, and it is switched on again.
            Assert.Same(a, SpineAvatarPool.Instance.New("Tsunami_Spine"));
            Assert.True(a.gameObject.activeSelf);
            Transform other = new GameObject("other").transform;
            a.gameObject.SetActive(false);
            EngineHost.Step();
            Assert.Same(a, SpineAvatarPool.Instance.New("Tsunami_Spine", other));
            Assert.Same(other, a.transform.parent);
            // Switching off the parent, not the avatar itself, also returns the avatar to the
            // pool.
            other.gameObject.SetActive(false);
            EngineHost.Step();
            Assert.Same(a, SpineAvatarPool.Instance.New("Tsunami_Spine", holder));
            Object.Destroy(holder.gameObject);
            // Destroying holder also destroys both clones under it. Two steps pass, and New must
            // still return a live object rather than the destroyed one.
            EngineHost.Step(2);
            Assert.NotNull(SpineAvatarPool.Instance.New("Tsunami_Spine"));
            NoException();
        }

        // Coins flying to a counter: three UI items, two world sprites, two pooled copies and two given objects each call
        // back once and go back to the pool (switched off, the flyer itself left on); after a scene change the UI
        // items fly again.
        [Fact]
        public void RewardFlyOutCallsBackOncePerItem()
        {
            Menu();
            BundleRewardMovement fly = BundleRewardMovement.Instance;
            // The instance is fetched and stepped once so it is set up before any fly-out starts.
            EngineHost.Step();
            Canvas canvas = Attach<Canvas>();
            RectTransform target = new GameObject("counter").AddComponent<RectTransform>();
            Sprite coin = Resources.Load<Sprite>("UI/chest_gold");
            int done = 0;
            // Three UI items, each calling back once. With the later 2 + 2 + 2 items, done should
            // reach 9.
            fly.DoUIAnimRewardMovement(coin, Vector2.zero, canvas, 3, target, 0.3f, 0.5f, 0.3f,
                new RandomScaleUpAnim(100), new MoveSplineAndFade(1, 0.5f), new ZoomBounceAnim(target, 1, 0.2f), () => done++);
            fly.DoAnimRewardMovement(coin, Vector3.zero, 2, target.gameObject, 0.3f, 0.5f, 0.3f,
                new BounceAnim(), new MoveLinearAndFade(1, 0.5f), new ZoomBounceAnim(target, 1, 0.2f), () => done++);
            GameObject star = new GameObject("star");
            // Makes two pooled copies of star. The original is expected to stay on afterwards.
            BundleRewardMovement.PreloadObject(star, 2);
            fly.DoAnimRewardMovement(star, Vector3.zero, 2, target.gameObject, 0.3f, 0.5f, 0.3f,
                new BounceAnim(), new MoveLinearAndFade(1, 0.5f), new ZoomBounceAnim(target, 1, 0.2f), () => done++);
            GameObject[] items = { new GameObject("item"), new GameObject("item") };
            fly.DoAnimRewardMovement(items, Vector3.zero, target.gameObject, 0.3f, 0.5f, 0.3f,
                new BounceAnim(), new MoveLinearAndFade(1, 0.5f), new ZoomBounceAnim(target, 1, 0.2f), () => done++);
            // Four seconds covers every fly-out, including their 0.3, 0.5 and 0.3 s phases.
            EngineHost.RunSeconds(4);
            Assert.Equal(9, done);
            // The zoom bounce on the counter must end back at scale one.
            Assert.Equal(Vector3.one, target.localScale);
            // FindObjectsOfType without includeInactive sees only active objects. A count of 0
            // means the UI images were switched off, not destroyed, and the same holds for the
            // star clones below.
            Assert.Equal(0, Object.FindObjectsOfType<Image>().Count(i => i.name == "ImageSpriteObject"));
            Assert.True(star.activeSelf && fly.gameObject.activeSelf);
            Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "star(Clone)");
            Assert.False(items[0].activeSelf || items[1].activeSelf);

            UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.Main);
            EngineHost.Step();
            // Counting inactive objects too, the new scene holds a pool of 100 UI images.
            Assert.Equal(100, Object.FindObjectsOfType<Image>(true).Count(i => i.name == "ImageSpriteObject"));
            canvas = Attach<Canvas>();
            target = new GameObject("counter").AddComponent<RectTransform>();
            fly.DoUIAnimRewardMovement(coin, Vector2.zero, canvas, 3, target, 0.3f, 0.5f, 0.3f,
                new RandomScaleUpAnim(100), new MoveSplineAndFade(1, 0.5f), new ZoomBounceAnim(target, 1, 0.2f), () => done++);
            // At 0.8 s the flight is still under way, so exactly the three requested images should
            // be on.
            EngineHost.RunSeconds(0.8f);
            Assert.Equal(3, Object.FindObjectsOfType<Image>().Count(i => i.name == "ImageSpriteObject"));
            NoException();
        }

        // Hiding all dialogs calls back once; a later hide of the same dialog calls nothing.
        [Fact]
        public void HideAllDialogCallsBackOnce()
        {
            Menu();
            int calls = 0;
            Click("btn_settings");
            // HideAllDialog closes the open settings dialog. The settings dialog is then opened
            // again and closed with back, and calls must stay at 1, so the callback is dropped
            // after it fires.
            DialogManager.Instance.HideAllDialog(() => calls++);
            EngineHost.RunSeconds(0.5f);
            Click("btn_settings");
            Click("btn_back");
            Assert.Equal(1, calls);
        }

        // The preview zombie's random move: an id from 1 to 12 but 6, wearing the hat in that zombie's slot.
        [Fact]
        public void ZombieHatAvatarPicksAZombieThatExistsAndShowsItsHat()
        {
            Menu();
            SkeletonGraphic graphic = Attach<SkeletonGraphic>();
            UIZombieHatAvatar avatar = Attach<UIZombieHatAvatar>(graphic.gameObject);
            // One step lets the avatar set itself up on the SkeletonGraphic sharing its object.
            EngineHost.Step();
            avatar.WearingHatId = "hat_03";
            var ids = new SortedSet<int>();
            // With 11 possible ids, 300 picks miss a given id with chance (10/11)^300, about
            // 4e-13. All 11 are therefore expected to appear.
            for (int i = 0; i < 300; i++)
            {
                avatar.ChangeAnimation();
                ids.Add(avatar.ZombieId);
                // The slot Hat_<id> must hold hat_03. The ?. turns an empty slot into a null name,
                // which fails the check.
                Assert.Equal("hat_03", graphic.Skeleton.FindSlot("Hat_" + avatar.ZombieId).Attachment?.Name);
            }
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 7, 8, 9, 10, 11, 12 }, ids);
        }

        [Fact]
        public void GameplayLeftoversChangeThemeGainGoldBonusAndQuitARun()
        {
            // Theme 1 is owned, so ChangeTheme moves to it and then cycles back to theme 0.
            Menu(d => d.ownThemes[1] = true);
            Gameplay.Instance.ChangeTheme();
            Assert.Equal("Theme1(Clone)", Gameplay.Instance.currentActiveTheme.name);
            Gameplay.Instance.ChangeTheme();
            Assert.Equal("Theme0(Clone)", Gameplay.Instance.currentActiveTheme.name);

            Button gold = Attach<Button>();
            Gameplay.Instance.WatchAdsAndGainGoldBonus(GoldBonusStatus.x3, gold);
            // The x3 bonus expects 10 seconds left, status x3 and the button hidden.
            Assert.Equal((10f, GoldBonusStatus.x3, false), (Data.GoldBonusTimeLeft, Data.CurrentGoldBonusStatus, gold.gameObject.activeSelf));

            Click("btnRun");
            // One second lets the run start and the in-game view appear.
            EngineHost.RunSeconds(1);
            Assert.True(Gameplay.Instance.IsPlaying && ViewManager.Instance.FindView(ViewIndex.InGame).isVisible);
            Gameplay.Instance.OnQuit();
            // 1.5 s lets OnQuit finish its return to the main menu view.
            EngineHost.RunSeconds(1.5f);
            Assert.True(ViewManager.Instance.FindView(ViewIndex.MainMenu).isVisible);
            NoException();
        }

        // The "one more chance" prompt of a run: reborn brings zombies back and closes it; exit ends the run.
        [Fact]
        public void OneMoreChanceRebornsOrEndsTheRun()
        {
            Menu();
            Click("btnRun");
            EngineHost.RunSeconds(1);
            OneMoreChange prompt = Attach<OneMoreChange>();
            // The prompt starts switched off, so Show itself has to switch it on.
            prompt.gameObject.SetActive(false);
            prompt.Show();
            // Counts zombies before reborn, so the later check shows reborn added some.
            int zombies = Gameplay.Instance.CountZombie();
            prompt.OnRebornButtonClicked();
            EngineHost.RunSeconds(3);
            Assert.False(prompt.gameObject.activeSelf);
            Assert.True(Gameplay.Instance.CountZombie() > zombies);
            prompt.OnExitClicked();
            // Exit must leave result data for the end-of-run screen.
            Assert.True(LocalPlayerProfile.Instance.gameResultData.HaveData);
            NoException();
        }

        // The menu's debug buttons as the scene wires them: the start zombie count steps 1, 10, 20; the star test
        // flies three stars and changes the mission.
        [Fact]
        public void MenuDebugButtonsStepTheZombieCountAndPlayTheStars()
        {
            Menu();
            MainMenuView menu = MainMenuView.Instance;
            menu.initZombie = Attach<Button>();
            // The label is a child Text, which InitZombieCountWhenStart finds to write its
            // message.
            Attach<Text>(new GameObject("lbl")).transform.SetParent(menu.initZombie.transform);
            menu.InitZombieCountWhenStart();
            // Two calls step the count from 1 to 10 and then to 20.
            menu.InitZombieCountWhenStart();
            Assert.Equal(20, Gameplay.Instance.zombieInitCount);
            Assert.Equal("Init: 20 zombie when start", menu.initZombie.GetComponentInChildren<Text>().text);

            menu.TestAnimStar();
            // 4.5 s lets the three stars fly and hide and the refresh button appear.
            EngineHost.RunSeconds(4.5f);
            Assert.False(menu.star1.activeSelf || menu.star2.activeSelf || menu.star3.activeSelf);
            Assert.True(menu.refeshBtn.activeSelf);
            Assert.Equal(1, MissionTargetManager.Instance.CurrentMissionTarget.currentTarget);
            NoException();
        }

        // The debug components and frame8 utilities attached as a scene would, stepped for a second.
        [Fact]
        public void DebugComponentsRunWhenAttached()
        {
            Menu();
            // One shared object holds several debug components so their combined effect on its
            // transform can be checked.
            GameObject scene = new GameObject("DebugScene");
            FPSDisplay fps = Attach<FPSDisplay>(scene);
            fps.fpsText = Attach<TextMeshProUGUI>();
            Attach<TestingController>(scene);
            GameObject market = Attach<MarketScreen>(new GameObject("Market")).gameObject;
            market.transform.SetParent(scene.transform);
            // The market screen starts switched off and is expected on after a second.
            market.SetActive(false);
            Create100Unit units = Attach<Create100Unit>(new GameObject("Units"));
            // Create100Unit clones monster1, and the units object is expected to end with 100
            // children.
            units.monster1 = new GameObject("monster");
            Attach<Animator>(scene);
            Attach<CharacterMotion>(scene);
            Image image = Attach<Image>(new GameObject("Bouncer"));
            var bouncer = Attach<frame8.ScrollRectItemsAdapter.Util.SimpleImageColorBouncer>(image.gameObject);
            // The bouncer moves the image colour between black and white, so after 1.5 s it should
            // no longer be black.
            bouncer.a = Color.black;
            bouncer.b = Color.white;
            var portrait = Attach<frame8.ScrollRectItemsAdapter.Util.ShowOnlyOnPortraitOrientation>(new GameObject("Portrait"));
            portrait.target = new GameObject("PortraitOnly");
            var gizmo = Attach<frame8.ScrollRectItemsAdapter.Util.PullToRefresh.PullToRefreshGizmo>();
            TestAni ani = Attach<TestAni>();
            ani.posShow = new GameObject("show").AddComponent<RectTransform>();
            ani.posHide = new GameObject("hide").AddComponent<RectTransform>();
            // TestAni is expected to move to posShow, so its anchored position ends at (100, 50).
            ani.posShow.localPosition = new Vector3(100, 50, 0);
            ZoneDebugArea zone = Attach<ZoneDebugArea>();
            // A size of (3, 2) gives a sizeDelta of (360, 240), which is 120 per unit.
            zone.SetSize(new Vector2(3, 2));
            GameObject autoRotation = Attach<frame8.ScrollRectItemsAdapter.Util.ScreenAutoRotationPanel>().gameObject;
            Attach<TalroDor.OpenMoreGames>().OnClicked();

            // With the left arrow held, the object holding the components is expected to turn to
            // 180° about y.
            EngineHost.KeyDown(KeyCode.LeftArrow);
            ani.RunAni();
            EngineHost.RunSeconds(1.5f);
            // At 60 frames per second one frame is 1000 / 60 ≈ 16.7 ms.
            Assert.Equal("16.7 ms (60 fps)", fps.fpsText.text);
            Assert.True(market.activeSelf);
            Assert.Equal(100, units.transform.childCount);
            Assert.Equal(180f, scene.transform.localEulerAngles.y, 3);
            Assert.NotEqual(Color.black, image.color);
            Assert.True(portrait.target.activeSelf);
            // 1920 x 1080 is landscape, so after one step the portrait-only target hides.
            EngineHost.SetScreen(1920, 1080);
            EngineHost.Step();
            Assert.False(portrait.target.activeSelf);
            // A finished refresh switches the gizmo off.
            gizmo.OnRefreshed(true);
            Assert.False(gizmo.gameObject.activeSelf);
            Assert.Equal((new Vector2(100, 50), Vector3.one * 5), (ani.GetComponent<RectTransform>().anchoredPosition, ani.transform.localScale));
            Assert.Equal(new Vector2(360, 240), zone.rectTransform.sizeDelta);
            // Map position (-12, 0) followed by one game step is expected to hide the zone.
            zone.SetMapPos(new Vector2(-12, 0));
            zone.OnGameStep(0.02f);
            Assert.False(zone.gameObject.activeSelf);
            // The auto-rotation panel leaves the screen in LandscapeLeft and switches itself off.
            Assert.Equal((ScreenOrientation.LandscapeLeft, false), (Screen.orientation, autoRotation.activeSelf));
            // OnClicked opens a link that the host records in OpenedUrls.
            Assert.Contains("http://u3d.as/9cs", EngineHost.OpenedUrls);
            NoException();
        }
    }
}
