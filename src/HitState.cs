/*
 * The hit reaction for an NPC. hitData and hitDirection are public and are read on entry and each
 * frame, so they must be set before the state is entered. Entry and each reload face the enemy and
 * play a hit animation for vertical hits. ExcuseState pushes the NPC along hitDirection until
 * moveTime, and the state switches to dead once isDead is set.
 */
using UnityEngine;

public class HitState : NpcBaseState
{

	#region Properties

	private NpcControl _parent;

	public HitData hitData;
	public Vector2 hitDirection;
	private float _runStateTime, _hitSpeed;
	#endregion

	#region Functions
	public override void CheckNextState()
	{
		if (_parent.isDead)
		{
			_parent.ChangeState(_parent.deadState);
		}
	}

	public override void EnterState()
	{
		_parent.ForceFacingEnemy();
		if (hitData.hitDirection == HitDirection.Vertical)
		{
			_parent.animator.Play("Hit_Normal_1");
		}
	}

	public override void ReloadState(ReloadStateParam reloadData = null)
	{
		_parent.ForceFacingEnemy();
		if (hitData.hitDirection == HitDirection.Vertical)
		{
			_parent.animator.Play("Hit_Normal_4");
		}
	}

	public override void ExcuseState()
	{
		if (_runStateTime < hitData.moveTime)
		{
			_parent.moveHandler.move(hitDirection * _hitSpeed * Time.deltaTime);
		}

		if (_hitSpeed > 0.446f)
		{
			// Decay is proportional to speed, so speed shrinks by about friction times its value
			// each second.
			_hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
		}
	}


	public override void ExitState()
	{
		_parent.ghostEffect.SetSprSortingOrder(1);
	}

	#endregion


}
