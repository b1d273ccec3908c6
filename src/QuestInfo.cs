using System;

/// <summary>
/// A quest template: a QUEST_&lt;n&gt; row of Resources/config_quests.csv. Targets are drawn from
/// Nb01Min..Nb01Max (and Nb02Min..Nb02Max); Group ties quests to a hat that unlocks when all are done.
/// </summary>
public class QuestInfo
{
    public int Id;
    public int Group;
    public int Nb01Min;
    public int Nb01Max;
    public int Nb02Min;
    public int Nb02Max;
    public string FormatText;
    public bool RanBg;
    // 0 ONE, 1 counting, 2 COMPARE (the event value is compared with the target).
    public int QuestTypeValue;
}

/// <summary>
/// One rolled quest and its saved progress, kept in IngameData.activeQuests.
/// </summary>
[Serializable]
public class QuestDetail
{
    public int id;
    public int level;
    public int maxProcess;
    public int nb02;
    public int bg;
    public int process;
    public int setTypeValue;
}
