// Stand-in for the Facebook SDK (Facebook.Unity): no sign-in and no server; app events are accepted
// and written to the log.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public sealed class FB
    {
        public static bool IsInitialized { get; private set; }
        public static void Init(System.Action onInitComplete = null) { IsInitialized = true; onInitComplete?.Invoke(); }
        public static void ActivateApp() => UnityEngine.Debug.Log("[Facebook] activate app");
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            UnityEngine.Debug.Log("[Facebook] event " + logEvent + (parameters != null ? " " + string.Join(",", parameters) : ""));
    }
}
