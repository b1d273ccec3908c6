using BW;
using System;
using UnityEngine;

/// <summary>
/// Singleton that turns named gameplay events into progress on the player's active quest slots. All
/// quest state lives in LocalPlayerProfile; this component keeps none of its own.
/// </summary>
public class QuestMgr : MonoBehaviour
{
    private static QuestMgr s_instance;

    public static QuestMgr Instance
    {
        get
        {
            if (s_instance == null)
            {
                // An instance already in the scene is reused, and a new one is only created when
                // none exists. The created object is not kept across scene loads here, so after a
                // load the next access searches or creates again.
                s_instance = FindObjectOfType<QuestMgr>();
                if (s_instance == null)
                {
                    var go = new GameObject("QuestMgr");
                    go.AddComponent<QuestMgr>();
                    s_instance = go.GetComponent<QuestMgr>();
                    s_instance.Init();
                }
            }

            return s_instance;
        }
    }

    void Init()
    {
        // Empty quest slots are rolled from the configured quests not held yet, in file order (the
        // first hat group first).
        QuestDetail[] slots = LocalPlayerProfile.Instance.gameData.activeQuests;
        foreach (QuestInfo info in DataConfigMrg.Instance.questInfos)
        {
            int free = Array.IndexOf(slots, null);
            if (free < 0)
                break;
            if (Array.Find(slots, q => q != null && q.id == info.Id) == null)
                slots[free] = GenerateDetailQuest(info, 0);
        }
        LocalPlayerProfile.Instance.SaveIngameData(false);
    }

    /// <summary>
    /// Builds one concrete quest from its template. The level is only clamped and stored; the
    /// random targets come from questInfo alone.
    /// </summary>
    public QuestDetail GenerateDetailQuest(QuestInfo questInfo, int level)
    {
        //This level a quest has 3 level easy, nomal, hard
        if (level < 0)
        {
            // Levels are clamped to 0..2, so -1 becomes 0 here and 5 becomes 2 below.
            level = 0;
        }
        if (level > 2)
        {
            level = 2;
        }
        QuestDetail detailQuest = new QuestDetail();
        detailQuest.id = questInfo.Id;
        detailQuest.level = level;
        // Integer Random.Range excludes its upper bound, hence the +1. With Nb01Min 30 and Nb01Max
        // 50 the target is any value from 30 to 50 inclusive.
        detailQuest.maxProcess = UnityEngine.Random.Range(questInfo.Nb01Min, questInfo.Nb01Max + 1);
        detailQuest.nb02 = UnityEngine.Random.Range(questInfo.Nb02Min, questInfo.Nb02Max + 1);

        // The scene is drawn from 1 to zoneParams.Count - 1, so index 0 is never picked; 5 zones
        // give 1 to 4. Without RanBg, bg keeps whatever value QuestDetail starts with, and
        // TriggerAtScene matches against that.
        if (questInfo.RanBg)
        {
            //This quest will be random at scene.
            detailQuest.bg = UnityEngine.Random.Range(1, DataConfigMrg.Instance.zoneParams.Count);
        }

        detailQuest.setTypeValue = questInfo.QuestTypeValue;

        return detailQuest;
    }

