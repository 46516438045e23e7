/*
 * Gives the game one place for ads: Init starts AdsIronSource with this class's own two
 * availability handlers, and show, query and banner calls pass straight through to it.
 * Rewarded-video availability reaches listeners added with RegisterAdsAvailableCallback through a
 * private event. Offer wall calls report nothing available.
 */
using System;
using UnityEngine;

public class AdsManager : SingletonMono<AdsManager>
{
    public bool AutoRequestVideo = true;

    /// <summary>
    /// Private so only this class raises it; listeners join through RegisterAdsAvailableCallback.
    /// </summary>
    private event System.Action<bool> OnAdsVideoAvaiable;
    public event System.Action<bool> OnOfferRewardAvaiable;

    public bool IsBoughtRemoveAds()
    {
        // AdsIronSource checks this before starting, loading or showing interstitials and showing
        // banners.
        return true;
    }

    public void Init()
    {
        // Must run before ShowVideo or any other pass-through, so the SDK and its event handlers
        // are set up.
        Singleton<AdsIronSource>.I.Init(OnVideoReady, OnOfferWallReady);
    }

    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
        
    }

    private void OnApplicationPause(bool isPaused)
    {
        Singleton<AdsIronSource>.I.OnApplicationPause(isPaused);
    }

    public void RequestVideo()
    {
        
    }

    public bool ShowVideo(Action<AdsVideoEndError> callback)
    {
        // When no video is ready, the callback has already received UserCancel by the time false
        // is returned.
        return Singleton<AdsIronSource>.I.PlayRewardVideo(callback);
    }

    private void OnVideoReady(bool ready)
    {
        // The event is null with no listeners, so the check avoids a NullReferenceException.
        if (OnAdsVideoAvaiable != null)
            OnAdsVideoAvaiable.Invoke(ready);
    }

    private void OnOfferWallReady(bool ready)
    {
        if (OnOfferRewardAvaiable != null)
            OnOfferRewardAvaiable.Invoke(ready);
    }

    public void RegisterAdsAvailableCallback(Action<bool> callback)
    {
        OnAdsVideoAvaiable += callback;
        RequestVideo();
    }
    
    public void UnRegisterAdsAvailableCallback(Action<bool> callback)
    {
        OnAdsVideoAvaiable -= callback;
    }

    public bool IsVideoAvaiable()
    {
        return Singleton<AdsIronSource>.I.IsVideoAvaiable();
    }

    public bool IsInterstitialAvaiable()
    {
        return Singleton<AdsIronSource>.I.IsInterstitialAvaiable();
    }

    public bool ShowInterstitial()
    {
        return Singleton<AdsIronSource>.I.ShowInterstitial();
    }

    public bool IsShowInterstitial()
    {
        return Singleton<AdsIronSource>.I.IsShowInterstitial();
    }

    /**** Offer Wall ****/
    public bool IsOfferWallAvaiable()
    {
        return false;
    }

    public bool ShowOfferWall(Action<int> callback)
    {
        return false;
    }

    /**** Banner ****/
    public void ShowBanner()
    {
        Singleton<AdsIronSource>.I.ShowBanner();
    }

    public void HideBanner()
    {
        Singleton<AdsIronSource>.I.HideBanner();
    }

    public bool IsBannerShowing()
    {
        return Singleton<AdsIronSource>.I.IsBannerShowing();
    }

    public void LoadBanner()
    {
        Singleton<AdsIronSource>.I.LoadBanner();
    }

    public enum AdsVideoEndError
    {
        /// <summary>
        /// AdsIronSource reports UserCancel for a close without reward, a failed show or no video
        /// ready; None only for a rewarded close.
        /// </summary>
        UserCancel,
        None,
    }
}
