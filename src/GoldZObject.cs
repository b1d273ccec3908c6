using UnityEngine;

/// <summary>
/// The Midas form: a horde member whose trigger in front turns bombs, vehicles and moving cars
/// into coins (Goldz_Lv0_Trigger); otherwise it runs, jumps and dies like a zombie, with the Midas
/// animations.
/// </summary>
public class GoldZObject : ZombieObject
{
    public DataBindingMidas dataBindingMidas;

    void Start()
    {
        Type = BonusType.GoldZ;
    }

    public override void Setup(int alignIdx, int unitId)
    {
        base.Setup(alignIdx, unitId);
        // Setup can run before Start on a pooled instance.
        Type = BonusType.GoldZ;
        if (dataBindingMidas == null)
            dataBindingMidas = GetComponentInChildren<DataBindingMidas>();
        name = "GoldZ_" + m_unitId;
    }

    public override void PlayShortJumpAnim()
    {
        if (dataBindingMidas != null)
            dataBindingMidas.Jump = true;
    }

    public override void PlayLongJumpAnim()
    {
        if (dataBindingMidas != null)
            dataBindingMidas.Jump2 = true;
    }

    protected override void DieWithReason(DeathReason reason)
    {
        base.DieWithReason(reason);
        if (!hasBeenKilled || dataBindingMidas == null)
            return;
        if (reason == DeathReason.Bomb)
            dataBindingMidas.DieBomb = true;
        else
            dataBindingMidas.DieCar = true;
    }
}
