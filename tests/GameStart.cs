// Boots the game's start (example/Scenes.cs) afresh for a test: a new data folder, the engine reset, the
// game's static fields back to their first values, and the leaderboard server stand-in (one per test run).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Tests
{
    public static class GameStart
    {
        const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly List<KeyValuePair<FieldInfo, object>> s_firstValues = typeof(Gameplay).Assembly.GetTypes()
            .Where(t => !t.ContainsGenericParameters).SelectMany(t => t.GetFields(Statics))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
        static string s_serverUrl;

        static GameStart() => AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true); };

        public static string DataPath { get; private set; }
        public static StringWriter Log { get; private set; }

        // profile: changes to the saved profile made before the launch (e.g. the tutorial done).
        public static void Boot(Action<UserData> profile = null)
        {
            if (DataPath != null && Directory.Exists(DataPath))
                Directory.Delete(DataPath, true);
            EngineHost.DataPath = DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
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

        // The start again on the same data folder, as the next launch finds the saved profile.
        public static void Relaunch()
        {
            EngineHost.LogWriter = Log = new StringWriter();
            EngineHost.Reset();
            ResetStatics();
            Scenes.Start(s_serverUrl);
        }

        // Empty collections come back as new ones; everything else as it was first.
        static void ResetStatics()
        {
            foreach (KeyValuePair<FieldInfo, object> f in s_firstValues)
                f.Key.SetValue(null, f.Value is ICollection c && !(c is Array) && c.Count == 0 ? Activator.CreateInstance(c.GetType()) : f.Value);
        }
    }
}
