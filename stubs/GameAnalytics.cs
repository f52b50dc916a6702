// Stand-in for the GameAnalytics service: sends nothing, logs each event and keeps it in a list.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }

    public static class GameAnalytics
    {
        public static readonly List<string> events = new List<string>();

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Send("progression " + progressionStatus + " " + progression01);
        }

        public static void NewDesignEvent(string eventName)
        {
            Send("design " + eventName);
        }

        static void Send(string e)
        {
            events.Add(e);
            EngineLoop.Log("analytics: " + e);
        }
    }
}
