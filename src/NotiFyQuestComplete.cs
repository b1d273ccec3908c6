/*
 * Fills a quest-complete banner from quest config and shows it through DoozyUI. Show looks up the
 * quest's format text by id, replaces %nb01 and %nb02 with the detail's maxProcess and nb02, logs
 * the text and shows the Quest_Notify element. Awake keeps the latest instance in a static field.
 */
using Simple_Utility_Template;
using UnityEngine;
using TMPro;
using System;

public class NotiFyQuestComplete : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI contentQuest;

    public static NotiFyQuestComplete instance;

    private void Awake()
    {
        instance = this;
    }

    public void Show(QuestDetail questDetail)
    {
        QuestInfo questInfo = null;
        if (questDetail != null)
        {
            questInfo = DataConfigMrg.Instance.FindQuestById(questDetail.id);
        }

        string curText = questInfo.FormatText;

        curText = curText.Replace("%nb01", questDetail.maxProcess.ToString());
        curText = curText.Replace("%nb02", questDetail.nb02.ToString());
        contentQuest.text = curText;
        LoggerUtils.Log(curText);

        DoozyUI.UIManager.ShowUiElement("Quest_Notify", "MontersRun");
    }
}
