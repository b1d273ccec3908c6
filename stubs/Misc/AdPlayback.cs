// Stands in for the ad SDKs' full-screen playback: a hidden runner that ends each shown ad (and the first ad load) after AdSeconds of unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdPlayback : MonoBehaviour
{
    public const float AdSeconds = 1f;
    static AdPlayback s_runner;
    readonly List<KeyValuePair<float, Action>> m_pending = new List<KeyValuePair<float, Action>>();
    readonly HashSet<string> m_loaded = new HashSet<string>();

    // False once the runner is gone (EngineHost.Reset): ads that were showing never finish.
    public static bool Alive => s_runner != null;

    // An SDK's first load ends AdSeconds after its init and lasts as long as the launch (the runner).
    public static void Load(string sdk) => After(AdSeconds, () => s_runner.m_loaded.Add(sdk));
    public static bool Loaded(string sdk) => s_runner != null && s_runner.m_loaded.Contains(sdk);

    // Runs done once seconds of unscaled time have passed (the game sets timeScale 0 around ads).
    public static void After(float seconds, Action done)
    {
        if (s_runner == null)
        {
            var go = new GameObject("AdPlayback");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            s_runner = go.AddComponent<AdPlayback>();
        }
        s_runner.m_pending.Add(new KeyValuePair<float, Action>(Time.unscaledTime + seconds, done));
    }

    void Update()
    {
        for (int i = 0; i < m_pending.Count; i++)
        {
            if (m_pending[i].Key > Time.unscaledTime)
                continue;
            Action done = m_pending[i].Value;
            m_pending.RemoveAt(i--);
            done();
        }
    }
}
