// Stands in for DOTween (DG.Tweening): tweens of transforms, anchored positions and sprite alpha, played each frame by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only four eases exist in this stub; DOTween offers many more, such as InQuad or OutBack.
    /// </summary>
    public enum Ease { Linear, OutQuad, InOutBack, InOutBounce }

    public delegate void TweenCallback();

    /// <summary>
    /// This stub's tweens keep only an ease, an onComplete and a rewind flag; DOTween's also have
    /// Kill, SetDelay and SetLoops, which are absent here.
    /// </summary>
    public class Tween
    {
        public TweenCallback onComplete;
        internal object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad; // DOTween's default ease
        internal bool backwards, killed;
        internal Func<Action<float>> begin; // reads the start value when the tween starts playing
        Action<float> m_apply;

        // Advances by dt; false once the tween is over.
        internal bool Step(float dt)
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            if (killed || (target is UnityEngine.Object && unityTarget == null))
                return false; // a destroyed target kills its tweens silently
            if (m_apply == null)
                m_apply = begin();
            elapsed = backwards ? elapsed - dt : elapsed + dt;
            float r = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            m_apply(Evaluate(ease, r));
            if (backwards)
                return r > 0f; // a smooth rewind ends at the start without callbacks
            if (r < 1f)
                return true;
            if (onComplete != null)
                onComplete();
            return backwards; // DOSmoothRewind called from onComplete keeps the tween
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f * 1.525f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutBack:
                    return t < 0.5f
                        ? (2f * t) * (2f * t) * ((s + 1f) * 2f * t - s) / 2f
                        : ((2f * t - 2f) * (2f * t - 2f) * ((s + 1f) * (2f * t - 2f) + s) + 2f) / 2f;
                case Ease.InOutBounce:
                    return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }

    public class Tweener : Tween
    {
    }

    // The hidden object that plays every tween on scaled time, as DOTween's own "[DOTween]" object does.
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent s_instance;
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Play(object target, float duration, Func<Action<float>> begin)
        {
            if (s_instance == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<DOTweenComponent>();
            }
            Tweener t = new Tweener { target = target, duration = duration, begin = begin };
            tweens.Add(t);
            return t;
        }

        /// <summary>
        /// Every tween steps here by Time.deltaTime; this stub has no SetUpdate, so unlike DOTween
        /// no tween can run on unscaled time or in LateUpdate.
        /// </summary>
        void Update()
        {
            // Tweens made by callbacks start on the next frame.
            foreach (Tween t in tweens.ToArray())
                if (!t.Step(Time.deltaTime))
                    t.killed = true;
            tweens.RemoveAll(t => t.killed);
        }

        void OnDestroy()
        {
            if (s_instance == this)
                tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTweenComponent.Play(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p => target.localScale = from + (endValue - from) * p;
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTweenComponent.Play(target, duration, () =>
            {
                Vector3 from = target.position;
                return p => target.position = Snap(from + (endValue - from) * p, snapping);
            });
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTweenComponent.Play(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return p => target.anchoredPosition = Snap(from + (endValue - from) * p, snapping);
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTweenComponent.Play(target, duration, () =>
            {
                float from = target.anchoredPosition.x;
                return p =>
                {
                    Vector2 v = target.anchoredPosition;
                    v.x = from + (endValue - from) * p;
                    target.anchoredPosition = Snap(v, snapping);
                };
            });
        }

        /// <summary>
        /// DOFade exists in this stub only for SpriteRenderer; DOTween also provides it for other
        /// targets such as Image and CanvasGroup.
        /// </summary>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTweenComponent.Play(target, duration, () =>
            {
                float from = target.color.a;
                return p =>
                {
                    Color c = target.color;
                    c.a = from + (endValue - from) * p;
                    target.color = c;
                };
            });
        }

        // Plays the target's tweens backwards to their start; returns how many were rewound.
        public static int DOSmoothRewind(this Component target)
        {
            int count = 0;
            foreach (Tween t in DOTweenComponent.tweens)
                if (!t.killed && t.target == (object)target && t.elapsed > 0f)
                {
                    t.backwards = true;
                    count++;
                }
            return count;
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }
    }
}
