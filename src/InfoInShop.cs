/*
 * Switches a shop info area between its upgrade, mission and condition-upgrade panels. ShowInfo
 * routes a shop type to one show method. Each show method turns its own panels on and the others
 * off, with separate portrait and landscape copies of the upgrade and condition panels. The
 * mission view also builds quest details for a quest group and pushes them into the fixed quest
 * entry slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InfoInShop : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it holds whichever instance woke last and is null before any has woken.
    /// </summary>
    public static InfoInShop instance;

    [Header("Upgrade")]
    public GameObject panel_Upgrade_Portrail;
    public GameObject panel_Upgrade_Landscape;

    [Header("Misson")]
    public GameObject panel_Mission;

    /// <summary>
    /// Filled by position from the quest group, so it needs at least as many entries as the largest
    /// group.
    /// </summary>
    public QuestEntry[] questEntries;

    [Header("Condition Upgrade")]
    public GameObject panel_ConditionUpgrade_Portrail;

    public GameObject panel_ConditionUpgrade_Landscape;
    public Image currentUpgrade_Portrail;
    public Image currentUpgrade_Landscape;
    public TextMeshProUGUI currentUpgradeName_Portrail;
    public TextMeshProUGUI currentUpgradeName_Landscape;

    public List<Image> listConditionImg_Portrail;
    public List<Image> listConditionImg_Landscape;

    public List<TextMeshProUGUI> nameCondition_Portrail;
    public List<TextMeshProUGUI> nameCondition_Landscape;

    public GameObject titlePreUpgrade_Portrail;
    public GameObject titlePreUpgrade_Landscape;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A TypeShop value not listed here leaves the panels as they are.
    /// </summary>
    public void ShowInfo(TypeShop typeShop, int id)
    {
        switch (typeShop)
        {
            case TypeShop.Upgrade:
                ShowUpgrade(id);
                break;

            case TypeShop.Mission:
                ShowMission(id);
                break;

            case TypeShop.ConditionUpgrade:
                ShowCondition();
                break;
        }
    }

    /// <summary>
    /// Takes the group from MissionScreen, turns each quest into a QuestDetail, then writes detail
    /// i into entry i. Entries past the group's size keep their earlier contents.
    /// </summary>
    private void ShowMission(int groupQuestId)
    {
        panel_Mission.SetActive(true);
        panel_Upgrade_Portrail.SetActive(false);
        panel_Upgrade_Landscape.SetActive(false);
        panel_ConditionUpgrade_Portrail.SetActive(false);
        panel_ConditionUpgrade_Landscape.SetActive(false);

        List<QuestDetail> questDetails = new List<QuestDetail>();
        var groupQuest = Simple_Utility_Template.Singleton_Template<MissionScreen>.Instance.GroupQuestByID(groupQuestId);
        for (int i = 0; i < groupQuest.Count; i++)
        {
            QuestDetail questDetail = QuestMgr.Instance.GenerateDetailQuest(groupQuest[i], 0);
            questDetails.Add(questDetail);
        }

        for (int i = 0; i < groupQuest.Count; i++)
        {
            questEntries[i].SetInfo(questDetails[i]);
        }
    }

    /// <summary>
    /// The id is not read here; only panel visibility changes.
    /// </summary>
    private void ShowUpgrade(int id)
    {
        panel_Mission.SetActive(false);
        panel_Upgrade_Portrail.SetActive(true);
        panel_Upgrade_Landscape.SetActive(true);
        panel_ConditionUpgrade_Portrail.SetActive(false);
        panel_ConditionUpgrade_Landscape.SetActive(false);
    }

    /// <summary>
    /// This shows the condition panels and hides the upgrade and mission panels.
    /// </summary>
    private void ShowCondition()
    {
        panel_Mission.SetActive(false);
        panel_Upgrade_Portrail.SetActive(false);
        panel_Upgrade_Landscape.SetActive(false);
        panel_ConditionUpgrade_Portrail.SetActive(true);
        panel_ConditionUpgrade_Landscape.SetActive(true);
    }
}
