/*
 * Light hit reaction: pushes the NPC away from the opponent at pushForce with speed-proportional
 * decay for moveTime, with no bounces or ghost FX. EnterState also stops the AI task and sets
 * sprite sorting order 0, which ExitState restores to 1. After stunTime the AI task ends; a dead
 * NPC goes to deadState first.
 */
using UnityEngine;

public class NPCHitNormalState : BasicState
{
	private NpcControl _parent;
	private float _runStateTime;
	private float _hitSpeed;
	public HitData hitData;
	public Vector2 hitDirection;

	public override void CheckNextState()
	{
		if (_parent.isDead)
		{
			_parent.ChangeState(_parent.deadState);
		}
		else
		{
			if (_runStateTime > hitData.stunTime)
			{
				_parent.aiControl.EndCurrentTask();
			}
		}
	}

	public override void EnterState()
	{
		_parent.ForceFacingEnemy();
		// A hitDirection other than Vertical or Horizontal leaves the current clip playing.
		if (hitData.hitDirection == HitDirection.Vertical)
		{
			_parent.animator.Play("Hit_Normal_0");
		}
		else if (hitData.hitDirection == HitDirection.Horizontal)
		{
			_parent.animator.Play("Hit_Normal_1");
		}
		hitDirection = _parent.GetOpDirection() * -1;
		_hitSpeed = hitData.pushForce;
		_runStateTime = 0f;
		_parent.ghostEffect.SetSprSortingOrder(0);
		_parent.aiControl.ForceStopTask();
	}

	/// <summary>
	/// A repeated hit restarts push and stun without stopping the AI task again.
	/// </summary>
	public override void ReloadState(ReloadStateParam reloadData = null)
	{
		_parent.ForceFacingEnemy();
		if (hitData.hitDirection == HitDirection.Vertical)
		{
			_parent.animator.Play("Hit_Normal_0");
		}
		else if (hitData.hitDirection == HitDirection.Horizontal)
		{
			_parent.animator.Play("Hit_Normal_1");
		}
		hitDirection = _parent.GetOpDirection() * -1;
		_hitSpeed = hitData.pushForce;
		_runStateTime = 0f;
	}

	public override void ExcuseState()
	{
		if (_runStateTime < hitData.moveTime)
		{
			_parent.moveHandler.move(hitDirection * _hitSpeed * Time.deltaTime);
			if (_hitSpeed > 0)
			{
				// Example: speed 300, friction 4 at 0.05 s leaves 240.
				_hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
			}
			else
			{
				_hitSpeed = 0;
			}
		}
		_runStateTime += Time.deltaTime;
	}

	public NPCHitNormalState(NpcControl fighter)
	{
		_stateID = StateID.HitNormalStateID;
		_parent = fighter;
	}

	public override void ExitState()
	{
		_parent.ghostEffect.SetSprSortingOrder(1);
	}
}
