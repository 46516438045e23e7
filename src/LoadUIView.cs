/*
 * Fade overlay for UI transitions. StartoadView activates it and fades in over 0.3 seconds before
 * the optional callback runs. EndLoadView fades out, runs the callback, then deactivates.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System;

public class LoadUIView : MonoBehaviour
{
    public CanvasGroup canv;
    public void StartoadView(Action _callback = null)
    {
        gameObject.SetActive(true);
        canv.DOFade(1, 0.3f).OnComplete(() =>
        {
            if (_callback != null)
                _callback();
        });
    }

    public void EndLoadView(Action _callback = null)
    {
        canv.DOFade(0, 0.3f).OnComplete(() =>
        {
            if (_callback != null)
                _callback();

            gameObject.SetActive(false);
        });
    }
}
