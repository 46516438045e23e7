/*
 * Holds game mode rows: reward, time limit, trainer image, rule text and difficulty.
 */
using System;
using BN;
using UnityEngine;

[Serializable]
public class ConfigGameModeRecord {
	public int id;
	public string name;
	public int reward;
	public int limit_time;
	public string trainer_img;
	public string rule;
  public int difficult;

  /// <summary>
  /// Casts the stored integer straight to GameDifficult with no range check, so out-of-enum values
  /// pass through.
  /// </summary>
  public GameDifficult GetGameDifficult() {
    return (GameDifficult) difficult;
  }
}

public class ConfigGameMode : BNDataTable<ConfigGameModeRecord> {
}
