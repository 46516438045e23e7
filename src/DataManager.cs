/*
 * Holds the player's progress in one GameSaveData object, stored as JSON in PlayerPrefs under a
 * single key, while the sound, music and vibration toggles each use their own int key. Init must
 * run first, because saveData stays null until LoadGameData fills it. Most mutators change
 * saveData and then call SaveGameData, so each change is written at once. The new-day checks
 * compare the last login with today, clear the daily tasks and may grant a diamond bonus.
 * Ad-driven unlocks read ConfigDataManager.configFighter, so the config tables must be loaded
 * before those calls.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class DataManager : SingletonMono<DataManager>
{
    /// <summary>
    /// Set to true only when LoadGameData finds no stored string longer than 10 characters.
    /// </summary>
    public bool firstLaunch;
    public GameSaveData saveData;

    /// <summary>
    /// Adds num to the stored count, or creates the record starting at num. For example, a stored 3
    /// with num 2 becomes 5. A negative num lowers the count.
    /// </summary>
    public void UpdateDailyMission(int taskID, int num)
    {
        if (saveData.dailyTask.ContainsKey(taskID))
        {
            saveData.dailyTask[taskID].number += num;
        }
        else
        {
            DailyTaskData _item = new DailyTaskData();
            _item.number = num;
            saveData.dailyTask.Add(taskID, _item);
        }
        SaveGameData();
    }

    /// <summary>
    /// Loads the save and then runs the callback in the same call, just as Init does.
    /// </summary>
    public void InitWithCallback(Action _callback)
    {
        LoadGameData();
        if (_callback != null)
        {
            _callback();
        }
    }

    /// <summary>
    /// A missing record is created with its default count and marked claimed.
    /// </summary>
    public void ClaimDailyTaskReward(int taskID)
    {
        if (saveData.dailyTask.ContainsKey(taskID))
        {
            saveData.dailyTask[taskID].isClaimed = true;
        }
        else
        {
            DailyTaskData _item = new DailyTaskData();
            _item.isClaimed = true;
            saveData.dailyTask.Add(taskID, _item);
        }
        SaveGameData();
    }

    /// <summary>
    /// Writes only when the JSON is longer than 10 characters. PlayerPrefs.Save then flushes every
    /// pending pref to disk, including the toggle keys.
    /// </summary>
    public void SaveGameData()
    {
        String _cached = JsonConvert.SerializeObject(saveData);
        if (_cached != null && _cached.Length > 10)
        {
            PlayerPrefs.SetString("SAVE_GAME_DATA", _cached);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Runs at most once per calendar day, because ResetDailyTask sets lastLogin to now. While days
    /// remain, each run adds 15 diamonds and uses up one bonus day.
    /// </summary>
    public void CheckNewDayBonusLegacy()
    {
        if (saveData.lastLogin.Date != DateTime.Today)
        {
            ResetDailyTask(true);
            if (saveData.dailyDiamondRemain > 0)
            {
                saveData.dailyDiamondRemain--;
                saveData.diamond += 15;
                MessageDialogParams _params = new MessageDialogParams();
                _params.msg = String.Format("You earned 68 diamond! Bonus remmains {0} days!", saveData.dailyDiamondRemain);
                DialogManager.Show(DialogIndex.MessageDialog, _params);
            }
            saveData.playedDay++;
            SaveGameData();
        }
    }

    public int zeni
    {
        get { return saveData.zeni; }
    }

    public int diamond
    {
        get { return saveData.diamond; }
    }

    /// <summary>
    /// True when no purchase record exists, or when no SKU in ShopManager.AGamePack has a count
    /// above zero.
    /// </summary>
    public bool hasFirstPurchaseBonus
    {
        get
        {
            var iap = saveData.iapPurchased;
            if (iap == null)
                return true;
            for (int i = 0; i < ShopManager.AGamePack.Length; i++)
            {
                var sku = ShopManager.AGamePack[i];
                if (iap.ContainsKey(sku) && iap[sku] > 0)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public void Init(Action _callback)
    {
        LoadGameData();// if no save data found firstLaunch will be set to true
        if (_callback != null)
        {
            _callback();
        }
    }

    /// <summary>
    /// A string of 10 characters or fewer counts as no save, and a fresh GameSaveData is built
    /// instead.
    /// </summary>
    private void LoadGameData()
    {
        String _cached = PlayerPrefs.GetString("SAVE_GAME_DATA", string.Empty);
        if (_cached != null && _cached.Length > 10)
        {
            saveData = JsonConvert.DeserializeObject<GameSaveData>(_cached, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
            // Fills an empty total from the two older counters. For example, a total of 0 with
            // counts of 2 and 3 becomes 5.
            if (saveData.totalAdsWatched == 0)
            {
                saveData.totalAdsWatched = saveData.friezaAdsWatched + saveData.futureAdsWatched;
            }
        }
        else
        {
            saveData = new GameSaveData();
            saveData.InitData();
            firstLaunch = true;
        }
    }

    /// <summary>
    /// Same flow as CheckNewDayBonusLegacy but grants 25 diamonds. For example, 3 days remaining
    /// becomes 2, and diamond goes up by 25.
    /// </summary>
    public void CheckResetNewDay()
    {
        if (saveData.lastLogin.Date != DateTime.Today)
        {
            ResetDailyTask(true);
            if (saveData.dailyDiamondRemain > 0)
            {
                saveData.dailyDiamondRemain--;
                saveData.diamond += 25;
                MessageDialogParams _params = new MessageDialogParams();
                _params.msg = String.Format("You earned 25 diamond! Bonus remmains {0} days!", saveData.dailyDiamondRemain);
                DialogManager.Show(DialogIndex.MessageDialog, _params);
            }
            saveData.playedDay++;
            SaveGameData();
        }
    }

    public bool GetMusicOn()
    {
        return PlayerPrefs.GetInt("MusicOn", 1) == 1 ? true : false;
    }

    /// <summary>
    /// A missing key reads as on. Any stored value other than 1 reads as off. The setter does not
    /// call PlayerPrefs.Save, so the value reaches disk on the next save or flush.
    /// </summary>
    public bool isMusicOn
    {
        get { return PlayerPrefs.GetInt("MusicOn", 1) == 1 ? true : false; }
        set
        {
            int _value = value ? 1 : 0;
            PlayerPrefs.SetInt("MusicOn", _value);
        }
    }

    /// <summary>
    /// No balance check is made, so an amount larger than zeni leaves a negative balance.
    /// </summary>
    public void SpendZeni(int zeni)
    {
        saveData.zeni -= zeni;
        SaveGameData();
    }

    public bool HasUnlockedCharacter(string name)
    {
        return saveData.unlockCharacter.Contains(name);
    }

    public void SpendDiamond(int diamond)
    {
        saveData.diamond -= diamond;
        SaveGameData();
    }

    /// <summary>
    /// Bumps both ad counters, then unlocks every ADS-priced fighter not yet owned whose
    /// unlock_price is at or below the new total. If the total reaches 5, fighters priced at 3 and
    /// at 5 both unlock, but only one dialog is shown.
    /// </summary>
    public void ViewRewaredAds()
    {
        saveData.rewardVideoView++;
        saveData.totalAdsWatched++;
        bool unlockMessageShown = false;
        foreach (ConfigFighterRecord item in ConfigDataManager.configFighter.records)
        {
            if (item.price_type == CurrencyType.ADS && !IsUnlockCharacter(item.name) && item.unlock_price <= saveData.totalAdsWatched)
            {
                saveData.UnlockNewCharacter(item.name);
                if (!unlockMessageShown)
                {
                    MessageDialogParams _params = new MessageDialogParams();
                    _params.msg = "You have unlocked a new warrior through view Ads!!";
                    DialogManager.Show(DialogIndex.MessageDialog, _params);
                }
                unlockMessageShown = true;
            }
        }
        SaveGameData();
    }

    public int GetZeni()
    {
        return saveData.zeni;
    }

    public bool IsUnlockCharacter(string name)
    {
        return HasUnlockedCharacter(name);
    }

    public void LockAds()
    {
        saveData.isUnlockAds = false;
        SaveGameData();
    }

    /// <summary>
    /// The blank record it adds is not saved until a later SaveGameData.
    /// </summary>
    public DailyTaskData GetDailyMission(int taskID)
    {
        if (!saveData.dailyTask.ContainsKey(taskID))
        {
            DailyTaskData _item = new DailyTaskData();
            saveData.dailyTask.Add(taskID, _item);
        }
        return saveData.dailyTask[taskID];
    }

    public void UnlockAds()
    {
        saveData.isUnlockAds = true;
        SaveGameData();
    }

    public void ClaimedDailyMission(int taskID)
    {
        if (saveData.dailyTask.ContainsKey(taskID))
        {
            saveData.dailyTask[taskID].isClaimed = true;
        }
        else
        {
            DailyTaskData _item = new DailyTaskData();
            _item.isClaimed = true;
            saveData.dailyTask.Add(taskID, _item);
        }
        SaveGameData();
    }

    public void SpendDiamondAmount(int diamond)
    {
        saveData.diamond -= diamond;
        SaveGameData();
    }

    public bool isVibrateOn
    {
        get { return PlayerPrefs.GetInt("VibrateOn", 1) == 1 ? true : false; }
        set
        {
            int _value = value ? 1 : 0;
            PlayerPrefs.SetInt("VibrateOn", _value);
        }
    }

    public bool GetVibrateOn()
    {
        return PlayerPrefs.GetInt("VibrateOn", 1) == 1 ? true : false;
    }

    public void SetVibrateOn(bool value)
    {
        int _value = value ? 1 : 0;
        PlayerPrefs.SetInt("VibrateOn", _value);
    }

    public int GetNumUnlockedCharacter()
    {
        return saveData.GetNumUnlockedCharacter();
    }

    public void SetSoundOn(bool value)
    {
        int _value = value ? 1 : 0;
        PlayerPrefs.SetInt("SoundOn", _value);
    }

    /// <summary>
    /// newday only controls whether refreshDailyTaskReward is cleared. The task table is replaced
    /// with an empty one and lastLogin is stamped, so the same-day date check then fails. Nothing
    /// is saved here, so callers persist the result.
    /// </summary>
    public void ResetDailyTask(bool newday)
    {
        if (newday)
            saveData.refreshDailyTaskReward = false;
        saveData.doubleDailyTaskReward = false;
        saveData.rewardVideoView = 0;
        saveData.dailyTask = new Dictionary<int, DailyTaskData>();
        saveData.lastLogin = DateTimeHelper.GetTimeNow();
    }

    public bool GetSoundOn()
    {
        return PlayerPrefs.GetInt("SoundOn", 1) == 1 ? true : false;
    }

    public int GetDiamond()
    {
        return saveData.diamond;
    }

    /// <summary>
    /// Same rule as hasFirstPurchaseBonus.
    /// </summary>
    public bool CheckFirstPurchaseBonus()
    {
        var iap = saveData.iapPurchased;
        if (iap == null)
            return true;
        for (int i = 0; i < ShopManager.AGamePack.Length; i++)
        {
            var sku = ShopManager.AGamePack[i];
            if (iap.ContainsKey(sku) && iap[sku] > 0)
            {
                return false;
            }
        }
        return true;
    }

    public bool isSoundOn
    {
        get { return PlayerPrefs.GetInt("SoundOn", 1) == 1 ? true : false; }
        set
        {
            int _value = value ? 1 : 0;
            PlayerPrefs.SetInt("SoundOn", _value);
        }
    }

    public void AddZeni(int zeni)
    {
        saveData.zeni += zeni;
        SaveGameData();
    }

    public void SetMusicOn(bool value)
    {
        int _value = value ? 1 : 0;
        PlayerPrefs.SetInt("MusicOn", _value);
    }

    /// <summary>
    /// Same steps as ResetDailyTask.
    /// </summary>
    public void ResetDailyTaskState(bool newday)
    {
        if (newday)
            saveData.refreshDailyTaskReward = false;
        saveData.doubleDailyTaskReward = false;
        saveData.rewardVideoView = 0;
        saveData.dailyTask = new Dictionary<int, DailyTaskData>();
        saveData.lastLogin = DateTimeHelper.GetTimeNow();
    }

    /// <summary>
    /// Like SaveGameData, but it needs more than 30 characters before writing.
    /// </summary>
    public void SaveGameDataStrict()
    {
        String _cached = JsonConvert.SerializeObject(saveData);
        if (_cached != null && _cached.Length > 30)
        {
            PlayerPrefs.SetString("SAVE_GAME_DATA", _cached);
            PlayerPrefs.Save();
        }
    }

    public void SpendZeniAmount(int zeni)
    {
        saveData.zeni -= zeni;
        SaveGameData();
    }

    /// <summary>
    /// Overwrites dayLogin with the value given; it does not increment it.
    /// </summary>
    public void SetLoginDay(int day)
    {
        saveData.dayLogin = day;
        SaveGameData();
    }
    public void UpdateLoginReward(int day)
    {
        saveData.dayLogin = day;
        SaveGameData();
    }

    public void GrantDiamond(int diamond)
    {
        saveData.diamond += diamond;
        SaveGameData();
    }

    /// <summary>
    /// Only DIAMOND and COIN deduct a price. Any other currency type unlocks the fighter for free
    /// here.
    /// </summary>
    public void PurchaseCharacter(CurrencyType type, int price, string name)
    {
        if (type == CurrencyType.DIAMOND)
        {
            saveData.diamond -= price;
        }
        else if (type == CurrencyType.COIN)
        {
            saveData.zeni -= price;
        }
        saveData.UnlockNewCharacter(name);
        SaveGameData();
    }

    public int GetUnlockedCharacterCount() { return saveData.GetNumUnlockedCharacter(); }

    /// <summary>
    /// Same steps as PurchaseCharacter.
    /// </summary>
    public void UnlockNewCharacter(CurrencyType type, int price, string name)
    {
        if (type == CurrencyType.DIAMOND)
        {
            saveData.diamond -= price;
        }
        else if (type == CurrencyType.COIN)
        {
            saveData.zeni -= price;
        }
        saveData.UnlockNewCharacter(name);
        SaveGameData();
    }

    public void EnableAdsUnlock()
    {
        saveData.isUnlockAds = true;
        SaveGameData();
    }

    public void DisableAdsUnlock()
    {
        saveData.isUnlockAds = false;
        SaveGameData();
    }

    /// <summary>
    /// Same as GetDailyMission: a new record is added but not saved.
    /// </summary>
    public DailyTaskData GetOrCreateDailyMission(int taskID)
    {
        if (!saveData.dailyTask.ContainsKey(taskID))
        {
            DailyTaskData _item = new DailyTaskData();
            saveData.dailyTask.Add(taskID, _item);
        }
        return saveData.dailyTask[taskID];
    }

    /// <summary>
    /// Same accumulation as UpdateDailyMission, followed by a save.
    /// </summary>
    public void ProgressDailyMission(int taskID, int num)
    {
        if (saveData.dailyTask.ContainsKey(taskID))
        {
            saveData.dailyTask[taskID].number += num;
        }
        else
        {
            DailyTaskData _item = new DailyTaskData();
            _item.number = num;
            saveData.dailyTask.Add(taskID, _item);
        }
        SaveGameData();
    }

    public void AddDiamond(int diamond)
    {
        saveData.diamond += diamond;
        SaveGameData();
    }

    public void GrantZeni(int zeni)
    {
        saveData.zeni += zeni;
        SaveGameData();
    }

    /// <summary>
    /// Same flow as ViewRewaredAds: several fighters can unlock in one call, but the dialog appears
    /// once, and the save follows the loop.
    /// </summary>
    public void ProcessRewardedAdUnlocks()
    {
        saveData.rewardVideoView++;
        saveData.totalAdsWatched++;
        bool unlockMessageShown = false;
        foreach (ConfigFighterRecord item in ConfigDataManager.configFighter.records)
        {
            if (item.price_type == CurrencyType.ADS && !IsUnlockCharacter(item.name) && item.unlock_price <= saveData.totalAdsWatched)
            {
                saveData.UnlockNewCharacter(item.name);
                if (!unlockMessageShown)
                {
                    MessageDialogParams _params = new MessageDialogParams();
                    _params.msg = "You have unlocked a new warrior through view Ads!!";
                    DialogManager.Show(DialogIndex.MessageDialog, _params);
                }
                unlockMessageShown = true;
            }
        }
        SaveGameData();
    }
}
