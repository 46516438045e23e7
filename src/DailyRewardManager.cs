/*
 * Runs a linear sequence of daily rewards. The saved ClaimedDay picks the next config record, and
 * LastClaimDay holds the UTC day-of-year of the last claim. SetData must run before Init, because
 * Init calls CheckReward, which reads saveData. CheckReward opens the reward dialog when today's
 * UTC day-of-year differs from LastClaimDay. ClaimReward grants the record at ClaimedDay, stamps
 * today, advances the index and saves. The isDailyRewardPopupOpen flag keeps the dialog from being
 * shown twice at once.
 */
using System;
using RalraLia;
using UnityEngine;

public class DailyRewardManager : Singleton<DailyRewardManager>, ISaveData
{
    private DailyRewardSaveData saveData;
    public DailyRewardConfig Config;
    
    /// <summary>
    /// Both dialog-opening paths set this flag, and only ClaimReward clears it, so it stays set
    /// until a claim is made.
    /// </summary>
    private bool isDailyRewardPopupOpen = false;
    public void OpenDailyRewardPopup()
    {
        if (isDailyRewardPopupOpen)
        {
            return;
        }
        
        isDailyRewardPopupOpen = true;

        DialogManager.Show(DialogIndex.DailyRewardDialog);
    }

    public int GetClaimedDay()
    {
        return saveData.ClaimedDay;
    }

    public bool IsDailyRewardPopupOpen()
    {
        return isDailyRewardPopupOpen;
    }

    public bool CanClaimReward()
    {
        return true;
    }

    public void ClaimReward()
    {
        // The record is chosen by the number of claims so far: with ClaimedDay 2, the third record
        // is granted.
        var data = Config.Record[saveData.ClaimedDay];
        var dialogParams =new MessageDialogParams();
        switch (data.Reward)
        {
            case DailyRewardType.Diamond:
                SingletonMono<DataManager>.I.AddDiamond(data.Amount);
                dialogParams.msg = $"Your daily reward: {data.Amount} Diamond!!";
                break;
            case DailyRewardType.Gold:
                SingletonMono<DataManager>.I.AddZeni(data.Amount);
                dialogParams.msg = $"Your daily reward: {data.Amount} Zenni!!";
                break;
            case DailyRewardType.Xeno:
                SingletonMono<DataManager>.I.UnlockNewCharacter(CurrencyType.COMMING_SOON, 0, "Boss4");
                dialogParams.msg = $"Your daily reward: Xeno Fighter!!";
                break;
            case DailyRewardType.Girl_Saiyan:
                SingletonMono<DataManager>.I.UnlockNewCharacter(CurrencyType.COMMING_SOON, 0, "Boss8");
                dialogParams.msg = $"Your daily reward: Saiyan Fighter!!";
                break;
            case DailyRewardType.BlackGoku3:
                SingletonMono<DataManager>.I.UnlockNewCharacter(CurrencyType.COMMING_SOON, 0, "GOD BLACK GOKU");
                dialogParams.msg = $"Your daily reward: God Black Goku Fighter!!";
                break;
        }

        DialogManager.Show(DialogIndex.MessageDialog, dialogParams);
        // Stamping today's day-of-year makes CheckReward skip the dialog until the UTC day
        // changes, and ClaimedDay then points at the next record.
        saveData.LastClaimDay = DateTime.UtcNow.DayOfYear;
        saveData.ClaimedDay++;
        isDailyRewardPopupOpen = false;
        // The reward itself and this manager's updated state are both persisted right after the
        // claim.
        SingletonMono<DataManager>.I.SaveGameData();
        Singleton<SaveGameManager>.I.Save(true, true);
    }

    public DailyRewardConfigData GetReward()
    {
        return Config.Record[saveData.ClaimedDay];
    }

    public bool IsFirstTime()
    {
        return saveData.ClaimedDay == 0;
    }

    public void Init()
    {
        Config = Resources.Load<DailyRewardConfig>("Config/DailyRewardConfig");
        for (int i = 0; i < Config.Record.Count; i++)
        {
            // Each record is given its own list position, so record 0 gets DayIndex 0, record 1
            // gets DayIndex 1, and so on.
            Config.Record[i].DayIndex = i;
        }
        CheckReward();
    }

    public void RegisterSaveData()
    {
        Singleton<SaveGameManager>.I.RegisterMandatoryData("dailyreward", this);
    }

    public void SetData(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            saveData = new DailyRewardSaveData();
        }
        else
        {
            saveData = JsonUtility.FromJson<DailyRewardSaveData>(data);
        }

        // The value -1 marks a save that has never stamped a day; stamping today means a fresh
        // save sees no reward dialog until the next UTC day.
        if (saveData.LastClaimDay == -1)
        {
            saveData.LastClaimDay = DateTime.UtcNow.DayOfYear;
        }
       
    }

    public void CheckReward()
    {
        // Once every record has been claimed, meaning ClaimedDay has reached the record count, no
        // dialog is offered again.
        if (saveData.ClaimedDay >= Config.Record.Count)
        {
            return;
        }
        if (DateTime.UtcNow.DayOfYear != saveData.LastClaimDay)
        {
            if (!isDailyRewardPopupOpen)
            {
                isDailyRewardPopupOpen = true;
                DialogManager.Show(DialogIndex.DailyRewardDialog);
            }
        }
    }

    public object GetData()
    {
        return saveData;
    }

    public class DailyRewardSaveData
    {
        public int ClaimedDay;
        public int SAVE_VERSION = 1;
        public int LastClaimDay = -1;
    }

    public enum DailyRewardType
    {
        Diamond,
        Gold,
        Xeno,
        Girl_Saiyan,
        BlackGoku3,
    }
}
