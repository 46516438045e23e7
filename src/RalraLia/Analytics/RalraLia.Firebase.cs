namespace RalraLia.Analytics
{
    using global::Firebase;
    using global::Firebase.Analytics;
    using UnityEngine;

    public class FirebaseTracker
    {
        FirebaseApp firebaseApp;
        public void Init()
        {
            // The continuation may run off the main thread; task.Result throws if the check itself
            // faulted.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                var dependencyStatus = task.Result;
                // When dependencies are missing, firebaseApp stays null and no login event is
                // logged.
                if (dependencyStatus != DependencyStatus.Available)
                {
                    return;
                }
                firebaseApp = FirebaseApp.DefaultInstance;
                FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
            });
        }

        /// <summary>
        /// Both methods are empty, so nothing is sent to Firebase through them.
        /// </summary>
        public void TrackEvent(string eventName)
        {
        }

        public void ApplicationOnPause(bool Paused)
        {
        }
    }
}
