/*
 * Drives the main menu screen. Setup runs the new-day reset first and then sets the free-spin and
 * daily-login badges. It hides an expired starter pack and, once the player has played, may open
 * the daily reward popup or a random purchase dialog for an unbought pack. Two countdown
 * coroutines, started by name, rewrite their labels once a second until the timer runs out, and
 * WalkedOut stops both by the same names. Most buttons either open a dialog or play a click and
 * switch views behind the shared loading transition, which WalkedIn ends when the menu appears.
 */
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MenuView : View
{
    public DailyTaskPanel OBJ_DAILY_TASK_PANEL;
    public GameObject OBJ_DAILY_TASK_NOTE;
    public Text LBL_DAILY_LOGIN_TIME;
    public GameObject OBJ_DAILY_LOGIN_NOTE;
    public Text LBL_CASINO_TIME;
    public GameObject OBJ_CASINO_NOTE;
    public Button BTN_STARTER_PACK;
    public Button BTN_PACK_1;
    public Button BTN_PACK_2;
    public Button BTN_PACK_3;
    public Button BTN_PACK_4;
    public Button BTN_PACK_50;
    public Button BTN_PACK_ALL;
    public Button NOEL_GIFT;
    /// <summary>
    /// Static, so it survives across MenuView instances; it is cleared at the end of every Setup
    /// call.
    /// </summary>
    private static bool isFirstShow = true;
    private bool isDailyTaskOpen = false;
    /// <summary>
    /// Counts Setup calls made after the player has played; it drives the daily-reward check and
    /// the every-other-show pack offer below.
    /// </summary>
    private int showCount = 0;
    /// <summary>
    /// Candidate product ids for the automatic purchase offer in Setup; ShowPackDialog maps each id
    /// to its dialog.
    /// </summary>
    private static string[] promoPacks = new string[]
    {
        "com.dragon.starterpack",
        "com.dragon.fighter_pack.1",
        "com.dragon.fighter_pack.2",
        "com.dragon.fighter_pack.3",
        "com.dragon.fighter_pack.5",
        "com.dragon.fighter_pack.50",
        "com.dragon.fighter_pack.all"
    };

    public override void Setup(ViewParams viewParams)
    {
        Singleton<DailyRewardManager>.I.Init();
        NOEL_GIFT.gameObject.SetActive(!Singleton<NoelGiftManager>.I.IsClaimedGift());

        #region OFFLINE TIME
        // Runs before the badge checks so they read the saved times and day after any new-day
        // reset.
        SingletonMono<DataManager>.I.CheckResetNewDay();

        CheckCasinoTime();

        CheckDailyLoginTime();

        CheckStarterPack();

        bool hasTaskReward = OBJ_DAILY_TASK_PANEL.CheckDailyTask();

        OBJ_DAILY_TASK_NOTE.SetActive(hasTaskReward);
        #endregion

        // The daily task panel is treated as closed on every setup, so the first OnDailyMission
        // call opens it.
        isDailyTaskOpen = false;

        if (SingletonMono<GameManager>.I.HavePlayGame)
        {
            // The daily reward popup can only replace the pack offer on the very first counted
            // show; later shows go to the alternating pack offer.
            if (showCount == 0 && Singleton<DailyRewardManager>.I.IsFirstTime())
            {
                Singleton<DailyRewardManager>.I.OpenDailyRewardPopup();
            }
            else
            {
                // Offers a pack on even counts only. If the daily popup took show 0, shows 1 and 3
                // offer nothing and shows 2 and 4 do.
                if (showCount % 2 == 0)
                {
                    List<string> cheapestPackNeedBuy = new List<string>();

                    for (int packIndex = 0; packIndex < promoPacks.Length; packIndex++)
                    {
                        // if Pack is not bought yet
                        if (!Singleton<GameDataManager>.I.IsBoughtIAPPack(promoPacks[packIndex]))
                        {
                            // if PackAll is not bought or the pack is the diamond pack
                            if (!Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.fighter_pack.all")
                                || promoPacks[packIndex] == "com.dragon.superbigdiamond")
                            {
                                // Collects every pack still eligible; if all are bought the list
                                // stays empty and no dialog is started.
                                cheapestPackNeedBuy.Add(promoPacks[packIndex]);
                            }
                        }
                    }

                    if (cheapestPackNeedBuy.Count > 0)
                    {
                        // Random.Range with int bounds excludes the upper bound, so any list index
                        // can be picked.
                        string packName = cheapestPackNeedBuy[UnityEngine.Random.Range(0, cheapestPackNeedBuy.Count)];

                        StartCoroutine(ShowPackDialog(packName));
                    }
                }
            }

            ++showCount;
        }

        isFirstShow = false;

        Refresh();
    }

    private void CheckStarterPack()
    {
        // Only hides the button, either when the pack is bought or when 24 hours (86400 seconds)
        // have passed since starterPackTime; otherwise its active state is left as it is.
        bool isBoughtStarterPack = Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.starterpack");

        if (isBoughtStarterPack)
        {
            BTN_STARTER_PACK.gameObject.SetActive(false);
            return;
        }

        double totalSeconds = (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds;
        if (totalSeconds >= 86400) //24 * 60 * 60
        {
            BTN_STARTER_PACK.gameObject.SetActive(false);
            return;
        }
    }
    /// <summary>
    /// Waits one second, then maps the product id to a case number and opens the matching purchase
    /// dialog. An id missing from the dictionary opens nothing.
    /// </summary>
    IEnumerator ShowPackDialog(string promoPack)
    {
        yield return new WaitForSeconds(1f);
        if (promoPack != null)
        {
            // The numbers are switch cases, not positions in promoPacks: fighter_pack.5 maps to 7
            // and opens BuyFighterPack5Dialog.
            Dictionary<string, int> dict = new Dictionary<string, int>()
            {
                {"com.dragon.starterpack", 0 },
                {"com.dragon.fighter_pack.1", 1 },
                {"com.dragon.fighter_pack.2", 2 },
                {"com.dragon.fighter_pack.3", 3 },
                {"com.dragon.fighter_pack.4", 4},
                {"com.dragon.fighter_pack.50", 5 },
                {"com.dragon.fighter_pack.all", 6 },
                {"com.dragon.fighter_pack.5", 7 },
            };

            int index = -1;
            if (dict.TryGetValue(promoPack, out index))
            {
                switch (index)
                {
                    case 0:
                        {
                            BuyStarterPackDialogParams buyparam = new BuyStarterPackDialogParams();
                            DialogManager.Show(DialogIndex.BuyStarterPackDialog, buyparam);
                        }
                        break;
                    case 1:
                        {
                            DialogParams param = new DialogParams();
                            DialogManager.Show(DialogIndex.BuyFighterPack1Dialog, param);
                        }
                        break;
                    case 2:
                        {
                            DialogParams param = new DialogParams();
                            DialogManager.Show(DialogIndex.BuyFighterPack2Dialog, param);
                        }
                        break;
                    case 3:
                        {
                            DialogParams param = new DialogParams();
                            DialogManager.Show(DialogIndex.BuyFighterPack3Dialog, param);
                        }
                        break;
                    case 4:
                        {
                            DialogParams param = new DialogParams();
                            DialogManager.Show(DialogIndex.BuyFighterPack4Dialog, param);
                        }
                        break;
                    case 5:
                        {
                            DialogParams param = new DialogParams();
                            DialogManager.Show(DialogIndex.BuyFighterPack50Dialog, param);
                        }
                        break;
                    case 6:
                        {
                            DialogParams param = new DialogParams();
                            DialogManager.Show(DialogIndex.BuyFighterPackAllDialog, param);
                        }
                        break;
                    case 7:
                        {
                            DialogParams param = new DialogParams();
                            DialogManager.Show(DialogIndex.BuyFighterPack5Dialog, param);
                        }
                        break;
                }
            }
        }
    }

    public void OnStarterPack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        BuyStarterPackDialogParams buyparam = new BuyStarterPackDialogParams();
        DialogManager.Show(DialogIndex.BuyStarterPackDialog, buyparam);
    }

    public void OnAdsAchievement()
    {
        DialogManager.Show(DialogIndex.AchievementDialog);
    }

    /// <summary>
    /// Relies on the combo pack dialog ids following BuyComboPack1Dialog in order, so index 0 opens
    /// that dialog and index n the nth one after it.
    /// </summary>
    public void OnNewFighterPack(int index)
    {
        DialogManager.Show(DialogIndex.BuyComboPack1Dialog + index);
    }

    public void OnDailyMission()
    {
        // Each call flips the panel between open and closed, with a click sound on open and a back
        // sound on close.
        isDailyTaskOpen = !isDailyTaskOpen;

        if (isDailyTaskOpen)
        {
            SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
            OBJ_DAILY_TASK_PANEL.Open();
        }
        else
        {
            SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
            OBJ_DAILY_TASK_PANEL.Close();
        }

        // The reward badge is hidden on either toggle and is only set again by the next Setup.
        OBJ_DAILY_TASK_NOTE.SetActive(false);
    }

    public void OnDailyLoginReward()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        int dayLogin = DateTimeHelper.GetTimeNow().Day;
        // Compares only the day of the month with the stored login day; a claim stores today's
        // day, so a second tap the same day opens nothing.
        if (dayLogin != SingletonMono<DataManager>.I.saveData.dayLogin)
        {
            SingletonMono<DataManager>.I.UpdateLoginReward(dayLogin);
            DialogManager.Show(DialogIndex.DailyLoginDialog);
        }

        // Claiming makes the days equal, so this call starts the countdown to midnight instead of
        // showing "CAN CLAIM".
        CheckDailyLoginTime();
    }

    private void CheckDailyLoginTime()
    {
        int currentDay = DateTimeHelper.GetTimeNow().Day;
        if (currentDay != SingletonMono<DataManager>.I.saveData.dayLogin)
        {
            OBJ_DAILY_LOGIN_NOTE.SetActive(true);
            LBL_DAILY_LOGIN_TIME.text = "CAN CLAIM";
            return;
        }
        else
        {
            StartCoroutine(nameof(DailyLoginCountdown));
        }
    }

    public void ShowOfferWall()
    {
        if (SingletonMono<AdsManager>.I.IsOfferWallAvaiable())
        {
            // The callback gets the diamond amount, shows it in a message, adds it to the balance
            // and saves the game data.
            if (AdsManager.I.ShowOfferWall((int diamond) =>
            {
                // Display message diamond
                MessageDialogParams param = new MessageDialogParams();
                param.msg = $"You get {diamond} diamond from free diamond!!";
                DialogManager.Show(DialogIndex.MessageDialog, param);

                // Add diamond
                SingletonMono<DataManager>.I.AddDiamond(diamond);

                // Save data new
                SingletonMono<DataManager>.I.SaveGameData();
            }))
            {
            }
            else
                return;
        }
        else
        {
            MessageDialogParams param = new MessageDialogParams();
            param.msg = $"Ads not available! Please come back later!";
            DialogManager.Show(DialogIndex.MessageDialog, param);
        }
    }

    private void CheckCasinoTime()
    {
        // Check time player get free spin 
        TimeSpan timeSpan = DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.lastFreeCasino;
        // The free spin unlocks 900 seconds (15 minutes) after lastFreeCasino.
        if (timeSpan.TotalSeconds >= 900)
        {
            OBJ_CASINO_NOTE.SetActive(true);
            LBL_CASINO_TIME.text = "FREE SPIN";
            return;
        }
        else
        {
            // Started by name like the daily login countdown, so WalkedOut can stop it.
            StartCoroutine(nameof(CasinoCountdown));
        }
    }

    IEnumerator CasinoCountdown()
    {
        OBJ_CASINO_NOTE.SetActive(false);
        double totalSeconds = 0;
        do
        {
            // Remaining seconds can go negative. For example, 300 seconds after the last spin it
            // is 600, shown as "00:10:00"; the loop exits once the value drops below zero.
            totalSeconds = 900 - (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.lastFreeCasino).TotalSeconds;

            LBL_CASINO_TIME.text = GetTimeText((int)totalSeconds);

            yield return new WaitForSeconds(1.0f);
        }
        while (totalSeconds >= 0);

        yield return null;
        // Reached only when the countdown runs out while the menu is shown; WalkedOut stops the
        // coroutine before this point otherwise.
        OBJ_CASINO_NOTE.SetActive(true);
        LBL_CASINO_TIME.text = "FREE SPIN";
    }

    public void OnCasino()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        // Each navigation button starts the loading transition and switches views in its callback;
        // the menu's WalkedIn later ends the transition.
        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() =>
        {
            ViewManager.SwitchView(ViewIndex.CasinoView);
        });
    }

    IEnumerator DailyLoginCountdown()
    {
        OBJ_DAILY_LOGIN_NOTE.SetActive(false);

        // Loops until the current day of the month differs from the saved login day, which
        // normally happens at midnight.
        do
        {
            LBL_DAILY_LOGIN_TIME.text = GetTimeText(GetTimeRemainToday());
            yield return new WaitForSeconds(1.0f);
        }
        while (DateTimeHelper.GetTimeNow().Day == SingletonMono<DataManager>.I.saveData.dayLogin);

        yield return null;
        OBJ_DAILY_LOGIN_NOTE.SetActive(true);
        LBL_DAILY_LOGIN_TIME.text = "CAN CLAIM";
    }

    /// <summary>
    /// Splits a second count into hours, minutes and seconds. For example, 3725 gives 1 hour, 2
    /// minutes and 5 seconds, formatted "01:02:05". Hours are not wrapped at 24.
    /// </summary>
    private string GetTimeText(int totalSeconds)
    {
        int seconds = totalSeconds % 60;
        int minutes = (totalSeconds / 60) % 60;
        int hour = totalSeconds / 3600;
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minutes, seconds);
    }

    //Totalseconds remain from now to next Day.
    private int GetTimeRemainToday()
    {
        DateTime currentTime = DateTimeHelper.GetTimeNow();
        // Ends the day at 23:59:59.999 on the current date. At 23:00:00 the difference is 3599.999
        // seconds, which the int cast truncates to 3599.
        DateTime timeEndDay = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 23, 59, 59, 999, DateTimeKind.Local);
        return (int)(timeEndDay - currentTime).TotalSeconds;
    }

    public void OnShop()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() =>
        {
            ViewManager.SwitchView(ViewIndex.ShopView);
        });
    }

    public void OnSetting()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() =>
        {
            ViewManager.SwitchView(ViewIndex.SettingView);
        });
    }

    public void OnStartGame()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() =>
        {
            ViewManager.SwitchView(ViewIndex.SelectModeView);
        });
    }

    public void OnHowToPlay()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() =>
        {
            ViewManager.SwitchView(ViewIndex.TutorialView);
        });
    }

    public void OnFighterPack(int index)
    {
        // Index 6 opens the Noel pack dialog; any other index is added as an offset to
        // BuyFighterPack1Dialog, so those dialog ids are expected to follow it in order.
        if (index == 6)
        {
            DialogManager.Show(DialogIndex.NoelPackDialog);
        }
        else
        {
            DialogManager.Show(DialogIndex.BuyFighterPack1Dialog + index);
        }
    }

    public void OnNoelGift()
    {
        DialogManager.Show(DialogIndex.NoelGiftDialog);
    }

    public void ShowBoosterDialogAfterIap()
    {
        DialogManager.Show(DialogIndex.BoosterDialogAfterBuyIAP);
    }

    public override void WalkedOut()
    {
        SingletonMono<AudioManager>.I.StopMusic();

        // Stopping by name only affects coroutines that were started by name, which is how both
        // countdowns are started.
        StopCoroutine(nameof(DailyLoginCountdown));
        StopCoroutine(nameof(CasinoCountdown));
    }

    private void Update()
    {
        // Back/Escape closes the top dialog if one is open, and otherwise asks to exit the game.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (DialogManager.CurrentDialog() != null)
            {
                DialogManager.Hide();
            }
            else
            {
                DialogManager.Show(DialogIndex.ExitGameDialog);
            }
        }
    }

    public override bool PreWalkIn()
    {
        // The menu's 2D UI is shown before the base walk-in runs.
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.MENU);

        return base.PreWalkIn();
    }

    public override void WalkedIn()
    {
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.MAIN);

        // Finishes the loading transition started by the view switch that led here, with an empty
        // completion callback.
        SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(() => { });
    }

    public override void Refresh()
    {
        base.Refresh();

        // Repeats the starter-pack hide rule from CheckStarterPack, bought or more than 86400
        // seconds old, so a purchase made while on the menu hides the button.
        if (Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.starterpack")
            || (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds >= 86400)
        {
            BTN_STARTER_PACK.gameObject.SetActive(false);
        }

        // Passing true also finds CheckIAP components on inactive children, and enabling them lets
        // each one run again.
        CheckIAP[] checkIAPs = GetComponentsInChildren<CheckIAP>(true);
        for (int i = 0; i < checkIAPs.Length; i++)
        {
            checkIAPs[i].enabled = true;
        }

        NOEL_GIFT.gameObject.SetActive(!Singleton<NoelGiftManager>.I.IsClaimedGift());
    }

    public void OnRemoveAds()
    {
        // Passes the fixed pack number 20 to the shop manager.
        SingletonMono<ShopManager>.I.BuyAGamePack(20);
    }
}
