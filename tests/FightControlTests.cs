/*
 * Drives a real fight through the touch controls and checks the player's state machine, position,
 * KI and HP as a player would see them. Fight seeds Random, boots and enters a fight through
 * FightEndTests.StartFight, then waits for idle; Until treats thirty engine steps as a second, and
 * WalkUpTo and FourHits build on it for moves that need the fighters close. Training keeps the
 * opponent idle, so most checks use it; quick fights are used where the AI must attack or land
 * hits.
 */
using System;
using System.Linq;
using ControlFreak2;
using UnityEngine;
using Xunit;

/// <summary>The player's controls in a fight: the stick and the touch buttons, as a player uses them.</summary>
public class FightControlTests : GameTest
{
    /// <summary>
    /// Both fighters are looked up again on every use rather than cached.
    /// </summary>
    static PlayerControl P1 => UnityEngine.Object.FindObjectOfType<PlayerControl>();
    static NpcControl P2 => UnityEngine.Object.FindObjectOfType<NpcControl>();
    /// <summary>
    /// Positive when the opponent stands to the player's right.
    /// </summary>
    static float Gap => P2.transform.position.x - P1.transform.position.x;

    /// <summary>From the menu into a fight of that mode (TRAINING keeps the AI idle) with the fighter of that record, up to "FIGHT".</summary>
    void Fight(GameMode mode, int seed = 8, int fighter = 0)
    {
        // Seeding before Boot makes the random choices repeat from run to run; the default seed is
        // 8.
        UnityEngine.Random.InitState(seed);
        Boot();
        // The saved last hero choice decides which fighter record the player's choice screen
        // confirms.
        Data.saveData.lastHeroChoose = fighter;
        FightEndTests.StartFight(mode);
        // Waits up to 5 seconds for the player to stand idle; the result is not checked here.
        Until(() => P1.currentState is PlayerIdleState, 5f);
    }

    /// <summary>Runs frames until the condition holds; false when the time ran out first.</summary>
    static bool Until(Func<bool> done, float seconds)
    {
        // With 30 steps a second, 5 seconds is at most 150 steps; the loop stops as soon as the
        // condition holds, and it is checked once more for the return value.
        for (int i = 0; i < seconds * 30 && !done(); i++) EngineLoop.Step();
        return done();
    }

    static void Press(string button, float then = 0.2f)
    {
        // Presses the named touch button once, then lets the given time pass so the state change
        // can be seen.
        CF2Input.Tap(button);
        Game.Wait(then);
    }

    /// <summary>Holds the stick toward the opponent until the two stand that close.</summary>
    static bool WalkUpTo(float gap)
    {
        // Math.Sign turns the gap into +1 or -1, toward the opponent.
        CF2Input.SetAxis("Horizontal", Math.Sign(Gap));
        bool near = Until(() => Math.Abs(Gap) < gap, 5f);
        // The stick is released whether or not the fighters got close, so later steps start from
        // standing.
        CF2Input.SetAxis("Horizontal", 0f);
        return near;
    }

    [Fact]
    public void TheStickMovesTheFighterAndLettingGoStandsStill()
    {
        Fight(GameMode.TRANING);
        float x = P1.transform.position.x;
        CF2Input.SetAxis("Horizontal", 1f);
        Game.Wait(1f);
        Assert.Same(P1.moveState, P1.currentState);
        // One second of holding right moves the fighter between 60 and 150 units.
        Assert.InRange(P1.transform.position.x - x, 60f, 150f);
        CF2Input.SetAxis("Horizontal", 0f);
        Game.Wait(0.1f);
        Assert.Same(P1.idleState, P1.currentState);
    }

    /// <summary>Presses ATK four times, each once the step before has begun.</summary>
    static void FourHits()
    {
        // Each tap waits up to half a second for combo state i, then 0.1 second more; nothing is
        // asserted, so callers can retry when a hit misses.
        for (int i = 0; i < 4; i++)
        {
            CF2Input.Tap("ATK");
            Until(() => P1.currentState == P1.atkComboState[i], 0.5f);
            Game.Wait(0.1f);
        }
    }

