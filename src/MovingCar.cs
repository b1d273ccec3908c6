/*
 * Runs one vehicle obstacle that waits in place until the lead zombie gets near it, then scrolls
 * left at 0.6 times the current game speed. SetMoveArea resets a pooled car for reuse, and
 * OnGameStep moves it on each step. OnGameStep hides the warning once the car is past map x -4 and
 * deactivates it past -8. Each way of destroying the car disables its box collider and sets
 * m_bHitByPlayer, which stops the per-step updates. Each of these also sets an animation flag on
 * dataBinding, reports a statistic chosen by car_ID band, and triggers the destroy-vehicle
 * mission.
 */
using UnityEngine;

public class MovingCar : BaseObject {
    /// <summary>
    /// Fetched lazily on first access and cached; later reads return the cached component.
    /// </summary>
    protected Rigidbody2D m_rigidbody2D;
    public Rigidbody2D rigidbody2D {
        get {
            if (null == m_rigidbody2D) {
                m_rigidbody2D = gameObject.GetComponent<Rigidbody2D>();
            }
            return m_rigidbody2D;
        }
    }

    private BoxCollider2D m_boxCollider2D;
    public BoxCollider2D boxCollider2D {
        get {
            if (null == m_boxCollider2D) {
                m_boxCollider2D = gameObject.GetComponent<BoxCollider2D>();
            }

            return m_boxCollider2D;
        }
    }
    private GameObject effGold;
    /// <summary>
    /// Makes sure the jump-over mission fires once per reset. OnTriggerEnter2D sets it, and
    /// SetMoveArea clears it.
    /// </summary>
    bool isSignalJumpOver = false;
    public BoxCollider2D signalJumpOverCol;
    /// <summary>
    /// Size of the move area handed to SetMoveArea. OnGameStep subtracts its x from the car's x
    /// when it decides whether the car should start moving.
    /// </summary>
    protected Vector2 m_mapSize = Vector2.zero;
    /// <summary>
    /// True while the car sits still waiting for the lead zombie. It is cleared once the car starts
    /// driving.
    /// </summary>
    private bool m_bStandby = false;
    private bool m_bHasAnythingOnRoof = false;

    bool m_bHelicopter = false;

    int car_ID;
    public int Car_ID
    {
        get
        {
            return car_ID;
        }
    }
    public bool isHelicopter
    {
        get
        {
            return m_bHelicopter;
        }
    }
    void Awake()
    {
        // Loaded here so that PlayEffectGold always has a prefab to spawn from.
        effGold = Resources.Load("Effects/TurnToGold") as GameObject;

    }

    void Start () {
		
	}

    /// <summary>
    /// Prepares a pooled car for a new run. It clears the jump-over, roof and hit flags, re-enables
    /// both colliders, hides the burn visual and zeroes the velocity. It also places the car at
    /// mapPos and puts it back into standby, so it stays still until OnGameStep sees the lead
    /// zombie pass.
    /// </summary>
    public void SetMoveArea(Vector2 mapPos, Vector2 mapSize, bool bHelicopter = false) {
        isSignalJumpOver = false;
        signalJumpOverCol.enabled = true;
        burnCar.SetActive(false);
        m_bHelicopter = bHelicopter;
        m_bHelicopter = false;
        m_mapSize = mapSize;
        
        
        
        SetMapPos(mapPos);
        boxCollider2D.enabled = true;

        rigidbody2D.velocity = Vector2.zero;

        m_bStandby = true;
        m_bHasAnythingOnRoof = false;
        m_bHitByPlayer = false;
        m_bHitByGiantZ = false;

        ActiveAnimationCulling = false;

        // Sizes the car from its per-ID zone. This requires car_ID to be a valid index into
        // GameDefines.VEHICLE_ZONES.
        SetSize(GameDefines.VEHICLE_ZONES[car_ID]);
        dataBinding.gameObject.SetActive(true);
    }

    /// <summary>
    /// Converts map units to rect units at 120 per unit, then makes the collider match the rect.
    /// For example, a zone of (2, 1) gives a sizeDelta and collider size of (240, 120).
    /// </summary>
    private void SetSize(Vector2 size)
    {
        rectTransform.sizeDelta = 120 * size;
        boxCollider2D.size = rectTransform.sizeDelta;
        boxCollider2D.offset = GameDefines.VEHICLE_BOX_COLLIDER_OFFSET[car_ID];
    }

    /// <summary>
    /// Sends the quest action only for the first object that reports landing on the roof. Later
    /// calls return early until SetMoveArea clears the flag.
    /// </summary>
    public void SignalHasAnythingOnRoof() {
        if (m_bHasAnythingOnRoof == true) {
            return;
        }

        m_bHasAnythingOnRoof = true;
        QuestMgr.Instance.SignalAction("land_on_moving_car");
    }
    
