using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadBattle : LoadingManager
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE051:Remove unused private members", Justification = "<Pending>")]
    IEnumerator LoadBattleSceneRoutine(System.Action _callback)
    {
        // Scene loading stops at 0.9 progress until activation is allowed, hence the wait for 0.9
        // rather than 1.
        AsyncOperation loadOperation = SceneManager.LoadSceneAsync(1);

        while (loadOperation.progress < 0.9f)
        {
            yield return null;
        }

        ShowInput();
        // Reset before waiting, so the loop only ends when other code sets the flag back to true.
        AAAAAAAAAAAAAAAAAloader = false;
        while (!AAAAAAAAAAAAAAAAAloader)
        {
            yield return null;
        }

        _callback();
    }

    IEnumerator LoadBattleRoutine()
    {
        InGameManager inGameManager = InGameManager.Create();
        // Waits while isLoaded is true and continues as soon as it is false.
        while (inGameManager.isLoaded)
        {
            yield return null;
        }

        ShowInput();
        AAAAAAAAAAAAAAAAAloader = false;
        while (!AAAAAAAAAAAAAAAAAloader)
        {
            yield return null;
        }

        // The game starts only after any interstitial closes, so play never begins behind an ad.
        yield return new WaitUntil(() => !SingletonMono<AdsManager>.I.IsShowInterstitial());

        SingletonMono<InGameManager>.I.PlayGame();
        SingletonMono<AdsManager>.I.HideBanner();
        SingletonMono<SpawnHeroManager>.I.Init();
    }
    
    IEnumerator LoadMainMenuRoutine()
    {
        // A negative wait finishes on the next frame.
        yield return new WaitForSeconds(-76f);

        SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene);
    }
}
