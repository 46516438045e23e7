/*
 * Runs an NPC ultimate that releases a ring of projectiles at once. On entry it spends KI, faces
 * the enemy, stores the direction to the opponent and optionally shows an aura. During
 * chargeEnergyTime the fighter is open to dash attacks and the opponent is alerted once. When
 * projectile.timeCreate passes a single burst fires, and the state returns to idle after endTime
 * or on any ReloadState call.
 */
using UnityEngine;

public class NPCUltimateMoveS3State : NPCUltimateMoveState
{
    NpcControl _parent;

    float _runStateTime;
    UltimateMoveS3Data stateData;

    Vector3 atkDirection;
    bool isSpawnProjectile;

    public NPCUltimateMoveS3State(NpcControl fighter) : base(fighter)
    {
        _stateID = StateID.UltimateMoveStateID;
        _parent = fighter;
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.ultimateMoveS3Data;
    }

    public override void EnterState()
    {
        _parent.ForceFacingEnemy();
        _parent.KI -= stateData.kiCost;

        _parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_CHARGE);
        _parent.animator.Play(string.IsNullOrEmpty(stateData.animationName) ? "Skill_Ultimate_1" : stateData.animationName);

        isSpawnProjectile = false;
        atkDirection = _parent.GetOpDirection();
        _runStateTime = 0;

        if (stateData.isShowAura)
        {
            _parent.effectSpam.ShowAura(true, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
        }
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        _parent.ChangeState(_parent.idleState);
    }

    public override void ExcuseState()
    {
        if (_runStateTime < stateData.chargeEnergyTime)
        {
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

        // isSpawnProjectile limits the burst to one per use, and EnterState clears it.
        if (stateData.projectile.timeCreate < _runStateTime && !isSpawnProjectile)
        {
            isSpawnProjectile = true;

            _parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_LAUNCH);

            float _currentRotate = 0;
            for (int i = 0; i < stateData.numProjectile; i++)
            {
                Transform _prefab = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);

                // Each projectile turns the opponent direction a further 360/numProjectile degrees
                // about the z axis, so four shots point at 0, 90, 180 and 270 degrees.
                Vector3 _atkDirection = Quaternion.Euler(0, 0, _currentRotate) * atkDirection;
                _atkDirection.Normalize();

                // Projectiles start 5 units out from the fighter's spawn point along their own
                // direction, forming a circle around it.
                _prefab.position = _parent.CalculatorSpawnPosition(Vector3.zero) + 5 * _atkDirection;
                _prefab.right = _atkDirection;

                _prefab.GetComponent<BaseSkill>().StartSkill(_parent);
                // Each projectile carries ULTIMATE_MOVE_0 hit data with a factor of
                // 1/numProjectile, so with four projectiles the factor is 0.25.
                _prefab.GetComponent<BaseSkill>().SetHitData(HitDataIndexName.ULTIMATE_MOVE_0, 1.0f / stateData.numProjectile);
                
                _currentRotate += 360f / stateData.numProjectile;
            }

            SingletonMono<CameraFxHandle>.I.ShakeShort();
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
        _parent.canBeDashAtk = false;
        _parent.aiControl.CompleteTask();
        _parent.effectSpam.ShowAura(false, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
    }

    public override void CheckNextState()
    {
        if (_runStateTime > stateData.endTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }
}
