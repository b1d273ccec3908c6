/*
 * Sets the main camera's orthographic size and the canvas reference resolution to preset values
 * for the current orientation. OnSetUp, run from the base Awake, finds the CanvasScaler, and Start
 * caches Camera.main, which Unity does before the first Update that calls the handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeViewGameplay : ResolutionManager
{
    CanvasScaler canvasScaler;
    Camera camera;

    [SerializeField]
    int sizeCamera_Portrail;

    [SerializeField]
    int sizeCamera_Landscape;

    [SerializeField]
    int refWidth_Landscape;

    [SerializeField]
    int refHeight_Landscape;

    [SerializeField]
    int refWidht_Portrail;

    [SerializeField]
    int refHeight_Portrail;

    void Start()
    {
        camera = Camera.main;
    }

    public override void OnSetUp()
    {
        canvasScaler = GetComponent<Canvas>().GetComponent<CanvasScaler>();
    }
    
    public override void OnHanleChangeViewGP()
    {
        if (orientStart == orient)
        {
            return;
        }

        if (orient == "Landscape")
        {
            // Orthographic size is half the visible height, so a value of 5 shows 10 world units
            // vertically.
            camera.orthographicSize = sizeCamera_Landscape;
            canvasScaler.referenceResolution = new Vector2(refWidth_Landscape, refHeight_Landscape);
        }
        else if (orient == "Portrail")
        {
            camera.orthographicSize = sizeCamera_Portrail;
            canvasScaler.referenceResolution = new Vector2(refWidht_Portrail, refHeight_Portrail);
        }
    }
}
