/*
 * Each frame ExcuseState eases velocity toward stick × moveSpeed with a Lerp factor of deltaTime ×
 * 5. It moves through moveHandler and takes back the velocity moveHandler reports. It then picks
 * an animation from the larger stick axis and the facing. Move dust and smoke are spaced out by
 * the shared timeSpamFX timer. LoadData must run first, since moveSpeed stays zero until it copies
 * moveSpd from the current power data. CheckNextState returns to idle when the stick is released
 * and no button acted.
 */
using UnityEngine;

public class PlayerMoveState : BasePlayerState
{
    private PlayerControl _parent;
    private Vector2 _velocity;
    /// <summary>
    /// At 60 fps the Lerp closes about 5/60, roughly 8%, of the gap to the target each frame.
    /// </summary>
    private float smoothedMovementFactor = 5f;
    private Vector2 moveSpeed;
    private float timeSpamFX = 0;

    public PlayerMoveState(PlayerControl fighter)
    {
        _stateID = StateID.MoveStateID;
        _parent = fighter;
    }

    /// <summary>
    /// isFlip receives !isFacingRight, so the effect is mirrored for a fighter facing left.
    /// </summary>
    private void SpawmMoveForwardFX(bool isFlip)
    {
        if (_parent.moveHandler.isGrounded && timeSpamFX < 0f)
        {
            _parent.effectSpam.SpawnMoveFX(isFlip);
            // Forward dust spawns at most every 0.1 s, and only on the ground.
            timeSpamFX = 0.1f;
        }
    }

    private void SpawmMoveBackFX()
    {
        if (_parent.moveHandler.isGrounded && timeSpamFX < 0f)
        {
            _parent.effectSpam.SpawnSmokeFX();
            // Back smoke is spaced more widely, every 0.2 s at most.
            timeSpamFX = 0.2f;
        }
    }

    public override void EnterState()
    {
        _velocity = _parent.moveHandler.velocity;
    }

    public override void ExcuseState()
    {
        // Example: moveSpeed.x 300, stick 1, velocity 0 at 60 fps gives 0 + 300 × 5/60 = 25 on the
        // first frame.
        _velocity.x = Mathf.Lerp(_velocity.x, _parent.inputCtr.moveX * moveSpeed.x, Time.deltaTime * smoothedMovementFactor);
        Vector3 oppDirection = _parent.GetOpDirection();
        // Moving vertically toward the opponent is 50 faster than drifting away.
        if ((oppDirection.y < 0f && _parent.inputCtr.moveY < 0f) || (oppDirection.y > 0f && _parent.inputCtr.moveY > 0f))
        {
            _velocity.y = Mathf.Lerp(_velocity.y, _parent.inputCtr.moveY * (moveSpeed.y + 50f), Time.deltaTime * smoothedMovementFactor);
        }
        else
        {
            _velocity.y = Mathf.Lerp(_velocity.y, _parent.inputCtr.moveY * moveSpeed.y, Time.deltaTime * smoothedMovementFactor);
        }
        _parent.moveHandler.move(_velocity * Time.deltaTime);
        // The next frame's Lerp starts from moveHandler.velocity rather than from the value asked
        // for.
        _velocity = _parent.moveHandler.velocity;
        _parent.UpdateFacingEnemy();
        UpdateAnimation();
    }

    private void UpdateAnimation()
    {
        // Ties go to the horizontal axis, so a diagonal with equal axes plays forward or back.
        if (Mathf.Abs(_parent.inputCtr.moveX) >= Mathf.Abs(_parent.inputCtr.moveY))
        {
            if ((_parent.inputCtr.moveX > 0f && _parent.isFacingRight) || (_parent.inputCtr.moveX < 0f && !_parent.isFacingRight))
            {
                _parent.animator.Play("Move_Forward");
                SpawmMoveForwardFX(!_parent.isFacingRight);
            }
            else if (_parent.inputCtr.moveX != 0f)
            {
                _parent.animator.Play("Move_Back");
                SpawmMoveBackFX();
            }
        }
        else if (_parent.inputCtr.moveY > 0f)
        {
            _parent.animator.Play("Move_Up");
        }
        else
        {
            // With the stick down or centred vertically, a grounded fighter shows idle instead of
            // Move_Down.
            _parent.animator.Play(_parent.moveHandler.isGrounded ? "idle_3_1" : "Move_Down");
        }
        if (_parent.moveHandler.becameGroundedThisFrame)
        {
            _parent.effectSpam.SpawnJumpFX();
        }
        // The timer stops counting once it is below zero, the point where the next spawn is
        // allowed.
        if (timeSpamFX >= 0f)
        {
            timeSpamFX -= Time.deltaTime;
        }
    }

    public override void LoadData()
    {
        moveSpeed = _parent.currentPowerData.moveSpd;
    }

    public override void CheckNextState()
    {
        // Letting go of the stick stands still; the buttons act as they do when standing.
        if (!_parent.idleState.CheckActionInput() && _parent.inputCtr.moveX == 0f && _parent.inputCtr.moveY == 0f)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }

    public override void ExitState()
    { }
}
