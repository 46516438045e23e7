/*
 * Hides its game object on enable when any package ID in a semicolon-separated list is already
 * bought.
 */
using UnityEngine;

public class CheckIAP : MonoBehaviour
{
    public string IAPPackageIDs;

    void OnEnable()
    {
        string[] pcks = IAPPackageIDs.Split(';');
        for (int i = 0; i < pcks.Length; i++)
        {
            if (Singleton<GameDataManager>.I.IsBoughtIAPPack(pcks[i]) ||
                pcks[i] == "com.dragon.removeads" && SingletonMono<AdsManager>.I.IsBoughtRemoveAds())
            {
                enabled = false;
                gameObject.SetActive(false);
                break;
            }
        }
        // Turns itself off after one check, so reactivating the object does not repeat it.
        enabled = false;
    }
}