    [Fact]
    public void AtkChainsTheFourHitComboThenTheStrongDashAttack()
    {
        Fight(GameMode.TRANING);
        // The combo begins once the gap is under 90 units.
        Assert.True(WalkUpTo(90f));
        for (int i = 0; i < 4; i++)
        {
            CF2Input.Tap("ATK");
            Assert.True(Until(() => P1.currentState == P1.atkComboState[i], 0.5f));
            Game.Wait(0.1f);
        }
        // A fifth ATK after the four-hit chain gives the super move, and the combo counter reads
        // 5.
        Press("ATK", 0.4f);
        Assert.Same(P1.superMoveState, P1.currentState);
        Assert.Equal("5", SingletonMono<InGameGUI>.I.ComboTextP1.text);
        Game.Wait(1f);
        Assert.Same(P1.idleState, P1.currentState);
    }

    [Fact]
    public void InAQuickFightTheComboLandsAndTheAiHpBarDrops()
    {
        Fight(GameMode.QUICK);
        // Up to eight rounds of closing in and comboing, stopping once the AI's HP bar is below
        // full.
        for (int tries = 0; tries < 8 && P2.hub.IMG_HP.fillAmount == 1f; tries++)
        {
            if (WalkUpTo(90f)) FourHits();
            Game.Wait(0.5f);
        }
        Assert.True(P2.hub.IMG_HP.fillAmount < 1f);
    }

    [Fact]
    public void KiFiresTheKiBlastAndWithFullKiTheUltimate()
    {
        Fight(GameMode.TRANING);
        Press("KI", 0.3f);
        Assert.Same(P1.normalMoveState, P1.currentState);
        // After one KI press the player's KI reads 40.
        Assert.Equal(40f, P1.KI);
        var blast = UnityEngine.Object.FindObjectOfType<KiBlast>();
        float x = blast.transform.position.x;
        Game.Wait(0.2f);
        // The blast travels more than 20 units to the right within 0.2 second.
        Assert.True(blast.transform.position.x > x + 20f);
        Assert.True(Until(() => P2.currentState is NPCHitNormalState, 5f));

        // Charged to full at the top level, KI pays for the ultimate.
        CF2Input.SetButton("CHARGE", true);
        // Charging is held until both the top power level and 100 KI are reached, allowing 15
        // seconds.
        Assert.True(Until(() => P1.isMaxPowerLevel && P1.KI >= 100f, 15f));
        CF2Input.SetButton("CHARGE", false);
        Game.Wait(0.1f);
        Press("KI");
        Assert.Same(P1.ultimateMoveState, P1.currentState);
        // The ultimate spends the KI, leaving less than 1.
        Assert.True(P1.KI < 1f);
    }

    /// <summary>Gale, Stone and Tide (records 1 to 3) have the S1, S2 and S3 ultimates.</summary>
    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void AHitDuringTheUltimatesChargeClosesTheDashWindow(int fighter)
    {
        Fight(GameMode.TRANING, fighter: fighter);
        // KI is set to full directly so the ultimate fires without charging.
        P1.KI = 100f;
        Press("KI");
        Assert.Same(P1.ultimateMoveState, P1.currentState);
        Assert.True(P1.canBeDashAtk);
        // A hit while the dash window is open ends the ultimate back in idle and closes the
        // window.
        FightEndTests.Hit(P1, 10);
        Assert.True(Until(() => P1.currentState == P1.idleState, 2f));
        Assert.False(P1.canBeDashAtk);
    }

    /// <summary>Stone's volley fires every shot before the state ends: its data's five, or a single one.</summary>
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void AVolleyUltimateFiresEachOfItsShots(int single)
    {
        Fight(GameMode.TRANING, fighter: 2);
        var volley = P1.currentPowerData.ultimateMoveS2Data;
        // The projectile count in the power data is changed before firing, so the single case
        // expects exactly one shot.
        if (single == 1) volley.numProjectile = 1;
        P1.KI = 100f;
        Press("KI");
        Assert.Same(P1.ultimateMoveState, P1.currentState);
        int shots = 0;
        var flying = new KiBlast[0];
        // Each frame the blasts present are compared with the previous frame's, so a blast is
        // counted once however long it flies.
        while (P1.currentState == P1.ultimateMoveState)
        {
            EngineLoop.Step();
            var now = UnityEngine.Object.FindObjectsOfType<KiBlast>();
            shots += now.Except(flying).Count();
            flying = now;
        }
        Assert.Equal(volley.numProjectile, shots);
    }

