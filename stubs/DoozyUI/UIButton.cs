// Stands in for DoozyUI 2.x UIButton: enabling and disabling the Button beside it, and the state of its idle animation loop.
using UnityEngine;
using UnityEngine.UI;

namespace DoozyUI
{
    public class UIButton : MonoBehaviour
    {
        public bool normalLoopPlaying = true;

        public void DisableButton()
        {
            SetInteractable(false);
        }

        public void EnableButton()
        {
            SetInteractable(true);
        }

        public void StopNormalLoop()
        {
            normalLoopPlaying = false;
        }

        // Back to the button's starting state, idle loop included.
        public void ResetAnimations()
        {
            normalLoopPlaying = true;
        }

        void SetInteractable(bool interactable)
        {
            Button button = GetComponent<Button>();
            if (button != null)
                button.interactable = interactable;
        }
    }
}
