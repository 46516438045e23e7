/*
 * Drives the game from boot through its menus to a running battle, and checks what each path sets
 * up: the chosen fighters and map, HP bonuses by difficulty, mode and reward labels, and the
 * locked-fighter dialogs. Each fact calls Boot, moves between screens with Tap calls named by view
 * and handler, and reads results from the view on screen, the GameManager singleton and the save
 * data. SelectMode opens the mode select from the main menu. Pick presses a fighter item's choose
 * button. RunToFight follows a confirmed start through the prepare screen, loading, the
 * first-battle help and the intro until both fighters are idle.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>From the mode select through the fighter and stage choice to both fighters standing on the map.</summary>
public class BattleSetupTests : GameTest
{
    /// <summary>
    /// P1 and P2 are looked up again on every read, so after a second battle loads they refer to
    /// that battle's fighters.
    /// </summary>
    static PlayerControl P1 => Object.FindObjectOfType<PlayerControl>();
    static NpcControl P2 => Object.FindObjectOfType<NpcControl>();
    static GameManager GM => SingletonMono<GameManager>.I;
    /// <summary>
    /// Fighter indexes into the fighter config, and these tests treat list item positions,
    /// GM.player, GM.npc and lastHeroChoose as indexes into the same records.
    /// </summary>
    static ConfigFighterRecord Fighter(int i) => ConfigDataManager.configFighter.records[i];

    /// <summary>Main menu, then the mode select on that mode.</summary>
    static SelectModeView SelectMode(GameMode mode)
    {
        Tap("MenuView", "OnStartGame");
        // The mode is passed as its enum number in text, the same form the later tests use with
        // "1", "2" and "3".
        Tap("SelectModeView", "OnSelectMode", ((int)mode).ToString());
        // The cast fails the test with an InvalidCastException if the tap left some other view on
        // screen.
        return (SelectModeView)Game.CurrentView();
    }

    /// <summary>The fighter list of the view on screen, one item per fighter record.</summary>
    static CharacterItem[] Items(Transform content) => content.GetComponentsInChildren<CharacterItem>(true);

    static void Pick(CharacterItem item)
    {
        // Invoke runs the listeners directly, and the stub's onClick does not check interactable,
        // so this also fires a disabled item.
        item.BTN_CHOOSE.onClick.Invoke();
        Game.Settle();
    }

    /// <summary>After the start: the prepare screen, the load, the help on a first battle, then the intro up to the fight.</summary>
    static void RunToFight(bool helpShown)
    {
        Assert.IsType<PrepareFightView>(Game.CurrentView());
        // Five seconds of game time cover the prepare screen and the load. By then the battle
        // scene must be active.
        Game.Wait(5f);
        Assert.Equal(SceneIndex.Battle, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(helpShown, Game.CurrentView() is HelpView);
        if (helpShown) Game.Call("HelpView", "OnClose");
        // This runs at most 300 engine steps and stops as soon as the player reaches its idle
        // state. A longer intro fails the next assertion instead of hanging the test.
        for (int i = 0; i < 300 && !(P1.currentState is PlayerIdleState); i++) EngineLoop.Step();
        Assert.IsType<PlayerIdleState>(P1.currentState);
        Assert.IsType<NPCIdleState>(P2.currentState);
    }

    static void AssertFullHp(BaseCharacter f, int hp)
    {
        Assert.Equal(hp, f.GetCurrentHp());
        // Checking fillAmount as well as the HP value confirms that the HUD bar shows the same
        // full value.
        Assert.Equal(1f, f.hub.IMG_HP.fillAmount);
    }

    [Fact]
    public void QuickOnEasyPicksAFighterAndAStageAndBothStandIdleOnTheMap()
    {
        Boot();
        SelectMode(GameMode.QUICK);
        Tap("SelectModeView", "OnGo");
        var view = Assert.IsType<ArcadeView>(Game.CurrentView());
        // Item 2 is expected to show fighter record 2's skin, so the list order follows the record
        // order.
        Pick(Items(view.fighterListContent)[2]);
        Assert.Equal(Fighter(2).skin_name, view.charImage.Skeleton.Skin);
        Tap("ArcadeView", "OnChangeStage");
        // The stage is found by the label text after the change, so the test holds whichever map
        // was drawn.
        var stage = ConfigDataManager.configBattleMap.records.First(m => m.name == view.stageName.text);
        Tap("ArcadeView", "OnFight");
        // Fight opens exactly one dialog, the booster offer. OnNext moves past it without buying,
        // so none of the three boost flags is set.
        Assert.IsType<BoosterDialog>(Game.Dialogs().Single());
        Tap("BoosterDialog", "OnNext");
        Assert.Empty(Game.Dialogs());
        Assert.False(GM.BoostHp || GM.BoostKi || GM.BoostPower);

        RunToFight(helpShown: true);
        // Unity's Instantiate names a copy after its prefab with "(Clone)" appended, so this shows
        // which map prefab was spawned.
        Assert.Equal(stage.prefab + "(Clone)", GameObject.FindGameObjectWithTag("MAP").name);
        Assert.Equal(2, GM.player);
        Assert.NotEqual(2, GM.npc);
        // The default difficulty is EASY, as the label test shows, so the player has 1200 HP and
        // the opponent the base 1000.
        AssertFullHp(P1, 1200);
        AssertFullHp(P2, 1000);
        Assert.Equal(Fighter(2).image, P1.hub.IMG_AVATAR.sprite.name);
        Assert.Equal(Fighter(GM.npc).image, P2.hub.IMG_AVATAR.sprite.name);
        Assert.True(P1.transform.position.x < P2.transform.position.x);
        var cover = SingletonMono<GlobalGUI>.I.loadBattle;
        // After the load, the loading cover is hidden and its text has reached 100%.
        Assert.False(cover.gameObject.activeSelf);
        Assert.Equal("Loading... 100%", cover.progressTx.text);
    }

    [Fact]
    public void VersusTakesTwoPicksAndP2CannotTakeP1sFighter()
    {
        Boot();
        SelectMode(GameMode.VERSUS);
        Tap("SelectModeView", "OnGo");
        var view = Assert.IsType<VersusView>(Game.CurrentView());
        var items = Items(view.fighterListContent);
        Pick(items[3]);
        Tap("VersusView", "OnP1ChooseDone");
        // After P1 confirms, P1's item is disabled so that P2 cannot take the same fighter. The
        // opponent's preset fighter is also different from 3.
        Assert.False(items[3].BTN_CHOOSE.interactable);
        Assert.NotEqual(3, GM.npc);
        // With P1 confirmed, this second pick goes to P2.
        Pick(items[1]);
        Assert.Equal(Fighter(3).skin_name, view.P1Image.Skeleton.Skin);
        Assert.Equal(Fighter(1).skin_name, view.P2Image.Skeleton.Skin);
        Tap("VersusView", "OnP2ChooseDone");
        Tap("BoosterDialog", "OnNext");

        RunToFight(helpShown: true);
        // player and npc hold the two picks in the order they were made.
        Assert.Equal(new[] { 3, 1 }, new[] { GM.player, GM.npc });
        Assert.Equal(Fighter(1).image, P2.hub.IMG_AVATAR.sprite.name);
        AssertFullHp(P1, 1200);
        AssertFullHp(P2, 1000);
    }

    [Fact]
    public void TrainingStartsWithoutBoosterAndTheOpponentStaysIdle()
    {
        Boot();
        SelectMode(GameMode.TRANING);
        Tap("SelectModeView", "OnGo");
        // Both sides confirm without picking, so each keeps its default fighter. Training opens no
        // booster dialog.
        Tap("VersusView", "OnP1ChooseDone");
        Tap("VersusView", "OnP2ChooseDone");
        Assert.Empty(Game.Dialogs());

        RunToFight(helpShown: true);
        // Three more seconds pass with the opponent still idle and at full HP, so the training
        // opponent does not act.
        Game.Wait(3f);
        Assert.IsType<NPCIdleState>(P2.currentState);
        AssertFullHp(P2, 1000);
    }

    [Fact]
    public void EasyRaisesThePlayersHpAndHellTheOpponentsOncePerBattle()
    {
        Boot();
        // Each difficulty gets two battles in a row, so a bonus that piled up from battle to
        // battle would show on the second one.
        var battles = new[] { GameDifficult.EASY, GameDifficult.EASY, GameDifficult.HELL, GameDifficult.HELL };
        for (int battle = 0; battle < battles.Length; battle++)
        {
            var difficult = battles[battle];
            SelectMode(GameMode.TRANING);
            while (Data.saveData.gameDifficult != difficult) Tap("SelectModeView", "OnDifficultChange");
            Tap("SelectModeView", "OnGo");
            Tap("VersusView", "OnP1ChooseDone");
            Tap("VersusView", "OnP2ChooseDone");
            // The help is shown on the first battle only; neither bonus grows from battle to battle.
            RunToFight(helpShown: battle == 0);
            // On EASY the player gets 1200 HP against 1000, and on HELL the opponent gets 1200.
            // The 200 goes to only one side.
            AssertFullHp(P1, difficult == GameDifficult.EASY ? 1200 : 1000);
            AssertFullHp(P2, difficult == GameDifficult.HELL ? 1200 : 1000);
            // Pause, exit and back return to the main menu, where SelectMode starts from MenuView
            // for the next battle.
            Tap("InGameGUI", "OnPause");
            Tap("PauseView", "OnExit");
            Tap("SelectModeView", "OnBack");
        }
    }

    [Fact]
    public void ModeAndDifficultyLabelsFollowTheSelection()
    {
        Boot();
        var view = SelectMode(GameMode.QUICK);
        Assert.Equal("QUICK MODE", view.LBL_MODE_NAME.text);
        Assert.Equal("DIFFICULTY: EASY", view.LBL_DIFFICULT.text);
        // Rewards are shown per mode and difficulty: QUICK is x 100 on EASY and x 200 on MEDIUM,
        // and VERSUS on EASY is x 150.
        Assert.Equal("x 100", view.LBL_REWARD.text);
        Tap("SelectModeView", "OnDifficultChange");
        Assert.Equal("DIFFICULTY: MEDIUM", view.LBL_DIFFICULT.text);
        Assert.Equal("x 200", view.LBL_REWARD.text);
        Assert.Equal(GameDifficult.MEDIUM, Data.saveData.gameDifficult);
        // VERSUS keeps its own difficulty while the view is open.
        Tap("SelectModeView", "OnSelectMode", "1");
        Assert.Equal("DIFFICULTY: EASY", view.LBL_DIFFICULT.text);
        Assert.Equal("x 150", view.LBL_REWARD.text);
        // Four taps bring VERSUS back round to EASY.
        for (int i = 0; i < 4; i++) Tap("SelectModeView", "OnDifficultChange");
        Assert.Equal("DIFFICULTY: EASY", view.LBL_DIFFICULT.text);
        Tap("SelectModeView", "OnSelectMode", "2");
        // Mode 2 shows x??? in place of a reward number.
        Assert.Equal("x???", view.LBL_REWARD.text);
        Tap("SelectModeView", "OnSelectMode", "3");
        Assert.Equal("TRAINING MODE", view.LBL_MODE_NAME.text);
        Assert.False(view.LBL_DIFFICULT.gameObject.activeInHierarchy);
        Assert.False(view.LBL_REWARD.gameObject.activeInHierarchy);
        // The training button is tinted away from white while QUICK stays white. The stub's image
        // getter finds or adds an Image, so the colour can be read.
        Assert.True(view.BTN_MODES[3].image.color != Color.white && view.BTN_MODES[0].image.color == Color.white);
    }

    [Fact]
    public void TournamentGoesToTheBracketOnlyWhileOneIsUnderWay()
    {
        Boot();
        SelectMode(GameMode.TOURNAMENT);
        Tap("SelectModeView", "OnGo");
        // With no tournament joined, Go opens the fighter choice, which is an ArcadeView. After
        // JoinTournament, Go opens the tournament main view instead.
        Assert.Equal(ViewIndex.TournamentChooseFighterView, SingletonMono<ViewManager>.I.currentViewIndex);
        Assert.IsType<ArcadeView>(Game.CurrentView());
        Tap("ArcadeView", "OnBack");
        Singleton<TournamentManager>.I.JoinTournament(Fighter(0).name);
        Tap("SelectModeView", "OnGo");
        Assert.Equal(ViewIndex.TournamentMainView, SingletonMono<ViewManager>.I.currentViewIndex);
    }

    [Fact]
    public void MapsCycleFromTheDrawnOneAndTheOpponentIsNeverThePlayersFighter()
    {
        Boot();
        SelectMode(GameMode.QUICK);
        var maps = ConfigDataManager.configBattleMap.records;
        // Over four visits, the stage label always names the map that GM.map points to on entering
        // the view.
        for (int visit = 0; visit < 4; visit++)
        {
            if (visit > 0) Tap("ArcadeView", "OnBack");
            Tap("SelectModeView", "OnGo");
            Assert.Equal(maps[GM.map].name, ((ArcadeView)Game.CurrentView()).stageName.text);
        }
        var view = (ArcadeView)Game.CurrentView();
        int drawn = GM.map;
        // Each OnChangeStage moves one map forward and wraps around. For example, with 5 maps and
        // 3 drawn, the sequence is 4, 0, 1, 2, 3, ending back on the drawn map.
        for (int i = 1; i <= maps.Count; i++)
        {
            Tap("ArcadeView", "OnChangeStage");
            Assert.Equal((drawn + i) % maps.Count, GM.map);
            Assert.Equal(maps[GM.map].name, view.stageName.text);
        }
        for (int player = 0; player < ConfigDataManager.configFighter.records.Count; player++)
        {
            GM.player = player;
            // Twenty ResetNewMatch draws for every player index never give the opponent the
            // player's own fighter.
            for (int i = 0; i < 20; i++)
            {
                GM.ResetNewMatch();
                Assert.NotEqual(player, GM.npc);
            }
        }
    }

    /// <summary>
    /// This takes the first text of the newest dialog. As the asserts show, it comes as the label
    /// name, a colon and the text.
    /// </summary>
    static string Message() => Game.Texts(Game.Dialogs().Last()).First();

    [Fact]
    public void ALockedFighterAsksToUnlockAndStaysLockedWhenItsPackIsNotPaid()
    {
        Boot();
        SelectMode(GameMode.QUICK);
        Tap("SelectModeView", "OnGo");
        var view = (ArcadeView)Game.CurrentView();
        // Item 14 is locked. Picking it leaves fighter 0 on the preview and asks whether to
        // unlock.
        Pick(Items(view.fighterListContent)[14]);
        Assert.Equal(Fighter(0).skin_name, view.charImage.Skeleton.Skin);
        Assert.Equal("LBL_MESSAGE: This warrior hasn't unlocked!!", Message());
        Tap("MessageWithOptionDialog", "OnOption");
        Assert.Equal(15, Assert.IsType<BuyFighterPackDialog>(Game.Dialogs().Single()).PackIndex);
        // The purchase attempt ends in the failure message, and fighter 14 stays locked.
        Tap("BuyFighterPackDialog", "OnBuyIAPPack");
        Assert.Equal("LBL_MESSAGE: Purchase failed! Please try again later!", Message());
        Assert.False(Data.HasUnlockedCharacter(Fighter(14).name));
        // The test expects this DataManager call, with DIAMOND and price "0", to throw an
        // ArgumentException.
        Assert.Throws<System.ArgumentException>(() => Game.Call("DataManager", "UnlockNewCharacter", "DIAMOND", "0", Fighter(14).name));
        Tap("MessageDialog", "OnOK");

        // In Versus, a fighter in no pack sends the player to the shop.
        Tap("ArcadeView", "OnBack");
        Tap("SelectModeView", "OnSelectMode", "1");
        Tap("SelectModeView", "OnGo");
        Pick(Items(((VersusView)Game.CurrentView()).fighterListContent)[12]);
        Tap("MessageWithOptionDialog", "OnOption");
        Assert.IsType<IAPShopView>(Game.CurrentView());
    }

    [Fact]
    public void TheThirdRewardedAdUnlocksTheFighterPricedInThreeAds()
    {
        Boot();
        // Seed 7 makes the casino spins come out the same on every run.
        UnityEngine.Random.InitState(7);
        Tap("MenuView", "OnCasino");
        Tap("CasinoView", "AdsSpin");
        // Counting each option tap as one ad watched, the first spin takes two ads. Dusk is still
        // locked after them.
        Tap("MessageWithOptionDialog", "OnOption");
        Tap("MessageWithOptionDialog", "OnOption");
        Tap("MessageDialog", "OnOK");
        Assert.False(Data.HasUnlockedCharacter("Dusk"));
        Tap("CasinoView", "AdsSpin");
        // This is the third option tap, which brings the unlock message. Sable stays locked.
        Tap("MessageWithOptionDialog", "OnOption");
        Assert.Equal("LBL_MESSAGE: You have unlocked a new warrior through view Ads!!", Game.Texts(Game.Dialogs()[0]).Single());
        Assert.False(Data.HasUnlockedCharacter("Sable"));

        Tap("CasinoView", "OnBack");
        SelectMode(GameMode.QUICK);
        Tap("SelectModeView", "OnGo");
        var view = (ArcadeView)Game.CurrentView();
        Pick(Items(view.fighterListContent)[7]);
        // Item 7 now shows its own skin. A locked pick would leave fighter 0 on the preview, as
        // item 14 did above.
        Assert.Equal(Fighter(7).skin_name, view.charImage.Skeleton.Skin);
    }

    [Fact]
    public void AComingSoonFighterHasNoItemAndEveryItemPicksItsOwnFighter()
    {
        Boot();
        // Fighter 2 is marked coming soon before either list is built. Every fighter is unlocked,
        // so no pick opens a lock dialog.
        Fighter(2).price_type = CurrencyType.COMMING_SOON;
        foreach (var f in ConfigDataManager.configFighter.records) Data.saveData.UnlockNewCharacter(f.name);
        SelectMode(GameMode.QUICK);
        Tap("SelectModeView", "OnGo");
        var content = ((ArcadeView)Game.CurrentView()).fighterListContent;
        // Quick mode stores the pick in saveData.lastHeroChoose and Versus in GM.player, so each
        // list is read through its own source.
        AssertEachItemPicksItsFighter(content, () => Data.saveData.lastHeroChoose);
        Tap("ArcadeView", "OnBack");
        Tap("SelectModeView", "OnSelectMode", "1");
        Tap("SelectModeView", "OnGo");
        AssertEachItemPicksItsFighter(((VersusView)Game.CurrentView()).fighterListContent, () => GM.player);
    }

    static void AssertEachItemPicksItsFighter(Transform content, System.Func<int> picked)
    {
        var shown = Items(content).Where(i => i.gameObject.activeSelf).ToList();
        // The coming-soon fighter's item stays hidden, which leaves one item fewer than there are
        // records.
        Assert.Equal(ConfigDataManager.configFighter.records.Count - 1, shown.Count);
        foreach (var item in shown)
        {
            Pick(item);
            Assert.NotEqual(CurrencyType.COMMING_SOON, Fighter(picked()).price_type);
            // Each item's avatar must match the image of the record it picked, and no pick may
            // land on the coming-soon fighter.
            Assert.Equal(Fighter(picked()).image, item.IMG_AVATAR.sprite.name);
        }
        // The last shown item picks the last record. For example, with 16 records, 15 items are
        // shown and the final pick is 15, so skipping the hidden one does not shift the later
        // indexes.
        Assert.Equal(ConfigDataManager.configFighter.records.Count - 1, picked());
    }
}