    [Fact]
    public void HoldingBlockWhileTheAiAttacksTakesNoDamage()
    {
        Fight(GameMode.QUICK);
        CF2Input.SetButton("BLOCK", true);
        // Waits up to 20 seconds for the AI to be within 150 units and in a combo or super move.
        Assert.True(Until(() => Math.Abs(Gap) < 150f && (P2.stateID == StateID.AtkComboStateID || P2.stateID == StateID.SuperMoveStateID), 20f));
        Game.Wait(1f);
        Assert.Same(P1.blockState, P1.currentState);
        // 1200 is the player's full HP at the start of these fights, so blocking took no damage.
        Assert.Equal(1200, P1.GetCurrentHp());
        CF2Input.SetButton("BLOCK", false);
        Game.Wait(0.1f);
        Assert.NotSame(P1.blockState, P1.currentState);
    }

    [Fact]
    public void ABlockPressTimedToTheAiComboCountersIt()
    {
        Fight(GameMode.QUICK);
        Assert.True(Until(() => Math.Abs(Gap) < 150f && P2.stateID == StateID.AtkComboStateID, 20f));
        int hp = P1.GetCurrentHp(), aiHp = P2.GetCurrentHp();
        // A short block tap of 0.05 second while the AI combos gives the counter state.
        Press("BLOCK", 0.05f);
        Assert.Same(P1.counterState, P1.currentState);
        Assert.True(Until(() => P2.currentState is NPCHitHardState, 0.5f));
        // The counter leaves the player's HP unchanged and lowers the AI's.
        Assert.Equal(hp, P1.GetCurrentHp());
        Assert.True(P2.GetCurrentHp() < aiHp);
    }

    [Fact]
    public void HoldingChargeRaisesKiAndAtFullKiTransforms()
    {
        Fight(GameMode.TRANING);
        CF2Input.SetButton("CHARGE", true);
        Game.Wait(1f);
        Assert.Same(P1.chargeEnergyState, P1.currentState);
        // One second of charging puts KI between 55 and 75.
        Assert.InRange(P1.KI, 55f, 75f);
        Assert.True(Until(() => P1.isMaxPowerLevel, 3f));
        // Reaching the top level drops KI to 50 and raises HP to 1440, a fifth above the starting
        // 1200.
        Assert.Equal(50f, P1.KI, 1);
        Assert.Equal(1440, P1.GetCurrentHp());
        CF2Input.SetButton("CHARGE", false);
        Game.Wait(0.1f);
        Assert.Same(P1.idleState, P1.currentState);
    }

    [Fact]
    public void TeleportDashesOnlyOntoAKnockedBackOpponent()
    {
        Fight(GameMode.TRANING);
        Press("TELEPORT");
        // With the opponent not knocked back, teleport leaves the player idle.
        Assert.Same(P1.idleState, P1.currentState);
        Assert.True(WalkUpTo(90f));
        FourHits();
        // The four-hit combo knocks the opponent into its hard-hit state, which opens the dash.
        Assert.True(Until(() => P2.currentState is NPCHitHardState, 1f));
        Assert.True(Until(() => P1.currentState == P1.idleState, 1f));
        Press("TELEPORT", 0.3f);
        Assert.Same(P1.dashState, P1.currentState);
        // The dash ends 15 to 25 units from the opponent.
        Assert.InRange(Vector3.Distance(P1.transform.position, P2.transform.position), 15f, 25f);
    }

    [Fact]
    public void HitsTakenStunThePlayerAndZeroHpEndsInTheDeathFall()
    {
        Fight(GameMode.QUICK);
        Assert.True(Until(() => P1.currentState is PlayerHitNormalState || P1.currentState is PlayerHitHardState, 20f));
        Assert.True(P1.GetCurrentHp() < 1200);
        // Left with 1 HP, the next hit the AI lands is the last.
        P1.HP = 1;
        Assert.True(Until(() => P1.isDead, 30f));
        Assert.IsType<PlayerDeadState>(P1.currentState);
        Assert.IsType<NPCWinState>(P2.currentState);
        // After death the dead-player screen starts, and stick input no longer moves the player
        // out of the dead state.
        Assert.True(Until(() => SingletonMono<InGameGUI>.I.startShowDeadOne, 3f));
        CF2Input.SetAxis("Horizontal", 1f);
        Game.Wait(0.5f);
        Assert.IsType<PlayerDeadState>(P1.currentState);
    }
}
