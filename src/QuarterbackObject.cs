/*
 * Runs a quarterback zombie. Each game step it steers its vertical velocity along a parabolic jump
 * arc, moves its map position by that velocity, and checks whether it has left the play area.
 * Collisions are sorted by tag: humans are killed, parked cars hit from the left are flipped, and
 * moving cars and bombs are either destroyed or turned into gold by a Gameplay roll. Landings on
 * ground play a grounding sound. After each contact the jump ends, unless it was an early landing
 * on a roof, in which case it carries on. Setup fetches components again when they are still
 * missing, because it can run before Start.
 */
using System;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class QuarterbackObject : ZombieObject
{
    public GameObject lvl2Radar;

    public UnityEngine.Rendering.SortingGroup sgKingKong;

    public DataBindingKingKong dataBindingKingkong;

    private void Start()
    {
        Type = BonusType.Quarterback;

        dataBindingKingkong = GetComponent<DataBindingKingKong>();
        sgKingKong = GetComponent<UnityEngine.Rendering.SortingGroup>();
    }

    public override void Setup(int alignIdx, int unitId)
    {
        base.Setup(alignIdx, unitId);

        if (dataBindingKingkong == null)
        {
            dataBindingKingkong = GetComponent<DataBindingKingKong>();
        }

        name = "Quarterback_" + m_unitId;

        // The extra radar is shown only from Quarterback bonus level 2 upward.
        if (Gameplay.Instance.GetBonusLevel(BonusType.Quarterback) >= 2)
            lvl2Radar.SetActive(true);
        else
            lvl2Radar.SetActive(false);

        if (sgKingKong == null)
        {
            sgKingKong = GetComponent<UnityEngine.Rendering.SortingGroup>();
        }

        // Alignment 0 draws at sorting order 7, above every other alignment at 6.
        if (alignIdx == 0)
        {
            sgKingKong.sortingOrder = 7;
        }
        else
        {
            sgKingKong.sortingOrder = 6;
        }
    }

    /// <summary>
    /// Contacts whose incoming collider is disabled are ignored. Side tests are made only against
    /// objects with a BaseObject, so other colliders count as neither left nor top.
    /// </summary>
    public override void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.enabled == false)
            return;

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
            if (m_bJumping)
            {
                // The leader or last zombie always plays the grounding sound. Otherwise it plays
                // while the zombie count is at most maxMultiSoundJump, and beyond that only when
                // this zombie is allowed to play sounds.
                if (isLeaderInList || isLaster)
                {
                    SFXManager.instance.PlaySound(TypeSound.Quarterback_Grounding);
                }
                else if (Gameplay.Instance.CountZombie() <= SFXManager.instance.maxMultiSoundJump)
                {
                    SFXManager.instance.PlaySound(TypeSound.Quarterback_Grounding);
                }
                else if (isAllowPlaySound)
                {
                    SFXManager.instance.PlaySound(TypeSound.Quarterback_Grounding);
                }

                // Ground that IsInLeftSide reports stops the zombie dead, zeroing both velocity
                // axes.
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
            // Only contacts that report at least one contact point are handled.
            if (coll.contacts.Length > 0)
            {
                VehicleObject carObject = coll.gameObject.GetComponent<VehicleObject>();

                if (isTopSide)
                {
                    carObject.SignalHasAnythingOnRoof();
                }

                if (isLeftSide)
                {
                    SlowImpact();
                    // The flip and its animation both run on the car; the animation is given this
                    // zombie's rect.
                    carObject.FlipByQuarterback();
                    carObject.PlayFlipCarAnim(rectTransform);
                }
            }

        }
        else if (coll.gameObject.tag == "Moving")
        {
            if (coll.contacts.Length > 0)
            {
                MovingCar carObject = coll.gameObject.GetComponent<MovingCar>();

                if (isTopSide)
                {
                    carObject.SignalHasAnythingOnRoof();
                }
                if (isLeftSide)
                {
                    // When RandomCoinCar succeeds, the car is not hit; it is hidden and turned
                    // into gold at its position instead.
                    if (!Gameplay.Instance.RandomCoinCar())
                    {
                        SlowImpact();
                        carObject.HitByPlayer();

                        // Every hit records a vehicle flip, then the Car_ID band may add one more
                        // action: below 5 a car, 5 or 6 a bus, 7 or 8 a tank, 9 and up nothing
                        // more. For example, Car_ID 6 records FLIP_VEHICLE and FLIP_BUS.
                        Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Quarterback);

                        if (carObject.Car_ID < 3)
                        {
                            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Quarterback);
                        }
                        else if (carObject.Car_ID < 5)
                        {
                            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Quarterback);
                        }
                        else if (carObject.Car_ID < 7)
                        {
                            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Quarterback);
                        }
                        else if (carObject.Car_ID < 9)
                        {
                            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Quarterback);
                        }
                    }
                    else
                    {
                        coll.gameObject.SetActive(false);
                        carObject.BuffTurnGold(coll.transform.position);
                    }
                }
            }

        }
        else if (coll.gameObject.tag == "Bomb")
        {
            // SlowImpact runs for every bomb contact, before the coin roll decides the bomb's
            // fate.
            SlowImpact();
            BombObject bomb = coll.gameObject.GetComponent<BombObject>();

            // A failed coin roll explodes the bomb and records it; a successful roll hides the
            // bomb and turns it into gold.
            if (!Gameplay.Instance.RandomCoinBomb())
            {
                bomb.Explosion();

                Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.Quarterback);
            }
            else
            {
                coll.gameObject.SetActive(false);
                bomb.BuffTurnGold(coll.transform.position);
            }
        }

        // For a jumping contact with a BaseObject, touching its roof within the first 0.1 s of the
        // jump counts as jumping onto it and leaves the jump running. Any other case caps upward
        // velocity, passes the obstacle to SolveLiftJump and ends the jump. Contacts without a
        // BaseObject, or made while not jumping, end the jump directly.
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
                // Only upward speed is capped: y 500 becomes 360, while 200 or any downward speed
                // is left as it is.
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
        // Very short steps are skipped, so the division by dtTime below cannot produce a huge
        // velocity.
        if (m_bJumping && dtTime > 0.01f)
        {
            m_jumpTime += dtTime;

            float time = m_jumpTime;
            // The arc lasts 0.5 s plus the release hold time.
            float jumpTime = 0.5f + m_releaseJumpTime;
  
            // The offset is zero at time 0 and at jumpTime and peaks halfway, at 1.25 × jumpTime.
            // Example: jumpTime 0.5 and time 0.25 give 2.5 × 0.25 = 0.625 map units above the
            // start. After jumpTime it turns negative, so the target keeps sinking until a contact
            // ends the jump.
            float parabola = (5f * jumpTime) * (0.25f - (time / jumpTime - 0.5f) * (time / jumpTime - 0.5f));

            float targetY = m_beginJumpY + parabola ;

            Vector2 vec2 = rigidbody2D.velocity;
            // Velocity is chosen so that the integration below (velocity × dtTime /
            // GameUnitScaled) moves y from m_mapPos.y exactly onto targetY in this step.
            vec2.y = ((targetY - m_mapPos.y)/ dtTime) * Gameplay.Instance.GameUnitScaled;
            rigidbody2D.velocity = vec2;
        }

        // Velocity is in scaled units, so it is divided by GameUnitScaled to turn it into a
        // map-unit step.
        Vector2 pos = mapPos + rigidbody2D.velocity * dtTime / Gameplay.Instance.GameUnitScaled;
        SetMapPos(pos);

        KillOutBound();
    }

    public override void KillOutBound()
    {
        // orthographicSize is used as the width, with half of it as the offset. The offscreen test
        // therefore reduces to pos.x + size.x < -orthographicSize in camera space; with size 5,
        // the sum must pass -5.
        float cameraWidth = Camera.main.orthographicSize;
        float offset = cameraWidth * 0.5f;

        Vector3 pos = Camera.main.transform.InverseTransformPoint(transform.position);
        Vector3 size = rectTransform.sizeDelta;

        bool offscreen = pos.x + size.x + offset < -cameraWidth * 0.5f;

        // Death is BeBlocked when x minus Gameplay's stuckWeight drops under -4 or the zombie is
        // offscreen. Otherwise, a fall below y -4.5 is a Hole death.
        if (-Gameplay.Instance.stuckWeight + mapPos.x < -4f || offscreen)
        {
            // Sound ids below 6 are used as they are, while ids 6 and up are lowered by one, so
            // ids 5 and 6 both play "DZ_5".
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
        else if (mapPos.y < -4.5f)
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

    public override void PlayDefaultAnim(bool bForce = false)
    {
    }

    /// <summary>
    /// A short jump also sets JumpLv1 on the data binding; a long jump only plays the sound.
    /// </summary>
    public override void PlayShortJumpAnim()
    {
        if (dataBindingKingkong != null)
        {
            dataBindingKingkong.JumpLv1 = true;
        }


        if (isAllowPlaySound)
        {
            SFXManager.instance.PlaySound(TypeSound.Quaterback_Jump);
        }
    }

    public override void PlayLongJumpAnim()
    {
        if (isAllowPlaySound)
        {
            SFXManager.instance.PlaySound(TypeSound.Quaterback_Jump);
        }
    }

    void OnAnimDone(TrackEntry trackEntry)
    {
    }

    void SlowImpact()
    {
    }
}
