/*
 * Exposes a monster's Animator to gameplay code as bool properties. Most of them fire a trigger
 * only when set to true. IsBalloon and Dead instead write a persistent bool parameter, so setting
 * them false clears it. Collide also retimes playback from the game's move speed until SpeedNormal
 * sets it back to 1, and Awake finds the Animator on this object or a child.
 */
using UnityEngine;

public class DataBindingMonster : MonoBehaviour
{
    public Animator ani;

    private int AniKeyDie = Animator.StringToHash("Die");
    /// <summary>
    /// The parameter is named Die_Bomb, with an underscore, while the property is DieByBomb.
    /// </summary>
    private int AniKeyDieBomb = Animator.StringToHash("Die_Bomb");
    private int AniKeyCollide = Animator.StringToHash("Collide");
    private int AniKeyAppear = Animator.StringToHash("Appear");

    private int AniKeyJump = Animator.StringToHash("Jump");
    private int AniKeyJumpX2 = Animator.StringToHash("JumpX2");

    private int AniKeyBalloonUp = Animator.StringToHash("BalloonUp");
    private int AniKeyBalloonDown = Animator.StringToHash("BalloonDown");
    private int AniKeyIsBalloon = Animator.StringToHash("IsBalloon");

    private int AniKeyDead = Animator.StringToHash("Dead");


    /// <summary>
    /// The mixed-case parameter name is kept as is; hashing is case-sensitive, so it must match the
    /// controller exactly.
    /// </summary>
    private int AniKeyReviewUpgradeBalloon = Animator.StringToHash("ReVIewUpgradeShop");


    public bool Die
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyDie);
            }
        }
    }

    public bool DieByBomb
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

    public bool JumpX2
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyJumpX2);
            }
        }
    }

    public bool BalloonUp
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyBalloonUp);
            }
        }
    }

    public bool BalloonDown
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyBalloonDown);
            }
        }
    }

    /// <summary>
    /// There is no guard here: both true and false are stored, and the value stays until it is
    /// written again.
    /// </summary>
    public bool IsBalloon
    {
        set
        {
            ani.SetBool(AniKeyIsBalloon, value);
        }
    }

    public bool Dead
    {
        set
        {
            ani.SetBool(AniKeyDead, value);
        }
    }

    public bool ReviewUpgradeBalloon
    {
        set
        {
            if (value)
            {
                ani.SetTrigger(AniKeyReviewUpgradeBalloon);
            }
        }
    }

    public float speed;
    void Awake()
    {
        // Overwrites any Inspector-assigned ani with the first Animator found on this object or
        // its children.
        ani = GetComponentInChildren<Animator>();
    }
    public void IncreaseSpeed()
    {
        // Example: a move speed of 6 gives 2, so clips run at double rate.
        speed = Gameplay.Instance.GetCurrenMoveXSpeed() / 3;
        ani.speed = speed;
    }

    public void SpeedNormal()
    {
        ani.speed = 1.0f;
    }

    public string GetCurrentNameAnimationClip()
    {
        // Reads only the first clip on layer 0.
        var aniInfo = ani.GetCurrentAnimatorClipInfo(0);
        return aniInfo[0].clip.name;
    }
}
