/*
 * Plays a vehicle's animations from gameplay code: each of its nine set-only bool properties fires
 * one Animator trigger when assigned true and does nothing on false. They cover moving and the
 * vehicle's reactions to several characters, such as rolling over them or being burned. There is
 * no speed control here, so playback runs at whatever rate the Animator already has.
 */
using UnityEngine;

public class DataBindingVehicle : MonoBehaviour
{
    public Animator ani;

    private int AniKeyMove = Animator.StringToHash("Move");
    private int AniKeyRollOverMonster = Animator.StringToHash("RollOverMonster");
    /// <summary>
    /// Ghost1 and Ghost3 are separate triggers, so each can be given its own transition in the
    /// controller.
    /// </summary>
    private int AniKeyRollOverGhost1 = Animator.StringToHash("RollOverGhost1");
    /// <summary>
    /// The field is AniKeyBurnDragon, but the parameter name is BurnByDragon.
    /// </summary>
    private int AniKeyBurnDragon = Animator.StringToHash("BurnByDragon");

    private int AniKeyRollOverGhost3 = Animator.StringToHash("RollOverGhost3");
    private int AniKeyRollOverKingKong = Animator.StringToHash("RollOverKingKong");
    private int AniKeyRollOverDragon = Animator.StringToHash("RollOverDragon");

    /// <summary>
    /// These names must match the controller's parameters exactly, digits included.
    /// </summary>
    private int AniKeyRollOverNinja2 = Animator.StringToHash("RollOverNinja2");
    private int AniKeyRollOverTornado = Animator.StringToHash("RollOverTornado");

    public bool Move
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyMove);
            }
        }
    }
    public bool RollOverMonster
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyRollOverMonster);
            }
        }
    }
    public bool RollOverGhost1
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyRollOverGhost1);
            }
        }
    }
    public bool BurnByDragon
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyBurnDragon);
            }
        }
    }

    public bool RollOverGhost3
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyRollOverGhost3);
            }
        }
    }
    public bool RollOverKingKong
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyRollOverKingKong);
            }
        }
    }
    public bool RollOverDragon
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyRollOverDragon);
            }
        }
    }

    public bool RollOverNinja2
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyRollOverNinja2);
            }
        }
    }
    public bool RollOverTornado
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyRollOverTornado);
            }
        }
    }

    /// <summary>
    /// Replaces any Inspector-assigned Animator with the first one found on this object or its
    /// children, and every setter needs this to have run.
    /// </summary>
    void Awake()
    {
        ani = GetComponentInChildren<Animator>();
    }


}
