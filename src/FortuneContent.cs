/*
 * Holds the spin wheel's reward table and cost, and writes each reward's amount onto its wheel
 * label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class FortuneReward {
    public string name;
    public int reward;
    public TypeFortuneReward typeFortune;
}

public class FortuneContent : MonoBehaviour
{
    [Header("Fortune Reward")]
    public List<FortuneReward> fortuneRewards;

    [Header("Item Fortune")]
    public List<TMPro.TextMeshProUGUI> itemsFortune_Landscape;
    public List<TMPro.TextMeshProUGUI> itemsFortune_Portrail;

    public int cost;
    /// <summary>
    /// Inits the item fortune.
    /// </summary>
    /// <param name="itemsFortune"></param>
    public void InitItemFortune(List<TMPro.TextMeshProUGUI> itemsFortune)
    {
        // Labels and rewards are matched by position, so fortuneRewards needs at least as many
        // entries as there are labels. Chest slots keep their label text unchanged.
        for(int i = 0; i < itemsFortune.Count; i++)
        {
            if(fortuneRewards[i].typeFortune != TypeFortuneReward.FortuneChest)
            {
                itemsFortune[i].text = "+" + fortuneRewards[i].reward;
            }
        }
    }
}
