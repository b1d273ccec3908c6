/*
 * Drives a Midas character's Animator: its bool properties fire triggers when set true, Collide
 * also speeds playback up, and SpeedNormal returns it to 1. There is no Awake lookup, so ani must
 * be assigned before any of this is used.
 */
using UnityEngine;

public class DataBindingMidas : MonoBehaviour
{
    public Animator ani;

    private int AniKeyDieBomb = Animator.StringToHash("DieBomb");
    private int AniKeyDieCar = Animator.StringToHash("DieCar");
    private int AniKeyCollide = Animator.StringToHash("Collide");

    private int AniKeyJump = Animator.StringToHash("Jump");
    private int AniKeyJump2 = Animator.StringToHash("Jump2");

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

    public bool DieCar
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyDieCar);
            }
        }
    }

    /// <summary>
    /// Retiming happens before the trigger so the collide clip starts at the new rate, and
    /// EventMidas.SpeedNormal later calls SpeedNormal here to undo it.
    /// </summary>
    public bool Collide
    {
        set
        {
            if (value)
            {
                IncreaseSpeed();
                ani.SetTrigger(AniKeyCollide);
            }
        }
    }

    public bool Jump
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyJump);
            }
        }
    }

    public bool Jump2
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyJump2);
            }
        }
    }

    public float speed;

    public void IncreaseSpeed()
    {
        // Example: a move speed of 3 gives 1, the normal rate.
        speed = Gameplay.Instance.GetCurrenMoveXSpeed() / 3;
        ani.speed = speed;
    }

    public void SpeedNormal()
    {
        ani.speed = 1.0f;
    }

    public string GetCurrentNameAnimationClip()
    {
        // Only layer 0 and its first clip are read.
        var aniInfo = ani.GetCurrentAnimatorClipInfo(0);
        return aniInfo[0].clip.name;
    }
}
