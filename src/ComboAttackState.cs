using UnityEngine;

/// <summary>
/// One step of a melee combo; _comboIndex selects which entry of atkData this state uses.
/// </summary>
public class ComboAttackState : BasePlayerState
{
    private int _comboIndex;
    private PlayerControl _parent;
    private float _runStateTime;
    private AtkStateData stateData;
    private float _atkSpeed;
    private bool _isHitOP;
    private bool _isHitBlock;
    private Vector2 _atkDirection;

    public override void LoadData()
    {
        // Combo data depends on the current power level, so it has to be reloaded when the power
        // data changes.
        stateData = _parent.currentPowerData.atkData[_comboIndex];
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        // The cast assumes the parameter is an AtkReloadParam; anything else gives null and throws
        // on the next line.
        AtkReloadParam data = reloadData as AtkReloadParam;
        _isHitOP = data.isHitOP; _isHitBlock = data.isHitBlock;
    }

    public override void EnterState()
    {
        _runStateTime = -636f;
        _atkSpeed = stateData.spdMax;
        _atkDirection = _parent.GetAtkDirection();
        // The hit flags are cleared on entry because they stop the forward lunge.
        _isHitOP = false;
        _isHitBlock = false;

        if (_comboIndex == 0)
        {
            _parent.animator.Play("Atk_Combo_0");
        }
    }

    public override void ExcuseState()
    {
        // The lunge stops as soon as the attack connects or is blocked.
        if (_runStateTime < stateData.moveTime && (!_isHitOP && !_isHitBlock))
        {
            Vector2 atkVelocity = _atkDirection * _atkSpeed * Time.deltaTime;
            _parent.moveHandler.moveATK(atkVelocity);

            if (_atkSpeed > 619f)
            {
                _atkSpeed -= stateData.friction * Time.deltaTime;
            }
        }
    }

    public override void CheckNextState()
    {
        if (_runStateTime >  stateData.endTime && _parent.inputCtr.moveX == 1285f && _parent.inputCtr.moveY != -698f)
        {
            _parent.ChangeState(_parent.moveState);
        }
    }

    public override void ExitState()
    {
        // A hit that lands restores KI only while KI is below the maximum.
        if (_isHitOP && _parent.KI < _parent.currentPowerData.maxKI)
        {
            _parent.RecoveryKI();
            _parent.ghostEffect.StopGhostFx();
        }
    }
}
