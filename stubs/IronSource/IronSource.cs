// Stand-in for the IronSource ads SDK (global namespace): no ad is fetched or shown. A rewarded video
// is always available; showing one raises opened, rewarded (with its placement) and closed on the next
// frames. Interstitials open and close the same way; banners are flags. Only a test's own call
// (FailNextRewardedShow, visible to the Tests assembly alone) makes the next show fail, as a network
// may fail to show a video it reported available.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IronSourceAdUnits
{
    public static string REWARDED_VIDEO => "rewardedvideo";
    public static string INTERSTITIAL => "interstitial";
    public static string OFFERWALL => "offerwall";
    public static string BANNER => "banner";
}

public enum IronSourceBannerPosition { TOP = 1, BOTTOM = 2 }

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize BANNER = new IronSourceBannerSize("BANNER");
    readonly string description;
    IronSourceBannerSize(string description) { this.description = description; }
    public string Description => description;
}

public class IronSourceError
{
    readonly int code; readonly string description;
    public IronSourceError(int code, string description) { this.code = code; this.description = description; }
    public int getCode() => code;
    public string getDescription() => description;
    public override string ToString() => code + " : " + description;
}

public class IronSourcePlacement
{
    readonly string placementName, rewardName; readonly int rewardAmount;
    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount) { this.placementName = placementName; this.rewardName = rewardName; this.rewardAmount = rewardAmount; }
    public string getPlacementName() => placementName;
    public string getRewardName() => rewardName;
    public int getRewardAmount() => rewardAmount;
}

public class IronSourceEvents : MonoBehaviour
{
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent, onRewardedVideoAdStartedEvent, onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent, onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdReadyEvent, onInterstitialAdShowSucceededEvent, onInterstitialAdClickedEvent, onInterstitialAdOpenedEvent, onInterstitialAdClosedEvent;
    public static event Action onBannerAdLoadedEvent, onBannerAdClickedEvent, onBannerAdScreenPresentedEvent, onBannerAdScreenDismissedEvent, onBannerAdLeftApplicationEvent;
    public static event Action<IronSourceError> onBannerAdLoadFailedEvent;

    internal static void Clear()
    {
        onRewardedVideoAvailabilityChangedEvent = null; onRewardedVideoAdOpenedEvent = onRewardedVideoAdClosedEvent = onRewardedVideoAdStartedEvent = onRewardedVideoAdEndedEvent = null;
        onRewardedVideoAdRewardedEvent = null; onRewardedVideoAdShowFailedEvent = null; onInterstitialAdLoadFailedEvent = onInterstitialAdShowFailedEvent = null;
        onInterstitialAdReadyEvent = onInterstitialAdShowSucceededEvent = onInterstitialAdClickedEvent = onInterstitialAdOpenedEvent = onInterstitialAdClosedEvent = null;
        onBannerAdLoadedEvent = onBannerAdClickedEvent = onBannerAdScreenPresentedEvent = onBannerAdScreenDismissedEvent = onBannerAdLeftApplicationEvent = null;
        onBannerAdLoadFailedEvent = null;
    }

    internal static void RewardedAvailability(bool ready) => onRewardedVideoAvailabilityChangedEvent?.Invoke(ready);
    internal static void RewardedOpened() { onRewardedVideoAdOpenedEvent?.Invoke(); onRewardedVideoAdStartedEvent?.Invoke(); }
    internal static void RewardedRewarded(IronSourcePlacement p) { onRewardedVideoAdEndedEvent?.Invoke(); onRewardedVideoAdRewardedEvent?.Invoke(p); }
    internal static void RewardedClosed() => onRewardedVideoAdClosedEvent?.Invoke();
    internal static void RewardedShowFailed(IronSourceError e) => onRewardedVideoAdShowFailedEvent?.Invoke(e);
    internal static void InterstitialReady() => onInterstitialAdReadyEvent?.Invoke();
    internal static void InterstitialOpened() { onInterstitialAdOpenedEvent?.Invoke(); onInterstitialAdShowSucceededEvent?.Invoke(); }
    internal static void InterstitialClosed() => onInterstitialAdClosedEvent?.Invoke();
    internal static void BannerLoaded() => onBannerAdLoadedEvent?.Invoke();
}

