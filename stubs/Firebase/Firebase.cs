// Stand-in for the Firebase SDK (Firebase, Firebase.Analytics): there is no server; events are
// accepted and written to the log.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing, UnavailableOther }

    public sealed class FirebaseApp : System.IDisposable
    {
        static FirebaseApp instance;
        public static FirebaseApp DefaultInstance => instance ?? (instance = new FirebaseApp());
        /// <summary>
        /// Always Available at once; the real check may report a missing or outdated dependency on
        /// Android.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
        public void Dispose() { }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static string EventLogin => "login";
        public static void LogEvent(string name) => UnityEngine.Debug.Log("[Firebase] event " + name);
        public static void LogEvent(string name, string parameterName, string parameterValue) => UnityEngine.Debug.Log("[Firebase] event " + name + " " + parameterName + "=" + parameterValue);
    }
}
