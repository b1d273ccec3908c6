/*
 * Shows a bird's name. For some bird ids it runs a repeating timer whose period shrinks with the
 * equipped level, and for bird 0 each period grants 2 diamonds with a floating hint.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class BirdObject : BaseObject
{
    [SerializeField] TextMeshProUGUI m_valueText;
    int m_birdId;

    float m_timer;
    float m_timerMax;
    
    private void Start()
    {
    }

    public void Setup(int birdId)
    {
        gameObject.SetActive(true);
        m_birdId = birdId;
        BirdInfo info = DataConfigMrg.Instance.birdInfos[m_birdId];
        m_valueText.text = info.Name;

        int currentLevel = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(m_birdId);

        // Bird 0 waits 28 - 4 x level seconds (20 s at level 2) and bird 8 waits 30 - 5 x level.
        // Other birds keep -1, and any period of 0 or less leaves the timer off.
        m_timerMax = -1;
        m_timer = 0;
        if (m_birdId == 0)
        {
            m_timerMax = (28 - currentLevel * 4);
        }
        else if (m_birdId == 8)
        {
            m_timerMax = (30 - currentLevel * 5);
        }
    }


    public override void OnGameStep(float dtTime)
    {
        if (m_timerMax <= 0)
            return;

        m_timer += dtTime;
        if(m_timer > m_timerMax)
        {
            if (m_birdId == 0)
            {
                Gameplay.Instance.GainDiamon(2);
                DamageHintMgr.Instance.AddDamageInfo("+2", rectTransform.anchoredPosition, DamageInfo.DamageType.Gold);
            }

            m_timer = 0;
        }
    }
}
