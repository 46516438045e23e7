/*
 * Heavy hit reaction. EnterState and ReloadState make the NPC dash-attackable, turn it to the
 * enemy and push it away from the opponent at pushForce with ghost FX; EnterState also stops the
 * AI task and sets sprite sorting order 0. Within moveTime the push bounces off walls and the
 * ceiling and decays with speed, and a landing plays the ground smash. After stunTime the AI task
 * ends, unless the NPC is dead.
 */
using UnityEngine;

public class NPCHitHardState : BasicState
{
	private NpcControl _parent;
	private float _runStateTime;
	private float _hitSpeed;
	/// <summary>
	/// Must be set before EnterState or ReloadState, which read pushForce from it.
	/// </summary>
	public HitData hitData;
	public Vector2 hitDirection;

	public override void EnterState()
	{
		_parent.canBeDashAtk = true;
		_parent.ForceFacingEnemy();
		_parent.animator.Play("Hit_Normal_1");
		_parent.ghostEffect.SetSprSortingOrder(0);
		_parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
		_hitSpeed = hitData.pushForce;
		_runStateTime = 0f;
		hitDirection = _parent.GetOpDirection() * -1;
		_parent.aiControl.ForceStopTask();
	}

	public NPCHitHardState(NpcControl fighter)
	{
		_stateID = StateID.HitHardStateID;
		_parent = fighter;
	}

	public override void ReloadState(ReloadStateParam reloadData = null)
	{
		_parent.canBeDashAtk = true;
		_parent.ForceFacingEnemy();
		_parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
		_parent.animator.Play("Hit_Normal_1");
		_parent.UpdateFacingEnemy();
		hitDirection = _parent.GetOpDirection() * -1;
		_hitSpeed = hitData.pushForce;
		_runStateTime = 0f;
	}

	public override void ExcuseState()
	{
		if (_runStateTime < hitData.moveTime)
		{
			if (_parent.moveHandler.hitWall)
			{
				hitDirection.x = -hitDirection.x;
			}

			if (_parent.moveHandler.hitSky)
			{
				hitDirection.y = -hitDirection.y;
			}

			if (_parent.moveHandler.becameGroundedThisFrame)
			{
				// Landing stops only the horizontal push and clears canBeDashAtk, which
				// NPCDashState checks before a dash.
				hitDirection.x = 0f;
				_parent.animator.Play("Hit_die");
				_parent.effectSpam.SpawnGroundSmashFX();
				_parent.UpdateFacingEnemy();
				_parent.canBeDashAtk = false;
				_parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
			}

			_parent.moveHandler.move(hitDirection * _hitSpeed * Time.deltaTime);
			if (_hitSpeed > 0f)
			{
				// Decay scales with speed: pushForce 400, friction 5 at 0.02 s removes 40, leaving
				// 360.
				_hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
			}
			else
			{
				_hitSpeed = 0f;
			}
		}
		else
		{
			_parent.ghostEffect.StopGhostFx();
		}
		_runStateTime += Time.deltaTime;
	}

	public override void CheckNextState()
	{
		if (_parent.isDead)
		{
			_parent.ChangeState(_parent.deadState);
		}
		else if (_runStateTime > hitData.stunTime)
		{
			_parent.aiControl.EndCurrentTask();
		}
	}

	public override void ExitState()
	{
		_parent.canBeDashAtk = false;
		_parent.ghostEffect.StopGhostFx();
		_parent.ghostEffect.SetSprSortingOrder(1);
	}
}
