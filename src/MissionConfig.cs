/*
 * Loads two CSV resources into lists of mission definitions. InitMissionConfig reads
 * "config_quests" into Mission objects, keeping only rows whose Id has the "MISSION_" prefix and
 * whose Status is not 0. InitMissionInfoConfig reads "missionTarget" into MissionInfo objects,
 * keeping enabled rows and also listing rows flagged Newbie in a second list. Text columns are
 * turned into enums or ints through fixed tables, and unknown text falls back to a default. The
 * query methods read m_missionConfigs directly, so InitMissionInfoConfig must run before them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One row of the quest sheet. progress and maxProgress are not read from the sheet; MissionLst
/// resets them.
/// </summary>
[Serializable]
public class Mission
{
	public int Id;

	public int Nb01Min;

	public int Nb01Max;

	public int QuestTypeValue;

	public int progress;

	public int maxProgress;

	public string FormatText;

	public int slot;

	public int reward;

	public int typeMission;

	public int bonus;

	public int typeReward;
}

/// <summary>
/// Each Init method clears its lists before reading, so calling it again reloads the sheet rather
/// than adding duplicates.
/// </summary>
public class MissionConfig : Singleton<MissionConfig>
{
	public List<Mission> missions = new List<Mission>();

	public List<MissionInfo> m_missionConfigs = new List<MissionInfo>();

	public List<MissionInfo> m_missionForNewbie = new List<MissionInfo>();

	public void InitMissionConfig(Action callback)
	{
		missions.Clear();

		CSVSheet sheet = new CSVSheet();
		sheet.LoadResource("config_quests");

		// Starts at row 1, so row 0 is never read as a mission.
		for (int i = 1; i < sheet.NumberRow; i++)
		{
			string idText = sheet.GetValue(i, "Id");

			if (!idText.StartsWith("MISSION_"))
			{
				continue;
			}

			int missionId = -1;
			// If TryParse fails it sets missionId to 0 rather than leaving it at -1, so an unparsable
			// suffix gives Id 0 and the -1 check below does not catch it.
			int.TryParse(idText.Substring("MISSION_".Length), out missionId);

			if (missionId == -1)
			{
				continue;
			}

			// A row whose Status reads 0 is left out of missions.
			int status = sheet.GetValueInt(i, "Status", 0);

			if (status == 0)
			{
				continue;
			}

			Mission mission = new Mission();
			mission.Id = missionId;
			mission.Nb01Min = sheet.GetValueInt(i, "Nb01Min", 1);
			mission.Nb01Max = sheet.GetValueInt(i, "Nb01Max", 1);
			string typeValue = sheet.GetValue(i, "TypeValue");

			// Any TypeValue other than "ONE" or "COMPARE", including an empty one, becomes ADD.
			if (typeValue == "ONE")
			{
				mission.QuestTypeValue = (int)QuestTypeValue.ONE;
			}
			else if (typeValue == "COMPARE")
			{
				mission.QuestTypeValue = (int)QuestTypeValue.COMPARE;
			}
			else
			{
				mission.QuestTypeValue = (int)QuestTypeValue.ADD;
			}

			mission.FormatText = sheet.GetValue(i, "FormatText");
			mission.slot = sheet.GetValueInt(i, "SlotQuest", 0);
			mission.reward = sheet.GetValueInt(i, "Reward", 0);
			// The checks are independent ifs on one value, so at most one matches. Unknown text
			// leaves typeMission at 0, the same as "NONE".
			string typeQuest = sheet.GetValue(i, "TypeQuest");

			if (typeQuest == "NONE")
			{
				mission.typeMission = 0;
			}

			if (typeQuest == "MULTI")
			{
				mission.typeMission = 1;
			}

			if (typeQuest == "LIMIT")
			{
				mission.typeMission = 2;
			}

			if (typeQuest == "ONE")
			{
				mission.typeMission = 3;
			}

			mission.bonus = sheet.GetValueInt(i, "Bonus", 0);
			mission.typeReward = sheet.GetValueInt(i, "TypeReward", 0);
			missions.Add(mission);
		}

		// Runs on the calling thread once every row is read, since loading here is synchronous.
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Loads the target sheet on first access. If the sheet has no enabled rows, the list stays
	/// empty and each access reloads it.
	/// </summary>
	public List<MissionInfo> MissionTargetConfigs
	{
		get
		{
			if (m_missionConfigs.Count <= 0)
			{
				InitMissionInfoConfig(null);
			}

			return m_missionConfigs;
		}
	}

	/// <summary>
	/// Counts distinct type values. For types {1, 1, 2, 3} it returns 3, and it returns 0 before
	/// the sheet is loaded.
	/// </summary>
	public int AllTypeMission()
	{
		var source = from e in m_missionConfigs
										   group e by e.type into g
										   select new { g.Key, Count = g.Count() };

		return source.Count();
	}

	/// <summary>
	/// Returns a new list of entries matching both type and difficulty. The entries are the same
	/// objects held in m_missionConfigs.
	/// </summary>
	public List<MissionInfo> MissionsInfoOfType(int type, DifficultMisison difficult)
	{
		List<MissionInfo> typeMissions = new List<MissionInfo>();
		typeMissions.Clear();

		if (m_missionConfigs.Count > 0)
		{
			for (int i = 0; i < m_missionConfigs.Count; i++)
			{
				if (m_missionConfigs[i].type == type && m_missionConfigs[i].difficult == difficult)
				{
					typeMissions.Add(m_missionConfigs[i]);
				}
			}
		}

		return typeMissions;
	}

	public void InitMissionInfoConfig(Action callback = null)
	{
		m_missionConfigs.Clear();
		m_missionForNewbie.Clear();

		CSVSheet sheet = new CSVSheet();
		sheet.LoadResource("missionTarget");

		for (int i = 1; i < sheet.NumberRow; i++)
		{
			int enable = sheet.GetValueInt(i, "Enable", 0);

			// Only an Enable value of exactly 1 keeps the row.
			if (enable != 1)
			{
				continue;
			}

			MissionInfo missionInfo = new MissionInfo();
			missionInfo.id = sheet.GetValueInt(i, "Id", 0);
			missionInfo.type = sheet.GetValueInt(i, "Type", 0);
			missionInfo.typeName = sheet.GetValue(i, "TypeName");
			missionInfo.description = sheet.GetValue(i, "Description");
			missionInfo.target1 = sheet.GetValueInt(i, "1*", 0);
			missionInfo.target2 = sheet.GetValueInt(i, "2*", 0);
			missionInfo.target3 = sheet.GetValueInt(i, "3*", 0);
			missionInfo.shorcutDetail = sheet.GetValue(i, "Shortcut");
			missionInfo.doing = 0;
			missionInfo.isFinish = false;
			// Progress starts at the first star target with nothing done. reward stays 0 while
			// reward1 to reward3 hold the per-star rewards.
			missionInfo.currentTarget = 1;
			missionInfo.detailDescript = missionInfo.description;
			missionInfo.detailProgress = missionInfo.description;
			missionInfo.nameIcon = sheet.GetValue(i, "Icon");
			string difficultText = sheet.GetValue(i, "Difficult");

			switch (difficultText)
			{
				case "Easy":
					missionInfo.difficult = DifficultMisison.Easy;
					break;

				case "Normal":
					missionInfo.difficult = DifficultMisison.Normal;
					break;

				case "Hard":
					missionInfo.difficult = DifficultMisison.Hard;
					break;

				default:
					missionInfo.difficult = DifficultMisison.Easy;
					break;
			}

			string bonusName = sheet.GetValue(i, "Bonus");

			// The sheet's bonus names map to BonusType through this table, not by matching names;
			// for example "GHOST" gives Dragon. Unknown names give None.
			switch (bonusName)
			{
				case "DRAGON":
					missionInfo.bonusType = BonusType.GiantZ;
					break;

				case "TORNADO":
					missionInfo.bonusType = BonusType.Tsunami;
					break;

				case "NINJA":
					missionInfo.bonusType = BonusType.Ninja;
					break;

				case "GHOST":
					missionInfo.bonusType = BonusType.Dragon;
					break;

				case "BALLOON":
					missionInfo.bonusType = BonusType.Balloons;
					break;

				case "MIDAS":
					missionInfo.bonusType = BonusType.GoldZ;
					break;

				case "RIDER":
					missionInfo.bonusType = BonusType.RiderZ;
					break;

				default:
					missionInfo.bonusType = BonusType.None;
					break;
			}

			missionInfo.reward = 0;
			missionInfo.reward1 = sheet.GetValueInt(i, "Reward", 0);
			missionInfo.reward2 = sheet.GetValueInt(i, "Reward2", 0);
			missionInfo.reward3 = sheet.GetValueInt(i, "Reward3", 0);
			string rewardType = sheet.GetValue(i, "TypeReward");

			switch (rewardType)
			{
				case "GOLD":
					missionInfo.typeReward = TypeFortuneReward.Gold;
					break;

				case "GEM":
					missionInfo.typeReward = TypeFortuneReward.Gem;
					break;

				default:
					missionInfo.typeReward = TypeFortuneReward.Gold;
					break;
			}

			int newbie = sheet.GetValueInt(i, "Newbie", 0);

			// A newbie row is added to both lists as the same object, so a change made through one
			// list shows in the other.
			if (newbie == 1)
			{
				m_missionForNewbie.Add(missionInfo);
			}

			m_missionConfigs.Add(missionInfo);
		}

		if (callback != null)
		{
			callback();
		}
	}
}
