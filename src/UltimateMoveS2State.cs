/*
 * The second ultimate move for an NPC. It needs kiCost KI to enter, and while the clock is below
 * chargeEnergyTime it warns the opponent once and sets canBeDashAtk. After endTime it returns to
 * idle. Any reload sends it straight to idle, and exit clears canBeDashAtk, completes the AI task
 * and hides the aura.
 */
using UnityEngine;
using DG.Tweening;

public class UltimateMoveS2State : NpcBaseState
{

	#region Properties

	private NpcControl _parent;

	private float _runStateTime;
	private UltimateMoveS2Data stateData;
	private int mNumSpawnedProjectile;
	private float mDeltaTime;
	private Vector3 atkDirection;
	#endregion

	#region Functions
	public override void LoadData()
	{
		stateData = _parent.currentPowerData.ultimateMoveS2Data;
	}

	public override bool CanEnterState()
	{
		return _parent.KI >= stateData.kiCost;
	}

	public override void ReloadState(ReloadStateParam reloadData)
	{
		_parent.ChangeState(_parent.idleState);
	}

	public override void ExcuseState()
	{
		// canBeDashAtk also acts as the once-only flag, so the alert is not repeated while it
		// stays set.
		if (_runStateTime < stateData.chargeEnergyTime)
			if (!_parent.canBeDashAtk)
			{
				_parent._oppenent.AlertUltimateMove();
				_parent.canBeDashAtk = true;
			}
	}

	public override void ExitState()
	{
		_parent.canBeDashAtk = false;
		_parent.aiControl.CompleteTask();
        	_parent.effectSpam.ShowAura(false, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
	}

	public override void CheckNextState()
	{
		if (_runStateTime > stateData.endTime)
		{
			_parent.ChangeState(_parent.idleState);
		}
	}
	#endregion


}
