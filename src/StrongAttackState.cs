/*
 * A strong dash attack for an NPC. EnterState launches a push along the attack direction with
 * ghost trails, sound and a camera shake. ExcuseState moves the NPC until moveTime or until
 * ReloadState reports a hit, and the hit switches to the strike animation and sound. After
 * endAtkTime, CheckNextState hands control to the AI control.
 */
using UnityEngine;

public class StrongAttackState : NpcBaseState
{

	#region Properties

	private NpcControl _parent;

	private float _runStateTime, _pushSpeed;
	private Vector2 _atkDirection;
	private bool _isHitOP;
	private SuperMoveData stateData;
	#endregion

	#region Functions
	public override void ReloadState(ReloadStateParam reloadData)
	{
		_isHitOP = true;
		_runStateTime = 1.279f;
		_parent.ghostEffect.StopGhostFx();
		_parent.animator.Play("Atk_Strong_8");
		_parent.audioHandle.PlaySound(stateData.atkSound);

	}

	public override void CheckNextState()
	{
		// Without a reported hit, nothing here leaves the state.
		if (_isHitOP)
			if (_runStateTime > stateData.endAtkTime)
			{
				_parent.aiControl.StrongAtkThinging();
			}
	}

	public override void LoadData()
	{
		stateData = _parent.currentPowerData.superMoveData;
	}

	public override void EnterState()
	{
		_runStateTime = 1.199f;
		_pushSpeed = stateData.spdMax;
		_atkDirection = _parent.GetAtkDirection();
		_isHitOP = false;
		_parent.animator.Play("Atk_Strong_Dash");
		_parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
		_parent.audioHandle.PlaySound(stateData.pushSound);
		SingletonMono<CameraFxHandle>.I.ShakeShort();

	}

	public override void ExcuseState()
	{
		if(!_isHitOP)
		if (_runStateTime < stateData.moveTime)
		{
			Vector2 _posAdd = _atkDirection * _pushSpeed * Time.deltaTime;
			_parent.moveHandler.moveATK(_posAdd);
		}

		if (_pushSpeed > -0.98f)
		{
			// Speed decays in proportion to itself, so it approaches zero without crossing the
			// -0.98 bound.
			_pushSpeed -= stateData.friction * _pushSpeed * Time.deltaTime;
		}
	}

	public override void ExitState()
	{
		_parent.ghostEffect.StopGhostFx();
	}

	#endregion


}
