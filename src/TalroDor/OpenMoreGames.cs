/*
 * OnClicked opens a fixed web address through Application.OpenURL, and OnDestroy is empty.
 */
using UnityEngine;

namespace TalroDor
{
    public class OpenMoreGames : MonoBehaviour
    {

        public void OnClicked()
        {
			Application.OpenURL ("http://u3d.as/9cs");
        }

        void OnDestroy()
        {

        }

    }
	}
