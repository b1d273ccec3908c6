// Stands in for the Spine runtime (Spine): animation tracks whose entries run for a fixed time, and skeleton slots and attachments as plain state.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        // There is no skeleton data here, so every animation lasts this long (scaled seconds).
        public const float DefaultDuration = 1f;

        public Animation(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public float Duration { get { return DefaultDuration; } }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float TrackTime { get; set; }

        // Fires when a non-looping entry reaches its end, and at the end of every loop of a looping one.
        public event AnimationState.TrackEntryDelegate Complete;

        // True once the animation has played through at least once.
        public bool IsComplete { get { return TrackTime >= Animation.Duration; } }

        internal void OnComplete()
        {
            if (Complete != null)
                Complete(this);
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        readonly List<TrackEntry> m_tracks = new List<TrackEntry>();

        public float TimeScale { get; set; } = 1f;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (m_tracks.Count <= trackIndex)
                m_tracks.Add(null);
            TrackEntry entry = new TrackEntry { Animation = new Animation(animationName), Loop = loop };
            m_tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < m_tracks.Count)
                m_tracks[trackIndex] = null;
        }

        public void ClearTracks()
        {
            m_tracks.Clear();
        }

        // Advances every track; a completed non-looping entry stays current on its last frame.
        public void Update(float delta)
        {
            foreach (TrackEntry entry in m_tracks.ToArray())
            {
                if (entry == null)
                    continue;
                float length = entry.Animation.Duration, before = entry.TrackTime;
                entry.TrackTime += delta * TimeScale * entry.TimeScale;
                bool completed = entry.Loop
                    ? (int)(entry.TrackTime / length) > (int)(before / length)
                    : before < length && entry.TrackTime >= length;
                if (completed)
                    entry.OnComplete();
            }
        }
    }

    public class Attachment
    {
        public Attachment(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Slot
    {
        public Slot(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public float A { get; set; } = 1f;
        public Attachment Attachment { get; set; }
    }

    public class Skeleton
    {
        readonly Dictionary<string, Slot> m_slots = new Dictionary<string, Slot>();

        // Slots are made on first use of their name.
        public Slot FindSlot(string slotName)
        {
            Slot slot;
            if (!m_slots.TryGetValue(slotName, out slot))
                m_slots[slotName] = slot = new Slot(slotName);
            return slot;
        }

        public Attachment GetAttachment(string slotName, string attachmentName)
        {
            return new Attachment(attachmentName);
        }

        // Slots go back to their setup state: opaque, without attachment.
        public void SetToSetupPose()
        {
            foreach (Slot slot in m_slots.Values)
            {
                slot.A = 1f;
                slot.Attachment = null;
            }
        }
    }
}
