/*
 * Maps a ninja's gameplay events to Animator parameters: six bool properties fire triggers when
 * set true, and Dead writes a persistent bool either way. Both collide setters first set playback
 * speed from the game's move speed, and SpeedNormal restores 1. Awake takes the Animator from this
 * object or a child and replaces any Inspector value.
 */
using UnityEngine;

public class DataBindingNinja : MonoBehaviour
{
    public Animator ani;
    public float speed;

    private int AniKeyCollideHuman = Animator.StringToHash("CollideHuman");
    private int AniKeyCollideCar = Animator.StringToHash("CollideCar");
    private int AniKeyDieBomb = Animator.StringToHash("DieBomb");
    private int AniKeyDieCar = Animator.StringToHash("DieCar");
    private int AniKeyJump = Animator.StringToHash("Jump");
    private int AniKeyJump2 = Animator.StringToHash("Jump2");
    /// <summary>
    /// The property is Dead, but the controller parameter hashed here is IsDead.
    /// </summary>
    private int AniKeyDead = Animator.StringToHash("IsDead");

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

    public bool Dead
    {
        set
        {
            // Each write, whatever its value, logs the hash through the error channel before the
            // bool is set.
            LoggerUtils.LogError("AniKeyDead: " + AniKeyDead);
            ani.SetBool(AniKeyDead, value);
        }
    }

    void Awake()
    {
        ani = GetComponentInChildren<Animator>();
    }
    public void IncreaseSpeed()
    {
        // Example: a move speed of 6 sets both speed and the Animator rate to 2.
        speed = Gameplay.Instance.GetCurrenMoveXSpeed() / 3;
        ani.speed = speed;
    }

    public void SpeedNormal()
    {
        ani.speed = 1.0f;
    }

    public string GetCurrentNameAnimationClip()
    {
        // Assumes a clip is playing on layer 0 and returns the first one's name.
        var aniInfo = ani.GetCurrentAnimatorClipInfo(0);
        return aniInfo[0].clip.name;
    }
}
