// The run (issue 8): the first-launch tutorial to its end, and a run from the main menu's Run button.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static Tests.Session;

namespace Tests
{
    public class RunTests
    {
        /// <summary>
        /// Shared across all tests and refilled by QueryActivated on every frame that acts, so it
        /// is never built again.
        /// </summary>
        static List<BaseObject> s_objects = new List<BaseObject>();
        /// <summary>
        /// Frames left in the current long press; 0 means no press is held.
        /// </summary>
        static int s_held;


        // One frame as a player plays it: a tap before a bomb, a step up or (with fewer than 4 zombies) a car; a long
        // press before a hole or a bonus.
        static void PlayFrame()
        {
            BasePlayerObject head = Gameplay.Instance.GetHeadZombie();
            // Counts down only while a press is held, and releases the pointer on the frame the
            // count reaches 0.
            if (s_held > 0 && --s_held == 0)
                EngineHost.PointerUp();
            // Acts only when a head zombie exists, is not mid-jump, and neither a long press nor
            // any touch is still active.
            if (head != null && !head.isJumping && s_held == 0 && Input.touchCount == 0)
            {
                GameObjectPreloader.QueryActivated(ref s_objects);
                // True when the object lies strictly between from and to in map x ahead of the
                // head zombie.
                bool Ahead(BaseObject o, float from, float to) => o.mapPos.x - head.mapPos.x > from && o.mapPos.x - head.mapPos.x < to;
                // && binds tighter than ||, so this means a hole 0 to 0.6 ahead or a bonus 0.8 to
                // 1.3 ahead. A long press is checked before a tap.
                if (s_objects.Any(o => o.CompareTag("Hole") && Ahead(o, 0, 0.6f) || o.CompareTag("Bonus") && Ahead(o, 0.8f, 1.3f)))
                {
                    EngineHost.PointerDown();
                    // At 60 frames a second, the 20 frames hold the press for a third of a second.
                    s_held = 20;
                }
                else if (s_objects.Any(o => (o.CompareTag("Bomb") || o.CompareTag("Car") && Gameplay.Instance.CountZombie() < 4
                    || o.CompareTag("Ground") && o.mapPos.y > head.mapPos.y + 0.5f) && Ahead(o, 0.3f, 1.2f)))
                {
                    // A tap: down and up in the same frame.
                    EngineHost.PointerDown();
                    EngineHost.PointerUp();
                }
            }
            // Every call steps exactly once, so one PlayFrame is one frame whether or not it
            // pressed.
            EngineHost.Step();
        }

        static void Play(float seconds)
        {
            // 60 frames per second of play: Play(10) runs 600 frames, and 1.5 seconds would run
            // 90.
            for (int i = 0; i < seconds * 60; i++)
                PlayFrame();
        }

        [Fact]
        public void FirstLaunchPlaysTheTutorialToItsEndThenTheMainMenu()
        {
            // Booting without data is a first launch, which opens the tutorial run.
            GameStart.Boot();
            EngineHost.RunSeconds(8);
            DoozyUI.UIElement inGame = ViewManager.Instance.FindView(ViewIndex.InGame);
            Assert.True(inGame.isVisible);
            Transform overlays = inGame.transform.Find("Tutorial0/portrait");
            Assert.Equal("TAP TO JUMP. RUN INTO THE HUMAN TO EAT HIM!", Text(overlays, "tut_0/lbl"));

            // Each step's overlay shows in turn; the run can't be lost, and the bonus of step 5 lasts 20 s.
            List<int> shown = new List<int> { 0 };
            // Plays at most 90 seconds (5,400 frames) and stops early once the tutorial is marked
            // done.
            for (int i = 0; i < 90 * 60 && !Data.HasDoneTutorial; i++)
            {
                PlayFrame();
                // The highest-numbered active overlay, or 0 when none is active; only changes are
                // recorded.
                int step = Enumerable.Range(0, 8).LastOrDefault(n => overlays.Find("tut_" + n).gameObject.activeSelf);
                if (step != shown[shown.Count - 1])
                    shown.Add(step);
            }
            // Each of the eight steps appears once, in order, none skipped.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, shown);
            Assert.Equal("WELL DONE! NOW REACH YOUR MISSION TARGETS!", Text(overlays, "tut_7/lbl"));
            // The tutorial ends with a horde of more than one zombie.
            Assert.True(Gameplay.Instance.CountZombie() > 1);

            // The second boot keeps the saved data and goes to the main menu, not back to the
            // tutorial.
            GameStart.Boot(keepData: true);
            EngineHost.RunSeconds(8);
            Assert.True(Data.HasDoneTutorial);
            Assert.Equal("MainMenu", ViewManager.Instance.currentView.elementName);
            NoException();
        }

