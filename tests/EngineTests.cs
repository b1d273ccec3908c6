// Tests of the engine stand-in where the game's jobs rest on it: life cycle, coroutines, Instantiate,
// prefab files, 2D physics contacts and PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace EngineTestTypes
{
    public class Recorder : MonoBehaviour
    {
        public static List<string> Log = new List<string>();
        void Awake() => Log.Add("Awake");
        void OnEnable() => Log.Add("OnEnable");
        void Start() => Log.Add("Start");
        void Update() => Log.Add("Update");
        void LateUpdate() => Log.Add("LateUpdate");
        void OnDisable() => Log.Add("OnDisable");
        void OnDestroy() => Log.Add("OnDestroy");
    }

    public class Holder : MonoBehaviour
    {
        public GameObject inside, outside;
        [SerializeField] private Holder self;
        public Holder Self => self;
        public void SetSelf(Holder h) => self = h;
    }

    public enum Mode { Slow, Fast }
    public class Panel : MonoBehaviour
    {
        public Text label;
        public Button okButton;
        public Mode mode;
        public Vector2 offset;
        public List<int> counts;
        public int total;
        public void Add(int n) => total += n;
    }

    public class Body : MonoBehaviour
    {
        public int enters, triggers;
        void OnCollisionEnter2D(Collision2D c) => enters++;
        void OnTriggerEnter2D(Collider2D c) => triggers++;
    }
}

namespace Tests
{
    using EngineTestTypes;

    public class EngineTests : IDisposable
    {
        readonly string m_dataDir = Path.Combine(Path.GetTempPath(), "engine-tests-" + Guid.NewGuid().ToString("N"));

        public EngineTests()
        {
            EngineHost.DataPath = m_dataDir;
            EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Data", "Resources");
            EngineHost.Reset();
            Recorder.Log.Clear();
        }

        public void Dispose()
        {
            EngineHost.Reset();
            if (Directory.Exists(m_dataDir)) Directory.Delete(m_dataDir, true);
        }

        [Fact]
        public void LifeCycleRunsInUnityOrder()
        {
            var go = new GameObject("a");
            go.AddComponent<Recorder>();
            Assert.Equal(new[] { "Awake", "OnEnable" }, Recorder.Log);
            EngineHost.Step(2);
            Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "Update", "LateUpdate" }, Recorder.Log);

            Recorder.Log.Clear();
            go.SetActive(false);
            EngineHost.Step();
            go.SetActive(true);
            Object.Destroy(go);
            Assert.True(go != null);
            EngineHost.Step();
            Assert.Equal(new[] { "OnDisable", "OnEnable", "Update", "LateUpdate", "OnDisable", "OnDestroy" }, Recorder.Log);
            Assert.True(go == null);

