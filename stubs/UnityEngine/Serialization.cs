// Stands in for Unity's serialization: which fields are serialized, Object.Instantiate's deep copy, and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    // Unity's rule: public or [SerializeField] instance fields (base classes too), not readonly/[NonSerialized],
    // of a serializable type: primitives, string, enums, Object references, [Serializable] classes and structs,
    // UnityEvents, and one-dimensional arrays/Lists of those.
    internal static class Serial
    {
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, true))
                        list.Add(f);
            return s_fields[type] = list.ToArray();
        }

        internal static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case UnityEventBase ev: return ev.CloneWith(map);
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CloneValue(e, map, depth + 1));
                    return nl;
            }
            var t = v.GetType();
            // A struct is returned as it stands, so a List or array inside it stays shared with
            // the original, unlike Unity, which copies a struct's serialized fields as well.
            if (t.IsValueType || depth > 10) return v;
            var n = Activator.CreateInstance(t, true);
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var c = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Serial.CopyFields(so, c, new Dictionary<Object, Object> { { so, c } }, 0);
                c.m_name = so.m_name + "(Clone)";
                return c;
            }
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            // Any other Object gets a shallow field copy, and no "(Clone)" is added to its name
            // here, as Unity does for every Instantiate.
            if (srcRoot == null) return (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);

            var map = new Dictionary<Object, Object>();
            var root = CloneTree(srcRoot, null, map);
            foreach (var kv in map.ToArray())
                if (kv.Key is Component) Serial.CopyFields(kv.Key, kv.Value, map, 0);
            root.m_name = srcRoot.m_name + "(Clone)";

            var t = root.m_transform;
            Transform st = srcRoot.m_transform;
            if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); } else EngineHost.s_roots.Add(root);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (worldStays || parent == null) { t.position = st.position; t.rotation = st.rotation; }
            foreach (var c in map.Values.OfType<Component>()) EngineHost.Register(c);
            if (root.activeInHierarchy) EngineHost.Activate(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.m_name, false, false) { m_activeSelf = src.m_activeSelf, tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
            map[src] = dst;
            map[src.m_transform] = dst.m_transform;
            if (parent != null) { dst.m_transform.m_parent = parent; parent.m_children.Add(dst.m_transform); }
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_gameObject = dst;
                dst.m_components.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in src.m_transform.m_children) CloneTree(ch.m_gameObject, dst.m_transform, map);
            return dst;
        }
    }

    // Unity's JsonUtility: the serialized fields above; Object references and UnityEvents are left out.
    public static class JsonUtility
    {
        class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                Serial.Fields(t).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType) && !typeof(UnityEventBase).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms)
            {
                var p = base.CreateProperty(m, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, s_settings);
        }
    }
}
