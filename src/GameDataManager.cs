/*
 * Keeps per-player purchase and engagement data and reports it to tracking. SetData loads the
 * saved record and then merges in pack keys from DataManager's iapPurchased, so DataManager's save
 * must already be loaded. Each tracking method sends the same three fields, playing time, pay type
 * from GetPayType and unlocked character count, together with event-specific entries. BuyIAPPack
 * and WatchAds update their counters after sending the event and then request a save.
 */
using System.Collections.Generic;
using RalraLia;
using UnityEngine;

public class GameDataManager : Singleton<GameDataManager>, ISaveData
{
    private SaveData saveData;

    public bool IsBoughtIAPPack(string packID)
    {
        // Before SetData has run, every pack is reported as bought.
        if (saveData == null)
        {
            return true;
        }
        return saveData.BoughtIAPPacks.Contains(packID);
    }

    [System.Serializable]
    public class SaveData
    {
        public int TotalIAPSpent;
        public List<string> BoughtIAPPacks = new List<string>();
        public int PlayDay;
        public int IAPCount;
        public int AdsCount;
        public bool ShowControlTutorial;
    }

    /// <summary>
    /// Reads and writes straight through to saveData, so SetData must have run before this property
    /// is used.
    /// </summary>
    public bool ShowControlTutorial
    {
        get => saveData.ShowControlTutorial;
        set => saveData.ShowControlTutorial = value;
    }

    public void SetData(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            saveData = new SaveData();
        }
        else
        {
            saveData = JsonUtility.FromJson<SaveData>(data);
        }

        // Packs already recorded in DataManager's purchases are merged in; keys already present
        // are skipped.
        var iaps = SingletonMono<DataManager>.I.saveData.iapPurchased;
        foreach (var iap in iaps)
        {
            if (saveData.BoughtIAPPacks.Contains(iap.Key))
            {
                continue;
            }
            saveData.BoughtIAPPacks.Add(iap.Key);
        }
    }

    public void RegisterSaveData()
    {
        Singleton<SaveGameManager>.I.RegisterMandatoryData("game_data", this);
    }

    public void BuyIAPPack(string packID, int price)
    {
        var dict = new Dictionary<string, object>();
        // The payload is built before the counters change, so Total_Spent and IAP_Count describe
        // the state before this purchase.
        dict["User_Playing_Time"] = saveData.PlayDay;
        dict["User_Pay_Type"] = GetPayType();
        dict["User_Collection"] = SingletonMono<DataManager>.I.GetNumUnlockedCharacter();
        dict["package"] = packID;
        dict["Total_Spent"] = saveData.TotalIAPSpent;
        dict["IAP_Count"] = saveData.IAPCount;
        SingletonMono<TrackingManager>.I.TrackEvent("BUY_IAP",dict);
        
        // Buying a pack that is already owned still adds to the totals in memory, but the method
        // returns before the Save call.
        saveData.TotalIAPSpent += price;
        saveData.IAPCount++;
        if (IsBoughtIAPPack(packID))
        {
            return;
        }
        saveData.BoughtIAPPacks.Add(packID);
        Singleton<SaveGameManager>.I.Save(true, true);
    }

    public string GetPayType()
    {
        // Tiers by cumulative spend: 0 or less is Free, 1 to 5 is Minnow, 6 to 20 is Dolphin, 21
        // to 50 is Whale, and 51 and above is Super Whale; for example, 20 is Dolphin and 21 is
        // Whale.
        if (saveData.TotalIAPSpent >= 51)
        {
            return "Super Whale";
        }
        else if (saveData.TotalIAPSpent >= 21)
        {
            return "Whale";
        }
        else if (saveData.TotalIAPSpent >= 6)
        {
            return "Dolphin";
        }
        else if (saveData.TotalIAPSpent >= 1)
        {
            return "Minnow";
        }
        return "Free";
    }

    public void TrackingWhenStartInGame(string mode)
    {
        var dict = new Dictionary<string, object>();
        dict["User_Playing_Time"] = saveData.PlayDay;
        dict["User_Pay_Type"] = GetPayType();
        dict["User_Collection"] = SingletonMono<DataManager>.I.GetNumUnlockedCharacter();
        dict["Mode"] = mode;
        SingletonMono<TrackingManager>.I.TrackEvent("START_GAME", dict);
    }

    public void TrackingUseBooster(string booster, string mode)
    {
        var dict = new Dictionary<string, object>();
        dict["User_Playing_Time"] = saveData.PlayDay;
        dict["User_Pay_Type"] = GetPayType();
        dict["User_Collection"] = SingletonMono<DataManager>.I.GetNumUnlockedCharacter();
        dict["Booster"] = booster;
        dict["Mode"] = mode;
        SingletonMono<TrackingManager>.I.TrackEvent("USE_BOOSTER", dict);
    }

    public void WatchAds(string adsType)
    {
        var dict = new Dictionary<string, object>();
        dict["User_Playing_Time"] = saveData.PlayDay;
        dict["User_Pay_Type"] = GetPayType();
        dict["User_Collection"] = SingletonMono<DataManager>.I.GetNumUnlockedCharacter();
        dict["Ads_Type"] = adsType;
        SingletonMono<TrackingManager>.I.TrackEvent("WATCH_ADS", dict);
        
        // The event is sent with the ad count from before this view; the count is then incremented
        // and saved at once.
        saveData.AdsCount++;
        Singleton<SaveGameManager>.I.Save(true, true);
    }

    public object GetData()
    {
        return saveData;
    }
}
