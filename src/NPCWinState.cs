/*
 * Plays an NPC's victory pose. On entry it stops facing the enemy and plays the pose if grounded,
 * otherwise a falling animation. Each tick pulls an airborne fighter down and plays the pose on
 * landing.
 */
using UnityEngine;

public class NPCWinState : BasicState
{
    NpcControl _parent;

    float gravity = 500f;
    Vector2 _velocity = Vector2.zero;

    public NPCWinState(NpcControl fighter)
    {
        _stateID = StateID.NullStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        SingletonMono<GameManager>.I.isWin = false;

        _parent.StopFacingEnemy();

        if (_parent.moveHandler.isGrounded)
        {
            _parent.animator.Play("Tranform_2_2");
        }
        else
        {
            _parent.animator.Play("Move_Down");
        }

    }

   
    public override void ExcuseState()
    {
        if (!_parent.moveHandler.isGrounded)
        {
            // Gravity of 500 units/s² is added to the y velocity, which is then read back from the
            // move handler after the move.
            _velocity.y -= gravity * Time.deltaTime;
            _parent.moveHandler.move(_velocity * Time.deltaTime);
            _velocity = _parent.moveHandler.velocity;
        }

        if (_parent.moveHandler.becameGroundedThisFrame)
        {
            _parent.animator.Play("Tranform_2_2");
        }
    }
}
