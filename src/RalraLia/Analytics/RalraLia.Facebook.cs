/*
 * Sends analytics events to the Facebook SDK through the IAnalytic interface.
 */
namespace RalraLia.Analytics
{
    using Facebook.Unity;
    using System.Collections.Generic;

    public class FacebookTracker : IAnalytic
    {
        /// <summary>
        /// Never initializes the SDK itself; it only activates the app when FB is already
        /// initialized.
        /// </summary>
        public void Init()
        {
            if (!FB.IsInitialized)
            {
                return;
            }
            else
            {
                FB.ActivateApp(); 
            }

        }

        public void TrackEvent(string eventName)
        {
            FB.LogAppEvent(eventName);

        }

        /// <summary>
        /// Track the Event with params
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="parameters"></param>
        public void TrackEvent(string eventName, Dictionary<string, object> parameters)
        {
            // The value-to-sum argument is null, so only the event name and its parameters are
            // logged.
            FB.LogAppEvent(
                eventName, 
                null, parameters);
        }

        public void ApplicationOnPause(bool Paused)
        {
            // Activation is repeated only on resume, when Paused is false, and only if the SDK is
            // initialized.
            if (!Paused
                && FB.IsInitialized)
            {
                FB.ActivateApp();
            }
        }
    }
}
