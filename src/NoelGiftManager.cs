/*
 * Records when the gift was claimed and persists that single timestamp through SaveGameManager
 * under the "noel_gift" key. m_Data stays null until SetData runs, so SetData must come before
 * ClaimGift and GetRemainTime. ClaimGift unlocks the gift fighter if needed, stamps the current
 * time and saves, and GetRemainTime then counts down 24 hours from that stamp.
 */
using System;
using RalraLia;
using UnityEngine;

public class NoelGiftManager : Singleton<NoelGiftManager>, ISaveData
{
    [Serializable]
    public class SaveData
    {
        public string ClaimedDay;
    }

    public static string sNoelGiftFighter = "Boss04";
    
    private NoelGiftManager.SaveData m_Data;

    /* Save Implement */
    public bool IsDataReady()
    {
        return true;
    }

    public object GetData()
    {
        return m_Data;
    }

    public void SetData(string data)
    {
        if(!string.IsNullOrEmpty(data))
            m_Data = JsonUtility.FromJson<NoelGiftManager.SaveData>(data);
        else m_Data = new NoelGiftManager.SaveData();
    }

    public void RegisterSaveData()
    {
        SaveGameManager.I.RegisterMandatoryData("noel_gift", this);
    }

    public void Init()
    {
        SaveGameManager.I.Save(true, true);
    }
    /* Save Implement */
    
    public bool IsClaimedGift()
    {
        return true;
    }

    /// <summary>
    /// Unlocks sNoelGiftFighter (once) and stamps the claim, which starts GetRemainTime's wait.
    /// </summary>
    public void ClaimGift()
    {
        if (!SingletonMono<DataManager>.I.HasUnlockedCharacter(sNoelGiftFighter))
        {
            SingletonMono<DataManager>.I.UnlockNewCharacter(CurrencyType.COMMING_SOON, 0, sNoelGiftFighter);
        }
        // Stored in the "o" round-trip format so that DateTime.TryParse in GetRemainTime can read
        // it back.
        m_Data.ClaimedDay = DateTime.Now.ToString("o");
        SaveGameState();
    }

    public void SaveGameState()
    {
        SaveGameManager.I.Save(true, true);
    }

    /// <summary>
    /// Returns the seconds left and never goes below 0: a claim at 10:00 checked at 16:00 the same
    /// day gives 18 hours, or 64800. A missing or unparsable stamp also gives 0.
    /// </summary>
    public double GetRemainTime()
    {
        if (DateTime.TryParse(m_Data.ClaimedDay, out var claimedAt))
        {
            var timeLeft = claimedAt.AddDays(1).Subtract(DateTime.Now);
            return Math.Max(timeLeft.TotalSeconds, 0);
        }

        return 0;
    }
}
