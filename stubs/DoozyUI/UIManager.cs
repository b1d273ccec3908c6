// Stands in for DoozyUI 2.x UIManager: finding, showing and hiding UIElements by name and category, sounds and game events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DoozyUI
{
    // Its hidden object runs the delayed ends of UIElement animations on unscaled time.
    public class UIManager : MonoBehaviour
    {
        public static class Soundy
        {
            public static float masterVolume = 1f;
        }

        // What the game asked for, newest last; sounds only while Soundy is not muted.
        public static readonly List<string> playedSounds = new List<string>();
        public static readonly List<string> sentGameEvents = new List<string>();

        static UIManager s_instance;
        static readonly List<KeyValuePair<float, Action>> s_pending = new List<KeyValuePair<float, Action>>();

        public static List<UIElement> GetUiElements(string elementName, string elementCategory)
        {
            List<UIElement> found = new List<UIElement>();
            foreach (UIElement element in FindObjectsOfType<UIElement>(true))
                if (element.elementName == elementName && element.elementCategory == elementCategory)
                    found.Add(element);
            return found;
        }

        public static void ShowUiElement(string elementName, string elementCategory, bool instantAction = false)
        {
            foreach (UIElement element in GetUiElements(elementName, elementCategory))
                element.Show(instantAction);
        }

        public static void HideUiElement(string elementName, string elementCategory, bool instantAction = false)
        {
            foreach (UIElement element in GetUiElements(elementName, elementCategory))
                element.Hide(instantAction);
        }

        public static void PlaySound(string soundName)
        {
            if (Soundy.masterVolume > 0f)
                playedSounds.Add(soundName);
        }

        // Nothing in the game listens for game events, so they are only recorded.
        public static void SendGameEvent(string gameEvent)
        {
            sentGameEvents.Add(gameEvent);
        }

        internal static void After(float seconds, Action action)
        {
            if (s_instance == null)
            {
                s_pending.Clear();
                GameObject go = new GameObject("UIManager");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<UIManager>();
            }
            s_pending.Add(new KeyValuePair<float, Action>(seconds, action));
        }

        void Update()
        {
            float dt = Time.unscaledDeltaTime;
            KeyValuePair<float, Action>[] pending = s_pending.ToArray();
            s_pending.Clear();
            foreach (KeyValuePair<float, Action> p in pending)
            {
                if (p.Key - dt > 0f)
                    s_pending.Add(new KeyValuePair<float, Action>(p.Key - dt, p.Value));
                else
                    p.Value();
            }
        }

        void OnDestroy()
        {
            if (s_instance == this)
                s_pending.Clear();
        }
    }
}
