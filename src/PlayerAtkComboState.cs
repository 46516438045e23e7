/*
 * One step of the player's four-step melee combo, chosen by the index given at construction. Entry
 * resets the step, plays its clip and sound and takes the attack direction. Each frame then lunges
 * the player until moveTime, or until ReloadState reports a hit on the opponent or a block.
 * CheckNextState chains to the next step, the dash, or move or idle. Leaving after a landed hit
 * recovers KI.
 */
using UnityEngine;

public class PlayerAtkComboState : BasePlayerState
{
    private int _comboIndex;
    private PlayerControl _parent;
    private float _runStateTime;
    private AtkStateData stateData;
    private float _atkSpeed;
    private bool _isHitOP;
    private bool _isHitBlock;
    private Vector2 _atkDirection;
    private bool _isNextAtk;

    public PlayerAtkComboState(PlayerControl fighter, int comboIndex)
    {
        _stateID = StateID.AtkComboStateID;
        _parent = fighter;
        _comboIndex = comboIndex;
    }

    public override void LoadData()
    {
        // _comboIndex must be a valid index into atkData.
        stateData = _parent.currentPowerData.atkData[_comboIndex];
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        // Expects an AtkReloadParam; the as-cast gives null for any other type.
        AtkReloadParam data = reloadData as AtkReloadParam;
        _isHitOP = data.isHitOP; _isHitBlock = data.isHitBlock;
    }

    public override void EnterState()
    {
        _runStateTime = 0f;
        _atkSpeed = stateData.spdMax;
        _atkDirection = _parent.GetAtkDirection();
        _isHitOP = false;
        _isHitBlock = false;
        _isNextAtk = false;

        // Index 1 plays Atk_Combo_7, as the NPC's combo does.
        if (_comboIndex == 0)
        {
            _parent.animator.Play("Atk_Combo_0");
        }
        else if (_comboIndex == 1)
        {
            _parent.animator.Play("Atk_Combo_7");
        }
        else if (_comboIndex == 2)
        {
            _parent.animator.Play("Atk_Combo_2");
        }
        else if (_comboIndex == 3)
        {
            _parent.animator.Play("Atk_Combo_3");
        }
        _parent.UpdateFacingEnemy();
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.audioHandle.PlaySound(stateData.atkSound);
    }

    public override void ExcuseState()
    {
        // A hit or block reported through ReloadState stops the lunge at once.
        if (_runStateTime < stateData.moveTime && (!_isHitOP && !_isHitBlock))
        {
            Vector2 atkVelocity = _atkDirection * _atkSpeed * Time.deltaTime;
            _parent.moveHandler.moveATK(atkVelocity);

            if (_atkSpeed > 0f)
            {
                // Linear decay, unlike the hit states: spdMax 20, friction 40 and dt 0.02 lose 0.8
                // per frame and reach zero after 25 frames. A step that goes below zero leaves one
                // frame of reverse motion before the else branch clamps it.
                _atkSpeed -= stateData.friction * Time.deltaTime;
            }
            else
            {
                _atkSpeed = 0f;
            }
        }
        else
        {
            _parent.ghostEffect.StopGhostFx();
        }
        _runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        // An ATK press during the step is kept and chains once changeTime has passed: the next
        // combo step, and after the fourth the strong dash attack.
        if (_parent.inputCtr.attack)
        {
            // Latched, so a press on any frame of the step counts even if it is released before
            // changeTime.
            _isNextAtk = true;
        }
        if (_runStateTime > stateData.changeTime && _isNextAtk)
        {
            _parent.ChangeState(_comboIndex < 3 ? _parent.atkComboState[_comboIndex + 1] : (BasicState)_parent.superMoveState);
        }
        else if (_runStateTime > stateData.changeTime && _parent.inputCtr.teleport && _parent.dashState.CanEnterState())
        {
            _parent.ChangeState(_parent.dashState);
        }
        else if (_runStateTime > stateData.endTime)
        {
            // With no queued attack or dash, the step ends at endTime: held movement input goes to
            // move, otherwise idle.
            _parent.ChangeState((_parent.inputCtr.moveX != 0f || _parent.inputCtr.moveY != 0f) ? _parent.moveState : (BasicState)_parent.idleState);
        }
    }

    public override void ExitState()
    {
        // KI recovers only when a hit landed and KI is below its maximum.
        if (_isHitOP && _parent.KI < _parent.currentPowerData.maxKI)
        {
            _parent.RecoveryKI();
        }
        _parent.ghostEffect.StopGhostFx();
    }
}
