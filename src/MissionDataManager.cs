/*
 * Holds the player's mission state and saves it as JSON in PlayerPrefs. MissionData wraps a
 * MissionLst, which starts as the configured missions with their progress reset and is saved under
 * "KEY_MS". Separately, one current MissionInfo target is saved under "KEY_MS_Target". A new
 * target's type is drawn from the next third of the type range after the previous one, preferring
 * missions whose bonus skill is bought. MissionConfig must be loaded first, because both the list
 * constructor and the target picker read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One mission target from the "missionTarget" sheet, plus the player's progress in doing,
/// currentTarget and isFinish. Saved whole under "KEY_MS_Target".
/// </summary>
[Serializable]
public class MissionInfo
{
	public int id;

	public int type;

	public string typeName;

	public string description;

	public string detailProgress;

	public string detailDescript;

	public int target1;

	public int target2;

	public int target3;

	public DifficultMisison difficult;

	public int doing;

	public int currentTarget;

	public int reward;

	public int reward1;

	public int reward2;

	public int reward3;

	public bool isFinish;

	public bool isEnable;

	public string shorcutDetail;

	public string nameIcon;

	public BonusType bonusType;

	public TypeFortuneReward typeReward;
}

[Serializable]
public class MissionLst
{
	public List<Mission> mis;

	/// <summary>
	/// Mission is a class, so the items added here are the objects in MissionConfig.missions, not
	/// copies. Resetting progress to -1 and maxProgress to 0 changes the config entries too.
	/// </summary>
	public MissionLst()
	{
		mis = new List<Mission>();

		for (int i = 0; i < Singleton<MissionConfig>.Instance.missions.Count; i++)
		{
			Mission item = Singleton<MissionConfig>.Instance.missions[i];
			item.progress = -1;
			item.maxProgress = 0;
			mis.Add(item);
		}
	}
}

[Serializable]
public class MissionData
{
	public MissionLst missionLst;

	public MissionData()
	{
		missionLst = new MissionLst();
	}
}

public class MissionDataManager : Singleton<MissionDataManager>
{
	private MissionData missionData;

	public const string KEY_MS = "KEY_MS";

	private int allTypeCount;

	public MissionInfo currentMissionInfo;

	private MissionConfig missionConfig;

	public const string KEY_MS_Target = "KEY_MS_Target";

	private int prevType = -1;

	public MissionData D_MissionData
	{
		get
		{
			return missionData;
		}
	}

	public List<Mission> missions
	{
		get
		{
			return missionData.missionLst.mis;
		}
	}

	/// <summary>
	/// Runs the load as a coroutine, so the callback fires after a yield rather than before
	/// InitData returns.
	/// </summary>
	public void InitData(Action callback)
	{
		StartCoroutine(waitInit(callback));
	}

	private IEnumerator waitInit(Action callback)
	{
		yield return new WaitForSeconds(0f);

		// Restores saved data if any exists; otherwise builds a fresh list from MissionConfig.
		if (PlayerPrefs.HasKey("KEY_MS"))
		{
			string json = PlayerPrefs.GetString("KEY_MS");
			missionData = JsonUtility.FromJson<MissionData>(json);
		}
		else
		{
			missionData = new MissionData();
		}

		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Copies only progress and maxProgress onto the stored entry with the same Id. That Id must
	/// already be in the list, since FindMission returns null otherwise.
	/// </summary>
	public void SetMission(Mission mission)
	{
		Mission storedMission = FindMission(mission.Id);
		storedMission.progress = mission.progress;
		storedMission.maxProgress = mission.maxProgress;
	}

	public Mission FindMission(int id)
	{
		foreach (Mission item in missionData.missionLst.mis)
		{
			if (item.Id == id)
			{
				return item;
			}
		}

		return null;
	}

	public void SaveMissionData()
	{
		string value = JsonUtility.ToJson(missionData);
		PlayerPrefs.SetString("KEY_MS", value);
	}

	/// <summary>
	/// Needs a loaded MissionConfig on the same GameObject, because allTypeCount feeds the type
	/// bands in CreateMissionTarget. A saved target that was finished is replaced by a new Easy
	/// one. With no save at all, a newbie mission is chosen and saved at once.
	/// </summary>
	public void InitMissionInfoData(Action callback)
	{
		missionConfig = GetComponent<MissionConfig>();
		allTypeCount = missionConfig.AllTypeMission();

		if (PlayerPrefs.HasKey("KEY_MS_Target"))
		{
			string json = PlayerPrefs.GetString("KEY_MS_Target");
			currentMissionInfo = JsonUtility.FromJson<MissionInfo>(json);

			if (currentMissionInfo.isFinish)
			{
				currentMissionInfo = CreateMissionTarget(DifficultMisison.Easy);
				currentMissionInfo.isFinish = false;
			}

			prevType = currentMissionInfo.type;
		}
		else
		{
			currentMissionInfo = CreateMissionForNewbie();
			prevType = currentMissionInfo.type;
			SaveMissionInfoData();
		}

		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Returns the shared config object itself, so setting its detail text also changes the config
	/// entry.
	/// </summary>
	public MissionInfo CreateMissionForNewbie()
	{
		List<MissionInfo> newbieMissions = missionConfig.m_missionForNewbie;
		int index = RandomClass.GetARandomNumber(0, newbieMissions.Count);
		MissionInfo missionInfo = newbieMissions[index];
		missionInfo.detailProgress = missionInfo.description;
		missionInfo.detailDescript = missionInfo.description;
		return missionInfo;
	}

	/// <summary>
	/// Splits types 1 to allTypeCount into three bands and takes the band after prevType's. With 9
	/// types, the bands end at 3 and 6. prevType 2 gives Random.Range(4, 7), so 4 to 6; prevType 8
	/// wraps to 1 to 3. A prevType above allTypeCount leaves missionType at 0.
	/// </summary>
	public MissionInfo CreateMissionTarget(DifficultMisison difficult)
	{
		int firstBandEnd = allTypeCount / 3;
		int secondBandEnd = firstBandEnd * 2;
		int lastBandEnd = allTypeCount;
		int missionType = 0;

		if (prevType == -1)
		{
			missionType = UnityEngine.Random.Range(1, allTypeCount + 1);
		}
		else if (prevType <= firstBandEnd)
		{
			missionType = UnityEngine.Random.Range(firstBandEnd + 1, secondBandEnd + 1);
		}
		else if (prevType > firstBandEnd && prevType <= secondBandEnd)
		{
			missionType = UnityEngine.Random.Range(secondBandEnd + 1, lastBandEnd + 1);
		}
		else if (prevType > secondBandEnd && prevType <= lastBandEnd)
		{
			missionType = UnityEngine.Random.Range(1, firstBandEnd + 1);
		}

		List<MissionInfo> typeMissions = missionConfig.MissionsInfoOfType(missionType, difficult);
		List<MissionInfo> boughtBonusMissions = new List<MissionInfo>();
		boughtBonusMissions.Clear();

		if (typeMissions.Count > 0)
		{
			for (int i = 0; i < typeMissions.Count; i++)
			{
				// Looks up the bonus as bought at index bonusType × 4 in the player's skill
				// upgrades. A mission with no bonus (None) is never put in the preferred list.
				bool bonusBought = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[(int)typeMissions[i].bonusType * 4];

				if (typeMissions[i].bonusType != 0 && bonusBought)
				{
					boughtBonusMissions.Add(typeMissions[i]);
				}
			}

			int index = 0;

			if (boughtBonusMissions.Count > 0)
			{
				index = UnityEngine.Random.Range(0, boughtBonusMissions.Count);
			}
			else
			{
				index = UnityEngine.Random.Range(0, typeMissions.Count);
			}

			// Picks from the missions with a bought bonus when there are any, otherwise from all
			// missions of the type. It then makes the pick current and records its type for the
			// next band.
			MissionInfo missionInfo = boughtBonusMissions.Count > 0 ? boughtBonusMissions[index] : typeMissions[index];
			missionInfo.detailProgress = missionInfo.description;
			missionInfo.detailDescript = missionInfo.description;
			currentMissionInfo = missionInfo;
			prevType = currentMissionInfo.type;
			return missionInfo;
		}

		// With no mission of that type and difficulty, returns null and leaves currentMissionInfo
		// and prevType unchanged.
		return null;
	}

	public void ReBootMission()
	{
		currentMissionInfo.doing = 0;
		currentMissionInfo.currentTarget = 1;
		currentMissionInfo.isFinish = false;
	}

	public void DoMission(int value)
	{
		// Overwrites the progress count; it does not add to it.
		currentMissionInfo.doing = value;
	}

	public void SaveMissionInfoData()
	{
		string value = JsonUtility.ToJson(currentMissionInfo);
		PlayerPrefs.SetString("KEY_MS_Target", value);
	}

	/// <summary>
	/// On quit, a finished target is swapped for a new Easy one. Progress is then reset and saved,
	/// so the saved target always starts from zero.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (currentMissionInfo.isFinish)
		{
			currentMissionInfo = CreateMissionTarget(DifficultMisison.Easy);
		}

		currentMissionInfo.doing = 0;
		currentMissionInfo.currentTarget = 1;
		currentMissionInfo.isFinish = false;
		SaveMissionInfoData();
	}
}
