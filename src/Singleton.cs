using System.Linq;
using UnityEngine;

/// <summary>
/// MonoBehaviour singleton: Instance is the live component, found in the scene when the cached one
/// is missing or destroyed, and created on a new persistent GameObject when none exists.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_instance;

    public static T Instance
    {
        get { return SingletonLookup.Get(ref s_instance); }
    }
}

namespace Simple_Utility_Template
{
    /// <summary>
    /// The studio template's copy of the global Singleton; the static is per closed type, and both
    /// reach the same live component through the scene lookup.
    /// </summary>
    public abstract class Singleton_Template<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T Instance
        {
            get { return SingletonLookup.Get(ref s_instance); }
        }
    }
}

internal static class SingletonLookup
{
    public static T Get<T>(ref T cached) where T : MonoBehaviour
    {
        if (cached != null)
            return cached;
        // Active objects first, as Unity's FindObjectOfType; then inactive ones (a hidden view or
        // dialog), so a second copy is never made beside one that is only switched off.
        cached = Object.FindObjectOfType<T>();
        if (cached == null)
            cached = Object.FindObjectsOfType<T>(true).FirstOrDefault();
        if (cached == null)
        {
            GameObject go = new GameObject(typeof(T).Name);
            cached = go.AddComponent<T>();
            Object.DontDestroyOnLoad(go);
        }
        return cached;
    }
}
