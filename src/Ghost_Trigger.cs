/*
 * Short-lived particle hit box that deactivates and detaches itself 0.5 s after each enable. Each
 * particle collision applies an effect by the tag of what it hit: Humans are killed at any level.
 * At Dragon bonus level 3 or more Cars are flipped and Moving objects hidden, and from level 1
 * Bombs are frozen and recorded for Dragon.
 */
using UnityEngine;

public class Ghost_Trigger : MonoBehaviour {

    void OnEnable() {
        // A delayed call is scheduled on each enable, so a pooled copy re-enabled within 0.5 s can
        // be hidden by the earlier call.
        LeanTween.delayedCall(0.5f, () => {
            this.gameObject.SetActive(false);
            transform.parent = null;
        });
    }

    

    private void OnParticleCollision(GameObject other) {
        int level = Gameplay.Instance.GetBonusLevel(BonusType.Dragon);
        // The Human case does not return, so the tag checks below still run on the same hit.
        if (other.tag == "Human") {
            HumanObject human = other.GetComponent<HumanObject>();

            human.KillByGhost(GetComponentInParent<RectTransform>());


        }
        if (Gameplay.Instance.GetBonusLevel(BonusType.Dragon) >= 3
            && other.CompareTag("Car")) {
            var vehicle = other.gameObject.GetComponent<VehicleObject>();
            vehicle.FlipByGhostBlow(transform.parent.GetComponentInParent<RectTransform>());
        } else if (other.CompareTag("Bomb") && level >= 1) {
            other.GetComponent<BombObject>().FreezeByGhost();
            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.Dragon);

        } else if (other.CompareTag("Moving") && level >= 3) {
            other.gameObject.SetActive(false);
        } 
    }
}
