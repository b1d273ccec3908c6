// The bonus forms (issue 9): a pickup or the debug buttons turn the horde into a form and back, and the forms' own rules.
using System;
using UnityEngine;
using Xunit;
using static Tests.Session;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Tests
{
    public class BonusTests
    {
        static Gameplay Game => Gameplay.Instance;
        static LocalStatisticsTracker.SESSION_DATA Session => LocalStatisticsTracker.Instance.sessionData;
        static string Coins => GameObject.Find("InGame/RightBarTop/bar_coin/lblIngameCoin").GetComponent<TMPro.TMP_Text>().text;

        // A run from the menu (tutorial done, the form's upgrades bought up to level, a starter buff picked), half a second
        // in on the flat first ground.
        static void Run(BonusType type = BonusType.None, int level = -1, int buff = -1, Action mission = null)
        {
            GameStart.Boot(d =>
            {
                mission?.Invoke();
                d.HasDoneTutorial = true;
                for (int j = 0; j <= level; j++)
                    d.boughtSkillUpgrades[(int)type * 4 + j] = true;
                if (buff >= 0)
                    d.consumeObjects[buff] = 1;
            });
            EngineHost.RunSeconds(8);
            if (buff >= 0)
                Assert.True(EngineHost.Click("btn_buff_1"));
            Random.InitState(5);
            Assert.True(EngineHost.Click("btnRun"));
            EngineHost.RunSeconds(0.5f);
        }

        // The form taken, and its transform pause over.
        static void Form(BonusType type, int level = -1, int buff = -1, Action mission = null)
        {
            Run(type, level, buff, mission);
            Game.OnGainBonus(type);
            EngineHost.RunSeconds(2.5f);
        }

        // No exception, and every animation event met its handler.
        static void Clean()
        {
            NoException();
            Assert.DoesNotContain("has no receiver", GameStart.Log.ToString());
        }

        static Vector2 Ahead(float x) => new Vector2(Game.GetHeadZombie().mapPos.x + x, 0);

        static BombObject Bomb(float x)
        {
            BombObject bomb = Game.SpawnGameObject<BombObject>();
            bomb.EnableGroundBomb(true);
            bomb.SetMapPos(Ahead(x));
            bomb.Setup();
            return bomb;
        }

        static MovingCar MovingCar(float x)
        {
            MovingCar car = Game.SpawnGameObject<MovingCar>();
            car.SetMoveArea(Ahead(x), new Vector2(2, 1));
            return car;
        }

        static VehicleObject Vehicle(int carId, float x)
        {
            VehicleObject car = Game.SpawnVehicleObject(carId + 1);
            car.SetMapPos(Ahead(x));
            car.Setup(carId);
            return car;
        }

        [Fact]
        public void APickedUpBonusTurnsTheHordeIntoItsFormAndBackKeepingTheCount()
        {
            Run();
            int count = Game.CountZombie();
            BonusObject bonus = Game.SpawnGameObject<BonusObject>();
            bonus.SetDropBonus(BonusType.Ninja);
            bonus.SetMapPos(Ahead(1.5f) + new Vector2(0, 0.5f));
            for (int i = 0; i < 120 && Game.currentBonusType == BonusType.None; i++)
                EngineHost.Step();
            Assert.Equal(BonusType.Ninja, Game.currentBonusType);
            Assert.IsType<NinjaObject>(Game.GetHeadZombie());
            Assert.Equal(count, Game.CountZombie());
            EngineHost.RunSeconds(0.5f);
            Assert.Contains("== dialog Transform\n  NINJA!\n", Program.Screen());
            Assert.Equal("Ninja", GameObject.Find("Labels/lblBonusAlert").GetComponent<UnityEngine.UI.Text>().text);

            // The transform splash goes and the form runs; at its end (OnEndBonus, which the run calls when the form's 15 s
            // are up) the horde comes back as many as it was.
            EngineHost.RunSeconds(2.5f);
            Assert.False(Shown(DialogIndex.Transform));
            count = Game.CountZombie();
            Game.OnEndBonus();
            Assert.Equal(BonusType.None, Game.currentBonusType);
            Assert.IsType<ZombieObject>(Game.GetHeadZombie());
            Assert.Equal(count, Game.CountZombie());
            Assert.Empty(Object.FindObjectsOfType<NinjaObject>());
            Clean();
        }

        // The developer panel (GAME_DEBUG=1): TrickBonus steps through the forms (not UFO or Mecha), ChooseBonus takes
        // the one named; each takes the count on, and None brings the horde back. (Each form shows its transform splash
        // for 2.5 s, which takes the touch; the next one is taken after.) Under the second chance the buttons take no touch.
        [Fact]
        public void TheDebugButtonsForceEachFormInTurnAndBackToTheHorde()
        {
            Scenes.DebugPanel = true;
            try { Run(); } finally { Scenes.DebugPanel = false; }
            var forms = new (string, Type, string)[] { ("Tsunami", typeof(TsunamiObject), "TORNADO!"), ("Ninja", typeof(NinjaObject), "NINJA!"),
                ("GiantZ", typeof(GiantZObject), "DRAGON!"), ("Dragon", typeof(DragonObject), "GHOST!"), ("Quarterback", typeof(QuarterbackObject), "KING KONG!"),
                ("Balloons", typeof(BalloonObject), "BALLOON!"), ("GoldZ", typeof(GoldZObject), "MIDAS!"), ("RiderZ", typeof(RiderZObject), "RIDER!"),
                ("None", typeof(ZombieObject), null) };
            foreach (var (name, type, splash) in forms)
            {
                Assert.True(EngineHost.Click("TrickBonus"));
                Assert.Equal(name, GameObject.Find("TrickBonus/Text").GetComponent<UnityEngine.UI.Text>().text);
                int count = Game.CountZombie();
                Assert.True(EngineHost.Click("ChooseBonus"));
                EngineHost.RunSeconds(0.1f);
                Assert.Equal(name, Game.currentBonusType.ToString());
                Assert.IsType(type, Game.GetHeadZombie());
                Assert.Equal(count, Game.CountZombie());
                if (splash != null)
                    Assert.Contains("== dialog Transform\n  " + splash + "\n", Program.Screen());
                EngineHost.RunSeconds(2.5f);
            }
            Assert.True(EngineHost.Click("TrickBonus"));
            foreach (ZombieObject zombie in Object.FindObjectsOfType<ZombieObject>())
                Game.SignalKillZombie(zombie, DeathReason.Bomb);
            EngineHost.RunSeconds(1f);
            Assert.True(Shown(DialogIndex.Second_Chance));
            Assert.False(EngineHost.Click("ChooseBonus"));
            Assert.Equal(BonusType.None, Game.currentBonusType);
            Clean();
        }

        // A ninja (below level 2) or a rider hit by a moving car plays its death clip, and only then leaves the horde;
        // from level 2 a ninja cuts the car to pieces and runs on.
        [Theory]
        [InlineData(BonusType.Ninja, -1, true)]
        [InlineData(BonusType.Ninja, 2, false)]
        [InlineData(BonusType.RiderZ, -1, true)]
        public void AFormHitByAMovingCarDiesThroughItsDeathClipUnlessItCutsTheCar(BonusType type, int level, bool dies)
        {
            Form(type, level);
            BasePlayerObject head = Game.GetHeadZombie();
            MovingCar car = MovingCar(4);
            for (int i = 0; i < 240 && car.GetComponent<Collider2D>().enabled; i++)
                EngineHost.Step();
            Assert.False(car.GetComponent<Collider2D>().enabled);
            Assert.True(head.gameObject.activeSelf);
            EngineHost.RunSeconds(0.6f);
            Assert.Equal(!dies, head.gameObject.activeSelf);
            Assert.Equal(1, Session.flipVehicleTime[(int)type]);
            Clean();
        }

        // A rider that a moving car hits in a jump dies through its death clip though it meets a human on the way.
        [Fact]
        public void ARiderHitByAMovingCarDiesThoughItMeetsAHumanInItsDeathClip()
        {
            Form(BonusType.RiderZ);
            BasePlayerObject head = Game.GetHeadZombie();
            MovingCar car = MovingCar(4);
            bool tapped = false;
            for (int i = 0; i < 240 && car.GetComponent<Collider2D>().enabled; i++)
            {
                if (!tapped && car.mapPos.x - head.mapPos.x < 3)
                {
                    tapped = true;
                    EngineHost.PointerDown();
                    EngineHost.PointerUp();
                }
                EngineHost.Step();
            }
            HumanObject human = Game.SpawnGameObject<HumanObject>();
            human.Setup(0, head.mapPos + new Vector2(0.6f, 0.3f));
            EngineHost.RunSeconds(0.6f);
            Assert.False(human.capsuleCollider2D.enabled);
            Assert.False(head.gameObject.activeSelf);
            Clean();
        }

        // The ghost's flame freezes a bomb ahead from level 1 (below, the bomb kills the ghost, and with the last one
        // gone the run ends); the dragon's flame, from level 1, sets off a bomb ahead and sets humans on fire, who then
        // count as the dragon's.
        [Fact]
        public void GhostAndDragonFlamesActOnWhatIsAheadFromLevelOne()
        {
            Form(BonusType.Dragon, 1);
            BombObject bomb = Bomb(3);
            EngineHost.RunSeconds(0.5f);
            Assert.False(bomb.gameObject.activeSelf);
            Assert.True(Game.GetHeadZombie().mapPos.x < bomb.mapPos.x - 1);
            Assert.True(1 == Session.destroyBom[(int)BonusType.Dragon], string.Join(",", Session.destroyBom));
            Assert.Equal(1, Game.CountZombie());
            Clean();

            Form(BonusType.Dragon);
            BasePlayerObject ghost = Game.GetHeadZombie();
            Bomb(3);
            for (int i = 0; i < 90 && ghost.gameObject.activeSelf; i++)
                EngineHost.Step();
            Assert.Equal(0, Game.CountZombie());
            EngineHost.RunSeconds(0.2f);
            Assert.True(Shown(DialogIndex.Second_Chance));
            Clean();

            Form(BonusType.GiantZ, 1);
            bomb = Bomb(3);
            HumanObject human = Game.SpawnGameObject<HumanObject>();
            human.Setup(0, Ahead(5));
            EngineHost.RunSeconds(0.3f);
            Assert.False(bomb.gameObject.activeSelf);
            Assert.Equal(1, Session.destroyBom[(int)BonusType.GiantZ]);
            EngineHost.RunSeconds(1.5f);
            Assert.False(human.gameObject.activeSelf);
            Assert.True(Game.CountZombie() > 1);
            Assert.Equal(0, Session.eatHumanTime[(int)BonusType.None]);
            Clean();
        }

        // Midas turns a vehicle ahead into coins; each counts once, as its own type.
        [Fact]
        public void MidasTurnsVehiclesIntoGoldCountingEachOnceByItsType()
        {
            Form(BonusType.GoldZ);
            int destroyed = LocalStatisticsTracker.Instance.trackingData.ingameData.numberOfVehicleDestroy;
            VehicleObject dustBin = Vehicle(0, 3), bus = Vehicle(4, 6);
            EngineHost.RunSeconds(2.5f);
            Assert.False(dustBin.gameObject.activeSelf || bus.gameObject.activeSelf);
            int g = (int)BonusType.GoldZ;
            Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { Session.flipVehicleTime[g], Session.flipCarTime[g], Session.flipBusTime[g], Session.flipTankTime[g] });
            Assert.Equal(destroyed + 2, LocalStatisticsTracker.Instance.trackingData.ingameData.numberOfVehicleDestroy);
            Assert.True(int.Parse(Coins) > 0);
            Clean();
        }

        // A human the tornado kills is carried along with it until its death clip ends.
        [Fact]
        public void ATornadoCarriesTheHumanItKills()
        {
            Form(BonusType.Tsunami);
            BasePlayerObject tornado = Game.GetHeadZombie();
            HumanObject human = Game.SpawnGameObject<HumanObject>();
            human.Setup(0, Ahead(3));
            for (int i = 0; i < 120 && human.capsuleCollider2D.enabled; i++)
                EngineHost.Step();
            EngineHost.RunSeconds(0.5f);
            Assert.Equal(tornado.rectTransform.anchoredPosition, human.rectTransform.anchoredPosition);
            Clean();
        }

        // The ghost's jump held for 0.3 s rises once, 0.5 + 1.1 x 0.3 high, and comes down.
        [Fact]
        public void AHeldJumpStretchesTheGhostsJumpOnce()
        {
            Form(BonusType.Dragon);
            BasePlayerObject ghost = Game.GetHeadZombie();
            float ground = ghost.mapPos.y, peak = ground;
            EngineHost.PointerDown();
            EngineHost.RunSeconds(0.3f);
            EngineHost.PointerUp();
            for (int i = 0; i < 90; i++, peak = Mathf.Max(peak, ghost.mapPos.y))
                EngineHost.Step();
            Assert.InRange(peak - ground, 0.75f, 0.9f);
            Assert.False(ghost.isJumping);
            Clean();
        }

        // A ghost horde (below level 3) that runs into a dust bin flips it, and it counts once for the vehicle mission.
        [Fact]
        public void AGhostHordeFlipsAVehicleItRunsIntoCountingItOnce()
        {
            Form(BonusType.Dragon, mission: () => SaveMission(16, "WRECKER", "Destroy %d vehicles", "%d vehicles to go", 10, 20, 30));
            Game.SpawnGameObject<HumanObject>().Setup(0, Ahead(2));
            EngineHost.RunSeconds(1.5f);
            Assert.Equal(2, Game.CountZombie());
            VehicleObject dustBin = Vehicle(0, 3);
            EngineHost.RunSeconds(1.5f);
            Assert.True(dustBin.IsFlipping);
            Assert.Equal(1, MissionTargetManager.Instance.CurrentMissionTarget.doing);
            Clean();
        }

        // With the Coins Car buff a moving car the ninja meets turns into one coin.
        [Fact]
        public void ANinjaGetsOneCoinForAMovingCarTurnedToGold()
        {
            Form(BonusType.Ninja, buff: 4);
            MovingCar car = MovingCar(4);
            for (int i = 0; i < 240 && car.gameObject.activeSelf; i++)
                EngineHost.Step();
            Assert.False(car.gameObject.activeSelf);
            Assert.Equal("1", Coins);
            Assert.Equal(1, Game.CountZombie());
            Clean();
        }

        // The rider runs 2 faster, from the first zone on, until its bonus ends.
        [Fact]
        public void TheRiderRunsTwoFasterUntilItsBonusEnds()
        {
            Form(BonusType.RiderZ);
            Assert.Equal(5f, Game.GetCurrenMoveXSpeed());
            Game.OnEndBonus();
            Assert.Equal(3f, Game.GetCurrenMoveXSpeed());
        }
    }
}
