namespace RalraLia.Analytics
{
    using System.Collections.Generic;

    /// <summary>
    /// One analytics service that TrackingManager fans events out to.
    /// </summary>
    public interface IAnalytic
    {
        void Init();
        void TrackEvent(string eventName);
        void TrackEvent(string eventName, Dictionary<string, object> parameters);
        void ApplicationOnPause(bool Paused);
    }
}
