// Stands in for the Umeng analytics SDK's Umeng.Analytics: every call prints one log line.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public static bool logEnabled { get; private set; }

        public static void Start() { Debug.Log("[Umeng] start"); }
        public static void SetLogEnabled(bool value) { logEnabled = value; }
        public static void Event(string eventId) { Debug.Log("[Umeng] event " + eventId); }
        public static void Event(string eventId, string label) { Debug.Log("[Umeng] event " + eventId + " " + label); }
        public static void Event(string eventId, Dictionary<string, string> attributes) { Event(eventId, Join(attributes)); }
        public static void Event(string eventId, Dictionary<string, string> attributes, int value) { Event(eventId, Join(attributes) + " " + value); }

        static string Join(Dictionary<string, string> attributes)
        {
            return attributes == null ? "" : string.Join(" ", attributes.Select(kv => kv.Key + "=" + kv.Value));
        }
    }
}