            // An inactive object's component wakes only when the object is activated.
            Recorder.Log.Clear();
            var sleeper = new GameObject("b");
            sleeper.SetActive(false);
            sleeper.AddComponent<Recorder>();
            Assert.Empty(Recorder.Log);
            sleeper.SetActive(true);
            Assert.Equal(new[] { "Awake", "OnEnable" }, Recorder.Log);
        }

        IEnumerator Wait(List<string> log, YieldInstruction wait, string name)
        {
            yield return wait;
            log.Add(name);
        }
        IEnumerator Nested(List<string> log)
        {
            log.Add("outer");
            yield return Inner(log);
            log.Add("after inner");
        }
        IEnumerator Inner(List<string> log)
        {
            yield return null;
            log.Add("inner");
        }
        IEnumerator Realtime(List<string> log)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            log.Add("realtime");
        }

        [Fact]
        public void CoroutinesFollowScaledAndRealTime()
        {
            var mb = new GameObject("c").AddComponent<Recorder>();
            var log = new List<string>();
            mb.StartCoroutine(Wait(log, new WaitForSeconds(1), "scaled"));
            mb.StartCoroutine(Realtime(log));
            mb.StartCoroutine(Nested(log));
            Assert.Equal(new[] { "outer" }, log);
            EngineHost.Step();
            Assert.Equal(new[] { "outer", "inner", "after inner" }, log);

            Time.timeScale = 0;
            EngineHost.RunSeconds(2);
            Assert.Equal("realtime", log[3]);
            Assert.Equal(4, log.Count);
            Time.timeScale = 1;
            EngineHost.Step(58);
            Assert.Equal(4, log.Count);
            EngineHost.Step();
            Assert.Equal("scaled", log[4]);

            // Deactivating the object stops its coroutines for good.
            mb.StartCoroutine(Wait(log, new WaitForSeconds(0.1f), "stopped"));
            mb.gameObject.SetActive(false);
            mb.gameObject.SetActive(true);
            EngineHost.RunSeconds(1);
            Assert.Equal(5, log.Count);
        }

        [Fact]
        public void InstantiateRemapsReferencesInsideTheTree()
        {
            var outside = new GameObject("outside");
            var root = new GameObject("root");
            var child = new GameObject("child");
            child.transform.SetParent(root.transform, false);
            child.transform.localPosition = new Vector3(3, 4, 0);
            var h = root.AddComponent<Holder>();
            h.inside = child; h.outside = outside; h.SetSelf(h);

            var clone = Object.Instantiate(h);
            Assert.Equal("root(Clone)", clone.name);
            Assert.NotSame(h, clone);
            Assert.Same(clone.transform.Find("child").gameObject, clone.inside);
            Assert.Equal(new Vector3(3, 4, 0), clone.inside.transform.localPosition);
            Assert.Same(outside, clone.outside);
            Assert.Same(clone, clone.Self);
            Assert.Equal(2, Object.FindObjectsOfType<Holder>().Length);
        }

        [Fact]
        public void PrefabFileLoadsAsAssetAndWiresPersistentCalls()
        {
            var prefab = Resources.Load<GameObject>("prefabs/testpanel");
            Assert.NotNull(prefab);
            Assert.Same(prefab, Resources.Load("Prefabs/TestPanel"));
            Assert.Null(Object.FindObjectOfType<Panel>());
            Assert.Null(Resources.Load<GameObject>("Prefabs/Missing"));

            var panel = Object.Instantiate(prefab).GetComponent<Panel>();
            Assert.Equal("Hello", panel.label.text);
            Assert.Equal(Mode.Fast, panel.mode);
            Assert.Equal(new Vector2(1, 2), panel.offset);
            Assert.Equal(new[] { 1, 2, 3 }, panel.counts);
            Assert.Equal(new Vector2(400, 300), ((RectTransform)panel.transform).sizeDelta);
            Assert.Equal("dot", panel.okButton.GetComponent<Image>().sprite.name);
            Assert.Same(panel.transform.Find("Buttons/OkButton").GetComponent<Button>(), panel.okButton);

            int runtime = 0;
            panel.okButton.onClick.AddListener(() => runtime++);
            Assert.True(EngineHost.Click("OkButton"));
            Assert.Equal(5, panel.total);
            Assert.Equal(1, runtime);
            panel.okButton.onClick.RemoveAllListeners();
            panel.okButton.interactable = false;
            Assert.False(EngineHost.Click("OkButton"));
            panel.okButton.interactable = true;
            Assert.True(EngineHost.Click("OkButton"));
            Assert.Equal(10, panel.total);
            Assert.Equal(1, runtime);
        }

        static GameObject Box(string name, Vector2 pos, Vector2 size, RigidbodyType2D? body, bool trigger = false)
        {
            var go = new GameObject(name);
            go.transform.position = pos;
            var col = go.AddComponent<BoxCollider2D>();
            col.size = size;
            col.isTrigger = trigger;
            if (body.HasValue) go.AddComponent<Rigidbody2D>().bodyType = body.Value;
            go.AddComponent<Body>();
            return go;
        }

        [Fact]
        public void FallingBoxLandsOnceAndTriggersFire()
        {
            var ground = Box("ground", new Vector2(0, 0), new Vector2(10, 1), null);
            ground.layer = LayerMask.NameToLayer("Ground");
            var box = Box("box", new Vector2(0, 3), new Vector2(1, 1), RigidbodyType2D.Dynamic);
            EngineHost.RunSeconds(2);
            var body = box.GetComponent<Rigidbody2D>();
            Assert.Equal(1, box.GetComponent<Body>().enters);
            Assert.Equal(1, ground.GetComponent<Body>().enters);
            Assert.Equal(0, body.velocity.y, 3);
            Assert.Equal(1, box.transform.position.y, 1);

            var hit = Physics2D.Raycast(new Vector2(0, 5), Vector2.down, 10, LayerMask.GetMask("Ground"));
            Assert.Same(ground.GetComponent<Collider2D>(), hit.collider);
            Assert.Equal(0.5f, hit.point.y, 3);

            var zone = Box("zone", new Vector2(5, 3), new Vector2(1, 1), null, true);
            var mover = Box("mover", new Vector2(2, 3), new Vector2(1, 1), RigidbodyType2D.Kinematic);
            mover.GetComponent<Rigidbody2D>().velocity = new Vector2(3, 0);
            EngineHost.RunSeconds(1.5f);
            Assert.Equal(1, zone.GetComponent<Body>().triggers);
            Assert.Equal(1, mover.GetComponent<Body>().triggers);
            Assert.Equal(0, mover.GetComponent<Body>().enters);
        }

        [Fact]
        public void PlayerPrefsSurviveAReset()
        {
            PlayerPrefs.SetInt("coins", 12);
            PlayerPrefs.SetString("name", "zed");
            EngineHost.Reset();
            Assert.Equal(12, PlayerPrefs.GetInt("coins"));
            Assert.Equal("zed", PlayerPrefs.GetString("name"));
            Assert.Equal(7, PlayerPrefs.GetInt("missing", 7));
            PlayerPrefs.DeleteKey("coins");
            EngineHost.Reset();
            Assert.False(PlayerPrefs.HasKey("coins"));
            Assert.Equal(m_dataDir, Application.persistentDataPath);
        }
    }
}
