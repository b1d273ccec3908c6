/*
 * Marks the assigned Graphic's vertices dirty every frame so its mesh is rebuilt continuously;
 * Reset fills the field from this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetDirty : MonoBehaviour {

    public Graphic m_graphic;

    void Reset () {
        m_graphic = this.GetComponent<Graphic> ();
    }

    void Update () {
        m_graphic.SetVerticesDirty ();
    }
}
