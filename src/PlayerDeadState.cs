using UnityEngine;

/// <summary>
/// Death fall: the character keeps falling until it reaches the ground, and the death animation
/// plays when it is grounded. It has no exit.
/// </summary>
public class PlayerDeadState : BasePlayerState
{
    private PlayerControl _parent;
    private float gravity = 900f;
    private float friction = 250;
    private Vector2 _velocity = new Vector2(0, 0);

    public PlayerDeadState(PlayerControl fighter)
    {
        // Uses NullStateID, as NPCDeadState does.
        _stateID = StateID.NullStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        if (_parent.moveHandler.isGrounded)
        {
            OnLanded();
        }
        else
        {
            // In the air the body is knocked backward, away from its facing, first.
            _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
            _parent.animator.Play("Hit_die");
            _velocity.x = _parent.isFacingRight ? -500f : 500f;
        }
    }

    public override void ExcuseState()
    {
        if (!_parent.moveHandler.isGrounded)
        {
            _velocity.y -= gravity * Time.deltaTime;

            // Friction slows the backward drift toward zero, whichever side it goes.
            _velocity.x = Mathf.MoveTowards(_velocity.x, 0f, friction * Time.deltaTime);
            _parent.moveHandler.move(_velocity * Time.deltaTime);
            _velocity = _parent.moveHandler.velocity;
        }
        if (_parent.moveHandler.becameGroundedThisFrame)
        {
            _parent.ghostEffect.StopGhostFx();
            OnLanded();
        }
    }

    private void OnLanded()
    {
        _parent.animator.Play("Hit_die");
        _parent.effectSpam.SpawnGroundSmashFX();
        _parent.UpdateFacingEnemy();
        _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
        // Tells the GUI to start showing the death screen.
        SingletonMono<InGameGUI>.I.startShowDeadOne = true;
    }
}
