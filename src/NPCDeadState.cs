/*
 * Final death state. Being on the ground, at entry or on landing later, plays the death clip,
 * spawns ground-smash FX, faces the enemy, plays the sound and sets the GUI's startShowDeadOne. In
 * the air the NPC is thrown at 500 units per second backward relative to its facing and falls
 * under gravity 900 with horizontal friction 300 until it lands.
 */
using UnityEngine;

public class NPCDeadState : BasicState
{
	private NpcControl _parent;
	private float gravity = 900f;
	private float friction = 300f;
	private Vector2 _velocity = Vector2.zero;

	public NPCDeadState(NpcControl fighter)
	{
		_stateID = StateID.NullStateID;
		_parent = fighter;
	}

	public override void EnterState()
	{
        if (_parent.moveHandler.isGrounded)
        {
            _parent.animator.Play("Hit_die");
            _parent.effectSpam.SpawnGroundSmashFX();
            _parent.UpdateFacingEnemy();
            _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
            SingletonMono<InGameGUI>.I.startShowDeadOne = true;
        }
        else
        {
            _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
            _parent.animator.Play("Hit_die");
            if (_parent.isFacingRight)
            {
                _velocity.x = -500;
            }
            else
            {
                _velocity.x = 500;
            }
        }
	}

	public override void ExcuseState()
	{
		if (!_parent.moveHandler.isGrounded)
		{
			_velocity.y -= gravity * Time.deltaTime;
			// Friction never reverses x: below one frame's worth it snaps to 0. Example: 500 at
			// 0.02 s becomes 494.
			if (Mathf.Abs(_velocity.x) > friction * Time.deltaTime)
			{
				_velocity.x -= Mathf.Sign(_velocity.x) * friction * Time.deltaTime;
			}
			else
			{
				_velocity.x = 0;
			}
			_parent.moveHandler.move(_velocity * Time.deltaTime);
			// Reading back keeps any change move made to the velocity for the next frame.
			_velocity = _parent.moveHandler.velocity;
		}

        if (_parent.moveHandler.becameGroundedThisFrame)
        {
			_parent.ghostEffect.StopGhostFx();
            _parent.animator.Play("Hit_die");
            _parent.effectSpam.SpawnGroundSmashFX();
            _parent.UpdateFacingEnemy();
            _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
            SingletonMono<InGameGUI>.I.startShowDeadOne = true;
        }
	}
}
