using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's saved profile: CommonData (currencies, upgrades, hats, themes, settings, daily
/// state) and IngameData (active quests), each a JSON file in Application.persistentDataPath.
/// Loaded on first use; a missing or damaged file starts a new profile.
/// </summary>
public class LocalPlayerProfile
{
    // Array sizes a new profile starts with (older saves are grown to them on load).
    public const int UPGRADE_SLOTS = 45;    // 4 per BonusType for None..RiderZ (44), plus slot 44 that Gameplay reads
    public const int HAT_COUNT = 12;        // items of the SIS group HATSHOP
    public const int THEME_COUNT = 6;       // items of the SIS group THEMESHOP, Gameplay.TOTAL_THEMES
    public const int CONSUME_COUNT = 5;     // starter buffs: UIBuff and the chest prize table
    public const int MISSION_SLOTS = 3;     // daily-mission slots
    public const int ACTIVE_QUESTS = 3;     // QuestMgr's quest slots

    private const string COMMON_FILE = "profile_common.json";
    private const string INGAME_FILE = "profile_ingame.json";

    private static LocalPlayerProfile s_instance;

    public static LocalPlayerProfile Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new LocalPlayerProfile();
                s_instance.Load();
            }
            return s_instance;
        }
    }

    public UserData gameData;
    public GameReultData gameResultData = new GameReultData();

    private CommonData m_commonData;
    private IngameData m_ingameData;

    private void Load()
    {
        m_commonData = Read<CommonData>(COMMON_FILE) ?? new CommonData();
        m_ingameData = Read<IngameData>(INGAME_FILE) ?? new IngameData();
        bool isNew = m_commonData.ownedThemes == null;

        CommonData c = m_commonData;
        c.boughtSkillUpgrades = Fit(c.boughtSkillUpgrades, UPGRADE_SLOTS, false);
        c.ownedHats = Fit(c.ownedHats, HAT_COUNT, false);
        c.equippedHats = Fit(c.equippedHats, HAT_COUNT, false);
        c.watchAdsTimeOfHat = Fit(c.watchAdsTimeOfHat, HAT_COUNT, 0);
        c.ownedThemes = Fit(c.ownedThemes, THEME_COUNT, false);
        c.consumeObjects = Fit(c.consumeObjects, CONSUME_COUNT, 0);
        c.currentMission = Fit(c.currentMission, MISSION_SLOTS, -1);
        c.currentProcess = Fit(c.currentProcess, MISSION_SLOTS, -1);
        c.maxProcess = Fit(c.maxProcess, MISSION_SLOTS, -1);
        c.claimMission = Fit(c.claimMission, MISSION_SLOTS, false);
        m_ingameData.activeQuests = Fit(m_ingameData.activeQuests, ACTIVE_QUESTS, null);
        // The first theme is free and selected from the start.
        if (isNew)
            c.ownedThemes[0] = true;

        gameData = new UserData(m_commonData, m_ingameData);
    }

    /// <summary>
    /// Every save is written to disk at once, so the flag the callers pass changes nothing.
    /// </summary>
    public void SaveCommonData(bool b = false)
    {
        Write(COMMON_FILE, m_commonData);
    }

    public void SaveIngameData(bool b)
    {
        Write(INGAME_FILE, m_ingameData);
    }

    private static T Read<T>(string file) where T : class
    {
        string path = Path.Combine(Application.persistentDataPath, file);
        if (!File.Exists(path))
            return null;
        try
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
        }
        catch (Exception e)
        {
            LoggerUtils.LogError("Damaged save " + file + ", starting a new one: " + e.Message);
            return null;
        }
    }

    private static void Write(string file, object data)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        string path = Path.Combine(Application.persistentDataPath, file);
        // Written beside and then moved over, so a failed write leaves the old save intact.
        File.WriteAllText(path + ".tmp", JsonConvert.SerializeObject(data, Formatting.Indented));
        File.Move(path + ".tmp", path, true);
    }

    // Keeps the saved values and grows (or trims) the array to size, new cells set to fill.
    private static T[] Fit<T>(T[] array, int size, T fill)
    {
        T[] result = new T[size];
        for (int i = 0; i < size; i++)
            result[i] = array != null && i < array.Length ? array[i] : fill;
        return result;
    }
}
