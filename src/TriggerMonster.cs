/*
 * Sets Collide on the parent DataBindingMonster when a "Human" collider enters, but only while the
 * parent ZombieObject has alignIdx 0.
 */
using UnityEngine;

public class TriggerMonster : MonoBehaviour
{
    private DataBindingMonster dataBindingMonster;
    private ZombieObject zombieObject;

    public void Awake()
    {
        dataBindingMonster = GetComponentInParent<DataBindingMonster>();
        zombieObject = GetComponentInParent<ZombieObject>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Skips while the current clip is the animator object's name plus "_Collide"; for an
        // object named N that is "N_Collide", so contacts during that clip are ignored.
        if (collision.tag == "Human" && zombieObject.alignIdx == 0)
            if (dataBindingMonster != null && dataBindingMonster.GetCurrentNameAnimationClip() != dataBindingMonster.ani.gameObject.name + "_Collide")
                dataBindingMonster.Collide = true;
    }
}
