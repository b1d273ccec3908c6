using UnityEngine;

/// <summary>
/// The theme-transition art of a tunnel, with the triggers that change theme and speed.
/// </summary>
public class TransitionObject : MonoBehaviour
{
    public RectTransform rectTransform
    {
        get { return GetComponent<RectTransform>(); }
    }
}
