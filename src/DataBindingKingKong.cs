/*
 * Plays a King Kong character's animations through set-only bool properties that fire Animator
 * triggers when given true. Collide also retimes playback from the game's move speed, and
 * SpeedNormal restores the default rate of 1.
 */
using UnityEngine;

public class DataBindingKingKong : MonoBehaviour
{
    public Animator ani;

    private int AniKeyJump1 = Animator.StringToHash("JumpLv1");
    private int AniKeyJump3 = Animator.StringToHash("JumpLv3");
    private int AniKeyDieCar = Animator.StringToHash("DieCar");
    private int AniKeyDieBomb = Animator.StringToHash("DieBomb");
    private int AniKeyCollide = Animator.StringToHash("Collide");

    public bool JumpLv1
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyJump1);
            }
        }
    }

    public bool JumpLv3
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyJump3);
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

    public float speed;
    /// <summary>
    /// Replaces whatever Animator was assigned to the public field with the first one found on this
    /// object or its children.
    /// </summary>
    void Awake()
    {
        ani = GetComponentInChildren<Animator>();
    }

    /// <summary>
    /// Reads layer 0 only and takes its first clip, so it assumes some clip is playing there.
    /// </summary>
    public string GetCurrentNameAnimationClip()
    {
        var aniInfo = ani.GetCurrentAnimatorClipInfo(0);
        return aniInfo[0].clip.name;
    }

    public void IncreaseSpeed()
    {
        // Example: a move speed of 9 sets both speed and the Animator rate to 3.
        speed = Gameplay.Instance.GetCurrenMoveXSpeed() / 3;
        ani.speed = speed;
    }

    public void SpeedNormal()
    {
        ani.speed = 1.0f;
    }
}
