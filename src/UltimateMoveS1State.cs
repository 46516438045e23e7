using MoreMountains.NiceVibrations;
using UnityEngine;

public class UltimateMoveS1State : BasePlayerState
{
    private PlayerControl _parent;
    private float _runStateTime;
    private UltimateMoveS1Data stateData;

    private bool isSpawnProjectile = false;
    private BaseSkill superSkill;

    private Vector3 atkDirection;
    private bool hitUltimateMove;

    private bool mIsStartSkill;

    public UltimateMoveS1State(PlayerControl fighter)
    {
        _stateID = StateID.UltimateMoveStateID;
        _parent = fighter;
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
        stateData = _parent.currentPowerData.ultimateMoveS1Data;
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        if (reloadData != null)
        {
            var data = reloadData as SuperSkillReloadParam;
            if (data.isLosehitFight)
            {
                SingletonMono<InGameGUI>.I.pushBtn.SetActive(false);
                _parent.OnGetHit(_parent.GetHitData(HitDataIndexName.LOSEHIT_SKILL_1), Vector3.zero);
            }
        }
    }

    public override bool CanEnterState()
    {
        return _parent.KI >= stateData.kiCost;
    }

    public override void ExitState()
    {
        // The dash window opened in the charge closes when the state ends.
        _parent.canBeDashAtk = false;
        if (!mIsStartSkill && superSkill != null)
        {
            mIsStartSkill = true;
            superSkill.StartSkill(_parent);

            // Cancel Skill 1 vibration
#if UNITY_EDITOR
#elif UNITY_ANDROID
            MMVibrationManager.AndroidCancelVibrations();
#endif
        }
    }

    public override void CheckNextState()
    {
        if (!hitUltimateMove && _runStateTime > stateData.endTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }
}
