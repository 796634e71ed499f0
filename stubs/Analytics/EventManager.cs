// Stand-in for the AnalytiAll analytics SDK (AnalytiAll.EventManager): events are written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AnalytiAll
{
    public static class EventManager
    {
        public static void Custom(string eventName, Dictionary<string, string> parameters) => Write(eventName, parameters);

        public static void LogEvent(string eventName, Dictionary<string, string> parameters) => Write(eventName, parameters);

        private static void Write(string eventName, Dictionary<string, string> parameters) =>
            Debug.Log("[Analytics] " + eventName + (parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}"));
    }
}
