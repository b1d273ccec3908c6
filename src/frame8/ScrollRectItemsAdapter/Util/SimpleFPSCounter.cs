/*
 * Draws frame time and frames per second in an on-screen label, using a smoothed frame time that
 * Update keeps.
 */
using UnityEngine;

namespace frame8.ScrollRectItemsAdapter.Util
{
    public class SimpleFPSCounter : MonoBehaviour
    {
        private float deltaTime;

        void Update()
        {
            // Moving average: each frame moves 10% of the way toward the newest frame time, so
            // 0.020 followed by a 0.010 frame gives 0.019.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        }

        void OnGUI()
        {
            int w = Screen.width, h = Screen.height;

            var style = new GUIStyle();

            var rect = new Rect(w / 2 - 100, 0, w / 2, h * 2 / 100);
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h * 2 / 80;
            style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            var text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
            GUI.Label(rect, text, style);
        }
    }
}
