/*
 * Loading overlay for entering battle. EnterBattle hides the banner and fades the overlay in, then
 * starts the load coroutine and runs the callback. The coroutine may show an interstitial, and it
 * waits for that to close before loading the battle scene, updating the bar and percent text each
 * frame. HideLoadBattle fades out, then deactivates.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class LoadBattle : MonoBehaviour
{
    public CanvasGroup canv;
    public Text progressTx;
    public Image ProgressImage;
    public Image LoadingImage;

    public void HideLoadBattle()
    {
        LoadingImage.DOFade(0, 0.3f);
        canv.DOFade(0, 0.3f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
    public void EnterBattle(Action _callback)
    {
        SingletonMono<AdsManager>.I.HideBanner();
        gameObject.SetActive(true);
        LoadingImage.DOFade(1, 0.3f);
        canv.DOFade(1, 0.3f).OnComplete(() =>
        {
            StartCoroutine(LoadAsynBattle());
            _callback();
        });
    }

    /// <summary>
    /// Resets the bar on each activation, so a reused overlay starts at 0%.
    /// </summary>
    void OnEnable()
    {
        progressTx.text = "Loading... 0%";
        ProgressImage.fillAmount = 0;
    }

    IEnumerator LoadAsynBattle()
    {
        // Without the remove-ads pack, an interstitial is shown on about half of entries, because
        // Range(0, 100) gives 0 to 99.
        if (!Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.removeads") &&
            UnityEngine.Random.Range(0, 100) < 50)
        {
            SingletonMono<AdsManager>.I.ShowInterstitial();
        }

        yield return new WaitUntil(() => !SingletonMono<AdsManager>.I.IsShowInterstitial());
        AsyncOperation async = SceneManager.LoadSceneAsync(SceneIndex.Battle);
        int progress = 0;
        while (progress < 100)
        {
            progress = (int)(async.progress * 100);
            ProgressImage.fillAmount = progress / 100f;
            progressTx.text = string.Format("Loading... {0}%", progress);
            yield return null;
        }
    }
}
