/*
 * Offers game pack 10 for 172800 seconds (48 hours), counted from saveData.starterPackTime. If
 * that window has passed, WalkIn hides the dialog at once. Otherwise it shows LBL_LIMIT and starts
 * Counter, which rewrites the remaining time every second and hides only the label when the time
 * runs out. The buy handlers hide the dialog and then pass m_PackIndex to ShopManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BuyPoorComboPack1Dialog : BaseDialog
{
    public Text LBL_LIMIT;

    private int m_PackIndex = 10;

    public BuyPoorComboPack1Dialog()
    {
    }

    public override void Setup(DialogParams dialogParams)
    {
    }

    /// <summary>
    /// The do-while draws the label at least once and ends after the first reading below zero.
    /// </summary>
    IEnumerator Counter()
    {
        double limitTime = 0;

        do
        {
            limitTime = 172800d - (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds;
            LBL_LIMIT.text = "Limit time: " + FormatSecondData((int)limitTime);
            yield return new WaitForSeconds(1f);
        }
        while (limitTime >= 0);

        LBL_LIMIT.gameObject.SetActive(false);
    }

    /// <summary>
    /// Splits whole seconds into hours, minutes and seconds without wrapping hours at 24, so 90061
    /// gives 25:01:01.
    /// </summary>
    string FormatSecondData(int sum)
    {
        int second = sum % 60;
        int minute = (sum / 60) % 60;
        int hour = (sum / (60 * 60));

        return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
    }

    public void OnOK()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();
    }

    public override void WalkIn()
    {
        base.WalkIn();

        // Runs the same window test as Counter once up front, so an expired offer closes right
        // away without starting the countdown.
        if ((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds >= 172800d)
        {
            DialogManager.Hide();
            LBL_LIMIT.gameObject.SetActive(false);
        }
        else
        {
            LBL_LIMIT.gameObject.SetActive(true);
            StartCoroutine(Counter());
        }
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
