/*
 * When a shuriken hits a Bomb, it explodes the bomb, hides and detaches itself, and records an
 * in-game bomb destruction for Ninja; other tags are ignored.
 */
using Simple_Utility_Template;
using UnityEngine;

public class Shuriken_Trigger : MonoBehaviour {
    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Bomb")) {
            collision.gameObject.GetComponent<BombObject>().Explosion();
            this.gameObject.SetActive(false);
            transform.parent = null;
            Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.Ninja);
        }
    }
}
