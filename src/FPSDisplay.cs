/*
 * Shows frame time and frames per second as a red label across the top of the screen, and copies
 * the same text into fpsText when it is assigned.
 */
using UnityEngine;
using TMPro;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;
    public TextMeshProUGUI fpsText;
    void Update()
    {
        // Exponential moving average: each frame moves the estimate 10% of the way toward the
        // latest unscaled frame time, which smooths out spikes.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        // Label height and font size are 2% of screen height, using integer division: a height of
        // 1080 gives 21.
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperCenter;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(1, 0, 0, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
        if (fpsText != null)
            fpsText.text = text;
    }
}
