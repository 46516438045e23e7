/*
 * Sells the game's in-app packs through the Billing store and grants what a paid pack gives.
 * BuyAGamePack turns a pack index into its SKU through AGamePack and hands the store a callback. A
 * failed answer shows a message; a paid answer passes the matching GamePack from Packs to
 * GrantPack. GrantPack adds the pack's contents to DataManager's save data, counts the SKU, saves,
 * reports the price to GameDataManager, refreshes the view and opens one result dialog.
 */
using System.Collections.Generic;
using System.Linq;
using Billing;
using UnityEngine;

/// <summary>
/// The in-app shop. AGamePack holds each pack's store SKU by pack index, the index the buttons and
/// pack dialogs pass to BuyAGamePack; the Pack*_Fighters lists name the fighters a fighter pack
/// unlocks. A purchase goes to the store, and only a paid answer grants the pack and saves it.
/// </summary>
public class ShopManager : SingletonMono<ShopManager>
{
    /// <summary>
    /// Packs 8, 10 and 15 hold this same Pack4 array instance, not copies, so a change to its
    /// elements shows in all of them; the same goes for the other Pack*_Fighters arrays.
    /// </summary>
    public static string[] Pack1_Fighters = new string[] { "Volt", "Frost" };
    public static string[] Pack2_Fighters = new string[] { "Thorn", "Nova" };
    public static string[] Pack3_Fighters = new string[] { "Onyx", "FU" };
    public static string[] Pack4_Fighters = new string[] { "Boss9", "Boss2" };
    public static string[] Pack5_Fighters = new string[] { "Dusk", "Sable" };
    public static string[] PackNoel_Fighters = new string[] { "Boss8" };

    /// <summary>
    /// What one pack gives. price is in whole dollars, as GameDataManager's spend tiers count it;
    /// boosters is the charges added to each of the three boosters.
    /// </summary>
    class GamePack
    {
        public string sku;
        public int price;
        public int diamond;
        public int zeni;
        /// <summary>
        /// An empty array by default, so GrantPack's loop and its fighters.Length test work for
        /// packs that give no fighter.
        /// </summary>
        public string[] fighters = new string[0];
        public int boosters;
        /// <summary>
        /// Added to the save's dailyDiamondRemain, e.g. 30 for combo pack 1.
        /// </summary>
        public int dailyDiamondDays;
        /// <summary>
        /// GrantPack only ever sets the save's buffgold to true from this, never back to false.
        /// </summary>
        public bool buffGold;
        /// <summary>
        /// Grants nothing by itself; it only picks the booster dialog swap after the purchase.
        /// </summary>
        public bool isBooster;
    }

    /// <summary>
    /// Static initializers run in text order, so the Pack*_Fighters arrays must stay above this
    /// table; placed below it they would still be null when Concat reads them. Pack 17 joins packs
    /// 1 to 3 into six fighters, and pack 18 joins all six lists into eleven.
    /// </summary>
    static readonly Dictionary<int, GamePack> Packs = new Dictionary<int, GamePack>()
    {
        { 0, new GamePack { sku = "com.dragon.smalldiamond", price = 1, diamond = 100 } },
        { 1, new GamePack { sku = "com.dragon.bigdiamond", price = 5, diamond = 600 } },
        { 2, new GamePack { sku = "com.dragon.superbigdiamond", price = 10, diamond = 1500 } },
        { 6, new GamePack { sku = "com.dragon.starterpack", price = 2, diamond = 200, zeni = 5000, fighters = new string[] { "Thorn" } } },
        { 8, new GamePack { sku = "com.dragon.combo_pack.1", price = 10, fighters = Pack4_Fighters, dailyDiamondDays = 30 } },
        { 9, new GamePack { sku = "com.dragon.combo_pack.2", price = 10, fighters = Pack5_Fighters, buffGold = true } },
        { 10, new GamePack { sku = "com.dragon.poor_combo_pack.1", price = 3, fighters = Pack4_Fighters } },
        { 11, new GamePack { sku = "com.dragon.poor_combo_pack.2", price = 3, fighters = Pack5_Fighters } },
        { 12, new GamePack { sku = "com.dragon.fighter_pack.1", price = 2, fighters = Pack1_Fighters } },
        { 13, new GamePack { sku = "com.dragon.fighter_pack.2", price = 3, fighters = Pack2_Fighters } },
        { 14, new GamePack { sku = "com.dragon.fighter_pack.3", price = 4, fighters = Pack3_Fighters } },
        { 15, new GamePack { sku = "com.dragon.fighter_pack.4", price = 5, fighters = Pack4_Fighters } },
        { 16, new GamePack { sku = "com.dragon.fighter_pack.5", price = 5, fighters = Pack5_Fighters } },
        { 17, new GamePack { sku = "com.dragon.fighter_pack.50", price = 6, fighters = Pack1_Fighters.Concat(Pack2_Fighters).Concat(Pack3_Fighters).ToArray() } },
        { 18, new GamePack { sku = "com.dragon.fighter_pack.all", price = 15, fighters = Pack1_Fighters.Concat(Pack2_Fighters).Concat(Pack3_Fighters).Concat(Pack4_Fighters).Concat(Pack5_Fighters).Concat(PackNoel_Fighters).ToArray() } },
        { 19, new GamePack { sku = "com.dragon.booster", price = 3, isBooster = true } },
        { 20, new GamePack { sku = "com.dragon.removeads", price = 2 } },
        { 21, new GamePack { sku = "com.dragon.fighter_pack.noel", price = 3, fighters = PackNoel_Fighters } },
        { 57, new GamePack { sku = "com.dragon.largebooster", price = 5, boosters = 10, isBooster = true } },
    };

