/*
 * Idle pose that faces the enemy every frame and leaves the choice of next state to the AI's
 * IdleStateThinking.
 */
using UnityEngine;

public class NPCIdleState : BasicState
{
	private NpcControl _parent;

	public override void CheckNextState()
	{
		_parent.aiControl.IdleStateThinking();
	}

	public override void EnterState()
	{
		_parent.animator.Play("idle_3_1");
	}

	public override void ExcuseState()
	{
		_parent.UpdateFacingEnemy();
	}

	public NPCIdleState(NpcControl fighter)
	{
		_stateID = StateID.IdleStateID;
		_parent = fighter;
	}

	public override void ExitState()
	{
	}
}
