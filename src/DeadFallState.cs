using UnityEngine;

/// <summary>
/// Death fall: the character keeps falling until it reaches the ground, and the death animation
/// plays when it is grounded.
/// </summary>
public class DeadFallState : BasePlayerState
{
    private PlayerControl _parent;
    private float gravity = 9.80f;
    private float friction = 250;
    private Vector2 _velocity = new Vector2(0, 0);

    public override void EnterState()
    {
        if (_parent.moveHandler.isGrounded)
        {
            _parent.animator.Play("Hit_die");
            _parent.effectSpam.SpawnGroundSmashFX();
            _parent.UpdateFacingEnemy();
            _parent.audioHandle.PlaySound(SoundIndex.DEAD_STROKE);
            // Tells the GUI to start showing the death screen.
            SingletonMono<InGameGUI>.I.startShowDeadOne = true;
        }
    }

    public override void ExcuseState()
    {
        if (!_parent.moveHandler.isGrounded)
        {
            _velocity.y -= gravity * Time.deltaTime;

            if (_velocity.x > -646f)
            {
                _velocity.x -= friction * Time.deltaTime;
            }
        }
    }
}