    /// <summary>
    /// Advances every active slot whose id is questId. A type-2 quest records nb01 as its progress
    /// only when nb01 passes nb01Operator against maxProcess. All other quests add one per call and
    /// ignore nb01 and the operator.
    /// </summary>
    private void Trigger(int questId, int nb01 = -1, int nb01Operator = (int)QuestNb01.BiggerEqual)
    {
        // Assumes activeQuests has at least three entries; empty slots are null and skipped. A
        // quest id held in two slots advances in both, and each change is saved immediately.
        for (int i = 0; i < 3; i++)
        {
            if (LocalPlayerProfile.Instance.gameData.activeQuests[i] == null)
            {
                continue;
            }

            QuestDetail questDetail = LocalPlayerProfile.Instance.gameData.activeQuests[i];

            if (questDetail.id == questId)
            {
                //Check to see if this quest has the set type value 2. request in ingame
                if (LocalPlayerProfile.Instance.gameData.activeQuests[i].setTypeValue == (int)QuestTypeValue.COMPARE)
                {
                    bool isTrigger = false;
                    // The event value is on the left. With maxProcess 30, Bigger fires for 31,
                    // BiggerEqual for 30 or more, and Equal only for exactly 30. With the default
                    // nb01 of -1 and a non-negative maxProcess nothing fires. An unknown operator
                    // never fires.
                    switch (nb01Operator)
                    {
                        case (int)QuestNb01.Equal:
                            isTrigger = nb01 == questDetail.maxProcess;
                            break;
                        case (int)QuestNb01.Bigger:
                            isTrigger = nb01 > questDetail.maxProcess;
                            break;
                        case (int)QuestNb01.BiggerEqual:
                            isTrigger = nb01 >= questDetail.maxProcess;
                            break;
                        default:
                            break;
                    }

                    if (isTrigger)
                    {
                        // Progress is overwritten, not added. With BiggerEqual and maxProcess 30,
                        // an event of 40 followed by one of 35 leaves 35.
                        LocalPlayerProfile.Instance.gameData.activeQuests[i].process = nb01;
                        LocalPlayerProfile.Instance.SaveIngameData(false);
                    }
                }
                else
                {
                    //Set triggering increase
                    LocalPlayerProfile.Instance.gameData.activeQuests[i].process += 1;
                    LocalPlayerProfile.Instance.SaveIngameData(false);
                }

            }
        }
    }

    /// <summary>
    /// Gates Trigger on a second value. nb02 is compared against the quest's stored nb02, and only
    /// if that passes is the quest advanced with nb01, exactly as in Trigger.
    /// </summary>
    private void Trigger2NB(int questId, int nb02, int nb02Operator, int nb01 = -1, int nb01Operator = (int)QuestNb01.BiggerEqual)
    {
        for (int i = 0; i < 3; i++)
        {
            if (LocalPlayerProfile.Instance.gameData.activeQuests[i] == null)
            {
                continue;
            }

            QuestDetail questDetail = LocalPlayerProfile.Instance.gameData.activeQuests[i];

            if (questDetail.id == questId)
            {
                bool triggerNb02 = false;
                // The event value is on the left again. With a stored nb02 of 100, EqualSmaller
                // passes for 80 or 100 and fails for 120.
                switch (nb02Operator)
                {
                    case (int)QuestNb01.EqualSmaller:
                        triggerNb02 = nb02 <= questDetail.nb02;
                        break;
                    case (int)QuestNb01.Smaller:
                        triggerNb02 = nb02 < questDetail.nb02;
                        break;
                    case (int)QuestNb01.Equal:
                        triggerNb02 = nb02 == questDetail.nb02;
                        break;
                    case (int)QuestNb01.Bigger:
                        triggerNb02 = nb02 > questDetail.nb02;
                        break;
                    case (int)QuestNb01.BiggerEqual:
                        triggerNb02 = nb02 >= questDetail.nb02;
                        break;
                    default:
                        break;
                }

                if (!triggerNb02)
                {
                    continue;
                }

                Trigger(questId, nb01, nb01Operator);
            }
        }
    }

    //Trigger only when the quest's scene matches bgId
    private void TriggerAtScene(int questId, int bgId, int nb01 = -1, int nb01Operator = (int)QuestNb01.BiggerEqual)
    {
        for (int i = 0; i < 3; i++)
        {
            if (LocalPlayerProfile.Instance.gameData.activeQuests[i] == null)
            {
                continue;
            }

            if (LocalPlayerProfile.Instance.gameData.activeQuests[i].id == questId
                && LocalPlayerProfile.Instance.gameData.activeQuests[i].bg == bgId)
            {
                // Once one slot matches both id and scene, Trigger advances every slot with this
                // id, whatever its bg.
                Trigger(questId, nb01, nb01Operator);
            }
        }
    }

