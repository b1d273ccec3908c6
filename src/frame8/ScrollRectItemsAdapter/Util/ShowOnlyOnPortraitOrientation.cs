/*
 * Each frame, shows target when the screen is taller than it is wide and hides it otherwise, so a
 * square screen counts as landscape. The activeSelf checks skip SetActive when the state already
 * matches.
 */
using UnityEngine;

namespace frame8.ScrollRectItemsAdapter.Util
{
    public class ShowOnlyOnPortraitOrientation : MonoBehaviour
    {
        public GameObject target;

        private void Update()
        {
            if(Screen.height > Screen.width)
            {
                if (!target.activeSelf)
                {
                    target.SetActive(true);
                }
            }
            else
            {
                if(target.activeSelf)
                {
                    target.SetActive(false);
                }
            }
        }
    }
}
