// Stands in for DoozyUI 2.x UIElement: a UI panel shown and hidden by name, with in/out animation events.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        // There are no animations here: a show or hide takes this long in unscaled seconds unless instant.
        public const float AnimationTime = 0.25f;

        public string elementName = string.Empty;
        public string elementCategory = "Uncategorized";
        public bool isVisible = true;
        // DoozyUI's "disable when hidden": the object goes inactive once hidden, so a later show enables it again.
        public bool disableWhenHidden;
        public UnityEvent OnInAnimationsStart = new UnityEvent();
        public UnityEvent OnInAnimationsFinish = new UnityEvent();
        public UnityEvent OnOutAnimationsStart = new UnityEvent();
        public UnityEvent OnOutAnimationsFinish = new UnityEvent();

        // A newer show or hide cancels the unfinished part of an older one.
        int m_order;
        // When it was last shown, counted over all elements: the dialog shown last is the top one (EngineHost.Click).
        internal long m_shownAt;
        static long s_shows;

        public CanvasGroup CanvasGroup
        {
            get
            {
                CanvasGroup group = GetComponent<CanvasGroup>();
                return group != null ? group : gameObject.AddComponent<CanvasGroup>();
            }
        }

        public void Show(bool instantAction)
        {
            int order = ++m_order;
            m_shownAt = ++s_shows;
            gameObject.SetActive(true);
            isVisible = true;
            SetShown(true);
            OnInAnimationsStart.Invoke();
            Finish(instantAction, order, () => OnInAnimationsFinish.Invoke());
        }

        public void Hide(bool instantAction)
        {
            int order = ++m_order;
            OnOutAnimationsStart.Invoke();
            Finish(instantAction, order, () =>
            {
                isVisible = false;
                SetShown(false);
                OnOutAnimationsFinish.Invoke();
                if (disableWhenHidden)
                    gameObject.SetActive(false);
            });
        }

        // A hidden element stays active (its scripts keep running, as the game expects) but is
        // transparent and takes no clicks: its canvas group and its own canvas, if any, are off.
        void SetShown(bool shown)
        {
            CanvasGroup group = CanvasGroup;
            group.alpha = shown ? 1f : 0f;
            group.interactable = group.blocksRaycasts = shown;
            Canvas canvas = GetComponent<Canvas>();
            if (canvas != null)
                canvas.enabled = shown;
            UnityEngine.UI.GraphicRaycaster raycaster = GetComponent<UnityEngine.UI.GraphicRaycaster>();
            if (raycaster != null)
                raycaster.enabled = shown;
        }

        // The delayed part runs on UIManager's object, which keeps running while this one is inactive.
        void Finish(bool instantAction, int order, Action finish)
        {
            Action guarded = () =>
            {
                if (order == m_order && this != null)
                    finish();
            };
            if (instantAction)
                guarded();
            else
                UIManager.After(AnimationTime, guarded);
        }
    }
}
