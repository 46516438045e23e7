/*
 * Checks the zeni shop, store purchases, pack dialogs, the booster dialog, the rewarded ad cap,
 * merging of bought packs and the Noel gift against the saved game. BootWith boots once so a save
 * exists, rewrites it through EditSavedGame and boots again so the edit is loaded. A store
 * purchase fails unless Store.PayNextPurchase is called just before it, and each call pays for one
 * purchase only. Message reads the top dialog's LBL_MESSAGE text, so outcomes are checked by their
 * wording.
 */
using System;
using System.Linq;
using Billing;
using UnityEngine;
using Xunit;

/// <summary>The shop, packs, boosters, fighter unlocks, rewarded ads and the Noel gift.</summary>
public class ShopTests : GameTest
{
    static GameSaveData Save => Data.saveData;
    static BaseDialog Top => DialogManager.CurrentDialog();
    /// <summary>
    /// Null when the top dialog has no message label.
    /// </summary>
    static string Message => Game.Texts(Top).FirstOrDefault(t => t.StartsWith("LBL_MESSAGE"));

    /// <summary>Boots, leaves the saved game as edit makes it, and boots again.</summary>
    void BootWith(Action<GameSaveData> edit)
    {
        Boot();
        EditSavedGame(edit);
        Boot();
    }

    [Fact]
    public void ZeniShopTradesDiamondsForZeniSaysWhenTheyAreShortAndPaysAfterAnAd()
    {
        BootWith(s => s.diamond = 300);
        Tap("MenuView", "OnShop");
        Assert.IsType<IAPShopView>(Game.CurrentView());

        Tap("IAPShopView", "OnBuyZeni0");
        // The first trade takes 40 diamonds for 100 zeni: 300 becomes 260.
        Assert.Equal((260, 100), (Data.diamond, Data.zeni));
        Assert.Contains("LBL_ZENI: x100", Game.Texts(Top));
        Tap("BuyZeniDialog", "OnOK");
        Tap("IAPShopView", "OnBuyZenie1");
        // The second takes 200 diamonds for 600 zeni: 260 becomes 60, and zeni goes from 100 to
        // 700.
        Assert.Equal((60, 700), (Data.diamond, Data.zeni));
        Assert.Contains("LBL_DIAMOND: 60", Game.Texts(Game.CurrentView()));
        Tap("BuyZeniDialog", "OnOK");

        // 60 diamonds are not enough for a 200 diamond trade, so nothing changes.
        Tap("IAPShopView", "OnBuyZenie1");
        Assert.Equal("LBL_MESSAGE: You don't have enough resources to buy!!", Message);
        Assert.Equal((60, 700), (Data.diamond, Data.zeni));
        Tap("MessageDialog", "OnOK");

        Tap("IAPShopView", "OnWatchAdsBuyZenie");
        Tap("MessageWithOptionDialog", "OnOption");
        // The ad's option grants 20 zeni and costs no diamonds.
        Assert.Equal((60, 720), (Data.diamond, Data.zeni));
        Assert.Contains("LBL_ZENI: x20", Game.Texts(Top));
        Tap("BuyZeniDialog", "OnOK");

        Tap("IAPShopView", "OnBack");
        Assert.IsType<MenuView>(Game.CurrentView());
        // After a reboot the amounts are the same, so each trade was saved.
        Boot();
        Assert.Equal((60, 720), (Data.diamond, Data.zeni));
    }

