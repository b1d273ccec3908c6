/*
 * Pickup that grants the bonus type set by SetDropBonus when the player touches it, then hides
 * itself; it also hides once it scrolls past x -8.
 */
using Spine;
using System;
using Spine.Unity;
using UnityEngine;

public class BonusObject : BaseObject
{
    BonusType m_randomBonus = BonusType.Random;
    bool isGetbonus;

    public void SetDropBonus(BonusType bonusType)
    {
        m_randomBonus = bonusType;
        isGetbonus = false;
    }

    private void Start()
    {
        // The skeleton starts disabled; BaseObject.OnGameStep enables it once the pickup is within
        // 8 map units.
        if (skeletonAnimation)
            skeletonAnimation.enabled = false;
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            SFXManager.instance.PlaySound(TypeSound.GainBonus);
            gameObject.SetActive(false);

            Gameplay.Instance.StatisticBonus();
            Gameplay.Instance.OnGainBonus(m_randomBonus);

            //Mission
            Singleton<MissionTargetManager>.Instance.IsGetMonsterBonus = true;  // mission Pick up enough monster in one day

            Singleton<MissionTargetManager>.Instance.IsColCoinBonus = true;     // mission Pick up coin in bonus mode     
            // GET_BONUS_1G fires at most once per SetDropBonus; the other effects run on every
            // player contact while the pickup is active.
            if (!isGetbonus)
            {
                isGetbonus = true;
                Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.GET_BONUS_1G);
            }
        }
    }

    public override void OnGameStep(float dtTime)
    {
        base.OnGameStep(dtTime);

        if (m_mapPos.x < -8)
        {
            gameObject.SetActive(false);
        }
    }
}
