/*
 * Drives a zombie that rides a balloon. Setup shows one child monster animator and turns gravity
 * off. Each OnGameStep computes a target height in map units from a parabola, turns it into a
 * one-step vertical velocity and moves the object with SetMapPos. DoJump restarts that parabola
 * from the current height. EndJump and SolveInGround mirror the elapsed time so a balloon that
 * reaches the floor climbs again. prevYPos and flyStatus together track whether the balloon is
 * rising or falling, so each turn plays one sound. Collisions kill humans and flip vehicles, and
 * moving vehicles or bombs can kill the balloon; KillOutBound removes it once it leaves the play
 * area.
 */
using DG.Tweening;
using Facebook.MiniJSON;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

public class BalloonObject : ZombieObject
{
    /// <summary>
    /// Receives the animator of the monster chosen in Setup; its balloon flags are set there and
    /// cleared each step once the bonus ends.
    /// </summary>
    DataBindingMonster dataBindingMonster;
    [SerializeField] Animator[] monsters;

    private enum FlyStatus
    {
        NONE,
        UP,
        DOWN,
    }

    /// <summary>
    /// Last direction that played a sound; NONE lets the next descent play the tap sound.
    /// </summary>
    FlyStatus flyStatus;
    bool m_bInAir;
    public GameObject lvl2Radar;
    /// <summary>
    /// Height of the previous step in map units (anchoredPosition.y / 120); float.MaxValue makes
    /// the first step after Setup count as a descent.
    /// </summary>
    private float prevYPos = float.MaxValue;

    private void Start()
    {
        Type = BonusType.Balloons;
        dataBindingMonster = GetComponent<DataBindingMonster>();
        monsters = GetComponentsInChildren<Animator>();
    }

    public override void Setup(int alignIdx, int unitId)
    {
        m_zoombieID = Gamelogic.Extensions.GLRandom.Range(0, 12);
        // Setup can run before Start has filled the array, so it is fetched here when empty.
        if (monsters.Length <= 0)
            monsters = GetComponentsInChildren<Animator>();
        base.Setup(alignIdx, unitId);
        name = "Balloon_" + m_unitId.ToString();
        // With no gravity, vertical motion comes only from the velocity OnGameStep writes each
        // step.
        this.GetComponent<Rigidbody2D>().gravityScale = 0.0f;
        m_bInAir = false;
        for (int i = 0, imax = monsters.Length; i < imax; i++)
        {
            // Only the animator at unit id modulo the count stays active: with 5 animators, unit
            // 12 shows index 2. An empty array skips the loop, so there is no modulo by zero.
            if (i == (m_unitId % imax))
            {
                monsters[i].gameObject.SetActive(true);
                if (dataBindingMonster == null)
                    dataBindingMonster = GetComponent<DataBindingMonster>();

                dataBindingMonster.ani = monsters[i];
            }
            else
            {
                monsters[i].gameObject.SetActive(false);
            }
        }

        if (dataBindingMonster != null)
        {
            dataBindingMonster.IsBalloon = true;
            dataBindingMonster.BalloonUp = true;
        }

        // The radar child is shown only from balloon bonus level 2 upward.
        lvl2Radar.SetActive(Gameplay.Instance.GetBonusLevel(BonusType.Balloons) >= 2);

        // Jump
        m_beginJumpY = rectTransform.anchoredPosition.y / 120f;
        // Resetting to float.MaxValue makes the first step read as falling, switching NONE to DOWN
        // and playing the tap sound if sound is allowed.
        prevYPos = float.MaxValue;
        flyStatus = FlyStatus.NONE;
    }
    public override bool DoJump()
    {
        // Elapsed time 0 and a previous height equal to the start, so the arc begins exactly where
        // the balloon is now.
        m_beginJumpY = rectTransform.anchoredPosition.y / 120f;
        m_jumpTime = 0;
        prevYPos = rectTransform.anchoredPosition.y / 120f;
        return true;
    }

