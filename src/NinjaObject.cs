/*
 * Runs a ninja zombie unit. Setup resets it when it spawns, and DoJump starts or extends a jump.
 * OnGameStep moves the ninja by its rigidbody velocity, shaping that velocity into a parabolic
 * jump arc. OnCollisionEnter2D handles contact with ground, humans, cars, moving cars and bombs,
 * with outcomes set by the Ninja bonus level and by Gameplay's coin rolls. Death goes through
 * DieWithReason, which sets DataBindingNinja animation flags; OnDieDone or KillOutBound then
 * report the kill to Gameplay. The jump fields shared with the base class (m_bJumping, isJumping,
 * m_jumpTime, m_releaseJumpTime, m_canKeepJump) link DoJump, OnGameStep and the collision handler.
 */
using UnityEngine;

public class NinjaObject : ZombieObject
{
    /// <summary>
    /// Set from the ground test when a jump starts. A jump taken from the ground therefore allows
    /// one more jump in the air, and that air jump sets it back to false.
    /// </summary>
    private bool m_bCanAirJump = false;

    public BoxCollider2D radarObject;

    public DataBindingNinja dataBindingNinja;
    private CircleCollider2D bodyCol;
    private UnityEngine.Rendering.SortingGroup sgNinja;

    void Start () {
        Type = BonusType.Ninja;
        dataBindingNinja = GetComponent<DataBindingNinja>();
        bodyCol = GetComponent<CircleCollider2D>();
        sgNinja = GetComponent<UnityEngine.Rendering.SortingGroup>();
    }
    /// <summary>
    /// Setup can run before Start on a freshly created object, so it fetches any component that is
    /// still missing before using it.
    /// </summary>
    public override void Setup(int alignIdx, int unitId) {
        base.Setup(alignIdx, unitId);

        if(dataBindingNinja == null)
        {
            dataBindingNinja = GetComponent<DataBindingNinja>();
        }
        if (bodyCol == null)
        {
            bodyCol = GetComponent<CircleCollider2D>();
        }
        if (sgNinja == null)
        {
            sgNinja = GetComponent<UnityEngine.Rendering.SortingGroup>();
        }

        bodyCol.enabled = true;
        if (radarObject != null) {
            radarObject.enabled = true;
        }

        name = "Ninja_" + m_unitId.ToString();

        // The radar is shown only when the Ninja bonus level is at least 1 and the roll passes;
        // otherwise it stays inactive.
        if (radarObject != null) {
            radarObject.gameObject.SetActive(false);

            if (Gameplay.Instance.GetBonusLevel(BonusType.Ninja) >= 1) {
                int roll = Gamelogic.Extensions.GLRandom.Range(1, 100);

                if (roll < 100) {
                    radarObject.gameObject.SetActive(true);
                }
            }
        }

        // Alignment 0 gets sorting order 7, so it draws above the other alignment, which gets 6.
        if(alignIdx == 0) {
            sgNinja.sortingOrder = 7;
        } else {
            sgNinja.sortingOrder = 6;
        }

        dataBindingNinja.Dead = false;
        hasBeenKilled = false;
    }

