// Stands in for Unity's rendering, animation, audio and particle types as plain state (nothing is drawn or heard; an Animator plays its controller's clips and their events, a particle system's particles meet colliders).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public int width => m_Width;
        public int height => m_Height;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        // Reads the size from a PNG header; other data keeps the size.
        internal void LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return;
            m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
        }
    }

    // Size: the texture's pixels (a blank placeholder counts as 100x100) at 100 pixels per unit, pivot in the centre.
    public sealed class Sprite : Object
    {
        internal Texture2D m_Texture;
        public Rect rect => new Rect(0, 0, m_Texture.width, m_Texture.height);
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(m_Texture.width / 100f, m_Texture.height / 100f, 0.2f));
    }

    public class Material : Object { }

    public class TextAsset : Object
    {
        internal byte[] m_Bytes;
        public string text => System.Text.Encoding.UTF8.GetString(m_Bytes);
        public override string ToString() => text;
    }

    public class Renderer : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal int m_SortingOrder;
        [SerializeField] internal string m_SortingLayerName = "Default";
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] internal Sprite m_Sprite;
        [SerializeField] internal Color m_Color = Color.white;
        [SerializeField] internal Vector2 m_Size = Vector2.one;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
    }

    // An orthographic camera (the game is 2D): orthographicSize is half the screen height in world units.
    public sealed class Camera : Behaviour
    {
        internal static readonly List<Camera> s_enabled = new List<Camera>();
        [SerializeField] internal float m_OrthographicSize = 5;
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public static Camera main => s_enabled.FirstOrDefault(c => c && c.CompareTag("MainCamera"));
        internal override void EngineEnable() => s_enabled.Add(this);
        internal override void EngineDisable() => s_enabled.Remove(this);

        float UnitsPerPixel => m_OrthographicSize / (Screen.height / 2f);
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var local = new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel, (p.y - Screen.height / 2f) * UnitsPerPixel, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3(local.x / UnitsPerPixel + Screen.width / 2f, local.y / UnitsPerPixel + Screen.height / 2f, local.z);
        }
    }

    public class AnimationClip : Object { }
    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }
    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    // A call, at a time in a clip, of the method functionName on the Animator's GameObject (each component that has
    // it, as SendMessage does); a one-parameter method gets the float, int or string parameter or the event itself.
    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
    }

    // Stands in for an Animator Controller asset (NAME.asset.json): each state plays the clip of its own name; a
    // transition enters its state when its parameter (a trigger, which it then consumes, or a bool) is true, the
    // current state is `from` (empty: any state) and the bool `unless` (if named) is not true; a clip that ends goes
    // on to its `next` state, else holds its end.
    public class RuntimeAnimatorController : ScriptableObject
    {
        [Serializable]
        public class State { public string name, next; public float length = 1; public bool loop; public AnimationEvent[] events = new AnimationEvent[0]; }
        [Serializable]
        public class Transition { public string from = "", when, to, unless = ""; }
        public State[] states = new State[0];
        public Transition[] transitions = new Transition[0];
    }

    // Keeps parameters and the current state (the prefab's m_State is the entry state, taken again whenever the
    // Animator is enabled). The frame loop (or Update(dt)) advances it by scaled time x speed: transitions, then the
    // clip's time, firing its events, looping or ending as its controller (m_Controller) declares. Without a clip a
    // state lasts 1 s.
    public class Animator : Behaviour
    {
        internal static readonly List<Animator> s_enabled = new List<Animator>();
        [SerializeField] internal string m_State = "";
        [SerializeField] internal float m_Speed = 1;
        [SerializeField] internal RuntimeAnimatorController m_Controller;
        internal readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        readonly HashSet<int> m_Triggers = new HashSet<int>();
        string m_Current;
        float m_Time;
        bool m_Fresh;
        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        internal string state => m_Current ?? m_State;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }
        public void SetTrigger(int id) => m_Triggers.Add(id);
        public void SetBool(string name, bool value) => m_Params[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => m_Params[id] = value;
        public void SetFloat(string name, float value) => m_Params[StringToHash(name)] = value;
        public bool GetBool(int id) => m_Params.TryGetValue(id, out var v) && v is bool b && b;
        public void Play(string stateName) => Enter(stateName.Substring(stateName.LastIndexOf('.') + 1));
        public void Update(float deltaTime) => Advance(deltaTime * m_Speed);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = Clip(state)?.length ?? 1 };
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            string.IsNullOrEmpty(state) ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = new AnimationClip { m_name = state } } };

        internal override void EngineEnable()
        {
            s_enabled.Add(this);
            m_Params.Clear(); m_Triggers.Clear();
            Enter(m_State);
        }
        internal override void EngineDisable() => s_enabled.Remove(this);

        RuntimeAnimatorController.State Clip(string name) => m_Controller == null ? null : Array.Find(m_Controller.states, c => c.name == name);
        void Enter(string name) { m_Current = name; m_Time = 0; m_Fresh = true; }
        bool Live(string name) => isActiveAndEnabled && !m_destroyed && m_Current == name;

        internal static void UpdateAll(float dt)
        {
            foreach (var a in s_enabled.ToArray()) if (a.isActiveAndEnabled && !a.m_destroyed) a.Advance(dt * a.m_Speed);
        }
        void Advance(float dt)
        {
            if (m_Controller == null) return;
            foreach (var t in m_Controller.transitions)
            {
                if (t.from != "" && t.from != m_Current || t.unless != "" && m_Params.TryGetValue(StringToHash(t.unless), out var u) && u is bool ub && ub) continue;
                int id = StringToHash(t.when);
                if (m_Triggers.Remove(id)) { Enter(t.to); break; }
                if (t.to != m_Current && m_Params.TryGetValue(id, out var v) && v is bool b && b) { Enter(t.to); break; }
            }
            for (var clip = Clip(m_Current); clip != null && dt > 0;)
            {
                string name = m_Current;
                float a = m_Time, b = a + dt, len = Math.Max(clip.length, 1e-4f);
                foreach (var e in clip.events)
                    if ((m_Fresh ? e.time >= a : e.time > a) && e.time <= b) { Fire(e); if (!Live(name)) return; }
                m_Fresh = false;
                if (b < len) { m_Time = b; return; }
                dt = b - len;
                if (clip.loop) { m_Time = 0; m_Fresh = true; }
                else if (!string.IsNullOrEmpty(clip.next)) { Enter(clip.next); clip = Clip(m_Current); }
                else { m_Time = len; return; }
            }
        }
        void Fire(AnimationEvent e)
        {
            bool received = false;
            foreach (var c in gameObject.m_components.ToArray())
            {
                var m = c is MonoBehaviour mb && !mb.m_destroyed ? Messages.Find(mb.GetType(), e.functionName) : null;
                if (m == null) continue;
                var p = m.GetParameters();
                var pt = p.Length == 0 ? null : p[0].ParameterType;
                received = true;
                Messages.Send(c, e.functionName, pt == typeof(float) ? e.floatParameter : pt == typeof(int) ? e.intParameter : pt == typeof(string) ? e.stringParameter : (object)e);
            }
            if (!received) Debug.LogError("AnimationEvent '" + e.functionName + "' on animating object '" + name + "' has no receiver!");
        }
    }

    // Clips are blank placeholders of no length: a looping source plays until Stop, a one-off sound ends at once.
    public class AudioClip : Object { }
    public static class AudioListener
    {
        public static bool pause { get; set; }
    }
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] internal AudioClip m_Clip;
        [SerializeField] internal float m_Volume = 1;
        [SerializeField] internal bool m_Mute, m_Loop, m_PlayOnAwake = true;
        bool m_Playing;
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isPlaying => m_Playing && m_Loop && m_Clip;
        public void Play() => m_Playing = true;
        public void Stop() => m_Playing = false;
        public void PlayOneShot(AudioClip clip) { }
        internal override void EngineEnable() { if (m_PlayOnAwake && m_Clip) Play(); }
        internal override void EngineDisable() => Stop();
    }

    // Playing (from activation with playOnAwake, or Play) until Stop or, without loop, until duration has passed. With
    // the collision module on (m_Collision), its particles fill a box (m_Size at m_Offset, in local units) while it
    // plays, and each solid collider they come to sends OnParticleCollision(that collider's GameObject) to the
    // system's scripts, once as it comes in.
    public sealed class ParticleSystem : Component
    {
        internal static readonly HashSet<ParticleSystem> s_all = new HashSet<ParticleSystem>();
        [SerializeField] internal float m_Duration = 5;
        [SerializeField] internal bool m_Looping = true, m_PlayOnAwake = true, m_Collision;
        [SerializeField] internal Vector2 m_Size, m_Offset;
        bool m_Playing;
        double m_Start;
        HashSet<Collider2D> m_Hit = new HashSet<Collider2D>();
        public bool isPlaying => m_Playing && gameObject.activeInHierarchy && (m_Looping || EngineHost.s_time - m_Start < m_Duration);
        public void Play() { m_Playing = true; m_Start = EngineHost.s_time; m_Hit.Clear(); }
        internal override void EngineActivate() { s_all.Add(this); if (m_PlayOnAwake) Play(); }

        internal static void UpdateAll()
        {
            s_all.RemoveWhere(p => p.m_destroyed);
            foreach (var p in s_all.ToArray()) if (p.m_Collision) p.Collide();
        }
        void Collide()
        {
            var now = new HashSet<Collider2D>();
            if (isPlaying)
            {
                Vector3 s = transform.lossyScale, c = transform.position + new Vector3(m_Offset.x * s.x, m_Offset.y * s.y, 0);
                Vector2 h = new Vector2(Math.Abs(m_Size.x * s.x), Math.Abs(m_Size.y * s.y)) / 2;
                foreach (var col in Physics2D.s_colliders.ToArray())
                {
                    if (!col || !col.m_active || col.m_IsTrigger) continue;
                    var b = col.bounds;
                    if (b.max.x >= c.x - h.x && b.min.x <= c.x + h.x && b.max.y >= c.y - h.y && b.min.y <= c.y + h.y) now.Add(col);
                }
            }
            foreach (var col in now)
                if (!m_Hit.Contains(col) && col.m_active && gameObject.activeInHierarchy)
                    foreach (var c in gameObject.m_components.ToArray())
                        if (c is MonoBehaviour mb && !mb.m_destroyed && Messages.Find(mb.GetType(), "OnParticleCollision") != null)
                            Messages.Send(mb, "OnParticleCollision", col.gameObject);
            m_Hit = now;
        }
    }

    public class GUIStyleState { public Color textColor = Color.black; }
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
    }
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        [SerializeField] internal int m_SortingOrder;
        [SerializeField] internal string m_SortingLayerName = "Default";
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
    }
}
