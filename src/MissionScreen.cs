using System.Collections.Generic;

/// <summary>
/// Quest groups of the hat shop: the quests of config_quests that share a Group number. A hat
/// priced in "mission" unlocks when every quest of its group is done in the profile's active quests.
/// </summary>
public class MissionScreen : Simple_Utility_Template.Singleton_Template<MissionScreen>
{
    public List<QuestInfo> GroupQuestByID(int id)
    {
        return DataConfigMrg.Instance.questInfos.FindAll(q => q.Group == id);
    }

    /// <summary>
    /// True when the group has quests and each one is an active quest whose progress reached its
    /// target.
    /// </summary>
    public bool DoneGroupQuestById(int groupId)
    {
        List<QuestInfo> group = GroupQuestByID(groupId);
        if (group.Count == 0)
            return false;
        QuestDetail[] active = LocalPlayerProfile.Instance.gameData.activeQuests;
        foreach (QuestInfo quest in group)
        {
            QuestDetail detail = System.Array.Find(active, d => d != null && d.id == quest.Id);
            if (detail == null || detail.process < detail.maxProcess)
                return false;
        }
        return true;
    }
}
