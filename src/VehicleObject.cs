/*
 * Runs one road vehicle that zombies try to flip. Setup derives a type from the car id, resets the
 * hit counter and its "value/max" label, and seats newly spawned humans at the seat positions for
 * that id. OnHit counts distinct hit indices until the per-type maximum is reached, then flips the
 * vehicle once and kills its passengers. The other Flip/Burn/Cut/TurnIntoGold methods let special
 * attackers destroy it directly, and most of them set an animation flag on the DataBindingVehicle
 * and report statistics and missions per type. OnGameStep starts the animations as the vehicle
 * approaches and deactivates it once it has scrolled past.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Spine.Unity;
using Simple_Utility_Template;
using Gamelogic.Extensions;

/// <summary>
/// The numeric order matters because the type is cast to int to index GameDefines.VEHICLE_MAXS.
/// Setup never assigns AIR_PLANE; only TurnIntoGold handles it.
/// </summary>
public enum VehicleType
{
    DUST_BIN,
    CAR,
    BUS,
    TANK,
    AIR_PLANE,
}

public class VehicleObject : BaseObject
{
    Collider2D m_boxCollider2D;
    /// <summary>
    /// Looks up the Collider2D on the first access and caches it. Flip methods disable it so a
    /// destroyed vehicle stops colliding, and Setup re-enables it.
    /// </summary>
    public Collider2D boxCollider2D
    {
        get
        {
            if(m_boxCollider2D == null)
            {
                m_boxCollider2D = gameObject.GetComponent<Collider2D>();
            }
            return m_boxCollider2D;
        }
    }

    int m_spawnId ;
    public int spawnId
    {
        get { return m_spawnId; }
    }
    /// <summary>
    /// Shared by every vehicle. Each Setup takes the current value as its id and then advances it,
    /// giving ids 0, 1, 2… in setup order.
    /// </summary>
    public static int s_lastSpawnId = 0;

    [SerializeField]
    private TextMeshProUGUI m_valueText;
    [SerializeField]
    private GameObject burnCar;
    int m_maxValue;
    int m_value;
    VehicleType m_vehicleType;
    public int maxValue
    {
        get { return m_maxValue; }
    }

    public VehicleType vehicleType
    {
        get { return m_vehicleType; }
    }
   
    /// <summary>
    /// Distinct hit indices received since Setup. Its count is the progress shown on the label.
    /// </summary>
    List<int> m_hitList = new List<int>();
    int car_ID;
    /// <summary>
    /// One-shot latch so the roof quest action is reported at most once per Setup.
    /// </summary>
    bool m_bHasAnythingOnRoof;
    bool m_bIsFlipping;

    [SerializeField]
    DataBindingVehicle dataBinding;

    public bool IsFlipping
    {
        get { return m_bIsFlipping; }
        set { m_bIsFlipping = value; }
    }

    List<HumanObject> m_humanList = new List<HumanObject>();
    /// <summary>
    /// Zombies that hit this vehicle. ResetHitMonsters notifies them and then empties the list.
    /// </summary>
    List<ZombieObject> m_zombieHitList = new List<ZombieObject>();

    GameObject effGold;
    GameObject effExpCar;
    /// <summary>
    /// One-shot latch for the jump-over mission. It works together with the signalJumpOver trigger
    /// collider.
    /// </summary>
    bool isSignalJumpOver;

    public BoxCollider2D signalJumpOver;
    public EventVehicle eventVehicle;

    /// <summary>
    /// Loads both effect prefabs once per instance. effGold is used by PlayEffectGold, and
    /// effExpCar by FlipByGiantZFlame.
    /// </summary>
    void Awake()
    {
        dataBinding = GetComponent<DataBindingVehicle>();
        effGold = Resources.Load("Effects/TurnToGold") as GameObject;
        effExpCar = Resources.Load("Effects/Explosion") as GameObject;
    }
    public void Setup(int carId)
    {
        isSignalJumpOver = false;
        signalJumpOver.enabled = true;
        if (dataBinding != null)
        {
            dataBinding = GetComponent<DataBindingVehicle>();
        }
        ActiveAnimationCulling = false;
        m_spawnId = s_lastSpawnId++;
        // The id sets the type: below 2 (including negatives) is a dust bin, 2–3 is a car, 4 is a
        // bus, and 5 or more is a tank. For example, carId 3 gives CAR.
        if (carId < 2)
        {
            m_vehicleType = VehicleType.DUST_BIN;
        }
        else if(carId < 4)
        {
            m_vehicleType = VehicleType.CAR;
        }
        else if (carId == 4)
        {
            m_vehicleType = VehicleType.BUS;
        }
        else
        {
            m_vehicleType = VehicleType.TANK;
        }
        if(eventVehicle != null)
        {
            eventVehicle.DisableSortingOrder();
        }
        m_value = 0;
        // The hit count needed to flip comes from a table indexed by the type's enum value.
        m_maxValue = GameDefines.VEHICLE_MAXS[(int)vehicleType];
        m_valueText.text = string.Format("{0}/{1}", 0, m_maxValue);
        m_valueText.transform.parent.gameObject.SetActive(true);
        m_hitList.Clear();
        m_bHasAnythingOnRoof = false;
        IsFlipping = false;
        car_ID = carId;
        boxCollider2D.enabled = true;
        if(burnCar!=null)
        {
            burnCar.SetActive(false);
        }
        // VEHICLE_PEOPLE_SIT_MAP must hold an entry for car_ID. Its length decides how many
        // passengers are spawned.
        List<Vector2> seatPositions = GameDefines.VEHICLE_PEOPLE_SIT_MAP[car_ID];
        int count = seatPositions.Count;
        // Passengers still parented here from an earlier use are moved to the grandparent and
        // hidden before the list is cleared. Passengers already reparented elsewhere are left
        // alone.
        foreach (var item in m_humanList)
        {
            if (item.transform.parent == transform)
            {
                item.transform.parent = transform.parent.parent;
                item.gameObject.SetActive(false);
            }
        }
        m_humanList.Clear();
        for (int i = 0; i < count; i++)
        {
            HumanObject human = Gameplay.Instance.SpawnGameObject<HumanObject>();
            // Passing false keeps local values, so the localPosition set next is relative to the
            // vehicle.
            human.transform.SetParent(transform,false);
            human.transform.localPosition = seatPositions[i];
            human.Setup(-1, seatPositions[i], true);
            m_humanList.Add(human);
        }
        m_zombieHitList.Clear();
        // The animator stays off until OnGameStep sees the vehicle within x <= 8.
        dataBinding.ani.enabled = false;
    }

    /// <summary>
    /// The first call after Setup reports the action. A bus reports "land_on_bus", and every other
    /// type, including dust bins and tanks, reports "land_on_car".
    /// </summary>
    public void SignalHasAnythingOnRoof()
    {
        if (m_bHasAnythingOnRoof)
        {
            return;
        }
        m_bHasAnythingOnRoof = true;
        QuestMgr.Instance.SignalAction(m_vehicleType == VehicleType.BUS ? "land_on_bus" : "land_on_car");
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only the first Player contact counts. Disabling the trigger collider stops further
        // entries.
        if (collision.tag == "Player" && !isSignalJumpOver)
        {
            isSignalJumpOver = true;
            signalJumpOver.enabled = false;
            MissionTargetManager.Instance.TriggerMission(MissionTrigger.JUMP_OBSTACLE, null);
        }
    }
    /// <summary>
    /// Make zombie hit vehicle with no flip
    /// </summary>
    public bool OnHit(int idx, ZombieObject hitByObject = null)
    {
        // Repeated indices are not counted twice. For example, hits 1, 1, 2 give a value of 2,
        // while hitByObject is recorded on every call.
        if (!m_hitList.Contains(idx))
            m_hitList.Add(idx);

        if (hitByObject != null)
        {
            m_zombieHitList.Add(hitByObject);
        }

        m_value = m_hitList.Count;
        // The flip happens only on the first hit that reaches the maximum. IsFlipping blocks later
        // ones, though they still update the label and return value.
        if (m_value >= m_maxValue && (!IsFlipping))
        {
            m_value = m_maxValue;
            // IsInstanceOfType(null) is false, so a hit with no attacker always takes the
            // non-dragon path.
            bool isDragon = typeof(DragonObject).IsInstanceOfType(hitByObject);
            if (hitByObject != null)
            {
                if (isDragon)
                {
                    if (dataBinding != null)
                    {
                        dataBinding.RollOverGhost1 = true;
                    }
                    // Dragons use the ghost flip, which reports its own statistics, sound and
                    // mission. That is why the analytics block below is skipped for them.
                    FlipByGhost(hitByObject.rectTransform);
                }
                else
                {
                    PlayFlipCarAnim(hitByObject.rectTransform);
                }
                // Recorded zombies are reset only when an attacker is given. A null-attacker flip
                // keeps the list.
                ResetHitMonsters();
            }
            else
            {
                PlayFlipCarAnim(null);
            }

            // Set here, after the animation call, because PlayFlipCarAnim itself does not set
            // IsFlipping.
            IsFlipping = true;
            boxCollider2D.enabled = false;
            // Analytic (a ghost's flip has been counted by FlipByGhost)
            if (!isDragon)
            {
                // Uses the same car_ID thresholds as Setup. Only dust bins and cars call a
                // Gameplay statistic; buses and tanks just play a sound.
                if (car_ID < 2)
                {
                    Gameplay.Instance.StatisticDustbins();
                    SFXManager.instance.PlaySound(TypeSound.Flip_Car_2);
                }
                else if (car_ID < 4)
                {
                    Gameplay.Instance.StatisticCar();
                    SFXManager.instance.PlaySound(TypeSound.Flip_Car_4);
                }
                else if (car_ID == 4)
                {
                    SFXManager.instance.PlaySound(TypeSound.Flip_Bus_8);
                }
                else
                {
                    SFXManager.instance.PlaySound(TypeSound.Flip_Tank_16);
                }
                MissionTargetManager.Instance.TriggerMission(MissionTrigger.DESTROY_VEHICLE, null);
            }
        }
        // Clamps the displayed value for hits that arrive after the flip. With a maximum of 4, a
        // fifth distinct index shows "4/4", and the method returns true for every call at or over
        // the maximum.
        if (m_value>=m_maxValue)
        {
            m_value = m_maxValue;
        }
        m_valueText.text = string.Format("{0}/{1}", m_value, m_maxValue);
        return m_value == m_maxValue;
    }
    /// <summary>
    /// Make vehicle flip up by tornado
    /// </summary>
    public void FlipByTornado(RectTransform tornado)
    {
        m_valueText.transform.parent.gameObject.SetActive(false);
        IsFlipping = true;
        boxCollider2D.enabled = false;
        if (dataBinding != null)
        {
            dataBinding.RollOverTornado = true;
        }
        foreach (var item in m_humanList)
        {
            item.KillByFlipCarAndTornado(tornado);
        }
        if (m_vehicleType == VehicleType.DUST_BIN)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Car_2);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Tsunami);
        }
        else if (m_vehicleType == VehicleType.CAR)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Tsunami);
        }
        else if (m_vehicleType == VehicleType.BUS)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Bus_8);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Tsunami);
        }
        else if (m_vehicleType == VehicleType.TANK)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Bus_16);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Tsunami);
        }
        MissionTargetManager.Instance.TriggerMission(MissionTrigger.DESTROY_VEHICLE, null);
    }

    /// <summary>
    /// Only visual. It shows the burn object, hides the label and sets BurnByDragon, but it leaves
    /// IsFlipping and the collider unchanged, so OnHit can still flip the vehicle.
    /// </summary>
    public void BurnOnFlame()
    {
        if(burnCar != null)
        {
            burnCar.SetActive(true);
        }
        m_valueText.transform.parent.gameObject.SetActive(false);
        if (dataBinding != null)
        {
            dataBinding.BurnByDragon = true;
        }
    }
    
    /// <summary>
    /// Like the tornado flip, but it also spawns a pooled explosion at the vehicle's position.
    /// Statistics are reported with the GiantZ bonus.
    /// </summary>
    public void FlipByGiantZFlame()
    {
        IsFlipping = true;
        boxCollider2D.enabled = false;
        m_valueText.transform.parent.gameObject.SetActive(false);

        GameObject effExplosion = CFX_SpawnSystem.GetNextObject(effExpCar, true);
        effExplosion.transform.position = transform.position;

        if(dataBinding!=null)
        {
            dataBinding.RollOverMonster = true;
        }

        foreach (var item in m_humanList)
        {
            item.KillByGiantzFlame();
        }
        if (m_vehicleType == VehicleType.DUST_BIN)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Car_2);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.GiantZ);
        }
        else if (m_vehicleType == VehicleType.CAR)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Car_4);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.GiantZ);
        }
        else if (m_vehicleType == VehicleType.BUS)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Bus_8);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.GiantZ);
        }
        else if (m_vehicleType == VehicleType.TANK)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Tank_16);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.GiantZ);
        }
        MissionTargetManager.Instance.TriggerMission(MissionTrigger.DESTROY_VEHICLE, null);
    }

    /// <summary>
    /// Only sets the animation flag and reports sound, statistics and the mission. IsFlipping, the
    /// collider, the label and the passengers are unchanged here.
    /// </summary>
    public void FlipByQuarterback()
    {
        if (dataBinding != null)
        {
            dataBinding.RollOverKingKong = true;
        }
        if (m_vehicleType == VehicleType.DUST_BIN)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Car_2);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Quarterback);
        }
        else if (m_vehicleType == VehicleType.CAR)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Quarterback);
        }
        else if (m_vehicleType == VehicleType.BUS)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Bus_8);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Quarterback);
        }
        else if (m_vehicleType == VehicleType.TANK)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Bus_16);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Quarterback);
        }
        MissionTargetManager.Instance.TriggerMission(MissionTrigger.DESTROY_VEHICLE, null);
    }

    /// <summary>
    /// Make vehicle separate to pieces by ninja
    /// </summary>
    public void CutToPiecesByNinja(RectTransform ninja)
    {
        IsFlipping = true;
        boxCollider2D.enabled = false;
        m_valueText.transform.parent.gameObject.SetActive(false);
        if (dataBinding != null)
        {
            dataBinding.RollOverNinja2 = true;
        }
        foreach (var item in m_humanList)
        {
            item.KillByFlipCar(ninja);
        }
        if (m_vehicleType == VehicleType.DUST_BIN)
        {
            SFXManager.instance.PlaySound(TypeSound.Slash_Car_2);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Ninja);
        }
        else if (m_vehicleType == VehicleType.CAR)
        {
            SFXManager.instance.PlaySound(TypeSound.Slash_Car_4);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Ninja);
        }
        else if (m_vehicleType == VehicleType.BUS)
        {
            SFXManager.instance.PlaySound(TypeSound.Slash_Bus_8);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Ninja);
        }
        else if (m_vehicleType == VehicleType.TANK)
        {
            SFXManager.instance.PlaySound(TypeSound.Slash_Tank_16);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Ninja);
        }
        LoggerUtils.LogError("Ninja: Cut to piece");
        MissionTargetManager.Instance.TriggerMission(MissionTrigger.DESTROY_VEHICLE, null);

    }

    /// <summary>
    /// Make vehicle flip with throw ghost 
    /// <para> Ghost chui trong xe 5s roi phong tan </para>
    /// </summary>
    /// <param name="ghost"></param>
    public void FlipByGhost(RectTransform ghost)
    {
        IsFlipping = true;
        boxCollider2D.enabled = false;
        m_valueText.transform.parent.gameObject.SetActive(false);
        if (dataBinding != null)
        {
            dataBinding.RollOverGhost1 = true;
        }
        foreach (var item in m_humanList)
        {
            item.KillByGhostAndFlipCar(ghost);
        }
        if (m_vehicleType == VehicleType.DUST_BIN)
        {
            Gameplay.Instance.StatisticDustbins();
            SFXManager.instance.PlaySound(TypeSound.Flip_Car_2);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Dragon);
        }
        else if (m_vehicleType == VehicleType.CAR)
        {
            Gameplay.Instance.StatisticCar();
            SFXManager.instance.PlaySound(TypeSound.Flip_Car_4);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Dragon);
        }
        else if (m_vehicleType == VehicleType.BUS)
        {
            SFXManager.instance.PlaySound(TypeSound.Flip_Bus_8);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Dragon);
        }
        else if (m_vehicleType == VehicleType.TANK)
        {
            SFXManager.instance.PlaySound(TypeSound.Flip_Tank_16);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Dragon);
        }
        MissionTargetManager.Instance.TriggerMission(MissionTrigger.DESTROY_VEHICLE, null);
    }

    /// <summary>
    /// Make vehicle flip with throw ghost 
    /// Ghost hoi xanh thoi bay
    /// </summary>
    /// <param name="ghost"></param>
    public void FlipByGhostBlow(RectTransform ghost)
    {
        IsFlipping = true;
        boxCollider2D.enabled = false;
        m_valueText.transform.parent.gameObject.SetActive(false);
        if (dataBinding != null)
        {
            dataBinding.RollOverGhost3 = true;
        }
        foreach (var item in m_humanList)
        {
            item.KillByGhostAndFlipCar(ghost);
        }
        SFXManager.instance.PlaySound(TypeSound.Freeze_Vehile);
        MissionTargetManager.Instance.TriggerMission(MissionTrigger.DESTROY_VEHICLE, null);
    }

    void Start()
    {
    }

    /// <summary>
    /// Checking enabled makes the activation one-shot. Crossing x &lt;= 8 turns on the vehicle
    /// animator and each passenger's animation once.
    /// </summary>
    public override void OnGameStep(float dtTime)
    {
        base.OnGameStep(dtTime);

        if (mapPos.x <= 8 && dataBinding.ani.enabled == false)
        {
            dataBinding.ani.enabled = true;
            foreach (var item in m_humanList)
            {
                item.ActiveAnimation();
            }
        }
        // Past x < -8 the vehicle is taken off the road and its spawnId is reported as skipped.
        if (mapPos.x < -8)
        {
            gameObject.SetActive(false);
            Gameplay.Instance.StatisticSkipCar(spawnId);
        }
    }

    public override void PlayAnim(string animName, bool bLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallBack = null)
    {
    }

    /// <summary>
    /// Shakes the camera, hides the label, disables collisions, sets RollOverMonster and kills the
    /// passengers toward the attacker. The caller must set IsFlipping itself.
    /// </summary>
    public void PlayFlipCarAnim(RectTransform attacker)
    {
        Gameplay.Instance.DoShake(0.5f);
        m_valueText.transform.parent.gameObject.SetActive(false);
        boxCollider2D.enabled = false;

        if (dataBinding != null)
        {
            dataBinding.RollOverMonster = true;
        }

        foreach (var item in m_humanList)
        {
            item.KillByFlipCar(attacker);
        }
    }

    /// <summary>
    /// Make vehicle turn into gold by Gold Zombie
    /// </summary>
    public void TurnIntoGold(RectTransform attacker)
    {
        IsFlipping = true;
        gameObject.SetActive(false);
        int numGold = 0;

        foreach (var item in m_humanList)
        {
            item.KillByFlipCar(attacker);
        }
        switch (m_vehicleType)
        {
            case VehicleType.DUST_BIN:
                numGold = GLRandom.Range(8, 11);
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.GoldZ);
                break;
            case VehicleType.CAR:
                numGold = GLRandom.Range(2, 5);
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.GoldZ);
                break;
            case VehicleType.BUS:
                numGold = 1;
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.GoldZ);
                break;
            case VehicleType.TANK:
                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.GoldZ);
                break;
            case VehicleType.AIR_PLANE:
                numGold = GLRandom.Range(12, 15);
                break;
        }
        Vector2 pos = mapPos;
        pos.x += 1;
        Gameplay.Instance.CreateGoldGroup(3, pos, numGold);
    }

    /// <summary>
    /// Takes a pooled gold effect, places it at pos and hides it again after 0.5 seconds through
    /// LeanTween.
    /// </summary>
    public void PlayEffectGold(Vector2 pos){
        GameObject turnGold = CFX_SpawnSystem.GetNextObject(effGold,true);
        turnGold.transform.position = pos;
        LeanTween.delayedCall(0.5f, () =>
        {
            turnGold.SetActive(false);
        });
    }

    /// <summary>
    /// The list can hold the same zombie more than once because OnHit adds on every call, so
    /// ResetCollisionCar may run several times for one zombie.
    /// </summary>
    public void ResetHitMonsters(){
        for (int i = 0; i < m_zombieHitList.Count; i++)
        {
            m_zombieHitList[i].ResetCollisionCar();
        }
        m_zombieHitList.Clear();
    }
}
