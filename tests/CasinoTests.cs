using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CasinoTests : GameTest
{
    static CasinoView Casino => Assert.IsType<CasinoView>(Game.CurrentView());

    static T Dialog<T>() where T : BaseDialog => Assert.IsType<T>(Game.Dialogs().Last());

    /// <summary>The slot the wheel stopped on: the one turned to the top (within the spin's ±10° jitter).</summary>
    static int SlotAtTop(CasinoView casino) =>
        Enumerable.Range(0, 8).Single(i => Math.Abs(Math.IEEERemainder(casino.RewardImages[i].transform.eulerAngles.z, 360)) <= 10);

    static IList Table() => (IList)typeof(CasinoView).GetField("CasinoRewards", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    static object Entry(int i, string field) => Table()[i].GetType().GetField(field).GetValue(Table()[i]);

    static string PrizeFighter(CasinoView casino)
    {
        var index = (int)typeof(CasinoView).GetField("character_unlock", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(casino);
        return index < 0 ? null : ConfigDataManager.configFighter.records[index].name;
    }

    [Fact]
    public void FreeThenZeniThenAdSpinsPayTheSlotTheWheelStopsOnAndBuySpinNeedsDiamonds()
    {
        Boot();
        UnityEngine.Random.InitState(7);
        Tap("MenuView", "OnCasino");
        var casino = Casino;

        // Free spin: the prize under the pointer is paid (claimed without the x2 ad), the countdown starts.
        Tap("CasinoView", "FreeSpin");
        Assert.True(casino.FreeCooldownText.gameObject.activeSelf);
        Assert.False(casino.FreeText.gameObject.activeSelf);
        Assert.True((DateTime.Now - Data.saveData.lastFreeCasino).TotalMinutes < 1);
        var slot = SlotAtTop(casino);
        Tap("MessageWithOptionDialog", "OnBack");
        var amount = int.Parse(casino.RewardTexts[slot].text);
        Assert.Equal(Entry(slot, "type").ToString() == "ZENI" ? (amount, 0) : (0, amount), (Data.zeni, Data.diamond));
        Tap("MessageDialog", "OnOK");

        // The free spin is used: the same button now costs 30 zeni; this prize is doubled by an ad.
        Data.AddZeni(100 - Data.zeni);
        var diamonds = Data.diamond;
        Tap("CasinoView", "FreeSpin");
        Assert.Equal(70, Data.zeni);
        slot = SlotAtTop(casino);
        Tap("MessageWithOptionDialog", "OnOption");
        amount = 2 * int.Parse(casino.RewardTexts[slot].text);
        Assert.Equal(Entry(slot, "type").ToString() == "ZENI" ? (70 + amount, diamonds) : (70, diamonds + amount), (Data.zeni, Data.diamond));
        Tap("MessageDialog", "OnOK");

        // The ad spin plays a rewarded video, then spins.
        Tap("CasinoView", "AdsSpin");
        Tap("MessageWithOptionDialog", "OnOption");
        Assert.Equal(2, Data.saveData.rewardVideoView);
        Assert.Contains("x2 your reward", Dialog<MessageWithOptionDialog>().LBL_MESSAGE.text);
        Tap("MessageWithOptionDialog", "OnBack");
        Tap("MessageDialog", "OnOK");
        Assert.Equal(3, Data.GetDailyMission(MissionType.SPIN_CASINO).number);

        // Too few diamonds: a message, nothing spent, no spin.
        Data.SpendDiamond(Data.diamond);
        Tap("CasinoView", "BuySpin");
        Assert.Equal("You don't have enough resources to spin!!", Dialog<MessageDialog>().LBL_MESSAGE.text);
        Tap("MessageDialog", "OnOK");
        Assert.Empty(Game.Dialogs());
        Assert.Equal(3, Data.GetDailyMission(MissionType.SPIN_CASINO).number);

        // The menu's badge counts down the free spin too.
        Tap("CasinoView", "OnBack");
        Assert.NotEqual("FREE SPIN", ((MenuView)Game.CurrentView()).LBL_CASINO_TIME.text);
    }

    [Fact]
    public void FreeSpinTakenInTheCountdownsLastSecondStartsAFreshCooldown()
    {
        Boot();
        Data.saveData.lastFreeCasino = DateTime.Now;
        Tap("MenuView", "OnCasino");
        var casino = Casino;

        // The quarter hour runs out; within a second the countdown reads zero, and then the player taps.
        Data.saveData.lastFreeCasino = DateTime.Now.AddMinutes(-15);
        Game.Wait(1f);
        Assert.Equal("Free on 00:00:00", casino.FreeCooldownText.text);
        Tap("CasinoView", "FreeSpin");
        Assert.True(casino.FreeCooldownText.gameObject.activeSelf);
        Assert.False(casino.FreeText.gameObject.activeSelf);
    }

    [Fact]
    public void TableWeighsEightSlotsAndOffersTheNextLockedFighterOfThePool()
    {
        Boot();
        Tap("MenuView", "OnCasino");
        var casino = Casino;
        Assert.Equal(casino.RewardImages.Length, Table().Count);
        Assert.Equal(100000, Enumerable.Range(0, 8).Sum(i => (int)Entry(i, "chance")));
        Assert.Equal("Boss9", PrizeFighter(casino));
        Assert.Equal("FIGHTER", Entry(7, "type").ToString());

        // Winning the fighter unlocks it and puts the next locked one on the wheel.
        Game.Call("CasinoView", "GetCasinoReward", "FIGHTER", "1");
        Assert.True(Data.HasUnlockedCharacter("Boss9"));
        Assert.Equal("FU", PrizeFighter(casino));

        // Bought elsewhere: the wheel no longer offers it when opened again, and pays diamonds instead.
        Tap("MessageDialog", "OnOK");
        Tap("CasinoView", "OnBack");
        Data.PurchaseCharacter(CurrencyType.COIN, 0, "FU");
        Tap("MenuView", "OnCasino");
        Assert.Null(PrizeFighter(Casino));
        Assert.Equal("DIAMOND", Entry(7, "type").ToString());
        Assert.Equal(Entry(7, "amount").ToString(), Casino.RewardTexts[7].text);
    }
}
