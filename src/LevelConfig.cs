/*
 * Serializable level settings whose level_data string is split into parts, using 'Y' as separator
 * in GetLevelData and 'V' in GetLevelDataSegments.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelConfig : BaseConfigData
{
    public string name;
    public string display_name;
    public string skin_name;
    public string image;
    public string level_data;
    public int ai_level;
    public int unlock_price;
    public CurrencyType price_type;

    public string[] GetLevelData()
    {
        return level_data.Split('Y');
    }

    public string[] GetLevelDataSegments()
    {
        return level_data.Split('V');
    }
}