    public override void OnGameStep(float dtTime) {
        base.OnGameStep(dtTime);

        // These bound checks run before the hit check below. A car that has already been hit still
        // hides the warning and is deactivated once it scrolls off the left edge.
        if (m_mapPos.x < -4) {
            Gameplay.Instance.HideWarningMovingCar();
        }

        if (m_mapPos.x < -8) {
            gameObject.SetActive(false);
        }

        if (m_bHitByPlayer == true) {
            return;
        }

        if (true == m_bStandby) {
            BasePlayerObject playerObject = Gameplay.Instance.GetHeadZombie();

            if (null != playerObject) {
                
                // The car starts when the lead zombie is more than 0.5 map units past (car x minus
                // area width). For example, with car x = 10, area width = 3 and zombie x = 7.6,
                // the distance is 7 - 7.6 = -0.6, so the car starts.
                float distance = (m_mapPos.x - m_mapSize.x) - playerObject.mapPos.x;

                if (distance < -0.5f) {
                    // Sets a physics velocity scaled by GameUnitScaled and shows the warning once,
                    // when the car leaves standby.
                    rigidbody2D.velocity = new Vector2(-0.6f * Gameplay.Instance.GetCurrenMoveXSpeed() * Gameplay.Instance.GameUnitScaled, 0);
                    m_bStandby = false;
                    Gameplay.Instance.ShowWarningMovingCar();
                }
            }

        } else {
            // Moves the car in rect units, then converts back to map units by dividing by 120. For
            // example, at speed 5 and dtTime 0.02, x drops by 0.6 * 5 * 120 * 0.02 = 7.2 rect
            // units, which is 0.06 map units.
            Vector2 newPos = rectTransform.anchoredPosition;
            newPos.x -= 0.6f * Gameplay.Instance.GetCurrenMoveXSpeed() * 120 * dtTime;
            SetMapPos(newPos / 120.0f);
        }
    }

