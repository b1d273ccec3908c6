// Stands in for Firebase Analytics: each event is logged and kept in FirebaseAnalytics.Events.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void LogEvent(string name)
        {
            Add(name);
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Add(name + ":" + parameterName + "=" + parameterValue);
        }

        static void Add(string evt)
        {
            Events.Add(evt);
            Debug.Log("[Firebase] " + evt);
        }
    }
}
