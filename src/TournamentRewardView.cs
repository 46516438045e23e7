/*
 * Results screen shown after a tournament match, with the round number, diamond balance and win or
 * lose title. On a loss with no revive used yet, it offers revives paid by a rewarded video or by
 * 5 diamonds. Otherwise the Tournament button records the result with TournamentManager and
 * returns to the bracket scene. The view registers an ads-availability callback while enabled and
 * removes it when disabled, greying the video button whenever no video is ready.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static AdsManager;

public class TournamentRewardView : View
{
    public Button TournamentButton;
    public Button RebornAdsButton;
    public Button RebornDiamondButton;
    public Text RoundText;
    public Text DiamondText;
    public Text TitleText;
    public override void Setup(ViewParams viewParams)
    {
        SingletonMono<InGameGUI>.I.HideAll();

        // Rounds are shown 1-based: GetRound() returning 0 displays "Tournament Round 1".
        RoundText.text = string.Format("Tournament Round {0}", TournamentManager.I.GetRound() + 1);
        DiamondText.text = SingletonMono<DataManager>.I.diamond.ToString();
        TitleText.text = SingletonMono<GameManager>.I.isWin ? "YOU WIN" : "YOU LOSE";
        // Revive buttons show only on a loss while RebornCounter is below 1, which limits each
        // match to one revive.
        if (!SingletonMono<GameManager>.I.isWin && SingletonMono<InGameManager>.I.RebornCounter < 1)
        {
            RebornAdsButton.gameObject.SetActive(true);
            RebornDiamondButton.gameObject.SetActive(true);
        }
        else
        {
            RebornAdsButton.gameObject.SetActive(false);
            RebornDiamondButton.gameObject.SetActive(false);
        }

        TournamentButton.onClick.RemoveAllListeners();
        TournamentButton.onClick.AddListener(() =>
        {
            SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
            OnTournament();
        });

        RebornAdsButton.onClick.RemoveAllListeners();
        RebornAdsButton.onClick.AddListener(() =>
        {
            OnReborn();
        });
        RebornDiamondButton.onClick.RemoveAllListeners();
        RebornDiamondButton.onClick.AddListener(() =>
        {

            OnRebornDiamond();
        });

        // Sets the video button's initial grey state, since the registered callback fires only
        // when availability changes.
        CheckWhileAvailabe(false);
    }

    public override void WalkedIn()
    {
        // The interstitial on entering is shown only after a win and only when the remove-ads pack
        // is not owned.
        if (!GameDataManager.I.IsBoughtIAPPack("com.dragon.removeads") && SingletonMono<GameManager>.I.isWin)
        {
            SingletonMono<AdsManager>.I.ShowInterstitial();
        }
        base.WalkedIn();
    }

    public void OnRebornDiamond()
    {
        // Reviving costs 5 diamonds; with fewer the player sees a message and stays on this view.
        if (SingletonMono<DataManager>.I.diamond < 5)
        {
            var messageParams = new MessageDialogParams();
            messageParams.msg = "Don't have enought diamond!!";
            DialogManager.Show(DialogIndex.MessageDialog, messageParams);
        }
        else
        {
            SingletonMono<DataManager>.I.SpendDiamond(5);
            ViewManager.SwitchView(ViewIndex.EmptyView);
            // The diamond revive passes 0.5 to Reborn, while the video revive passes 0.2.
            SingletonMono<InGameManager>.I.Reborn(0.5f);
        }
    }

    /// <summary>
    /// Records the match result first, then clears game state and changes scene; an interstitial
    /// follows unless the remove-ads pack is owned.
    /// </summary>
    private void OnTournament()
    {
        TournamentManager.I.PlayerEndGame(SingletonMono<GameManager>.I.isWin);
        SingletonMono<GameManager>.I.ClearToTournament();
        SingletonMono<InGameManager>.I.ChangeScene();
        if (!GameDataManager.I.IsBoughtIAPPack("com.dragon.removeads"))
        {
            SingletonMono<AdsManager>.I.ShowInterstitial();
        }
    }

    void OnDisable()
    {
        SingletonMono<AdsManager>.I.UnRegisterAdsAvailableCallback(CheckWhileAvailabe);
    }
    public void OnReborn()
    {
        // Video revives need fewer than 20 saved rewardVideoView counts and a video ready; both
        // failure paths show the same message.
        if (SingletonMono<DataManager>.I.saveData.rewardVideoView < 20 && SingletonMono<AdsManager>.I.IsVideoAvaiable())
        {
            // The view switches to EmptyView before the video starts, so if ShowVideo fails the
            // message appears over the empty view.
            ViewManager.SwitchView(ViewIndex.EmptyView);
            var isSuccess = SingletonMono<AdsManager>.I.ShowVideo(OnRebornAdsFinish);
            if (!isSuccess)
            {
                var messageParams = new MessageDialogParams();
                messageParams.msg = "Ads not available! Please come back later!";
                DialogManager.Show(DialogIndex.MessageDialog, messageParams);
            }
        }
        else
        {
            var messageParams = new MessageDialogParams();
            messageParams.msg = "Ads not available! Please come back later!";
            DialogManager.Show(DialogIndex.MessageDialog, messageParams);
        }
    }

    void OnEnable()
    {
        SingletonMono<AdsManager>.I.RegisterAdsAvailableCallback(CheckWhileAvailabe);
    }

    void OnRebornAdsFinish(AdsVideoEndError status)
    {
        // Only a None status counts as watched; it credits the ad, advances daily mission 4 by one
        // and revives. Any other status ends the match through OnTournament.
        if (status == AdsVideoEndError.None)
        {
            GameDataManager.I.WatchAds("REBORN");
            SingletonMono<DataManager>.I.ViewRewaredAds();
            SingletonMono<DataManager>.I.UpdateDailyMission(4, 1);

            SingletonMono<InGameManager>.I.Reborn(0.2f);
        }
        else
        {
            OnTournament();
        }
    }

    /// <summary>
    /// Ignores its flag and queries AdsManager directly; a null material leaves the button's
    /// default look, otherwise the grayscale material is applied.
    /// </summary>
    private void CheckWhileAvailabe(bool e)
    {
        var isVideoAvableNow = SingletonMono<AdsManager>.I.IsVideoAvaiable();
        RebornAdsButton.GetComponent<Button>().image.material = isVideoAvableNow ? null : SingletonMono<GlobalGUI>.I.GrayscaleMaterial;
    }
}
