/*
 * Handles a dragon's 2D trigger hits. A human that is not inside a car is killed and counted as
 * eaten. Humans, cars and moving objects all start the dragon's CollideHuman animation unless that
 * clip is already playing. The animation binding is reached through the parent GiantZObject found
 * in Start.
 */
using UnityEngine;

public class EventDragon : MonoBehaviour
{
    private GiantZObject giantZObject;


    public bool allowJump = true;

    void Start()
    {
        giantZObject = GetComponentInParent<GiantZObject>();

    }

    public void StartCollideCar()
    {
        allowJump = false;
    }

    public void EndCollideCar()
    {
        allowJump = true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // if is Human;
        if (collision.CompareTag("Human") && collision.transform.parent.tag != "Car")
        {
            HumanObject human = collision.gameObject.GetComponent<HumanObject>();
            human.Kill(null);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, 0, BonusType.GiantZ);

            if (giantZObject.dataBinding.GetCurrentNameAnimationClip() != "Dragon_Collide_Human")
            {
                giantZObject.dataBinding.CollideHuman = true;
            }
        }
        // Car and Moving hits also fire CollideHuman, not CollideCar.
        if (collision.CompareTag("Car") || collision.CompareTag("Moving"))
        {
            if (giantZObject.dataBinding.GetCurrentNameAnimationClip() != "Dragon_Collide_Human")
            {
                giantZObject.dataBinding.CollideHuman = true;
            }
        }
    }

    public void SpeedNormal()
    {
        giantZObject.dataBinding.SpeedNormal();
    }
}
