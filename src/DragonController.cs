/*
 * Moves a chain of dragon units behind a head. The first live member in slot order is steered
 * through its rigidbody, while each later member has gravity switched off. Each step it is placed
 * at a fixed x offset from the head, at a y the head had a few calls earlier, read from the
 * m_prevYStatus history. ChangeLeader enables the new head's radar collider. prevHeadIndex lets
 * ChopX restore gravity on a head that has just taken over.
 */
using UnityEngine;
using Simple_Utility_Template;

public class DragonController : ZombieController {
    public const int MAX_DRAGON_W = 2;
    /// <summary>
    /// Holds the head's recent anchored y values, newest at index 0; its 200 entries bound how far
    /// back a follower can look.
    /// </summary>
    protected float[] m_prevYStatus = new float[200];
    /// <summary>
    /// Starts at -1, so the first ChopX with a head resets that head's gravity scale.
    /// </summary>
    int prevHeadIndex = -1;
    void Start() {
    }

    public override void InitAlignX() {

        int[] alignX = new int[] { 0, 2, 4, 6, 8, 1, 3, 5, 7, 9 };
        for (int y = 0; y < 10; ++y) {
            for (int x = 0; x < 10; ++x) {
                // Maps position k = y*10 + x to slot alignX[x]*10 + y. For example, k = 0..9 give
                // slots 0, 20, 40, 60, 80, 10, 30, 50, 70, 90, and k = 10 gives slot 1, so
                // m_zombieAlignX needs at least 100 entries.
                m_zombieAlignX[y * 10 + x] = alignX[x] * 10 + y;
            }
        }
    }

    public override void Setup(int initZombieCount, Vector2 initMapPos) {
        base.Setup(initZombieCount, initMapPos);
    }

    /// <summary>
    /// Slot and unitId are chosen as in the other controllers, and null is returned when either
    /// runs out. The back-reference to this controller is set before Setup is called.
    /// </summary>
    protected override ZombieObject NewInstanseZombieObject(Vector2 mapPos) {
        int insertIndex = -1;
        for (int i = 0; i < m_zombieAlignX.Length; ++i) {
            if (m_zombies[m_zombieAlignX[i]] == null) {
                insertIndex = m_zombieAlignX[i];
                break;
            }
        }
        if (insertIndex == -1) {
            return null;
        }
        bool[] usedIds = new bool[m_zombieAlignX.Length];
        for (int j = 0; j < m_zombies.Length; ++j) {
            usedIds[j] = false;
        }
        for (int j = 0; j < m_zombies.Length; ++j) {
            if (m_zombies[j] != null) {
                usedIds[m_zombies[j].unitId] = true;
            }
        }
        int unitId = -1;
        for (int i = 0; i < usedIds.Length; ++i) {
            if (!usedIds[i]) {
                unitId = i;
                break;
            }
        }
        if (unitId == -1) {
            return null;
        }
        DragonObject dragonObj = Gameplay.Instance.SpawnGameObject<DragonObject>();
        dragonObj.SetMapPos(mapPos);
        dragonObj.dragonController = this;
        dragonObj.Setup(insertIndex, unitId);
        m_zombies[insertIndex] = dragonObj;

        return dragonObj;
    }

    protected override void ChangeLeader() {
        base.ChangeLeader();
        int headIndex = GetHeadZombieIdx();
        if (headIndex == -1) {
            return;
        }
        DragonObject dragonObj = m_zombies[headIndex].GetComponent<DragonObject>();
        dragonObj.RadarCol.enabled = true;
    }

    public override void SignalKillZombie(BasePlayerObject zomObject) {
        for (int i = 0; i < m_zombies.Length; ++i) {
            if (m_zombies[i] == null) {
                continue;
            }
            // Matches by GameObject name and active state rather than by reference, and removes
            // only the first match; an object that is not found here stays active.
            if (zomObject.name == m_zombies[i].name && m_zombies[i].gameObject.activeSelf) {
                m_zombies[i].gameObject.SetActive(false);

                // Emptying the slot lets later slot searches and unitId scans treat it as free.
                m_zombies[i] = null;
                break;
            }
        }
    }

