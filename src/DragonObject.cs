/*
 * A player-side unit of type Dragon, built on ZombieObject, that flies by setting its Rigidbody2D
 * velocity along a scripted parabola instead of using gravity. DoJump starts or extends a jump,
 * and OnGameStep advances it each step and moves the map position. A collision other than an early
 * landing on top, or a two-second timeout, calls EndJump, which restores gravity. Collisions are
 * sorted by tag, so humans get KillByGhost, cars are flipped or hit, and moving vehicles and bombs
 * either kill the dragon or turn to gold. KillOutBound removes the dragon when it falls behind or
 * drops below the map.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class DragonObject : ZombieObject
{
    public GameObject ghostFlame_Trigger;
    public DragonController dragonController;

    CircleCollider2D circleDragonCol;
    CircleCollider2D circleBodyDraCol;
    BoxCollider2D radarCol;
    MovingCar movingCar;

    public BoxCollider2D RadarCol
    {
        get
        {
            return radarCol;
        }
    }
    DataBindingGhost dataBindingGhost;
    bool m_bInAir;

    void Start()
    {
        Type = BonusType.Dragon;
        dataBindingGhost = GetComponent<DataBindingGhost>();
        circleDragonCol = GetComponent<CircleCollider2D>();
        circleBodyDraCol = GetComponentInChildren<CircleCollider2D>();
        radarCol = GetComponentInChildren<BoxCollider2D>();
    }

    /// <summary>
    /// The null checks fetch the references here as well, since Start may not have run yet when
    /// Setup is called. The radar collider is enabled only for alignIdx 0. Gravity starts at zero,
    /// so the dragon holds its height until a jump ends.
    /// </summary>
    public override void Setup(int alignIdx, int unitId)
    {
        base.Setup(alignIdx, unitId);

        if (dataBindingGhost == null)
        {
            dataBindingGhost = GetComponent<DataBindingGhost>();
        }
        if (circleDragonCol == null)
        {
            circleDragonCol = GetComponent<CircleCollider2D>();
        }
        if (circleBodyDraCol == null)
        {
            circleBodyDraCol = GetComponentInChildren<CircleCollider2D>();
        }
        if (radarCol == null)
        {
            radarCol = GetComponentInChildren<BoxCollider2D>();
        }

        circleDragonCol.enabled = true;
        circleBodyDraCol.enabled = true;
        if (alignIdx == 0)
        {
            radarCol.enabled = true;
        }
        else
        {
            radarCol.enabled = false;
        }
        name = "Dragon_" + m_unitId;
        this.GetComponent<Rigidbody2D>().gravityScale = 0.0f;
        m_bInAir = false;
    }

    /// <summary>
    /// A repeat press within the first 0.45 s of a jump extends it while m_canKeepJump holds,
    /// setting the release time to 110% of the time so far (0.3 s gives 0.33). Otherwise a fresh
    /// jump starts from the current height with the minimal 0.01 release time.
    /// </summary>
    public override bool DoJump()
    {
        if (m_bJumping && m_jumpTime < 0.45f)
        {
            if (m_canKeepJump)
            {
                m_releaseJumpTime = m_jumpTime * 1.1f;
                return true;
            }
            else
            {
                return false;
            }
        }
        GetComponent<Rigidbody2D>().gravityScale = 0;
        m_releaseJumpTime = 0.01f;
        m_canKeepJump = true;
        isJumping = true;
        m_jumpTime = 0;
        m_beginJumpY = m_mapPos.y;
        return true;
    }
    public override void OnCollisionEnter2D(Collision2D coll)
    {
        if (!coll.collider.enabled)
        {
            return;
        }
        // Cleared on every collision, so it refers only to a Moving object hit by this collision.
        movingCar = null;
        bool isLeftSideCol = false;
        bool isUpperSideCol = false;
        BaseObject baseObject = coll.gameObject.GetComponent<BaseObject>();
        if (baseObject != null)
        {
            isLeftSideCol = IsInLeftSide(baseObject);
            isUpperSideCol = IsInTopSide(baseObject);
        }

        if (coll.gameObject.tag == "Ground")
        {
            // A side hit against ground while jumping stops all motion instead of letting the body
            // slide along it.
            if (m_bJumping && isLeftSideCol)
            {
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            }
        }
        else if (coll.gameObject.tag == "Human")
        {
            var human = coll.gameObject.GetComponent<HumanObject>();
            human.KillByGhost(GetComponentInParent<RectTransform>());
        }
        else if (coll.gameObject.tag == "Car")
        {
            if (coll.contacts.Length > 0)
            {
                var car = coll.gameObject.GetComponent<VehicleObject>();
                if (isLeftSideCol)
                {
                    int count = Gameplay.Instance.CountZombie();

                    // At Dragon level 3 or higher the car is flipped outright. Below that, OnHit
                    // is tried with each index up to CountZombie, and the first success records a
                    // flip statistic for the vehicle type and stops the loop.
                    if (Gameplay.Instance.GetBonusLevel(BonusType.Dragon) >= 3)
                    {
                        car.FlipByGhostBlow(rectTransform);
                    }
                    else
                    {
                        if (dataBindingGhost != null)
                        {
                            dataBindingGhost.CollideCarLv1 = true;
                        }

                        for (int i = 0; i < count; ++i)
                        {
                            if (car.OnHit(i, this))
                            {
                                if (car.vehicleType == VehicleType.DUST_BIN)
                                {
                                    LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Dragon);
                                }
                                else if (car.vehicleType == VehicleType.CAR)
                                {
                                    LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Dragon);
                                }
                                else if (car.vehicleType == VehicleType.BUS)
                                {
                                    LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Dragon);
                                }
                                else if (car.vehicleType == VehicleType.TANK)
                                {
                                    LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Dragon);
                                }

                                break;
                            }
                        }
                    }
                }
            }
        }
        else if (coll.gameObject.tag == "Moving")
        {
            if (coll.contacts.Length > 0)
            {
                movingCar = coll.gameObject.GetComponent<MovingCar>();
                if (isLeftSideCol)
                {
                    // When RandomCoinCar succeeds, the vehicle is turned to gold and hidden
                    // instead. Otherwise, below level 3 the dragon dies to it once spawning is
                    // done, and HitByPlayer runs at any level.
                    if (!Gameplay.Instance.RandomCoinCar())
                    {
                        if (Gameplay.Instance.GetBonusLevel(BonusType.Dragon) < 3)
                        {
                            SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);
                            if (isSpawnDone)
                            {
                                Gameplay.Instance.SignalKillZombie(this, movingCar.isHelicopter ? DeathReason.Helicopter : DeathReason.MovingVehicle);
                            }
                        }
                        movingCar.HitByPlayer();
                    }
                    else
                    {
                        coll.gameObject.SetActive(false);
                        movingCar.BuffTurnGold(coll.transform.position);
                    }
                }
            }
        }
        else if (coll.gameObject.tag == "Bomb")
        {
            var bomb = coll.gameObject.GetComponent<BombObject>();
            // Unlike moving vehicles, a bomb kills the dragon at every bonus level unless it turns
            // to gold.
            if (!Gameplay.Instance.RandomCoinBomb())
            {
                bomb.Explosion();
                if (isSpawnDone)
                {
                    Gameplay.Instance.SignalKillZombie(this, DeathReason.Bomb);
                }
            }
            else
            {
                coll.gameObject.SetActive(false);
                bomb.BuffTurnGold(coll.transform.position);
            }
        }

        // A contact on an object's upper side within the first 0.1 s counts as landing on top, and
        // the jump carries on. Any other contact caps upward speed at 360, applies SolveLiftJump
        // and ends the jump. A collision with no BaseObject, or one made while not jumping, ends
        // the jump at once.
        if (isJumping && baseObject != null)
        {
            bool isLandOnTop = false;
            if (isUpperSideCol && m_jumpTime < 0.1f)
            {
                isLandOnTop = true;
            }
            if (isJumping && !isLandOnTop)
            {
                Vector2 velocity = GetComponent<Rigidbody2D>().velocity;
                if (velocity.y > 360f)
                {
                    velocity.y = 360f;
                }
                GetComponent<Rigidbody2D>().velocity = velocity;
            }
            if (!isLandOnTop)
            {
                SolveLiftJump(baseObject);
                EndJump();
            }
        }
        else
        {
            EndJump();
        }
    }
    public void SignalKillVehicle()
    {

    }

    public override void EndJump()
    {
        if (isJumping)
        {
            isJumping = false;
            GetComponent<Rigidbody2D>().gravityScale = Gameplay.Instance.GameUnitScaled;
            // A jump counts as high when the release time passed 0.4 s, which only repeat presses
            // in DoJump can reach.
            bool beHighJump = m_releaseJumpTime > 0.4f;
            Gameplay.Instance.StatisticJump(beHighJump);
        }
    }

    public override void OnGameStep(float dtTime)
    {
        if (hasBeenKilled)
            return;
        // Steps of 0.01 s or less skip the jump update, since dividing by them would produce huge
        // velocities.
        if (m_bJumping && dtTime > 0.01f)
        {
            m_jumpTime += dtTime;
            float curTime = m_jumpTime;
            float jumpOffset = 0.5f + m_releaseJumpTime;
            float jumpHeight = 4 * jumpOffset;
            // This is a parabola over duration T = 0.5 + release time that peaks at T/2, T above
            // the start. With release 0.01, T = 0.51 and the peak is 0.51 higher at 0.255 s.
            float mapy = m_beginJumpY + jumpHeight * (0.25f - (curTime / jumpOffset - 0.5f) * (curTime / jumpOffset - 0.5f));
            float maxHigh = 2.5f;
            if (mapy > maxHigh)
            {
                mapy = maxHigh;
                // If the 2.5 ceiling is hit while still rising, time is mirrored to T - t so
                // descent begins at once. For example, t = 0.2 with T = 0.51 becomes 0.31.
                if (m_jumpTime < 0.5f * jumpOffset)
                {
                    m_jumpTime = jumpOffset - m_jumpTime;
                }
            }
            // Velocity is chosen so the body covers exactly the gap to the target height within
            // this step, converted to world units by GameUnitScaled.
            GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, ((mapy - m_mapPos.y) / dtTime * Gameplay.Instance.GameUnitScaled));

            if (m_jumpTime > 2.0f)  // Stop after 2 seconds
            {
                EndJump();
            }
        }

        // The map position is advanced from the velocity by the same scaling, rather than read
        // back from the physics body.
        Vector2 fixedMapPos = mapPos + (GetComponent<Rigidbody2D>().velocity * dtTime / Gameplay.Instance.GameUnitScaled);
        SetMapPos(fixedMapPos);

        KillOutBound();
    }

    /// <summary>
    /// left is half the camera size, so the dragon counts as out on the left when its camera-local
    /// x plus its width falls below -camSize. At size 5, that is below -5. Lagging more than 4 map
    /// units behind stuckWeight kills it as BeBlocked, and dropping below -4.5 kills it as Hole.
    /// </summary>
    public override void KillOutBound()
    {
        var camSize = Camera.main.orthographicSize;
        var left = camSize * 0.5f;

        Vector3 sizeDelta = rectTransform.sizeDelta;
        Vector3 outboundLeft = Camera.main.transform.InverseTransformPoint(transform.position);
        bool isOutLeft = (outboundLeft.x + sizeDelta.x + left < -camSize * 0.5f);

        if (-Gameplay.Instance.stuckWeight + mapPos.x < -4.0f || isOutLeft)
        {
            // IDs 6 and above use the sound one lower, so IDs 5 and 6 both play DZ_5.
            if (m_zoombieID < 6)
            {
                SFXManager.instance.PlaySound("DZ_" + m_zoombieID);
            }
            else
            {
                SFXManager.instance.PlaySound("DZ_" + (m_zoombieID - 1));
            }
            Gameplay.Instance.SignalKillZombie(this, DeathReason.BeBlocked);
        }
        else if (mapPos.y < -(4.5f))
        {
            if (m_zoombieID < 6)
            {
                SFXManager.instance.PlaySound("DZ_" + m_zoombieID);
            }
            else
            {
                SFXManager.instance.PlaySound("DZ_" + (m_zoombieID - 1));
            }
            Gameplay.Instance.SignalKillZombie(this, DeathReason.Hole);
        }
    }

    /// <summary>
    /// The method returns without starting any animation in either case.
    /// </summary>
    public override void PlayDefaultAnim(bool bForce = false)
    {
        if (skeletonAnimation == null)
            return;
    }
    /// <summary>
    /// Spawns a pooled flame trigger at the radar collider's origin, parented to it and scaled by
    /// 50, so it follows the radar. This happens only when a DataBindingGhost is present.
    /// </summary>
    public void PlayGhostBlow()
    {
        if (dataBindingGhost != null)
        {
            dataBindingGhost.CollideCarLv3 = true;
            GameObject objTrigger = CFX_SpawnSystem.GetNextObject(ghostFlame_Trigger, true);
            objTrigger.transform.SetParent(radarCol.transform);
            objTrigger.transform.localPosition = Vector3.zero;
            objTrigger.transform.localScale = new Vector3(50f, 50f, 50f);
        }
    }

    /// <summary>
    /// Resets the skeleton to its setup pose and clears all tracks. The PlayDefaultAnim that
    /// follows starts nothing, so the skeleton stays in that pose.
    /// </summary>
    void OnAnimDone(TrackEntry trackEntry)
    {
        skeletonAnimation.Skeleton.SetToSetupPose();
        skeletonAnimation.AnimationState.ClearTracks();
        PlayDefaultAnim();
    }

    /// <summary>
    /// Uses the same flame trigger as PlayGhostBlow, but flags the human collision instead of the
    /// level 3 car collision.
    /// </summary>
    public void ScareHuman()
    {
        dataBindingGhost.CollideHuman = true;
        GameObject objTrigger = CFX_SpawnSystem.GetNextObject(ghostFlame_Trigger, true);
        objTrigger.transform.SetParent(radarCol.transform);
        objTrigger.transform.localPosition = Vector3.zero;
        objTrigger.transform.localScale = new Vector3(50f, 50f, 50f);
    }

    /// <summary>
    /// Restores gravity as EndJump does, but leaves the jump state and statistics alone.
    /// </summary>
    public void ResetGravityScale()
    {
        GetComponent<Rigidbody2D>().gravityScale = Gameplay.Instance.GameUnitScaled;
    }
}
