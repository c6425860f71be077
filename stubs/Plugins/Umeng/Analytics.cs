// Stands in for the Umeng analytics SDK's Umeng.Analytics: every call prints one log line.
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public static void Start() { Debug.Log("[Umeng] start"); }
        public static void SetLogEnabled(bool value) { }
        public static void Event(string eventId) { Debug.Log("[Umeng] event " + eventId); }
        public static void Event(string eventId, string label) { Debug.Log("[Umeng] event " + eventId + " " + label); }
    }
}
