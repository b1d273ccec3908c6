/*
 * Scrolls a SpriteCycle on the same object by target x times factor.x and sets this object's local
 * y to target y times factor.y, runs in edit mode too, and uses the main camera when no target is
 * set.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SpriteCycle))]
public class SpriteCycleParallax : MonoBehaviour {
    public Transform target;
    public Vector2 factor;

    SpriteCycle spriteCicle;

    void Awake() {
        spriteCicle = GetComponent<SpriteCycle>();
    }

    void Start() {
        if (!target && Camera.main) {
            target = Camera.main.transform;
        }
    }

    void Update() {
        if (target && spriteCicle) {
            spriteCicle.position = target.position.x * factor.x;
            var localPosition = transform.localPosition;
            localPosition.y = target.position.y * factor.y;
            transform.localPosition = localPosition;
        }
    }
}
