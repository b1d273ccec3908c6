// Stands in for LeanTween: tweens of scale, position, rotation, colour, alpha and values, and delayed calls, played each frame by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only these ease types exist here, whereas LeanTween's own enum has many more.
/// </summary>
public enum LeanTweenType
{
    linear, easeInQuad, easeInOutQuad, easeOutBack, easeInOutBack, easeInBounce, easeInOutBounce,
    easeOutExpo, easeOutElastic, easeOutCirc
}

// The class is also the component of the hidden "~LeanTween" object whose Update plays the tweens on scaled time.
public class LeanTween : MonoBehaviour
{
    static LeanTween s_runner;
    static readonly List<LTDescr> s_tweens = new List<LTDescr>();

    internal static LTDescr Add(GameObject go, float time, Func<LTDescr, Action<float>> begin)
    {
        if (s_runner == null)
        {
            s_tweens.Clear();
            GameObject runner = new GameObject("~LeanTween");
            DontDestroyOnLoad(runner);
            s_runner = runner.AddComponent<LeanTween>();
        }
        LTDescr d = new LTDescr(go, time, begin);
        s_tweens.Add(d);
        return d;
    }

    internal static void Remove(LTDescr d)
    {
        s_tweens.Remove(d);
    }

    void Update()
    {
        // Tweens made by callbacks start on the next frame.
        foreach (LTDescr d in s_tweens.ToArray())
            if (!d.Step(Time.deltaTime))
                d.cancelled = true;
        s_tweens.RemoveAll(d => d.cancelled);
    }

    void OnDestroy()
    {
        if (s_runner == this)
            s_tweens.Clear();
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, delayTime, null).setOnComplete(callback);
    }

    public static LTDescr value(float from, float to, float time)
    {
        return value(null, from, to, time);
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(gameObject, time, d => p => { if (d.onUpdate != null) d.onUpdate(from + (to - from) * p); });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, d =>
        {
            Vector3 from = t.localScale;
            return p => t.localScale = from + (to - from) * p;
        });
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return scale(rectTrans.gameObject, to, time);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, d =>
        {
            Vector3 from = t.position;
            return p => t.position = from + (to - from) * p;
        });
    }

    // The RectTransform overloads move the anchored position, as LeanTween's canvas moves do.
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans.gameObject, time, d =>
        {
            Vector2 from = rectTrans.anchoredPosition, end = to;
            return p => rectTrans.anchoredPosition = from + (end - from) * p;
        });
    }

    public static LTDescr moveX(RectTransform rectTrans, float to, float time)
    {
        return Add(rectTrans.gameObject, time, d =>
        {
            float from = rectTrans.anchoredPosition.x;
            return p => rectTrans.anchoredPosition = new Vector2(from + (to - from) * p, rectTrans.anchoredPosition.y);
        });
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, d =>
        {
            Vector3 from = t.localEulerAngles;
            d.distance = Mathf.Abs(to - from.z);
            return p => t.localEulerAngles = new Vector3(from.x, from.y, from.z + (to - from.z) * p);
        });
    }

    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, d =>
        {
            Quaternion from = t.localRotation;
            return p => t.localRotation = from * Quaternion.AngleAxis(add * p, axis);
        });
    }

    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
        Graphic g = gameObject.GetComponent<Graphic>();
        return Add(gameObject, time, d =>
        {
            Color from = sr != null ? sr.color : g != null ? g.color : to;
            return p =>
            {
                Color c = from + (to - from) * p;
                if (sr != null) sr.color = c;
                if (g != null) g.color = c;
            };
        });
    }

    // Fades the sprites and UI graphics of the object and its children.
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, d =>
        {
            SpriteRenderer[] sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
            Graphic[] graphics = gameObject.GetComponentsInChildren<Graphic>();
            float from = sprites.Length > 0 ? sprites[0].color.a : graphics.Length > 0 ? graphics[0].color.a : to;
            return p =>
            {
                float a = from + (to - from) * p;
                foreach (SpriteRenderer s in sprites)
                    s.color = new Color(s.color.r, s.color.g, s.color.b, a);
                foreach (Graphic g in graphics)
                    g.color = new Color(g.color.r, g.color.g, g.color.b, a);
            };
        });
    }

    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        return alpha(rectTrans.gameObject, to, time);
    }

    // Stops the object's tweens without calling their callbacks.
    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr d in s_tweens)
            if (d.gameObject == gameObject)
                d.cancelled = true;
    }

    public static LTSeq sequence()
    {
        return new LTSeq();
    }

    internal static float Ease(LeanTweenType type, float t)
    {
        const float c1 = 1.70158f, c2 = c1 * 1.525f;
        switch (type)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
            case LeanTweenType.easeOutBack: return 1f + (c1 + 1f) * (t - 1f) * (t - 1f) * (t - 1f) + c1 * (t - 1f) * (t - 1f);
            case LeanTweenType.easeInOutBack:
                return t < 0.5f
                    ? (2f * t) * (2f * t) * ((c2 + 1f) * 2f * t - c2) / 2f
                    : ((2f * t - 2f) * (2f * t - 2f) * ((c2 + 1f) * (2f * t - 2f) + c2) + 2f) / 2f;
            case LeanTweenType.easeInBounce: return 1f - OutBounce(1f - t);
            case LeanTweenType.easeInOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
            case LeanTweenType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case LeanTweenType.easeOutElastic:
                return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * 2f * Mathf.PI / 3f) + 1f;
            case LeanTweenType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            default: return t;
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

