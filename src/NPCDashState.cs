/*
 * Teleport attack. EnterState and ResetDash play the teleport clip, restart the timer and spend
 * kiCost; past waitTime the NPC is moved once to the opponent's position plus the CalDashPosition
 * offset, turned to the enemy and given an attack clip by the offset's larger axis. Past
 * changeTime the AI is consulted on each check, and past endTime the task ends. CanEnterState
 * requires the opponent to be dash-attackable and KI of at least kiCost.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class NPCDashState : BasicState
{
	private NpcControl _parent;
	private DashStateData stateData;
	private bool isAtk;
	private float _runStateTime;

	public NPCDashState(NpcControl fighter)
	{
		_stateID = StateID.DashStateID;
		_parent = fighter;
	}

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.dashStateData;
    }

    public override void EnterState()
    {
        _parent.animator.Play("Teleport");
		_runStateTime = 0f;
		isAtk = false;
		_parent.audioHandle.PlaySound(SoundIndex.TELEPORT);
		_parent.KI -= stateData.kiCost;
	}

	public override void ExcuseState()
	{
		if (!isAtk && _runStateTime > stateData.waitTime)
		{
			// Only x and y get the offset; z stays the opponent's.
			Vector3 _pos = _parent._oppenent._trans.position;
			Vector2 dashPosition = _parent.moveHandler.CalDashPosition(_pos);
			_pos.x += dashPosition.x;
			_pos.y += dashPosition.y;
			_parent._trans.position = _pos;
			_parent.UpdateFacingEnemy();
			// Ties go vertical. Example: offset (-40, 10) plays Atk_Combo_1, (5, 60) plays
			// Atk_Combo_4.
			if (Mathf.Abs(dashPosition.x) > Mathf.Abs(dashPosition.y))
			{
				if (dashPosition.x > 0)
				{
					_parent.animator.Play("Atk_Combo_5");
				}
				else
				{
					_parent.animator.Play("Atk_Combo_1");
				}
			}
			else
			{
				if (dashPosition.y > 0)
				{
					_parent.animator.Play("Atk_Combo_4");
				}
				else
				{
					_parent.animator.Play("Atk_Combo_1");
				}
			}
			isAtk = true;
		}
		_runStateTime += Time.deltaTime;
	}

	public override void CheckNextState()
	{
		if (_runStateTime > stateData.endTime)
		{
			_parent.aiControl.EndCurrentTask();
		}
		else if (_runStateTime > stateData.changeTime)
		{
			_parent.aiControl.DashAtkThinging();
		}
	}

	public override bool CanEnterState()
	{
		if (_parent._oppenent.canBeDashAtk && _parent.KI >= stateData.kiCost)
		{
			return true;
		}
		return false;
	}

	public void ResetDash()
	{
		_parent.animator.Play("Teleport");
		_runStateTime = 0f;
		isAtk = false;
		_parent.audioHandle.PlaySound(SoundIndex.TELEPORT);
		_parent.KI -= stateData.kiCost;
	}
}
