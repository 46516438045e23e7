/*
 * On entry, this player power state marks the game as won and copies the player's HP into the
 * shared GameManager. An airborne player then falls under gravity each frame, and the landing
 * animation plays on touchdown, or at once if already grounded.
 */
using UnityEngine;

public class LandingTransformState : PlayerPowerState
{
    private float gravity = 30;
    private Vector2 _velocity;

    public override void EnterState()
    {
        SingletonMono<GameManager>.I.isWin = true;
        SingletonMono<GameManager>.I.currentHP = _parent.HP;
        _parent.StopFacingEnemy();

        if (_parent.moveHandler.isGrounded)
            _parent.animator.Play("Tranform_6_6");
    }

    public override void ExcuseState()
    {
        if (_parent.moveHandler.isGrounded) return;

        _velocity.y -= gravity * Time.deltaTime;

        _parent.moveHandler.move(_velocity * Time.deltaTime);
        // Reads back the velocity the mover settled on, so the next frame's fall continues from
        // it.
        _velocity = _parent.moveHandler.velocity;

        if (!_parent.moveHandler.becameGroundedThisFrame) return;

        _parent.animator.Play("Tranform_1_7");
    }
}
