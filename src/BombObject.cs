/*
 * Map bomb with ground and air variants. It is removed by Explosion, CutByNinja, FreezeByGhost,
 * TurnIntoGold or BuffTurnGold, and each of these triggers the DESTROY_BOMB_1G mission. A separate
 * trigger collider reports a player jumping over it once per Setup. OnGameStep starts the air
 * animator near the screen and deactivates the bomb once it passes x -8.
 */
using Spine;
using System;
using UnityEngine;

public class BombObject : BaseObject
{
    CircleCollider2D m_collider;
    GameObject effGold;
    GameObject effBombExpNormal;
    Transform posBomb;
    [SerializeField] GameObject groundBomb;
    [SerializeField] GameObject airBomb;

    public CircleCollider2D Collider
    {
        get
        {
            if (m_collider == null)
                m_collider = GetComponent<CircleCollider2D>();
            return m_collider;
        }
    }
    private void Awake()
    {
        // Effect prefabs are loaded once per instance and later spawned from a pool by the effect
        // methods.
        effGold = Resources.Load("Effects/TurnToGold") as GameObject;
        effBombExpNormal = Resources.Load("Effects/Explosion_Bomb") as GameObject;
        posBomb = transform.Find("PosBomb");
    }

    public bool isSignalJumpOverBomb;
    public BoxCollider2D bombSignalJumpCol;
    public void Setup()
    {
        // Re-arms a reused bomb: both colliders back on and the jump-over signal cleared.
        Collider.enabled = true;
        bombSignalJumpCol.enabled = true;
        isSignalJumpOverBomb = false;
    }

    [SerializeField] Animator airbombAni;

    public override void OnGameStep(float dtTime)
    {
        base.OnGameStep(dtTime);

        // The air animator runs only from x below 8 while the air variant is shown; past -8 it is
        // stopped and the bomb hidden.
        if(m_mapPos.x < 8 && gameObject.activeSelf && airBomb.activeSelf)
        {
            airbombAni.enabled = true;
        }

        if (m_mapPos.x < -8)
        {
            if (airBomb.activeSelf)
            {
                airbombAni.enabled = false;
            }
            gameObject.SetActive(false);
        }
    }
    public override void PlayDefaultAnim(bool bForce = false)
    {
    }
    public void SignalHasJumpOver()
    {
        // The flag and the disabled trigger together make the mission fire once per Setup.
        if (isSignalJumpOverBomb)
            return;

        //disable trigger collider so no more duplicate
        bombSignalJumpCol.enabled = false;

        isSignalJumpOverBomb = true;
        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.JUMP_OBSTACLE);
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            SignalHasJumpOver();
        }
    }

    public void Explosion()
    {
        // Only this removal path resets countZombieDeath to 0; the ninja and ghost paths differ
        // only in sound.
        Gameplay.Instance.countZombieDeath = 0;
        Gameplay.Instance.DoShake(0.5f);
        Collider.enabled = false;

        SFXManager.instance.PlaySound(TypeSound.Bomb_Exp);
        PlayEffectBombExpNormal(posBomb.position);
        gameObject.SetActive(false);        

        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.DESTROY_BOMB_1G);
    }

    public void CutByNinja()
    {
        Gameplay.Instance.DoShake(0.5f);
        Collider.enabled = false;

        SFXManager.instance.PlaySound(TypeSound.Bomb_Slash);
        PlayEffectBombExpNormal(posBomb.position);
        gameObject.SetActive(false);

        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.DESTROY_BOMB_1G);
    }

    public void FreezeByGhost()
    {
        Gameplay.Instance.DoShake(0.5f);
        Collider.enabled = false;

        SFXManager.instance.PlaySound(TypeSound.Bomb_Freeze);
        PlayEffectBombExpNormal(posBomb.position);
        gameObject.SetActive(false);

        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.DESTROY_BOMB_1G);
    }

    public void TurnIntoGold()
    {
        gameObject.SetActive(false);

        // Gold value from GLRandom.Range(16, 20), spread over a group of 3 placed one map unit
        // ahead of the bomb.
        int value = Gamelogic.Extensions.GLRandom.Range(16, 20);
        Vector2 posGold = mapPos;
        posGold.x +=1;

        Gameplay.Instance.CreateGoldGroup(3, posGold, value);

        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.DESTROY_BOMB_1G);
    }

    public void PlayEffectGold(Vector2 pos)
    {
        // Pooled effect object, hidden after 0.5 s instead of destroyed; the explosion effect
        // below stays for 1 s.
        var turnGold = CFX_SpawnSystem.GetNextObject(effGold);
        turnGold.transform.position = pos;
        LeanTween.delayedCall(0.5f, () =>
        {
            turnGold.SetActive(false);
        });
    }

    public void PlayEffectBombExpNormal(Vector2 pos)
    {
        var expBomb = CFX_SpawnSystem.GetNextObject(effBombExpNormal);
        expBomb.transform.position = pos;
        LeanTween.delayedCall(1f, () =>
        {
            expBomb.SetActive(false);
        });
    }

    public void BuffTurnGold(Vector2 pos)
    {
        // Unlike TurnIntoGold, this pays a single diamond and does not hide the bomb itself.
        PlayEffectGold(pos);
        Gameplay.Instance.GainDiamon(1);

        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.DESTROY_BOMB_1G);
    }

    /// <summary>
    /// Spine callback form; the overload below takes no arguments.
    /// </summary>
    void OnExplosionDone(Spine.TrackEntry trackEntry)
    {
        gameObject.SetActive(false);
    }

    public void OnExplosionDone()
    {
        gameObject.SetActive(false);
    }

    public void EnableGroundBomb(bool isEnable)
    {
        // Exactly one of the two variants is visible at a time.
        groundBomb.SetActive(isEnable);
        airBomb.SetActive(!isEnable);
    }
}
