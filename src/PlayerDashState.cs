/*
 * Player teleport-dash attack. Entry pays the KI cost and plays the teleport clip. After waitTime
 * the player is placed once at the opponent's position plus an offset from the move handler, and
 * an attack clip is chosen from that offset. After changeTime the KI input can chain the ultimate
 * or the teleport input can restart this state, and after endTime it returns to idle.
 */
using UnityEngine;

public class PlayerDashState : BasePlayerState
{
    private PlayerControl _parent;
    private DashStateData stateData;
    private float _runStateTime;
    private bool isAtk = false;

    public PlayerDashState(PlayerControl fighter)
    {
        _stateID = StateID.DashStateID;
        _parent = fighter;
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.dashStateData;
    }

    public override void EnterState()
    {
        _parent.animator.Play("Teleport");
        _runStateTime = 0f;
        isAtk = false;
        _parent.audioHandle.PlaySound(SoundIndex.TELEPORT);
        _parent.KI -= stateData.kiCost;
    }

    public override void CheckNextState()
    {
        if (_runStateTime > stateData.endTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
        else if (_runStateTime > stateData.changeTime)
        {
            // After the dash attack, KI chains the ultimate and TELEPORT dashes again.
            if (_parent.inputCtr.ki && _parent.ultimateMoveState.CanEnterState())
            {
                _parent.ChangeState(_parent.ultimateMoveState);
            }
            else if (_parent.inputCtr.teleport && CanEnterState())
            {
                // CanEnterState was checked first, so a repeated dash needs both the opponent's
                // dash window and enough KI.
                _parent.ChangeState(this);
            }
        }
    }

    public override void ExcuseState()
    {
        // isAtk makes the jump to the opponent happen once per entry.
        if(!isAtk && _runStateTime > stateData.waitTime)
        {
            Vector3 tagetPosition = _parent._oppenent._trans.position;
            Vector2 targetMove = _parent.moveHandler.CalDashPosition(tagetPosition);
            tagetPosition.x += targetMove.x;
            tagetPosition.y += targetMove.y;

            _parent._trans.position = tagetPosition;
            _parent.UpdateFacingEnemy();

            // The dominant axis of the offset picks the attack clip, as for the NPC.
            if (Mathf.Abs(targetMove.x) > Mathf.Abs(targetMove.y) && targetMove.x > 0f)
            {
                // Example: offset (2, 1) is wider than tall and points right, so Atk_Combo_5
                // plays; (0.5, -3) is taller than wide but points down, so it falls through to
                // Atk_Combo_1.
                _parent.animator.Play("Atk_Combo_5");
            }
            else if (Mathf.Abs(targetMove.x) <= Mathf.Abs(targetMove.y) && targetMove.y > 0f)
            {
                _parent.animator.Play("Atk_Combo_4");
            }
            else
            {
                _parent.animator.Play("Atk_Combo_1");
            }
            isAtk = true;
        }
        _runStateTime += Time.deltaTime;
    }

    public override bool CanEnterState()
    {
        // Needs the opponent's canBeDashAtk, which states such as the hard hit and the ultimate
        // charges open, as well as the KI cost.
        return _parent._oppenent.canBeDashAtk && _parent.KI >= stateData.kiCost;
    }
}
