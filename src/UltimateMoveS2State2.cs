using MoreMountains.NiceVibrations;
using UnityEngine;

public class UltimateMoveS2State2 : BasePlayerState
{
    private PlayerControl _parent;
    private float _runStateTime;
    private UltimateMoveS2Data stateData;

    private int mNumSpawnedProjectile;
    private float mDeltaTime;
    private Vector3 atkDirection;

    public UltimateMoveS2State2(PlayerControl fighter)
    {
        _stateID = StateID.UltimateMoveStateID;
        _parent = fighter;
    }

    public override void ExitState()
    {
        // The dash window opened in the charge closes when the state ends.
        _parent.canBeDashAtk = false;
        _parent.effectSpam.ShowAura(false, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);

        // Cancel Skill 10 vibration
#if UNITY_EDITOR
#elif UNITY_ANDROID
        MMVibrationManager.AndroidCancelVibrations();
#endif
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        _parent.ChangeState(_parent.idleState);
    }

    public override void ExcuseState()
    {
        if (_runStateTime < stateData.chargeEnergyTime && !_parent.canBeDashAtk)
        {
            _parent._oppenent.AlertUltimateMove();
            _parent.canBeDashAtk = true;
        }
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.ultimateMoveS2Data;
    }

    public override bool CanEnterState()
    {
        return _parent.KI >= stateData.kiCost;
    }

    public override void CheckNextState()
    {
        if (_runStateTime > stateData.endTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }
}
