// Stands in for Unity's rendering, animation, audio and particle types as plain state (nothing is drawn or heard).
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
        public Texture2D texture => m_Texture;
        public Rect rect => new Rect(0, 0, m_Texture.width, m_Texture.height);
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(m_Texture.width / 100f, m_Texture.height / 100f, 0.2f));
    }

    public class Material : Object { }

    public class TextAsset : Object
    {
        internal byte[] m_Bytes;
        public string text => System.Text.Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => m_Bytes;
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

    // Keeps parameters and the current state (the prefab's m_State is the entry state); no state machine runs and
    // there are no clips: only Play changes the state, a state "plays" a clip of its own name and lasts 1 s.
    public class Animator : Behaviour
    {
        [SerializeField] internal string m_State = "";
        [SerializeField] internal float m_Speed = 1;
        internal readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }
        public void SetTrigger(int id) => m_Params[id] = true;
        public void ResetTrigger(int id) => m_Params[id] = false;
        public void SetBool(string name, bool value) => m_Params[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => m_Params[id] = value;
        public void SetFloat(string name, float value) => m_Params[StringToHash(name)] = value;
        public void Play(string stateName) => m_State = stateName.Substring(stateName.LastIndexOf('.') + 1);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = 1 };
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            string.IsNullOrEmpty(m_State) ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = new AnimationClip { m_name = m_State } } };
    }

    // Clips are blank placeholders of no length: a looping source plays until Stop, a one-off sound ends at once.
    public class AudioClip : Object { }
    public static class AudioListener
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1;
    }
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] internal AudioClip m_Clip;
        [SerializeField] internal float m_Volume = 1;
        [SerializeField] internal bool m_Mute, m_Loop, m_PlayOnAwake = true;
        bool m_Playing;
        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isPlaying => m_Playing && m_Loop && m_Clip;
        public AudioClip lastOneShot { get; private set; }
        public void Play() => m_Playing = true;
        public void Stop() => m_Playing = false;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
        internal override void EngineEnable() { if (m_PlayOnAwake && m_Clip) Play(); }
        internal override void EngineDisable() => Stop();
    }

    // Playing (from activation with playOnAwake, or Play) until Stop or, without loop, until duration has passed.
    public sealed class ParticleSystem : Component
    {
        [SerializeField] internal float m_Duration = 5;
        [SerializeField] internal bool m_Looping = true, m_PlayOnAwake = true;
        bool m_Playing;
        double m_Start;
        public bool isPlaying => m_Playing && gameObject.activeInHierarchy && (m_Looping || EngineHost.s_time - m_Start < m_Duration);
        public void Play() { m_Playing = true; m_Start = EngineHost.s_time; }
        public void Stop() => m_Playing = false;
        internal override void EngineActivate() { if (m_PlayOnAwake) Play(); }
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
