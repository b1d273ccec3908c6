/*
 * Holds per-orientation size and font arrays for lists of RectTransforms and text components, plus
 * a ratioRate factor, while its setup and update overrides have empty bodies. GetCurrentOrient
 * exposes the shared static orient value to other code.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class FixFortune : ResolutionManager
{

    public RectTransform[] transforms;
    public TextMeshProUGUI[] texts;
    public Text[] textUI;

    [HideInInspector]
    public Vector2[] sizeDeltas_Portrail;

    [HideInInspector]
    public float[] fontSizes_Portrail;

    [HideInInspector]
    public int[] fontSizesUI_Portrail;

    [HideInInspector]
    public Vector2[] sizeDeltas_Landscape;

    [HideInInspector]
    public float[] fontSizes_Landscape;

    [HideInInspector]
    public int[] fontSizesUI_Landscape;

    public float ratioRate = 1f;

    bool isStartGame = true;

    private void Start()
    {
        OnUpdate();

    }

    public override void OnSetUp()
    {
    }

    public override void OnUpdate()
    {
    }

    public string GetCurrentOrient()
    {
        return orient;
    }
}
