/*
 * Builds the tournament bracket screen from TournamentManager's per-round fighter lists and offers
 * the next step to the player. PreWalkIn picks which reward banner to show, reads the lists for
 * rounds 0 to 4, fills each round's slots and marks fighters missing from the next round's list as
 * beaten. It then labels one shared button FIGHT, CLAIM REWARD or QUIT and binds a single click
 * handler that branches on the cached canFight and isPlayerAlive flags. Starting a fight, granting
 * the reward or surrendering all go through TournamentManager, and the exits load SelectModeView.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TournamentMainView : View
{
    /// <summary>
    /// Character id granted as the HELL champion prize; the same id is checked for unlock status
    /// both when the banner is chosen and when the reward is claimed.
    /// </summary>
    public static string sFighterRewardName = "Boss2";
    public TournamentFighterUI[] FightersRound0;
    public TournamentFighterUI[] FightersRound1;
    public TournamentFighterUI[] FightersRound2;
    public TournamentFighterUI[] FightersRound3;
    public TournamentFighterUI FighterFinal;
    public Button FightButton;
    public Button SurrenderButton;
    public GameObject FighterReward;
    public GameObject DiamondReward;
    public GameObject CoinReward;

    /// <summary>
    /// Fighter ids per round as returned by TournamentManager, cached in PreWalkIn; a null list
    /// means that round has no entrants yet.
    /// </summary>
    private List<string> fighterRound0;
    private List<string> fighterRound1;
    private List<string> fighterRound2;
    private List<string> fighterRound3;

    /// <summary>
    /// Set in PreWalkIn and read later by the FIGHT button handler, so the handler acts on the
    /// state seen when the view was entered.
    /// </summary>
    private bool canFight;
    private bool isPlayerAlive;

    public override void WalkedIn()
    {
        SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView();
    }
    public override bool PreWalkIn()
    {
        // process win flag
        if (!SingletonMono<DataManager>.I.IsUnlockCharacter(sFighterRewardName) && SingletonMono<GameManager>.I.gameDifficult == GameDifficult.HELL)
        {
            // The character prize replaces the currency banner only while it is still locked and
            // difficulty is HELL.
            FighterReward.SetActive(true);
            DiamondReward.SetActive(false);
            CoinReward.SetActive(false);
        }
        else
        {
            FighterReward.SetActive(false);
            // Exactly one currency banner is active: diamonds above NORMAL, coins at NORMAL or
            // below.
            DiamondReward.SetActive(SingletonMono<GameManager>.I.gameDifficult > GameDifficult.NORMAL);
            CoinReward.SetActive(SingletonMono<GameManager>.I.gameDifficult <= GameDifficult.NORMAL);
            var diamondRewardAmount = TournamentManager.I.GetDiamondReward(SingletonMono<GameManager>.I.gameDifficult);
            DiamondReward.GetComponent<Text>().text = string.Format("Champion Reward:     x{0}", diamondRewardAmount);
            // The coin banner shows the same GetDiamondReward amount, so whichever banner is
            // visible carries that figure.
            CoinReward.GetComponent<Text>().text = string.Format("Champion Reward:     x{0}", diamondRewardAmount);
        }

        // cached data
        isPlayerAlive = TournamentManager.I.IsPlayerAlive();
        fighterRound0 = TournamentManager.I.GetFighterListAtRound(0);
        fighterRound1 = TournamentManager.I.GetFighterListAtRound(1);
        fighterRound2 = TournamentManager.I.GetFighterListAtRound(2);
        fighterRound3 = TournamentManager.I.GetFighterListAtRound(3);
        var finalFighter = TournamentManager.I.GetFighterListAtRound(4);

        // set fighter
        for (int i = 0; i < FightersRound0.Length; i++)
        {
            FightersRound0[FightersRound0.Length - 1 - i].SetFighter(fighterRound0[i]);
            // A fighter is marked beaten only when the next round's list exists and lacks it;
            // while that round is null nobody is greyed out.
            if (fighterRound1 != null && !fighterRound1.Exists(x => x == fighterRound0[i]))
            {
                FightersRound0[FightersRound0.Length - 1 - i].SetLose();
            }
        }
        var round = TournamentManager.I.GetRound();
        for (int i = 0; i < FightersRound1.Length; i++)
        {
            // An unplayed round leaves its slots set to an empty string rather than skipping them,
            // which clears names left over from a previous visit.
            FightersRound1[FightersRound1.Length - 1 - i].SetFighter(fighterRound1 == null ? string.Empty : fighterRound1[i]);
            if (fighterRound1 != null && fighterRound2 != null && !fighterRound2.Exists(x => x == fighterRound1[i]))
            {
                FightersRound1[FightersRound1.Length - 1 - i].SetLose();
            }
        }

        for (int i = 0; i < FightersRound2.Length; i++)
        {
            FightersRound2[FightersRound2.Length - 1 - i].SetFighter(fighterRound2 == null ? string.Empty : fighterRound2[i]);
            if (fighterRound2 != null && fighterRound3 != null && !fighterRound3.Exists(x => x == fighterRound2[i]))
            {
                FightersRound2[FightersRound2.Length - 1 - i].SetLose();
            }
        }
        for (int i = 0; i < FightersRound3.Length; i++)
        {
            FightersRound3[FightersRound3.Length - 1 - i].SetFighter(fighterRound3 == null ? string.Empty : fighterRound3[i]);
            if (fighterRound3 != null && finalFighter != null && !finalFighter.Exists(x => x == fighterRound3[i]))
            {
                FightersRound3[FightersRound3.Length - 1 - i].SetLose();
            }
        }
        if (finalFighter == null)
        {
            // With no winner yet the final slot receives null instead of the empty string used for
            // the other rounds.
            FighterFinal.SetFighter(null);
        }
        else
        {
            FighterFinal.SetFighter(finalFighter[0]);
        }

        // Setup controll button
        canFight = isPlayerAlive && TournamentManager.I.GetRound() < 4;
        if (canFight)
        {
            FightButton.GetComponentInChildren<Text>().text = "FIGHT";
        }
        else
        {
            if (isPlayerAlive)
            {
                FightButton.GetComponentInChildren<Text>().text = "CLAIM REWARD";
            }
            else
            {
                FightButton.GetComponentInChildren<Text>().text = "QUIT";
            }
        }
        // Listeners are cleared before adding, so entering the view again does not stack handlers
        // on the button.
        FightButton.onClick.RemoveAllListeners();
        FightButton.onClick.AddListener(() =>
        {
            SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
            if (canFight)
            {
                // The player's fighter index is set on GameManager before OnPlay, and only then is
                // the new tournament game recorded.
                SingletonMono<GameManager>.I.player = TournamentManager.I.GetPlayerFighterIndex();
                SingletonMono<GameManager>.I.OnPlay();
                TournamentManager.I.PlayerStartNewGame();
            }
            else
            {
                if (isPlayerAlive)
                {
                    var dialogParam = new MessageDialogParams();
                    dialogParam.OnButtonOK += () =>
                    {
                        // The reward is granted before this OK handler runs. The claim is then
                        // recorded as a win at round 4, which marks the first clear so later
                        // clears pay the repeat reward, and Surrender ends the finished tournament
                        // and leaves for mode select.
                        TournamentManager.I.PlayerEndGame(true);
                        TournamentManager.I.Surrender();
                        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() => { ViewManager.BackEmptyWithView(ViewIndex.SelectModeView); });
                    };

                    // process win flag
                    if (!SingletonMono<DataManager>.I.IsUnlockCharacter(sFighterRewardName) && TournamentManager.I.CurrentDifficult == GameDifficult.HELL)
                    {
                        dialogParam.msg = "You have win Great Fighter SSJ4!!";
                        // Unlocks the prize character through the ADS currency path with a cost of
                        // 0, then saves so the unlock persists.
                        SingletonMono<DataManager>.I.UnlockNewCharacter(CurrencyType.ADS, 0, sFighterRewardName);
                        SingletonMono<DataManager>.I.SaveGameData();
                    }
                    else
                    {
                        if (TournamentManager.I.CurrentDifficult > GameDifficult.NORMAL)
                        {
                            dialogParam.msg = string.Format("You have win {0} Diamond!!", TournamentManager.I.GetDiamondReward(TournamentManager.I.CurrentDifficult));
                            SingletonMono<DataManager>.I.AddDiamond(TournamentManager.I.GetDiamondReward(TournamentManager.I.CurrentDifficult));
                            SingletonMono<DataManager>.I.SaveGameData();
                        }
                        else
                        {
                            dialogParam.msg = string.Format("You have win {0} Coin!!", TournamentManager.I.GetDiamondReward(TournamentManager.I.CurrentDifficult));
                            SingletonMono<DataManager>.I.AddZeni(TournamentManager.I.GetDiamondReward(TournamentManager.I.CurrentDifficult));
                            SingletonMono<DataManager>.I.SaveGameData();
                        }
                    }
                    DialogManager.Show(DialogIndex.MessageDialog, dialogParam);
                }
                else
                {
                    // An eliminated player surrenders right away with no dialog, then the load
                    // screen returns to SelectModeView.
                    TournamentManager.I.Surrender();
                    SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() => { ViewManager.BackEmptyWithView(ViewIndex.SelectModeView); });
                }
            }
        });

        // Setup surrender
        SurrenderButton.gameObject.SetActive(canFight);
        SurrenderButton.onClick.RemoveAllListeners();
        SurrenderButton.onClick.AddListener(() =>
        {
            SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
            SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() => { ViewManager.BackEmptyWithView(ViewIndex.SelectModeView); });
        });

        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);

        return base.PreWalkIn();
    }
}
