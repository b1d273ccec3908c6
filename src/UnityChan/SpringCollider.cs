/*
 * Holds a radius and draws it as a green wire sphere around the object while it is selected in the
 * editor.
 */
using UnityEngine;
namespace UnityChan
{
public class SpringCollider :MonoBehaviour {
    public float  radius = 0.5f;

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere (transform.position, radius);
    }
}
}
