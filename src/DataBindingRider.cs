/*
 * Gives gameplay code control of a rider's Animator through bool properties: eight of them fire
 * triggers when set true, and Dead stores a bool parameter that can also be read back. Collide
 * speeds playback up from the game's move speed until SpeedNormal resets it to 1. Awake takes the
 * Animator from this object or a child.
 */
using UnityEngine;

public class DataBindingRider : MonoBehaviour
{
    public Animator ani;

    private int AniKeyDieCar = Animator.StringToHash("DieCar");
    private int AniKeyDieBomb = Animator.StringToHash("DieBomb");
    private int AniKeyCollide = Animator.StringToHash("Collide");
    private int AniKeyAppear = Animator.StringToHash("Appear");

    private int AniKeyRun = Animator.StringToHash("Run");
    private int AniKeyJump = Animator.StringToHash("Jump");
    private int AniKeyJump2 = Animator.StringToHash("Jump2");
    /// <summary>
    /// The field is named AniKeyGround, while the parameter is Grounding.
    /// </summary>
    private int AniKeyGround = Animator.StringToHash("Grounding");

    private int AniKeyDead = Animator.StringToHash("Dead");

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

    public bool Appear
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyAppear);
            }
        }
    }
    public bool Run
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyRun);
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

    public bool Grounding
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyGround);
            }
        }
    }

    /// <summary>
    /// This is the only property here with a getter; it reads the bool straight from the Animator,
    /// so it returns the parameter's live value rather than a cached copy.
    /// </summary>
    public bool Dead
    {
        get { return ani.GetBool(AniKeyDead); }
        set
        {
            ani.SetBool(AniKeyDead, value);
        }
    }

    public float speed;

    void Awake()
    {
        // Replaces any Inspector-assigned Animator, so setters called before this would reach the
        // earlier value or null.
        ani = GetComponentInChildren<Animator>();
    }

    public string GetCurrentNameAnimationClip()
    {
        // Only layer 0 and its first clip are read.
        var aniInfo = ani.GetCurrentAnimatorClipInfo(0);
        return aniInfo[0].clip.name;
    }

    public void IncreaseSpeed()
    {
        // Example: a move speed of 12 gives 4.
        speed = Gameplay.Instance.GetCurrenMoveXSpeed() / 3;
        ani.speed = speed;
    }

    public void SpeedNormal()
    {
        ani.speed = 1.0f;
    }

}
