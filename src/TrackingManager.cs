/*
 * Fans analytics calls out to each registered tracker and forwards pause state as well. Start
 * registers the Facebook and Firebase trackers and initialises them, so events sent before Start
 * reach no tracker.
 */
using UnityEngine;
using System.Collections.Generic;
using RalraLia.Analytics;

public class TrackingManager : SingletonMono<TrackingManager>
{
	private List<IAnalytic> mIAnalytics = new List<IAnalytic>();

    public TrackingManager()
    {
    }

    public void TrackEvent(string eventName)
	{
		foreach (IAnalytic analytic in mIAnalytics) {
			analytic.TrackEvent (eventName);
		}
	}

	void Start ()
	{
        mIAnalytics.Add(new FacebookTracker());
        mIAnalytics.Add(new FirebaseTracker());

        foreach (IAnalytic analytic in mIAnalytics) {
			analytic.Init ();
		}
	}

	void OnApplicationQuit(){
	}


	void OnApplicationPause(bool pauseStatus){
		foreach (IAnalytic analytic in mIAnalytics) {
			analytic.ApplicationOnPause (pauseStatus);
		}
	}

	public void TrackEvent(string eventName, Dictionary<string,object> parameters){
		foreach (IAnalytic analytic in mIAnalytics) {
			analytic.TrackEvent (eventName, parameters);
		}
	}

	/// <summary>
	/// Wraps a single key and value into a dictionary and sends it through the parameter overload.
	/// </summary>
	public void TrackEvent(string eventName, string Key, string value)
    {
        var dic = new Dictionary<string, object>();
        dic[Key] = value;
		TrackEvent (eventName, dic);
	}
}
