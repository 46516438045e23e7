/*
 * Keeps the NPC blocking while blockTime counts down; each ReloadState turns it to the enemy and
 * lets the AI react, and once blockTime is negative the AI's current task ends.
 */
using UnityEngine;

public class NPCBlockState : BasicState
{
	private NpcControl _parent;
	private float blockTime;

	public NPCBlockState(NpcControl fighter)
	{
		_stateID = StateID.BlockStateID;
		_parent = fighter;
	}

	public override void CheckNextState()
	{
		if (blockTime < 0)
		{
			_parent.aiControl.EndCurrentTask();
		}
	}

	public override void ReloadState(ReloadStateParam reloadData = null)
	{
		_parent.ForceFacingEnemy();
		_parent.aiControl.BlockStateThinking();
	}

	public override void EnterState()
	{
		_parent.audioHandle.PlaySound(SoundIndex.JUMP);
		_parent.animator.Play("Block");
	}

	public override void ExitState()
	{
	}

	public void SetBlockTime(float time)
	{
		// Only lengthens the block; a shorter time leaves it unchanged.
		if (blockTime < time)
		{
			blockTime = time;
		}
	}

	public override void ExcuseState()
	{
		blockTime -= Time.deltaTime;
	}
}
