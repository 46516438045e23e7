/*
 * Holds fighter rows: names, skin, image, level data, AI level and unlock price.
 */
using System;
using BN;
using UnityEngine;

[Serializable]
public class ConfigFighterRecord {
	public string name;
	public string display_name;
	public string skin_name;
	public string image;
	public string level_data;
	public int ai_level;
  public int unlock_price;
  public CurrencyType price_type;

  /// <summary>
  /// Splits on commas on every call, so an empty level_data gives one empty entry and a null one
  /// throws.
  /// </summary>
  public string[] GetLevelData() {
    return level_data.Split(',');
  }
}

public class ConfigFighter : BNDataTable<ConfigFighterRecord> {
}
