/*
 * Drives a group of balloon units that trail a leader horizontally. Setup and Clear wrap the base
 * versions to start and stop balloonExistSound. NewInstanseZombieObject picks the first free slot
 * in m_zombieAlignX order and the lowest unused unitId, then spawns a BalloonObject into that
 * slot. ChopX steers each member through its rigidbody velocity toward a spacing target behind the
 * leader, and returns the leader's x divided by 120 and clamped to MaxChop.
 */
using UnityEngine;

public class BalloonController : ZombieController
{
    void Start()
    {

    }

    public override void Setup(int initZombieCount, Vector2 initMapPos)
    {
        base.Setup(initZombieCount, initMapPos);
        MusicManager.instance.PlaySound(MusicManager.instance.balloonExistSound);
    }

    public override void Clear()
    {
        base.Clear();
        MusicManager.instance.StopSound(MusicManager.instance.balloonExistSound);
    }

    /// <summary>
    /// Returns null when no slot or no unitId is free, so callers must handle a null result.
    /// </summary>
    protected override ZombieObject NewInstanseZombieObject(Vector2 mapPos)
    {
        int insertIndex = -1;
        // Slots are tried in alignment order, not index order; for example, if m_zombieAlignX
        // starts {0, 2, ...}, slot 0 is taken and slot 2 is empty, the new balloon goes to slot 2.
        for (int i = 0; i < m_zombieAlignX.Length; ++i)
        {
            if (m_zombies[m_zombieAlignX[i]] == null)
            {
                insertIndex = m_zombieAlignX[i];
                break;
            }
        }
        if (insertIndex == -1)
        {
            return null;
        }
        // usedIds is sized by m_zombieAlignX but filled by m_zombies indices, so both arrays must be
        // the same length.
        bool[] usedIds = new bool[m_zombieAlignX.Length];
        for (int j = 0; j < m_zombies.Length; ++j)
        {
            usedIds[j] = false;
        }
        for (int j = 0; j < m_zombies.Length; ++j)
        {
            if (m_zombies[j] != null)
            {
                // Every live member's unitId must be below usedIds.Length, or this indexing
                // throws.
                usedIds[m_zombies[j].unitId] = true;
            }
        }
        int unitId = -1;
        // The lowest free unitId wins, so ids released by removed members are reused first; for
        // example, live ids {0, 1, 3} give 2.
        for (int i = 0; i < usedIds.Length; ++i)
        {
            if (!usedIds[i])
            {
                unitId = i;
                break;
            }
        }
        if (unitId == -1)
        {
            return null;
        }
        BalloonObject balloonObject = Gameplay.Instance.SpawnGameObject<BalloonObject>();
        balloonObject.SetMapPos(mapPos);
        balloonObject.Setup(insertIndex, unitId);
        m_zombies[insertIndex] = balloonObject;
        return balloonObject;
    }

    public override float ChopX(float dtTime)
    {
        // With no leader nothing is steered and 0 is returned.
        int leaderIndex = GetHeadZombieIdx();
        bool hasConnection = false;
        if (leaderIndex != -1)
        {
            for (int i = 0; i < m_zombies.Length; ++i)
            {
                if (m_zombies[i] == null)
                {
                    continue;
                }
                Vector2 moveVelocity = m_zombies[i].rigidbody2D.velocity;
                // The target trails the leader by (leaderIndex - i) * 2.4 anchored units; for
                // example, a member three slots after the leader aims 7.2 to its left, and members
                // before the leader aim to its right.
                float tarX = m_zombies[leaderIndex].rectTransform.anchoredPosition.x + (leaderIndex - i) * 0.02f * 120f;

                // A member within 24 of its target counts as close. A still-spawning member is
                // marked isSpawnDone once it gets close. Until then it is pulled at three times
                // its gap plus the scroll speed, and skips the rest of the loop, including
                // FixZombieInGround.
                bool bIsCloseTo = Mathf.Abs(m_zombies[i].rectTransform.anchoredPosition.x - tarX) < 24;
                if (!m_zombies[i].isSpawnDone)
                {
                    if (bIsCloseTo)
                    {
                        m_zombies[i].isSpawnDone = true;
                    }
                    else
                    {
                        moveVelocity.x = (tarX - m_zombies[i].rectTransform.anchoredPosition.x) * 3f + Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
                        m_zombies[i].rigidbody2D.velocity = moveVelocity;
                        continue;
                    }
                }
                // A leftward velocity is handed to SolveStuck instead of being steered.
                if (moveVelocity.x < -0.001f)
                {
                    m_zombies[i].SolveStuck();
                }
                else
                {
                    bool isNearGround = false;
                    if (m_zombies[i].isJumping)
                    {
                        // A jumping member whose velocity is nearly zero (squared magnitude under
                        // 0.0001) gets a small downward push of one GameUnitScaled.
                        isNearGround = m_zombies[i].rigidbody2D.velocity.sqrMagnitude < 0.0001f;
                    }
                    if (isNearGround)
                    {
                        m_zombies[i].rigidbody2D.velocity = new Vector2(0, -Gameplay.Instance.GameUnitScaled);
                    }
                    else
                    {
                        float MovX = Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();

                        moveVelocity.x = (tarX - m_zombies[i].rectTransform.anchoredPosition.x) * 3f;
                        // The gap correction is clamped at minus half the scroll speed, so a
                        // member ahead of its target slows but never moves backward; for example,
                        // with MovX 10, a correction of -30 becomes -5, for a net of 5.
                        if (moveVelocity.x < -MovX/2)
                        {
                            moveVelocity.x = -MovX/2;
                        }
                        moveVelocity.x += MovX;
                        m_zombies[i].rigidbody2D.velocity = moveVelocity;
                    }
                }
                FixZombieInGround(i);
            }
            float chopX = Gameplay.Instance.MaxChop;
            float curPosX = m_zombies[leaderIndex].rectTransform.anchoredPosition.x / 120f;
            // For example, anchored x 420 gives 3.5, which returns 3 when MaxChop is 3; negative
            // values clamp the same way with their sign kept.
            if (Mathf.Abs(curPosX) >= chopX)
            {
                curPosX = Mathf.Sign(curPosX) * chopX;
            }
            
            return curPosX;
        }
        
        return 0;
    }

    public override void ProcessWinMission(float dtTime)
    {
        base.ProcessWinMission(dtTime);
    }
}
