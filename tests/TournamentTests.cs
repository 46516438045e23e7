/*
 * Drives the tournament through the game's views and the TournamentManager singleton, checking the
 * 16-fighter bracket, round advancement, revives, surrender, rewards and resuming after Boot. Most
 * tests enter through OpenTournament, which walks from the menu to the bracket. Some tests skip
 * real fights by calling PlayerEndGame directly and then re-enter the bracket through surrender
 * and Go. The static accessors are expression-bodied, so each use looks up the singleton or scene
 * object again and stays valid after Boot or a view change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The tournament: joining, the bracket of 16, fights per round, revives, surrender, the prize and resuming after a restart.</summary>
public class TournamentTests : GameTest
{
    static TournamentManager TM => Singleton<TournamentManager>.I;
    static TournamentMainView Bracket => Assert.IsType<TournamentMainView>(Game.CurrentView());
    static PlayerControl P1 => Object.FindObjectOfType<PlayerControl>();
    static NpcControl P2 => Object.FindObjectOfType<NpcControl>();
    /// <summary>
    /// Fighter names that the last test expects to win any match against a non-excluded fighter,
    /// except the player's match.
    /// </summary>
    static readonly string[] Excluded = { "FU", "Boss2", "Boss4", "Boss8", "Boss9" };

    /// <summary>Mode select on TOURNAMENT at that difficulty, Go, and (with no tournament under way) the fighter choice.</summary>
    static void OpenTournament(GameDifficult difficult = GameDifficult.EASY)
    {
        // Starts from the menu only when not already on mode select, so this can be called again
        // after OnHome or surrender has returned there.
        if (!(Game.CurrentView() is SelectModeView)) Tap("MenuView", "OnStartGame");
        Tap("SelectModeView", "OnSelectMode", "4");
        while (((SelectModeView)Game.CurrentView()).LBL_DIFFICULT.text != "DIFFICULTY: " + difficult) Tap("SelectModeView", "OnDifficultChange");
        Tap("SelectModeView", "OnGo");
        // When a tournament is saved, the fighter choice is skipped and the saved bracket opens;
        // this is how the resume checks reach the same entrants.
        if (!TM.IsOnTournament()) Tap("ArcadeView", "OnFight");
        Assert.IsType<TournamentMainView>(Game.CurrentView());
    }

    /// <summary>
    /// Taps a scene object by name rather than calling a view method, then lets the game settle.
    /// </summary>
    static void TapButton(string name)
    {
        Game.Tap(name);
        Game.Settle();
    }

    static string[] Names(TournamentFighterUI[] slots) => slots.Select(s => s.LBL_NAME.text).ToArray();
    /// <summary>
    /// The tests treat an avatar drawn with the grayscale material as an eliminated fighter.
    /// </summary>
    static bool Grey(TournamentFighterUI slot) => slot.IMG_AVATAR.material == SingletonMono<GlobalGUI>.I.GrayscaleMaterial;
    static string Display(string name) => ConfigDataManager.configFighter.records.Find(r => r.name == name).display_name;

    [Fact]
    public void JoinWinARoundLeaveAndFindTheTournamentAgainAfterARestart()
    {
        Boot();
        OpenTournament();
        var entrants = Names(Bracket.FightersRound0);
        // Sixteen distinct entrants with the player in slot 0, while every round-1 slot still
        // shows the question sprite.
        Assert.Equal(16, entrants.Distinct().Count());
        Assert.Equal(Display(TM.GetPlayerFighterName()), entrants[0]);
        Assert.All(Bracket.FightersRound1, s => Assert.Same(SingletonMono<GlobalGUI>.I.QuestionSprite, s.IMG_AVATAR.sprite));
        Assert.Equal("FIGHT", Bracket.FightButton.GetComponentInChildren<UnityEngine.UI.Text>().text);

        TapButton("FightButton");
        FightEndTests.ToFight();
        Tap("InGameGUI", "OnPause");
        var pause = (PauseView)Game.CurrentView();
        Assert.True(pause.ExitText.text == "QUIT TOURNAMENT" && pause.HomeButton.gameObject.activeSelf);
        // Leaving a fight by Home does not advance the round, so reopening fights the same first
        // opponent in slot 1.
        Tap("PauseView", "OnHome");
        Assert.IsType<SelectModeView>(Game.CurrentView());
        Assert.Equal(0, TM.GetRound());
        OpenTournament();
        TapButton("FightButton");
        FightEndTests.ToFight();
        Assert.Equal(entrants[1], ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.npc].display_name);
        // The opponent's AI level must come from the EASY level list.
        Assert.Contains(SingletonMono<GameManager>.I.GetEnemyAILevel(), ConfigDataManager.configAI.GetAiLevel((int)GameDifficult.EASY).Select(r => r.id));
        FightEndTests.Ko(P2);
        FightEndTests.StepUntil(() => Game.CurrentView() is TournamentMainView);
        Assert.Equal(1, TM.GetRound());
        var round1 = Names(Bracket.FightersRound1);
        Assert.Equal(entrants[0], round1[0]);
        // Slots 2m and 2m+1 form match m; for example, match 3 pairs slots 6 and 7. The winner
        // must come from that pair, and exactly one of the two is greyed.
        for (int m = 0; m < 8; m++)
        {
            Assert.Contains(round1[m], new[] { entrants[2 * m], entrants[2 * m + 1] });
            Assert.NotEqual(Grey(Bracket.FightersRound0[2 * m]), Grey(Bracket.FightersRound0[2 * m + 1]));
        }

        // Surrender leaves the bracket but keeps the run. After the restart below, both rounds
        // reappear unchanged.
        TapButton("SurrenderButton");
        Assert.IsType<SelectModeView>(Game.CurrentView());
        Assert.True(TM.IsOnTournament());

        Boot();
        OpenTournament();
        Assert.Equal(entrants, Names(Bracket.FightersRound0));
        Assert.Equal(round1, Names(Bracket.FightersRound1));
    }

    [Fact]
    public void ALossIsRevivedOnceThenEndsTheRun()
    {
        Boot();
        OpenTournament();
        TapButton("FightButton");
        FightEndTests.ToFight();
        FightEndTests.Ko(P1);
        FightEndTests.StepUntil(() => Game.CurrentView() is TournamentRewardView);
        Game.Wait(1f);
        var result = (TournamentRewardView)Game.CurrentView();
        Assert.Equal(new[] { "YOU LOSE", "Tournament Round 1" }, new[] { result.TitleText.text, result.RoundText.text });
        Assert.True(result.RebornAdsButton.gameObject.activeSelf && result.RebornDiamondButton.gameObject.activeSelf);
        // A revive resumes the fight with the player at 240 HP and RebornCounter at 1.
        Game.Call("TournamentRewardView", "OnReborn");
        FightEndTests.StepUntil(() => SingletonMono<InGameManager>.I.RebornCounter == 1);
        Assert.Equal(240, P1.GetCurrentHp());
        FightEndTests.ToFight();

        // A second loss hides both revive buttons, so only one revive is offered.
        FightEndTests.Ko(P1);
        FightEndTests.StepUntil(() => Game.CurrentView() is TournamentRewardView);
        Game.Wait(1f);
        result = (TournamentRewardView)Game.CurrentView();
        Assert.False(result.RebornAdsButton.gameObject.activeSelf || result.RebornDiamondButton.gameObject.activeSelf);
        // A player loss plays out the bracket to round 4 with the player greyed and not the
        // finalist. The fight button turns into QUIT, surrender is hidden, and pressing QUIT ends
        // the tournament.
        TapButton("TournamentButton");
        Assert.Equal(4, TM.GetRound());
        Assert.False(TM.IsPlayerAlive());
        Assert.True(Grey(Bracket.FightersRound0[0]));
        Assert.NotEqual(Display(TM.GetPlayerFighterName()), Bracket.FighterFinal.LBL_NAME.text);
        Assert.Equal("QUIT", Bracket.FightButton.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.False(Bracket.SurrenderButton.gameObject.activeSelf);
        TapButton("FightButton");
        Assert.IsType<SelectModeView>(Game.CurrentView());
        Assert.False(TM.IsOnTournament());
    }

    [Fact]
    public void AReviveAdThatFailsToShowSendsTheLossToTheBracket()
    {
        Boot();
        OpenTournament();
        TapButton("FightButton");
        FightEndTests.ToFight();
        FightEndTests.Ko(P1);
        FightEndTests.StepUntil(() => Game.CurrentView() is TournamentRewardView);
        // The rewarded ad is set to fail, so the revive is dropped and the loss goes straight to
        // the bracket.
        IronSource.Agent.FailNextRewardedShow();
        Tap("TournamentRewardView", "OnReborn");
        Assert.IsType<TournamentMainView>(Game.CurrentView());
        Assert.False(TM.IsPlayerAlive());
        Assert.Equal("QUIT", Bracket.FightButton.GetComponentInChildren<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void ASecondChampionshipOnADifficultyPaysTheRepeatReward()
    {
        Boot();
        foreach (var won in new[] { "You have win 25 Coin!!", "You have win 5 Coin!!" })
        {
            OpenTournament();
            // Four wins, rounds 0 to 3, make the player champion without fighting. Surrender and
            // Go then reopen the bracket, where the fight button claims the reward.
            for (int round = 0; round < 4; round++) TM.PlayerEndGame(true);
            TapButton("SurrenderButton");
            Tap("SelectModeView", "OnGo");
            TapButton("FightButton");
            Assert.Equal(won, ((MessageDialog)Game.Dialogs().Single()).LBL_MESSAGE.text);
            Tap("MessageDialog", "OnOK");
        }
        // 25 coins for the first title plus 5 for the repeat gives 30.
        Assert.Equal(30, Data.zeni);
    }

    [Fact]
    public void TheChampionIsPaidCoinsOnEasyThePrizeFighterOnHellThenDiamonds()
    {
        Boot();
        foreach (var difficult in new[] { GameDifficult.EASY, GameDifficult.HELL, GameDifficult.HELL })
        {
            // Read before each run. EASY pays 25 coins, the first HELL title unlocks the prize
            // fighter, and the second HELL title pays diamonds.
            var prizeFirst = !Data.HasUnlockedCharacter(TournamentMainView.sFighterRewardName);
            OpenTournament(difficult);
            for (int round = 0; round < 4; round++) TM.PlayerEndGame(true);
            TapButton("SurrenderButton");
            Tap("SelectModeView", "OnGo");
            Assert.Equal(Display(TM.GetPlayerFighterName()), Bracket.FighterFinal.LBL_NAME.text);
            Assert.Equal("CLAIM REWARD", Bracket.FightButton.GetComponentInChildren<UnityEngine.UI.Text>().text);
            // Captured before claiming so the diamond case can compare against diamonds + reward.
            var (diamonds, reward) = (Data.diamond, TM.GetDiamondReward(difficult));
            TapButton("FightButton");
            var won = ((MessageDialog)Game.Dialogs().Single()).LBL_MESSAGE.text;
            Tap("MessageDialog", "OnOK");
            Assert.IsType<SelectModeView>(Game.CurrentView());
            Assert.False(TM.IsOnTournament());
            if (difficult == GameDifficult.EASY)
                Assert.Equal(("You have win 25 Coin!!", 25), (won, Data.zeni));
            else if (prizeFirst)
                Assert.Equal(("You have win Great Fighter SSJ4!!", true), (won, Data.HasUnlockedCharacter(TournamentMainView.sFighterRewardName)));
            else
                Assert.Equal(("You have win " + reward + " Diamond!!", diamonds + reward), (won, Data.diamond));
        }
    }

    [Fact]
    public void EachWinDecidesTheOtherMatchesAndALossFillsTheRestOfTheBracket()
    {
        Boot();
        // Sets the difficulty directly, bypassing the menus. Each lostAt from 0 to 4 starts a
        // fresh run with JoinTournament.
        SingletonMono<GameManager>.I.gameDifficult = GameDifficult.MEDIUM;
        var player = ConfigDataManager.configFighter.records[0].name;
        for (int lostAt = 0; lostAt <= 4; lostAt++)
        {
            TM.JoinTournament(player);
            var levels = new List<GameDifficult>();
            for (int round = 0; round < 4; round++)
            {
                // The AI level is recorded only for rounds the player wins. Expected MEDIUM,
                // MEDIUM, HARD, HARD, truncated to lostAt.
                if (round < lostAt) levels.Add(TM.GetAILevel());
                var before = TM.GetFighterListAtRound(round);
                // Rounds after the loss call nothing, yet each list still halves: the loss itself
                // resolves the rest of the bracket.
                if (round == lostAt) TM.PlayerEndGame(false);
                else if (round < lostAt) TM.PlayerEndGame(true);
                var after = TM.GetFighterListAtRound(round + 1);
                Assert.Equal(before.Count / 2, after.Count);
                for (int m = 0; m < after.Count; m++)
                {
                    Assert.Contains(after[m], new[] { before[2 * m], before[2 * m + 1] });
                    bool first = Excluded.Contains(before[2 * m]), second = Excluded.Contains(before[2 * m + 1]);
                    // The last match holds the player while they are still in, so it is left out
                    // of the excluded-fighter rule.
                    if (round < lostAt && m < after.Count - 1 && first != second)
                        Assert.True(Excluded.Contains(after[m]), "an excluded fighter always beats a regular one");
                }
                // The player sits last in the next round's list exactly when they won this round.
                Assert.Equal(round < lostAt, after.Last() == player);
            }
            // Every run ends at round 4, and the player is alive only after winning all four
            // rounds.
            Assert.Equal(4, TM.GetRound());
            Assert.Equal(lostAt == 4, TM.IsPlayerAlive());
            Assert.Equal(new[] { GameDifficult.MEDIUM, GameDifficult.MEDIUM, GameDifficult.HARD, GameDifficult.HARD }.Take(lostAt), levels);
        }
    }
}
