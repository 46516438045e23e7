using UnityEngine;

/// <summary>
/// Standing state; it keeps facing the enemy and turns the player's input into the next state.
/// </summary>
public class PlayerIdleState : BasicState
{
	private PlayerControl _parent;

	public PlayerIdleState(PlayerControl fighter)
	{
		_stateID = StateID.IdleStateID;
		_parent = fighter;
	}

	public override void EnterState()
	{
		_parent.animator.Play("idle_3_1");
	}

	public override void ExcuseState()
	{
		_parent.UpdateFacingEnemy();
	}

	public override void CheckNextState()
	{
		if (!CheckActionInput() && (_parent.inputCtr.moveX != 0f || _parent.inputCtr.moveY != 0f))
		{
			_parent.ChangeState(_parent.moveState);
		}
	}

	/// <summary>
	/// The buttons, standing or moving: ATK starts the combo, KI the ultimate when KI pays for it or
	/// else the ki blast, TELEPORT the dash, a BLOCK press the counter and a held BLOCK the guard,
	/// a held CHARGE the charge. True when a state was entered.
	/// </summary>
	public bool CheckActionInput()
	{
		InputManager input = _parent.inputCtr;
		if (input.attack)
		{
			_parent.ChangeState(_parent.atkComboState[0]);
		}
		else if (input.ki && _parent.ultimateMoveState.CanEnterState())
		{
			_parent.ChangeState(_parent.ultimateMoveState);
		}
		else if (input.ki && _parent.normalMoveState.CanEnterState())
		{
			_parent.ChangeState(_parent.normalMoveState);
		}
		else if (input.teleport && _parent.dashState.CanEnterState())
		{
			_parent.ChangeState(_parent.dashState);
		}
		else if (input.blockPress)
		{
			_parent.ChangeState(_parent.counterState);
		}
		else if (input.blockHold)
		{
			_parent.ChangeState(_parent.blockState);
		}
		else if (input.charge)
		{
			_parent.ChangeState(_parent.chargeEnergyState);
		}
		else
		{
			return false;
		}
		return true;
	}
}
