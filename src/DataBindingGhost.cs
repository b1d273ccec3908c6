/*
 * Fires a ghost's Animator triggers from four set-only bool properties: true fires the trigger
 * once and false does nothing, and playback speed is never changed here.
 */
using UnityEngine;

public class DataBindingGhost : MonoBehaviour
{
    private Animator ani;

    public GameObject FlameGhost;

    /// <summary>
    /// Hashes are taken once per instance, and each string must match the controller's trigger name
    /// exactly.
    /// </summary>
    private int AniKeyCollideHuman = Animator.StringToHash("CollideHuman");
    private int AniKeyCollideCarLv1 = Animator.StringToHash("CollideCarLv1");
    private int AniKeyCollideCarLv3 = Animator.StringToHash("CollideCarLv3");

    private int AniKeyDieBomb = Animator.StringToHash("DieBomb");

    public bool CollideHuman
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyCollideHuman);
            }
        }
    }

    public bool CollideCarLv1
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyCollideCarLv1);
            }
        }
    }
    public bool CollideCarLv3
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyCollideCarLv3);
            }
        }
    }

    public bool DieBomb
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyDieBomb);
            }
        }
    }

    /// <summary>
    /// The Animator is looked up on this object or its children, so setters called before Awake
    /// would reach a null field.
    /// </summary>
    void Awake()
    {
        ani = GetComponentInChildren<Animator>();
    }
}
