/*
 * Adds Rigidbody2D physics and jump state to map objects. While jumping, OnGameStep sets the
 * vertical velocity that reaches a parabolic target height in one step, and every step moves the
 * map position by the body's velocity. Helpers compare anchored positions to find which side of a
 * target this object is on, cast a box ahead for obstacles, and correct speed when stuck, lifted
 * or grounded. EndJump restores gravity and reports jump statistics for the leader.
 */
using Spine.Unity;
using UnityEngine;

public class BasePlayerObject : BaseObject
{
    protected Rigidbody2D m_rigidbody2D;
    public Rigidbody2D rigidbody2D
    {
        get
        {
            if (m_rigidbody2D == null)
                m_rigidbody2D = gameObject.GetComponent<Rigidbody2D>();
            return m_rigidbody2D;
        }
    }

    protected BonusType m_type;
    protected bool m_bLeader;
    protected bool m_bLaster;
    protected bool isLeaderInList;
    public bool isAllowPlaySound;

    protected bool m_canKeepJump;
    protected bool m_bJumping;
    protected float m_maxYJump;
    protected float m_trackBeginJumpTime;
    protected float m_jumpTime;
    protected float m_beginJumpY;
    protected float m_releaseJumpTime;
    private void Start()
    {

    }

    public bool isLeader
    {
        get { return m_bLeader; }
        set { m_bLeader = value; }
    }

    public bool isLaster
    {
        get { return m_bLaster; }
        set { m_bLaster = value; }
    }

    public bool IsLeaderInList
    {
        get { return isLeaderInList; }
        set { isLeaderInList = value; }
    }

    public bool IsAllowPlaySound
    {
        get { return isAllowPlaySound; }
        set { isAllowPlaySound = value; }
    }

    public bool isJumping
    {
        get { return m_bJumping; }
        set
        {
            m_bJumping = value;
            // Turning jumping on records the current map height as the starting maximum, which
            // OnGameStep raises during the jump.
            if (m_bJumping)
            {
                m_maxYJump = mapPos.y;
            }
        }
    }

    int m_level;
    public int Level
    {
        get
        {
            return m_level;
        }
        set
        {
            m_level = value;
        }
    }

    public BonusType Type
    {
        get { return m_type; }
        set { m_type = value; }
    }

    public virtual void Init()
    {
        isJumping = false;
        m_canKeepJump = false;
        m_jumpTime = 0;
        m_trackBeginJumpTime = 0;
        m_releaseJumpTime = 0;
        this.m_bLeader = false;
        // Same gravity scale EndJump restores when a jump ends.
        rigidbody2D.gravityScale = Gameplay.Instance.GameUnitScaled;
    }
    public bool IsInLeftSide(BaseObject target)
    {
        var playerPosition = rectTransform.anchoredPosition;
        RectTransform targetRect = target.rectTransform;
        Vector2 targetPosition = targetRect.anchoredPosition + targetRect.rect.center;

        // True when this object's anchored x is left of the target's left edge: a target at x 300
        // with zero rect center and width 100 has its edge at 250, so a player at 240 is on the
        // left.
        if (playerPosition.x < (targetPosition.x - targetRect.sizeDelta.x / 2))
            return true;
        return false;
    }

    public bool IsInTopSide(BaseObject target)
    {
        var playerPosition = rectTransform.anchoredPosition;
        RectTransform targetRect = target.rectTransform;
        Vector2 targetPosition = targetRect.anchoredPosition + targetRect.rect.center;

        float gap = 12;

        // Allows 12 pixels below the target's top: at y 60 with zero rect center and height 120
        // the top is 120, so any y above 108 counts as on top.
        if (playerPosition.y > (targetPosition.y + targetRect.sizeDelta.y * 0.5f - gap))
        {

            return true;
        }
        return false;
    }

    public virtual void EndJump()
    {
        if (isJumping)
        {
            isJumping = false;
            rigidbody2D.gravityScale = Gameplay.Instance.GameUnitScaled;

            // Animation
            PlayDefaultAnim();

            if (isLeader)
            {
                // Only the leader reports; a release time over 0.4 s counts as a long jump.
                bool isLongJump = m_releaseJumpTime > 0.4f;
                Gameplay.Instance.StatisticJump(isLongJump);
            }
        }
    }
    public virtual void BreakJump()
    {
        if (m_canKeepJump)
        {
            m_canKeepJump = false;
        }
    }
    // return true for jumping
    public virtual bool DoJump()
    {
        return true;
    }
    public virtual void OnCollisionEnter2D(Collision2D coll)
    {
    }
    public virtual void OnCollisionExit2D(Collision2D coll)
    {
        // When not jumping, leaving a contact caps upward speed at GameUnitScaled * 2 and logs it;
        // horizontal speed is kept.
        if (!isJumping)
        {
            Vector2 currentSpeed = rigidbody2D.velocity;
            float limitSpeedY = Gameplay.Instance.GameUnitScaled * 2;
            if (currentSpeed.y > limitSpeedY)
            {
                LoggerUtils.LogFormat("limitSpeedY {0} - {1} - {2} - {3}", coll.gameObject.tag, coll.gameObject.name, rigidbody2D.velocity, isJumping);
                currentSpeed.y = limitSpeedY;
                rigidbody2D.velocity = currentSpeed;
            }
        }
    }

