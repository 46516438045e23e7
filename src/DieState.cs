/*
 * The death state for an NPC. On the ground it plays the death animation, effect and sound and
 * tells the GUI to show the death. Each frame it applies gravity while airborne and slows
 * horizontal velocity toward zero.
 */
using UnityEngine;
using DG.Tweening;

public class DieState : NpcBaseState
{

	#region Properties

	private NpcControl _parent;
	private float gravity = 900f;
	private float friction = 300f;

	private Vector2 _velocity = Vector2.zero;
	#endregion

	#region Functions
	public override void EnterState()
	{
		if (_parent.moveHandler.isGrounded)
		{
			_parent.animator.Play("Hit_die");
			_parent.effectSpam.SpawnGroundSmashFX();
			_parent.UpdateFacingEnemy();
			_parent.audioHandle.PlaySound(SoundIndex.DEAD);
			SingletonMono<InGameGUI>.I.startShowDeadOne = true;
		}
	}

	public override void ExcuseState()
	{
		if (!_parent.moveHandler.isGrounded)
		{
			_velocity.y -= gravity * Time.deltaTime;
		}
		if (_velocity.x != 0)
		{
			// MoveTowards never overshoots, so x comes to rest at exactly 0, and the check above
			// then skips it.
			_velocity.x = Mathf.MoveTowards(_velocity.x, 0f, friction * Time.deltaTime);
		}
		_parent.moveHandler.move(_velocity * Time.deltaTime);
	}

	#endregion


}
