using System;
using System.Collections.Generic;
using RalraLia;
using UnityEngine;

/// <summary>
/// Keeps the gift codes already redeemed, saved under "gift_code".
/// </summary>
public class GiftCodeManager : SingletonMono<GiftCodeManager>, ISaveData
{
    [Serializable]
    public class SaveData
    {
        public List<string> RedeemedCodes = new List<string>();
    }

    private SaveData m_Data;

    public void RegisterSaveData()
    {
        Singleton<SaveGameManager>.I.RegisterMandatoryData("gift_code", this);
    }

    public object GetData()
    {
        return m_Data;
    }

    /// <summary>
    /// Null or empty input gives a fresh SaveData.
    /// </summary>
    public void SetData(string data)
    {
        if (!string.IsNullOrEmpty(data))
            m_Data = JsonUtility.FromJson<SaveData>(data);
        else m_Data = new SaveData();
        if (m_Data.RedeemedCodes == null)
            m_Data.RedeemedCodes = new List<string>();
    }
}
