/*
 * On entry, records the win and the player's HP in the game manager. While the fighter is
 * airborne, it falls under this state's own gravity, and the pose animation plays on the frame it
 * lands.
 */
using Spine.Unity;
using UnityEngine;

public class PlayerWinState : BasicState
{

	private PlayerControl _parent;
	/// <summary>
	/// Gravity is in units per second squared: with dt 0.02, the fall speed grows by 10 each frame.
	/// </summary>
	private float gravity = 500;
	private Vector2 _velocity = Vector2.zero;

	public PlayerWinState(PlayerControl fighter)
	{
		_stateID = StateID.NullStateID;
		_parent = fighter;
	}

	public override void EnterState()
	{
		SingletonMono<GameManager>.I.isWin = true;
		SingletonMono<GameManager>.I.currentHP = _parent.HP;
		_parent.StopFacingEnemy();
		if (_parent.moveHandler.isGrounded)
			_parent.animator.Play("Tranform_2_2");
		else
			_parent.animator.Play("Move_Down");
	}

	public override void ExcuseState()
	{
		if (!_parent.moveHandler.isGrounded)
		{
			_velocity.y -= gravity * Time.deltaTime;

			_parent.moveHandler.move(_velocity * Time.deltaTime);

			// グラウンディングされた場合は速度ゼロ
			_velocity = _parent.moveHandler.velocity;
		}
		// A fighter that was already grounded got this pose in EnterState; this handles landing
		// after a fall.
		if (_parent.moveHandler.becameGroundedThisFrame)
		{
			_parent.animator.Play("Tranform_2_2");
		}
	}
}
