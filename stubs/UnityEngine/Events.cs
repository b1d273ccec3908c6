// Stands in for UnityEngine.Events: UnityEvent with runtime listeners and persistent (inspector/prefab) calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // A call wired in a prefab: target.method(arg), or target.method(event args) when no arg is given.
    internal sealed class PersistentCall
    {
        public Object target;
        public string method;
        public object arg;
        public bool hasArg;

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            for (var t = type; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == paramCount) return m;
            return null;
        }

        internal void Invoke(object[] args)
        {
            if (!target) return;
            MethodInfo m = null;
            object[] callArgs = null;
            if (hasArg) { m = FindMethod(target.GetType(), method, 1); callArgs = new[] { arg }; }
            else if (args.Length > 0 && (m = FindMethod(target.GetType(), method, args.Length)) != null) callArgs = args;
            if (m == null) m = FindMethod(target.GetType(), method, 0);
            if (m == null) { Debug.LogError("Persistent call " + target.GetType().Name + "." + method + " not found"); return; }
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : callArgs); }
            catch (TargetInvocationException ex) when (ex.InnerException != null) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<PersistentCall> m_persistent = new List<PersistentCall>();
        internal readonly List<Delegate> m_listeners = new List<Delegate>();

        // Runtime listeners only; persistent calls stay, as in Unity.
        public void RemoveAllListeners() => m_listeners.Clear();
        protected void AddDelegate(Delegate d) { if (d != null) m_listeners.Add(d); }
        protected void RemoveDelegate(Delegate d) => m_listeners.RemoveAll(x => x.Equals(d));
        // Persistent calls first, then runtime listeners (a snapshot, so listeners may change the list).
        protected IEnumerable<T> Prepare<T>(object[] args) where T : Delegate
        {
            foreach (var c in m_persistent.ToArray()) c.Invoke(args);
            return m_listeners.OfType<T>().ToArray();
        }

        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            Object Remap(Object o) => o != null && map.TryGetValue(o, out var n) ? n : o;
            e.m_persistent = m_persistent.Select(p => new PersistentCall
            { target = Remap(p.target), method = p.method, arg = p.arg is Object o ? Remap(o) : p.arg, hasArg = p.hasArg }).ToList();
            return e;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void RemoveListener(UnityAction call) => RemoveDelegate(call);
        public void Invoke() { foreach (var a in Prepare<UnityAction>(new object[0])) a(); }
    }
}
