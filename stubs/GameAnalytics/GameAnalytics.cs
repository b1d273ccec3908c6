// Stands in for the GameAnalytics SDK: each event is logged and kept in GameAnalytics.Events.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete
    }

    public static class GameAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        /// <summary>
        /// Only logs here, whereas the SDK sets itself up and starts a session at this call.
        /// </summary>
        public static void Initialize()
        {
            Debug.Log("[GameAnalytics] initialize");
        }

        public static void NewDesignEvent(string eventName)
        {
            Add("design:" + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Add("design:" + eventName + "=" + eventValue);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Add("progression:" + progressionStatus + ":" + progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Add("progression:" + progressionStatus + ":" + progression01 + "=" + score);
        }

        static void Add(string evt)
        {
            Events.Add(evt);
            Debug.Log("[GameAnalytics] " + evt);
        }
    }
}
