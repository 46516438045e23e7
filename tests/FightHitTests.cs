/*
 * Plays whole fights through the game's own menus and frame loop, then checks hits, damage,
 * projectiles, beams and the AI's choices. Each test first calls Fight, which boots and reaches a
 * match where both fighters stand idle. It then steers the fighters by forcing states, placing the
 * AI, playing attack clips or editing the AI's ConfigAI row through SetRates, and moves time on
 * with Step, Game.Wait or single EngineLoop.Step calls. Expected damage is read from each
 * fighter's own hit data through Dame, so the checks follow the data rather than fixed numbers.
 */
using System;
using System.Linq;
using MoreMountains.NiceVibrations;
using UnityEngine;
using Xunit;

/// <summary>
/// The fight's hits, skills and AI: an attack clip's Hit event arms ATK_COLLIDER, its box cast finds the
/// opponent and the hit data is applied; projectiles fly and hit; the AI decides by its ConfigAI row.
/// </summary>
public class FightHitTests : GameTest
{
    /// <summary>
    /// P1, P2 and AI search the scene on every read, so they only work once Fight has spawned both
    /// fighters.
    /// </summary>
    static PlayerControl P1 => UnityEngine.Object.FindObjectOfType<PlayerControl>();
    static NpcControl P2 => UnityEngine.Object.FindObjectOfType<NpcControl>();
    static AIControl AI => P2.GetComponent<AIControl>();
    static GameManager GM => SingletonMono<GameManager>.I;
    /// <summary>The AI's ConfigAI row; the AI reads this very record.</summary>
    static ConfigAIRecord Row => ConfigDataManager.configAI.GetRecord(GM.GetEnemyAILevel());
    /// <summary>
    /// The damage of that fighter's hit data entry; the asserts subtract these from the starting
    /// HP.
    /// </summary>
    static int Dame(BaseCharacter f, HitDataIndexName i) => f.GetHitData(i).dame;

    /// <summary>
    /// From the menu into a fight against fighter record npc (0 striker, 1 orb), up to both standing idle;
    /// the player's fighter is record 0. A frozen AI keeps its state and takes hits but decides nothing.
    /// </summary>
    void Fight(int npc, GameMode mode = GameMode.QUICK, GameDifficult difficult = GameDifficult.EASY, bool boostPower = false, bool freeze = true)
    {
        Boot();
        // A fixed seed makes Unity's random draws, and so the AI's random picks, repeat from run
        // to run.
        UnityEngine.Random.InitState(8);
        Tap("MenuView", "OnStartGame");
        // The mode reaches the button handler as its integer written as a string.
        Tap("SelectModeView", "OnSelectMode", ((int)mode).ToString());
        while (Data.saveData.gameDifficult != difficult) Tap("SelectModeView", "OnDifficultChange");
        Tap("SelectModeView", "OnGo");
        // Training goes through both versus picks; every other mode goes through the arcade's
        // fight button and the booster dialog.
        if (mode == GameMode.TRANING)
        {
            Tap("VersusView", "OnP1ChooseDone");
            Tap("VersusView", "OnP2ChooseDone");
        }
        else
        {
            Tap("ArcadeView", "OnFight");
            // With one saved power charge, the AdsBoost tap on booster 0 marks that booster for
            // the match; the HELL test then checks GM.BoostPower.
            Data.saveData.boostPower = boostPower ? 1 : 0;
            if (boostPower) Tap("BoosterDialog", "AdsBoost", "0");
            Tap("BoosterDialog", "StartMatchWithBoosters");
        }
        GM.npc = npc;
        Game.Wait(5f);
        // Called without Settle; the Step below runs the frames until the AI reaches its idle
        // state.
        Game.Call("HelpView", "OnClose");
        Step(() => P2.currentState is NPCIdleState, 5f);
        // A disabled NpcControl is the frozen AI described above.
        P2.enabled = !freeze;
    }

