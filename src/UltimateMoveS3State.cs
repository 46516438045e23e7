/*
 * The third ultimate move for an NPC, with the same flow as the second. It enters only with kiCost
 * KI and opens this NPC to dash attacks with one warning during the charge window. It returns to
 * idle after endTime or on any reload, and exit closes the window, completes the AI task and hides
 * the aura.
 */
using UnityEngine;
using DG.Tweening;

public class UltimateMoveS3State : NpcBaseState
{

	#region Properties

	private NpcControl _parent;
	private float _runStateTime;
	private UltimateMoveS3Data stateData;
	private Vector3 atkDirection;
	private bool isSpawnProjectile;
	#endregion

	#region Functions
	public override void LoadData()
	{
		stateData = _parent.currentPowerData.ultimateMoveS3Data;
	}

	public override void ReloadState(ReloadStateParam reloadData)
	{
		_parent.ChangeState(_parent.idleState);
	}

	public override void ExcuseState()
	{
		// After the first alert sets canBeDashAtk, later frames skip this block until ExitState
		// clears it.
		if (_runStateTime < stateData.chargeEnergyTime)
			if (!_parent.canBeDashAtk)
			{
				_parent._oppenent.AlertUltimateMove();
				_parent.canBeDashAtk = true;
			}
	}

	public override bool CanEnterState()
	{
		return _parent.KI >= stateData.kiCost;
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
