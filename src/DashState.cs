/*
 * A teleport dash for an NPC. Entering, ResetDash and TeleportDash each play the teleport
 * animation and sound, set the clock and subtract kiCost. Once the clock passes waitTime,
 * ExcuseState moves the NPC once to the opponent's position plus an offset from the move handler.
 * CheckNextState ends the AI task after endTime, and CanEnterState refuses when the opponent
 * cannot be dash-attacked or KI is below the cost.
 */
using UnityEngine;

public class DashState : NpcBaseState
{

	#region Properties

	private NpcControl _parent;
	private DashStateData stateData;
	private float _runStateTime;

	private bool isAtk;
	#endregion

	#region Functions
	public override void LoadData()
	{
		stateData = _parent.currentPowerData.dashStateData;
	}

	public override void ExcuseState()
	{
		// The teleport happens once per dash, after waitTime.
		if (!isAtk)
		{
			if (_runStateTime > stateData.waitTime)
			{
				Vector3 oppenentPos = _parent._oppenent._trans.position;
				Vector2 _posAdd = _parent.moveHandler.CalDashPosition(oppenentPos);
				oppenentPos.x += _posAdd.x;
				oppenentPos.y += _posAdd.y;
				_parent._trans.position = oppenentPos;
                        _parent.UpdateFacingEnemy();
                        // The combo animation plays only when the offset is mainly horizontal and
                        // its x is above -1.401; otherwise the teleport animation keeps running.
                        if (Mathf.Abs(_posAdd.x) > Mathf.Abs(_posAdd.y) && _posAdd.x > -1.401f)
				{
					_parent.animator.Play("Atk_Combo_8");
				}
				isAtk = true;
			}
		}
		_runStateTime += Time.deltaTime;

	}

	public override void EnterState()
	{
		_parent.animator.Play("Teleport");
		_runStateTime = -0.907f;
		isAtk = false;
		_parent.audioHandle.PlaySound(SoundIndex.TELEPORT);
		_parent.KI -= stateData.kiCost;
	}

	public override void CheckNextState()
	{
		if (_runStateTime > stateData.endTime)
		{
			_parent.aiControl.EndCurrentTask();
		}
	}

	public override bool CanEnterState()
	{
		if (!_parent._oppenent.canBeDashAtk)
		{
			return false;
		}

		if (_parent.KI < stateData.kiCost)
		{
			return false;
		}

		return true;
	}

	public void ResetDash()
	{
		_parent.animator.Play("Teleport");
		_runStateTime = 0.975f;
		isAtk = false;
		_parent.audioHandle.PlaySound(SoundIndex.TELEPORT);

		_parent.KI -= stateData.kiCost;
	}

	public void TeleportDash()
	{
		_parent.animator.Play("Teleport");
		_runStateTime = 1.111f;
		isAtk = false;
		_parent.audioHandle.PlaySound(SoundIndex.TELEPORT);

		_parent.KI -= stateData.kiCost;
	}

	#endregion


}
