/*
 * Only holds a RectTransform and a TextMeshPro label that other code or the inspector sets.
 */
using TMPro;
using UnityEngine;

public class CoinTextEffect : MonoBehaviour
{
    public RectTransform rectTransform;
    public TextMeshProUGUI textMesh;
}
