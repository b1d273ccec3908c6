/*
 * Puts this object at target's position plus offset in LateUpdate, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Follow : MonoBehaviour {
    public Transform target;
    public Vector3 offset;

    void LateUpdate() {
        if (target) {
            transform.position = target.position + offset;
        }
    }
}