public class LTDescr
{
    internal readonly GameObject gameObject;
    internal float time, passed, distance, speed;
    internal bool cancelled, pingPong, backward;
    internal int loopCount; // plays left after this one; -1 forever
    internal Action<float> onUpdate;
    internal LeanTweenType easeType = LeanTweenType.linear;
    readonly bool m_hasTarget;
    Func<LTDescr, Action<float>> m_begin;
    Action<float> m_apply;
    Action m_onComplete;

    internal LTDescr(GameObject go, float time, Func<LTDescr, Action<float>> begin)
    {
        gameObject = go;
        m_hasTarget = go != null;
        this.time = time;
        m_begin = begin;
    }

    // Shows the tween at the given time since its start; the start values are read on the first call.
    internal void Seek(float t)
    {
        if (m_apply == null && m_begin != null)
        {
            m_apply = m_begin(this);
            if (speed > 0f)
                time = distance / speed;
        }
        if (m_apply != null)
            m_apply(LeanTween.Ease(easeType, time > 0f ? Mathf.Clamp01(t / time) : 1f));
    }

    // Advances by dt; false once the tween is over.
    internal bool Step(float dt)
    {
        if (cancelled || (m_hasTarget && gameObject == null))
            return false; // a destroyed object drops its tweens
        passed += dt;
        Seek(backward ? time - passed : passed);
        if (passed < time)
            return true;
        if (loopCount < 0 || loopCount-- > 1)
        {
            passed = time > 0f ? passed - time : 0f;
            if (pingPong)
                backward = !backward;
            return true;
        }
        if (m_onComplete != null)
            m_onComplete();
        return false;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        m_onComplete = onComplete;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    public LTDescr setEaseInQuad() { return setEase(LeanTweenType.easeInQuad); }
    public LTDescr setEaseInOutQuad() { return setEase(LeanTweenType.easeInOutQuad); }
    public LTDescr setEaseOutBack() { return setEase(LeanTweenType.easeOutBack); }
    public LTDescr setEaseInOutBack() { return setEase(LeanTweenType.easeInOutBack); }
    public LTDescr setEaseInBounce() { return setEase(LeanTweenType.easeInBounce); }
    public LTDescr setEaseInOutBounce() { return setEase(LeanTweenType.easeInOutBounce); }
    public LTDescr setEaseOutExpo() { return setEase(LeanTweenType.easeOutExpo); }
    public LTDescr setEaseOutElastic() { return setEase(LeanTweenType.easeOutElastic); }
    public LTDescr setEaseOutCirc() { return setEase(LeanTweenType.easeOutCirc); }

    // Plays the tween loops times from its start values.
    public LTDescr setLoopCount(int loops)
    {
        pingPong = false;
        loopCount = loops;
        return this;
    }

    // Restarts from the start values for ever (or the loop count already set).
    public LTDescr setLoopClamp()
    {
        pingPong = false;
        if (loopCount == 0)
            loopCount = -1;
        return this;
    }

    // Goes there and back loops times (0: for ever).
    public LTDescr setLoopPingPong(int loops)
    {
        pingPong = true;
        loopCount = loops == 0 ? -1 : loops * 2;
        return this;
    }

    // Units (degrees for rotations) per second instead of the given time, measured when the tween starts.
    public LTDescr setSpeed(float speed)
    {
        this.speed = speed;
        return this;
    }
}

// Tweens appended one after another, driven by one tween over the whole sequence.
public class LTSeq
{
    public LTDescr tween;
    readonly List<LTDescr> m_items = new List<LTDescr>();
    readonly List<float> m_starts = new List<float>();

    public LTSeq()
    {
        tween = LeanTween.Add(null, 0f, d => p =>
        {
            for (int i = 0; i < m_items.Count; i++)
                if (p * d.time >= m_starts[i])
                    m_items[i].Seek(p * d.time - m_starts[i]);
        });
    }

    public LTSeq append(LTDescr item)
    {
        LeanTween.Remove(item);
        m_items.Add(item);
        m_starts.Add(tween.time);
        tween.time += item.time;
        return this;
    }
}
