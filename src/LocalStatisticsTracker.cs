/*
 * Keeps a player's statistics in a singleton Unity component and stores them with SaveGameFree
 * under one identifier. Load has to run first, because trackingData stays null until then. Load
 * reads or creates the TrackingData, rolls the daily counters over on a new UTC day, counts the
 * play, assigns an ID on the first play and turns on mission counting. TriggerAction takes game,
 * shop, ad, purchase and spin events. When counting is on, it feeds the saved daily counters and
 * the unsaved per-run SESSION_DATA, then signals QuestMgr and raises the lifetime totals. Quest
 * code reads counts back through the Progress methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using Simple_Utility_Template;
using BayatGames.SaveGameFree.Encoders;
using BayatGames.SaveGameFree.Serializers;

/// <summary>
/// Other code reaches this component through
/// Singleton_Template&lt;LocalStatisticsTracker&gt;.Instance. The nested daily-mission type also
/// saves through that same instance, so its Save writes this object's trackingData.
/// </summary>
public class LocalStatisticsTracker : Singleton_Template<LocalStatisticsTracker>
{
    /// <summary>
    /// Both SaveGame.Save and SaveGame.Load receive this flag unchanged, together with the
    /// password, encoder and encoding below, so reads and writes share one configuration.
    /// </summary>
    [Tooltip("Encode the data?")]
    public bool encode;
    /// <summary>
    /// Awake replaces a null or empty value with SaveGame.EncodePassword. The fallback is read once
    /// at startup, not on each save.
    /// </summary>
    [Tooltip("If you leave it blank this will reset to it's default value.")]
    public string encodePassword = string.Empty;
    /// <summary>
    /// Awake fills a null serializer from SaveGame.Serializer. The format switch that follows then
    /// overwrites it whenever format holds one of the three SaveFormat values.
    /// </summary>
    [Tooltip("If you leave it blank this will reset to it's default value.")]
    public ISaveGameSerializer serializer;
    /// <summary>
    /// Awake substitutes SaveGame.Encoder when this is null.
    /// </summary>
    [Tooltip("If you leave it blank this will reset to it's default value.")]
    public ISaveGameEncoder encoder;
    /// <summary>
    /// Awake substitutes SaveGame.DefaultEncoding when this is null.
    /// </summary>
    [Tooltip("If you leave it blank this will reset to it's default value.")]
    public Encoding encoding;

    /// <summary>
    /// Passed to both Save and Load, so a change here makes Load look in the new location rather
    /// than where earlier data was written.
    /// </summary>
    [Tooltip("Where to save? (PersistentDataPath highly recommended).")]
    public BayatGames.SaveGameFree.SaveGamePath savePath;
    /// <summary>
    /// Awake turns this into a new SaveGameJsonSerializer, SaveGameXmlSerializer or
    /// SaveGameBinarySerializer. Changing it after Awake leaves the serializer in use unchanged.
    /// </summary>
    [Tooltip("Which serialization format?")]
    public SaveFormat format = SaveFormat.JSON;

    /// <summary>
    /// Per-run counters that are never part of the saved TrackingData. Load replaces this with a
    /// fresh instance, and ResetSession zeroes it in place.
    /// </summary>
    public SESSION_DATA sessionData = new SESSION_DATA();
 
    public bool loadOnStart = true;
    /// <summary>
    /// Key under which SaveGame stores trackingData. Save and Load must use the same value to find
    /// the same data.
    /// </summary>
    public string identifier = "LocalStatisticsTracker";
    /// <summary>
    /// Gate for the daily and session counters in TriggerAction. It starts false and is switched on
    /// at the end of Load, so earlier events reach only the lifetime totals and QuestMgr.
    /// </summary>
    bool isCollectingDialyMissionData = false;
    /// <summary>
    /// Null until Load assigns it. The quit and pause handlers skip saving while it is null, and
    /// TriggerAction's switch dereferences it without a check.
    /// </summary>
    public TrackingData trackingData;

    /// <summary>
    /// Actions are grouped in blocks of a hundred, each closed by a LIMIT_ marker. TriggerAction
    /// relies on these numeric ranges when it decides which quest signal to send.
    /// </summary>
    public enum COLLECT_ACTION
    {
        INGAME_EAT_HUMAN = 0,
        /// <summary>
        /// The four flip values stay contiguous, from 1 to 4. TriggerAction tests the flip range
        /// with &gt;= and &lt;= and subtracts INGAME_FLIP_VEHICLE to get an offset: INGAME_FLIP_BUS
        /// (3) minus INGAME_FLIP_VEHICLE (1) gives 2.
        /// </summary>
        INGAME_FLIP_VEHICLE = 1,
        INGAME_FLIP_CAR = 2,
        INGAME_FLIP_BUS = 3,
        INGAME_FLIP_TANK = 4,
        INGAME_COLLECT_BONUS = 5,
        INGAME_COLLECT_COIN = 6,
        INGAME_DESTROY_BOMB = 7,
        INGAME_REBORN = 8,

        /// <summary>
        /// Marker values bound each group of actions. TriggerAction compares against
        /// LIMIT_SHOP_ACTION, so a new shop action needs a value between 102 and 199 to count as a
        /// market purchase.
        /// </summary>
        LIMIT_INGAME_ACTION = 100,

        /// <summary>
        /// TriggerAction's market check uses a strict greater-than against this value, so
        /// SHOP_BUY_HAT itself never signals a purchase. Every counting switch in this file also
        /// breaks on it without changing anything.
        /// </summary>
        SHOP_BUY_HAT = 101,
        SHOP_BUY_HAT_USING_COIN = 102,
        SHOP_BUY_HAT_USING_TOKEN = 103,
        SHOP_BUY_HAT_USING_ADS = 104,
        SHOP_EQUIP_HAT = 105,
        SHOP_UNEQUIP_HAT = 106,
        SHOP_UPGRADE_MONSTER = 107,
        SHOP_BUY_THEME = 108,

        LIMIT_SHOP_ACTION = 200,

        IAP_BUY_SMALL_PACK = 201,
        IAP_BUY_LARGE_PACK = 202,
        IAP_BUY_NOAD_PACK = 203,

        LIMIT_IAP_ACTION = 300,

        AD_WATCH_INTERSIAL = 301,
        AD_WATCH_REWARD = 302,
        AD_FINISH_REWARD = 303,

        LIMIT_AD_ACTION = 400,

        LUCKY_SPIN_WHEEL = 401,
        LUCKY_RECIEVE_REWARD = 402,

        LIMIT_LUCKY_ACTION = 500,

        PLAYER_PLAY_GAME = 501,

        LIMIT_PLAYER_ACTION = 600,
        /// <summary>
        /// Handled only in TriggerAction's own switch, where paramValue must be a ZombieObject.
        /// Both TriggerActionByActor switches fall through to default for it.
        /// </summary>
        RUN_6S = 601,

    }


    /// <summary>
    /// A class, unlike the struct trackers, so TrackingData must construct it explicitly. Its
    /// constructor sizes the reward array to seven slots.
    /// </summary>
    [Serializable]
    public class LuckySpinTrack
    {
        public int numberOfSpinTime;
        /// <summary>
        /// Seven slots, created by the constructor. A stored array with fewer entries makes
        /// InfoString throw, since that method reads indices 0 to 6 regardless of Length.
        /// </summary>
        public int[] amoutRecieveGift;

        public LuckySpinTrack()
        {
            numberOfSpinTime = 0;
            amoutRecieveGift = new int[7];
        }

        public string InfoString()
        {
            string info = "*****LuckySpinTrack ***** \n" +
                    "=>Number of spin time: " + numberOfSpinTime + "\n" +
                    "=> Reward Count: \n";
            // Loops a fixed seven times rather than over amoutRecieveGift.Length, matching the
            // size the constructor allocates.
            for (int i = 0; i < 7; i++)
            {
                info += "...Reward " + i + ": " + amoutRecieveGift[i] + "\n";
            }
            return info;
        }


    }

    /// <summary>
    /// A value type held directly as a field of TrackingData. TriggerAction updates it in place
    /// through the field (trackingData.iapData.buySmallCoinTime += 1). Copying it to a local
    /// variable first would change only the copy.
    /// </summary>
    [Serializable]
    public struct IAPTrack
    {
        public int buySmallCoinTime;
        public int buyLargeCoinTime;
        /// <summary>
        /// IAP_BUY_NOAD_PACK sets this to true and TriggerAction never sets it back. The two
        /// counters above, by contrast, grow by one per purchase.
        /// </summary>
        public bool hasBoughtNoAds;
        public string InfoString()
        {
            return "*****IAPTrack ***** \n" +
                    "=>Small Coin Bought Time: " + buySmallCoinTime + "\n" +
                    "=> Large Coint Bought Time: " + buyLargeCoinTime + "\n" +
                    "=> Has Bought No Ads Pack: " + (hasBoughtNoAds ? "True" : "False") + "\n";
        }


    }
    /// <summary>
    /// Three separate counters, each raised by its own COLLECT_ACTION. Nothing in TriggerAction
    /// links one to another.
    /// </summary>
    [Serializable]
    public struct AdsTrack
    {
        public int watchIntersialAdsTime;
        public int watchRewardAdsTime;
        public int finishRewardAdsTime;
        public string InfoString()
        {
            return "*****AdsTrack ***** \n" +
                    "=>Watch Intersial Time: " + watchIntersialAdsTime + "\n" +
                    "=>Watch Reward Time: " + watchRewardAdsTime + "\n" +
                    "=>Finish Reward Time: " + finishRewardAdsTime + "\n";
        }

    }

    /// <summary>
    /// Load fills userID, userRank, maxScore and userName on the first play only. numberOfPlayTime
    /// grows on every Load, and PLAYER_PLAY_GAME sets lastPlayTime.
    /// </summary>
    [Serializable]
    public struct PlayerData
    {
        public int numberOfPlayTime;
        /// <summary>
        /// Zero-initialised to DateTime.MinValue in fresh data. InfoString then prints that minimum
        /// date until a PLAYER_PLAY_GAME action stores a real time.
        /// </summary>
        public DateTime lastPlayTime;
        public string userID;
        public int userRank;
        public string userName;
        public int maxScore;
        /// <summary>
        /// Prints the play count, last play date, user ID and rank. userName and maxScore are not
        /// part of the output.
        /// </summary>
        public string InfoString()
        {
            return "*****PlayerData ***** \n" +
                    "=>Number of play time: " + numberOfPlayTime + "\n" +
                    "=> LastPlayTime: " + lastPlayTime.ToShortDateString() + "\n" +
                    "=>User ID: " + userID + "\n" +
                    "=>User Rank: " + userRank.ToString() + "\n";
        }
    }

    /// <summary>
    /// amountConsumeGold grows only with coin hat purchases. amountConsumeToken grows with token
    /// hat purchases and with theme purchases. Both take the amount from the int boxed in
    /// TriggerAction's paramValue.
    /// </summary>
    [Serializable]
    public struct ShopData
    {
        public int amountConsumeGold;
        public int amountConsumeToken;
        public int numberOfBoughtUpgarade;
        public int numberOfBoughtHat;
        /// <summary>
        /// A running net count of equips minus unequips, with no floor. If unequip actions
        /// outnumber equip actions, it drops below zero.
        /// </summary>
        public int numberOfEquippedHat;
        public int numberOfBoughtTheme; 
        public string InfoString()
        {
            return "*****ShopData ***** \n" +
                    "=>Amount Consume Gold: " + amountConsumeGold + "\n" +
                    "=>Amount Consume Token: " + amountConsumeToken + "\n" +
                    "=>Bought Update Number: " + numberOfBoughtUpgarade + "\n" +
                    "=>Bought Hat Number: " + numberOfBoughtHat + "\n" +
                    "=>Equipped Hat Number: " + numberOfEquippedHat + "\n" +
                    "=>Bought Theme Number: " + numberOfBoughtTheme + "\n";
        }
    }

    /// <summary>
    /// Lifetime in-game counters. TriggerAction's switch updates them whether or not mission
    /// counting is on. numberOfVehicleDestroy takes all four flip actions alike.
    /// </summary>
    [Serializable]
    public struct IngameData
    {
        public int numberOfReviveTime;
        public int numberOfHumanCollect;
        public int numberOfVehicleDestroy;
        public int numberOfMovingCarDestroy;
        public int numberOfBonusCollect;
        public int numberOfCoinsCollect;
        /// <summary>
        /// One slot per BonusType value, with the index equal to (int)BonusType. TrackingData's
        /// constructor creates it, and INGAME_COLLECT_BONUS adds one to the slot of the actor
        /// passed in.
        /// </summary>
        public List<int> numberApperBonusTime;

        public string InfoString()
        {
            string info = "*****IngameData ***** \n" +
                    "=>Revive Time: " + numberOfReviveTime + "\n" +
                    "=>Human Collect: " + numberOfHumanCollect + "\n" +
                    "=>Vehicle Destroy: " + numberOfVehicleDestroy + "\n" +
                    "=>Moving Car Destroy: " + numberOfMovingCarDestroy + "\n" +
                    "=>Bonus Collect: " + numberOfBonusCollect + "\n" +
                    "=>Coin Collect: " + numberOfCoinsCollect + "\n";

            string appearInfo = string.Empty;

            // Walks the list's own Count and labels slot i by casting i to BonusType. The printed
            // order therefore follows the enum's numbering.
            for (int i = 0; i < numberApperBonusTime.Count; i++)
            {
                var bonusType = (BonusType)i;
                appearInfo += bonusType.ToString() + " Appear: " + numberApperBonusTime[i] + "\n";
            }

            info += appearInfo;

            return info;
        }
    }

    /// <summary>
    /// The single object handed to SaveGame.Save and returned by SaveGame.Load. Everything
    /// reachable from it persists between runs, while the tracker's sessionData lives outside it
    /// and does not.
    /// </summary>
    [Serializable]
    public class TrackingData
    {
        public PlayerData playerData;
        public ShopData shopData;
        public IngameData ingameData;
        public LuckySpinTrack luckySpinData;
        public IAPTrack iapData;
        public AdsTrack adsData;
        public DIALY_MISSON_DATA dialyMissionData;

        /// <summary>
        /// Struct members start zeroed, so only the reference-typed parts need creating here: the
        /// spin tracker, the bonus appearance list and the daily mission object. With
        /// BonusType.Count equal to N, the appearance list starts as N zeros.
        /// </summary>
        public TrackingData()
        {

            luckySpinData = new LuckySpinTrack();
            ingameData.numberApperBonusTime = new List<int>(new int[(int)BonusType.Count]);
            iapData.hasBoughtNoAds = false;
            dialyMissionData = new DIALY_MISSON_DATA();
        }

        /// <summary>
        /// Writes the whole dump through LoggerUtils.LogError. Save and Load both call it, so every
        /// save and every load produces this log entry.
        /// </summary>
        public void PrintData()
        {
            LoggerUtils.LogError("" +
                "----------------------Tracking Data----------------------\n" +
                playerData.InfoString() + "\n" +
                shopData.InfoString() + "\n" +
                ingameData.InfoString() + "\n" +
                adsData.InfoString() + "\n" +
                iapData.InfoString() + "\n" +
                luckySpinData.InfoString() + "\n" +
                dialyMissionData.InfoString() + "\n" +
                "---------------------------------------------------------------");
        }
    }

    /// <summary>
    /// Per-day quest counters, saved inside TrackingData. Each per-actor list is indexed by
    /// (int)BonusType and holds BonusType.Count slots from its field initializer, so the empty
    /// constructor leaves every counter at zero and collectOnDateOfYear at 0.
    /// </summary>
    [Serializable]
    public class DIALY_MISSON_DATA
    {
        /// <summary>
        /// The UTC day of the year (1 to 366) that the counters belong to. The initial 0 matches no
        /// real day, so the first CheckNewDayAndReset on fresh data resets the counters and stamps
        /// the current day.
        /// </summary>
        public int collectOnDateOfYear;
        public int collectBonusTime;
        public List<int> eatHumanTime = new List<int>(new int[(int)BonusType.Count]);
        public List<int> flipVehicleTime = new List<int>(new int[(int)BonusType.Count]);
        public List<int> flipCarTime = new List<int>(new int[(int)BonusType.Count]);
        public List<int> flipBusTime = new List<int>(new int[(int)BonusType.Count]);
        public List<int> flipTankTime = new List<int>(new int[(int)BonusType.Count]);
        public List<int> collectCoinTime = new List<int>(new int[(int)BonusType.Count]);
        public List<int> destroyBom = new List<int>(new int[(int)BonusType.Count]);

        public int buyHatTime;
        public int buyHatUsingCoinTime;
        public int buyHatUsingTokenTime;
        public int buyHatUsingAdsTime;
        public int upgradeMonsterTime;
        public int numOfZombieRunOverTime;

        public DIALY_MISSON_DATA()
        {
              
        }

        /// <summary>
        /// Compares today's UTC DayOfYear with the stored one. For example, with 45 stored and
        /// today being 46, every daily counter is zeroed, 46 is stored and the data is saved. A
        /// second call on the same UTC day finds 46 equal to 46 and does nothing.
        /// </summary>
        public void CheckNewDayAndReset()
        {
            DateTime now = DateTime.UtcNow;

            int currentDayOfYear = now.DayOfYear;

            if (currentDayOfYear != collectOnDateOfYear)
            {
                eatHumanTime = new List<int>(new int[(int)BonusType.Count]);
                flipVehicleTime = new List<int>(new int[(int)BonusType.Count]);
                flipCarTime = new List<int>(new int[(int)BonusType.Count]);
                flipBusTime = new List<int>(new int[(int)BonusType.Count]);
                flipTankTime = new List<int>(new int[(int)BonusType.Count]);
                collectBonusTime = 0;
                collectCoinTime = new List<int>(new int[(int)BonusType.Count]);
                destroyBom = new List<int>(new int[(int)BonusType.Count]);
                collectOnDateOfYear = currentDayOfYear;

                buyHatTime = 0;
                buyHatUsingCoinTime = 0;
                buyHatUsingTokenTime = 0;
                buyHatUsingAdsTime = 0;
                upgradeMonsterTime = 0;

                // Saves through the singleton, not through the TrackingData that owns this object.
                // The tracker's trackingData must therefore already be that owner, which is why
                // Load assigns it before calling here.
                Singleton_Template<LocalStatisticsTracker>.Instance.Save();
            }
        }

        /// <summary>
        /// Zeroes the same counters as CheckNewDayAndReset, but runs regardless of the date and
        /// leaves collectOnDateOfYear unchanged. It then saves through the singleton.
        /// </summary>
        public void ResetDaily()
        {
            
            // Fresh lists replace the old ones instead of being zeroed in place. Any reference to
            // an old list taken before the reset keeps the old counts.
            eatHumanTime = new List<int>(new int[(int)BonusType.Count]);
            flipVehicleTime = new List<int>(new int[(int)BonusType.Count]);
            flipCarTime = new List<int>(new int[(int)BonusType.Count]);
            flipBusTime = new List<int>(new int[(int)BonusType.Count]);
            flipTankTime = new List<int>(new int[(int)BonusType.Count]);
            collectBonusTime = 0;
            collectCoinTime = new List<int>(new int[(int)BonusType.Count]);
            destroyBom = new List<int>(new int[(int)BonusType.Count]);

            buyHatTime = 0;
            buyHatUsingCoinTime = 0;
            buyHatUsingTokenTime = 0;
            buyHatUsingAdsTime = 0;
            upgradeMonsterTime = 0;

            Singleton_Template<LocalStatisticsTracker>.Instance.Save();
        }
        /// <summary>
        /// Each Total helper loops to BonusType.Count, not to the list's Count. Every list must
        /// hold at least that many slots, or the indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public int TotalHumanGetInDay()
        {
            int total = 0;
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                total += eatHumanTime[i];
            }
            return total;
        }

        /// <summary>
        /// Sums flipVehicleTime, the slots raised by INGAME_FLIP_VEHICLE.
        /// </summary>
        public int TotalDustBinGetInDay()
        {
            int total = 0;
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                total += flipVehicleTime[i];
            }

            return total;
        }
        public int TotalCarGetInDay()
        {
            int total = 0;
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                total += flipCarTime[i];
            }

            return total;
        }

        public int TotalBusGetInDay()
        {
            int total = 0;
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                total += flipBusTime[i];
            }

            return total;
        }


        public int TotalTankGetInDay()
        {
            int total = 0;
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                total += flipTankTime[i];
            }

            return total;
        }

        /// <summary>
        /// Sums all four flip lists. For example, per-list totals of 2 (vehicle), 1 (car), 0 (bus)
        /// and 3 (tank) give 6.
        /// </summary>
        public int TotalFlipVehiclesInDay()
        {
            return TotalDustBinGetInDay() + TotalTankGetInDay() + TotalBusGetInDay() + TotalCarGetInDay();
        }


        /// <summary>
        /// Sums only the vehicle and car flip lists. With the totals from the example above, this
        /// gives 2 + 1 = 3.
        /// </summary>
        public int TotalFlipCarsInDay()
        {
            return TotalDustBinGetInDay() + TotalCarGetInDay();
        }
        public int TotalCoinsGetInDay()
        {
            int total = 0;
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                total += collectCoinTime[i];
            }

            return total;
        }

        public int TotalBombGetInDay()
        {
            int total = 0;
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                total += destroyBom[i];
            }

            return total;
        }


        /// <summary>
        /// Only the per-actor in-game actions use actor as an index, and (int)actor must be below
        /// BonusType.Count. INGAME_COLLECT_BONUS ignores the actor. The three paid hat actions
        /// raise buyHatTime and their own counter. Every other action changes nothing.
        /// </summary>
        public void TriggerActionByActor(COLLECT_ACTION action, BonusType actor)
        {
            switch (action)
            {
                case COLLECT_ACTION.INGAME_EAT_HUMAN:
                    eatHumanTime[(int)actor] += 1;
                    break;
                case COLLECT_ACTION.INGAME_FLIP_VEHICLE:
                    flipVehicleTime[(int)actor] += 1;
                    break;
                case COLLECT_ACTION.INGAME_FLIP_CAR:
                    flipCarTime[(int)actor] += 1;
                    break;
                case COLLECT_ACTION.INGAME_FLIP_BUS:
                    flipBusTime[(int)actor] += 1;
                    break;
                case COLLECT_ACTION.INGAME_FLIP_TANK:
                    flipTankTime[(int)actor] += 1;
                    break;
                case COLLECT_ACTION.INGAME_COLLECT_BONUS:
                    collectBonusTime += 1;
                    break;
                case COLLECT_ACTION.INGAME_COLLECT_COIN:
                    collectCoinTime[(int)actor] += 1;
                    break;
                case COLLECT_ACTION.INGAME_DESTROY_BOMB:
                    destroyBom[(int)actor] += 1;
                    break;
                case COLLECT_ACTION.SHOP_BUY_HAT:
                    break;
                case COLLECT_ACTION.SHOP_BUY_HAT_USING_COIN:
                    // Each paid hat purchase also counts toward buyHatTime. Buying one hat with
                    // coins and one with tokens leaves buyHatTime at 2 and the coin and token
                    // counters at 1 each.
                    buyHatTime += 1;
                    buyHatUsingCoinTime += 1;
                    break;
                case COLLECT_ACTION.SHOP_BUY_HAT_USING_TOKEN:
                    buyHatTime += 1;
                    buyHatUsingTokenTime += 1;
                    break;
                case COLLECT_ACTION.SHOP_BUY_HAT_USING_ADS:
                    buyHatTime += 1;
                    buyHatUsingAdsTime += 1;
                    break;
                case COLLECT_ACTION.SHOP_UPGRADE_MONSTER:
                    upgradeMonsterTime += 1;
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Maps a quest id to today's count. Aggregate quests use the Total helpers or
        /// collectBonusTime, and per-actor quests read the slot of the BonusType named in each
        /// case. Ids not listed here, including every _1_Game id, return -1, a value the counters
        /// never reach by counting up from zero.
        /// </summary>
        public int Progress(idQuest id)
        {
            switch (id)
            {
                case idQuest.Eat_Human:
                    return TotalHumanGetInDay();
                case idQuest.Flip_vehicles:
                    return TotalFlipVehiclesInDay();
                case idQuest.Flip_Cars:
                    return TotalFlipCarsInDay();
                case idQuest.Flip_Bus:
                    return TotalBusGetInDay();
                case idQuest.Collect_bonuses:
                    return collectBonusTime;
                case idQuest.Collect_Coin:
                    return TotalCoinsGetInDay();
                case idQuest.Des_Bomb:
                    return TotalBombGetInDay();
                case idQuest.Des_Bomb_Tor:
                    return destroyBom[(int)BonusType.Tsunami];
                case idQuest.Des_Bomb_Ninja:
                    return destroyBom[(int)BonusType.Ninja];
                case idQuest.Des_Bomb_Dragon:
                    return destroyBom[(int)BonusType.GiantZ];
                case idQuest.Des_Bomb_Ghost:
                    return destroyBom[(int)BonusType.Dragon];
                case idQuest.Des_Bomb_King:
                    return destroyBom[(int)BonusType.Quarterback];
                case idQuest.Des_Bomb_Balloon:
                    return destroyBom[(int)BonusType.Balloons];
                case idQuest.Des_Bomb_Midas:
                    return destroyBom[(int)BonusType.GoldZ];
                case idQuest.Des_Bomb_Rider:
                    return destroyBom[(int)BonusType.RiderZ];
                // Each Des_Vehile case adds one actor's slot from all four flip lists. An actor
                // with 1 vehicle, 2 car, 0 tank and 1 bus flip returns 4.
                case idQuest.Des_Vehile_Tor:
                    return (flipVehicleTime[(int)BonusType.Tsunami] +
                       flipCarTime[(int)BonusType.Tsunami] +
                       flipTankTime[(int)BonusType.Tsunami] +
                       flipBusTime[(int)BonusType.Tsunami]);
                case idQuest.Des_Vehile_Ninja:
                    return (flipVehicleTime[(int)BonusType.Ninja] +
                       flipCarTime[(int)BonusType.Ninja] +
                       flipTankTime[(int)BonusType.Ninja] +
                       flipBusTime[(int)BonusType.Ninja]);
                case idQuest.Des_Vehile_Dragon:
                    return (flipVehicleTime[(int)BonusType.GiantZ] +
                       flipCarTime[(int)BonusType.GiantZ] +
                       flipTankTime[(int)BonusType.GiantZ] +
                       flipBusTime[(int)BonusType.GiantZ]);
                case idQuest.Des_Vehile_Ghost:
                    return (flipVehicleTime[(int)BonusType.Dragon] +
                       flipCarTime[(int)BonusType.Dragon] +
                       flipTankTime[(int)BonusType.Dragon] +
                       flipBusTime[(int)BonusType.Dragon]);
                case idQuest.Des_Vehile_King:
                    return (flipVehicleTime[(int)BonusType.Quarterback] +
                       flipCarTime[(int)BonusType.Quarterback] +
                       flipTankTime[(int)BonusType.Quarterback] +
                       flipBusTime[(int)BonusType.Quarterback]);
                case idQuest.Des_Vehile_Balloon:
                    return (flipVehicleTime[(int)BonusType.Balloons] +
                       flipCarTime[(int)BonusType.Balloons] +
                       flipTankTime[(int)BonusType.Balloons] +
                       flipBusTime[(int)BonusType.Balloons]);
                case idQuest.Des_Vehile_Midas:
                    return (flipVehicleTime[(int)BonusType.GoldZ] +
                       flipCarTime[(int)BonusType.GoldZ] +
                       flipTankTime[(int)BonusType.GoldZ] +
                       flipBusTime[(int)BonusType.GoldZ]);
                case idQuest.Des_Vehile_Rider:
                    return (flipVehicleTime[(int)BonusType.RiderZ] +
                       flipCarTime[(int)BonusType.RiderZ] +
                       flipTankTime[(int)BonusType.RiderZ] +
                       flipBusTime[(int)BonusType.RiderZ]);
                case idQuest.Eat_Human_Tor:
                    return eatHumanTime[(int)BonusType.Tsunami];
                case idQuest.Eat_Human_Ninja:
                    return eatHumanTime[(int)BonusType.Ninja];
                case idQuest.Eat_Human_Dragon:
                    return eatHumanTime[(int)BonusType.GiantZ];
                case idQuest.Eat_Human_Ghost:
                    return eatHumanTime[(int)BonusType.Dragon];
                case idQuest.Eat_Human_King:
                    return eatHumanTime[(int)BonusType.Quarterback];
                case idQuest.Eat_Human_Balloon:
                    return eatHumanTime[(int)BonusType.Balloons];
                case idQuest.Eat_Human_Midas:
                    return eatHumanTime[(int)BonusType.GoldZ];
                case idQuest.Eat_Human_Rider:
                    return eatHumanTime[(int)BonusType.RiderZ];
                case idQuest.Col_Coin_Tor:
                    return collectCoinTime[(int)BonusType.Tsunami];
                case idQuest.Col_Coin_Ninja:
                    return collectCoinTime[(int)BonusType.Ninja];
                case idQuest.Col_Coin_Dragon:
                    return collectCoinTime[(int)BonusType.GiantZ];
                case idQuest.Col_Coin_Ghost:
                    return collectCoinTime[(int)BonusType.Dragon];
                case idQuest.Col_Coin_Kingr:
                    return collectCoinTime[(int)BonusType.Quarterback];
                case idQuest.Col_Coin_Balloon:
                    return collectCoinTime[(int)BonusType.Balloons];
                case idQuest.Col_Coin_Midas:
                    return collectCoinTime[(int)BonusType.GoldZ];
                case idQuest.Col_Coin_Rider:
                    return collectCoinTime[(int)BonusType.RiderZ];

                // These counters grow only from the coin, token and ad hat actions. SHOP_BUY_HAT
                // alone never moves them.
                case idQuest.Buy_Hat:
                    return buyHatTime;
                case idQuest.Buy_Hat_Coin:
                    return buyHatUsingCoinTime;
                case idQuest.Buy_Hat_Token:
                    return buyHatUsingTokenTime;
                case idQuest.Buy_Hat_Video:
                    return buyHatUsingAdsTime;

                case idQuest.Upgrade_Transform:
                    return upgradeMonsterTime;
                default:
                    return -1;
            }
        }

        public string InfoString()
        {
            string info = "***** Dialy Misson Data ***** \n";

            int totalHumanInDay = TotalHumanGetInDay();
            int totalDustbinGetInDay = TotalDustBinGetInDay();
            int totalCarGetInDay = TotalCarGetInDay();
            int totalBusGetInDay = TotalBusGetInDay();
            int totalTankGetInDay = TotalTankGetInDay();
            int totalCoinGetInDay = TotalCoinsGetInDay();
            int totalBombGetInDay = TotalBombGetInDay();

            info = "****** Dialy Misson Data  ***** \n" +
                "=>Total human get in day: " + totalHumanInDay + "\n" +
                "=>Total dustbin get in day: " + totalDustbinGetInDay + "\n" +
                "=>Total car get in day: " + totalCarGetInDay + "\n" +
                "=>Total bus get in day: " + totalBusGetInDay + "\n" +
                "=>Total tank get in day: " + totalTankGetInDay + "\n" +
                "=>Total coin get in day: " + totalCoinGetInDay + "\n" +
                "=>Total bomb get in day: " + totalBombGetInDay + "\n";

            // Appends one block per BonusType value, from 0 up to BonusType.Count - 1, each
            // showing that actor's slot in every per-actor list.
            info += "----------------- Actor data-------------------\n";
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                var bonusInfo = "***** " + ((BonusType)i).ToString() + " *********\n" +
                    "=>Total human get in day: " + eatHumanTime[i] + "\n" +
                    "=>Total dustbin get in day: " + flipVehicleTime[i] + "\n" +
                    "=>Total car get in day: " + flipCarTime[i] + "\n" +
                    "=>Total bus get in day: " + flipBusTime[i] + "\n" +
                    "=>Total tank get in day: " + flipTankTime[i] + "\n" +
                    "=>Total coin get in day: " + collectCoinTime[i] + "\n" +
                    "=>Total bomb get in day: " + destroyBom[i] + "\n";
                bonusInfo += "********************************************************\n";

                info += bonusInfo;
            }

            return info;
        }
    }

    /// <summary>
    /// A per-run copy of the in-game daily counters, plus zombieRunOverTime. It is not a field of
    /// TrackingData, so Save never writes it. Load replaces it, and ResetSession zeroes it.
    /// </summary>
    public class SESSION_DATA
    {
        public int collectBonusTime;
        public List<int> eatHumanTime = new List<int>(new int[(int)BonusType.Count]);
        public List<int> flipVehicleTime = new List<int>(new int[(int)BonusType.Count]);
        public List<int> flipCarTime = new List<int>(new int[(int)BonusType.Count]);
        public List<int> flipBusTime = new List<int>(new int[(int)BonusType.Count]);
        public List<int> flipTankTime = new List<int>(new int[(int)BonusType.Count]);
        public List<int> collectCoinTime = new List<int>(new int[(int)BonusType.Count]);
        public List<int> destroyBom = new List<int>(new int[(int)BonusType.Count]);
        /// <summary>
        /// Only TriggerAction's RUN_6S case adds to and prunes this list.
        /// </summary>
        public List<ZombieObject> zombieRunOverTime = new List<ZombieObject>();


        public SESSION_DATA()
        {

        }

        /// <summary>
        /// The Total helpers here sum the session lists, despite the InDay names. Like the daily
        /// versions, they loop to BonusType.Count.
        /// </summary>
        public int TotalHumanGetInDay()
        {
            int total = 0;
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                total += eatHumanTime[i];
            }
            return total;
        }

        public int TotalDustBinGetInDay()
        {
            int total = 0;
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                total += flipVehicleTime[i];
            }

            return total;
        }
        public int TotalCarGetInDay()
        {
            int total = 0;
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                total += flipCarTime[i];
            }

            return total;
        }

        public int TotalBusGetInDay()
        {
            int total = 0;
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                total += flipBusTime[i];
            }

            return total;
        }


        public int TotalTankGetInDay()
        {
            int total = 0;
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                total += flipTankTime[i];
            }

            return total;
        }

        public int TotalFlipVehiclesInDay()
        {
            return TotalDustBinGetInDay() + TotalTankGetInDay() + TotalBusGetInDay() + TotalCarGetInDay();
        }


        public int TotalFlipCarsInDay()
        {
            return TotalDustBinGetInDay() + TotalCarGetInDay();
        }
        public int TotalCoinsGetInDay()
        {
            int total = 0;
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                total += collectCoinTime[i];
            }

            return total;
        }

        public int TotalBombGetInDay()
        {
            int total = 0;
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                total += destroyBom[i];
            }

            return total;
        }

        public string InfoString()
        {
            string info = " * ****Session Misson Data * **** \n";

            int totalHumanInDay = TotalHumanGetInDay();
            int totalDustbinGetInDay = TotalDustBinGetInDay();
            int totalCarGetInDay = TotalCarGetInDay();
            int totalBusGetInDay = TotalBusGetInDay();
            int totalTankGetInDay = TotalTankGetInDay();
            int totalCoinGetInDay = TotalCoinsGetInDay();
            int totalBombGetInDay = TotalBombGetInDay();

            info = "******Session Misson Data  ***** \n" +
                "=>Total human get in session: " + totalHumanInDay + "\n" +
                "=>Total dustbin get in session: " + totalDustbinGetInDay + "\n" +
                "=>Total car get in session: " + totalCarGetInDay + "\n" +
                "=>Total bus get in session: " + totalBusGetInDay + "\n" +
                "=>Total tank get in session: " + totalTankGetInDay + "\n" +
                "=>Total coin get in session: " + totalCoinGetInDay + "\n" +
                "=>Total bomb get in session: " + totalBombGetInDay + "\n";

            info += "----------------- Actor data-------------------\n";
            for (int i = 0; i < (int)BonusType.Count; i++)
            {
                var bonusInfo = "***** " + ((BonusType)i).ToString() + " *********\n" +
                    "=>Total human get in day: " + eatHumanTime[i] + "\n" +
                    "=>Total dustbin get in day: " + flipVehicleTime[i] + "\n" +
                    "=>Total car get in day: " + flipCarTime[i] + "\n" +
                    "=>Total bus get in day: " + flipBusTime[i] + "\n" +
                    "=>Total tank get in day: " + flipTankTime[i] + "\n" +
                    "=>Total coin get in day: " + collectCoinTime[i] + "\n" +
                    "=>Total bomb get in day: " + destroyBom[i] + "\n";
                bonusInfo += "********************************************************\n";

                info += bonusInfo;
            }

            return info;
        }

        /// <summary>
        /// Handles only the eight in-game actions. Shop actions that the daily version counts fall
        /// to default here, so the session has no hat or upgrade counters.
        /// </summary>
        public void TriggerActionByActor(COLLECT_ACTION action, BonusType actor)
        {
            switch (action)
            {
                case COLLECT_ACTION.INGAME_EAT_HUMAN:
                    eatHumanTime[(int)actor] += 1;
                    break;
                case COLLECT_ACTION.INGAME_FLIP_VEHICLE:
                    flipVehicleTime[(int)actor] += 1;
                    break;
                case COLLECT_ACTION.INGAME_FLIP_CAR:
                    flipCarTime[(int)actor] += 1;
                    break;
                case COLLECT_ACTION.INGAME_FLIP_BUS:
                    flipBusTime[(int)actor] += 1;
                    break;
                case COLLECT_ACTION.INGAME_FLIP_TANK:
                    flipTankTime[(int)actor] += 1;
                    break;
                case COLLECT_ACTION.INGAME_COLLECT_BONUS:
                    collectBonusTime += 1;
                    break;
                case COLLECT_ACTION.INGAME_COLLECT_COIN:
                    collectCoinTime[(int)actor] += 1;
                    break;
                case COLLECT_ACTION.INGAME_DESTROY_BOMB:
                    destroyBom[(int)actor] += 1;
                    break;
                default:
                    break;
            }


        }

        /// <summary>
        /// Answers only the _1_Game quest ids, which count within one run. This includes
        /// Flip_Tank_1_Game, which has no daily counterpart in the daily Progress. Everything else
        /// returns -1.
        /// </summary>
        public int Progress(idQuest id)
        {
            switch (id)
            {
                case idQuest.Flip_vehicles_1_Game:
                    return TotalFlipVehiclesInDay();
                case idQuest.Flip_Cars_1_Game:
                    return TotalFlipCarsInDay();
                case idQuest.Flip_Bus_1_Game:
                    return TotalBusGetInDay();
                case idQuest.Flip_Tank_1_Game:
                    return TotalTankGetInDay();
                case idQuest.Collect_bonuses_1_Game:
                    return collectBonusTime;
                case idQuest.Collect_Coin_1_Game:
                    return TotalCoinsGetInDay();
                case idQuest.Des_Bomb_1_Game:
                    return TotalBombGetInDay();
                case idQuest.Des_Bomb_Tor_1_Game:
                    return destroyBom[(int)BonusType.Tsunami];
                case idQuest.Des_Bomb_Ninja_1_Game:
                    return destroyBom[(int)BonusType.Ninja];
                case idQuest.Des_Bomb_Dragon_1_Game:
                    return destroyBom[(int)BonusType.GiantZ];
                case idQuest.Des_Bomb_Ghost_1_Game:
                    return destroyBom[(int)BonusType.Dragon];
                case idQuest.Des_Bomb_King_1_Game:
                    return destroyBom[(int)BonusType.Quarterback];
                case idQuest.Des_Bomb_Balloon_1_Game:
                    return destroyBom[(int)BonusType.Balloons];
                case idQuest.Des_Bomb_Midas_1_Game:
                    return destroyBom[(int)BonusType.GoldZ];
                case idQuest.Des_Bomb_Rider_1_Game:
                    return destroyBom[(int)BonusType.RiderZ];
                case idQuest.Des_Vehile_Tor_1_Game:
                    return (flipVehicleTime[(int)BonusType.Tsunami] +
                       flipCarTime[(int)BonusType.Tsunami] +
                       flipTankTime[(int)BonusType.Tsunami] +
                       flipBusTime[(int)BonusType.Tsunami]);
                case idQuest.Des_Vehile_Ninja_1_Game:
                    return (flipVehicleTime[(int)BonusType.Ninja] +
                       flipCarTime[(int)BonusType.Ninja] +
                       flipTankTime[(int)BonusType.Ninja] +
                       flipBusTime[(int)BonusType.Ninja]);
                case idQuest.Des_Vehile_Dragon_1_Game:
                    return (flipVehicleTime[(int)BonusType.GiantZ] +
                       flipCarTime[(int)BonusType.GiantZ] +
                       flipTankTime[(int)BonusType.GiantZ] +
                       flipBusTime[(int)BonusType.GiantZ]);
                case idQuest.Des_Vehile_Ghost_1_Game:
                    return (flipVehicleTime[(int)BonusType.Dragon] +
                       flipCarTime[(int)BonusType.Dragon] +
                       flipTankTime[(int)BonusType.Dragon] +
                       flipBusTime[(int)BonusType.Dragon]);
                case idQuest.Des_Vehile_King_1_Game:
                    return (flipVehicleTime[(int)BonusType.Quarterback] +
                       flipCarTime[(int)BonusType.Quarterback] +
                       flipTankTime[(int)BonusType.Quarterback] +
                       flipBusTime[(int)BonusType.Quarterback]);
                case idQuest.Des_Vehile_Balloon_1_Game:
                    return (flipVehicleTime[(int)BonusType.Balloons] +
                       flipCarTime[(int)BonusType.Balloons] +
                       flipTankTime[(int)BonusType.Balloons] +
                       flipBusTime[(int)BonusType.Balloons]);
                case idQuest.Des_Vehile_Midas_1_Game:
                    return (flipVehicleTime[(int)BonusType.GoldZ] +
                       flipCarTime[(int)BonusType.GoldZ] +
                       flipTankTime[(int)BonusType.GoldZ] +
                       flipBusTime[(int)BonusType.GoldZ]);
                case idQuest.Des_Vehile_Rider_1_Game:
                    return (flipVehicleTime[(int)BonusType.RiderZ] +
                       flipCarTime[(int)BonusType.RiderZ] +
                       flipTankTime[(int)BonusType.RiderZ] +
                       flipBusTime[(int)BonusType.RiderZ]);
                case idQuest.Eat_Human_Tor_1_Game:
                    return eatHumanTime[(int)BonusType.Tsunami];
                case idQuest.Eat_Human_Ninja_1_Game:
                    return eatHumanTime[(int)BonusType.Ninja];
                case idQuest.Eat_Human_Dragon_1_Game:
                    return eatHumanTime[(int)BonusType.GiantZ];
                case idQuest.Eat_Human_Ghost_1_Game:
                    return eatHumanTime[(int)BonusType.Dragon];
                case idQuest.Eat_Human_King_1_Game:
                    return eatHumanTime[(int)BonusType.Quarterback];
                case idQuest.Eat_Human_Balloon_1_Game:
                    return eatHumanTime[(int)BonusType.Balloons];
                case idQuest.Eat_Human_Midas_1_Game:
                    return eatHumanTime[(int)BonusType.GoldZ];
                case idQuest.Eat_Human_Rider_1_Game:
                    return eatHumanTime[(int)BonusType.RiderZ];
                case idQuest.Col_Coin_Tor_1_Game:
                    return collectCoinTime[(int)BonusType.Tsunami];
                case idQuest.Col_Coin_Ninja_1_Game:
                    return collectCoinTime[(int)BonusType.Ninja];
                case idQuest.Col_Coin_Dragon_1_Game:
                    return collectCoinTime[(int)BonusType.GiantZ];
                case idQuest.Col_Coin_Ghost_1_Game:
                    return collectCoinTime[(int)BonusType.Dragon];
                case idQuest.Col_Coin_Kingr_1_Game:
                    return collectCoinTime[(int)BonusType.Quarterback];
                case idQuest.Col_Coin_Balloon_1_Game:
                    return collectCoinTime[(int)BonusType.Balloons];
                case idQuest.Col_Coin_Midas_1_Game:
                    return collectCoinTime[(int)BonusType.GoldZ];
                case idQuest.Col_Coin_Rider_1_Game:
                    return collectCoinTime[(int)BonusType.RiderZ];
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Replaces the counter lists but clears zombieRunOverTime in place. It saves nothing,
        /// because the session data is never part of the saved object.
        /// </summary>
        public void ResetSession()
        {
            eatHumanTime = new List<int>(new int[(int)BonusType.Count]);
            flipVehicleTime = new List<int>(new int[(int)BonusType.Count]);
            flipCarTime = new List<int>(new int[(int)BonusType.Count]);
            flipBusTime = new List<int>(new int[(int)BonusType.Count]);
            flipTankTime = new List<int>(new int[(int)BonusType.Count]);
            collectBonusTime = 0;
            collectCoinTime = new List<int>(new int[(int)BonusType.Count]);
            destroyBom = new List<int>(new int[(int)BonusType.Count]);

            zombieRunOverTime.Clear();
        }
    }

    /// <summary>
    /// Awake reads this to pick which SaveGameFree serializer to build.
    /// </summary>
    public enum SaveFormat
    {
        XML,
        JSON,
        Binary
    }

    /// <summary>
    /// Resolves the save settings once. Fields left empty get SaveGame's static defaults, and then
    /// the serializer is rebuilt from format. A subclass that overrides this method needs to call
    /// base.Awake for these settings to be filled.
    /// </summary>
    protected virtual void Awake()
    {
        if (string.IsNullOrEmpty(encodePassword))
        {
            encodePassword = BayatGames.SaveGameFree.SaveGame.EncodePassword;
        }
        if (serializer == null)
        {
            serializer = BayatGames.SaveGameFree.SaveGame.Serializer;
        }
        if (encoder == null)
        {
            encoder = BayatGames.SaveGameFree.SaveGame.Encoder;
        }
        if (encoding == null)
        {
            encoding = BayatGames.SaveGameFree.SaveGame.DefaultEncoding;
        }
        // Each defined SaveFormat value assigns a new serializer here. Any serializer set in the
        // Inspector, or taken from the fallback above, is replaced whenever format matches one of
        // these cases.
        switch (format)
        {
            case SaveFormat.Binary:
                serializer = new SaveGameBinarySerializer();
                break;
            case SaveFormat.JSON:
                serializer = new SaveGameJsonSerializer();
                break;
            case SaveFormat.XML:
                serializer = new SaveGameXmlSerializer();
                break;
        }
    }

    private void Start()
    {
        

    }

    /// <summary>
    /// Skips saving when Load never ran, since Save reads trackingData.
    /// </summary>
    private void OnApplicationQuit()
    {
        if(trackingData!=null)
        { 
            Save();
        }
    }

    /// <summary>
    /// Unity passes true when the application is paused. Only that transition saves, and resuming
    /// does not.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && trackingData != null)
        {
            Save();
        }
    }

    /// <summary>
    /// Writes trackingData with the settings resolved in Awake and then logs it. trackingData must
    /// already be set, because PrintData is called on it.
    /// </summary>
    public void Save()
    {
        BayatGames.SaveGameFree.SaveGame.Save<TrackingData>(identifier, trackingData, encode, encodePassword, serializer, encoder, encoding, savePath);
        trackingData.PrintData();
    }


    /// <summary>
    /// Must run before TriggerAction or Save: it is the only shown code that assigns trackingData
    /// and turns on mission counting.
    /// </summary>
    public void Load()
    {
        // new TrackingData() is passed as SaveGame.Load's default value, so a first run starts
        // from zeroed counters and a fresh daily object.
        trackingData = BayatGames.SaveGameFree.SaveGame.Load<TrackingData>(identifier, new TrackingData(), encode, encodePassword, serializer, encoder, encoding, savePath);
        // trackingData is assigned first because a new-day reset saves through the singleton, and
        // that Save writes trackingData.
        trackingData.dialyMissionData.CheckNewDayAndReset();
        trackingData.PrintData();
        // Each Load starts a new, empty session regardless of any earlier one.
        sessionData = new SESSION_DATA();

        // increase
        Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.playerData.numberOfPlayTime++;

        // A fresh TrackingData has numberOfPlayTime 0, so the first Load raises it to 1. Both this
        // check and the first-time branch below then pass. On the second launch the count becomes
        // 2, and only this check passes.
        if (Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.playerData.numberOfPlayTime >= 1)
        {
            Singleton_Template<PushNotificationManager>.Instance.initNotification();
        }

        // check if this is first time.
        if (Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.playerData.numberOfPlayTime == 1)
        {
            // The string from GenerateUserId needs at least ten characters, or Substring throws
            // ArgumentOutOfRangeException.
            string userID = UtilityHandler.GenerateUserId().ToString();
            userID = userID.Substring(0, 10);
            Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.playerData.userID = userID;
            Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.playerData.userRank = 0;
            Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.playerData.maxScore = 0;
            // The display name is the ten-character ID with "Player" in front.
            Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.playerData.userName = "Player" + userID;
            // Saves at once, so the new ID and the incremented play count are on disk even if the
            // application stops before quit or pause.
            Singleton_Template<LocalStatisticsTracker>.Instance.Save();
        }

        // start tracking

        Singleton_Template<LocalStatisticsTracker>.Instance.RequestCollectDataForMission(true);
    }

    /// <summary>
    /// Turns the daily and session counting in TriggerAction on or off. It does not affect the
    /// lifetime totals or the QuestMgr signals.
    /// </summary>
    public void RequestCollectDataForMission(bool isTurnOn)
    {
        isCollectingDialyMissionData = isTurnOn;
    }

    /// <summary>
    /// Runs in three stages. With the gate open, the daily and session counters are raised. Then a
    /// QuestMgr signal is sent; market_buy is sent for actions 102, 103, 104, 107 and 108. Finally,
    /// the lifetime switch runs. paramValue must match what the action's case casts it to.
    /// </summary>
    public void TriggerAction(COLLECT_ACTION action, object paramValue = null, BonusType actor = BonusType.None)
    {
        if (isCollectingDialyMissionData)
        {
            // Both receive the same action and actor, so the daily and session per-actor counts
            // rise together while counting is on.
            trackingData.dialyMissionData.TriggerActionByActor(action, actor);
            sessionData.TriggerActionByActor(action, actor);
        }

        // The same actions advance QuestMgr's quests (the mission hats' groups); a flip passes the
        // VehicleType and the scene is the theme shown.
        if (action == COLLECT_ACTION.INGAME_EAT_HUMAN)
            QuestMgr.Instance.SignalAction("eat_civilian", null, null, Gameplay.Instance.CurrentThemeGroundTileIndex);
        else if (action >= COLLECT_ACTION.INGAME_FLIP_VEHICLE && action <= COLLECT_ACTION.INGAME_FLIP_TANK)
            QuestMgr.Instance.SignalAction("flip_vehicle", action - COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, Gameplay.Instance.CurrentThemeGroundTileIndex);
        else if (action == COLLECT_ACTION.INGAME_COLLECT_COIN)
            QuestMgr.Instance.SignalAction("collect_coin");
        else if (action > COLLECT_ACTION.SHOP_BUY_HAT && action < COLLECT_ACTION.LIMIT_SHOP_ACTION && action != COLLECT_ACTION.SHOP_EQUIP_HAT && action != COLLECT_ACTION.SHOP_UNEQUIP_HAT)
            QuestMgr.Instance.SignalAction("market_buy");

        // Runs whether or not mission counting is on, and dereferences trackingData without a null
        // check. Calls made before Load throw NullReferenceException here.
        switch (action)
        {

            case COLLECT_ACTION.INGAME_COLLECT_BONUS:
                trackingData.ingameData.numberOfBonusCollect += 1;
                // (int)actor must lie from 0 to BonusType.Count - 1, or the list indexer throws.
                trackingData.ingameData.numberApperBonusTime[(int)actor] += 1;
                break;
            case COLLECT_ACTION.INGAME_COLLECT_COIN:
                trackingData.ingameData.numberOfCoinsCollect += 1;
                break;
            case COLLECT_ACTION.INGAME_DESTROY_BOMB:
                break;
            case COLLECT_ACTION.INGAME_EAT_HUMAN:
                trackingData.ingameData.numberOfHumanCollect += 1;
                break;
            case COLLECT_ACTION.INGAME_FLIP_BUS:
                // All four flip actions raise the same lifetime counter. Vehicle type is kept only
                // in the daily and session lists.
                trackingData.ingameData.numberOfVehicleDestroy += 1;
                break;
            case COLLECT_ACTION.INGAME_FLIP_CAR:
                trackingData.ingameData.numberOfVehicleDestroy += 1;
                break;
            case COLLECT_ACTION.INGAME_FLIP_TANK:
                trackingData.ingameData.numberOfVehicleDestroy += 1;
                break;
            case COLLECT_ACTION.INGAME_FLIP_VEHICLE:
                trackingData.ingameData.numberOfVehicleDestroy += 1;
                break;
            case COLLECT_ACTION.INGAME_REBORN:
                trackingData.ingameData.numberOfReviveTime += 1;
                break;
            case COLLECT_ACTION.SHOP_BUY_HAT:
                break;
            case COLLECT_ACTION.SHOP_BUY_HAT_USING_ADS:
                trackingData.shopData.numberOfBoughtHat += 1;
                break;
            case COLLECT_ACTION.SHOP_BUY_HAT_USING_COIN:
                trackingData.shopData.numberOfBoughtHat += 1;
                // The amount is unboxed from paramValue. A null value throws
                // NullReferenceException, and a boxed value of any type other than int throws
                // InvalidCastException.
                trackingData.shopData.amountConsumeGold += (int)paramValue;
                break;
            case COLLECT_ACTION.SHOP_BUY_HAT_USING_TOKEN:
                trackingData.shopData.numberOfBoughtHat += 1;
                trackingData.shopData.amountConsumeToken += (int)paramValue;
                break;
            case COLLECT_ACTION.SHOP_BUY_THEME:
                trackingData.shopData.numberOfBoughtTheme += 1;
                // Theme purchases add their price to the token total, using the same int unboxing
                // from paramValue as the hat cases.
                trackingData.shopData.amountConsumeToken += (int)paramValue;
                break;
            case COLLECT_ACTION.SHOP_EQUIP_HAT:
                trackingData.shopData.numberOfEquippedHat += 1;
                break;
            case COLLECT_ACTION.SHOP_UNEQUIP_HAT:
                // Subtracts without a floor, which gives the net count described on the field.
                trackingData.shopData.numberOfEquippedHat -= 1;
                break;
            case COLLECT_ACTION.SHOP_UPGRADE_MONSTER:
                trackingData.shopData.numberOfBoughtUpgarade += 1;
                break;
            case COLLECT_ACTION.AD_WATCH_INTERSIAL:
                trackingData.adsData.watchIntersialAdsTime += 1;
                break;
            case COLLECT_ACTION.AD_WATCH_REWARD:
                trackingData.adsData.watchRewardAdsTime += 1;
                break;
            case COLLECT_ACTION.AD_FINISH_REWARD:
                trackingData.adsData.finishRewardAdsTime += 1;
                break;
            case COLLECT_ACTION.IAP_BUY_SMALL_PACK:
                trackingData.iapData.buySmallCoinTime += 1;
                break;
            case COLLECT_ACTION.IAP_BUY_LARGE_PACK:
                trackingData.iapData.buyLargeCoinTime += 1;
                break;
            case COLLECT_ACTION.IAP_BUY_NOAD_PACK:
                // Once set, this stays true, because no action in this switch clears it.
                trackingData.iapData.hasBoughtNoAds = true;
                break;
            case COLLECT_ACTION.LUCKY_RECIEVE_REWARD:
                break;

            case COLLECT_ACTION.LUCKY_SPIN_WHEEL:
                trackingData.luckySpinData.numberOfSpinTime += 1;
                break;
            case COLLECT_ACTION.PLAYER_PLAY_GAME:
                {
                    // paramValue must be a boxed DateTime, or the unboxing throws.
                    trackingData.playerData.lastPlayTime = (DateTime)paramValue;
                    break;
                }
            case COLLECT_ACTION.RUN_6S:
                {
                    // The new zombie is added before pruning, so it is checked in the same pass as
                    // older entries.
                    sessionData.zombieRunOverTime.Add((ZombieObject)paramValue);
                    int count = sessionData.zombieRunOverTime.Count;
                    int remaining = count;

                    // Pruning runs only once more than four entries are queued. It walks every
                    // entry once, with remaining counting down from the count at entry. The index i
                    // advances only when an entry is kept, because Remove shifts the later entries
                    // down into slot i. Example: with 5 entries where entries 1 and 3 are
                    // inactive, the loop makes 5 passes and leaves 3 entries.
                    if (count > 4)
                    {
                        for (int i = 0; remaining > 0;)
                        {
                            var zombie = sessionData.zombieRunOverTime[i];

                            // An entry is kept only when its GameObject is active and its
                            // HasTriggerRun is true. Failing either condition removes it.
                            if (!sessionData.zombieRunOverTime[i].gameObject.activeSelf||!sessionData.zombieRunOverTime[i].HasTriggerRun)
                            {
                                sessionData.zombieRunOverTime.Remove(zombie);
                            }
                            else
                            {
                                i++;
                            }
                            remaining--;

                        }

                        // After pruning, four or more surviving entries empty the list. If all 5
                        // entries survive, it becomes empty. If entries 1 and 3 were dropped, the
                        // 3 left stay queued.
                        if (sessionData.zombieRunOverTime.Count >= 4)
                        {
                            sessionData.zombieRunOverTime.Clear();
                        }
                    }
                    break;
                }
        }

    }
}
