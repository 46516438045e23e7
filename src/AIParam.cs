/*
 * Serializable set of AI tuning values edited in the Unity inspector: integer rates grouped by
 * headers for defending and countering, melee attacks, skills and KI, then float distance
 * thresholds and an action delay.
 */
using System;
using UnityEngine;

[Serializable]
public class AIParam
{
	/// <summary>
	/// Range limits only inspector editing to 0–100; values assigned from code are not clamped.
	/// </summary>
	[Range(0, 100), Header("Defend / Counter Rate")]
	public int defendRate;
	[Range(0, 100)]
	public int dashCounterRate;
	[Range(0, 100)]
	public int counterAtkRate;
	[Range(0, 100)]
	public int counterStrongAtkRate;
	[Range(0, 100)]
	public int counterCounterRate;
	[Range(0, 100)]
	public int counterBlockRate;
	[Range(0, 100)]
	public int blockCounterRate;

	[Range(0, 100), Header("Melee Attack Rate")]
	public int meleeRate;
	[Range(0, 100)]
	public int atkComboRate;
	[Range(0, 100)]
	public int atkStrongRate;
	[Range(0, 100)]
	public int counterRate;
	[Range(0, 100)]
	public int stopAtkRate;

	[Range(0, 100), Header("Skill Rate")]
	public int normalSkillRate;
	[Range(0, 100)]
	public int superSkillRate;

	[Range(0, 100), Header("KI Rate")]
	public int chargeRate;
	[Range(0, 100)]
	public int transormRate;

	[Header("Range Data")]
	public float meleeRange = 70;
	public float defendMoveRange = 100;
	public float strongAtkRange = 100;

	[Header("Delay Time Action")]
	public float actionDelay = 0.1f;
}
