using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily login calendar, loaded from Resources/Config/DailyRewardConfig. One entry a day.
/// </summary>
public class DailyRewardConfig : ScriptableObject
{
    public List<DailyRewardConfigData> Record = new List<DailyRewardConfigData>();
}

[Serializable]
public class DailyRewardConfigData
{
    public DailyRewardManager.DailyRewardType Reward;
    public int Amount;
    public int DayIndex;
}