    /// <summary>
    /// Entry point for all quest events. Arguments in list are positional and unboxed with exact
    /// casts, so each caller must pass the order and types read below. A wrong type throws
    /// InvalidCastException and a short list throws IndexOutOfRangeException.
    /// </summary>
    public void SignalAction(string actionName, params System.Object[] list)
    {
        switch (actionName)
        {
            /* 
             *  Direct trigger quests without any condition
             *  handle "eat_civilian" event
             */
            case "eat_civilian":
                // Expects a civilian type string, a ground type string and a scene id int, in that
                // order.
                string civilianType = (string)list[0];
                string groundType = (string)list[1];
                int bgId = (int)list[2];
                //Quest id 2: Eat civilians
                Trigger(2);

                //Quest id 66: Eat 20 civilians near a halloween pumpkin.
                TriggerAtScene(66, bgId);

                //Quest id 189: Eat 40 people in a car
                if (civilianType == "car")
                {
                    Trigger(189);
                }

                //Quest id 205: Eat 5 people at a hot air balloon
                if (groundType == "balloon")
                {
                    Trigger(205);
                }

                break;

            /*
             * handle "skip_pedestrian" event
             */
            case "skip_pedestrian":
                // Expects a pedestrian type int, a skip type int and a scene id int. The skip type
                // only matters if quest 81 is type 2; otherwise each call adds one.
                int pedestrianType = (int)list[0];
                int skipType = (int)list[1];
                int bgIdX = (int)list[2];

                //Quest id 198: Dodge law enforcements
                Trigger(198);

                if (pedestrianType == 0)
                {
                    Trigger(12);
                }

                //Quest id 81: Avoid nuke 5 times
                Trigger(81, skipType);

                //Quest id 69: Dodge 50 civilians near a tombstone
                TriggerAtScene(69, bgIdX);

                break;

            /*
            handle "end_game" event
            */
            case "end_game":
                // Expects a distance int, a coin count int and a bool, in that order.
                int distances = (int)list[0];
                int coinCollected = (int)list[1];
                bool isRich = (bool)list[2];

                //Quest id 1: Play 1 times
                Trigger(1);

                //Quest id 39: Get 100m with 30 coins in a run
                Trigger2NB(39, distances, (int)QuestNb01.EqualSmaller, coinCollected, (int)QuestNb01.BiggerEqual);

                // Quest 202 is also advanced by "all_death", so both events count toward it.
                if (isRich)
                {
                    Trigger(202);
                }
                break;

            /*
             * handle "flip_vehicle" event
             */
            case "flip_vehicle":
                // list[2] is read first, so this event needs at least three entries even though
                // list[1] is never read. list[0] selects the vehicle.
                int bgIdFlip = (int)list[2];

                Trigger(7);
                TriggerAtScene(135, bgIdFlip);

                // Vehicle codes without a case below still count toward quests 7 and 135 above.
                switch ((int)list[0])
                {
                    case 2:
                        //Quest id 14: Flip bus 45 times
                        Trigger(14);
                        TriggerAtScene(126, bgIdFlip);
                        break;

                    case 3:
                        //Quest id 34: Flip tank 35 times
                        Trigger(34);
                        break;

                    case 4:
                        //Quest id 191: Flip police car 80 times
                        Trigger(191);
                        break;

                    case 0:
                        // Quest id 192: Flip fire engine 60 times
                        Trigger(192);
                        break;
                }
                break;

            /*
             * handle "land_on_car" event
             */
            case "land_on_car":
                //Quest id 3: Land on a car 80 times
                Trigger(3);
                break;

            /*
             * handle "land_on_bus" event
             */
            case "land_on_bus":
                Trigger(121);
                break;

            /*
             * handle "land_on_moving_car" event
             */
            case "land_on_moving_car":
                Trigger(62);
                break;

            /*
             * handle "collect_bonus" event
             * Collect bonuses 80 times
             */
            case "collect_bonus":
                Trigger(4);
                break;

            /*
             * handle "horde_pedestrian" event
             * Quest id 5: Eat 70, 50, 30 new people in a run
             */
             
            case "horde_pedestrian":
                int killPerSession = (int)list[0];
                Trigger(5, killPerSession);
                break;

            /*
             * handle "jump" event
             */
            case "jump":
                // The distance must be boxed as a float, since a boxed double fails the cast. The
                // int cast truncates, so 49.9 m counts as 49.
                float distance = (float)list[0];
                bool isVerticalJump = (bool)list[1];

                //Quest id 6: Jump 70, 50, 30 meters in a run
                Trigger(6, (int)distance);

                //Quest id 190: Jump 30 cars in a run
                Trigger(190);

                if (!isVerticalJump)
                {
                    Trigger(15);
                }
                break;

            /*
             * handle "dragon_jump" event
             */
            case "dragon_jump":
                // Also expects a boxed float, which is truncated the same way as in "jump".
                float distanceDragon = (float)list[0];

                //Quest id 13: Dragon jump 70, 30, 50 m in a run
                Trigger(13, (int)distanceDragon);
                break;

            /*
             * handle "ninja_x2jump" event
             */
            case "ninja_x2jump":
                //Quest id 26: NinjaZ jumps 40 times
                Trigger(26);
                break;

            /*
             * handle "gianz_jump" event
             */
            case "gianz_jump":
                Trigger(149);
                break;

            /*
            * handle "tunnel_short_jump" event
            */
            case "tunnel_short_jump":
                int milesTunnelShortJump = (int)list[0];

                Trigger(74, milesTunnelShortJump);
                break;

            /*
            * handle "game_jump" event
            */
            case "game_jump":
                int milesGameJump = (int)list[0];

                Trigger(84, milesGameJump);
                break;

            /*
             * handle "market_buy" event
             */
            case "market_buy":
                //Quest id 9: Buy 10 items
                Trigger(9);
                break;

            /*
             * handle "market_buy_comsume" event
             */
            case "market_buy_comsume":
                // Expects a buy result int followed by a consumable type int.
                int buyResult = (int)list[0];
                int comsumeType = (int)list[1];

                //Quest id 124: Buy 1 GiantZy serum
                if (buyResult == 1 && comsumeType == 3)
                {
                    Trigger(124);
                }

                //Quest id 209: 1st try to buy new character
                if (buyResult == 0)
                {
                    Trigger(209);
                }
                break;

            /*
             * handle "collect_coin" event
             */
            case "collect_coin":
                //Quest id 11: Collect 100 coins
                Trigger(11);
                break;

            /*
             * handle "debomb" event
             */
            case "debomb":
                //Quest id 16: Defuse 30 bombs with Quarterback power
                //Quest id 19: Defuse 3 bombs
                string bombType = (string)list[0];

                if (bombType == "quarterback")
                {
                    Trigger(16);
                }
                else
                {
                    Trigger(19);
                }
                break;

            /*
             * handle "game_bonus" event
             */
            case "game_bonus":
                int bonusIngameCount = (int)list[0];

                //Quest id 17: Collect 4 bonuses during 3 games
                Trigger(17, bonusIngameCount);
                break;

            /*
            * handle "game_coin" event
            */
            case "game_coin":
                int collectFromGameOver = (int)list[0];
                Trigger(47, collectFromGameOver);
                break;

            /*
             * handle "use_consume" event
             */
            case "use_consume":
                // The array must hold at least five flags because indexes 0 to 4 are read. One
                // event can advance several quests at once.
                bool[] consumeTypes = (bool[])list[0];

                //Quest id 27: Use cupid's arrow serum 20 times
                if (consumeTypes[3])
                {
                    Trigger(27);
                }

                //Quest id 54: Use X2 serum 20 times
                if (consumeTypes[1])
                {
                    Trigger(54);
                }

                //Quest id 152: Use Coinz cannon 20 times
                if (consumeTypes[0])
                {
                    Trigger(152);
                }

                //Quest id 85: Use coinz cannon and gold magnet at the same time 20 times
                if (consumeTypes[1] && consumeTypes[0])
                {
                    Trigger(85);
                }

                //Quest id 96: Use QuarterBack and OpenHeart serum at the same time
                if (consumeTypes[3] && consumeTypes[4])
                {
                    Trigger(96);
                }

                //Quest id 128: Use 4 different serums at the same time
                int consumeCount = 0;
                // consumeCount is the number of true flags: true, true, false, true, false gives
                // 3. That count is passed as quest 128's nb01.
                for (int i = 0; i < 5; i++)
                {
                    if (consumeTypes[i])
                    {
                        consumeCount++;
                    }
                }

                Trigger(128, consumeCount);
                break;

            case "own_pack_civilians":
                // With Equal, a type-2 quest fires only on an exact match, so 7 packs against a
                // target of 6 does not fire.
                int count = (int)list[0];
                //Quest id 171: Own 6 different civilian packs
                Trigger(171, count, (int)QuestNb01.Equal);
                break;

            /*
             * handle "game_brain" event
             * Quest id 31: Collect 180 brains in a run
             */
            case "game_brain":
                int collectedBrain = (int)list[0];
                Trigger(31, collectedBrain);
                break;

            /*
             * handle "laze_destroy" event
             */
            case "laze_destroy":
                string destroyType = (string)list[0];

                //Quest id 32: Destroy 30 bombs with lasers
                Trigger(32);

                //Quest id 217: Destroy 200 objects with lasers
                Trigger(217);

                //Quest id 206: Destroy 10 cars with lazer
                if (destroyType == "vehicle")
                {
                    Trigger(206);
                }

                break;

            /*
             * handle "ufo_clone" event
             */
            case "ufo_clone":
                Trigger(37);
                break;

            /*
             * handle "skip_bomb" event
             * Quest id 40: Skip 5 bombs with QuarterBack
             * Quest id 106: Skip 5 bombs with GiantZ
             */
            case "skip_bomb":
                string bombTypeSkip = (string)list[0];

                // Compares against enum member names through ToString, so the event string must
                // match the BonusType name exactly, including case.
                if (bombTypeSkip == BonusType.Quarterback.ToString())
                {
                    Trigger(40);
                }
                else if (bombTypeSkip == BonusType.GoldZ.ToString())
                {
                    Trigger(106);
                }
                break;

            /*
             * handle "balloon_ground" event
             * Quest id 46: Go back to ground 30 times with balloon
             */
            case "balloon_ground":
                Trigger(46);
                break;

            /*
             * handle "flip_first_car" event
             * Quest id 57: Flip the 1st car 10 times at a run
             */
            case "flip_first_car":
                int flipFirstCar = (int)list[0];
                Trigger(57, flipFirstCar);
                break;

            /*
             * handle "skip_mission" event
             * Quest id 65: Skip 3 missions
             */

            case "skip_mission":
                Trigger(65);
                break;

            /*
             * handle "perfect_coin" event
             * Quest id 68: Perfectly grab coins 15 times
             */
            case "perfect_coin":
                Trigger(68);
                break;

            /*
             * handle "reach_tunnel" event
             */
            case "reach_tunnel":
                // One event feeds four quests, and each compares the distance with Equal, so a
                // type-2 quest fires only at exactly its target distance. Quest 91 is gated on
                // tunnels passed; quests 120 and 159 are gated on the short-tunnel count.
                int distanceReachTunnel = (int)list[0];
                int tunnelsPassed = (int)list[1];
                int countTimesTunnelShort = (int)list[2];

                Trigger(70, distanceReachTunnel, (int)QuestNb01.Equal);
                Trigger2NB(91, tunnelsPassed, (int)QuestNb01.EqualSmaller, distanceReachTunnel, (int)QuestNb01.Equal);
                Trigger2NB(120, countTimesTunnelShort, (int)QuestNb01.Equal, distanceReachTunnel, (int)QuestNb01.Equal);
                Trigger2NB(159, countTimesTunnelShort, (int)QuestNb01.BiggerEqual, distanceReachTunnel, (int)QuestNb01.Equal);

                break;

            /*
             * handle "through_tunnel" event
             */
            case "through_tunnel":
                int distanceThroughTunnel = (int)list[0];
                Trigger(199, distanceThroughTunnel);
                break;

            /*
             * handle "cut_object" event
             */
            case "cut_object":
                Trigger(71);
                break;

            /*
             * handle "all_death" event
             */
            case "all_death":
                // Expects a DeathReason, a distance int and a bool. Reasons other than the three
                // checked below only count toward quest 101, plus quest 202 when the flag is set.
                DeathReason deathReason = (DeathReason)list[0];
                int distanceDeath = (int)list[1];
                bool ofLover = (bool)list[2];

                Trigger(101, distanceDeath, (int)QuestNb01.Equal);

                if (ofLover)
                {
                    Trigger(202);
                }

                if (deathReason == DeathReason.MovingVehicle)
                {
                    Trigger(75);
                }
                else if (deathReason == DeathReason.Helicopter)
                {
                    Trigger(98);
                }
                else if (deathReason == DeathReason.BeBlocked)
                {
                    Trigger(157);
                }
                break;

            /*
             * handle "all_in_hole" event
             */
            case "all_in_hole":
                int distanceInHole = (int)list[0];
                Trigger(90, distanceInHole, (int)QuestNb01.Equal);
                break;

            /*
             * handle "goldz_tough" event
             */
            case "goldz_tough":
                string gtType = (string)list[0];

                //Quest id 207: Use GiantZy in any games
                Trigger(207);

                if (gtType == "bomb")
                {
                    //Quest id 77: Be tough by GiantZ in bomb 15 times
                    Trigger(77);
                }
                else if (gtType == "vehicle")
                {
                    //Quest id 94: Be tough by GiantZ in pedestrian killing games 50 times
                    Trigger(94);
                }
                break;

            /*
             * handle "none_zombie_die" event
             */
            case "none_zombie_die":
                int nbZombie = (int)list[0];
                Trigger(78, nbZombie, (int)QuestNb01.Equal);
                break;

            /*
             * handle "dragon_strike" event
             */
            case "dragon_strike":
                //Quest id 82: Breath fire 30 times on ground
                Trigger(82);
                break;

            /*
             * handle "explore_bomb" event
             */
            case "explore_bomb":
                int bgIdExploreBomb = (int)list[0];

                //Quest id 88: Explore lava, abyss, ice scene
                TriggerAtScene(88, bgIdExploreBomb);
                break;

            /*
             * handle "upgrade_giantz_n_play" event
             */
            case "upgrade_giantz_n_play":
                //Quest id 96: Be GiantZ 60 times
                Trigger(96);
                break;

            /*
             * handle "upgrade_goldz_n_play" event
             */
            case "upgrade_goldz_n_play":
                Trigger(136);
                break;

            /*
             * handle "jump_in_hole" event
             */
            case "jump_in_hole":
                int nbFire = (int)list[0];
                // Unlike the other scene events, the scene id comes second here, after the fire
                // count.
                int bgIdJumpInHole = (int)list[1];

                //Quest id 103: Jump in hole 50 times at lava scene
                TriggerAtScene(103, bgIdJumpInHole, nbFire, (int)QuestNb01.BiggerEqual);

                //Quest id 201: Jump into 10 holes
                TriggerAtScene(201, bgIdJumpInHole);
                break;

            /*
             * handle "dragon_length" event
             */
            case "dragon_length":
                int dragonLength = (int)list[0];
                //Quest id 115: Be Crocz with maximum length
                Trigger(115, dragonLength);
                break;

            /*
             * handle "tank_coin" event
             */
            case "tank_coin":
                //Quest id 119: Collect coins at tank
                Trigger(119);
                break;

            /*
             * handle "bus_coin", "vehicle_coin", "bomb_coin" event
             */
            case "bus_coin":
            // All three event names share quest 158.
            case "vehicle_coin":
            case "bomb_coin":
                //Quest id 158: Collect coins at bus/vehicle/bomb
                Trigger(158);
                break;

            /*
             * handle "tsunami_destroy" event
             */
            case "tsunami_destroy":
                string destroyTsunamiType = (string)list[0];
                // Quest id 187: Destroy 500 obstacles with tsunami
                Trigger(187);

                if (destroyTsunamiType == "vehicle")
                {
                    //Quest id 208: Destroy 100 vehicles with tsunami
                    Trigger(208);
                }
                break;

            /*
             * handle "ninja_destroy" event
             * Quest id 188: Destroy 500 obstacles with lasers
             */
            case "ninja_destroy":
                Trigger(188);
                break;

            /*
             * handle "tunnel_dustbin" event
             * Quest id 194: Die from dustbin in tunnel run 650 m
             */
            case "tunnel_dustbin":
                int distanceDustbin = (int)list[0];
                Trigger(194, distanceDustbin);
                break;

            /*
             * handle "game_dustbin" event
             * Quest id 193:  Die from dustbin 300m 3 times in a row.
             */
            case "game_dustbin":
                int distanceGameDustbin = (int)list[0];
                Trigger(193, distanceGameDustbin);
                break;

            default:
                // Unknown action names only log a warning; no quest changes.
                LoggerUtils.LogWarningFormat("Wrong quest action {0}", actionName);
                break;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
