/*
 * Holds battle map rows, each an id with a name and a prefab string.
 */
using System;
using BN;
using UnityEngine;

[Serializable]
public class ConfigBattleMapRecord {
	public int id;
	public string name;
	public string prefab;
}

public class ConfigBattleMap : BNDataTable<ConfigBattleMapRecord> {
}