    /// <summary>Runs frames until the condition holds (at most that long).</summary>
    static void Step(Func<bool> until, float seconds)
    {
        // The budget is 30 frames a second, so 5f allows up to 150 frames, and the loop stops as
        // soon as the condition holds. The assert checks the condition again, so running out of
        // frames fails the test.
        for (int i = 0; i < seconds * 30 && !until(); i++) EngineLoop.Step();
        Assert.True(until());
    }

    /// <summary>
    /// The x is absolute, not an offset from the player; y follows the player and z is zero.
    /// </summary>
    static void PlaceAi(float x) => P2.transform.position = new Vector3(x, P1.transform.position.y, 0);

    /// <summary>The player's attack clip plays: its Hit event arms the ATK_COLLIDER and the box cast does the rest.</summary>
    static void PlayerStrikes(string clip = "Atk_Combo_0")
    {
        P1.PlayAnimation(clip);
        // 0.3 s lets the clip reach its Hit event, and the idle clip then stops the attack clip
        // from running on.
        Game.Wait(0.3f);
        P1.PlayAnimation("idle_3_1");
    }

    /// <summary>
    /// Edits the very record the AI reads, so a new rate applies on the AI's next decision without
    /// reloading anything.
    /// </summary>
    static void SetRates(Action<ConfigAIRecord> set) => set(Row);

    [Fact]
    public void TheAiWalksUpItsComboLandsOnThePlayerAndFightingOnThePlayerFalls()
    {
        Fight(0, freeze: false);
        // Melee and combo rates at 100, with stop and dash at 0, make the unfrozen AI walk up and
        // run its combo to the end.
        SetRates(r => { r.melee_rate = 100; r.atk_combo_rate = 100; r.stop_atk_rate = 0; r.dash_atk_combo_rate = 0; });
        // The camera's resting position, saved before any shake moves it.
        var rest = Camera.main.transform.localPosition;
        // In these easy fights the player starts at 1200 HP and the AI at 1000.
        Step(() => P1.GetCurrentHp() < 1200, 6f);
        // The first hit of the combo: damage, bar, the AI's combo count, a short shake and a light vibration.
        Assert.IsType<NPCAtkComboState>(P2.currentState);
        Assert.Equal(1200 - Dame(P2, HitDataIndexName.ATK_COMBO_1), P1.GetCurrentHp());
        Assert.IsType<PlayerHitNormalState>(P1.currentState);
        Assert.Equal(P1.GetCurrentHp() / 1200f, P1.hub.IMG_HP.fillAmount, 3);
        Assert.Equal("1", SingletonMono<InGameGUI>.I.ComboTextP2.text);
        Assert.Equal(HapticTypes.LightImpact, MMVibrationManager.LastHaptic);
        // One more frame passes before the shake shows in the camera's position.
        EngineLoop.Step();
        Assert.NotEqual(rest, Camera.main.transform.localPosition);
        // The combo chains on each landed hit, the last one hard.
        Step(() => P1.currentState is PlayerHitHardState, 2f);
        // The player's HP after the hard hit is 1200 minus the sum of all four combo steps'
        // damage.
        Assert.Equal(1200 - new[] { HitDataIndexName.ATK_COMBO_1, HitDataIndexName.ATK_COMBO_2, HitDataIndexName.ATK_COMBO_3, HitDataIndexName.ATK_COMBO_4 }.Sum(i => Dame(P2, i)), P1.GetCurrentHp());
        Assert.Equal("4", SingletonMono<InGameGUI>.I.ComboTextP2.text);

        // Up to 120 s, or 3600 frames, lets the unhindered AI finish the player off.
        Step(() => P1.isDead, 120f);
        Assert.Equal(0f, P1.hub.IMG_HP.fillAmount);
        Assert.IsType<NPCWinState>(P2.currentState);
        Assert.False(GM.isWin);
    }

