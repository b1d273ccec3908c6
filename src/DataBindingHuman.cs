/*
 * Lets gameplay code play a human's death and idle animations by assigning true to a named
 * property, which fires one Animator trigger; false does nothing, and no property can be read
 * back. Seven death causes and two idle variants each have their own trigger.
 */
using UnityEngine;

public class DataBindingHuman : MonoBehaviour
{
    /// <summary>
    /// Never looked up in code: it must be assigned in the Inspector or by a caller before any
    /// setter runs.
    /// </summary>
    [SerializeField]
    public Animator ani;
    /// <summary>
    /// Each hash comes from the exact parameter name in the Animator controller, so a renamed
    /// parameter needs its string changed here too.
    /// </summary>
    private int AniKeyDieByMonster = Animator.StringToHash("DieByMonster");
    private int AniKeyDieInCar = Animator.StringToHash("DieInCar");
    private int AniKeyDieByGhost = Animator.StringToHash("DieByGhost");
    private int AniKeyDieByKingKong = Animator.StringToHash("DieByKingKong");
    private int AniKeyDieByDragon = Animator.StringToHash("DieByDragon");

    private int AniKeyIdleState1 = Animator.StringToHash("IdleState1");
    private int AniKeyIdleState2 = Animator.StringToHash("IdleState2");

    private int AniKeyDieByNinja = Animator.StringToHash("DieByNinja");
    private int AniKeyDieByTornado = Animator.StringToHash("DieByTornado");

    public bool DieByMonster
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyDieByMonster);
            }
        }
    }
    public bool DieInCar
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyDieInCar);
            }
        }
    }
    public bool DieByGhost
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyDieByGhost);
            }
        }
    }
    public bool DieByKingKong
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyDieByKingKong);
            }
        }
    }
    public bool DieByDragon
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyDieByDragon);
            }
        }
    }

    /// <summary>
    /// The idle triggers go through the same animator as the death ones, so the controller's
    /// transitions decide what happens when both are fired.
    /// </summary>
    public bool IdleState1
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyIdleState1);
            }
        }
    }

    public bool IdleState2
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyIdleState2);
            }
        }
    }

    public bool DieByNinja
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyDieByNinja);
            }
        }
    }

    public bool DieByTornado
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyDieByTornado);
            }
        }
    }
}
