/*
 * Plays fights to their end in each mode and checks the KO sequence, the result screen, rewards
 * paid, revives, pause, the survival handover, training and versus. StartFight walks from the menu
 * through mode select, fighter choice and the booster dialog into battle, and ToFight waits
 * through loading and the intro; FightControlTests reuses both, along with Hit. Ko and Hit go
 * through the fighter's own OnGetHit, so the game's damage path runs rather than HP being set.
 * StepUntil bounds each wait at 300 engine steps and fails the test when the condition never
 * holds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The end of a fight in every mode: KO, results and rewards, revives, pause, survival, training and versus.</summary>
public class FightEndTests : GameTest
{
    static PlayerControl P1 => Object.FindObjectOfType<PlayerControl>();
    /// <summary>The opponent; in survival the one still standing while a beaten one lies on the map.</summary>
    static NpcControl P2 => Object.FindObjectsOfType<NpcControl>().OrderBy(n => n.isDead).First();
    static GameManager GM => SingletonMono<GameManager>.I;
    static InGameGUI Gui => SingletonMono<InGameGUI>.I;
    static RewardView Result => Assert.IsType<RewardView>(Game.CurrentView());

    /// <summary>From the mode select (the menu when it is not on screen) into a fight of that mode and difficulty.</summary>
    internal static void StartFight(GameMode mode, GameDifficult difficult = GameDifficult.EASY, int opponent = -1)
    {
        // Starts from the mode select when it is on screen, otherwise from the main menu.
        if (!(Game.CurrentView() is SelectModeView)) Tap("MenuView", "OnStartGame");
        // The mode is passed to the handler as its enum number in string form.
        Tap("SelectModeView", "OnSelectMode", ((int)mode).ToString());
        while (((SelectModeView)Game.CurrentView()).LBL_DIFFICULT.text != "DIFFICULTY: " + difficult) Tap("SelectModeView", "OnDifficultChange");
        // Each difficulty tap above moves the label on until it names the wanted difficulty.
        Tap("SelectModeView", "OnGo");
        // Versus and training go through both fighters' choice screens; any other mode uses the
        // arcade fight button.
        if (mode == GameMode.VERSUS || mode == GameMode.TRANING)
        {
            Tap("VersusView", "OnP1ChooseDone");
            // The opponent index counts CharacterItems among all children, inactive ones included.
            if (opponent >= 0) ((VersusView)Game.CurrentView()).fighterListContent.GetComponentsInChildren<CharacterItem>(true)[opponent].BTN_CHOOSE.onClick.Invoke();
            Tap("VersusView", "OnP2ChooseDone");
        }
        else Tap("ArcadeView", "OnFight");
        // Training skips the booster dialog.
        if (mode != GameMode.TRANING) Tap("BoosterDialog", "OnNext");
        ToFight();
    }

    /// <summary>The load, the help on a first battle, then the intro until the fight starts (the pause button shows).</summary>
    internal static void ToFight()
    {
        // The 5-second wait for loading happens only when the battle scene is not yet active.
        if (SceneManager.GetActiveScene().buildIndex != SceneIndex.Battle) Game.Wait(5f);
        // The help screen shown on a first battle is closed first.
        if (Game.CurrentView() is HelpView) Game.Call("HelpView", "OnClose");
        StepUntil(() => SingletonMono<InGameGUI>.I.menuBtn.activeSelf);
        Assert.False(P1.isDead);
    }

    /// <summary>The KO and the two camera turns, up to the result screen.</summary>
    static void ToResult() => StepUntil(() => Game.CurrentView() is RewardView);

    internal static void StepUntil(System.Func<bool> done)
    {
        // At most 300 steps; the assert makes a timeout fail the test.
        for (int i = 0; i < 300 && !done(); i++) EngineLoop.Step();
        Assert.True(done());
    }

    /// <summary>A block-breaking hit through the fighter's own damage path.</summary>
    internal static void Hit(BaseCharacter f, int damage) =>
        f.OnGetHit(new HitData { hitType = HitType.Broken, dame = damage }, f.transform.position);

    /// <summary>
    /// 100000 damage is far above any HP these tests see (1440 at most), so the fighter goes down.
    /// </summary>
    internal static void Ko(BaseCharacter f) => Hit(f, 100000);

    /// <summary>
    /// 0 when the mission has no entry yet.
    /// </summary>
    static int Mission(int id) => Data.saveData.dailyTask.TryGetValue(id, out var t) ? t.number : 0;

    [Fact]
    public void QuickWinShowsKoAndWinThenPaysTheRewardTheModeSelectShowed()
    {
        Boot();
        Tap("MenuView", "OnStartGame");
        Tap("SelectModeView", "OnSelectMode", "0");
        Tap("SelectModeView", "OnDifficultChange");
        // One difficulty change from EASY gives MEDIUM, which the mode select shows as x 200; the
        // win below pays the same 200.
        Assert.Equal("x 200", ((SelectModeView)Game.CurrentView()).LBL_REWARD.text);
        StartFight(GameMode.QUICK, GameDifficult.MEDIUM);

        Ko(P2);
        Assert.IsType<NPCDeadState>(P2.currentState);
        Assert.IsType<PlayerWinState>(P1.currentState);
        Assert.True(Gui.koImg.gameObject.activeSelf);
        Assert.False(Gui.menuBtn.activeSelf);
        // After 3.5 seconds the KO image gives way to the win image, and 3 seconds more reach the
        // result screen.
        Game.Wait(3.5f);
        Assert.True(Gui.winImg.gameObject.activeSelf && !Gui.koImg.gameObject.activeSelf);
        Assert.IsType<EmptyView>(Game.CurrentView());
        Game.Wait(3f);
        Assert.Equal(new[] { "YOU WIN", "x200" }, new[] { Result.LBL_TITLE.text, Result.LBL_REWARD.text });
        Assert.False(Gui.winImg.gameObject.activeSelf);
        Assert.False(Result.BTN_REBORN.activeSelf);
        Assert.IsType<RatingDialog>(Game.Dialogs().Single());
        // The win opens the rating dialog, raises its counter and records daily mission 2.
        Assert.Equal(1, Data.saveData.ratingCounter);
        Assert.Equal(1, Mission(2));

        Tap("RatingDialog", "CloseDialogClicked");
        Tap("RewardView", "OnClaim");
        // Declining the double offer claims the plain 200.
        Tap("MessageWithOptionDialog", "OnBack");
        Assert.Equal(200, Data.zeni);
        Assert.Equal(SceneIndex.MainScene, SceneManager.GetActiveScene().buildIndex);
        Assert.IsType<SelectModeView>(Game.CurrentView());
    }

    [Fact]
    public void TheRewardShownIsTheRewardPaidForEveryDifficulty()
    {
        Boot();
        Tap("MenuView", "OnStartGame");
        foreach (var mode in new[] { GameMode.QUICK, GameMode.VERSUS })
            for (var d = GameDifficult.EASY; d <= GameDifficult.HELL; d++)
            {
                Tap("SelectModeView", "OnSelectMode", ((int)mode).ToString());
                var view = (SelectModeView)Game.CurrentView();
                while (view.LBL_DIFFICULT.text != "DIFFICULTY: " + d) Tap("SelectModeView", "OnDifficultChange");
                var shown = view.LBL_REWARD.text;
                Tap("SelectModeView", "OnGo");
                Assert.Equal(d, GM.gameDifficult);
                // The label shows "x " followed by the reward the game manager will pay for that
                // mode and difficulty.
                Assert.Equal(shown, "x " + GM.GetZenieReward());
                // Backing out returns to the mode select for the next pair.
                Tap(mode == GameMode.QUICK ? "ArcadeView" : "VersusView", "OnBack");
            }
    }

    [Fact]
    public void ALossRevivesByAdThenByDiamondsUntilTheLimit()
    {
        Boot();
        StartFight(GameMode.QUICK);
        Ko(P1);
        Assert.IsType<NPCWinState>(P2.currentState);
        Assert.True(Gui.koImg.gameObject.activeSelf);
        Game.Wait(3.5f);
        Assert.True(Gui.loseImg.gameObject.activeSelf);
        // A later hit on the fallen player (a beam's next hit) does not play the end again.
        Hit(P1, 10);
        // The extra hit leaves the KO image off.
        Assert.False(Gui.koImg.gameObject.activeSelf);
        ToResult();
        Assert.Equal(new[] { "DEFEAT", "x0" }, new[] { Result.LBL_TITLE.text, Result.LBL_REWARD.text });
        Assert.True(Result.BTN_REBORN.activeSelf && Result.BTN_REBORN_DIAMOND.activeSelf && Result.BTN_MAIN_MENU.activeSelf);

        Game.Call("RewardView", "OnReborn");
        // The first revive plays the ad: HP returns at 240, a fifth of 1200, and daily mission 4
        // counts it.
        StepUntil(() => SingletonMono<InGameManager>.I.RebornCounter == 1);
        Assert.Equal(240, P1.GetCurrentHp());
        Assert.Equal(1, Mission(4));
        ToFight();
        Assert.IsType<EmptyView>(Game.CurrentView());
        Assert.Same(P1.idleState, P1.currentState);

        // The 10 diamonds cover the diamond revives from the second up to sMaxReborn, and the
        // balance ends at exactly 0.
        Data.AddDiamond(10);
        for (int revive = 2; revive <= InGameManager.sMaxReborn; revive++)
        {
            Ko(P1);
            ToResult();
            Game.Call("RewardView", "OnRebornDiamond");
            // Each diamond revive returns half of 1200 HP.
            Assert.Equal(600, P1.GetCurrentHp());
            Assert.Equal(revive, SingletonMono<InGameManager>.I.RebornCounter);
            ToFight();
        }
        Assert.Equal(0, Data.diamond);
        Ko(P1);
        ToResult();
        // Once the limit is reached, neither revive button is shown.
        Assert.False(Result.BTN_REBORN.activeSelf || Result.BTN_REBORN_DIAMOND.activeSelf);
        Tap("RewardView", "OnMainMenu");
        Assert.IsType<SelectModeView>(Game.CurrentView());
        // A loss pays no zeni.
        Assert.Equal(0, Data.zeni);
    }

    [Fact]
    public void AReviveAdThatFailsToShowLeavesForTheMenu()
    {
        Boot();
        StartFight(GameMode.QUICK);
        Ko(P1);
        ToResult();
        // Makes the next rewarded ad fail to show, so the revive leaves for the main scene's mode
        // select.
        IronSource.Agent.FailNextRewardedShow();
        Tap("RewardView", "OnReborn");
        Assert.Equal(SceneIndex.MainScene, SceneManager.GetActiveScene().buildIndex);
        Assert.IsType<SelectModeView>(Game.CurrentView());
    }

    [Fact]
    public void ReplayStartsAFreshFightAndAnAdDoublesTheClaim()
    {
        Boot();
        StartFight(GameMode.QUICK);
        Ko(P1);
        ToResult();
        // With no diamonds, the diamond revive only shows a message.
        Tap("RewardView", "OnRebornDiamond");
        Assert.IsType<MessageDialog>(Game.Dialogs().Single());
        Tap("MessageDialog", "OnOK");
        Tap("RewardView", "OnReplay");
        Assert.IsType<PrepareFightView>(Game.CurrentView());
        ToFight();
        // Replay starts over at full HP with the revive count back at 0.
        Assert.Equal(1200, P1.GetCurrentHp());
        Assert.Equal(0, SingletonMono<InGameManager>.I.RebornCounter);

        Ko(P2);
        ToResult();
        Tap("RatingDialog", "CloseDialogClicked");
        Tap("RewardView", "OnClaim");
        Tap("MessageWithOptionDialog", "OnOption");
        Assert.Equal(200, Data.zeni);
        Assert.IsType<SelectModeView>(Game.CurrentView());
    }

    [Fact]
    public void PauseStopsTimeAndExitLeavesForTheMenu()
    {
        Boot();
        StartFight(GameMode.QUICK);
        Tap("InGameGUI", "OnPause");
        var pause = Assert.IsType<PauseView>(Game.CurrentView());
        // Time scale is 0 while paused, so after 3 seconds the AI's state and position are
        // unchanged.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("EXIT", pause.ExitText.text);
        // The home button is hidden during battle; only exit is offered.
        Assert.False(pause.HomeButton.gameObject.activeSelf);
        var state = P2.currentState;
        var x = P2.transform.position.x;
        Game.Wait(3f);
        Assert.Same(state, P2.currentState);
        Assert.Equal(x, P2.transform.position.x);

        Tap("PauseView", "OnHelp");
        Tap("HelpView", "OnClose");
        Assert.IsType<PauseView>(Game.CurrentView());
        Tap("PauseView", "OnResume");
        Assert.Equal(1f, Time.timeScale);
        Assert.IsType<EmptyView>(Game.CurrentView());

        Tap("InGameGUI", "OnPause");
        Tap("PauseView", "OnExit");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(SceneIndex.MainScene, SceneManager.GetActiveScene().buildIndex);
        Assert.IsType<SelectModeView>(Game.CurrentView());
        // The menu passed on the way offers the first daily reward once a battle has been played.
        Assert.IsType<DailyRewardDialog>(Game.Dialogs().Single());
    }

    [Fact]
    public void SurvivalBringsTheNextOpponentWithTheHpLeftAndPaysForThoseBeaten()
    {
        Boot();
        StartFight(GameMode.SURVIVAL);
        // 300 damage before the first KO; the HP check below shows the loss carries over to later
        // opponents.
        Hit(P1, 300);
        // Every opponent met is tracked so none repeats and none is the player's fighter.
        var met = new System.Collections.Generic.List<int> { GM.npc };
        for (int beaten = 1; beaten <= 2; beaten++)
        {
            var before = P2;
            Ko(P2);
            // The beaten opponent takes a further hit before the handover.
            Hit(before, 10);
            Game.Wait(5f);
            Assert.NotSame(before, P2);
            Assert.DoesNotContain(GM.npc, met.Append(GM.player));
            met.Add(GM.npc);
            // Each new opponent comes in at its full 1000.
            Assert.Equal(1000, P2.GetCurrentHp());
            Assert.InRange(P1.GetCurrentHp(), 1, 900);
            Game.Wait(4f);
            // Unity's == null is true for a destroyed object, so four seconds later the beaten
            // opponent is gone from the scene.
            Assert.True(before == null);
            Assert.IsType<EmptyView>(Game.CurrentView());
        }
        Ko(P1);
        ToResult();
        // Two opponents beaten on EASY pay 200, the third entry of the pay table in the next test.
        Assert.Equal(new[] { "RESULT", "x200" }, new[] { Result.LBL_TITLE.text, Result.LBL_REWARD.text });
        Assert.NotEqual(0, Mission(3));
        Tap("RewardView", "OnClaim");
        Tap("MessageWithOptionDialog", "OnBack");
        Assert.Equal(200, Data.zeni);
    }

    [Fact]
    public void SurvivalPaysMoreForEachOpponentAndEndsAfterFourAreRecorded()
    {
        Boot();
        GM.gameMode = GameMode.SURVIVAL;
        GM.gameDifficult = GameDifficult.EASY;
        // Zeni paid by how many opponents have been played on EASY: 0 before any, 200 after two,
        // 600 after four.
        var pay = new[] { 0, 50, 200, 400, 600 };
        var met = new System.Collections.Generic.List<int>();
        for (int played = 0; played <= 4; played++)
        {
            Assert.Equal(pay[played], GM.GetZenieReward());
            // The survival run reports its end only once four opponents are recorded.
            Assert.Equal(played == 4, GM.CheckEndSurvivalMode());
            met.Add(GM.npc);
            GM.NextEnemy();
            Assert.NotEqual(GM.player, GM.npc);
            Assert.DoesNotContain(GM.npc, met);
        }
    }

    [Fact]
    public void TrainingTakesNoDamageAndGoesOnUntilThePlayerLeaves()
    {
        Boot();
        StartFight(GameMode.TRANING);
        // Training shows the hit state but takes no HP: both stay at their full 1200 and 1000.
        Hit(P2, 300);
        Hit(P1, 300);
        Assert.IsType<NPCHitNormalState>(P2.currentState);
        Assert.Equal(new[] { 1200, 1000 }, new[] { P1.GetCurrentHp(), P2.GetCurrentHp() });
        Ko(P2);
        // Ten seconds after a KO the opponent is still not dead and no result screen has opened.
        Game.Wait(10f);
        Assert.False(P2.isDead);
        Assert.IsType<EmptyView>(Game.CurrentView());
        Tap("InGameGUI", "OnPause");
        Tap("PauseView", "OnExit");
        Assert.IsType<SelectModeView>(Game.CurrentView());
        Assert.Equal(0, Data.zeni);
    }

    [Fact]
    public void VersusFightsThePickedOpponentAtAnAiLevelOfTheDifficulty()
    {
        Boot();
        StartFight(GameMode.VERSUS, GameDifficult.HARD, opponent: 1);
        Assert.Equal(1, GM.npc);
        // The enemy's AI level must be one of the levels configured for HARD.
        var levels = ConfigDataManager.configAI.GetAiLevel((int)GameDifficult.HARD).Select(r => r.id);
        Assert.Contains(GM.GetEnemyAILevel(), levels);
        Ko(P2);
        ToResult();
        // A HARD versus win pays 450 and counts daily mission 1.
        Assert.Equal("x450", Result.LBL_REWARD.text);
        Assert.Equal(1, Mission(1));
        Tap("RewardView", "OnReplay");
        ToFight();
        // Replay keeps the opponent picked before.
        Assert.Equal(1, GM.npc);
    }
}
