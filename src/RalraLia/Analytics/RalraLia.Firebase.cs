/*
 * Implements IAnalytic for Firebase: Init checks Firebase dependencies asynchronously and, once
 * they are available, stores the default app and logs a single login event.
 */
namespace RalraLia.Analytics
{
    using global::Firebase;
    using global::Firebase.Analytics;
    using System.Collections.Generic;
    using UnityEngine;

    public class FirebaseTracker : IAnalytic
    {
        FirebaseApp firebaseApp;
        public void Init()
        {
            // The continuation runs after the dependency check completes and may run off Unity's
            // main thread.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                var dependencyStatus = task.Result;
                // On any status other than Available, firebaseApp stays unset and no login event
                // is logged.
                if (dependencyStatus != DependencyStatus.Available)
                {
                    return;
                }
                firebaseApp = FirebaseApp.DefaultInstance;
                FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
            });
        }

        /// <summary>
        /// These methods are empty, so nothing is sent to Firebase through them.
        /// </summary>
        public void TrackEvent(string eventName)
        {
        }

        public void TrackEvent(string eventName, Dictionary<string, object> parameters)
        {
        }

        public void ApplicationOnPause(bool Paused)
        {
        }
    }
}
