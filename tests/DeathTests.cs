// Issue 10: the horde's death and the second chance, the result screen, the pause menu; each from a seeded run
// started on the main menu's Run button (the zone of RunTests: humans at once, coins after 7 s).
using System.Linq;
using DoozyUI;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Tests.Session;

namespace Tests
{
    public class DeathTests
    {
        static string Hud(string path) => Text(ViewManager.Instance.FindView(ViewIndex.InGame), path);
        static string Clock => GameObject.Find("Labels/lblTime").GetComponent<TMPro.TMP_Text>().text;

        static void Run(float seconds, int seed = 5)
        {
            Random.InitState(seed);
            Click("btnRun", seconds);
        }

        // The last zombies die as a bomb kills them; the next game step ends the run.
        static void KillHorde()
        {
            foreach (ZombieObject zombie in Object.FindObjectsOfType<ZombieObject>())
                Gameplay.Instance.SignalKillZombie(zombie, DeathReason.Bomb);
            EngineHost.RunSeconds(1f);
        }

        [Fact]
        public void SecondChanceByAdDropsHalfTheLostHordeOnceARun()
        {
            Menu();
            Run(5.5f);
            Assert.Equal(4, Gameplay.Instance.CountZombie());
            KillHorde();
            UIElement chance = Dialog(DialogIndex.Second_Chance);
            Assert.True(chance.isVisible);
            Assert.InRange(chance.transform.Find("panel/second_chance/Frame/progress_bar").GetComponent<UnityEngine.UI.Image>().fillAmount, 0.75f, 0.85f);

            // A failed ad revives nothing; a played one (a second), then the UFO drops 4 / 2 zombies and the run goes on.
            Advertisement.TestResult = ShowResult.Failed;
            Click("btn_get", 1.5f);
            Assert.True(chance.isVisible);
            Assert.Equal(0, Gameplay.Instance.CountZombie());
            Advertisement.TestResult = ShowResult.Finished;
            Click("btn_get", 1.5f);
            Assert.False(chance.isVisible);
            EngineHost.RunSeconds(1.5f);
            Assert.Equal(2, Gameplay.Instance.CountZombie());
            string clock = Clock;
            EngineHost.RunSeconds(1.5f);
            Assert.NotEqual(clock, Clock);

            // The next death ends the run at once.
            KillHorde();
            Assert.False(chance.isVisible);
            Assert.True(Dialog(DialogIndex.Result).isVisible);
            NoException();
        }

        [Fact]
        public void ReviveAfterABlockedDeathLeavesNoGapInTheGround()
        {
            // Left alone, the horde of seed 6 is blocked and pushed off the screen; the revive rolls that offset into the map.
            Menu();
            Run(0.5f, 6);
            for (int i = 0; i < 300 && !Shown(DialogIndex.Second_Chance); i++)
                EngineHost.RunSeconds(0.1f);
            Assert.True(Gameplay.Instance.stuckWeight > 1f);
            Click("btn_get", 1.5f);
            for (int i = 0; i < 8; i++)
            {
                EngineHost.RunSeconds(1f);
                SegmentObject[] ground = Object.FindObjectsOfType<SegmentObject>().OrderBy(s => s.mapPos.x).ToArray();
                for (int j = 1; j < ground.Length; j++)
                    Assert.True(ground[j].mapPos.x <= ground[j - 1].mapPos.x + ground[j - 1].mapSize.x + 0.01f, "a gap before " + ground[j].mapPos.x);
            }
        }

        [Fact]
        public void ResultCountsUpTheRunSavesGoldAndBestPaysTheAdAndPlaysAgain()
        {
            Menu(d => { d.gold = 10; d.LastHighestBrain = 2; });
            Run(8.5f);
            int gold = int.Parse(Hud("RightBarTop/bar_coin/lblIngameCoin")), brains = int.Parse(Hud("RightBarTop/bar_brain/lblIngameBrain"));
            MissionInfo mission = MissionTargetManager.Instance.CurrentMissionTarget;
            int progress = mission.doing;
            Assert.True(gold > 0 && brains > 2 && progress > 0);

            // The second chance runs out by itself (5 s), then the score and the gold count up.
            KillHorde();
            EngineHost.RunSeconds(6f);
            UIElement result = Dialog(DialogIndex.Result);
            Assert.False(Dialog(DialogIndex.Second_Chance).isVisible);
            Assert.True(result.isVisible);
            Assert.Equal(progress.ToString(), Text(result, "portrait/MainFrame/FrameScore/lblScore"));
            Assert.Equal(mission.detailProgress.Replace("%d", mission.target1.ToString()), Text(result, "portrait/MainFrame/FrameScore/lblDescription"));
            Assert.Equal(gold.ToString(), Text(result, "portrait/MainFrame/FrameBot/panel_coin/lblCoin"));
            Assert.Equal((10 + gold, brains, 0), (Data.gold, Data.LastHighestBrain, mission.doing));

            // +25 coins for an ad played, once.
            Advertisement.TestResult = ShowResult.Failed;
            Click("btn_ads", 1.5f);
            Assert.False(Shown(DialogIndex.Reward));
            Advertisement.TestResult = ShowResult.Finished;
            Click("btn_ads", 1.5f);
            Assert.Equal("25", Text(Dialog(DialogIndex.Reward), "panel/CircleImg/award/lblValue"));
            Click("btn_claim");
            Assert.Equal(35 + gold, Data.gold);
            Assert.False(result.transform.Find("portrait/MainFrame/FrameBot/btn_ads").gameObject.activeSelf);

            Click("btn_restart", 1f);
            Assert.False(result.isVisible);
            Assert.Equal("MainMenu", ViewManager.Instance.currentView.elementName);
            Assert.Equal(brains.ToString(), Text(ViewManager.Instance.currentView, "Frame/lblScore"));

            // A second run in the same launch (past the rating the new best asks for) moves.
            Click("btn_cancel");
            Run(2f);
            Assert.NotEqual("0:0", Clock);
            NoException();
        }

        [Fact]
        public void PauseStopsTimeShowsTheMissionNowAndMenuEndsTheRunWithoutASecondChance()
        {
            Menu(d => { d.gold = 10; d.LastHighestBrain = 99; });
            Run(8.5f);
            MissionInfo mission = MissionTargetManager.Instance.CurrentMissionTarget;
            Assert.True(mission.doing > 0);
            Click("btn_pause");
            UIElement igm = Dialog(DialogIndex.IGM);
            Assert.True(igm.isVisible);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(mission.detailProgress.Replace("%d", mission.doing + "/" + mission.target1), Text(igm, "TopBar/FrameProgressBar/Progress/Detail"));
            string clock = Clock;
            EngineHost.RunSeconds(2f);
            Assert.Equal(clock, Clock);
            Click("btn_resume", 1.5f);
            Assert.False(igm.isVisible);
            Assert.NotEqual(clock, Clock);

            // "Menu" ends the run: the result over the main menu, an unbeaten best kept.
            int gold = int.Parse(Hud("RightBarTop/bar_coin/lblIngameCoin"));
            Click("btn_pause");
            Click("btn_menu", 1.5f);
            Assert.Equal("MainMenu", ViewManager.Instance.currentView.elementName);
            Assert.False(Dialog(DialogIndex.Second_Chance).isVisible);
            Assert.True(Dialog(DialogIndex.Result).isVisible);
            Assert.Equal(gold.ToString(), Text(Dialog(DialogIndex.Result), "portrait/MainFrame/FrameBot/panel_coin/lblCoin"));
            Assert.Equal((10 + gold, 99), (Data.gold, Data.LastHighestBrain));
            NoException();
        }
    }
}
