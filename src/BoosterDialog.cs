/*
 * Lets the player pick any of three boosters (power, HP, KI, at indexes 0, 1 and 2) before a
 * match. Setup clears the per-show selection in m_boosterUsed and redraws the labels. AdsBoost
 * selects a booster when its saved stock is above zero; otherwise it offers a rewarded video that
 * adds three to that stock. Starting the match turns each selection into a GameManager flag and
 * spends one from the saved stock, except in training mode. RefreshBoosterGUI must run after any
 * change to the selection or the stock so the labels and the grayscale state match.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterDialog : BaseDialog
{
    /// <summary>
    /// All three arrays are indexed by booster type. RefreshBoosterGUI loops over BoosterUseText's
    /// length and uses the same index into BoosterImage and m_boosterUsed, so BoosterImage needs at
    /// least as many entries and BoosterUseText no more than three.
    /// </summary>
    public Text[] BoosterRemainText;
    public Text[] BoosterUseText;
    public Image[] BoosterImage;
    /// <summary>
    /// True means the player chose that booster for the coming match. It is cleared in Setup, read
    /// when the match starts, and never written to save data.
    /// </summary>
    private bool[] m_boosterUsed = new bool[3] { false, false, false };

    //Calback
    public void OnBack()
    {
        // Closes the dialog without starting a match; any selection is dropped at the next Setup.
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        DialogManager.Hide();
    }

    public void OnCancelClicked()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        DialogManager.Hide();
    }

    /// <summary>
    /// Runs each time the dialog is shown, so a selection from an earlier showing never carries
    /// over, while the saved stock counts are kept.
    /// </summary>
    public override void Setup(DialogParams dialogParams)
    {
        m_boosterUsed[0] = false;
        m_boosterUsed[1] = false;
        m_boosterUsed[2] = false;

        RefreshBoosterGUI();
    }

    /// <summary>
    /// boostType must be 0, 1 or 2, because m_boosterUsed has three slots. Tapping a booster that
    /// is already selected does nothing. With stock, the tap only selects it; with no stock, it
    /// asks the player to watch a video. Example: boostKi is 0 and the video completes, so boostKi
    /// becomes 3 and the label reads USE, but the booster stays unselected until the next tap.
    /// </summary>
    public void AdsBoost(int boostType)
    {
        if (m_boosterUsed[boostType])
            return;

        // Selecting costs nothing here; the stock is only spent when the match starts.
        if ((boostType == 0 && SingletonMono<DataManager>.I.saveData.boostPower > 0) ||
            (boostType == 1 && SingletonMono<DataManager>.I.saveData.boostHp > 0) ||
            (boostType == 2 && SingletonMono<DataManager>.I.saveData.boostKi > 0))
        {
            m_boosterUsed[boostType] = true;
            RefreshBoosterGUI();
            return;
        }

        // The option handler and the video callback below read this copy to choose which stock to
        // raise.
        int cacheValue = boostType;

        MessageWithOptionDialogParams msgParams = new MessageWithOptionDialogParams();
        msgParams.option = "Watch";
        msgParams.defaultOption = "No";
        // Runs when the option button labelled Watch is used.
        msgParams.OnOptionButton = () =>
        {
            // Refuses once the saved rewardVideoView count has reached 20 or no video is ready,
            // before any video is requested.
            if (SingletonMono<DataManager>.I.saveData.rewardVideoView >= 20 || !SingletonMono<AdsManager>.I.IsVideoAvaiable())
            {
                MessageDialogParams p = new MessageDialogParams();
                p.msg = "Ads not available! Please come back later!";
                DialogManager.Show(DialogIndex.MessageDialog, p);

                return;
            }

            // The callback may run after this method has returned. Only an end result of None
            // grants the reward; any other result gives nothing.
            bool isShowAd = SingletonMono<AdsManager>.I.ShowVideo((AdsManager.AdsVideoEndError adsError) =>
            {
                if (adsError == AdsManager.AdsVideoEndError.None)
                {
                    Singleton<GameDataManager>.I.WatchAds("BOOSTER");

                    // Each completed video adds 3 to one stock, matching the 3 matches promised in
                    // the message. The tracking event is sent when the boosters are granted, not
                    // when they are spent.
                    if (cacheValue == 0)
                    {
                        SingletonMono<DataManager>.I.saveData.boostPower += 3;

                        Singleton<GameDataManager>.I.TrackingUseBooster("POWER", SingletonMono<GameManager>.I.gameMode.ToString());
                    }
                    else if (cacheValue == 1)
                    {
                        SingletonMono<DataManager>.I.saveData.boostHp += 3;

                        Singleton<GameDataManager>.I.TrackingUseBooster("HP", SingletonMono<GameManager>.I.gameMode.ToString());
                    }
                    else
                    {
                        SingletonMono<DataManager>.I.saveData.boostKi += 3;

                        Singleton<GameDataManager>.I.TrackingUseBooster("KI", SingletonMono<GameManager>.I.gameMode.ToString());
                    }

                    // The grant is saved here, but nothing marks the booster as selected, so the
                    // redraw shows USE rather than USED.
                    SingletonMono<DataManager>.I.ViewRewaredAds();
                    SingletonMono<DataManager>.I.SaveGameData();
                    RefreshBoosterGUI();
                }
            });

            // A false return means no video started, so the same notice as the cap check is shown.
            if (isShowAd == false)
            {
                MessageDialogParams p = new MessageDialogParams();
                p.msg = "Ads not available! Please come back later!";
                DialogManager.Show(DialogIndex.MessageDialog, p);
            }
        };

        // The count 3 in each message matches the stock added by one completed video.
        if (cacheValue == 0)
        {
            msgParams.msg = string.Format("Watch ads to boost 30% DMG for {0} matchs!!", 3);
        }
        else if (cacheValue == 1)
        {
            msgParams.msg = string.Format("Watch ads to boost 50% HP for {0} matchs!!", 3);
        }
        else
        {
            msgParams.msg = string.Format("Watch ads to have FULL KI for {0} matchs!!", 3);
        }

        DialogManager.Show(DialogIndex.MessageWithOptionDialog, msgParams);
    }


    /// <summary>
    /// Redraws everything from saveData and m_boosterUsed. A selected booster gets a null material,
    /// which restores the Image's default material, and reads USED. An unselected one is grayscale
    /// and reads USE when its stock is above zero, otherwise the watch-ads prompt. Example:
    /// boostPower is 2 and unselected, so the label shows Remain: 2, the image is gray and the
    /// button reads USE.
    /// </summary>
    void RefreshBoosterGUI()
    {
        BoosterRemainText[0].text = "Remain: " + SingletonMono<DataManager>.I.saveData.boostPower;
        BoosterRemainText[1].text = "Remain: " + SingletonMono<DataManager>.I.saveData.boostHp;
        BoosterRemainText[2].text = "Remain: " + SingletonMono<DataManager>.I.saveData.boostKi;


        for (int i = 0; i < BoosterUseText.Length; i++)
        {
            BoosterImage[i].material = m_boosterUsed[i] ? null : SingletonMono<GlobalGUI>.I.GrayscaleMaterial;

            if (m_boosterUsed[i] == true)
            {
                BoosterUseText[i].text = "USED";
            }
            else
            {
                // Each index reads its own stock field; an index past 2 keeps its old text.
                if (i == 0)
                {
                    BoosterUseText[i].text = SingletonMono<DataManager>.I.saveData.boostPower > 0 ? "USE" : "WATCH ADS\nFor Free Booster";
                }
                else if (i == 1)
                {
                    BoosterUseText[i].text = SingletonMono<DataManager>.I.saveData.boostHp > 0 ? "USE" : "WATCH ADS\nFor Free Booster";
                }
                else if (i == 2)
                {
                    BoosterUseText[i].text = SingletonMono<DataManager>.I.saveData.boostKi > 0 ? "USE" : "WATCH ADS\nFor Free Booster";
                }
            }
        }

    }

    /// <summary>
    /// All three flags are cleared first so a booster from an earlier match is not left on. In
    /// training mode no booster is applied and no stock is spent. Outside it, each selected booster
    /// with stock above zero costs one. Example: boostHp is 3 and selected, so it becomes 2 and
    /// BoostHp is set.
    /// </summary>
    public void StartMatchWithBoosters()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        SingletonMono<GameManager>.I.BoostPower = false;
        SingletonMono<GameManager>.I.BoostHp = false;
        SingletonMono<GameManager>.I.BoostKi = false;

        if (SingletonMono<GameManager>.I.gameMode != GameMode.TRANING)
        {
            // A booster that is selected but has zero stock leaves its flag false.
            if (m_boosterUsed[0] && SingletonMono<DataManager>.I.saveData.boostPower > 0)
            {
                SingletonMono<DataManager>.I.saveData.boostPower -= 1;
                SingletonMono<GameManager>.I.BoostPower = true;
            }

            if (m_boosterUsed[1] && SingletonMono<DataManager>.I.saveData.boostHp > 0)
            {
                SingletonMono<DataManager>.I.saveData.boostHp -= 1;
                SingletonMono<GameManager>.I.BoostHp = true;
            }

            if (m_boosterUsed[2] && SingletonMono<DataManager>.I.saveData.boostKi > 0)
            {
                SingletonMono<DataManager>.I.saveData.boostKi -= 1;
                SingletonMono<GameManager>.I.BoostKi = true;
            }
        }

        // OnPlay is called only after all three flags have their final values.
        SingletonMono<GameManager>.I.OnPlay();

        DialogManager.Hide();
    }

    /// <summary>
    /// Repeats the steps of StartMatchWithBoosters: clear the flags, spend one of each selected
    /// booster outside training mode, then play and hide.
    /// </summary>
    public void OnNext()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        SingletonMono<GameManager>.I.BoostPower = false;
        SingletonMono<GameManager>.I.BoostHp = false;
        SingletonMono<GameManager>.I.BoostKi = false;

        if (SingletonMono<GameManager>.I.gameMode != GameMode.TRANING)
        {
            if (m_boosterUsed[0] && SingletonMono<DataManager>.I.saveData.boostPower > 0)
            {
                SingletonMono<DataManager>.I.saveData.boostPower -= 1;
                SingletonMono<GameManager>.I.BoostPower = true;
            }

            if (m_boosterUsed[1] && SingletonMono<DataManager>.I.saveData.boostHp > 0)
            {
                SingletonMono<DataManager>.I.saveData.boostHp -= 1;
                SingletonMono<GameManager>.I.BoostHp = true;
            }

            if (m_boosterUsed[2] && SingletonMono<DataManager>.I.saveData.boostKi > 0)
            {
                SingletonMono<DataManager>.I.saveData.boostKi -= 1;
                SingletonMono<GameManager>.I.BoostKi = true;
            }
        }

        SingletonMono<GameManager>.I.OnPlay();

        DialogManager.Hide();
    }

    /// <summary>
    /// Starts a purchase of game pack 19 through ShopManager; the dialog stays open.
    /// </summary>
    public void OnBuyBoosterIAP()
    {
        SingletonMono<ShopManager>.I.BuyAGamePack(19);
    }

    /// <summary>
    /// Starts a purchase of game pack 57 through ShopManager; the dialog stays open.
    /// </summary>
    public void OnBuyLargeBoosterIAP()
    {
        SingletonMono<ShopManager>.I.BuyAGamePack(57);
    }

    /// <summary>
    /// Follows the same steps as AdsBoost and differs only in the label passed to WatchAds and in
    /// the message text.
    /// </summary>
    public void AdsBoostVariant(int boostType)
    {
        if (m_boosterUsed[boostType])
            return;

        if ((boostType == 0 && SingletonMono<DataManager>.I.saveData.boostPower > 0) ||
            (boostType == 1 && SingletonMono<DataManager>.I.saveData.boostHp > 0) ||
            (boostType == 2 && SingletonMono<DataManager>.I.saveData.boostKi > 0))
        {
            m_boosterUsed[boostType] = true;
            RefreshBoosterGUI();
            return;
        }

        int cacheValue = boostType;

        MessageWithOptionDialogParams msgParams = new MessageWithOptionDialogParams();
        msgParams.option = "Watch";
        msgParams.defaultOption = "No";
        msgParams.OnOptionButton = () =>
        {
            if (SingletonMono<DataManager>.I.saveData.rewardVideoView >= 20 || !SingletonMono<AdsManager>.I.IsVideoAvaiable())
            {
                MessageDialogParams p = new MessageDialogParams();
                p.msg = "Ads not available! Please come back later!";
                DialogManager.Show(DialogIndex.MessageDialog, p);

                return;
            }

            bool isShowAd = SingletonMono<AdsManager>.I.ShowVideo((AdsManager.AdsVideoEndError adsError) =>
            {
                if (adsError == AdsManager.AdsVideoEndError.None)
                {
                    Singleton<GameDataManager>.I.WatchAds("Booster");

                    if (cacheValue == 0)
                    {
                        SingletonMono<DataManager>.I.saveData.boostPower += 3;

                        Singleton<GameDataManager>.I.TrackingUseBooster("POWER", SingletonMono<GameManager>.I.gameMode.ToString());
                    }
                    else if (cacheValue == 1)
                    {
                        SingletonMono<DataManager>.I.saveData.boostHp += 3;

                        Singleton<GameDataManager>.I.TrackingUseBooster("HP", SingletonMono<GameManager>.I.gameMode.ToString());
                    }
                    else
                    {
                        SingletonMono<DataManager>.I.saveData.boostKi += 3;

                        Singleton<GameDataManager>.I.TrackingUseBooster("KI", SingletonMono<GameManager>.I.gameMode.ToString());
                    }

                    SingletonMono<DataManager>.I.ViewRewaredAds();
                    SingletonMono<DataManager>.I.SaveGameData();
                    RefreshBoosterGUI();
                }
            });

            if (isShowAd == false)
            {
                MessageDialogParams p = new MessageDialogParams();
                p.msg = "Ads not available! Please come back later!";
                DialogManager.Show(DialogIndex.MessageDialog, p);
            }
        };

        if (cacheValue == 0)
        {
            msgParams.msg = string.Format("Watch ads to boost 46% DMG for {0} matchs!!", 3);
        }
        else if (cacheValue == 1)
        {
            msgParams.msg = string.Format("Watch ads to boost 05% HP for {0} matchs!!", 3);
        }
        else
        {
            msgParams.msg = string.Format("Watch ads to have FULL KI for {0} matchs!!", 3);
        }

        DialogManager.Show(DialogIndex.MessageWithOptionDialog, msgParams);
    }
}
