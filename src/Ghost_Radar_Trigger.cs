/*
 * Radar trigger of a DragonObject. A Human that is not a vehicle human makes the dragon scare
 * humans. A Car at Dragon bonus level 3 or more, or a Bomb at level 1 or more, makes the dragon
 * play its ghost blow.
 */
using UnityEngine;

public class Ghost_Radar_Trigger : MonoBehaviour {

    private DragonObject dragonObject;

    // Start is called before the first frame update
    void Start() {
        // The DragonObject is looked up once here, so this trigger must sit under one before any
        // collision arrives.
        dragonObject = GetComponentInParent<DragonObject>();
    }
   

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Human")) {
            if (!collision.GetComponent<HumanObject>().IsVehicleHuman) {
                dragonObject.ScareHuman();
            }
        }else if ((Gameplay.Instance.GetBonusLevel(BonusType.Dragon) >= 3 && collision.CompareTag("Car")) ||
            (Gameplay.Instance.GetBonusLevel(BonusType.Dragon) >= 1 && collision.CompareTag("Bomb"))) {
                dragonObject.PlayGhostBlow();
        }
    }
}
