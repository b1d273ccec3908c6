/*
 * Lays a row of sprites end to end and slides it by a scroll position, wrapping each sprite around
 * so the row repeats without gaps. Setting position does all the work. It stacks the sprites from
 * local x 0 and sums their widths. It then moves each sprite by the position modulo that width,
 * wraps any that fall off either end, and shifts the row left by offset times the width.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SpriteCycle : MonoBehaviour {
    public List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();
    float totalWidth = 1f;

    [Range(0f, 1f)]
    public float offset;

    float mPosition;

    public float position {
        get {
            return mPosition;
        }
        set {
            float localScaleX = transform.localScale.x;
            mPosition = value;
            // A positive scale turns the distance into local units; zero or negative scale leaves
            // it undivided.
            if (localScaleX > 0f) {
                mPosition /= localScaleX;
            }
            var pos = Vector3.zero;
            totalWidth = 0f;
            for (int i = 0; i < spriteRenderers.Count; i++) {
                var sr = spriteRenderers[i];
                if (sr && sr.sprite) {
                    sr.transform.localPosition = pos;
                    pos.x += sr.sprite.bounds.size.x;
                    totalWidth += sr.sprite.bounds.size.x;
                }
            }
            // C# % keeps the sign of mPosition, so val lies strictly between -totalWidth and
            // totalWidth.
            var val = mPosition % totalWidth;
            for (int i = 0; i < spriteRenderers.Count; i++) {
                var sr = spriteRenderers[i];
                if (sr && sr.sprite) {
                    var vec = sr.transform.localPosition + (Vector3.right * val);
                    // Example: widths 2 and 3 (total 5) with val -3. The first sprite goes to -3,
                    // which is at most -2, so it wraps to 2; the second stays at -1.
                    if (vec.x <= -sr.sprite.bounds.size.x) {
                        vec.x += totalWidth;
                    }else if (vec.x > totalWidth) {
                        vec.x -= totalWidth;
                    }
                    vec.x -= offset * totalWidth;
                    sr.transform.localPosition = vec;
                }
            }
        }
    }

    /// <summary>
    /// Both hooks rebuild the layout at position 0, on load and after inspector edits.
    /// </summary>
    void Awake() {
        position = 0f;
    }

    void OnValidate() {
        position = 0f;
    }
}
