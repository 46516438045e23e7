/*
 * Shows a row of days from DailyRewardManager with a claim button. The claim handler hides the
 * dialog, claims, then refreshes. WalkIn hides the ad banner and WalkOut shows it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardDialog : BaseDialog
{
    public Button ClaimButton;
    public Text[] DayText;
    public GameObject[] ClaimedObj;


    /// <summary>
    /// The claim button is enabled only when CanClaimReward allows it. Example: GetClaimedDay
    /// returns 2, so days 0 and 1 show their claimed marker and day 2 is green. ClaimedObj needs at
    /// least as many entries as DayText.
    /// </summary>
    private void Refresh()
    {
        ClaimButton.interactable = Singleton<DailyRewardManager>.I.CanClaimReward();
        int day = Singleton<DailyRewardManager>.I.GetClaimedDay();
        for (int i = 0; i < DayText.Length; ++i)
        {
            DayText[i].color = i == day ? Color.green : Color.white;
            ClaimedObj[i].SetActive(i < day);
        }
    }
    public override void Setup(DialogParams dialogParams)
    {
        // The pooled dialog is set up again each time it shows, so the last listener is removed first.
        ClaimButton.onClick.RemoveAllListeners();
        ClaimButton.onClick.AddListener(() =>
        {
            SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
            DialogManager.Hide();
            Singleton<DailyRewardManager>.I.ClaimReward();
            Refresh();
        });
        Refresh();
    }

    /// <summary>
    /// WalkIn and WalkOut do not call base, so only the banner change runs.
    /// </summary>
    public override void WalkIn()
    {
        SingletonMono<AdsManager>.I.HideBanner();
    }

    public  override void WalkOut()
    {
        SingletonMono<AdsManager>.I.ShowBanner();
    }
}
