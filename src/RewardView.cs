/*
 * End-of-match result screen that computes a zeni payout, chooses which buttons to show, and turns
 * each button into a payout, a revive, a replay or a return to the menu. Setup fills reward and
 * bonus once from the game manager, and every claim path pays their sum, optionally doubled by a
 * rewarded video. Revives come from a rewarded video or from spending 5 diamonds, and are offered
 * only while the reborn counter is below the limit. The reborn button's grayscale look follows ad
 * availability through a callback registered in OnEnable and removed in OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardView : View
{
    public Text LBL_TITLE;
    public Text LBL_ZENIE;
    public Text LBL_DIAMOND;
    public Text LBL_REWARD;
    public Text LBL_BONUS;
    public GameObject BTN_CLAIM;
    public GameObject BTN_MAIN_MENU;
    public GameObject BTN_REBORN;
    public GameObject BTN_REBORN_DIAMOND;
    /// <summary>
    /// Zeni from the match and the extra bonus, set in Setup and added together by every payout
    /// path.
    /// </summary>
    private int reward;
    private int bonus;

    public override void Setup(ViewParams viewParams)
    {
        SingletonMono<InGameGUI>.I.HideAll();
        LBL_ZENIE.text = SingletonMono<DataManager>.I.zeni.ToString();
        LBL_DIAMOND.text = SingletonMono<DataManager>.I.diamond.ToString();
        if (SingletonMono<GameManager>.I.isWin)
        {
            // The counter runs 0 to 11 and the dialog opens at 0, 3, 6 and 9, so the rating prompt
            // appears at most four times; the counter is saved after each win until it reaches 12.
            if (SingletonMono<DataManager>.I.saveData.ratingCounter < 12)
            {
                if (SingletonMono<DataManager>.I.saveData.ratingCounter % 3 == 0)
                {
                    DialogManager.Show(DialogIndex.RatingDialog, null);
                }
                SingletonMono<DataManager>.I.saveData.ratingCounter++;
                SingletonMono<DataManager>.I.SaveGameData();
            }
            LBL_TITLE.text = "YOU WIN";
            // Win bonus is 5 only for a perfect win. With the gold buff both double: reward 40 and
            // bonus 5 become 80 and 10.
            bonus = ((!SingletonMono<GameManager>.I.isPrefectWin) ? 0 : 5);
            reward = SingletonMono<GameManager>.I.GetZenieReward();
            if (SingletonMono<DataManager>.I.saveData.buffgold)
            {
                bonus *= 2;
                reward *= 2;
            }
            LBL_REWARD.text = string.Format("x{0}", reward);
            LBL_BONUS.text = string.Format("x{0}", bonus);
            BTN_MAIN_MENU.SetActive(false);
            BTN_REBORN.SetActive(false);
            BTN_REBORN_DIAMOND.SetActive(false);
            BTN_CLAIM.SetActive(true);
        }
        else
        {
            // On a loss the bonus comes from the game manager's running total instead of the
            // perfect-win rule, and the same gold-buff doubling applies.
            bonus = SingletonMono<GameManager>.I.totalBonus;
            reward = SingletonMono<GameManager>.I.GetZenieReward();
            if (SingletonMono<DataManager>.I.saveData.buffgold)
            {
                bonus *= 2;
                reward *= 2;
            }
            // A survival run that earned zeni is treated as a claimable result; every other loss,
            // including survival with zero reward, shows defeat with no payout.
            if (SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL && reward != 0)
            {
                LBL_TITLE.text = "RESULT";
                LBL_REWARD.text = string.Format("x{0}", reward);
                LBL_BONUS.text = string.Format("x{0}", bonus);
                BTN_CLAIM.SetActive(true);
                BTN_MAIN_MENU.SetActive(false);
                BTN_REBORN.SetActive(false);
                BTN_REBORN_DIAMOND.SetActive(false);
            }
            else
            {
                LBL_TITLE.text = "DEFEAT";
                LBL_REWARD.text = "x0";
                LBL_BONUS.text = "x0";
                BTN_CLAIM.SetActive(false);
                BTN_MAIN_MENU.SetActive(true);
                // Both reborn buttons are toggled together and appear only while revives used stay
                // below the limit.
                if (SingletonMono<InGameManager>.I.RebornCounter < InGameManager.sMaxReborn)
                {
                    BTN_REBORN_DIAMOND.SetActive(true);
                    BTN_REBORN.SetActive(true);
                }
                else
                {
                    BTN_REBORN_DIAMOND.SetActive(false);
                    BTN_REBORN.SetActive(false);
                }
            }
        }
        // Daily mission progress is advanced once per result screen for story, versus and
        // survival; other modes add nothing.
        switch (SingletonMono<GameManager>.I.gameMode)
        {
            case GameMode.STORY:
                SingletonMono<DataManager>.I.UpdateDailyMission(2, 1);
                break;
            case GameMode.VERSUS:
                SingletonMono<DataManager>.I.UpdateDailyMission(1, 1);
                break;
            case GameMode.SURVIVAL:
                SingletonMono<DataManager>.I.UpdateDailyMission(3, 1);
                break;
        }
        // Applies the grayscale state right away; the argument is unused because the method
        // queries availability itself.
        UpdateRebornButton(false);
    }

    private void OnEnable()
    {
        SingletonMono<AdsManager>.I.RegisterAdsAvailableCallback(UpdateRebornButton);
    }

    private void UpdateRebornButton(bool available)
    {
        // The button's material alone changes to gray when no video is ready; the callback's flag
        // is ignored.
        bool videoAvailable = SingletonMono<AdsManager>.I.IsVideoAvaiable();
        BTN_REBORN.GetComponent<Button>().image.material = (videoAvailable ? null : SingletonMono<GlobalGUI>.I.GrayscaleMaterial);
    }

    private void WatchAdsForDoubleReward()
    {
        SingletonMono<AdsManager>.I.ShowVideo(OnDoubleRewardVideoEnd);
    }

    /// <summary>
    /// Back-button choice of the claim dialog: pays reward plus bonus once, then clears to the menu
    /// and changes scene.
    /// </summary>
    private void ClaimReward()
    {
        SingletonMono<DataManager>.I.AddZeni(reward + bonus);
        SingletonMono<GameManager>.I.ClearToMenu();
        SingletonMono<InGameManager>.I.ChangeScene();
    }

    public void OnReborn()
    {
        // A video revive needs fewer than 20 recorded rewarded views and a ready video. The view
        // switches to empty before ShowVideo, so if it returns false the message dialog opens over
        // the empty view.
        if (SingletonMono<DataManager>.I.saveData.rewardVideoView < 20 && SingletonMono<AdsManager>.I.IsVideoAvaiable())
        {
            ViewManager.SwitchView(ViewIndex.EmptyView);
            if (!SingletonMono<AdsManager>.I.ShowVideo(OnRebornVideoEnd))
            {
                MessageDialogParams messageDialogParams = new MessageDialogParams();
                messageDialogParams.msg = "Ads not available! Please come back later!";
                DialogManager.Show(DialogIndex.MessageDialog, messageDialogParams);
            }
        }
        else
        {
            MessageDialogParams messageDialogParams = new MessageDialogParams();
            messageDialogParams.msg = "Ads not available! Please come back later!";
            DialogManager.Show(DialogIndex.MessageDialog, messageDialogParams);
        }
    }

    private void OnRebornVideoEnd(AdsManager.AdsVideoEndError status)
    {
        // Only a completed video (None) records the view, advances daily mission 4 and revives;
        // any other result takes the main-menu path.
        if (status == AdsManager.AdsVideoEndError.None)
        {
            Singleton<GameDataManager>.I.WatchAds("REBORN");
            SingletonMono<DataManager>.I.ViewRewaredAds();
            SingletonMono<DataManager>.I.UpdateDailyMission(4, 1);
            SingletonMono<InGameManager>.I.Reborn(0.2f);
        }
        else
        {
            OnMainMenu();
        }
    }

    public void OnRebornDiamond()
    {
        // A diamond revive costs 5; the balance is checked before SpendDiamond and the revive
        // follows at once.
        if (SingletonMono<DataManager>.I.diamond < 5)
        {
            MessageDialogParams messageDialogParams = new MessageDialogParams();
            messageDialogParams.msg = "Don't have enought diamond!!";
            DialogManager.Show(DialogIndex.MessageDialog, messageDialogParams);
        }
        else
        {
            SingletonMono<DataManager>.I.SpendDiamond(5);
            ViewManager.SwitchView(ViewIndex.EmptyView);
            SingletonMono<InGameManager>.I.Reborn(0.5f);
        }
    }

    public void OnReplay()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        // Versus matches reset through their own method; other modes start a new match, then the
        // scene reloads.
        if (SingletonMono<GameManager>.I.gameMode == GameMode.VERSUS)
        {
            SingletonMono<GameManager>.I.ResetVernusMatch();
        }
        else
        {
            SingletonMono<GameManager>.I.ResetNewMatch();
        }
        SingletonMono<InGameManager>.I.ChangeScene();
    }

    public void OnMainMenu()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        SingletonMono<GameManager>.I.ClearToMenu();
        SingletonMono<InGameManager>.I.ChangeScene();
        // Here the interstitial plays only after a loss, since a win already shows one in
        // WalkedIn.
        if (!Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.removeads") && !SingletonMono<GameManager>.I.isWin)
        {
            SingletonMono<AdsManager>.I.ShowInterstitial();
        }
    }

    private void OnDisable()
    {
        SingletonMono<AdsManager>.I.UnRegisterAdsAvailableCallback(UpdateRebornButton);
    }

    private void OnDoubleRewardVideoEnd(AdsManager.AdsVideoEndError error)
    {
        // A non-None video result still pays at 1x: reward 80 and bonus 10 pay 90, or 180 after a
        // completed video.
        int multiplier = 1;
        if (error == AdsManager.AdsVideoEndError.None)
        {
            multiplier = 2;
            SingletonMono<DataManager>.I.ViewRewaredAds();
            Singleton<GameDataManager>.I.WatchAds("DOUBLE_REWARD_GAME");
        }
        SingletonMono<DataManager>.I.AddZeni((reward + bonus) * multiplier);
        SingletonMono<GameManager>.I.ClearToMenu();
        SingletonMono<InGameManager>.I.ChangeScene();
    }

    public void OnClaim()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        // Doubling is offered under the same view cap and availability check as the video revive;
        // otherwise the sum is paid straight away.
        if (SingletonMono<DataManager>.I.saveData.rewardVideoView < 20 && SingletonMono<AdsManager>.I.IsVideoAvaiable())
        {
            int total = reward + bonus;
            MessageWithOptionDialogParams messageWithOptionDialogParams = new MessageWithOptionDialogParams();
            messageWithOptionDialogParams.option = "Watch";
            messageWithOptionDialogParams.defaultOption = "Claim";
            messageWithOptionDialogParams.OnBackButton = ClaimReward;
            messageWithOptionDialogParams.OnOptionButton = WatchAdsForDoubleReward;
            messageWithOptionDialogParams.msg = string.Format("Watch ads to x2 your reward ({0}x2 Zeni)!!", total);
            DialogManager.Show(DialogIndex.MessageWithOptionDialog, messageWithOptionDialogParams);
        }
        else
        {
            SingletonMono<DataManager>.I.AddZeni(reward + bonus);
            SingletonMono<GameManager>.I.ClearToMenu();
            SingletonMono<InGameManager>.I.ChangeScene();
        }
    }

    public override void WalkedIn()
    {
        // A win shows its interstitial when this screen appears; a loss shows one on leaving
        // through OnMainMenu.
        if (!Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.removeads") && SingletonMono<GameManager>.I.isWin)
        {
            SingletonMono<AdsManager>.I.ShowInterstitial();
        }
        base.WalkedIn();
    }
}
