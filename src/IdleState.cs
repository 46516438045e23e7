/*
 * The idle state for an NPC: it plays the idle animation, keeps facing the enemy each frame, and
 * lets the AI control choose the next state.
 */
using UnityEngine;

public class IdleState : NpcBaseState
{

	#region Properties

	private NpcControl _parent;

	#endregion

	#region Functions
	
	public override void CheckNextState()
	{
		_parent.aiControl.IdleStateThinking();
	}

	public override void ExcuseState()
	{
		_parent.UpdateFacingEnemy();
	}

	public override void EnterState()
	{
		_parent.animator.Play("idle_2_3");
	}

	public override void ExitState()
	{
	}


	#endregion


}
