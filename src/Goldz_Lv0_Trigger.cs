/*
 * Trigger under a GoldZObject that turns what it touches into gold. Bombs are also recorded as an
 * in-game bomb destruction for GoldZ, Cars are given the GoldZ RectTransform, and Moving objects
 * are converted too.
 */
using Simple_Utility_Template;
using UnityEngine;

public class Goldz_Lv0_Trigger : MonoBehaviour {
    public GoldZObject goldZObject;

    private RectTransform rectGoldz;
    // Start is called before the first frame update
    void Start() {
        // Start replaces any goldZObject set in the Inspector with the parent's, and rectGoldz
        // stays null until this has run.
        goldZObject = GetComponentInParent<GoldZObject>();
        rectGoldz = goldZObject.GetComponent<RectTransform>();
    }
    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Bomb")) {
            BombObject bomb = collision.GetComponent<BombObject>();
            bomb.TurnIntoGold();
            Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.GoldZ);

        } else if (collision.CompareTag("Car")) {
            VehicleObject vehicleObject = collision.GetComponent<VehicleObject>();
            vehicleObject.TurnIntoGold(rectGoldz);
        } else if (collision.CompareTag("Moving")) {
            MovingCar movingCar = collision.GetComponent<MovingCar>();
            movingCar.TurnIntoGold();
        } 
    }
}