    public override void OnCollisionEnter2D(Collision2D coll)
    {
        // Ignores collisions once the ninja has been killed, and ignores colliders that are
        // already disabled. Destroyed moving cars disable their box collider, so they no longer
        // react.
        if(hasBeenKilled == true) {
            return;
        }

        if (coll.collider.enabled == false) {
            return;
        }

        bool insideLeftCollider = false;
        bool insideTopCollider = false;
        

        // The left and top side tests come from the base class. Both stay false for any object
        // without a BaseObject, so the jump handling at the end then falls through to EndJump.
        BaseObject baseObject = coll.gameObject.GetComponent<BaseObject>();
        if (null != baseObject) {
            insideLeftCollider = IsInLeftSide(baseObject);

            insideTopCollider = IsInTopSide(baseObject);
        }
        

        if (coll.gameObject.tag == "Ground") {
            // Hitting ground from the left side while jumping stops all motion.
            if (m_bJumping == true && insideLeftCollider == true) {
                rigidbody2D.velocity = Vector2.zero;
            }
        } else if (coll.gameObject.tag == "Human") {
            HumanObject human = coll.gameObject.GetComponent<HumanObject>();
            human.KillByNinja();
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null, BonusType.Ninja);
        } else if (coll.gameObject.tag == "Car") {
            if (coll.contacts.Length > 0) {
                VehicleObject vehicle = coll.gameObject.GetComponent<VehicleObject>();

                if (insideTopCollider == true) {
                    vehicle.SignalHasAnythingOnRoof();
                }

                if (insideLeftCollider == true) {
                    // Normal cars are handled here only below bonus level 2. The flip statistic is
                    // recorded only when OnHit reports a hit.
                    if (Gameplay.Instance.GetBonusLevel(BonusType.Ninja) < 2) {
                        if(vehicle.OnHit(m_unitId))
                        {
                            if (vehicle.vehicleType == VehicleType.DUST_BIN)
                            {
                                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Ninja);
                            }
                            else if (vehicle.vehicleType == VehicleType.CAR)
                            {
                                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Ninja);
                            }
                            else if (vehicle.vehicleType == VehicleType.BUS)
                            {
                                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Ninja);
                            }
                            else if (vehicle.vehicleType == VehicleType.TANK)
                            {
                                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Ninja);
                            }

                            LoggerUtils.LogError("Ninja: Hit normal");
                        }
                    }
                }
            }
        } else if (coll.gameObject.tag == "Moving") {
            if (coll.contacts.Length > 0) {
                LoggerUtils.LogError("collide moving: " + gameObject.name);

                MovingCar movingCar = coll.gameObject.GetComponent<MovingCar>();

                if (insideTopCollider == true) {
                    movingCar.SignalHasAnythingOnRoof();
                }

                if (insideLeftCollider == true) {
                    // If Gameplay's coin roll for the car succeeds, the car turns into a diamond
                    // instead. Otherwise, at bonus level 2 or higher the ninja cuts the car and
                    // survives. Below level 2 the car is flipped but the ninja dies.
                    if (Gameplay.Instance.RandomCoinCar() == false) {
                        
                        if (Gameplay.Instance.GetBonusLevel(BonusType.Ninja) >= 2) {
                            if (dataBindingNinja != null)
                            {
                                dataBindingNinja.CollideCar = true;
                            }
                            
                            movingCar.CutToPiecesByNinja();
                            SFXManager.instance.PlaySound(TypeSound.Slash_Car_4);
                        } else {
                            movingCar.HitByPlayer();

                            SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Ninja);
                            SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);
                            
                            if (movingCar.Car_ID < 3)
                            {
                                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Ninja);
                            }
                            else if (movingCar.Car_ID < 5)
                            {
                                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Ninja);
                            }
                            else if (movingCar.Car_ID < 7)
                            {
                                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Ninja);
                            }
                            else if(movingCar.Car_ID < 9)
                            {
                                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Ninja);
                            }

                            // The death reason depends on whether the moving car reports itself as
                            // a helicopter.
                            DieWithReason(movingCar.isHelicopter ? DeathReason.Helicopter : DeathReason.MovingVehicle);
                        }
                    } else {
                        coll.gameObject.SetActive(false);
                        movingCar.BuffTurnGold(coll.transform.position);
                    }
                }
            }
        } else if (coll.gameObject.tag == "Bomb") {
            bool hasEscape = false;
            BombObject bomb = coll.gameObject.GetComponent<BombObject>();

            // If the bomb coin roll fails, at bonus level 1 or higher the ninja cuts the bomb and
            // escapes. Below that level the ninja dies, and the bomb explodes below.
            if (Gameplay.Instance.RandomCoinBomb() == false) {
                if (Gameplay.Instance.GetBonusLevel(BonusType.Ninja) >= 1) {
                    if (dataBindingNinja != null) {
                        dataBindingNinja.CollideCar = true;
                    }


                    SFXManager.instance.PlaySound(TypeSound.Slash_Car_4);
                    bomb.CutByNinja();

                    hasEscape = true;

                    LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.Ninja);
                } else {
                    DieWithReason(DeathReason.Bomb);

                    SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Ninja);
                }
            } else {
                hasEscape = true;
                bomb.BuffTurnGold(coll.transform.position);
            }

            if (hasEscape == false) {
                coll.gameObject.GetComponent<BombObject>().Explosion();
            }
        }

        if (isJumping == true && baseObject != null)
        {
            bool isDefaultMode = false;

            // Touching the top of an object within the first 0.1 s of a jump counts as just
            // leaving that roof, so the jump carries on. Any other contact caps upward velocity at
            // 360, applies the lift and ends the jump.
            if (insideTopCollider == true && m_jumpTime < 0.1f)
            {
                isDefaultMode = true;
            }

            if (isJumping == true && isDefaultMode == false)
            {
                Vector2 velocity = rigidbody2D.velocity;
                if (velocity.y > 360)
                {
                    velocity.y = 360;
                }

                rigidbody2D.velocity = velocity;
            }

             if (isDefaultMode == false) {
                SolveLiftJump(baseObject);
                EndJump();
            }
            
        } else {
            EndJump();
        }
    }
    /// <summary>
    /// Returns false once the ninja is killed. Otherwise it extends a held jump, starts a ground
    /// jump, or starts the single air jump.
    /// </summary>
    public override bool DoJump() {
        if (hasBeenKilled == true) {
            return false;
        }

        // Holding jump within the first 0.45 s stretches the arc. For example, at m_jumpTime 0.3
        // the release time becomes 0.33, so the arc lasts 0.6 + 0.33 = 0.93 s.
        if (true == m_bJumping && m_jumpTime < 0.45f && m_canKeepJump == true) {
            m_releaseJumpTime = 1.1f * m_jumpTime;
            return true;
        }

        bool isInGround = Gameplay.Instance.IsInGround(rectTransform.anchoredPosition, rectTransform.rect.width / 2.0f);

        bool isSecondJump = false;

        // After spawning, a ninja that is in the air with no air jump left does not jump; it
        // returns the negation of m_canKeepJump.
        if(isSpawnDone == true && isInGround == false && m_bCanAirJump == false) {
            return !m_canKeepJump;
        }
        

        if (false == m_bJumping || m_bCanAirJump == true) {
            m_bCanAirJump = isInGround;

            if (isJumping == true) {
                if (isAllowPlaySound == true)
                {
                    SFXManager.instance.PlaySound(TypeSound.Ninja_Double_Jump);
                }
                
                isSecondJump = true;

                PlayLongJumpAnim();
            }

            m_canKeepJump = true;
            // Gravity is switched off because OnGameStep computes the vertical motion of the jump
            // directly.
            rigidbody2D.gravityScale = 0;

            // A fresh jump starts with the shortest arc, 0.6 + 0.01 = 0.61 s, until a held DoJump
            // extends it.
            m_releaseJumpTime = 0.01f;

            isJumping = true;

            m_jumpTime = 0;
            m_beginJumpY = m_mapPos.y;

            if (false == isSecondJump) {
                if (isAllowPlaySound == true)
                {
                    SFXManager.instance.PlaySound(TypeSound.Ninja_Jump);
                }
                
                PlayShortJumpAnim();
            }
        }

        return true;
    }

     public override void OnGameStep(float dtTime) {
        // The dtTime guard keeps the velocity division below from using a very small step. The arc
        // time T is recomputed on every step, so a release time extended mid-jump lengthens the
        // arc.
        if (m_bJumping == true && dtTime > 0.01f) {
            m_jumpTime += dtTime;

            float jumpTime = m_jumpTime;
            float totalTime = 0.6f + m_releaseJumpTime;
            float totalHeight = ((m_bCanAirJump == false) ? 5.5f : 5.5f) * totalTime;
            // The height follows a parabola that is 0 at t = 0 and at t = T, and peaks at a
            // quarter of totalHeight at t = T/2. With T = 0.61 the total height is 3.355, so the
            // peak is about 0.84 map units above the start.
            float height = m_beginJumpY + totalHeight * (0.25f - (jumpTime / totalTime - 0.5f) * (jumpTime / totalTime - 0.5f));

            Vector2 velocity = rigidbody2D.velocity;

            // The velocity is set so that the move below, which multiplies by dtTime and divides
            // by GameUnitScaled, lands exactly on the computed height.
            velocity.y = ((height - m_mapPos.y) / dtTime) * Gameplay.Instance.GameUnitScaled;

            rigidbody2D.velocity = velocity;
        }

        Vector2 newPos = mapPos + rigidbody2D.velocity * dtTime / Gameplay.Instance.GameUnitScaled;
        SetMapPos(newPos);

        KillOutBound();
    }

    /// <summary>
    /// Kills the ninja when it falls behind by more than 4 map units (after subtracting
    /// stuckWeight) or leaves the camera on the left. It also kills the ninja when it falls below y
    /// = -4.5 into a hole.
    /// </summary>
    public override void KillOutBound() {
        float cameraSize = Camera.main.orthographicSize;
        float radius = cameraSize * 0.5f;

        Vector3 pos = Camera.main.transform.InverseTransformPoint(transform.position);
        Vector3 size = rectTransform.sizeDelta;
        // The test is in camera-local space. With orthographicSize 5 the radius is 2.5, so the
        // ninja counts as out when x plus width is below -5.
        bool isOut = pos.x + size.x + radius < -cameraSize * 0.5f;

        if (-Gameplay.Instance.stuckWeight + mapPos.x < -4 || isOut) {

            // Death sounds are named by zombie ID; IDs of 6 or more use the previous number, so ID
            // 7 plays "DZ_6".
            if(m_zoombieID < 6) {
                SFXManager.instance.PlaySound("DZ_" + m_zoombieID);
            } else {
                SFXManager.instance.PlaySound("DZ_" + (m_zoombieID - 1));
            }

            Gameplay.Instance.SignalKillZombie(this, DeathReason.BeBlocked);
        } else if (mapPos.y < -4.5f) {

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

    public override void PlayDefaultAnim(bool bForce = false) {
        if (null == skeletonAnimation || true == hasBeenKilled) {
            return;
        }

        // Starts the looping Move animation unless the animation on track 0 already has "Move" in
        // its name, or when bForce is set.
        if (true == bForce || (false == skeletonAnimation.AnimationState.GetCurrent(0).Animation.Name.Contains("Move"))) {
            PlayAnim("Move", true);
        }
    }
    public override void PlayShortJumpAnim() {
        if (dataBindingNinja != null) {
            dataBindingNinja.Jump = true;
        }
    }

    public override void PlayLongJumpAnim() {
        if (dataBindingNinja != null) {
            dataBindingNinja.Jump2 = true;
        }
    }

    /// <summary>
    /// Does nothing until spawning is done. A bomb death sets the bomb-death flag, and every other
    /// reason uses the car-death flag. The kill is reported later through OnDieDone.
    /// </summary>
    protected override void DieWithReason(DeathReason reason) {
        if (false == isSpawnDone) {
            return;
        }

        bodyCol.enabled = false;
        if (radarObject != null) {
            radarObject.enabled = false;
        }
        hasBeenKilled = true;
        killedReason = reason;

        SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Ninja);

        if (DeathReason.Bomb == reason) {
            if (dataBindingNinja != null) {
                dataBindingNinja.Dead = true;
                dataBindingNinja.DieBomb = true;
            }
        } else {
            LoggerUtils.LogError("Ninja Die Moving Car");
            if (dataBindingNinja != null) {
                dataBindingNinja.Dead = true;
                dataBindingNinja.DieCar = true;
            }
        }
    }

    /// <summary>
    /// Both overloads report the stored killedReason to Gameplay. This one takes a Spine track
    /// entry, and the overload below takes no arguments.
    /// </summary>
    protected override void OnDieDone(Spine.TrackEntry trackEntry) {

        Gameplay.Instance.SignalKillZombie(this, killedReason);
    }

    public void OnDieDone() {
        Gameplay.Instance.SignalKillZombie(this, killedReason);
    }

    public void ThrowShuriken() {

    }

    /// <summary>
    /// Takes a Spine track entry and returns the ninja to its default move animation.
    /// </summary>
    private void OnAnimDone(Spine.TrackEntry trackEntry) {

        PlayDefaultAnim();
    }
}
