/*
 * Runs a lucky-spin wheel of eight slots that can be spun on a free timer, for zeni, for diamonds
 * or for a watched ad. OnEnable builds the static reward table and starts the cooldown display,
 * and Setup paints the slots from that table. Each spin entry point goes through Spin, whose tween
 * completion starts GetReward; GetReward may offer an ad to double the prize before
 * GetCasinoReward pays it out. _isSpinning is set when a spin starts and cleared only in
 * GetCasinoReward, so the entry points ignore presses in between.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class CasinoView : View {
    /// <summary>
    /// Setup indexes this by the integer value of CasinoRewardType, so its order must match that
    /// enum.
    /// </summary>
    public Sprite[] RewardImageSprites;

    public Text zenie;
    public Text diamond;

    public GameObject RotateObject;
    /// <summary>
    /// One entry per wheel slot, in the same order as CasinoRewards, since Setup indexes both
    /// arrays by slot.
    /// </summary>
    public Image[] RewardImages;
    public Text[] RewardTexts;
    public Button FreeButton;
    public Button BuyButton;
    public Button AdsButton;
    /// <summary>
    /// FreeText shows when the free spin is ready, and FreeCooldownText and ZeniText show together
    /// while the 900-second cooldown runs.
    /// </summary>
    public Text FreeText;
    public Text FreeCooldownText;
    public Text ZeniText;
    public Text BuyText;
    public Text AdsText;

    /// <summary>
    /// One wheel slot, whose chance is its weight out of CHANCE_TOTAL; a FIGHTER slot's amount is
    /// never used, because the prize fighter comes from character_unlock.
    /// </summary>
    private class RewardEntry {
        public CasinoRewardType type;
        public int amount;
        public int chance;
        public RewardEntry (CasinoRewardType _type, int _amount, int _chance) {
            this.type = _type;
            this.amount = _amount;
            this.chance = _chance;
        }
    }
    private const int BUY_DIAMOND = 10;
    /// <summary>
    /// Spin draws from 0 up to CHANCE_TOTAL minus one, so the slot chances must add up to exactly
    /// this for every draw to land on a slot.
    /// </summary>
    private const int CHANCE_TOTAL = 100000;
    /// <summary>
    /// The order sets priority, because BuildRewardTable stops at the first listed fighter that is
    /// found and still locked.
    /// </summary>
    private static string[] LuckyCasinoRewardPool = new string[] {"Ultra Instinct Goku", "Boss9", "FU"};
    /// <summary>
    /// This is static, so every instance shares it; it is rebuilt on each OnEnable and after a
    /// fighter is won.
    /// </summary>
    private static RewardEntry[] CasinoRewards = null;
    private bool _isSpinning = false;
    /// <summary>
    /// Index into ConfigDataManager.configFighter.records of the fighter prize, or -1 when the last
    /// slot holds diamonds instead.
    /// </summary>
    private int character_unlock = -1;

    /// <summary>
    /// Fills the eight wheel slots of 45 degrees; their chances add up to CHANCE_TOTAL. The last slot
    /// is the next fighter of LuckyCasinoRewardPool that is in the fighter table and still locked, or
    /// diamonds once none is left.
    /// </summary>
    private void BuildRewardTable () {
        character_unlock = -1;
        foreach (var name in LuckyCasinoRewardPool) {
            var index = ConfigDataManager.configFighter.records.FindIndex (x => x.name == name);
            if (index >= 0 && !SingletonMono<DataManager>.I.HasUnlockedCharacter (name)) {
                character_unlock = index;
                break;
            }
        }

        // The position in this array fixes the wheel layout, because Spin turns slot i to i times
        // 45 degrees.
        CasinoRewards = new RewardEntry[] {
            new RewardEntry (CasinoRewardType.ZENI, 10, 30000),
            new RewardEntry (CasinoRewardType.DIAMOND, 1, 18000),
            new RewardEntry (CasinoRewardType.ZENI, 20, 20000),
            new RewardEntry (CasinoRewardType.DIAMOND, 2, 10000),
            new RewardEntry (CasinoRewardType.ZENI, 50, 12000),
            new RewardEntry (CasinoRewardType.DIAMOND, 5, 4000),
            new RewardEntry (CasinoRewardType.ZENI, 150, 5000),
            character_unlock >= 0 ? new RewardEntry (CasinoRewardType.FIGHTER, 1, 1000) : new RewardEntry (CasinoRewardType.DIAMOND, 20, 1000)
        };
    }

    void OnEnable () {
        BuildRewardTable ();
        SingletonMono<AdsManager>.I.RegisterAdsAvailableCallback (OnAdsAvailable);

        // The free spin is ready once 900 seconds have passed since lastFreeCasino. While save
        // data is still null, the countdown coroutine runs instead and waits for it.
        if (SingletonMono<DataManager>.I.saveData != null && (DateTimeHelper.GetTimeNow () - SingletonMono<DataManager>.I.saveData.lastFreeCasino).TotalSeconds >= 15 * 60) {
            FreeText.gameObject.SetActive (true);
            FreeCooldownText.gameObject.SetActive (false);
            ZeniText.gameObject.SetActive (false);
        } else {
            StartCoroutine (nameof (CasinoCountdown));
        }

    }

    void OnDisable () {
        SingletonMono<AdsManager>.I.UnRegisterAdsAvailableCallback (OnAdsAvailable);
    }

    public override void Setup (ViewParams viewParams) {
        for (var i = 0; i < CasinoRewards.Length; i++) {
            if (CasinoRewards[i].type == CasinoRewardType.FIGHTER) {
                // The first pool fighter takes a fixed avatar name rather than its table image.
                if (ConfigDataManager.configFighter.records[character_unlock].name == LuckyCasinoRewardPool[0]) {
                    RewardImages[i].sprite = Resources.Load<Sprite> (string.Format ("UI/MenuAvatar/{0}", "SSj7"));
                } else {
                    RewardImages[i].sprite = Resources.Load<Sprite> (string.Format ("UI/MenuAvatar/{0}", ConfigDataManager.configFighter.records[character_unlock].image));
                }
                // Fighter portraits sit lower and larger than currency icons and show no amount
                // text.
                RewardImages[i].rectTransform.anchoredPosition = new Vector2 (0, -50);
                RewardImages[i].rectTransform.sizeDelta = new Vector2 (80, 80);
                RewardTexts[i].text = string.Empty;
            } else {
                RewardImages[i].sprite = RewardImageSprites[(int) CasinoRewards[i].type];
                RewardImages[i].rectTransform.anchoredPosition = new Vector2 (0, -40);
                RewardImages[i].rectTransform.sizeDelta = new Vector2 (60, 60);
                RewardTexts[i].text = CasinoRewards[i].amount.ToString ();
            }
            // Only diamond icons keep their aspect ratio.
            RewardImages[i].preserveAspect = (CasinoRewards[i].type == CasinoRewardType.DIAMOND);

        }
        this.BuyText.text = "x" + BUY_DIAMOND;
        UpdateView ();
    }

	/// <summary>
	/// Shows the cooldown widgets and refreshes the remaining time once a second, then switches
	/// back to the free widgets when the time runs out.
	/// </summary>
	private IEnumerator CasinoCountdown () {
        this.FreeText.gameObject.SetActive (false);
        this.FreeCooldownText.gameObject.SetActive (true);
        this.ZeniText.gameObject.SetActive (true);
        yield return new WaitUntil (() => SingletonMono<DataManager>.I.saveData != null);
        var total_seconds = 0.0;
        while (true) {
            // For a free spin taken 600 seconds ago this gives 300, shown as Free on 00:05:00.
            total_seconds = (15 * 60) - (DateTimeHelper.GetTimeNow () - SingletonMono<DataManager>.I.saveData.lastFreeCasino).TotalSeconds;
            this.FreeCooldownText.text = string.Format ("Free on {0}", GetStringTimeByCalculatingSecond ((int) total_seconds));
            yield return new WaitForSeconds (1f);
            // This tests the value shown before the one-second wait, so the free state appears one
            // tick after the time goes negative.
            if (total_seconds < 0) {
                yield return null;
                this.FreeText.gameObject.SetActive (true);
                this.FreeCooldownText.gameObject.SetActive (false);
                this.ZeniText.gameObject.SetActive (false);
                UpdateView ();
                yield break;
            }
        }
    }


    /// <summary>
    /// Splits whole seconds with division and remainder, so 3725 gives 01:02:05; hours are not
    /// wrapped, so the value can exceed 23.
    /// </summary>
    private string GetStringTimeByCalculatingSecond (int seconds_) {
        var seconds = seconds_ % 60;
        var minutes = seconds_ / 60 % 60;
        var hours = seconds_ / 3600;

        return string.Format ("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
    }

    public void FreeSpin () {
        if (_isSpinning) {
            return;
        }

        if (15 * 60 - (DateTimeHelper.GetTimeNow () - SingletonMono<DataManager>.I.saveData.lastFreeCasino).TotalSeconds <= 0) {
            _isSpinning = true;
            Spin (SpinType.FreeSpin);
            UpdateView ();
            // The timestamp is set before CasinoCountdown starts, so the countdown begins from a
            // full 15 minutes. A countdown still running from the last cooldown is stopped first,
            // or its last, negative value would show the free state over the new cooldown.
            SingletonMono<DataManager>.I.saveData.lastFreeCasino = DateTimeHelper.GetTimeNow ();
            StopCoroutine (nameof (CasinoCountdown));
            StartCoroutine (nameof (CasinoCountdown));
            SingletonMono<DataManager>.I.SaveGameData ();
        } else {
            // While the cooldown runs, the same button buys a spin for 30 zeni; with fewer than 30
            // zeni nothing happens and no message is shown.
            if (SingletonMono<DataManager>.I.zeni >= 30) {
                SingletonMono<DataManager>.I.SpendZeni (30);
                _isSpinning = true;
                Spin (SpinType.ZenniSpin);
                UpdateView ();
                SingletonMono<DataManager>.I.SaveGameData ();
            }
        }
    }

    public void BuySpin () {
        if (_isSpinning) {
            return;
        }

        // Diamonds are spent before Spin starts, so the shown balance drops at once.
        if (SingletonMono<DataManager>.I.diamond < BUY_DIAMOND) {
            DialogManager.Show (DialogIndex.MessageDialog, new MessageDialogParams {
                msg = "You don't have enough resources to spin!!"
            });
        } else {
            _isSpinning = true;
            SingletonMono<DataManager>.I.SpendDiamond (BUY_DIAMOND);
            Spin (SpinType.DiamondSpin);
            UpdateView ();
        }
    }

    public void AdsSpin () {
        if (_isSpinning) {
            return;
        }

        // The ad spin is refused when no video is ready or when rewardVideoView has reached 20.
        if (!SingletonMono<AdsManager>.I.IsVideoAvaiable () || SingletonMono<DataManager>.I.saveData.rewardVideoView >= 20) {
            DialogManager.Show (DialogIndex.MessageDialog, new MessageDialogParams {
                msg = "Ads not available! Please come back later!"
            });
            return;
        }

        DialogManager.Show (DialogIndex.MessageWithOptionDialog, new MessageWithOptionDialogParams {
            isWatchAds = true,
                option = "Watch",
                defaultOption = "Back",
                OnBackButton = delegate {},
                OnOptionButton = delegate {
                    // The flag is set when the player accepts, before the video plays, so every
                    // spin button stays blocked until GetCasinoReward clears it.
                    _isSpinning = true;
                    SingletonMono<AdsManager>.I.ShowVideo (AdsVideoEndCallback);
                },
                msg = "Watch ads video to spin casion for free!!",
        });
    }

    void OnAdsAvailable (bool status) {
        UpdateView ();
    }

    /// <summary>
    /// AdsManager calls this when the video ends; it records the view with both managers, then
    /// spins as a video spin.
    /// </summary>
    void AdsVideoEndCallback (AdsManager.AdsVideoEndError error) {
        Singleton<GameDataManager>.I.WatchAds ("CASINO");
        SingletonMono<DataManager>.I.ViewRewaredAds ();
        Spin (SpinType.VideoSpin);
        UpdateView ();
    }

    enum SpinType {
        FreeSpin,
        DiamondSpin,
        VideoSpin,
        ZenniSpin
    }

    /// <summary>
    /// Picks a slot by subtracting each chance from a random draw until the draw falls inside one.
    /// A draw of 55000 drops to 25000 after slot 0 and to 7000 after slot 1, then stops on slot 2,
    /// which pays 20 zeni. Because the chances sum to CHANCE_TOTAL, the loop always breaks.
    /// </summary>
    void Spin (SpinType _spintype) {
        var rewardIndex = 0;
        var drawNumber = UnityEngine.Random.Range (0, CHANCE_TOTAL);
        for (var i = 0; i < CasinoRewards.Length; i++) {
            rewardIndex = i;
            if (drawNumber < CasinoRewards[i].chance) {
                break;
            }
            drawNumber -= CasinoRewards[i].chance;
        }

        // The end angle is 45 times the slot index, plus a jitter of -10 to 9 degrees and 12 to 17
        // full turns, all negated. For slot 2 with jitter 3 and 12 turns this gives -(-90 + 3 +
        // 4320) = -4233.
        float initialZCasinoRot = -rewardIndex * 45f;
        float randomInRange = UnityEngine.Random.Range (-10, 10);

        int totalRotationCount = UnityEngine.Random.Range (12, 18);
        float endRotZCasino = -(initialZCasinoRot + randomInRange + 360f * totalRotationCount);

        var spinDuration = 5.5f;
        var rotation = RotateObject.transform.rotation;

        Ease[] Ease = {
            DG.Tweening.Ease.OutSine,
            DG.Tweening.Ease.OutQuad,
            DG.Tweening.Ease.OutCubic,
            DG.Tweening.Ease.OutQuart,
            DG.Tweening.Ease.OutQuint,
            DG.Tweening.Ease.OutExpo,
            DG.Tweening.Ease.OutCirc
        };

        // The reward is granted only after the tween completes, and the easing curve is picked at
        // random for each spin.
        DOTween.To (() => RotateObject.transform.rotation, x => RotateObject.transform.rotation = x, new Vector3 (rotation.x, rotation.y, endRotZCasino), spinDuration)
            .SetEase (Ease[UnityEngine.Random.Range (0, Ease.Length)])
            .OnComplete (() => {
                StartCoroutine (GetReward (CasinoRewards[rewardIndex].type, CasinoRewards[rewardIndex].amount));
            });

        // The daily mission is counted when the spin starts, before any reward is paid.
        SingletonMono<DataManager>.I.UpdateDailyMission (MissionType.SPIN_CASINO, 1);
    }

    /// <summary>
    /// Pays the prize and shows a message, then clears _isSpinning so that the buttons work again.
    /// </summary>
    public void GetCasinoReward (CasinoRewardType type, int amount) {

        string msg = "";
        switch (type) {
            case CasinoRewardType.ZENI:
                SingletonMono<DataManager>.I.AddZeni (amount);
                msg = string.Format ("Congratulations! You get {0} Zeni from Lucky Spin!!", amount);
                break;
            case CasinoRewardType.DIAMOND:
                SingletonMono<DataManager>.I.AddDiamond (amount);
                msg = string.Format ("Congratulations! You get {0} Diamond from Lucky Spin!!", amount);
                break;
            case CasinoRewardType.FIGHTER:
                // character_unlock is read here for the name and display name before it is reset
                // to -1 below.
                SingletonMono<DataManager>.I.UnlockNewCharacter (CurrencyType.ZENIE, 0, ConfigDataManager.configFighter.records[character_unlock].name);
                msg = string.Format ("Congratulations! You unlock {0}!!", ConfigDataManager.configFighter.records[character_unlock].display_name);
                character_unlock = -1;
				CasinoRewards = null;
                // Rebuilding moves the last slot on to the next locked pool fighter, or to 20
                // diamonds, and Setup(null) repaints the wheel to match.
                BuildRewardTable ();
                Setup (null);
                break;
        }

        DialogManager.Show (DialogIndex.MessageDialog, new MessageDialogParams {
            msg = msg
        });
        _isSpinning = false;
        UpdateView ();
    }

    /// <summary>
    /// Refreshes the balances and disables all three spin buttons while a spin is in progress.
    /// </summary>
    private void UpdateView () {
        zenie.text = SingletonMono<DataManager>.I.zeni.ToString ();
        diamond.text = SingletonMono<DataManager>.I.diamond.ToString ();
        BuyButton.interactable = !_isSpinning;
        AdsButton.interactable = !_isSpinning;
        FreeButton.interactable = !_isSpinning;
        // The grayscale material marks the ad button when no video is ready; it stays clickable,
        // and AdsSpin shows the refusal message.
        AdsButton.image.material = SingletonMono<AdsManager>.I.IsVideoAvaiable () ? null : SingletonMono<GlobalGUI>.I.GrayscaleMaterial;
    }

    /// <summary>
    /// Waits half a second after the wheel stops, then pays the prize. For currency prizes it first
    /// offers an ad to double the amount, while under 20 ad views and a video is ready; fighter
    /// prizes are paid directly.
    /// </summary>
    private IEnumerator GetReward (CasinoRewardType type, int amount) {
        yield return new WaitForSeconds (0.5f);
        if (type != CasinoRewardType.FIGHTER) {
            if (SingletonMono<DataManager>.I.saveData.rewardVideoView < 20 && SingletonMono<AdsManager>.I.IsVideoAvaiable ()) {
                DialogManager.Show (DialogIndex.MessageWithOptionDialog, new MessageWithOptionDialogParams {
                    isWatchAds = true,
                        option = "Watch",
                        defaultOption = "Claim",
                        OnBackButton = delegate {
                            GetCasinoReward (type, amount);
                        },
                        OnOptionButton = delegate {
                            SingletonMono<AdsManager>.I.ShowVideo ((error) => {
                                int multiplier = 1;
                                // The amount is doubled only when the video ended with no error,
                                // but the view is still counted either way.
                                if (error == AdsManager.AdsVideoEndError.None) {
                                    Singleton<GameDataManager>.I.WatchAds ("CASINO_REWARD");
                                    multiplier = 2;
                                }

                                SingletonMono<DataManager>.I.ViewRewaredAds ();
                                GetCasinoReward (type, amount * multiplier);
                            });
                        },
                        msg = string.Format ("Watch ads to x2 your reward ({0} {1})!!", amount * 2, type == CasinoRewardType.ZENI ? "Zeni" : "Diamond"),
                });
            } else {
                GetCasinoReward (type, amount);
            }
        } else {
            GetCasinoReward (type, amount);
        }

    }

    /// <summary>
    /// Shows the shop bar of the 2D interface before the base walk-in runs.
    /// </summary>
    public override bool PreWalkIn () {
        SingletonMono<UI2DManager>.I.ShowUI (UI2DManager.UI2D.SHOP);
        return base.PreWalkIn ();
    }

    /// <summary>
    /// Plays the arcade music and ends the loading screen once the view is shown.
    /// </summary>
    public override void WalkedIn () {
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.ARCADE);
        SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView ();
    }

    /// <summary>
    /// Stops the music when the view is left.
    /// </summary>
    public override void WalkedOut () {
        SingletonMono<AudioManager>.I.StopMusic ();
    }

    /// <summary>
    /// Plays the back sound, then returns to MenuView behind the loading screen.
    /// </summary>
    public void OnBack () {
        SingletonMono<AudioManager>.I.PlaySound (MenuSoundIndex.BACK);
        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView (delegate {
            ViewManager.BackEmptyWithView (ViewIndex.MenuView);
        });
    }
}
