/*
 * Runs an NPC ultimate that fires a volley of projectiles spaced evenly from projectile.timeCreate
 * to endTime. On entry it spends KI, faces the enemy and optionally shows an aura. During
 * chargeEnergyTime it flags the fighter as open to dash attacks and alerts the opponent once, and
 * it fires at most one projectile per tick when that shot's slot time has passed. Any ReloadState
 * call ends the move at once, and ExitState completes the AI task and hides the aura.
 */
using UnityEngine;

public class NPCUltimateMoveS2State : NPCUltimateMoveState
{
    NpcControl _parent;

    float _runStateTime;
    UltimateMoveS2Data stateData;

    int mNumSpawnedProjectile;
    float mDeltaTime;
    Vector3 atkDirection;

    public NPCUltimateMoveS2State(NpcControl fighter) : base(fighter)
    {
        _stateID = StateID.UltimateMoveStateID;
        _parent = fighter;
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.ultimateMoveS2Data;
    }

    public override void EnterState()
    {
        _parent.ForceFacingEnemy();
        _parent.KI -= stateData.kiCost;

        _parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_CHARGE);
        _parent.animator.Play(string.IsNullOrEmpty(stateData.animationName) ? "Skill_Ultimate_1" : stateData.animationName);

        atkDirection = _parent.GetOpDirection();
        _runStateTime = 0;

        mNumSpawnedProjectile = 0;
        // Spacing between shots, e.g. endTime 3, timeCreate 1, five shots gives 0.5 s.
        // A single shot fires at timeCreate.
        mDeltaTime = (stateData.endTime - stateData.projectile.timeCreate) / Mathf.Max(1, stateData.numProjectile - 1);

        if (stateData.isShowAura)
        {
            _parent.effectSpam.ShowAura(true, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
        }
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        _parent.ChangeState(_parent.idleState);
    }

    public override bool CanEnterState()
    {
        if (_parent.KI >= stateData.kiCost)
        {
            return true;
        }
        return false;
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

        // Shot k is due once the clock passes timeCreate + mDeltaTime*k; with timeCreate 1 and
        // spacing 0.5, shots 0, 1 and 2 fire after 1, 1.5 and 2 s. Only one shot fires per tick,
        // so a long frame delays later shots rather than bunching them.
        if (stateData.projectile.timeCreate + mDeltaTime * mNumSpawnedProjectile < _runStateTime && mNumSpawnedProjectile < stateData.numProjectile)
        {
            _parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_LAUNCH);

            Transform _prefab = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
            if (stateData.randomPos)
            {
                // The y offset is scaled by a random factor from -1 to 2, which spreads shots
                // vertically while x and z stay fixed.
                _prefab.position = _parent.CalculatorSpawnPosition(new Vector3(stateData.projectile.offset.x, stateData.projectile.offset.y * UnityEngine.Random.Range(-1f, 2f), stateData.projectile.offset.z));
            }
            else
            {
                _prefab.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
            }
            _prefab.right = atkDirection;

            _prefab.GetComponent<BaseSkill>().StartSkill(_parent);
            // Each shot gets the ULTIMATE_MOVE_0 hit data with a factor of 1/numProjectile, for
            // example 0.2 for five shots.
            _prefab.GetComponent<BaseSkill>().SetHitData(HitDataIndexName.ULTIMATE_MOVE_0, 1.0f / stateData.numProjectile);

            SingletonMono<CameraFxHandle>.I.ShakeShort();

            mNumSpawnedProjectile++;
        }

        _runStateTime += Time.deltaTime;
    }

    public override void ExitState()
    {
        _parent.canBeDashAtk = false;
        _parent.aiControl.CompleteTask();
        _parent.effectSpam.ShowAura(false, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
    }

    public override void CheckNextState()
    {
        // The last shot is due at endTime itself, so the state waits for it before leaving.
        if (_runStateTime > stateData.endTime && mNumSpawnedProjectile >= stateData.numProjectile)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }
}
