using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Small shared helpers: frame waits, curved DOTween moves and user ids.
/// </summary>
public static class UtilityHandler
{
    /// <summary>
    /// The bend of a curved move: LEFT/RIGHT arc a sideways move upwards (a throw or bounce),
    /// TOP/BOTTOM bow an upward or downward move to the right or left.
    /// </summary>
    public enum Direction_Define
    {
        LEFT,
        RIGHT,
        TOP,
        BOTTOM
    }

    public static IEnumerator WaitForFrames(int frames, Action cb)
    {
        for (int i = 0; i < frames; i++)
            yield return null;
        if (cb != null)
            cb();
    }

    /// <summary>
    /// Moves obj on a curve to where target is now.
    /// </summary>
    public static void MoveDOTweanSpline(GameObject obj, Transform target, float curveOffset, Direction_Define dir, float time, Ease ease, Action onDone)
    {
        MoveDOTweenSpline(obj, target.position, curveOffset, dir, time, ease, onDone);
    }

    /// <summary>
    /// Moves obj to target over time with the ease, bent away from the straight line by height at
    /// the middle, then calls onDone. DOMove drives the eased progress along the line; ArcOffset
    /// adds the bend after it each frame.
    /// </summary>
    public static void MoveDOTweenSpline(GameObject obj, Vector3 target, float height, Direction_Define dir, float time, Ease ease, Action onDone)
    {
        ArcOffset arc = obj.GetComponent<ArcOffset>();
        if (arc == null)
            arc = obj.AddComponent<ArcOffset>();
        Vector3 bend = dir == Direction_Define.TOP ? Vector3.right : dir == Direction_Define.BOTTOM ? Vector3.left : Vector3.up;
        arc.Begin(obj.transform.position, target, bend * height);
        obj.transform.DOMove(target, time).SetEase(ease).OnComplete(() =>
        {
            arc.enabled = false;
            if (onDone != null)
                onDone();
        });
    }

    /// <summary>
    /// A random 16-digit id; callers keep its first 10 digits.
    /// </summary>
    public static long GenerateUserId()
    {
        return new System.Random().NextInt64(1000000000000000L, 10000000000000000L);
    }

    private class ArcOffset : MonoBehaviour
    {
        private Vector3 m_from, m_to, m_bend, m_placed;

        public void Begin(Vector3 from, Vector3 to, Vector3 bend)
        {
            m_from = from;
            m_to = to;
            m_bend = bend;
            m_placed = from;
            enabled = true;
        }

        private void LateUpdate()
        {
            Vector3 pos = transform.position;
            Vector3 line = m_to - m_from;
            float length2 = Vector3.Dot(line, line);
            // Nothing moved it since the last bend (the tween is gone), or there is no line.
            if (pos == m_placed || length2 < 1e-6f)
                return;
            float t = Mathf.Clamp01(Vector3.Dot(pos - m_from, line) / length2);
            m_placed = pos + m_bend * (4f * t * (1f - t));
            transform.position = m_placed;
        }
    }
}
