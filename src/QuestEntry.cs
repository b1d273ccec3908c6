using UnityEngine;
using TMPro;

/// <summary>
/// One quest row of the hat shop's mission panel: the quest text and its progress.
/// </summary>
public class QuestEntry : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI m_contentText;
    [SerializeField]
    private TextMeshProUGUI m_progressText;

    public void SetInfo(QuestDetail questDetail)
    {
        QuestInfo questInfo = DataConfigMrg.Instance.FindQuestById(questDetail.id);
        if (m_contentText != null && questInfo != null)
        {
            // Same placeholders as the quest notification: %nb01 the target, %nb02 the extra value.
            m_contentText.text = questInfo.FormatText
                .Replace("%nb01", questDetail.maxProcess.ToString())
                .Replace("%nb02", questDetail.nb02.ToString());
        }
        if (m_progressText != null)
            m_progressText.text = string.Format("{0}/{1}", Mathf.Min(questDetail.process, questDetail.maxProcess), questDetail.maxProcess);
    }
}
