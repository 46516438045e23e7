/*
 * AI-steered movement: the AI sets moveDirection, and each frame velocity eases toward it scaled
 * by moveSpeed, loaded from the power data, with 50 extra vertical speed when heading vertically
 * toward the opponent. The move goes through moveHandler, whose velocity is read back, then the
 * NPC faces the enemy and a clip and throttled dust or smoke FX are picked from the direction.
 */
using UnityEngine;

public class NPCMoveState : BasicState
{
	private NpcControl _parent;
	private Vector2 _velocity = Vector2.zero;
	private float smoothedMovementFactor = 20f;
	private Vector2 moveSpeed = new Vector2(150f, 100f);
	public Vector2 moveDirection = Vector2.zero;
	private float timeSpamFX;

	public NPCMoveState(NpcControl fighter)
	{
		_stateID = StateID.MoveStateID;
		_parent = fighter;
	}

	public override void ExitState()
	{
	}

	public override void EnterState()
	{
	}

	public override void ExcuseState()
	{
		// Lerp factor is deltaTime times 20: at 0.02 s velocity covers 40% of the gap, so 0 toward
		// 150 gives 60; at 0.05 s or longer Mathf.Lerp clamps and it reaches the target.
		_velocity.x = Mathf.Lerp(_velocity.x, moveDirection.x * moveSpeed.x, Time.deltaTime * smoothedMovementFactor);
		Vector3 opDirection = _parent.GetOpDirection();

		// When moveDirection.y and the opponent direction share a sign, moveSpeed.y 100 becomes
		// 150.
		if (opDirection.y < 0 && moveDirection.y < 0)
		{
			_velocity.y = Mathf.Lerp(_velocity.y, moveDirection.y * (moveSpeed.y + 50), Time.deltaTime * smoothedMovementFactor);
		}
		else if (opDirection.y > 0 && moveDirection.y > 0)
		{
			_velocity.y = Mathf.Lerp(_velocity.y, moveDirection.y * (moveSpeed.y + 50), Time.deltaTime * smoothedMovementFactor);
		}
		else
		{
			_velocity.y = Mathf.Lerp(_velocity.y, moveDirection.y * moveSpeed.y, Time.deltaTime * smoothedMovementFactor);
		}

		_parent.moveHandler.move(_velocity * Time.deltaTime);

		_velocity = _parent.moveHandler.velocity;
		_parent.UpdateFacingEnemy();
		UpdateAnimation();
	}

	public override void CheckNextState()
	{
		_parent.aiControl.MoveStateThinking();
	}


	public override void LoadData()
	{
		moveSpeed = _parent.currentPowerData.moveSpd;
	}

	private void UpdateAnimation()
	{
		// Ties pick the horizontal branch, so a zero moveDirection changes no clip.
		if (Mathf.Abs(moveDirection.x) >= Mathf.Abs(moveDirection.y))
		{
			if (moveDirection.x > 0)
			{
				if (_parent.isFacingRight)
				{
					_parent.animator.Play("Move_Forward");
					SpawmMoveForwardFX(false);
				}
				else
				{
					_parent.animator.Play("Move_Back");
					SpawmMoveBackFX();
				}
			}
			else if (moveDirection.x < 0)
			{
				if (!_parent.isFacingRight)
				{
					_parent.animator.Play("Move_Forward");
					SpawmMoveForwardFX(true);
				}
				else
				{
					_parent.animator.Play("Move_Back");
					SpawmMoveBackFX();
				}
			}
		}
		else
		{
			if (moveDirection.y >= 0)
			{
				_parent.animator.Play("Move_Up");
			}
			else
			{
				if (_parent.moveHandler.isGrounded)
				{
					_parent.animator.Play("idle_3_1");
				}
				else
				{
					_parent.animator.Play("Move_Down");
				}
			}
		}

		if (_parent.moveHandler.becameGroundedThisFrame)
		{
			_parent.effectSpam.SpawnJumpFX();
		}

		// The timer lets forward dust spawn at most every 0.1 s and smoke every 0.2 s, only when
		// grounded.
		if (timeSpamFX >= 0)
		{
			timeSpamFX -= Time.deltaTime;
		}
	}

	private void SpawmMoveForwardFX(bool isFlip)
	{
		if (_parent.moveHandler.isGrounded && timeSpamFX < 0f)
		{
			_parent.effectSpam.SpawnMoveFX(isFlip);
			timeSpamFX = 0.1f;
		}
	}

	private void SpawmMoveBackFX()
	{
		if (_parent.moveHandler.isGrounded && timeSpamFX < 0f)
		{
			_parent.effectSpam.SpawnSmokeFX();
			timeSpamFX = 0.2f;
		}
	}
}