    /// <summary>
    /// SKU by pack index; an index no button sells holds "".
    /// </summary>
    public static string[] AGamePack = Enumerable.Range(0, 58).Select(i => Packs.ContainsKey(i) ? Packs[i].sku : "").ToArray();

    /// <summary>
    /// packIndex must be a key of Packs; AGamePack covers only indexes 0 through 57.
    /// </summary>
    public void BuyAGamePack(int packIndex)
    {
        // The result comes only through the callback, and nothing is granted before it reports
        // paid.
        Store.Buy(AGamePack[packIndex], (bool paid) =>
        {
            if (!paid)
            {
                MessageDialogParams param = new MessageDialogParams();
                param.msg = "Purchase failed! Please try again later!";
                DialogManager.Show(DialogIndex.MessageDialog, param);
                return;
            }
            // The same index is looked up again in Packs, so the granted pack is the one whose SKU
            // was sold.
            GrantPack(Packs[packIndex]);
        });
    }

    void GrantPack(GamePack pack)
    {
        DataManager data = SingletonMono<DataManager>.I;
        // Every add is unconditional: a field the pack leaves unset adds 0.
        data.saveData.diamond += pack.diamond;
        data.saveData.zeni += pack.zeni;
        foreach (string fighter in pack.fighters)
        {
            // Fighters the player already owns are skipped, so buying fighter_pack.all after
            // fighter_pack.1 unlocks 9 of its 11.
            if (!data.HasUnlockedCharacter(fighter))
            {
                data.UnlockNewCharacter(CurrencyType.COMMING_SOON, 0, fighter);
            }
        }
        // Each of the three booster counters gets the full count, e.g. 10 each for largebooster.
        data.saveData.boostPower += pack.boosters;
        data.saveData.boostHp += pack.boosters;
        data.saveData.boostKi += pack.boosters;
        data.saveData.dailyDiamondRemain += pack.dailyDiamondDays;
        if (pack.buffGold)
        {
            data.saveData.buffgold = true;
        }
        // TryGetValue leaves count at 0 for an SKU not yet bought, so the first purchase stores 1
        // and the next stores 2.
        int count;
        data.saveData.iapPurchased.TryGetValue(pack.sku, out count);
        data.saveData.iapPurchased[pack.sku] = count + 1;
        // Saves once, after every change to saveData and before the GameDataManager report and the
        // UI update.
        data.SaveGameData();
        // Reports the whole-dollar price, e.g. 5 for bigdiamond.
        Singleton<GameDataManager>.I.BuyIAPPack(pack.sku, pack.price);

        ViewManager.RefreshView();

        // A booster bought before a match replaces the booster dialog with the one that plays
        // with every booster on.
        if (pack.isBooster && DialogManager.CurrentDialog() is BoosterDialog)
        {
            DialogManager.Hide();
            DialogManager.Show(DialogIndex.BoosterDialogAfterBuyIAP);
        }
        else if (pack.diamond > 0 && pack.zeni == 0 && pack.fighters.Length == 0)
        {
            // Only diamond-only packs reach this branch: packs 0 to 2, e.g. 600 for bigdiamond.
            // The starter pack also gives zeni and a fighter, so it shows the message instead.
            BuyDiamondDialogParams param = new BuyDiamondDialogParams();
            param.diamond = pack.diamond;
            DialogManager.Show(DialogIndex.BuyDiamondDialog, param);
        }
        else
        {
            // Fighter packs, remove-ads, and boosters bought while no BoosterDialog is open end
            // here.
            MessageDialogParams param = new MessageDialogParams();
            param.msg = "Purchase successful! Thank you!";
            DialogManager.Show(DialogIndex.MessageDialog, param);
        }
    }
}
