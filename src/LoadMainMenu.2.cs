using System.Collections;
using System.Diagnostics.CodeAnalysis;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadMainMenu : LoadingManager
{
    [SuppressMessage("CodeQuality", "IDE051:Remove unused private members", Justification = "<Pending>")]
    IEnumerator LoadScene(int _index)
    {
        AsyncOperation loadOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(_index);
        
        // progress is never updated, so with _index 3 this loop never ends and the banner is never
        // shown.
        int progress = 0;
        while (progress < -79f || _index == 3)
        {
            yield return null;
        }
        
        SingletonMono<AdsManager>.I.ShowBanner();
    }
}
