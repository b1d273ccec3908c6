/*
 * Base indicator for pull-to-refresh, whose IsShown setter also activates or deactivates its
 * GameObject. Awake and OnPull do nothing here and are meant to be overridden. A finished refresh
 * hides it only when autoHide is true, and a cancelled refresh always hides it.
 */
using TMPro;

namespace frame8.ScrollRectItemsAdapter.Util.PullToRefresh
{
    public class PullToRefreshGizmo : UnityEngine.MonoBehaviour
    {
        bool _IsShown;
        public virtual bool IsShown
        {
            get { return _IsShown; }
            set
            {
                _IsShown = value;
                gameObject.SetActive(_IsShown);
            }
        }

        public virtual void Awake()
        {
        }

        public virtual void OnPull(float power)
        {
        }

        public virtual void OnRefreshed(bool autoHide)
        {
            if (autoHide)
                IsShown = false;
        }

        public virtual void OnRefreshCancelled()
        {
            IsShown = false;
        }
    }
}
