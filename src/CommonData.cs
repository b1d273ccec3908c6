/*
 * Holds shared game values: currencies, owned and equipped items, theme choice, audio switches,
 * daily counters and mission progress. The constructor runs Reset, which assigns defaults to
 * scalar fields only and sets version to 2.
 */
using UnityEngine;
public class CommonData : BaseData
{
	public int potion;
	public int nextPotionPercent;
	public int lotterUnlockedBackground;
	public int gold;
	public int gem;
	public int brain;
	public int lastHighestBrain;
	public int[] consumeObjects;
	public bool[] boughtSkillUpgrades;
	public bool[] ownedHats;
	public bool[] equippedHats;
	public int[] ownedEggs;
	public int equipedBird0;
	public int equipedBird1;
	public int indexCurrentThemeSelect;
	public int indexPreThemeSelect;
	public int currentBoost;
	public int timeBoost;
	public bool bgmStatus;
	public bool soundStatus;
	public bool[] ownedThemes;
	public bool[] selectThemes;
	public bool hasDoneTutorial;
	public float goldBonusTimeLeft;
	public int curDay;
	public int curDayMission;
	public int indexDailyGift;
	public bool isRate;
	public int resetTimesMissionInfo;

	//--Mission Info
	public int[] currentMission;
	public int[] currentProcess;
	public int[] maxProcess;
	public bool[] claimMission;
	public bool claimBigReward;

	public int[] watchAdsTimeOfHat;
	public GoldBonusStatus currentGoldBonusStatus;
	public CommonData() : base()
	{
		Reset();
	}

	/// <summary>
	/// Reset assigns no array, so on a new instance every array field stays null; brain,
	/// indexPreThemeSelect, goldBonusTimeLeft and currentGoldBonusStatus also keep their prior
	/// values, as does the inherited changed flag.
	/// </summary>
	public void Reset()
	{
		version = 2;
		potion = 0;
		lotterUnlockedBackground = 0;
		nextPotionPercent = 0;
		gold = 0;
		gem = 0;
		equipedBird0 = -1;
		equipedBird1 = -1;
		indexCurrentThemeSelect = 0;
		currentBoost = 0;
		timeBoost = 0;
		hasDoneTutorial = false;
		lastHighestBrain = 0;
		bgmStatus = true;
		soundStatus = true;
		curDay = 0;
		curDayMission = 0;
		indexDailyGift = 0;
		claimBigReward = false;
		isRate = false;
		resetTimesMissionInfo = 0;
	}
}