    public BaseObject FindFrontObject(float padY = 0, float vecX = 0.2f)
    {
        Vector2 objectPosision = (Vector2)transform.position + (Vector2)(rectTransform.rect.center / Gameplay.Instance.CanvasScale) + Vector2.up * Gameplay.Instance.GameUnitScaled * padY;
        float size = Gameplay.Instance.GameUnitScaled * vecX;
        BaseObject target = null;
        // Box the size of this rect, converted to world units by CanvasScale and raised by padY
        // game units, cast along the camera's right for vecX game units. Null when nothing on
        // Ground, Obstacle or Moving is hit or the hit has no BaseObject.
        RaycastHit2D hit = Physics2D.BoxCast(objectPosision, rectTransform.rect.size / Gameplay.Instance.CanvasScale, 0, Camera.main.transform.right, size, LayerMask.GetMask("Ground", "Obstacle", "Moving"));
        if (hit.collider != null)
        {
            target = hit.collider.gameObject.GetComponent<BaseObject>();
        }
        return target;
    }

    public virtual void SolveStuck()
    {
        //the base object has stuck with another object

        // Solve stuck by speed
        Vector2 currentSpeed = rigidbody2D.velocity;

        BaseObject target = FindFrontObject(0.1f, 0.2f);
        if (target != null)
        {
            // Early in a rising jump (under 0.4 s) horizontal speed stops at the obstacle.
            // Otherwise it is half a game unit times the move speed, negated in Landscape
            // orientation.
            if (isJumping && m_jumpTime < 0.4f && currentSpeed.y >= 0)
            {
                currentSpeed.x = 0;
            }
            else if (ResolutionManager.orient == "Landscape")
                currentSpeed.x = -0.5f * Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
            else
                currentSpeed.x = 0.5f * Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
        }
        else
        {
            currentSpeed.x = 0.5f * Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
        }
        rigidbody2D.velocity = currentSpeed;
    }
    public void SolveLiftJump(BaseObject baseObject)
    {
        //check if the position of player no more than baseObject's position
        //then player will auto jump (because istead at block )
        if (mapPos.x < baseObject.mapPos.x)
        {
            // Lifts only when this object is behind and above the other one and already rising;
            // velocity becomes (1.5 times move speed, 3) game units.
            if (mapPos.y > baseObject.mapPos.y)
            {
                if (rigidbody2D.velocity.y > 0)
                    rigidbody2D.velocity = new Vector2(1.5f * Gameplay.Instance.GetCurrenMoveXSpeed(), 3) * Gameplay.Instance.GameUnitScaled;
            }
        }
    }

    public virtual bool isSpawnDone
    {
        // Always true here, and the setter discards values.
        get { return true; }
        set { }
    }

    public virtual void SolveInGround()
    {
        // Solved Ground
        if (!isJumping)
        {
            Vector2 currentSpeed = rigidbody2D.velocity;
            if (currentSpeed.y < 0)
            {
                currentSpeed.y = 0;
                rigidbody2D.velocity = currentSpeed;
            }
        }
        else if (m_jumpTime > 0.4f)
            EndJump();
    }

    public override void OnGameStep(float dtTime)
    {
        // The arc updates only for steps over 0.01 s; every step still moves by the current
        // velocity below.
        if (m_bJumping && dtTime > 0.01f)
        {
            m_jumpTime += dtTime;
            float elapsed = m_jumpTime;
            float t = 2 * (1.1f + m_releaseJumpTime);
            float jump = 2 * t;

            t /= Gameplay.Instance.GetCurrenMoveXSpeed();

            // With release time 0 and move speed 1, t is 2.2 and jump is 4.4, so the height peaks
            // at m_beginJumpY + 1.1 at 1.1 s and returns to the start at 2.2 s. Move speed 2
            // halves the time but keeps the peak, because jump is fixed before the division.
            float height = m_beginJumpY + jump * (0.25f - (elapsed / t - 0.5f) * (elapsed / t - 0.5f));

            Vector2 currentSpeed = rigidbody2D.velocity;
            // Vertical speed that reaches the target height in exactly one step.
            currentSpeed.y = (height - m_mapPos.y) / dtTime * Gameplay.Instance.GameUnitScaled;
            rigidbody2D.velocity = currentSpeed;

            // mapPos is read before SetMapPos, so this is the height at the start of the step.
            m_maxYJump = Mathf.Max(m_maxYJump, mapPos.y);
        }

        // Read updated velocity
        Vector2 newMapPos = mapPos + rigidbody2D.velocity * dtTime / Gameplay.Instance.GameUnitScaled;

        // Position base on velocity
        SetMapPos(newMapPos);
    }
}