    public override void OnCollisionEnter2D(Collision2D coll)
    {
        // Contacts whose collider is disabled are ignored entirely.
        if (!coll.collider.enabled)
            return;

        bool isLeftSide = false;
        bool isTopSide = false;
        // The side tests need a BaseObject; for anything else both stay false, so every
        // side-dependent branch below is skipped.
        BaseObject target = coll.gameObject.GetComponent<BaseObject>();
        if (target != null)
        {
            isLeftSide = IsInLeftSide(target);
            isTopSide = IsInTopSide(target);
        }

        if (coll.gameObject.tag == "Ground")
        {
            // Meeting ground from the left during a jump stops the body completely.
            if (m_bJumping && isLeftSide)
            {
                rigidbody2D.velocity = Vector2.zero;
            }
        }
        else if (coll.gameObject.tag == "Human")
        {
            LoggerUtils.Log(this.gameObject.name);
            HumanObject humanObject = coll.gameObject.GetComponent<HumanObject>();
            // Any Human touched is killed, whatever the side.
            humanObject.Kill();
        }
        else if (coll.gameObject.tag == "Car")
        {
            if (coll.contacts.Length > 0)
            {
                VehicleObject vehicle = coll.gameObject.GetComponent<VehicleObject>();
                // A roof contact is reported to the vehicle. A hit from the left goes to OnHit
                // with this unit id, and only when that returns true is it counted under the
                // statistic for the vehicle type.
                if (isTopSide)
                {
                    vehicle.SignalHasAnythingOnRoof();
                }


                if (isLeftSide)
                    if (vehicle.OnHit(this.m_unitId))
                    {
                        if( vehicle.vehicleType == VehicleType.DUST_BIN)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Balloons);
                        }
                        else if (vehicle.vehicleType == VehicleType.CAR)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Balloons);
                        }
                        else if (vehicle.vehicleType == VehicleType.BUS)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Balloons);
                        }
                        else if (vehicle.vehicleType == VehicleType.TANK)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Balloons);
                        }
                    }

            }
        }
        else if (coll.gameObject.tag == "Moving")
        {
            if (coll.contacts.Length > 0)
            {
                MovingCar car = coll.gameObject.GetComponent<MovingCar>();

                if (isLeftSide)
                {
                    // When RandomCoinCar is false, the balloon dies if spawning is done and the
                    // car is always hit. Otherwise the car is hidden and turned into gold at its
                    // position.
                    if (!Gameplay.Instance.RandomCoinCar())
                    {
                        if(isSpawnDone)
                        {
                            Gameplay.Instance.SignalKillZombie(this, car.isHelicopter ? DeathReason.Helicopter : DeathReason.MovingVehicle);
                            SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Balloon);
                        }

                        SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);
                        car.HitByPlayer();

                        // Car_ID bands pick the statistic: below 3 vehicle, 3-4 car, 5-6 bus, 7-8
                        // tank, 9 and above nothing; for example, Car_ID 4 counts a car flip.
                        if (car.Car_ID < 3)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Balloons);
                        }
                        else if (car.Car_ID < 5)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Balloons);
                        }
                        else if (car.Car_ID < 7)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Balloons);
                        }
                        else if (car.Car_ID < 9)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Balloons);
                        }
                    }
                    else
                    {
                        coll.gameObject.SetActive(false);
                        car.BuffTurnGold(coll.transform.position);
                    }

                }
            }
        }

        else if (coll.gameObject.tag == "Bomb")
        {
            BombObject bomb = coll.gameObject.GetComponent<BombObject>();

            // A normal bomb explodes, and the balloon dies and the bomb statistic counts only once
            // spawning is done; a coin roll hides the bomb and pays gold instead.
            if (!Gameplay.Instance.RandomCoinBomb())
            {
                bomb.Explosion();

                if (isSpawnDone)
                {
                    SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Balloon);
                    Gameplay.Instance.SignalKillZombie(this, DeathReason.Bomb);

                    LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB,
                        0, 
                        BonusType.Balloons
                    );
                }
            }
            else
            {
                coll.gameObject.SetActive(false);
                bomb.BuffTurnGold(coll.transform.position);
            }
        }
    }
    /// <summary>
    /// Runs when the downward ray hits: the arc time is mirrored, and prevYPos takes the drawn
    /// height so the next step compares against where the balloon really is.
    /// </summary>
    public override void SolveInGround()
    {
        EndJump();
        prevYPos = rectTransform.anchoredPosition.y / 120f;
    }
    public override void EndJump()
    {
        // Mirrors elapsed time around 0.5 s, the bottom of the arc. A time of 0.3 becomes 0.7,
        // which gives the same height on the rising half, so the balloon climbs from where it
        // stopped; times of 0.5 or more are unchanged.
        float dt = 0.5f;
        if (m_jumpTime < dt) // collide in jump
            m_jumpTime = 2 * dt - m_jumpTime;
    }
    bool IsHitDown()
    {
        // Ray of 0.1 game units straight down, against the Ground and Obstacle layers only.
        RaycastHit2D ray2d = Physics2D.Raycast(transform.position, Vector3.down, Gameplay.Instance.GameUnitScaled * 0.1f, LayerMask.GetMask("Ground", "Obstacle"));
        if (ray2d.collider != null)
            return true;
        return false;
    }
    public override void OnGameStep(float dtTime)
    {
        m_jumpTime += dtTime;
        float elapsed = m_jumpTime;
        float t = 0.5f;
        float jump = 2 * t;
        // Starting at m_beginJumpY, the height dips to m_beginJumpY - 2 at 0.5 s, returns to the
        // start at 1 s and keeps rising afterwards; at 1.5 s it would be m_beginJumpY + 6 before
        // clamping. From 2.5 the dip reaches 0.5.
        float height = m_beginJumpY - jump * (1 - (elapsed / t - 1) * (elapsed / t - 1));

        // Falling after rising, or from NONE, plays the tap sound once, and rising after falling
        // plays the up sound once; flyStatus stops either from repeating every step.
        if (prevYPos > height)
        {
            if (flyStatus == FlyStatus.UP || flyStatus == FlyStatus.NONE)
            {
                if (isAllowPlaySound)
                {
                    SFXManager.instance.PlaySound(TypeSound.Balloon_Tap);
                }
                flyStatus = FlyStatus.DOWN;
            }
        }
        else if (prevYPos < height)
        {
            if (flyStatus == FlyStatus.DOWN)
            {
                if (isAllowPlaySound)
                {
                    SFXManager.instance.PlaySound(TypeSound.Balloon_Up);
                }
                flyStatus = FlyStatus.UP;
            }
        }

        // Clamps the target to 0..2.5. Touching 0 early in the arc mirrors the time as EndJump
        // does, and reaching 2.5 resets flyStatus so the next descent sounds again.
        if (height < 0)
        {
            height = 0;
            if (m_jumpTime < t) // collide in jump
                m_jumpTime = 2 * t - m_jumpTime;
        }
        else if (height > 2.5f)
        {
            height = 2.5f;
            flyStatus = FlyStatus.NONE;
        }
        var v2 = rigidbody2D.velocity;
        // Vertical speed that closes the gap from the current map height to the target in exactly
        // one step, scaled to world units.
        v2.y = (height - m_mapPos.y) / dtTime * Gameplay.Instance.GameUnitScaled;
        // On the floor, downward speed is cancelled and the arc mirrored; prevYPos is then set
        // from the real height instead of the target.
        if (IsHitDown())
        {
            if (v2.y < 0)
            {
                v2.y = 0;
            }

            SolveInGround();
        }
        else
        {
            prevYPos = height;
        }
        rigidbody2D.velocity = v2;

        // Read updated velocity
        Vector2 newMapPos = mapPos + rigidbody2D.velocity * dtTime / Gameplay.Instance.GameUnitScaled;

        // The new position is integrated from the velocity read back from the body and clamped
        // again to 0..2.5 before it is drawn.
        if (newMapPos.y < 0)
        {
            newMapPos.y = 0;
        }
        else if (newMapPos.y > 2.5f)
            newMapPos.y = 2.5f;
        SetMapPos(newMapPos);

        KillOutBound();

        // fix loi balloon cu (tu bonus truoc chuyen sang bonus sau)
        if (Gameplay.Instance.isEndBonus && dataBindingMonster != null)
        {
            // After the bonus ends, each step pushes the binding out of balloon mode.
            dataBindingMonster.BalloonDown = true;
            dataBindingMonster.IsBalloon = false;
        }
    }

    public override void KillOutBound()
    {
        // Camera-space test that uses orthographicSize as the width; the die condition reduces to
        // x + sizeDelta.x < -orthographicSize.
        float screenWidth = Camera.main.orthographicSize;
        float halfScreenWidth = screenWidth * 0.5f;
        Vector3 monsterPosision = Camera.main.transform.InverseTransformPoint(transform.position);
        Vector3 monsterSize = rectTransform.sizeDelta;
        bool die = monsterPosision.x + monsterSize.x + halfScreenWidth < -screenWidth * 0.5f;
        // The balloon is removed when map x minus stuckWeight drops below -4 or it is off-screen.
        // Ids 6 and above are shifted down by one for the sound, so ids 5 and 6 both play DZ_5 and
        // id 11 plays DZ_10.
        if (-Gameplay.Instance.stuckWeight + mapPos.x < -4 || die)
        {
            if (m_zoombieID < 6)
                SFXManager.instance.PlaySound("DZ_" + m_zoombieID);
            else
                SFXManager.instance.PlaySound("DZ_" + (m_zoombieID - 1));
            Gameplay.Instance.SignalKillZombie(this, DeathReason.BeBlocked);
        }
        else if (mapPos.y < -4.5f)
        {
            if (m_zoombieID < 6)
                SFXManager.instance.PlaySound("DZ_" + m_zoombieID);
            else
                SFXManager.instance.PlaySound("DZ_" + (m_zoombieID - 1));
            // Dropping below -4.5 map units counts as a death in a hole.
            Gameplay.Instance.SignalKillZombie(this, DeathReason.Hole);
        }
    }
    /// <summary>
    /// Spine completion callback that returns the monster to its default animation.
    /// </summary>
    void OnAnimDone(Spine.TrackEntry trackEntry)
    {
        PlayDefaultAnim();
    }
}
