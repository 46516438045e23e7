/*
 * Runs an NPC ultimate whose projectile can enter a push contest. On the first tick it spawns the
 * projectile aimed at the opponent, then starts it once projectile.timeCreate has passed;
 * ExitState starts it anyway if that moment never came. During chargeEnergyTime the fighter is
 * flagged as open to dash attacks and the opponent is alerted once. While a contest runs, the
 * state no longer leaves at endTime and instead keeps pushing the projectile at random intervals.
 */
using UnityEngine;

public class NPCUltimateMoveS1State : NPCUltimateMoveState
{
    NpcControl _parent;

    float _runStateTime;
    UltimateMoveS1Data stateData;

    bool isSpawnProjectile;
    BaseSkill superSkill;
    Vector3 atkDirection;
    bool hitUltimateMove;
    bool mIsStartSkill;
    float _pushUltimateMoveSpd;

    public NPCUltimateMoveS1State(NpcControl fighter) : base(fighter)
    {
        _stateID = StateID.UltimateMoveStateID;
        _parent = fighter;
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.ultimateMoveS1Data;
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        if (reloadData != null)
        {
            // The flags are checked in priority order: losing the contest first, then the skill
            // ending, then entering the contest, which also shows the push button.
            SuperSkillReloadParam _reloadData = reloadData as SuperSkillReloadParam;

            if (_reloadData.isLosehitFight)
            {
                SingletonMono<InGameGUI>.I.pushBtn.SetActive(false);
                _parent.OnGetHit(_parent.GetHitData(HitDataIndexName.ULTIMATE_MOVE_LOSE), Vector3.zero);
            }
            else if (_reloadData.isEndSkill)
            {
                _parent.ChangeState(_parent.idleState);
            }
            else if (_reloadData.isHitSuperSkill)
            {
                hitUltimateMove = true;
                SingletonMono<InGameGUI>.I.pushBtn.SetActive(true);
            }
        }
    }
    public override void EnterState()
    {
        _parent.ForceFacingEnemy();
        _parent.KI -= stateData.kiCost;

        _parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_CHARGE);
        _parent.animator.Play(string.IsNullOrEmpty(stateData.animationName) ? "Skill_Ultimate_1" : stateData.animationName);
        
        atkDirection = _parent.GetOpDirection();

        _runStateTime = 0;

        isSpawnProjectile = false;
        hitUltimateMove = false;
        mIsStartSkill = false;
    }

    public override void ExcuseState()
    {
        if (_runStateTime < stateData.chargeEnergyTime)
        {
            // ExitState clears canBeDashAtk, so the alert fires on the first charging tick of each
            // use.
            if (!_parent.canBeDashAtk)
            {
                _parent._oppenent.AlertUltimateMove();
            }
            _parent.canBeDashAtk = true;
        }
        else
        {
            _parent.canBeDashAtk = false;
        }

        if (!isSpawnProjectile)
        {
            _parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_LAUNCH);

            Transform _prefab = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
            _prefab.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
            _prefab.right = (_parent._oppenent.transform.position - _prefab.position).normalized;

            superSkill = _prefab.GetComponent<BaseSkill>();

            isSpawnProjectile = true;

            SingletonMono<CameraFxHandle>.I.ShakeNormalWithFlash();
        }
        // Time advances only at the end of the tick, so a timeCreate of 0 starts the skill on the
        // second tick.
        if(stateData.projectile.timeCreate < _runStateTime && !mIsStartSkill)
        {
            mIsStartSkill = true;
            superSkill.StartSkill(_parent);
        }
        
        if (hitUltimateMove)
        {            
            // With the timer at 0, the first contest tick only counts it down. Once it goes
            // negative, the projectile is pushed with pushSpeed and a new wait of 0 to 0.4 s is
            // drawn.
            if (_pushUltimateMoveSpd < 0)
            {
                _pushUltimateMoveSpd = UnityEngine.Random.Range(0.00f, 0.4f);
                superSkill.OwnerPushSpeed(stateData.pushSpeed);
            }
            else
            {
                _pushUltimateMoveSpd -= Time.deltaTime;
            }
            
        }
        _runStateTime += Time.deltaTime;
    }

    public override bool CanEnterState()
    {
        if (_parent.KI >= stateData.kiCost)
        {
            return true;
        }
        return false;
    }

    public override void ExitState()
    {        
        if (mIsStartSkill == false && superSkill != null)
        {
            mIsStartSkill = true;
            superSkill.StartSkill(_parent);
        }
        _parent.canBeDashAtk = false;
        _parent.aiControl.CompleteTask();
    }

    public override void CheckNextState()
    {
        // While the contest runs, leaving is left to ReloadState rather than endTime.
        if (hitUltimateMove == false && _runStateTime > stateData.endTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }
}