    /// <summary>
    /// The body is empty, so animation requests from the base class do nothing on the car. Its
    /// visuals are driven through the dataBinding flags.
    /// </summary>
    public override void PlayAnim(string animName, bool bLoop = false,
                                    Spine.AnimationState.TrackEntryDelegate onCompleteCallBack = null)
    {
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            // signalJumpOverCol is disabled along with the flag, so the mission fires only on the
            // first Player contact after each reset.
            if(isSignalJumpOver == false)
            {
                isSignalJumpOver = true;
                signalJumpOverCol.enabled = false;
                Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.JUMP_OBSTACLE);
            }
            
        }
    }

    bool m_bHitByPlayer = false;
    bool m_bHitByGiantZ = false;
    [SerializeField]
    DataBindingVehicle dataBinding;
    /// <summary>
    /// Shakes the screen, disables the collider so later collisions ignore this car, and stops its
    /// movement updates by setting m_bHitByPlayer.
    /// </summary>
    public void HitByPlayer() {
        Gameplay.Instance.DoShake(0.5f);

        boxCollider2D.enabled = false;

        if(dataBinding != null)
        {
            dataBinding.RollOverMonster = true;
        }

        m_bHitByPlayer = true;
        Gameplay.Instance.HideWarningMovingCar();
        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.DESTROY_VEHICLE);
    }

    public void CutToPiecesByNinja() {
        Gameplay.Instance.HideWarningMovingCar();

        boxCollider2D.enabled = false;

        if (dataBinding != null)
        {
            dataBinding.RollOverNinja2 = true;
        }

        m_bHitByPlayer = true;

        // car_ID bands select the sound and statistic: below 3 is a vehicle, 3–4 a car, 5–6 a bus
        // and 7–8 a tank. An ID of 9 or more plays no sound and records no statistic, but still
        // triggers the mission.
        if (car_ID < 3)
        {
            SFXManager.instance.PlaySound(TypeSound.Slash_Car_2);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Ninja);
        }
        else if (car_ID < 5)
        {
            SFXManager.instance.PlaySound(TypeSound.Slash_Car_4);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Ninja);
        }
        else if (car_ID < 7)
        {
            SFXManager.instance.PlaySound(TypeSound.Slash_Bus_8);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Ninja);
        }
        else if (car_ID < 9)
        {
            SFXManager.instance.PlaySound(TypeSound.Slash_Tank_16);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Ninja);
        }

        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.DESTROY_VEHICLE);
    }

    /// <summary>
    /// Deactivates the car at once and drops a gold group one map unit to the right of its
    /// position. The amount is drawn from a lower range for car_ID below 3 and a higher range for
    /// every other ID.
    /// </summary>
    public void TurnIntoGold() {
        Gameplay.Instance.HideWarningMovingCar();
        gameObject.SetActive(false);

        int goldAmount = 0;
        if (car_ID < 3)
        {
            goldAmount = Gamelogic.Extensions.GLRandom.Range(8, 11);            
        }
        else
        {
            goldAmount = Gamelogic.Extensions.GLRandom.Range(12, 15);
        }
        
        if (car_ID < 3)
        {
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.GoldZ);
        }
        else if(car_ID < 5)
        {
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.GoldZ);
        }
        else if (car_ID < 7)
        {
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.GoldZ);
        }
        else if(car_ID < 9)
        {
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.GoldZ);
        }

        Vector2 pos = this.mapPos;
        pos.x ++;
        Gameplay.Instance.CreateGoldGroup(3, pos, goldAmount);
        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.DESTROY_VEHICLE);
    }

    /// <summary>
    /// Spawns an effect object from the CFX_SpawnSystem pool at a world position and deactivates it
    /// again after half a second. effGold must already be loaded by Awake.
    /// </summary>
    public void PlayEffectGold(Vector2 pos)
    {
        GameObject turnGold = CFX_SpawnSystem.GetNextObject(effGold, true);
        turnGold.transform.position = pos;
        LeanTween.delayedCall(0.5f, () =>
        {
            turnGold.SetActive(false);
        });
    }
    /// <summary>
    /// Grants one diamond and plays the gold effect. It does not disable the car itself; the
    /// ninja's collision code deactivates the car before calling this.
    /// </summary>
    public void BuffTurnGold(Vector2 pos)
    {
        Gameplay.Instance.GainDiamon(1, -1);
        PlayEffectGold(pos);

        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.DESTROY_VEHICLE);
    }

    /// <summary>
    /// Follows the same pattern as CutToPiecesByNinja but sets the tornado roll-over flag. It plays
    /// the flame sounds and records the statistics under the Tsunami bonus type.
    /// </summary>
    public void FlipByTornado(RectTransform tornado) {
        Gameplay.Instance.HideWarningMovingCar();
        boxCollider2D.enabled = false;

        m_bHitByPlayer = true;
        if(dataBinding != null)
        {
            dataBinding.RollOverTornado = true;
        }

        if (car_ID < 3)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Car_2);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Tsunami);
        }
        else if (car_ID < 5)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Car_4);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Tsunami);
        }
        else if (car_ID < 7)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Bus_8);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Tsunami);
        }
        else if (car_ID < 9)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Tank_16);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Tsunami);
        }

        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.DESTROY_VEHICLE);
    }

    [SerializeField]
    GameObject burnCar;
    /// <summary>
    /// Shows the burn visual and sets the dragon-burn flag only. The collider stays enabled and the
    /// car keeps moving.
    /// </summary>
    public void BurnOnFlame()
    {
        burnCar.SetActive(true);
        if (dataBinding != null)
        {
            dataBinding.BurnByDragon = true;
        }
    }
    public void FlipByGiantZFlame()
    {
        Gameplay.Instance.HideWarningMovingCar();

        boxCollider2D.enabled = false;

        m_bHitByPlayer = true;
        // Records the giant-flame hit so that BurnAndFlip plays the explosion sound for this car.
        m_bHitByGiantZ = true;
        if (dataBinding != null)
        {
            dataBinding.RollOverMonster = true;
        }


        if (car_ID < 3)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Car_2);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.GiantZ);
        }
        else if (car_ID < 5)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Car_4);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.GiantZ);
        }
        else if (car_ID < 7)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Bus_8);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.GiantZ);
        }
        else if (car_ID < 9)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Tank_16);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.GiantZ);
        }

        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.DESTROY_VEHICLE);
    }

    /// <summary>
    /// Takes a Spine track entry, matching the Spine animation callback signature. It sets the
    /// roll-over flag and triggers the destroy mission again.
    /// </summary>
    void BurnAndFlip(Spine.TrackEntry track)
    {
        if(m_bHitByGiantZ)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);
        }

        if (dataBinding != null)
        {
            dataBinding.RollOverMonster = true;
        }
        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.DESTROY_VEHICLE);
    }

    /// <summary>
    /// Deactivates the car and adds one to the in-game count of destroyed moving cars.
    /// </summary>
    void OnFlipDone(Spine.TrackEntry trackEntry) {
        gameObject.SetActive(false);
        LocalStatisticsTracker.Instance.trackingData.ingameData.numberOfMovingCarDestroy ++;
    }
}
