/*
 * Common base for objects on the game map. It keeps a position in map units mirrored to the
 * RectTransform at 120 pixels per unit, and caches lookups of its RectTransform, SpriteRenderer
 * and Spine SkeletonAnimation. It also wraps playing a Spine clip on track 0. When culling is
 * active, each OnGameStep wakes a disabled skeleton once the object is within 8 map units, then
 * calls OnVisibleAnimation for subclasses.
 */
using Spine.Unity;
using UnityEngine;

public class BaseObject : MonoBehaviour
{
    RectTransform m_rectTransform;
    public RectTransform rectTransform
    {
        get
        {
            // Looked up again on every access for as long as it stays null.
            if (m_rectTransform == null)
                m_rectTransform = gameObject.GetComponent<RectTransform>();
            return m_rectTransform;
        }
    }

    bool m_spriteRendererChecked;
    SpriteRenderer m_spriteRenderer;
    public SpriteRenderer spriteRenderer
    {
        get
        {
            // The flag lets the search run only once, so a missing renderer is not searched for
            // again on later calls.
            if (!m_spriteRendererChecked)
            {
                m_spriteRendererChecked = true;
                m_spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
            }
            return m_spriteRenderer;
        }
    }

    public GameObject spineAvatar;
    bool m_skeletonAnimationChecked;
    SkeletonAnimation m_skeletonAnimation;
    public SkeletonAnimation skeletonAnimation
    {
        get
        {
            if (!m_skeletonAnimationChecked)
            {
                m_skeletonAnimationChecked = true;
                // When spineAvatar is assigned, only its children are searched.
                if (spineAvatar)
                    m_skeletonAnimation = spineAvatar.GetComponentInChildren<SkeletonAnimation>();
                else
                    m_skeletonAnimation = gameObject.GetComponentInChildren<SkeletonAnimation>();
            }
            return m_skeletonAnimation;
        }
    }
    bool activeAnimationCulling = true;
    public bool ActiveAnimationCulling
    {
        get
        {
            return activeAnimationCulling;
        }
        set
        {
            activeAnimationCulling = value;
        }
    }


    /// <summary>
    /// Does nothing without a skeleton or before its animation state is initialised. A running,
    /// incomplete animation whose name contains animName is cleared first, so the same clip
    /// restarts from the beginning.
    /// </summary>
    public virtual void PlayAnim(string animName, bool bLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallBack = null)
    {
        if (skeletonAnimation == null || skeletonAnimation.AnimationState == null)
            return;
        // AnimationName.Contains is a substring test, so asking for "run" also matches a running
        // "run_fast" and restarts it.
        if (skeletonAnimation.AnimationState != null && skeletonAnimation.AnimationState.GetCurrent(0) != null &&
            skeletonAnimation.AnimationName.Contains(animName) &&
            !skeletonAnimation.AnimationState.GetCurrent(0).IsComplete)
        {
            skeletonAnimation.AnimationState.ClearTrack(0);
        }
        var trackEntry = skeletonAnimation.AnimationState.SetAnimation(0, animName, bLoop);
        if (onCompleteCallBack != null)
        {
            // The callback is attached only to this track entry, so it fires for this clip alone.
            trackEntry.Complete += onCompleteCallBack;
        }
    }

    public virtual void PlayDefaultAnim(bool bForce = false)
    {
    }

    protected Vector2 m_mapPos;
    public Vector2 mapPos
    {
        get { return m_mapPos; }
    }

    public virtual void SetMapPos(Vector2 mapPos)
    {
        m_mapPos = mapPos;

        // Map (2, 0.5) becomes anchoredPosition (240, 60); other classes divide by 120 to read map
        // height back.
        rectTransform.anchoredPosition = m_mapPos * 120;
    }

    private void Start()
    {
    }

    public virtual void OnGameStep(float dtTime)
    {
        // Only re-enables the skeleton; nothing in this class disables it.
        if (ActiveAnimationCulling)
            if (skeletonAnimation != null && !skeletonAnimation.enabled && m_mapPos.x <= 8)
            {
                skeletonAnimation.enabled = true;
                skeletonAnimation.gameObject.SetActive(true);
                OnVisibleAnimation();
            }
    }

    public virtual void OnVisibleAnimation()
    { }
}
