/*
 * When a Bomb enters this trigger, a pooled shuriken is thrown from here to the bomb with DOTween,
 * a throw sound plays and the parent NinjaObject is told to throw. FireShurikenInUpgradeView
 * throws one 500 units to the right with no target, and sets isFire while it flies. Each shuriken
 * is hidden when its tween completes.
 */
using DG.Tweening;
using UnityEngine;

public class Ninja_Lv1_Trigger : MonoBehaviour {
    public GameObject shurikenPrototype;

    private bool isFire;
    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Bomb")) {
            FireShuriken(collision.GetComponent<RectTransform>());
            // The NinjaObject is looked up on each hit, so this trigger must sit under one.
            GetComponentInParent<NinjaObject>().ThrowShuriken();
        }
    }

    // Update is called once per frame
    void Update() {

    }

    private void FireShuriken(RectTransform targetBomb) {
        SFXManager.instance.PlaySound(TypeSound.Ninja_Throw_Shuriken);
        GameObject flyingShuriken = CFX_SpawnSystem.GetNextObject(shurikenPrototype, true);
        RectTransform flyingRect = flyingShuriken.GetComponent<RectTransform>();
        flyingRect.transform.position = transform.position;
        // Setting transform.parent keeps the world position just set, so the shuriken starts at
        // this trigger.
        flyingRect.transform.parent = transform.parent;
        // The tween aims at the bomb's position at launch over 1 s and does not follow a moving
        // bomb; the snapping flag rounds positions to whole values.
        flyingRect.transform.DOMove(targetBomb.transform.position, 1.0f, true).onComplete = delegate {
            flyingShuriken.gameObject.SetActive(false);
            targetBomb = null;
            flyingShuriken = null;
        };
    }

    public void FireShurikenInUpgradeView() {
        isFire = true;
        GameObject flyingShuriken = CFX_SpawnSystem.GetNextObject(shurikenPrototype, true);
        RectTransform flyingRect = flyingShuriken.GetComponent<RectTransform>();
        flyingRect.transform.position = transform.position;
        flyingRect.transform.parent = transform.parent;
        // The shot travels 500 world units to the right over 1.5 s, and isFire is cleared only
        // when it completes.
        flyingRect.transform.DOMove(transform.position + new Vector3(500, 0, 0), 1.5f, true).onComplete = delegate {
            isFire = false;
            flyingShuriken.gameObject.SetActive(false);
        };
    }
}
