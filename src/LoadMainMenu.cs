/*
 * Loading overlay for switching scenes by index. ShowBackground activates the overlay and fades it
 * in, then a coroutine loads the scene asynchronously and updates the bar and text each frame.
 * After loading, the banner ad is shown unless the target is the battle scene. HideBackground
 * fades out before deactivating.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class LoadMainMenu : MonoBehaviour
{
    public CanvasGroup canv;
    public Text progressTx;
    public Image ProgressImage;
    public Image LoadingImage;

    IEnumerator LoadScene(int _index)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(_index);
        int progress = 0;
        while (progress < 100)
        {
            // The percentage is truncated, so a progress of 0.456 displays as 45%.
            progress = (int)(async.progress * 100);
            ProgressImage.fillAmount = progress / 100f;
            progressTx.text = string.Format("Loading... {0}%", progress);
            yield return null;
        }

        if (_index != SceneIndex.Battle)
            SingletonMono<AdsManager>.I.ShowBanner();
    }

    public void ShowBackground(int _insceneIndex)
    {
        gameObject.SetActive(true);
        LoadingImage.DOFade(1, 0.3f);
        canv.DOFade(1, 0.3f).OnComplete(() =>
        {
            StartCoroutine(LoadScene(_insceneIndex));
        });
    }

    public void HideBackground()
    {
        LoadingImage.DOFade(0, 0.3f);
        canv.DOFade(0, 0.3f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    void OnEnable()
    {
        progressTx.text = "Loading... 0%";
        ProgressImage.fillAmount = 0;
    }
}
