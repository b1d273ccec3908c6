// Stands in for the Spine runtime's Unity components (Spine.Unity): SkeletonAnimation and SkeletonGraphic, which advance their animation state each frame.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        // Played looping or not (loop) on track 0 when the component starts.
        [SerializeField] protected string _animationName;
        public bool loop;
        public float timeScale = 1f;

        AnimationState m_state;
        Skeleton m_skeleton;

        public AnimationState AnimationState { get { Initialize(); return m_state; } }
        public Skeleton Skeleton { get { Initialize(); return m_skeleton; } }
        public Skeleton skeleton { get { return Skeleton; } }

        // The animation on track 0 (null when there is none); setting it plays it with loop.
        public string AnimationName
        {
            get
            {
                TrackEntry entry = AnimationState.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                _animationName = value;
                if (string.IsNullOrEmpty(value))
                    AnimationState.ClearTrack(0);
                else
                    AnimationState.SetAnimation(0, value, loop);
            }
        }

        void Initialize()
        {
            if (m_state != null)
                return;
            m_state = new AnimationState();
            m_skeleton = new Skeleton();
            if (!string.IsNullOrEmpty(_animationName))
                m_state.SetAnimation(0, _animationName, loop);
        }

        void Awake()
        {
            Initialize();
        }

        void Update()
        {
            // Only advances the state, while the Spine runtime also applies it to the skeleton
            // each frame, so animations here never change a slot's alpha or attachment.
            AnimationState.Update(Time.deltaTime * timeScale);
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;

        AnimationState m_state;
        Skeleton m_skeleton;

        public AnimationState AnimationState { get { Initialize(); return m_state; } }
        public Skeleton Skeleton { get { Initialize(); return m_skeleton; } }

        void Initialize()
        {
            if (m_state != null)
                return;
            m_state = new AnimationState();
            m_skeleton = new Skeleton();
            if (!string.IsNullOrEmpty(startingAnimation))
                m_state.SetAnimation(0, startingAnimation, startingLoop);
        }

        void Update()
        {
            // Always uses scaled time and applies nothing to the skeleton, while the runtime's
            // SkeletonGraphic can run on unscaled time and poses the skeleton each frame.
            AnimationState.Update(Time.deltaTime * timeScale);
        }
    }
}
