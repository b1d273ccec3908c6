using UnityEngine;

/// <summary>
/// The fire giant: one body whose life stands for the whole horde. It eats people, burns and flips
/// vehicles and sets off bombs unharmed; it is gone when its life reaches 0.
/// </summary>
public class GiantZObject : BasePlayerObject
{
    public DataBindingDragon dataBinding;
    public int life;
    // The flame ahead (GiantZ_Lv1_Flame), from bonus level 1, like the other forms' level radars.
    [SerializeField] private GameObject lvl1Flame;

    void Awake()
    {
        if (dataBinding == null)
            dataBinding = GetComponent<DataBindingDragon>();
    }

    public override void Init()
    {
        base.Init();
        Type = BonusType.GiantZ;
        name = "GiantZ";
        lvl1Flame.SetActive(Gameplay.Instance.GetBonusLevel(BonusType.GiantZ) >= 1);
    }

    public void SetLife(int newLife)
    {
        life = Mathf.Max(0, newLife);
        if (life == 0 && gameObject.activeSelf)
        {
            rigidbody2D.velocity = Vector2.zero;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same jump rules as a zombie: a press early in the jump stretches it, a press in the air
    /// does nothing, and the arc is flown by BasePlayerObject.OnGameStep.
    /// </summary>
    public override bool DoJump()
    {
        if (life <= 0)
            return false;
        if (m_bJumping)
        {
            if (m_jumpTime >= 0.45f)
                return !m_canKeepJump;
            if (!m_canKeepJump)
                return false;
            m_releaseJumpTime = m_jumpTime * 1.1f;
            if (dataBinding != null)
                dataBinding.Jump2 = true;
            return true;
        }
        if (!Gameplay.Instance.IsInGround(rectTransform.anchoredPosition, rectTransform.rect.width / 2))
            return true;

        m_canKeepJump = true;
        rigidbody2D.gravityScale = 0;
        m_releaseJumpTime = 0.01f;
        isJumping = true;
        m_jumpTime = 0;
        m_beginJumpY = m_mapPos.y;
        if (dataBinding != null)
            dataBinding.Jump = true;
        return true;
    }

    public override void OnCollisionEnter2D(Collision2D coll)
    {
        if (!coll.collider.enabled || life <= 0)
            return;
        BaseObject collObject = coll.gameObject.GetComponent<BaseObject>();
        bool isLeftSide = collObject != null && IsInLeftSide(collObject);
        bool isTopSide = collObject != null && IsInTopSide(collObject);

        if (coll.gameObject.tag == "Human")
        {
            coll.gameObject.GetComponent<HumanObject>().Kill(rectTransform);
        }
        else if (coll.gameObject.tag == "Car")
        {
            VehicleObject car = coll.gameObject.GetComponent<VehicleObject>();
            if (isTopSide)
                car.SignalHasAnythingOnRoof();
            if (isLeftSide)
                car.FlipByGiantZFlame();
        }
        else if (coll.gameObject.tag == "Moving")
        {
            MovingCar movingCar = coll.gameObject.GetComponent<MovingCar>();
            if (isTopSide)
                movingCar.SignalHasAnythingOnRoof();
            if (isLeftSide)
                movingCar.FlipByGiantZFlame();
        }
        else if (coll.gameObject.tag == "Bomb")
        {
            coll.gameObject.GetComponent<BombObject>().Explosion();
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.GiantZ);
        }

        // Touching a top within 0.1 s of taking off keeps the jump; any other contact ends it.
        if (isJumping && collObject != null && isTopSide && m_jumpTime < 0.1f)
            return;
        if (isJumping && collObject != null)
            SolveLiftJump(collObject);
        EndJump();
    }
}
