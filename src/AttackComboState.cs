/*
 * A single step of an NPC's melee combo. LoadData picks this combo index's attack data from the
 * current power data, and EnterState resets the clock and speed and takes the attack direction.
 * Each frame, ExcuseState slides the NPC along that direction until it lands or is blocked, and it
 * slows the lunge by friction. CheckNextState returns the NPC to idle after endTime, and ExitState
 * recovers KI if the hit landed.
 */
using UnityEngine;


public class AttackComboState : NpcBaseState
{

	#region Properties

	private int _comboIndex;
	private NpcControl _parent;
	private float _runStateTime, _atkSpeed;
	private AtkStateData stateData;
	private bool _isHitOP, _isHitBlock;
	private bool isAiThinking;
	private Vector2 _atkDirection;
	#endregion

	#region Functions
	public override void LoadData()
	{
		// Must run before EnterState, which reads spdMax from this data.
		stateData = _parent.currentPowerData.atkData [_comboIndex];
	}

	public override void EnterState()
	{
		isAiThinking = false;
		// The clock starts below zero, which delays every threshold: with endTime 0.5, the state
		// ends about 1.334 seconds after entry.
		_runStateTime = -0.834f;
		_atkSpeed = stateData.spdMax;
		_atkDirection = _parent.GetAtkDirection();
		_isHitOP = false;
		_isHitBlock = false;
		if (_comboIndex == 0)
			_parent.animator.Play("Atk_Combo_1");
	}

	public override void ReloadState(ReloadStateParam reloadData)
	{
		var param = reloadData as AtkReloadParam;
		_isHitOP = param.isHitOP;
		_isHitBlock = param.isHitBlock;
	}

	public override void ExcuseState()
	{
		// ReloadState sets these flags on a hit or a block; they stop only the lunge, and the
		// clock and deceleration keep running.
		if(!_isHitOP && !_isHitBlock)
		if (_runStateTime < stateData.moveTime)
		{
			Vector2 _posAdd = _atkDirection * _atkSpeed * Time.deltaTime;
			_parent.moveHandler.moveATK(_posAdd);
		}
		// Speed falls linearly by friction per second and stops falling once it is at or below
		// 1.015.
		if (_atkSpeed > 1.015f)
		{
			_atkSpeed -= stateData.friction * Time.deltaTime;
		}
		_runStateTime += Time.deltaTime;
	}

	public override void CheckNextState()
	{
		if (_runStateTime > stateData.endTime)
		{
			_parent.ChangeState(_parent.idleState);
		}
	}

	public override void ExitState()
	{
		if(_isHitOP)
		if (_parent.KI < _parent.currentPowerData.maxKI)
		{
			_parent.RecoveryKI();
		}
		_parent.ghostEffect.StopGhostFx();
	}

	#endregion


}