    [Fact]
    public void APlayersHitDrivesTheAiIntoHitStatesAndTheLastOneFellsIt()
    {
        Fight(0);
        // At x -220 the AI stands within reach of the player's first combo clip.
        PlaceAi(-220f);
        PlayerStrikes();
        Assert.Equal(1000 - Dame(P1, HitDataIndexName.ATK_COMBO_1), P2.GetCurrentHp());
        Assert.IsType<NPCHitNormalState>(P2.currentState);
        Assert.Equal("1", SingletonMono<InGameGUI>.I.ComboTextP1.text);
        // The Atk_Combo_3 hit leaves the AI hard hit, and the player's combo count goes on to 2.
        PlayerStrikes("Atk_Combo_3");
        Assert.IsType<NPCHitHardState>(P2.currentState);
        Assert.Equal("2", SingletonMono<InGameGUI>.I.ComboTextP1.text);

        // With only 10 HP left, one ATK_COMBO_1 hit (20 damage, per the HELL test) fells the AI.
        P2.HP = 10;
        PlayerStrikes();
        // The AI is re-enabled before the checks; the hit has already set the dead and win states.
        P2.enabled = true;
        Assert.True(P2.isDead);
        Assert.IsType<NPCDeadState>(P2.currentState);
        Assert.IsType<PlayerWinState>(P1.currentState);
        Assert.True(GM.isWin);
        // The KO image shows after the 1.5 s wait.
        Game.Wait(1.5f);
        Assert.True(SingletonMono<InGameGUI>.I.startShowDeadOne);
        Assert.True(SingletonMono<InGameGUI>.I.koImg.gameObject.activeSelf);
    }

