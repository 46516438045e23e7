/*
 * Holds daily mission rows: an id, text, a target number, and a reward amount with its
 * CurrencyType.
 */
using System;
using BN;
using UnityEngine;

[Serializable]
public class ConfigDailyMissionRecord {
	public int id;
	public string desciption;
	public int target;
	public int reward;
	public CurrencyType reward_type;
}

public class ConfigDailyMission : BNDataTable<ConfigDailyMissionRecord> {
}
