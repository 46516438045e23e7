/*
 * Drives startup: after capping the frame rate at 30 and setting up DOTween, it loads config
 * tables, then save data, then GameManager, each started from the previous step's callback, and
 * half a second later shows the main menu background. The chaining keeps that order fixed.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class BootGameManager : MonoBehaviour
{
    void OnConfigLoaded()
    {
        SingletonMono<DataManager>.I.Init(()=>{
            OnDataLoaded();
        });
    }

    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 30;
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        SingletonMono<ConfigDataManager>.I.Init(()=>{
            OnConfigLoaded();
        });
    }

    IEnumerator ShowMainMenuAfterDelay()
    {
        yield return new WaitForSeconds(0.5f);
        SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene);
    }

    void OnGameReady()
    {
        StartCoroutine(ShowMainMenuAfterDelay());
    }

    void OnDataLoaded()
    {
        SingletonMono<GameManager>.I.Init(()=>{
            OnGameReady();
        });
    }
}
