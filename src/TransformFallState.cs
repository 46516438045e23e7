/*
 * Falling during a transformation: entry clears the win flag, stops facing the enemy and plays a
 * grounded clip if already on the ground. While airborne, each frame adds 9.8 per second of
 * downward speed, moves, and reads the velocity back from the handler; the frame of landing plays
 * the touchdown clip.
 */
using UnityEngine;


public class TransformFallState : BasePlayerState
{
    private NpcControl _parent;
    private float gravity = 9.8f;
    private Vector2 _velocity = new Vector2(0,0);
    public override void EnterState()
    {
        SingletonMono<GameManager>.I.isWin = false; _parent.StopFacingEnemy();
        if (_parent.moveHandler.isGrounded)
        {
            _parent.animator.Play("Tranform_8_4");
        }
    }

    public override void ExcuseState()
    {
        if (!_parent.moveHandler.isGrounded)
        {
            _velocity.y -= gravity * Time.deltaTime;
            
            _parent.moveHandler.move(_velocity * Time.deltaTime);
            _velocity = _parent.moveHandler.velocity;
        }

        if (_parent.moveHandler.becameGroundedThisFrame)
        {
            _parent.animator.Play("Tranform_1_1");
        }
    }
}
