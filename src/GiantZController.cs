/*
 * Controls a single giant unit whose life stands for the unit count. Setup spawns it with
 * initZombieCount as life and starts its sound, SignalGainZombie adds one life, and CountZombie
 * and GetZomForce report life. ChopX drives it like a leader and sets life to 0 once it falls too
 * far behind or too low. It keeps the giant in the ground and returns its clamped x. Clear stops
 * both sounds and drops the reference, after which the methods with null checks do nothing.
 */
using Simple_Utility_Template;
using UnityEngine;

public class GiantZController : BaseController {
    GiantZObject m_giantZObject;
    // Use this for initialization
    void Start() {
    }

    public override void Setup(int initZombieCount, Vector2 initMapPos) {
        base.Setup(initZombieCount, initMapPos);

        m_giantZObject = Gameplay.Instance.SpawnGameObject<GiantZObject>();
        m_giantZObject.SetMapPos(initMapPos);
        m_giantZObject.Init();
        m_giantZObject.SetLife(initZombieCount);
        m_giantZObject.isLeader = true;
        MusicManager.instance.PlaySound(MusicManager.instance.fireGiantSound);
    }

    public override void Clear() {
        if (m_giantZObject != null) {
        
        MusicManager.instance.StopSound(MusicManager.instance.fireGiantSound);
        MusicManager.instance.StopSound(MusicManager.instance.GaintMovingSound);
            m_giantZObject.gameObject.SetActive(false);
            m_giantZObject = null;
        }
    }

    public override BasePlayerObject GetHeadZombie() {
        return m_giantZObject;
    }

    public override int CountZombie() {
        if (m_giantZObject == null) {
            return 0;
        }
        return m_giantZObject.life;
    }

    public override int GetZomForce(BasePlayerObject zom) {
        // Unlike CountZombie there is no null check, so this needs a live giant.
        return m_giantZObject.life;
    }

    public override void ProcessJump(int dtTimeStep) {
        if (m_giantZObject == null) {
            return;
        }
        // DoJump's result decides whether the tap stays pending; otherwise a giant still in a jump
        // has the jump broken off.
        if (m_pendingTap) {
            m_pendingTap = m_giantZObject.DoJump();
        } else if (m_giantZObject.isJumping) {
            m_giantZObject.BreakJump();
        }
    }

    public override void SignalGainZombie(Vector2 mapPos) {
        if (m_giantZObject == null) {
            return;
        }
        ++m_giantZObject.life;
    }


    public override float ChopX(float dtTime) {
        if (m_giantZObject == null) {
            return 0;
        }
        Vector2 moveVelocity = m_giantZObject.rigidbody2D.velocity;
        // A leftward velocity is treated as stuck and handed to SolveStuck.
        if (moveVelocity.x < -0.001f) {
            m_giantZObject.SolveStuck();
        } else {
            bool isNearGround = false;
            if (m_giantZObject.isJumping) {
                isNearGround = m_giantZObject.rigidbody2D.velocity.sqrMagnitude < 0.0001f;
            }
            if (isNearGround) {
                m_giantZObject.rigidbody2D.velocity = new Vector2(0, -Gameplay.Instance.GameUnitScaled);
            } else {
                moveVelocity.x = Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
                m_giantZObject.rigidbody2D.velocity = moveVelocity;
            }
        }
        float chopX = Gameplay.Instance.MaxChop;
        float curPosX = m_giantZObject.rectTransform.anchoredPosition.x / 120f;
        if (Mathf.Abs(curPosX) >= chopX) {
            curPosX = Mathf.Sign(curPosX) * chopX;
        }
        // Life drops to 0 when mapPos.x is more than 3 behind stuckWeight (for example,
        // stuckWeight 10 and x 6.5 give -3.5), or when mapPos.y goes below -7.
        if (-Gameplay.Instance.stuckWeight + m_giantZObject.mapPos.x < -3 ||m_giantZObject.mapPos.y < -7) {
            m_giantZObject.SetLife(0);
        }
        // The ground fix runs after the life check, on each call that finds a giant.
        FixZombieInGround();
        return curPosX;
    }

    void FixZombieInGround() {
        if (m_giantZObject == null) {
            return;
        }
        Gameplay.Instance.FixObjectInGround(m_giantZObject);
    }

    public override void ProcessWinMission(float dtTimeStep) {
        base.ProcessWinMission(dtTimeStep);
    }
}
