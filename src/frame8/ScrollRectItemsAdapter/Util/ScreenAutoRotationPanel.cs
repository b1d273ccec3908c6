/*
 * At Awake, sets the screen rotation rules from allowPortrait. Upside-down portrait is always
 * turned off. With portrait allowed the screen auto-rotates; otherwise it locks to landscape left
 * and this panel deactivates its own GameObject.
 */
using UnityEngine;

namespace frame8.ScrollRectItemsAdapter.Util
{
    public class ScreenAutoRotationPanel : MonoBehaviour
    {
        public bool allowPortrait;

        private void Awake()
        {
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.autorotateToPortrait = this.allowPortrait;

            if (this.allowPortrait)
            {
                Screen.orientation = ScreenOrientation.AutoRotation;
            }
            else
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                gameObject.SetActive(false);
            }
        }
    }
}