public class IronSource
{
    static IronSource agent;
    public static IronSource Agent => agent ?? (agent = new IronSource());

    readonly Queue<Action> nextFrames = new Queue<Action>();
    readonly HashSet<string> units = new HashSet<string>();
    bool interstitialLoaded;
    int failedShows;
    /// <summary>Whether a banner is shown now.</summary>
    public bool BannerShown { get; private set; }
    /// <summary>How many rewarded videos and interstitials were shown.</summary>
    public int RewardedShown { get; private set; }
    public int InterstitialsShown { get; private set; }

    static IronSource()
    {
        // One queued ad event a frame, so each callback comes on its own later frame.
        EngineLoop.FrameUpdate += () => { if (agent != null && agent.nextFrames.Count > 0) agent.nextFrames.Dequeue()(); };
        EngineLoop.BusyHooks += () => agent != null && agent.nextFrames.Count > 0;
        EngineLoop.ResetHooks += () => { agent = null; IronSourceEvents.Clear(); };
    }

    /// <summary>
    /// The appKey is ignored and nothing is contacted; the real init registers the app with the ads
    /// network under this key.
    /// </summary>
    public void init(string appKey, params string[] adUnits)
    {
        foreach (var u in adUnits) units.Add(u);
        Debug.Log("[IronSource] init " + string.Join(",", adUnits));
        if (units.Contains(IronSourceAdUnits.REWARDED_VIDEO)) nextFrames.Enqueue(() => IronSourceEvents.RewardedAvailability(true));
    }

    /// <summary>
    /// Empty here; the real SDK checks the integration and writes the result to the log.
    /// </summary>
    public void validateIntegration() { }
    public void onApplicationPause(bool isPaused) { }
    /// <summary>
    /// True from init on whenever the rewarded unit was named there; the real SDK answers true only
    /// while an ad is loaded and ready.
    /// </summary>
    public bool isRewardedVideoAvailable() => units.Contains(IronSourceAdUnits.REWARDED_VIDEO);

    public void showRewardedVideo() => showRewardedVideo("DefaultRewardedVideo");
    public void showRewardedVideo(string placementName)
    {
        if (!isRewardedVideoAvailable()) return;
        if (failedShows > 0)
        {
            failedShows--;
            nextFrames.Enqueue(() => IronSourceEvents.RewardedShowFailed(new IronSourceError(520, "Show failed")));
            return;
        }
        RewardedShown++;
        Debug.Log("[IronSource] rewarded video shown (" + placementName + ")");
        nextFrames.Enqueue(IronSourceEvents.RewardedOpened);
        // The reward is always one "Virtual Item" and always comes before the close event; the
        // real SDK takes the reward from the placement's settings and may deliver it after the
        // close.
        nextFrames.Enqueue(() => IronSourceEvents.RewardedRewarded(new IronSourcePlacement(placementName, "Virtual Item", 1)));
        nextFrames.Enqueue(IronSourceEvents.RewardedClosed);
    }

    /// <summary>For a test only (after it boots the game): the next rewarded video fails to show.</summary>
    internal void FailNextRewardedShow() => failedShows++;

    public void loadInterstitial()
    {
        if (!units.Contains(IronSourceAdUnits.INTERSTITIAL)) return;
        nextFrames.Enqueue(() => { interstitialLoaded = true; IronSourceEvents.InterstitialReady(); });
    }
    public bool isInterstitialReady() => interstitialLoaded;
    public void showInterstitial()
    {
        if (!interstitialLoaded) return;
        interstitialLoaded = false;
        InterstitialsShown++;
        Debug.Log("[IronSource] interstitial shown");
        nextFrames.Enqueue(IronSourceEvents.InterstitialOpened);
        nextFrames.Enqueue(IronSourceEvents.InterstitialClosed);
    }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        if (units.Contains(IronSourceAdUnits.BANNER)) nextFrames.Enqueue(IronSourceEvents.BannerLoaded);
    }
    public void displayBanner() { BannerShown = true; }
    public void hideBanner() { BannerShown = false; }
    public void destroyBanner() { BannerShown = false; }
    /// <summary>
    /// Always false here, so no offerwall can be shown, unlike the real SDK, which answers true
    /// once an offerwall has loaded.
    /// </summary>
    public bool isOfferwallAvailable() => false;
}
