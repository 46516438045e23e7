/*
 * The Claim button is shown only while NoelGiftManager reports no time left; otherwise the
 * remaining time is shown as hh:mm:ss. Setup draws the current state once. WalkIn restarts the
 * Countdown coroutine, which redraws every second while time remains and once more when it runs
 * out, so the button comes back. OnClaim checks the time again before claiming, then redraws,
 * restarts the countdown and shows a message dialog.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Noel gift: Claim gives NoelGiftManager's gift; after a claim the dialog counts down the
/// time NoelGiftManager.GetRemainTime reports instead of offering it again.
/// </summary>
public class NoelGiftDialog : BaseDialog
{
    public Text LBL_TIME;
    public GameObject BTN_CLAIM;

    public override void Setup(DialogParams dialogParams)
    {
        RefreshGift();
    }

    public override void WalkIn()
    {
        base.WalkIn();

        // Stopping by name first keeps a repeated WalkIn from running two countdowns side by side.
        StopCoroutine(nameof(Countdown));
        StartCoroutine(nameof(Countdown));
    }

    IEnumerator Countdown()
    {
        while (Singleton<NoelGiftManager>.I.GetRemainTime() > 0)
        {
            RefreshGift();
            yield return new WaitForSeconds(1f);
        }
        RefreshGift();
    }

    void RefreshGift()
    {
        int remain = (int)Singleton<NoelGiftManager>.I.GetRemainTime();
        BTN_CLAIM.SetActive(remain <= 0);
        // Example: remain 3725 gives 3725/3600 = 1, (3725/60)%60 = 2, 3725%60 = 5, shown as
        // 01:02:05; at zero or below the label is empty.
        LBL_TIME.text = remain > 0 ? string.Format("{0:D2}:{1:D2}:{2:D2}", remain / 3600, (remain / 60) % 60, remain % 60) : "";
    }

    public void OnClaim()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        if (Singleton<NoelGiftManager>.I.GetRemainTime() > 0)
            return;

        Singleton<NoelGiftManager>.I.ClaimGift();
        RefreshGift();
        StartCoroutine(nameof(Countdown));

        MessageDialogParams param = new MessageDialogParams();
        param.msg = "You have received a new warrior!";
        DialogManager.Show(DialogIndex.MessageDialog, param);
    }

    public void CloseDialogClicked()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();
    }
}
