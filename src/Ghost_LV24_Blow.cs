/*
 * On entering this 2D trigger, a Car is flipped when the Dragon bonus level is at least 3. A Bomb
 * is frozen and recorded as an in-game bomb destruction for Dragon, and a Moving object is
 * deactivated; these two cases do not check the level. The car flip is given the first
 * RectTransform found from this object's parent upward.
 */
using UnityEngine;

public class Ghost_LV24_Blow : MonoBehaviour {
    private void OnTriggerEnter2D(Collider2D collision) {
        if (Gameplay.Instance.GetBonusLevel(BonusType.Dragon) >= 3
            && collision.CompareTag("Car")) {
            var vehicle = collision.gameObject.GetComponent<VehicleObject>();
            vehicle.FlipByGhostBlow(transform.parent.GetComponentInParent<RectTransform>());
        } else if (collision.CompareTag("Bomb")) {
            collision.GetComponent<BombObject>().FreezeByGhost();
            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.Dragon);

        } else if (collision.CompareTag("Moving")) {
            collision.gameObject.SetActive(false);
        } 
    }
}
