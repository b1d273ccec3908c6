/*
 * Runs a rider zombie that jumps along a parabolic arc but is not killed by falling. Dropping
 * below y -2 starts a throw-up: gravity is switched off, the rider snaps under the nearest Ground,
 * Obstacle or Moving object above it, then climbs past whatever is in front until it can relaunch
 * forward. Contacts with moving cars and bombs only mark the rider dead on its data binding. The
 * kill itself is signalled later through KillByMovingCar or KillByBomb, which is why the killing
 * MovingCar is kept in a field. Setup resets the per-life flags, colliders and smoke each time it
 * runs.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class RiderZObject : ZombieObject
{
    /// <summary>
    /// Chosen in Setup; picks which move animation, "Rider_1" or "Rider_2", PlayDefaultAnim loops.
    /// </summary>
    private int riderID = 1;

    /// <summary>
    /// Set from ThowUp until OnGameStep relaunches the rider. While it is set, OnGameStep replaces
    /// the normal jump and out-of-bounds handling.
    /// </summary>
    private bool m_bThowingUp;

    private string moveAnimPrefix = "Rider_";

    public GameObject riderSmoke;

    /// <summary>
    /// Set once by ActiveSmoke and cleared again by Setup.
    /// </summary>
    bool smokeActivated;

    public GameObject lvl1Radar;

    public DataBindingRider dataBindingRider;
    private CircleCollider2D radarCol;
    private CircleCollider2D riderCol;
    /// <summary>
    /// The MovingCar from the latest moving-vehicle contact. KillByMovingCar reads it to choose the
    /// death reason.
    /// </summary>
    private MovingCar movingCar;

    private void Start()
    {
        Type = BonusType.RiderZ;

        dataBindingRider = GetComponent<DataBindingRider>();
        radarCol = GetComponentInChildren<CircleCollider2D>();
        riderCol = GetComponent<CircleCollider2D>();
    }

    public override void Setup(int alignIdx, int unitId)
    {
        base.Setup(alignIdx, unitId);

        if (dataBindingRider == null)
        {
            dataBindingRider = GetComponent<DataBindingRider>();
        }

        if (radarCol == null)
        {
            radarCol = GetComponentInChildren<CircleCollider2D>();
        }

        if (riderCol == null)
        {
            riderCol = GetComponent<CircleCollider2D>();
        }

        // The integer Random.Range excludes its upper bound, so riderID is 1 or 2.
        riderID = UnityEngine.Random.Range(1, 3);

        name = "RiderZ_" + m_unitId;
        m_bThowingUp = false;
        radarCol.enabled = true;
        riderCol.enabled = true;
        dataBindingRider.Dead = false;
        riderSmoke.gameObject.SetActive(false);
        smokeActivated = false;

        // The radar is shown from RiderZ bonus level 1 upward.
        if (Gameplay.Instance.GetBonusLevel(BonusType.RiderZ) >= 1)
            lvl1Radar.SetActive(true);
        else
            lvl1Radar.SetActive(false);
    }

    /// <summary>
    /// Starts at most one throw-up at a time: repeated calls during one return at once. Gravity
    /// stays off until OnGameStep relaunches the rider.
    /// </summary>
    public void ThowUp()
    {
        if (m_bThowingUp)
            return;

        m_bThowingUp = true;
        rigidbody2D.gravityScale = 0f;

        // The ray goes straight up from the rider, up to 1000 units, and hits only the Ground,
        // Obstacle and Moving layers.
        RaycastHit2D result = Physics2D.Raycast(this.transform.position, Vector3.up, 1000, LayerMask.GetMask("Ground", "Obstacle", "Moving"));
        if (result.collider != null)
        {
            BaseObject baseObject = result.collider.gameObject.GetComponent<BaseObject>();
            if (baseObject != null)
            {
                // anchoredPosition plus the rect minimum gives the hit object's bottom-left
                // corner; the target is then moved half the rider's width further left. Dividing
                // by 120 converts to map units, the same scale SegmentObject.SetSize uses.
                // Example: corner (600, -240), width 100 gives map position (4.58, -2).
                Vector2 targetPos = baseObject.rectTransform.anchoredPosition + new Vector2(baseObject.rectTransform.rect.xMin, baseObject.rectTransform.rect.yMin);
                targetPos.x -= rectTransform.sizeDelta.x * 0.5f;

                SetMapPos((targetPos / 120f));
            }
            // The sound plays only when the ray hits something. With no hit, the rider still stays
            // in the throw-up state without gravity.
            SFXManager.instance.PlaySound(TypeSound.Rider_ThowUp);
        }
    }

    public override void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.enabled == false)
            return;

        // Cleared on every contact but during a death, so KillByMovingCar still finds the moving
        // car that killed the rider when its death clip ends.
        if (!dataBindingRider.Dead)
            movingCar = null;
        bool isLeftSide = false;
        bool isTopSide = false;

        BaseObject baseObject = coll.gameObject.GetComponent<BaseObject>();
        if (baseObject != null)
        {
            isLeftSide = IsInLeftSide(baseObject);
            isTopSide = IsInTopSide(baseObject);
        }

        if (coll.gameObject.tag == "Ground")
        {
            // Each ground contact made while jumping is logged. Ground that IsInLeftSide reports
            // stops the rider dead.
            if (m_bJumping)
            {
                LoggerUtils.LogError("Ground " + gameObject.name);
                if (isLeftSide)
                {
                    rigidbody2D.velocity = Vector2.zero;
                }
            }
        }
        else if (coll.gameObject.tag == "Human")
        {
            HumanObject humanObject = coll.gameObject.GetComponent<HumanObject>();
            humanObject.Kill(null);
        }
        else if (coll.gameObject.tag == "Car")
        {
            if (coll.contacts.Length > 0)
            {
                VehicleObject carObject = coll.gameObject.GetComponent<VehicleObject>();

                if (isTopSide)
                {
                    carObject.SignalHasAnythingOnRoof();
                }

                if (isLeftSide)
                {
                    // Statistics are recorded only when OnHit returns true, and vehicleType picks
                    // which action is recorded.
                    if (carObject.OnHit(m_unitId))
                    {
                        if (carObject.vehicleType == VehicleType.DUST_BIN)
                        {
                            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.RiderZ);
                        }
                        else if (carObject.vehicleType == VehicleType.CAR)
                        {
                            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.RiderZ);
                        }
                        else if (carObject.vehicleType == VehicleType.BUS)
                        {
                            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.RiderZ);
                        }
                        else if (carObject.vehicleType == VehicleType.TANK)
                        {
                            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.RiderZ);
                        }
                    }
                }

            }
        }
        else if (coll.gameObject.tag == "Moving")
        {
            if (coll.contacts.Length > 0)
            {
                // Stored in the field, not a local, so KillByMovingCar can still read it after the
                // rider is marked dead.
                movingCar = coll.gameObject.GetComponent<MovingCar>();

                if (isTopSide)
                {
                    movingCar.SignalHasAnythingOnRoof();
                }
                if (isLeftSide)
                {
                    // A failed coin roll kills the rider. Dead keeps movingCar from being cleared
                    // on later contacts, DieCar is raised on the binding, and the car takes the
                    // hit. A successful roll turns the car into gold, and the rider carries on.
                    if (!Gameplay.Instance.RandomCoinCar())
                    {
                        SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Rider);
                        SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);

                        dataBindingRider.Dead = true;
                        if (dataBindingRider != null)
                        {
                            dataBindingRider.DieCar = true;
                        }
                        movingCar.HitByPlayer();

                        // Car_ID bands: below 3 records a vehicle flip, 3 or 4 a car, 5 or 6 a
                        // bus, 7 or 8 a tank, and 9 and up nothing. For example, Car_ID 4 records
                        // FLIP_CAR only.
                        if (movingCar.Car_ID < 3)
                        {
                            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.RiderZ);
                        }
                        else if (movingCar.Car_ID < 5)
                        {
                            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.RiderZ);
                        }
                        else if (movingCar.Car_ID < 7)
                        {
                            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.RiderZ);
                        }
                        else if (movingCar.Car_ID < 9)
                        {
                            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.RiderZ);
                        }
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
            BombObject bomb = coll.gameObject.GetComponent<BombObject>();

            // A failed coin roll explodes the bomb, marks the rider dead with DieBomb and records
            // the bomb. A successful roll turns the bomb into gold, and the rider continues.
            if (!Gameplay.Instance.RandomCoinBomb())
            {
                SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Rider);

                bomb.Explosion();
                dataBindingRider.Dead = true;
                if (dataBindingRider != null)
                {
                    dataBindingRider.DieBomb = true;
                }
                radarCol.enabled = true;
                riderCol.enabled = true;

                Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.RiderZ);
            }
            else
            {
                coll.gameObject.SetActive(false);
                bomb.BuffTurnGold(coll.transform.position);
            }
        }

        // A roof contact within the first 0.1 s of a jump keeps the jump going. Any other contact
        // with a BaseObject caps upward speed at 360, lifts via SolveLiftJump and ends the jump.
        // Contacts without a BaseObject, or made while not jumping, end the jump directly.
        if (isJumping && baseObject != null)
        {
            bool isJumpToTop = false;

            if (isTopSide && m_jumpTime < 0.1f)
            {
                isJumpToTop = true;
            }
            if (isJumping == true && isJumpToTop == false)
            {
                var vec2 = rigidbody2D.velocity;
                if (vec2.y > 360f)
                {
                    vec2.y = 360f;
                    rigidbody2D.velocity = vec2;
                }
            }

            if (isJumpToTop == false)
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

    public override void OnGameStep(float dtTime)
    {
        // The throw-up phase picks one of three moves each step, and the return at its end skips
        // the jump arc and KillOutBound entirely.
        if (m_bThowingUp)
        {
            // While something is found in front, the rider stays aligned with that object's
            // left-edge target and rises 3 × speed map units per second. Example: speed 1 and
            // dtTime 0.02 raise y by 0.06.
            BaseObject baseObject = FindFrontObject(0, 0.2f);
            if (baseObject != null)
            {
                rigidbody2D.gravityScale = 0f;
                rigidbody2D.velocity = new Vector2(0, Gameplay.Instance.GameUnitScaled * 2f * Gameplay.Instance.GetCurrenMoveXSpeed());

                Vector2 targetPos = baseObject.rectTransform.anchoredPosition + new Vector2(baseObject.rectTransform.rect.xMin, baseObject.rectTransform.rect.yMin);
                targetPos.x -= rectTransform.sizeDelta.x * 0.5f;

                Vector2 pos = mapPos;
				pos.x = targetPos.x / 120f;
				float dt = dtTime * 3f * Gameplay.Instance.GetCurrenMoveXSpeed();
                pos.y += dt;

                SetMapPos(pos);
            }
            else if (mapPos.y >= 0)
            {
                m_bThowingUp = false;
                rigidbody2D.gravityScale = Gameplay.Instance.GameUnitScaled;
                EndJump();

                rigidbody2D.velocity = new Vector2( (1.5f * Gameplay.Instance.GetCurrenMoveXSpeed()) * Gameplay.Instance.GameUnitScaled , 3 * Gameplay.Instance.GameUnitScaled);
            }
            else
            {
                // Below y 0 with nothing in front, the rider keeps its velocity and also drifts up
                // and right by 3 × speed × dtTime on each axis.
                Vector2 pos = mapPos + rigidbody2D.velocity * dtTime / Gameplay.Instance.GameUnitScaled;
				float dt = dtTime * 3f * Gameplay.Instance.GetCurrenMoveXSpeed();
				pos.x += dt;
				pos.y += dt;

				SetMapPos(pos);
            }
            return;
        }

        if (m_bJumping && dtTime > 0.01f)
        {
            m_jumpTime += dtTime;

            float time = m_jumpTime;
            // The rider's arc lasts 0.6 s plus the release time. With no hold, it peaks at 5 × 0.6
            // × 0.25 = 0.75 map units at 0.3 s.
            float jumpTime = 0.6f + m_releaseJumpTime;
            float parabola = (5f * jumpTime) * (0.25f - (time / jumpTime - 0.5f) * (time / jumpTime - 0.5f));

            float targetY = m_beginJumpY + parabola;

            Vector2 vec2 = rigidbody2D.velocity;
            // Velocity is chosen so that the integration below lands y on targetY in this step.
            vec2.y = ((targetY - m_mapPos.y) / dtTime) * Gameplay.Instance.GameUnitScaled;
            rigidbody2D.velocity = vec2;
        }

        Vector2 pos2 = mapPos + rigidbody2D.velocity * dtTime / Gameplay.Instance.GameUnitScaled;
        SetMapPos(pos2);

        KillOutBound();
    }

    public override void KillOutBound()
    {
        float cameraWidth = Camera.main.orthographicSize;
        float offset = cameraWidth * 0.5f;

        Vector3 pos = Camera.main.transform.InverseTransformPoint(transform.position);
        Vector3 size = rectTransform.sizeDelta;

        // This reduces to pos.x + size.x < -orthographicSize in camera space.
        bool offscreen = pos.x + size.x + offset < -cameraWidth * 0.5f;

        if (-Gameplay.Instance.stuckWeight + mapPos.x < -4f || offscreen)
        {
            if (m_zoombieID < 6)
            {
                SFXManager.instance.PlaySound("DZ_" + m_zoombieID);
            }
            else
            {
                SFXManager.instance.PlaySound("DZ_" + (m_zoombieID - 1));
            }
            SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Rider);
            Gameplay.Instance.SignalKillZombie(this, DeathReason.BeBlocked);
        }
        else if (mapPos.y < -2f)
        {
            ThowUp();
        }
    }

    public override void PlayDefaultAnim(bool bForce = false)
    {
        if (skeletonAnimation == null)
            return;

        // Unless forced, the move loop is restarted only when the current track-0 animation's name
        // does not contain "Move". This keeps a running move clip from being cut off.
        if (bForce || !skeletonAnimation.AnimationState.GetCurrent(0).Animation.Name.Contains("Move"))
        {
            PlayAnim(moveAnimPrefix + riderID, true, null);
        }
    }

    public override void PlayShortJumpAnim()
    {

        if (dataBindingRider != null)
        {
            dataBindingRider.Jump = true;
        }

        if (IsAllowPlaySound)
        {
            SFXManager.instance.PlaySound(TypeSound.Rider_Jump);
        }
    }

    public override void PlayLongJumpAnim()
    {
        if (dataBindingRider != null)
        {
            dataBindingRider.Jump2 = true;
        }

        if (IsAllowPlaySound)
        {
            SFXManager.instance.PlaySound(TypeSound.Rider_Jump);
        }
    }

    /// <summary>
    /// Only the flag is recorded, and only on the first call; this method does not touch
    /// riderSmoke.
    /// </summary>
    public void ActiveSmoke()
    {
        if (smokeActivated)
            return;

        smokeActivated = true;
    }

    /// <summary>
    /// After a clip completes, the rider returns to its move loop, unless a move clip is already
    /// playing.
    /// </summary>
    void OnAnimDone(TrackEntry track)
    {
        PlayDefaultAnim();
    }

    public void KillByBomb()
    {
        Gameplay.Instance.SignalKillZombie(this, DeathReason.Bomb);
    }

    public void KillByMovingCar()
    {
        if (movingCar != null)
        {
            // A helicopter counts as a Helicopter death and any other moving car as MovingVehicle.
            // Nothing is signalled when no car was recorded.
            Gameplay.Instance.SignalKillZombie(this, movingCar.isHelicopter ? DeathReason.Helicopter : DeathReason.MovingVehicle);
        }
    }
}