        [Fact]
        public void TutorialDeathBringsTheHordeBackInsteadOfASecondChance()
        {
            GameStart.Boot();
            EngineHost.RunSeconds(8);
            // No jump: the horde runs into the tutorial's car and is pushed out of the screen.
            for (int i = 0; i < 20 * 60 && Gameplay.Instance.CountZombie() > 0; i++)
                EngineHost.Step();
            Assert.Equal(0, Gameplay.Instance.CountZombie());
            // Four seconds later the horde is back, with no second-chance dialog and the tutorial
            // still not done.
            EngineHost.RunSeconds(4);
            Assert.True(Gameplay.Instance.CountZombie() > 0);
            Assert.False(DialogManager.Instance.FindDialog(DialogIndex.Second_Chance).isVisible);
            Assert.False(Data.HasDoneTutorial);
        }

        [Fact]
        public void RunFromTheMenuEatsHumansCollectsCoinsAndShowsThemOnTheHud()
        {
            GameStart.Boot(data => data.HasDoneTutorial = true);
            EngineHost.RunSeconds(8);
            // A zone that starts with humans and has coins soon after.
            Random.InitState(5);
            // Click returns true when the button was there and took the touch.
            Assert.True(EngineHost.Click("btnRun"));
            Play(10);

            DoozyUI.UIElement inGame = ViewManager.Instance.FindView(ViewIndex.InGame);
            Assert.True(inGame.isVisible);
            int zombies = Gameplay.Instance.CountZombie();
            Assert.True(zombies > 1);
            // The HUD shows the zombie count; the brain count is at least that count, and at least
            // one coin was collected.
            Assert.Equal(zombies.ToString(), Text(inGame, "bar_monster/lblNumZombieCount"));
            Assert.True(int.Parse(Text(inGame, "RightBarTop/bar_brain/lblIngameBrain")) >= zombies);
            Assert.True(int.Parse(Text(inGame, "RightBarTop/bar_coin/lblIngameCoin")) > 0);
            Transform labels = GameObject.Find("Labels").transform;
            // The clock label shows minutes and unpadded seconds: 0:9 after the ten seconds of
            // play.
            Assert.Equal("0:9", Text(labels, "lblTime"));
            Assert.Equal("Downtown", Text(labels, "lblZoneName"));
            NoException();
        }

        [Fact]
        public void EachTunnelSpeedsTheRunUpAndNamesTheZoneEnteredAndEachHoleJumpedCounts()
        {
            GameStart.Boot(data =>
            {
                data.HasDoneTutorial = true;
                // Makes hole jumping the mission being counted, so its progress can be read after
                // the tunnels.
                SaveMission(14, "HOLE JUMPER", "Jump over %d holes", "%d holes to go", 100, 200, 300);
            });
            EngineHost.RunSeconds(8);
            Random.InitState(5);
            EngineHost.Click("btnRun");
            TMP_Text zone = GameObject.Find("Labels/lblZoneName").GetComponent<TMP_Text>();
            // Speed at the start of the run, the baseline for the first tunnel.
            float speed = Gameplay.Instance.GetCurrenMoveXSpeed();
            for (int tunnel = 1; tunnel <= 2; tunnel++)
            {
                string name = zone.text;
                // Plays until the zone label changes, for at most 90 seconds per tunnel.
                for (int i = 0; i < 90 * 60 && zone.text == name; i++)
                    PlayFrame();
                // After tunnel n the label shows the name of zone n from the config.
                Assert.Equal(DataConfigMrg.Instance.zoneParams[tunnel].Name, zone.text);
                // A second after each tunnel the speed is above the previous zone's speed, which
                // then becomes the new baseline.
                EngineHost.RunSeconds(1);
                Assert.True(Gameplay.Instance.GetCurrenMoveXSpeed() > speed, "tunnel " + tunnel);
                speed = Gameplay.Instance.GetCurrenMoveXSpeed();
            }
            // At least one hole was jumped, and no more than the number of holes spawned.
            Assert.InRange(MissionTargetManager.Instance.CurrentMissionTarget.doing, 1, HoleObject.s_lastSpawnId);

            // Quit mid-run (to the menu): the next run starts in the first zone, at the first speed.
            Gameplay.Instance.OnQuit();
            EngineHost.RunSeconds(1.5f);
            Assert.True(EngineHost.Click("btnRun"));
            EngineHost.RunSeconds(1);
            Assert.Equal("Downtown", zone.text);
            // The first zone's speed is 3.
            Assert.Equal(3f, Gameplay.Instance.GetCurrenMoveXSpeed());
            NoException();
        }
    }
}
