/*
 * Counts down an NPC's block time each frame and ends the AI's current task once less than 0.98
 * remains; a reload turns the NPC to the enemy and lets the AI decide again.
 */
using UnityEngine;


public class BlockState : NpcBaseState
{

	#region Properties

	private NpcControl _parent;
	private float blockTime;
	#endregion

	#region Functions
	public override void EnterState()
	{
		_parent.audioHandle.PlaySound(SoundIndex.JUMP);
		_parent.animator.Play("Block");
	}

	public override void ReloadState(ReloadStateParam reloadData = null)
	{
		_parent.ForceFacingEnemy();
		_parent.aiControl.BlockStateThinking();
	}

	public override void CheckNextState()
	{
		if (blockTime < 0.98f)
			_parent.aiControl.EndCurrentTask();
	}

	public override void ExitState()
	{

	}

	public override void ExcuseState()
	{
		blockTime -= Time.deltaTime;
	}


	/// <summary>
	/// Only ever raises the timer: with 0.5 left, a call with 0.3 keeps 0.5, while a call with 1.2
	/// sets 1.2.
	/// </summary>
	public void SetBlockTime(float time)
	{
		if (blockTime < time)
			blockTime = time;
	}

	public void ResetBlockTime(float time)
	{
		if (blockTime < time)
			blockTime = time;
	}
    #endregion


}