    [Fact]
    public void AComboStepTrailsGhostsThatFadeFromTheNewest()
    {
        Fight(0);
        // At 600 the AI is far out of reach, so the combo step plays without landing.
        PlaceAi(600f);
        P1.ChangeState(P1.atkComboState[0]);
        Game.Wait(0.2f);
        // Trail sprites are named from "Effect"; an alpha below the power data's ghost colour
        // alpha means each one has already faded.
        var ghosts = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.name.StartsWith("Effect")).Select(r => r.color.a).ToList();
        Assert.True(ghosts.Count > 1);
        Assert.All(ghosts, a => Assert.True(a < P1.currentPowerData.ghostColor.a));
    }

    [Fact]
    public void AnAiFelledInTheAirLeftOfThePlayerIsKnockedFurtherLeft()
    {
        Fight(0, freeze: false);
        // With melee_rate 0 the unfrozen AI never attacks, yet it still turns and falls.
        SetRates(r => r.melee_rate = 0);
        // The idle AI turns to face the player on its right.
        P2.transform.position = P1.transform.position + new Vector3(-60f, 40f, 0);
        Game.Wait(0.1f);
        Assert.True(P2.isFacingRight);
        P2.HP = 10;
        PlayerStrikes();
        Assert.IsType<NPCDeadState>(P2.currentState);
        float x = P2.transform.position.x;
        Game.Wait(0.2f);
        // Within 0.2 s the felled AI moves more than 50 units to the left, away from the player.
        Assert.True(P2.transform.position.x < x - 50f);
    }

    [Fact]
    public void HellAddsAFifthToHitsOnThePlayerAndAPowerBoosterAThirdToHitsOnTheAi()
    {
        // In this HELL fight with a power booster, the AI's HP is checked from 1200 and the
        // player's from 1000, the other way round from the easy fights.
        Fight(0, difficult: GameDifficult.HELL, boostPower: true);
        Assert.True(GM.BoostPower);
        PlaceAi(-220f);
        PlayerStrikes();
        // 20 * 1.3 rounds to 26.
        Assert.Equal(1200 - Mathf.RoundToInt(Dame(P1, HitDataIndexName.ATK_COMBO_1) * 1.3f), P2.GetCurrentHp());
        P2.PlayAnimation("Atk_Combo_3");
        Game.Wait(0.3f);
        // 30 * 1.2 gives 36.
        Assert.Equal(1000 - (int)(Dame(P2, HitDataIndexName.ATK_COMBO_4) * 1.2f), P1.GetCurrentHp());
    }

    [Fact]
    public void ABlockTakesNoDamageAndACounterHitsTheAttackerBack()
    {
        Fight(0);
        // With block_counter_rate at 0 the blocking AI keeps blocking instead of turning to a
        // counter.
        SetRates(r => r.block_counter_rate = 0);
        PlaceAi(-220f);
        P2.ChangeState(P2.blockState);
        PlayerStrikes();
        Assert.Equal(1000, P2.GetCurrentHp());
        Assert.IsType<NPCBlockState>(P2.currentState);

        // The AI's combo on a guard: the block effect shows a moment, and no damage.
        ControlFreak2.CF2Input.SetButton("BLOCK", true);
        P1.ChangeState(P1.blockState);
        P2.ChangeState(P2.atkComboState[0]);
        Game.Wait(0.3f);
        ControlFreak2.CF2Input.SetButton("BLOCK", false);
        Assert.Equal(1200, P1.GetCurrentHp());
        // The single AutoDestroyFX is the block effect, and it is gone within 0.5 s.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AutoDestroyFX>());
        Game.Wait(0.5f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<AutoDestroyFX>());

        // A counter answers a counterable hit with the COUNTER hit data; SUPER_ATK_PUSH cannot be countered.
        P1.ChangeState(P1.idleState);
        P2.ChangeState(P2.counterState);
        // The AI is placed again, since the exchange above may have moved it.
        PlaceAi(-220f);
        PlayerStrikes();
        Assert.Equal(1000, P2.GetCurrentHp());
        // The countered hit leaves the AI's HP at 1000, and the player takes COUNTER damage
        // instead.
        Assert.Equal(1200 - Dame(P2, HitDataIndexName.COUNTER), P1.GetCurrentHp());
        // The player's strong dash, once it stands again after the counter's knockback.
        Step(() => P1.currentState == P1.idleState, 2f);
        P2.ChangeState(P2.counterState);
        // 80 to the right of the player, inside the reach of the player's super move dash, which
        // lands even though the AI is in its counter state.
        PlaceAi(P1.transform.position.x + 80f);
        P1.ChangeState(P1.superMoveState);
        Step(() => P2.GetCurrentHp() < 1000, 1f);
        Assert.Equal(1000 - Dame(P1, HitDataIndexName.SUPER_ATK_PUSH), P2.GetCurrentHp());
    }

    [Fact]
    public void KiBlastsFlyAndHitAndTwoFromEitherSideCancel()
    {
        Fight(0, freeze: false);
        SetRates(r => r.melee_rate = 0);
        // Forcing the task makes the AI's next frame start its ki blast move.
        AI.currentTask = TaskIndex.WantToNormalMove;
        EngineLoop.Step();
        Assert.IsType<NPCNormalMoveState>(P2.currentState);
        // KI reads 40 right after the move starts.
        Assert.Equal(40f, P2.KI);
        Step(() => UnityEngine.Object.FindObjectOfType<KiBlast>() != null, 1f);
        var blast = UnityEngine.Object.FindObjectOfType<KiBlast>();
        float x = blast.transform.position.x;
        Game.Wait(0.2f);
        // In 0.2 s the blast travels more than 90 units to the left, toward the player.
        Assert.True(blast.transform.position.x < x - 90f);
        Step(() => P1.GetCurrentHp() < 1200, 2f);
        Assert.Equal(1200 - Dame(P2, HitDataIndexName.NORMAL_MOVE), P1.GetCurrentHp());
        // A blast that has hit is deactivated rather than destroyed.
        Assert.False(blast.gameObject.activeSelf);

        P2.enabled = false;
        P2.ChangeState(P2.idleState);
        Game.Wait(3f);
        int hp1 = P1.GetCurrentHp();
        P1.ChangeState(P1.normalMoveState);
        P2.ChangeState(P2.normalMoveState);
        P2.enabled = true;
        // Both fighters start the move together, so there are two blasts in flight at once.
        Game.Wait(0.3f);
        P2.enabled = false;
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<KiBlast>().Length);
        Game.Wait(1.5f);
        // Both blasts are gone within 1.5 s, and neither fighter's HP has changed.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<KiBlast>());
        Assert.Equal(hp1, P1.GetCurrentHp());
        Assert.Equal(1000, P2.GetCurrentHp());
    }

    /// <summary>Five light hits of ULTIMATE_MOVE_1, then the ULTIMATE_MOVE_0 finisher.</summary>
    static int UltimateDamage(BaseCharacter f) => 5 * Dame(f, HitDataIndexName.ULTIMATE_MOVE_1) + Dame(f, HitDataIndexName.ULTIMATE_MOVE_0);

    [Fact]
    public void TheAisBeamGrowsToThePlayerAndEndsItsUltimateOnTheLastHit()
    {
        Fight(0, freeze: false);
        AI.currentTask = TaskIndex.WantToUltimateMove;
        // The AI's ultimate spends all of its KI: 100 before, 0 after entering the state.
        P2.KI = 100f;
        EngineLoop.Step();
        Assert.IsType<NPCUltimateMoveState>(P2.currentState);
        Assert.Equal(0f, P2.KI);
        Step(() => UnityEngine.Object.FindObjectOfType<Kameha>() != null, 2f);
        // The hard hit marks the finisher, after the five light hits of ULTIMATE_MOVE_1.
        Step(() => P1.currentState is PlayerHitHardState, 4f);
        Assert.Equal(1200 - UltimateDamage(P2), P1.GetCurrentHp());
        Assert.False(P2.currentState is NPCUltimateMoveState);
        // The beam object is removed when the ultimate ends.
        Assert.Null(UnityEngine.Object.FindObjectOfType<Kameha>());
    }

    [Fact]
    public void TwoBeamsClashAndTappingThePushScreenWinsIt()
    {
        Fight(0, freeze: false);
        AI.currentTask = TaskIndex.WantToUltimateMove;
        P2.KI = 100f;
        P1.KI = 100f;
        // The player's ultimate is forced directly, while the AI's comes from its task; the push
        // button shows once the beams meet.
        P1.ChangeState(P1.ultimateMoveState);
        Step(() => SingletonMono<InGameGUI>.I.pushBtn.activeSelf, 3f);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Kameha>().Length);
        // Up to 150 taps, 0.1 s apart, stopping as soon as the AI's HP drops.
        for (int i = 0; i < 150 && P2.GetCurrentHp() == 1000; i++)
        {
            ControlFreak2.CF2Input.Tap("SCREEN_TAB");
            Game.Wait(0.1f);
        }
        // The AI's beam is pushed back under its two caps: the AI takes ULTIMATE_MOVE_LOSE.
        Assert.Equal(1000 - Dame(P2, HitDataIndexName.ULTIMATE_MOVE_LOSE), P2.GetCurrentHp());
        // The player's full ultimate then lands on top of the lose damage, and the player takes
        // nothing.
        Step(() => P2.GetCurrentHp() == 1000 - Dame(P2, HitDataIndexName.ULTIMATE_MOVE_LOSE) - UltimateDamage(P1), 5f);
        Assert.Equal(1200, P1.GetCurrentHp());
    }

    [Fact]
    public void AnOrbHitsFiveTimesThenFinishesAndIsGone()
    {
        // Record 1 is the orb fighter, whose ultimate runs in the S1 state.
        Fight(1, freeze: false);
        AI.currentTask = TaskIndex.WantToUltimateMove;
        P2.KI = 100f;
        EngineLoop.Step();
        Assert.IsType<NPCUltimateMoveS1State>(P2.currentState);
        Step(() => P1.currentState is PlayerHitHardState, 6f);
        Assert.Equal(1200 - UltimateDamage(P2), P1.GetCurrentHp());
        Assert.False(P2.currentState is NPCUltimateMoveS1State);
        // The orb object is gone 1.1 s after the state ends.
        Game.Wait(1.1f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<PowerOrb>());
    }

    /// <summary>The AI's barrage fires every shot before the state ends: its data's five, or a single one.</summary>
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void ABarrageFiresAllItsShotsBeforeItEnds(int single)
    {
        // Fighter record 2 uses the S2 barrage state.
        Fight(2, freeze: false);
        // The single case changes the AI's own power data to one shot before the barrage starts.
        if (single == 1) P2.currentPowerData.ultimateMoveS2Data.numProjectile = 1;
        AI.currentTask = TaskIndex.WantToUltimateMove;
        P2.KI = 100f;
        EngineLoop.Step();
        Assert.IsType<NPCUltimateMoveS2State>(P2.currentState);
        int shots = 0;
        var flying = new KiBlast[0];
        // Each frame counts only the blasts that were not there the frame before, so a blast in
        // flight over several frames is counted once. The loop stops when the state ends or after
        // 150 frames.
        for (int i = 0; i < 150 && P2.currentState is NPCUltimateMoveS2State; i++)
        {
            EngineLoop.Step();
            var now = UnityEngine.Object.FindObjectsOfType<KiBlast>();
            shots += now.Except(flying).Count();
            flying = now;
        }
        Assert.Equal(P2.currentPowerData.ultimateMoveS2Data.numProjectile, shots);
    }

    [Fact]
    public void TheStrongDashHitsTwiceWhereItLands()
    {
        Fight(0, freeze: false);
        // Strong attacks only, without the dash version.
        SetRates(r => { r.melee_rate = 100; r.atk_combo_rate = 0; r.atk_strong_rate = 100; r.dash_atk_strong_rate = 0; });
        PlaceAi(-140f);
        Step(() => P2.currentState is NPCSuperMoveState, 2f);
        Step(() => P2.currentState is NPCIdleState, 2f);
        // The dash lands both SUPER_ATK_PUSH and SUPER_ATK_1, and the AI finishes on the player's
        // right.
        Assert.Equal(1200 - Dame(P2, HitDataIndexName.SUPER_ATK_PUSH) - Dame(P2, HitDataIndexName.SUPER_ATK_1), P1.GetCurrentHp());
        Assert.True(P2.transform.position.x > P1.transform.position.x);
    }

    [Fact]
    public void FromTheGroundTheAisComboReachesAPlayerAboveItWithinMeleeRange()
    {
        Fight(0, freeze: false);
        SetRates(r => { r.melee_rate = 100; r.atk_combo_rate = 100; });
        // The player stands 20 units to the side and 5 units inside melee_range above the AI.
        P1.transform.position = P2.transform.position + new Vector3(-20f, Row.melee_range - 5f, 0);
        Step(() => P1.GetCurrentHp() < 1200, 3f);
    }

    [Fact]
    public void TheIdleAiChoosesByKiDistanceAndItsRates()
    {
        Fight(0);
        // Clears the current task, places the AI at that distance, sets its KI, runs one idle
        // decision and returns the task it chose.
        Func<float, float, TaskIndex> think = (distance, ki) =>
        {
            AI.ForceStopTask();
            PlaceAi(P1.transform.position.x + distance);
            P2.KI = ki;
            AI.IdleStateThinking();
            return AI.currentTask;
        };
        // All rates are 0 except the super skill: far with 20 KI it charges, far with 50 it uses
        // its ultimate, and close with melee at 0 it chooses nothing.
        SetRates(r => { r.melee_rate = 0; r.transorm_rate = 0; r.charge_rate = 0; r.normal_skill_rate = 0; r.super_skill_rate = 100; });
        Assert.Equal(TaskIndex.WantToChargeEnergy, think(600f, 20f));
        Assert.Equal(TaskIndex.WantToUltimateMove, think(600f, 50f));
        Assert.Equal(TaskIndex.None, think(100f, 50f));
        // At full KI it transforms when the player already has.
        P1.PowerUpLevel();
        Assert.Equal(TaskIndex.WantToTransform, think(100f, 100f));
        SetRates(r => { r.melee_rate = 100; r.atk_combo_rate = 0; r.atk_strong_rate = 100; });
        Assert.Equal(TaskIndex.WantToStrongAtk, think(100f, 50f));
        SetRates(r => r.atk_strong_rate = 0);
        // With both attack rates at 0 and melee at 100, the close AI picks a counter.
        Assert.Equal(TaskIndex.WantToCounter, think(100f, 50f));

        // A task is acted on from idle: out of range it walks, in range it attacks after its delay.
        AI.currentTask = TaskIndex.WantToAtk;
        PlaceAi(P1.transform.position.x + 600f);
        AI.IdleStateThinking();
        Assert.IsType<NPCMoveState>(P2.currentState);
        P2.ChangeState(P2.idleState);
        PlaceAi(P1.transform.position.x + 100f);
        AI.IdleStateThinking();
        // The AI is still idle 0.1 s before action_delay runs out and in its combo 0.1 s after.
        Game.Wait(Row.action_delay - 0.1f);
        Assert.IsType<NPCIdleState>(P2.currentState);
        Game.Wait(0.2f);
        Assert.IsType<NPCAtkComboState>(P2.currentState);
    }

    [Fact]
    public void FromAfarTheAiChargesItsKiAndThenTransforms()
    {
        Fight(0, freeze: false);
        // charge_rate is 0, yet far away with 20 KI the AI still charges, as the idle test showed.
        SetRates(r => { r.melee_rate = 0; r.charge_rate = 0; r.transorm_rate = 100; });
        PlaceAi(P1.transform.position.x + 600f);
        P2.KI = 20f;
        Step(() => P2.currentState is NPCChargeEnergyState, 1f);
        Step(() => P2.KI >= 60f, 3f);
        Assert.IsType<NPCChargeEnergyState>(P2.currentState);
        // At 60 KI the AI is still charging and has not transformed.
        Assert.False(P2.isMaxPowerLevel);
        Step(() => P2.isMaxPowerLevel, 3f);
        // Transforming costs 50 KI and raises HP by the new level's extra maxHP.
        Assert.InRange(P2.KI, 50f, 51f);
        // HP goes from 1000 to 1200.
        Assert.Equal(1200, P2.GetCurrentHp());
    }

    [Fact]
    public void TheMovingAiBlocksWhatThePlayerStarts()
    {
        Fight(0);
        // At 100 the moving AI reacts to every attack the player starts.
        SetRates(r => { r.counter_atk_rate = 100; r.defend_rate = 100; });
        PlaceAi(P1.transform.position.x + 200f);
        P2.ChangeState(P2.moveState);
        P1.ChangeState(P1.atkComboState[0]);
        AI.MoveStateThinking();
        Assert.IsType<NPCBlockState>(P2.currentState);
        // Clears what the AI saw, so the next attack is seen anew.
        AI.ResetAlertData();

        // Out of defend range an attack is walked at; a ki blast is blocked from afar.
        P2.ChangeState(P2.moveState);
        PlaceAi(P1.transform.position.x + 600f);
        // The player goes back to idle first, so the combo counts as a fresh start.
        P1.ChangeState(P1.idleState);
        P1.ChangeState(P1.atkComboState[0]);
        AI.MoveStateThinking();
        Assert.IsType<NPCMoveState>(P2.currentState);
        // Out of defend range the AI walks left, toward the player.
        Assert.True(P2.moveState.moveDirection.x < 0);
        AI.ResetAlertData();
        P1.ChangeState(P1.idleState);
        // 50 KI lets the player start its ki blast move, which the AI blocks even from 600 away.
        P1.KI = 50f;
        P1.ChangeState(P1.normalMoveState);
        AI.MoveStateThinking();
        Assert.IsType<NPCBlockState>(P2.currentState);
    }
}
