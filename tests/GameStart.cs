// Boots the game's start (example/Scenes.cs) afresh for a test: a new data folder, the engine reset, the
// game's and the SDK stand-ins' static fields back to their first values, and the leaderboard server stand-in
// (one per test run).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    public static class GameStart
    {
        const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // The game's statics, and the SDK stand-ins' state (a boot is a new process: logged out, no handlers, ads not loaded, not paid).
        static readonly List<KeyValuePair<FieldInfo, object>> s_firstValues = typeof(Gameplay).Assembly.GetTypes()
            .Concat(new[] { typeof(Facebook.Unity.FB), typeof(Facebook.Unity.AccessToken), typeof(SIS.IAPManager), typeof(IronSourceEvents),
                typeof(IronSource), typeof(UnityEngine.Advertisements.Advertisement), typeof(AppLovin) })
            .Where(t => !t.ContainsGenericParameters).SelectMany(t => t.GetFields(Statics))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
        static string s_serverUrl;

        static GameStart() => AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true); };

        public static string DataPath { get; private set; }
        public static StringWriter Log { get; private set; }

        // profile: changes to the saved profile made before the launch (e.g. the tutorial done).
        // keepData: a restart, in the previous boot's data folder.
        public static void Boot(Action<UserData> profile = null, bool keepData = false)
        {
            if (!keepData && DataPath != null && Directory.Exists(DataPath))
                Directory.Delete(DataPath, true);
            if (!keepData || DataPath == null)
                DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            EngineHost.DataPath = DataPath;
            EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            EngineHost.LogWriter = Log = new StringWriter();
            EngineHost.Reset();
            ResetStatics();
            if (profile != null)
            {
                profile(LocalPlayerProfile.Instance.gameData);
                LocalPlayerProfile.Instance.SaveCommonData();
                ResetStatics();
            }
            Scenes.Start(s_serverUrl ??= new LeaderboardServer.Server().Start(0));
        }

        // The app quit and launched again on the same saved data.
        public static void Restart()
        {
            EngineHost.Quit();
            Boot(keepData: true);
        }

        // Empty collections come back as new ones; everything else as it was first.
        static void ResetStatics()
        {
            foreach (KeyValuePair<FieldInfo, object> f in s_firstValues)
                f.Key.SetValue(null, f.Value is ICollection c && !(c is Array) && c.Count == 0 ? Activator.CreateInstance(c.GetType()) : f.Value);
        }
    }

    // What the job tests share: the main menu of a saved profile, a typed click, a dialog's state.
    public static class Session
    {
        // The main menu of a profile past the tutorial (its first launch: the day's gift doesn't open by itself).
        public static void Menu(Action<UserData> profile = null)
        {
            GameStart.Boot(data => { data.HasDoneTutorial = true; profile?.Invoke(data); });
            ToMenu();
        }

        // Frames until the main scene is there and settled.
        public static void ToMenu()
        {
            while (UnityEngine.Object.FindObjectOfType<ViewManager>() == null)
                EngineHost.Step();
            EngineHost.RunSeconds(1.5f);
        }

        // A typed "click NAME [N]" (N = 0: the top one of that name) and the half second the example runs after it.
        public static void Click(string name, float seconds = 0.5f) => Click(name, 0, seconds);
        public static void Click(string name, int n, float seconds = 0.5f)
        {
            Assert.True(n == 0 ? EngineHost.Click(name) : EngineHost.Click(name, n), EngineHost.ClickRefusedBy != null ? name + " under dialog " + EngineHost.ClickRefusedBy : "no button " + name);
            EngineHost.RunSeconds(seconds);
        }

        // The current mission saved before a launch ("%d" in the texts: the target), for 50, 100, 200 gold.
        public static void SaveMission(int type, string typeName, string text, string toGo, int target1, int target2, int target3) =>
            PlayerPrefs.SetString(MissionDataManager.KEY_MS_Target, JsonUtility.ToJson(new MissionInfo { type = type, typeName = typeName,
                description = text, detailDescript = text, detailProgress = text, shorcutDetail = toGo,
                target1 = target1, target2 = target2, target3 = target3, reward1 = 50, reward2 = 100, reward3 = 200, currentTarget = 1 }));

        public static UserData Data => LocalPlayerProfile.Instance.gameData;
        public static DoozyUI.UIElement Dialog(DialogIndex index) => DialogManager.Instance.FindDialog(index);
        public static string Text(Component root, string path) => root.transform.Find(path).GetComponent<TMPro.TMP_Text>().text;
        public static bool Shown(DialogIndex dialog) => Dialog(dialog).isVisible;
        public static void NoException() => Assert.DoesNotContain("Exception", GameStart.Log.ToString());
    }
}
