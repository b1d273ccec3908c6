using UnityEngine;

public class Ghost_Normal_Trigger : MonoBehaviour {

    private DragonObject dragonObject;

    // Start is called before the first frame update
    void Start() {
        dragonObject = GetComponentInParent<DragonObject>();
    }
    /// <summary>
    /// Meant to be called from an animation event; dragonObject is cached in Start, so it must not
    /// fire before Start runs.
    /// </summary>
    public void EventDie() {
        dragonObject.SignalKillVehicle();
    }
}
