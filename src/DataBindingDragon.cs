/*
 * Drives a dragon's Animator from gameplay code: setting Jump, Jump2, CollideHuman or CollideCar
 * to true fires the matching trigger, and setting false does nothing. Awake fetches the Animator
 * from this object or a child, so no setter may run before it. Both collide setters first retime
 * playback to a third of the game's move speed, and that rate stays until SpeedNormal sets it back
 * to 1.
 */
using UnityEngine;

public class DataBindingDragon : MonoBehaviour
{
    private Animator ani;

    /// <summary>
    /// Hashes are taken once per instance, and each string must match the controller's parameter
    /// name exactly.
    /// </summary>
    private int AniKeyJump = Animator.StringToHash("Jump");
    private int AniKeyJump2 = Animator.StringToHash("Jump2");
    private int AniKeyCollideHuman = Animator.StringToHash("CollideHuman");
    private int AniKeyCollideCar = Animator.StringToHash("CollideCar");

    public float speed;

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

    public bool CollideHuman
    {
        set
        {
            if (value)
            {
                IncreaseSpeed();
                ani.SetTrigger(AniKeyCollideHuman);
            }
        }
    }

    public bool CollideCar
    {
        set
        {
            if (value)
            {
                IncreaseSpeed();
                ani.SetTrigger(AniKeyCollideCar);
            }
        }
    }


    void Awake()
    {
        ani = GetComponentInChildren<Animator>();
    }

    public string GetCurrentNameAnimationClip()
    {
        var aniInfo = ani.GetCurrentAnimatorClipInfo(0);
        return aniInfo[0].clip.name;
    }

    public void IncreaseSpeed()
    {
        // Example: a move speed of 6 gives 2, so clips play at double rate, and the value is also
        // kept in speed.
        speed = Gameplay.Instance.GetCurrenMoveXSpeed() / 3;
        ani.speed = speed;
    }

    public void SpeedNormal()
    {
        ani.speed = 1.0f;
    }
}
