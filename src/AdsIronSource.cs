/*
 * Wraps the IronSource SDK for rewarded videos, interstitials and bottom banners. Init starts the
 * SDK with the ad units the remove-ads state allows and subscribes the handlers below to SDK
 * events. Those handlers keep the showing flags current and reload interstitials and banners after
 * a close or a failed load. A rewarded play stores the caller's callback and the reward event
 * marks the video done. The close or show-fail event then hands the result back once and clears
 * the callback, so Init must run before any show.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdsIronSource : Singleton<AdsIronSource>
{
    private static string APP_KEY = "YOUR_IRONSOURCE_APP_KEY";

    /// <summary>
    /// Set by Init and called on every rewarded-video availability change from the SDK; null until
    /// Init runs.
    /// </summary>
    private System.Action<bool> onRewardVideoAvailableCallback;
    /// <summary>
    /// Callback for the rewarded play in progress; it is cleared after being invoked, so each play
    /// reports its result at most once.
    /// </summary>
    private System.Action<AdsManager.AdsVideoEndError> onVideoEnded;
    /// <summary>
    /// Set by the reward event and read on close to tell a finished video from a cancel; reset at
    /// each play and after each close.
    /// </summary>
    private bool mIsVideoDone = false;

    /// <summary>
    /// True between the interstitial opened and closed events.
    /// </summary>
    public bool mIsShowingInterstitial = false;
    private bool mBannerShowing = false;

    public AdsIronSource()
    {

    }

    /// <summary>
    /// Calling this twice would add each handler to its event a second time, so every SDK event
    /// would run its handler twice.
    /// </summary>
    public void Init(System.Action<bool> rewardVideoAvailableCallback, System.Action<bool> offerWallAvailableCallback) {
        onRewardVideoAvailableCallback = rewardVideoAvailableCallback;
        if (!SingletonMono<AdsManager>.I.IsBoughtRemoveAds())
        {
            // Without remove-ads all three ad units start; with it only rewarded video starts, and
            // no interstitial or banner handlers are subscribed below.
            IronSource.Agent.init(APP_KEY, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.BANNER);
        }
        else
        {
            IronSource.Agent.init(APP_KEY, IronSourceAdUnits.REWARDED_VIDEO);
        }
        IronSourceEvents.onRewardedVideoAdOpenedEvent += OnRewardedVideoOpened;
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnVideoReadyEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += OnRewardedVideoStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += OnRewardedVideoEndededEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += OnRewardedVideoShowFailedEvent;
        if (!SingletonMono<AdsManager>.I.IsBoughtRemoveAds())
        {
            IronSourceEvents.onInterstitialAdLoadFailedEvent += OnLoadFailEvent;
            IronSourceEvents.onInterstitialAdShowSucceededEvent += OnInterReadyEvent;
            IronSourceEvents.onInterstitialAdShowFailedEvent += OnInterShowFailEvent;
            IronSourceEvents.onInterstitialAdClickedEvent += OnClickInterstitialEvent;
            IronSourceEvents.onInterstitialAdOpenedEvent += OnInterstitialAdOpened;
            IronSourceEvents.onInterstitialAdClosedEvent += OnInterstitialAdCloseEvent;
            // The first interstitial and banner requests are made only after their handlers are
            // subscribed, so the load results reach them.
            LoadInterstitial();

            IronSourceEvents.onBannerAdLoadedEvent += OnBannerLoadSuccessEvent;
            IronSourceEvents.onBannerAdLoadFailedEvent += OnBannerLoadFailEvent;
            IronSourceEvents.onBannerAdClickedEvent += OnBannerOnClickEvent;
            IronSourceEvents.onBannerAdScreenPresentedEvent += OnBannerScreenPresentedEvent;
            IronSourceEvents.onBannerAdScreenDismissedEvent += OnBannerScreenDismisedEvent;
            IronSourceEvents.onBannerAdLeftApplicationEvent += OnBannerOnLeftApplicationEvent;
            LoadBanner();
        }
        IronSource.Agent.validateIntegration();

        
    }

    /// <summary>
    /// Passes Unity's pause state to the SDK; AdsManager calls this from its own
    /// OnApplicationPause.
    /// </summary>
    public void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }

    /************* RewardedVideo AdDelegate *************/
    void OnRewardedVideoClosedEvent()
    {
        if (onVideoEnded != null)
        {
            // A close with no reward event reports a cancel.
            onVideoEnded(mIsVideoDone ? AdsManager.AdsVideoEndError.None : AdsManager.AdsVideoEndError.UserCancel);
            // Cleared so that a later show-fail event cannot report this play again.
            onVideoEnded = null;
        }
        // Reset even when no callback was waiting, so the next play starts clean.
        mIsVideoDone = false;
    }
    void OnRewardedVideoOpened()
    {
    }

    void OnRewardedVideoStartedEvent()
    {

    }

    void OnRewardedVideoEndededEvent()
    {

    }

    void OnRewardedVideoRewardedEvent(IronSourcePlacement e)
    {
        mIsVideoDone = true;
    }

    void OnVideoReadyEvent(bool ready)
    {
        if (onRewardVideoAvailableCallback != null)
        {
            onRewardVideoAvailableCallback(ready);
        }
    }

    void OnRewardedVideoShowFailedEvent(IronSourceError e)
    {
        // A failed show is reported to the caller as a cancel, once, so it can go on without the
        // reward.
        if (onVideoEnded != null)
        {
            // The callback is cleared before it runs, so a callback that starts another play keeps
            // the new callback it stored.
            var callback = onVideoEnded;
            onVideoEnded = null;
            callback(AdsManager.AdsVideoEndError.UserCancel);
        }
    }

    public bool IsVideoAvaiable()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    public bool IsInterstitialAvaiable()
    {
        return IronSource.Agent.isInterstitialReady();
    }

    /******************** Interstitial *********************/

    public bool IsShowInterstitial()
    {
        return mIsShowingInterstitial;
    }

    /// <summary>
    /// Returns true only when an interstitial was ready and the SDK was asked to show it; otherwise
    /// it requests a load and returns false so the caller can try later.
    /// </summary>
    public bool ShowInterstitial()
    {
        if (SingletonMono<AdsManager>.I.IsBoughtRemoveAds())
        {
            return false;
        }

        if (IsInterstitialAvaiable())
        {
            IronSource.Agent.showInterstitial();
            return true;
        }

        LoadInterstitial();
        return false;
    }

    void LoadInterstitial()
    {
        if (SingletonMono<AdsManager>.I.IsBoughtRemoveAds())
        {
            return;
        }

        IronSource.Agent.loadInterstitial();
    }
    void OnInterstitialAdCloseEvent()
    {
        mIsShowingInterstitial = false;
        // Reloading on close keeps an interstitial queued for the next ShowInterstitial.
        LoadInterstitial();
    }

    void OnClickInterstitialEvent()
    {

    }

    void OnInterShowFailEvent(IronSourceError e)
    {

    }

    void OnLoadFailEvent(IronSourceError e)
    {
        // Each load failure starts another load request.
        LoadInterstitial();
    }

    void OnInterReadyEvent()
    {

    }

    void OnInterstitialAdOpened()
    {
        mIsShowingInterstitial = true;
    }
    /******************** End Interstitial *********************/

    /********************   Banner   *********************/
    void OnBannerOnLeftApplicationEvent()
    {

    }
    void OnBannerOnClickEvent()
    {

    }

    void OnBannerLoadFailEvent(IronSourceError e)
    {
        // Each banner load failure starts another load request.
        LoadBanner();
    }

    void OnBannerLoadSuccessEvent()
    {
        // A loaded banner is displayed at once, subject to the checks in ShowBanner.
        ShowBanner();
    }

    void OnBannerScreenDismisedEvent()
    {
        // IsBannerShowing reports this flag, which only the screen presented and dismissed events
        // change, not ShowBanner or HideBanner.
        mBannerShowing = false;
    }

    void OnBannerScreenPresentedEvent()
    {
        mBannerShowing = true;
    }

    public void LoadBanner()
    {
        // Unlike LoadInterstitial, this load does not check remove-ads.
        IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
    }

    public void ShowBanner()
    {
        // Display is skipped with remove-ads, in the battle scene or while the daily reward popup
        // is open; a banner loaded then stays hidden until ShowBanner is called again.
        if (SingletonMono<AdsManager>.I.IsBoughtRemoveAds() || SceneManager.GetActiveScene().buildIndex == SceneIndex.Battle || Singleton<DailyRewardManager>.I.IsDailyRewardPopupOpen())
        {
            return;
        }
        IronSource.Agent.displayBanner();
    }

    public void HideBanner()
    {
        IronSource.Agent.hideBanner();
    }
    /******************** End Banner ********************/

    /******************** RewardVideo ********************/
    public bool PlayRewardVideo(System.Action<AdsManager.AdsVideoEndError> callback)
    {

        // With a video ready, the callback is stored for the close or show-fail event and true is
        // returned; otherwise the callback gets UserCancel at once and false is returned. A second
        // play before close replaces the stored callback.
        if (IsVideoAvaiable())
        {
            // Cleared so a reward from an earlier play cannot mark this one done.
            mIsVideoDone = false;
            this.onVideoEnded = callback;
            IronSource.Agent.showRewardedVideo();
            return true;
        }
        else
        {
            if (callback != null)
            {
                callback(AdsManager.AdsVideoEndError.UserCancel);
            }
        }
        return false;
    }

    public bool IsBannerShowing()
    {
        return mBannerShowing;
    }
}
