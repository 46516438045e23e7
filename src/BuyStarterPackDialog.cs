/*
 * Offers game pack 6 for 86400 seconds (24 hours), counted from saveData.starterPackTime. If that
 * window has passed, WalkIn closes the dialog at once. Otherwise, when the object is active, it
 * shows LBL_LIMIT and starts Counter. Counter redraws the remaining time every second and hides
 * the whole dialog when the time runs out. The buy handlers hide the dialog and then pass
 * m_PackIndex to ShopManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BuyStarterPackDialog : BaseDialog
{
    public Text LBL_LIMIT;

    private int m_PackIndex = 6;

    public BuyStarterPackDialog()
    {
    }

    /// <summary>
    /// Example: 3725 seconds gives 01:02:05, and hours keep counting past 24.
    /// </summary>
    string FormatSecondData(int sum)
    {
        int second = sum % 60;
        int minute = (sum / 60) % 60;
        int hour = (sum / (60 * 60));

        return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
    }

    public override void Setup(DialogParams dialogParams)
    {
    }

    IEnumerator Counter()
    {
        double limitTime = 0;

        do
        {
            // The remaining time is recomputed from the clock on each pass instead of being
            // decremented, so it stays tied to starterPackTime even when a wait runs long.
            limitTime = 86400d - (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds;
            LBL_LIMIT.text = "Limit times: " + FormatSecondData((int)limitTime);
            yield return new WaitForSeconds(1f);
        }
        while (limitTime >= 0);

        DialogManager.Hide();
    }

    public override void WalkIn()
    {
        base.WalkIn();

        if ((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds >= 86400d)
        {
            DialogManager.Hide();
            LBL_LIMIT.gameObject.SetActive(false);
        }
        else
        {
            // StartCoroutine cannot start on an inactive GameObject, so the countdown starts only
            // when this object's own active flag is set.
            if(gameObject.activeSelf == true)
            {
                LBL_LIMIT.gameObject.SetActive(true);
                StartCoroutine(Counter());
            }
        }
    }

    public void OnOK()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();
    }

    public void OnBuyIAPPack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();

        SingletonMono<ShopManager>.I.BuyAGamePack(m_PackIndex);
    }

    public void CloseDialogClicked()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();
    }

    public void OnBuyIAPPackAndClose()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();

        SingletonMono<ShopManager>.I.BuyAGamePack(m_PackIndex);
    }
}
