using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's static configuration: zones, upgrade and consumable names and pet birds from
/// Resources/data_config.json, quest templates from Resources/config_quests.csv, and level files.
/// Loaded once, on first use.
/// </summary>
public class DataConfigMrg
{
    private static DataConfigMrg s_instance;

    public static DataConfigMrg Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new DataConfigMrg();
                s_instance.Load();
            }
            return s_instance;
        }
    }

    // Indexed by theme: zoneParams[i] is the zone of theme i.
    public List<ZoneParam> zoneParams = new List<ZoneParam>();
    // Indexed by upgrade slot, four per BonusType, as boughtSkillUpgrades.
    public List<MarketUpgradeInfo> marketUpgradeInfos = new List<MarketUpgradeInfo>();
    // Indexed by bird id.
    public List<BirdInfo> birdInfos = new List<BirdInfo>();
    // Indexed by consumable slot, as consumeObjects.
    public List<MarketObjectInfo> marketConsumeObjects = new List<MarketObjectInfo>();
    [JsonIgnore]
    public List<QuestInfo> questInfos = new List<QuestInfo>();

    private void Load()
    {
        TextAsset asset = Resources.Load<TextAsset>("data_config");
        if (asset != null)
            JsonConvert.PopulateObject(asset.text, this);
        else
            LoggerUtils.LogError("data_config not found");

        CSVSheet sheet = new CSVSheet();
        sheet.LoadResource("config_quests");
        for (int i = 1; i < sheet.NumberRow; i++)
        {
            string id = sheet.GetValue(i, "Id");
            int questId;
            if (!id.StartsWith("QUEST_") || !int.TryParse(id.Substring("QUEST_".Length), out questId)
                || sheet.GetValueInt(i, "Status", 0) == 0)
                continue;
            string typeValue = sheet.GetValue(i, "TypeValue");
            questInfos.Add(new QuestInfo
            {
                Id = questId,
                Group = sheet.GetValueInt(i, "Group", 0),
                Nb01Min = sheet.GetValueInt(i, "Nb01Min", 1),
                Nb01Max = sheet.GetValueInt(i, "Nb01Max", 1),
                Nb02Min = sheet.GetValueInt(i, "Nb02Min", 0),
                Nb02Max = sheet.GetValueInt(i, "Nb02Max", 0),
                RanBg = sheet.GetValueInt(i, "RanBg", 0) == 1,
                FormatText = sheet.GetValue(i, "FormatText"),
                // The same mapping as MissionConfig: ONE 0, COMPARE 2, anything else 1.
                QuestTypeValue = typeValue == "ONE" ? 0 : typeValue == "COMPARE" ? 2 : 1
            });
        }
    }

    /// <summary>
    /// Reads the level file at this Resources path (JSON of LevelConfig: "HeightMap" digits and
    /// "PlacementObjects"); null when there is none or it does not parse, and Gameplay then
    /// generates the zone.
    /// </summary>
    public LevelConfig LoadRawLevelConfig(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
            return null;
        try
        {
            return JsonUtility.FromJson<LevelConfig>(asset.text);
        }
        catch (Exception e)
        {
            LoggerUtils.LogError("Bad level file " + path + ": " + e.Message);
            return null;
        }
    }

    public QuestInfo FindQuestById(int id)
    {
        return questInfos.Find(q => q.Id == id);
    }

    public MarketObjectInfo GetMarketConsumeObject(int slot)
    {
        return slot >= 0 && slot < marketConsumeObjects.Count ? marketConsumeObjects[slot] : null;
    }
}

/// <summary>
/// A zone (one per theme): its display name and the id that names its level files.
/// </summary>
public class ZoneParam
{
    public string Id;
    public string Name;

    public string GetIdName()
    {
        return Id;
    }
}

public class MarketUpgradeInfo
{
    public string Name;
}

public class MarketObjectInfo
{
    public string Name;
}

/// <summary>
/// A pet bird; Level is what it gives when equipped (see UserData.FilterEquipedBirdLevel).
/// </summary>
public class BirdInfo
{
    public string Name;
    public int Level;
}