    [Fact]
    public void AnUnpaidPurchaseSaysItFailedAndGrantsNothing()
    {
        Boot();
        Tap("MenuView", "OnStarterPack");
        Assert.IsType<BuyStarterPackDialog>(Top);
        // Without a paid purchase the store answers with a failure.
        Tap("BuyStarterPackDialog", "OnBuyIAPPack");

        Assert.Equal("LBL_MESSAGE: Purchase failed! Please try again later!", Message);
        Assert.Equal((0, 0), (Data.diamond, Data.zeni));
        Assert.False(Data.HasUnlockedCharacter("Thorn"));
        Assert.Empty(Save.iapPurchased);
        Assert.False(Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.starterpack"));
        Tap("MessageDialog", "OnOK");
        Assert.Null(Top);
    }

    [Fact]
    public void APaidStarterPackIsGrantedAndSaved()
    {
        Boot();
        Tap("MenuView", "OnStarterPack");
        Store.PayNextPurchase();
        Tap("BuyStarterPackDialog", "OnBuyIAPPack");

        Assert.Equal("LBL_MESSAGE: Purchase successful! Thank you!", Message);
        // The reboot shows the grants were saved: 200 diamonds, 5000 zeni and the fighter.
        Boot();
        Assert.Equal((200, 5000), (Data.diamond, Data.zeni));
        Assert.True(Data.HasUnlockedCharacter("Thorn"));
        Assert.Equal(1, Save.iapPurchased["com.dragon.starterpack"]);
        Assert.True(Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.starterpack"));
        // A bought starter pack hides its menu button.
        Assert.False(((MenuView)Game.CurrentView()).BTN_STARTER_PACK.gameObject.activeSelf);

        // The store answers paid once: the next purchase fails again.
        Tap("MenuView", "OnRemoveAds");
        Assert.Equal("LBL_MESSAGE: Purchase failed! Please try again later!", Message);
        Assert.False(Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.removeads"));
    }

    [Fact]
    public void EachPackDialogSellsItsOwnPack()
    {
        Boot();
        // Dialog index i sells the product id with the i-th suffix, so index 6 is the noel pack.
        string[] fighterPacks = { "1", "2", "3", "4", "50", "all", "noel" };
        for (int i = 0; i < fighterPacks.Length; i++)
        {
            Tap("MenuView", "OnFighterPack", i.ToString());
            Assert.Equal("com.dragon.fighter_pack." + fighterPacks[i], ShopManager.AGamePack[((BuyFighterPackDialog)Top).PackIndex]);
            Tap("BuyFighterPackDialog", "CloseDialogClicked");
        }
        // Each pack fighter is a fighter of the game.
        var names = ConfigDataManager.configFighter.records.Select(r => r.name).ToList();
        Assert.All(new[] { ShopManager.Pack1_Fighters, ShopManager.Pack2_Fighters, ShopManager.Pack3_Fighters, ShopManager.Pack4_Fighters,
            ShopManager.Pack5_Fighters, ShopManager.PackNoel_Fighters }.SelectMany(p => p), n => Assert.Contains(n, names));

        Tap("MenuView", "OnFighterPack", "6");
        Tap("BuyFighterPackDialog", "OnBuyIAPPack");
        Assert.Equal("LBL_MESSAGE: Purchase failed! Please try again later!", Message);
        Tap("MessageDialog", "OnOK");
        // The new fighter pack with argument 1 opens the second combo pack dialog.
        Tap("MenuView", "OnNewFighterPack", "1");
        Assert.IsType<BuyComboPack2Dialog>(Top);
    }

    [Fact]
    public void AfterAFightTheMenuOffersAPackNotBoughtYet()
    {
        Boot();
        // The daily reward calendar has had its first claim, so the menu offers a pack instead.
        PlayerPrefs.SetString("module_dailyreward", "{\"ClaimedDay\":1,\"LastClaimDay\":" + DateTime.UtcNow.DayOfYear + "}");
        PlayerPrefs.Save();
        Boot();
        // Marks a game as played, as after a fight; leaving the shop then brings up the offer
        // within 1.5 s.
        SingletonMono<GameManager>.I.HavePlayGame = true;
        Tap("MenuView", "OnShop");
        Tap("IAPShopView", "OnBack");
        Game.Wait(1.5f);

        string[] promo = { "com.dragon.starterpack", "com.dragon.fighter_pack.1", "com.dragon.fighter_pack.2", "com.dragon.fighter_pack.3",
            "com.dragon.fighter_pack.5", "com.dragon.fighter_pack.50", "com.dragon.fighter_pack.all" };
        var offer = Top;
        // Any other top dialog maps to "none" and fails; the list leaves out packs 4 and noel.
        Assert.Contains(offer is BuyFighterPackDialog pack ? ShopManager.AGamePack[pack.PackIndex] : offer is BuyStarterPackDialog ? "com.dragon.starterpack" : "none", promo);
        Tap(offer.GetType().Name, "OnBuyIAPPack");
        Assert.Equal("LBL_MESSAGE: Purchase failed! Please try again later!", Message);
    }

    [Fact]
    public void AnAdEarnsBoosterChargesAndAMarkedBoosterIsSpentOnTheMatch()
    {
        Boot();
        DialogManager.Show(DialogIndex.BoosterDialog);
        Game.Settle();
        Assert.Contains("USE: WATCH ADS\nFor Free Booster", Game.Texts(Top));

        // One ad on booster 0 gives three power charges and counts one rewarded view and one ad
        // watched.
        Tap("BoosterDialog", "AdsBoost", "0");
        Tap("MessageWithOptionDialog", "OnOption");
        Assert.Equal(3, Save.boostPower);
        Assert.Equal((1, 1), (Save.rewardVideoView, Save.totalAdsWatched));
        Assert.Contains("REMAIN: Remain: 3", Game.Texts(Top));

        // A second tap marks the charge for use, and starting the match spends one: 3 becomes 2.
        Tap("BoosterDialog", "AdsBoost", "0");
        Assert.Contains("USE: USED", Game.Texts(Top));
        Game.Call("BoosterDialog", "StartMatchWithBoosters");
        var game = SingletonMono<GameManager>.I;
        Assert.Equal((true, false, false), (game.BoostPower, game.BoostHp, game.BoostKi));
        Assert.Equal(2, Save.boostPower);
        Assert.Null(Top);
    }

    [Fact]
    public void ABoosterBoughtBeforeAMatchPlaysWithEveryBooster()
    {
        Boot();
        DialogManager.Show(DialogIndex.BoosterDialog);
        Game.Settle();
        Store.PayNextPurchase();
        // Paying for the booster product leaves only the after-purchase dialog, whose OnNext
        // starts with every booster.
        Tap("BoosterDialog", "OnBuyBoosterIAP");

        Assert.IsType<BoosterDialogAfterBuyIAP>(Top);
        Assert.Single(Game.Dialogs());
        Assert.True(Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.booster"));
        Game.Call("BoosterDialogAfterBuyIAP", "OnNext");
        var game = SingletonMono<GameManager>.I;
        Assert.Equal((true, true, true), (game.BoostPower, game.BoostHp, game.BoostKi));
    }

    [Fact]
    public void RewardedAdsStopAtTheDailyCapAndTheOfferWallIsUnavailable()
    {
        // 20 rewarded views hits the cap, so neither the offer wall nor the ki booster ad (index
        // 2) runs.
        BootWith(s => s.rewardVideoView = 20);
        Game.Call("MenuView", "ShowOfferWall");
        Assert.Equal("LBL_MESSAGE: Ads not available! Please come back later!", Message);
        Tap("MessageDialog", "OnOK");

        DialogManager.Show(DialogIndex.BoosterDialog);
        Game.Settle();
        Tap("BoosterDialog", "AdsBoost", "2");
        Tap("MessageWithOptionDialog", "OnOption");
        Assert.Equal("LBL_MESSAGE: Ads not available! Please come back later!", Message);
        Assert.Equal((0, 20), (Save.boostKi, Save.rewardVideoView));
        // No rewarded ad was shown, and the ki booster count stays 0.
        Assert.Equal(0, IronSource.Agent.RewardedShown);
    }

    [Fact]
    public void ThePackRecordIsMergedIntoTheBoughtPacksAtLoad()
    {
        // A purchase saved in the game save whose game_data save was lost, after an earlier one.
        BootWith(s => s.iapPurchased = new System.Collections.Generic.Dictionary<string, int> { { "com.dragon.starterpack", 1 }, { "com.dragon.removeads", 1 } });
        // The game data record lists only the starter pack; the remove ads purchase in the save is
        // merged into it at load.
        PlayerPrefs.SetString("module_game_data", "{\"BoughtIAPPacks\":[\"com.dragon.starterpack\"]}");
        PlayerPrefs.Save();
        Boot();
        Assert.True(Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.removeads"));
    }

    [Fact]
    public void TheNoelGiftIsClaimedOnceThenCountsDown()
    {
        Boot();
        Tap("MenuView", "OnNoelGift");
        Assert.True(((NoelGiftDialog)Top).BTN_CLAIM.activeSelf);
        Tap("NoelGiftDialog", "OnClaim");
        Assert.Equal("LBL_MESSAGE: You have received a new warrior!", Message);
        Tap("MessageDialog", "OnOK");
        // The claim unlocks the gift fighter.
        Assert.True(Data.HasUnlockedCharacter(NoelGiftManager.sNoelGiftFighter));

        Boot();
        Tap("MenuView", "OnNoelGift");
        Assert.False(((NoelGiftDialog)Top).BTN_CLAIM.activeSelf);
        // After a reboot the claim button is hidden and the timer shows about 24 hours left.
        Assert.Matches(@"LBL_TIME: (23:59:\d\d|24:00:00)", Game.Texts(Top).Single());
        Tap("NoelGiftDialog", "OnClaim");
        Assert.IsType<NoelGiftDialog>(Top);
        // A second claim does nothing: the dialog stays, and the fighter appears in the unlock
        // list once.
        Assert.Single(Save.unlockCharacter, NoelGiftManager.sNoelGiftFighter);
    }
}
