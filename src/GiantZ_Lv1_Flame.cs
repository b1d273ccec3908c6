/*
 * Handles particle hits from the giant's flame. Humans catch fire, Cars and Moving objects burn,
 * and Bombs explode and are recorded as an in-game bomb destruction for GiantZ. No bonus level is
 * checked.
 */
using Simple_Utility_Template;
using UnityEngine;

public class GiantZ_Lv1_Flame : MonoBehaviour {
    private int dameCount;
    // Start is called before the first frame update
    void Start() {
        dameCount = Random.Range(1, 6);
    }

    private void OnParticleCollision(GameObject other) {
        dameCount = Random.Range(1, 6);
        if (other.CompareTag("Human")) {
            var human = other.gameObject.GetComponent<HumanObject>();
            human.OnFire();
        } else if (other.CompareTag("Car")) {
            var vehicle = other.gameObject.GetComponent<VehicleObject>();
            vehicle.BurnOnFlame();
        } else if (other.CompareTag("Bomb")) {
            other.GetComponent<BombObject>().Explosion();
            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.GiantZ);

        } else if (other.CompareTag("Moving")) {
            var moving = other.gameObject.GetComponent<MovingCar>();
            moving.BurnOnFlame();
        }
    }
}
