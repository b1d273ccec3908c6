// Stands in for Unity's player loop: the host API (frame loop, input, scenes, settings) and the life cycle of objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        // ---- host settings ----
        public static float FrameDeltaTime = 1 / 60f;
        public static string DataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "zombie-horde");
        public static string ResourcesPath = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR") ??
            Path.Combine(AppContext.BaseDirectory, "Resources");
        public static TextWriter LogWriter = Console.Error;
        public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool QuitRequested;
        public static readonly List<string> OpenedUrls = new List<string>();
        // The parent of the game's dialogs (DoozyUI elements), set by the start: a shown dialog stops the touch.
        public static Transform DialogLayer;
        // The shown dialog that refused the last click, or null.
        public static string ClickRefusedBy;

        // ---- state ----
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<string, AsyncOperation>> s_loads = new List<KeyValuePair<string, AsyncOperation>>();
        internal static int s_frame;
        internal static double s_time, s_unscaledTime, s_fixedTime;
        internal static float s_dt, s_unscaledDt, s_timeScale = 1, s_fixedDt = 0.02f;
        internal static bool s_inFixed;
        static long s_seq;

        // ---- host API ----
        public static void RegisterScene(string name, Action build) => s_scenes[name] = build;
        public static void SetScreen(int width, int height) { Screen.s_width = width; Screen.s_height = height; }
        public static void PointerDown() => Input.PointerDown(new Vector2(Screen.width / 2f, Screen.height / 2f));
        public static void PointerUp() => Input.s_pendingUp = true;
        // A full key press: GetKeyDown during the next frame, GetKeyUp during the frame after.
        public static void KeyDown(KeyCode key) => Input.s_pendingKeys.Add(key);

        public static void RunSeconds(float seconds) => Step(Math.Max(1, (int)Math.Ceiling(seconds / FrameDeltaTime - 1e-4)));
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) StepFrame();
        }

        // Unity's EventSystem: the topmost (highest canvas order, then last drawn) clickable button of that name;
        // "a/b" names b under a parent named a.
        public static bool Click(string gameObjectName)
        {
            Button best = null; int bestOrder = int.MinValue;
            var top = TopDialog();
            ClickRefusedBy = null;
            string[] path = gameObjectName.Split('/');
            // Unlike Unity's EventSystem, nothing here is hit-tested at a screen position: a
            // button of that name is a candidate wherever it sits, even under another graphic,
            // unless an enabled CanvasGroup above it blocks raycasts or the top dialog refuses it.
            foreach (var go in AllLive(false))
            {
                bool match = true;
                var t = go.m_transform;
                for (int i = path.Length - 1; i >= 0 && match; i--, t = t?.m_parent) match = t != null && t.m_gameObject.m_name == path[i];
                if (!match) continue;
                var b = go.GetComponent<Button>();
                if (b == null || !b.isActiveAndEnabled || !b.IsInteractable() || !ReceivesRaycasts(go) || Refused(go, top)) continue;
                var canvas = go.GetComponentInParent<Canvas>();
                int order = canvas != null ? canvas.sortingOrder : 0;
                if (order >= bestOrder) { best = b; bestOrder = order; }
            }
            if (best == null) return false;
            ClickRefusedBy = null;
            best.Press();
            return true;
        }
        // The n-th (from 1) clickable button of that name in hierarchy order, as the screen lists them (grid cells share a name).
        public static bool Click(string gameObjectName, int n)
        {
            var b = AllLive(false).Where(go => go.m_name == gameObjectName).Select(go => go.GetComponent<Button>())
                .Where(x => x != null && x.isActiveAndEnabled && x.IsInteractable() && ReceivesRaycasts(x.gameObject)).Skip(n - 1).FirstOrDefault();
            ClickRefusedBy = null;
            if (b == null || Refused(b.gameObject, TopDialog())) return false;
            b.Press();
            return true;
        }
        // A dialog's raycast stops the touch: only the top shown dialog (the one shown last) takes clicks, the rest
        // (the views) only while no dialog is shown.
        static DoozyUI.UIElement TopDialog()
        {
            DoozyUI.UIElement top = null;
            if (DialogLayer)
                foreach (var e in DialogLayer.GetComponentsInChildren<DoozyUI.UIElement>())
                    if (e.transform.parent == DialogLayer && e.isVisible && (top == null || e.m_shownAt > top.m_shownAt)) top = e;
            return top;
        }
        static bool Refused(GameObject go, DoozyUI.UIElement top)
        {
            if (top == null || go.transform.IsChildOf(top.transform)) return false;
            ClickRefusedBy = top.elementName;
            return true;
        }
        static bool ReceivesRaycasts(GameObject go)
        {
            for (var t = go.m_transform; t != null; t = t.m_parent)
                foreach (var g in t.m_gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.blocksRaycasts) return false;
            return true;
        }

        // The app going to the background (true) and back (false).
        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);
        public static void Quit() => Broadcast("OnApplicationQuit", null);
        static void Broadcast(string message, object arg)
        {
            foreach (var mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_awoken && mb.gameObject.activeInHierarchy) Messages.Send(mb, message, arg);
        }

        // For tests: drops every object silently and starts the engine afresh (PlayerPrefs reloaded from DataPath).
        public static void Reset()
        {
            foreach (var root in s_roots.ToArray()) foreach (var go in root.Descendants(true).ToArray())
                { go.m_destroyed = true; foreach (var c in go.m_components) c.m_destroyed = true; }
            s_roots.Clear(); s_behaviours.Clear(); s_startQueue.Clear(); s_coroutines.Clear();
            s_destroyQueue.Clear(); s_scenes.Clear(); s_loads.Clear();
            s_frame = 0; s_time = s_unscaledTime = s_fixedTime = 0; s_dt = s_unscaledDt = 0; s_timeScale = 1; s_fixedDt = 0.02f;
            Input.Reset(); SetScreen(1080, 1920); Screen.orientation = ScreenOrientation.Portrait;
            QuitRequested = false; OpenedUrls.Clear(); InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Physics2D.ResetAll(); Camera.s_enabled.Clear(); Animator.s_enabled.Clear(); ParticleSystem.s_all.Clear(); PlayerPrefs.Reload(); Resources.ClearCache(); Random.InitState(0);
            Debug.unityLogger.logEnabled = true; AudioListener.pause = false;
            Social.Active = new UnityEngine.SocialPlatforms.Local();
        }

        // ---- frame loop ----
        static void StepFrame()
        {
            s_frame++;
            // Every frame advances by the fixed FrameDeltaTime instead of measured real time. The
            // scaled delta is never clamped the way Unity's Time.maximumDeltaTime clamps it, so
            // the loop below runs every FixedUpdate step that falls due, however large timeScale
            // is.
            s_unscaledDt = FrameDeltaTime; s_dt = FrameDeltaTime * s_timeScale;
            s_time += s_dt; s_unscaledTime += s_unscaledDt;
            Input.BeginFrame();
            DoSceneLoads();
            RunStarts();
            while (s_fixedTime + s_fixedDt <= s_time + 1e-7)
            {
                s_fixedTime += s_fixedDt;
                s_inFixed = true;
                CallAll("FixedUpdate");
                if (Physics2D.autoSimulation) Physics2D.Simulate(s_fixedDt);
                s_inFixed = false;
            }
            CallAll("Update");
            long seq = s_seq;
            foreach (var c in s_coroutines.ToArray())
                if (c.m_seq <= seq && Ready(c)) { c.m_wait = null; Advance(c); }
            Animator.UpdateAll(s_dt);
            if (s_dt > 0) ParticleSystem.UpdateAll();
            CallAll("LateUpdate");
            CallAll("OnGUI");
            ResumeEndOfFrame();
            foreach (var d in s_destroyQueue.ToArray())
                if (d.Value <= s_time + 1e-7) { s_destroyQueue.Remove(d); DestroyNow(d.Key); }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        static void CallAll(string message)
        {
            foreach (var mb in s_behaviours.ToArray())
                if (mb.m_active && mb.m_started && !mb.m_destroyed) Messages.Send(mb, message, null);
        }

        static void RunStarts()
        {
            while (s_startQueue.Count > 0)
            {
                var mb = s_startQueue[0];
                s_startQueue.RemoveAt(0);
                if (mb.m_destroyed || !mb.m_active || mb.m_started) continue;
                mb.m_started = true;
                Messages.Send(mb, "Start", null);
            }
        }

        // ---- scenes ----
        internal static AsyncOperation RequestLoad(string name)
        {
            var op = new AsyncOperation();
            s_loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }
        static void DoSceneLoads()
        {
            foreach (var l in s_loads.ToArray())
            {
                s_loads.Remove(l);
                if (!s_scenes.TryGetValue(l.Key, out var build)) { Debug.LogError("Scene '" + l.Key + "' couldn't be loaded: not registered."); continue; }
                foreach (var root in s_roots.ToArray()) if (!root.m_dontDestroy) DestroyNow(root);
                build();
                l.Value.m_done = true;
            }
        }

        // ---- life cycle ----
        internal static IEnumerable<GameObject> AllLive(bool includeInactive)
        {
            foreach (var root in s_roots.ToArray())
                if (!root.m_destroyed) foreach (var go in root.Descendants(includeInactive)) yield return go;
        }
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in AllLive(includeInactive))
            {
                if (type == typeof(GameObject)) { yield return go; continue; }
                foreach (var c in go.m_components.ToArray()) if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void Register(Component c) { if (c is MonoBehaviour mb) s_behaviours.Add(mb); }
        internal static void ComponentAdded(Component c)
        {
            Register(c);
            if (!c.gameObject.activeInHierarchy) return;
            if (c is Behaviour b) Wake(b); else c.EngineActivate();
        }
        static void Wake(Behaviour b)
        {
            bool first = !b.m_awoken;
            if (first)
            {
                b.m_awoken = true;
                Messages.Send(b, "Awake", null);
                if (b.m_destroyed || !b.gameObject.activeInHierarchy) return;
            }
            if (b.m_Enabled && !b.m_active) Enable(b);
            // Unity's start: OnApplicationPause(false) just after the first Awake and OnEnable.
            if (first && !b.m_destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, "OnApplicationPause", false);
        }
        static void Enable(Behaviour b)
        {
            b.m_active = true;
            b.EngineEnable();
            Messages.Send(b, "OnEnable", null);
            if (b is MonoBehaviour mb && !mb.m_started && !s_startQueue.Contains(mb)) s_startQueue.Add(mb);
        }
        static void Disable(Behaviour b)
        {
            b.m_active = false;
            Messages.Send(b, "OnDisable", null);
            b.EngineDisable();
        }
        internal static void EnabledChanged(Behaviour b)
        {
            var go = b.gameObject;
            if (go == null || !go.IsLive || !go.activeInHierarchy) return;
            if (b.m_Enabled && !b.m_active) Wake(b);
            else if (!b.m_Enabled && b.m_active) Disable(b);
        }
        internal static void Activate(GameObject root)
        {
            foreach (var go in root.Descendants(false).ToArray())
                foreach (var c in go.m_components.ToArray())
                    if (c is Behaviour b && !b.m_destroyed && go.activeInHierarchy) Wake(b);
                    else if (!c.m_destroyed && go.activeInHierarchy) c.EngineActivate();
        }
        internal static void Deactivate(GameObject root)
        {
            foreach (var go in root.Descendants(true).ToArray())
                foreach (var c in go.m_components.ToArray())
                {
                    if (c is Behaviour b && b.m_active) Disable(b);
                    if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                }
        }

        internal static void ScheduleDestroy(Object o, float t)
        {
            if (!o) return;
            if (o is GameObject g && g.m_asset || o is Component c && c.gameObject != null && c.gameObject.m_asset)
            { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            s_destroyQueue.Add(new KeyValuePair<Object, double>(o, s_time + t));
        }
        internal static void DestroyNow(Object o)
        {
            if (!o || o.m_dying) return;
            if (o is GameObject go) DestroyTree(go);
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component c) { DestroyComponent(c, true); c.gameObject.m_components.Remove(c); }
            else o.m_destroyed = true;
        }
        static void DestroyTree(GameObject root)
        {
            var all = root.Descendants(true).ToArray();
            foreach (var go in all) go.m_dying = true;
            bool live = root.IsLive;
            if (live)
                foreach (var go in all) foreach (var c in go.m_components.ToArray())
                        if (c is Behaviour b && b.m_active) Disable(b);
            foreach (var go in all) foreach (var c in go.m_components.ToArray()) DestroyComponent(c, live);
            var t = root.m_transform;
            if (t.m_parent != null) t.m_parent.m_children.Remove(t); else s_roots.Remove(root);
            foreach (var go in all) go.m_destroyed = true;
        }
        static void DestroyComponent(Component c, bool messages)
        {
            c.m_dying = true;
            if (c is Behaviour b && b.m_active && messages) Disable(b);
            if (c is MonoBehaviour mb)
            {
                if (mb.m_awoken && messages) Messages.Send(mb, "OnDestroy", null);
                StopCoroutines(mb, x => true);
                s_behaviours.Remove(mb);
            }
            c.m_destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.gameObject == null || !owner.gameObject.IsLive || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = owner, m_root = routine, m_method = method };
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in s_coroutines) if (c.m_owner == owner && !c.m_done && match(c)) c.m_done = true;
        }
        static void Advance(Coroutine c)
        {
            while (!c.m_done)
            {
                var e = c.m_stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(c); return; }
                if (c.m_done) return;
                if (!more)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = e.Current;
                if (y is IEnumerator sub) { c.m_stack.Push(sub); continue; }
                if (y is Coroutine w && w.m_done) continue;
                c.m_wait = y; c.m_frame = s_frame; c.m_seq = ++s_seq;
                if (y is WaitForSeconds ws) c.m_until = s_time + ws.m_Seconds;
                return;
            }
        }
        static void Finish(Coroutine c)
        {
            c.m_done = true;
            foreach (var w in s_coroutines.ToArray())
                if (!w.m_done && w.m_wait == c) { w.m_wait = null; Advance(w); }
        }
        static bool Ready(Coroutine c)
        {
            if (c.m_done || c.m_frame >= s_frame) return false;
            switch (c.m_wait)
            {
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return s_time + 1e-7 >= c.m_until;
                case Coroutine w: return w.m_done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }
        static void ResumeEndOfFrame()
        {
            long seq = s_seq;
            foreach (var c in s_coroutines.ToArray())
                if (!c.m_done && c.m_seq <= seq && c.m_wait is WaitForEndOfFrame) { c.m_wait = null; Advance(c); }
        }
    }

    public static class Time
    {
        public static float deltaTime => EngineHost.s_inFixed ? EngineHost.s_fixedDt : EngineHost.s_dt;
        public static float unscaledDeltaTime => EngineHost.s_unscaledDt;
        public static float time => (float)(EngineHost.s_inFixed ? EngineHost.s_fixedTime : EngineHost.s_time);
        public static float unscaledTime => (float)EngineHost.s_unscaledTime;
        public static float fixedTime => (float)EngineHost.s_fixedTime;
        public static float timeScale { get { return EngineHost.s_timeScale; } set { EngineHost.s_timeScale = Math.Max(0, value); } }
    }
}
