/// <summary>
/// What callers read and write of the player profile: a front over the saved CommonData and
/// IngameData, holding no state of its own.
/// </summary>
public class UserData
{
    /// <summary>
    /// Every property below except activeQuests reads and writes through this field on each access
    /// and caches nothing, so assigning another CommonData here switches them all at once.
    /// </summary>
    public CommonData commonData;
    /// <summary>
    /// Read only by activeQuests.
    /// </summary>
    private IngameData m_ingameData;

    /// <summary>
    /// Neither argument is checked here; a null common or ingame shows up only later, when a
    /// property that reads it is used.
    /// </summary>
    public UserData(CommonData common, IngameData ingame)
    {
        commonData = common;
        m_ingameData = ingame;
    }

    /// <summary>
    /// gold and gem store any value they are given, negative included, straight into commonData.
    /// </summary>
    public int gold { get { return commonData.gold; } set { commonData.gold = value; } }
    public int gem { get { return commonData.gem; } set { commonData.gem = value; } }
    /// <summary>
    /// The array properties have no setter: callers change entries of the arrays CommonData returns
    /// and cannot put new arrays in through UserData.
    /// </summary>
    public bool[] boughtSkillUpgrades { get { return commonData.boughtSkillUpgrades; } }
    public bool[] ownedHats { get { return commonData.ownedHats; } }
    public bool[] equippedHats { get { return commonData.equippedHats; } }
    public bool[] ownThemes { get { return commonData.ownedThemes; } }
    public int[] consumeObjects { get { return commonData.consumeObjects; } }
    /// <summary>
    /// The two bird slots; FilterEquipedBirdLevel counts a bird as equipped when either slot holds
    /// its id.
    /// </summary>
    public int equipedBird0 { get { return commonData.equipedBird0; } set { commonData.equipedBird0 = value; } }
    public int equipedBird1 { get { return commonData.equipedBird1; } set { commonData.equipedBird1 = value; } }
    public int indexCurrentThemeSelect { get { return commonData.indexCurrentThemeSelect; } set { commonData.indexCurrentThemeSelect = value; } }

    public bool SoundStatus { get { return commonData.soundStatus; } set { commonData.soundStatus = value; } }
    public bool BGMStatus { get { return commonData.bgmStatus; } set { commonData.bgmStatus = value; } }
    public bool HasDoneTutorial { get { return commonData.hasDoneTutorial; } set { commonData.hasDoneTutorial = value; } }
    public bool IsRate { get { return commonData.isRate; } set { commonData.isRate = value; } }
    public int LastHighestBrain { get { return commonData.lastHighestBrain; } set { commonData.lastHighestBrain = value; } }
    public int CurrentBoost { get { return commonData.currentBoost; } set { commonData.currentBoost = value; } }
    public int TimeBoost { get { return commonData.timeBoost; } set { commonData.timeBoost = value; } }
    public float GoldBonusTimeLeft { get { return commonData.goldBonusTimeLeft; } set { commonData.goldBonusTimeLeft = value; } }
    public GoldBonusStatus CurrentGoldBonusStatus { get { return commonData.currentGoldBonusStatus; } set { commonData.currentGoldBonusStatus = value; } }

    public int IndexDailyGift { get { return commonData.indexDailyGift; } set { commonData.indexDailyGift = value; } }
    public int CurDay { get { return commonData.curDay; } set { commonData.curDay = value; } }
    public int CurDayMission { get { return commonData.curDayMission; } set { commonData.curDayMission = value; } }
    public int ResetTimesMissionInfo { get { return commonData.resetTimesMissionInfo; } set { commonData.resetTimesMissionInfo = value; } }

    // Daily-mission slots: mission id (-1 none), progress and target per slot.
    public int[] CurrentMission { get { return commonData.currentMission; } }
    public int[] CurrentProcess { get { return commonData.currentProcess; } }
    public int[] MaxProcess { get { return commonData.maxProcess; } }
    public bool[] ClaimMission { get { return commonData.claimMission; } }
    public bool ClaimBigReward { get { return commonData.claimBigReward; } set { commonData.claimBigReward = value; } }

    /// <summary>
    /// The only value taken from IngameData rather than CommonData.
    /// </summary>
    public QuestDetail[] activeQuests { get { return m_ingameData.activeQuests; } }

    /// <summary>
    /// The level of bird birdId when it sits in one of the two bird slots, 0 when it does not
    /// (callers test >= 1). Each bird has one level, from DataConfigMrg.birdInfos.
    /// </summary>
    public int FilterEquipedBirdLevel(int birdId)
    {
        var birds = DataConfigMrg.Instance.birdInfos;
        // Ids outside birdInfos, negative ones included, give 0 before the list is indexed.
        if (birdId < 0 || birdId >= birds.Count)
            return 0;
        // Example: with equipedBird0 = 3 and equipedBird1 = 5, birdId 5 goes on to its level,
        // while birdId 4 returns 0 here.
        if (commonData.equipedBird0 != birdId && commonData.equipedBird1 != birdId)
            return 0;
        // A bird whose birdInfos entry has Level 0 also returns 0, which callers testing >= 1
        // cannot tell from an unequipped bird.
        return birds[birdId].Level;
    }
}
