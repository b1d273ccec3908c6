/*
 * Turns the character to face left or right by the horizontal input axis and passes the input's
 * size to the animator's Forward parameter.
 */
using UnityEngine;

public class CharacterMotion : MonoBehaviour {
    private Animator animator;

    void Start() {
        animator = GetComponent<Animator>();
    }

    void Update() {
        var x = Input.GetAxis("Horizontal");
        var localEulerAngles = transform.localEulerAngles;
        // Zero input changes neither branch, so the last facing is kept.
        if (x < 0f) {
            localEulerAngles.y = 180f;
        } else if (x > 0f) {
            localEulerAngles.y = 0f;
        }
        transform.localRotation = Quaternion.Euler(localEulerAngles);
        animator.SetFloat("Forward", Mathf.Abs(x));
    }
}
