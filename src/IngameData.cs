/*
 * Holds the active quests; Reset is empty, so activeQuests starts null.
 */
using UnityEngine;

public class IngameData : BaseData
{
    public QuestDetail[] activeQuests;
    public IngameData() : base()
    {
        Reset();
    }

    public void Reset()
    {
    }
}
