/*
 * Two player hit-stun states share one pattern: on entry or reload they face the enemy, set
 * hitDirection to the negated GetOpDirection() and set speed to the hit's pushForce. Each frame
 * they push the player along that direction for moveTime while friction slows the push, and after
 * stunTime they return to idle, or go to the dead state if the player is dead. The hard hit also
 * bounces off walls and the ceiling, plays a ground smash on landing, and keeps canBeDashAtk open
 * from entry until landing or exit.
 */
using UnityEngine;


public class PlayerHitHardState : BasePlayerState
{
    private PlayerControl _parent;
    /// <summary>
    /// Assigned from outside and read on entry, reload and every frame, so it must be set before
    /// the state starts.
    /// </summary>
    public HitData hitData;

    public Vector2 hitDirection;
    /// <summary>
    /// Seconds since entry or the last reload; it drives both the push window (moveTime) and the
    /// end of the stun (stunTime).
    /// </summary>
    private float _runStateTime;
    private float _hitSpeed;

    public PlayerHitHardState(PlayerControl fighter)
    {
        _stateID = StateID.HitHardStateID;
        _parent = fighter;
    }

    public override void ExcuseState()
    {
        // Push phase; once moveTime has passed, only the timer advances and the ghost trail is
        // stopped.
        if (_runStateTime < hitData.moveTime)
        {
            if (_parent.moveHandler.hitWall)
            {
                // Mirrors the horizontal axis when the mover reports a wall, so the knockback
                // carries on in the opposite direction; the ceiling check below does the same for
                // the vertical axis.
                hitDirection.x = -hitDirection.x;
            }

            if (_parent.moveHandler.hitSky)
            {
                hitDirection.y = -hitDirection.y;
            }

            if (_parent.moveHandler.becameGroundedThisFrame)
            {
                // Landing stops horizontal travel, switches to the knocked-down clip and closes
                // the dash-attack window that entry opened.
                hitDirection.x = 0f;
                _parent.animator.Play("Hit_die");
                _parent.effectSpam.SpawnGroundSmashFX();
                _parent.UpdateFacingEnemy();
                _parent.canBeDashAtk = false;
                _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
            }

            _parent.moveHandler.move(hitDirection * _hitSpeed * Time.deltaTime);

            if (_hitSpeed > 0f)
            {
                // Proportional decay: speed 10, friction 2 and dt 0.02 give 10 - 0.4 = 9.6. Speed
                // only reaches zero or below when friction*dt is 1 or more, and the else branch
                // then clamps it.
                _hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
            }
            else
            {
                _hitSpeed = 0f;
            }
        }
        else
        {
            _parent.ghostEffect.StopGhostFx();
        }
        _runStateTime += Time.deltaTime;
    }

    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        // A reload restarts the push and both timers, so a repeated hit lengthens the stun.
        _parent.ForceFacingEnemy();
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.animator.Play("Hit_Normal_1");
        _parent.UpdateFacingEnemy();
        hitDirection = _parent.GetOpDirection() * -1f;

        _hitSpeed = hitData.pushForce;

        _runStateTime = 0f;
    }

    public override void EnterState()
    {
        // Lets the opponent's dash state target this player (PlayerDashState.CanEnterState reads
        // this flag); it is cleared again on landing and on exit.
        _parent.canBeDashAtk = true;
        _parent.ForceFacingEnemy();
        _parent.animator.Play("Hit_Normal_0");
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.ghostEffect.SetSprSortingOrder(0);

        _hitSpeed = hitData.pushForce;

        _runStateTime = 0f;
        hitDirection = _parent.GetOpDirection() * -1f;
    }

    public override void CheckNextState()
    {
        // Death is checked before the stun ends, so it takes priority.
        if (_parent.isDead)
        {
            _parent.ChangeState(_parent.deadState);
        }
        else if (_runStateTime > hitData.stunTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }

    public override void ExitState()
    {
        _parent.canBeDashAtk = false;
        _parent.ghostEffect.StopGhostFx();
        // Restores the sorting order that entry lowered to 0.
        _parent.ghostEffect.SetSprSortingOrder(2);
    }
}

/// <summary>
/// Light hit stun, pushed away from the opponent; the hit's direction picks the animation.
/// </summary>
public class PlayerHitNormalState : BasePlayerState
{
    private PlayerControl _parent;
    public HitData hitData;
    public Vector2 hitDirection;
    private float _runStateTime;
    private float _hitSpeed;

    public PlayerHitNormalState(PlayerControl fighter)
    {
        _stateID = StateID.HitNormalStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        _parent.ghostEffect.SetSprSortingOrder(0);
        // Entry goes through the reload path, so a first hit and a repeated hit reset the same
        // fields.
        ReloadState();
    }

    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        _parent.ForceFacingEnemy();
        // Any other hitDirection value leaves the current clip playing.
        if (hitData.hitDirection == HitDirection.Vertical)
        {
            _parent.animator.Play("Hit_Normal_0");
        }
        else if (hitData.hitDirection == HitDirection.Horizontal)
        {
            _parent.animator.Play("Hit_Normal_1");
        }
        hitDirection = _parent.GetOpDirection() * -1f;
        _hitSpeed = hitData.pushForce;
        _runStateTime = 0f;
    }

    public override void CheckNextState()
    {
        if (_parent.isDead)
        {
            _parent.ChangeState(_parent.deadState);
        }
        else if (_runStateTime > hitData.stunTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }

    public override void ExcuseState()
    {
        if (_runStateTime < hitData.moveTime)
        {
            _parent.moveHandler.move(hitDirection * _hitSpeed * Time.deltaTime);

            if (_hitSpeed > 0f)
            {
                _hitSpeed -= hitData.friction * _hitSpeed * Time.deltaTime;
            }
            else
            {
                _hitSpeed = 0f;
            }
        }
        _runStateTime += Time.deltaTime;
    }

    public override void ExitState()
    {
        _parent.ghostEffect.SetSprSortingOrder(2);
    }
}