    public override void ProcessJump(int dtTimeStep) {
        int headIndex = GetHeadZombieIdx();
        if (headIndex != -1) {
            if (m_pendingTap) {
                // DoJump's result decides whether the tap stays pending; when no tap is pending, a
                // head still in a jump has the jump broken off.
                m_pendingTap = m_zombies[headIndex].DoJump();
            } else if (m_zombies[headIndex].isJumping) {
                m_zombies[headIndex].BreakJump();
            }
        }
    }
    public override float ChopX(float dtTime) {
        int headIndex = GetHeadZombieIdx();
        if (headIndex != -1) {
            float distanceBetweenTail = 2f;
            DragonObject head = m_zombies[headIndex] as DragonObject;
            // A head that was a follower had gravityScale 0 set below, so a change of head resets
            // its gravity before it is steered.
            if (headIndex != prevHeadIndex) {
                head.ResetGravityScale();
            }
            // The history shifts by one entry per call and drops the oldest value before the
            // head's current y is stored.
            for (int j = m_prevYStatus.Length - 1; j > 0; --j) {
                m_prevYStatus[j] = m_prevYStatus[j - 1];
            }
            m_prevYStatus[0] = m_zombies[headIndex].rectTransform.anchoredPosition.y;
            ZombieObject prevMember = null;
            for (int i = 0; i < m_zombies.Length; ++i) {
                if (m_zombies[i] == null) {
                    continue;
                }

                // With distanceBetweenTail 2, members trail by 2.4 anchored units per slot of
                // separation from the head.
                float tarX = m_zombies[headIndex].rectTransform.anchoredPosition.x + distanceBetweenTail * (headIndex - i) * 0.01f * 120f;

                bool bIsCloseTo = Mathf.Abs(m_zombies[i].rectTransform.anchoredPosition.x - tarX) < 24;
                if (!m_zombies[i].isSpawnDone) {

                    if (bIsCloseTo) {
                        m_zombies[i].isSpawnDone = true;
                    }
                }
                // The first live member in slot order takes the physics steering; it is not
                // necessarily the member at headIndex.
                if (prevMember == null) {
                    Vector2 moveVelocity = m_zombies[i].rigidbody2D.velocity;
                    if (moveVelocity.x < -0.001f) {
                        m_zombies[i].SolveStuck();
                    } else {
                        bool isNearGround = false;
                        if (m_zombies[i].isJumping) {
                            isNearGround = m_zombies[i].rigidbody2D.velocity.sqrMagnitude < 0.0001f;
                        }
                        if (isNearGround) {
                            m_zombies[i].rigidbody2D.velocity = new Vector2(0, -Gameplay.Instance.GameUnitScaled);
                        } else {
                            moveVelocity.x = Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
                            m_zombies[i].rigidbody2D.velocity = moveVelocity;
                        }
                    }
                } else {
                    m_zombies[i].rigidbody2D.gravityScale = 0;
                    Vector2 fixPos = m_zombies[i].rectTransform.anchoredPosition;
                    fixPos.x = tarX;
                    // A follower reads the head's y from i / speed calls ago, truncated; for
                    // example, slot 12 at speed 4 reads m_prevYStatus[3]. The speed must keep this
                    // index below 200.
                    int historyIndex = (int)(i / Gameplay.Instance.GetCurrenMoveXSpeed());
                    fixPos.y = m_prevYStatus[historyIndex];
                    m_zombies[i].rigidbody2D.velocity = new Vector2(0, 0);
                    m_zombies[i].rectTransform.anchoredPosition = fixPos;
                    // Velocity is zeroed and the position written directly, with the map position
                    // kept in step at anchored position / 120.
                    m_zombies[i].SetMapPos(fixPos / 120f);
                }
                prevMember = m_zombies[i];

                FixZombieInGround(i);
            }
            float chopX = Gameplay.Instance.MaxChop;
            float curPosX = m_zombies[headIndex].rectTransform.anchoredPosition.x / 120f;
            if (Mathf.Abs(curPosX) >= chopX) {
                curPosX = Mathf.Sign(curPosX) * chopX;
            }

            // Stored so the next call can tell when the head has changed.
            prevHeadIndex = headIndex;
            return curPosX;
        }

        return 0;
    }

    public override void ProcessWinMission(float dtTime) {
        base.ProcessWinMission(dtTime);
    }
}
