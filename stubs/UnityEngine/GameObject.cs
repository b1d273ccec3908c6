// Stands in for Unity's GameObject: components, activation, tags and layers, Find and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true, m_asset, m_dontDestroy;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, true) { }
        // An asset (a loaded prefab) is not in the scene and has no life cycle.
        internal GameObject(string name, bool asset, bool root)
        {
            m_name = name;
            m_asset = asset;
            // Every object here is created with a RectTransform, while Unity gives a new
            // GameObject a plain Transform and uses a RectTransform only for UI objects.
            m_transform = new RectTransform { m_gameObject = this };
            m_components.Add(m_transform);
            if (root && !asset) EngineHost.s_roots.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => m_transform;
        internal bool IsLive => !m_asset && !m_destroyed;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get { for (var t = m_transform; t != null; t = t.m_parent) if (!t.m_gameObject.m_activeSelf) return false; return true; }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (IsLive && was != activeInHierarchy)
            {
                if (value) EngineHost.Activate(this); else EngineHost.Deactivate(this);
            }
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return m_transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (IsLive) EngineHost.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components) if (c is T t && !c.m_destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in m_components) if ((c.GetType().Name == type || c.GetType().FullName == type) && !c.m_destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() => m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();

        // Depth first from this object; inactive objects only with includeInactive (Unity's rule).
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            var stack = new Stack<GameObject>();
            stack.Push(this);
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                yield return go;
                var ch = go.m_transform.m_children;
                for (int i = ch.Count - 1; i >= 0; i--)
                    if (includeInactive || ch[i].m_gameObject.m_activeSelf) stack.Push(ch[i].m_gameObject);
            }
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in Descendants(includeInactive)) { var c = go.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = m_transform; t != null; t = t.m_parent)
                if (t.m_gameObject.activeInHierarchy) { var c = t.m_gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            if (!m_asset && activeInHierarchy)
                foreach (var c in m_components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_destroyed) any |= Messages.Send(mb, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Active scene objects only; a name with '/' is a path below an object with the first name.
        public static GameObject Find(string name)
        {
            bool rootOnly = name.StartsWith("/");
            if (rootOnly) name = name.Substring(1);
            int slash = name.IndexOf('/');
            string first = slash < 0 ? name : name.Substring(0, slash);
            foreach (var go in EngineHost.AllLive(false))
            {
                if (go.m_name != first || (rootOnly && go.m_transform.m_parent != null)) continue;
                if (slash < 0) return go;
                var t = go.m_transform.Find(name.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined anywhere just gives an empty array here, while Unity throws a
        /// UnityException for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.AllLive(false).Where(g => g.tag == tag).ToArray();
    }
}
