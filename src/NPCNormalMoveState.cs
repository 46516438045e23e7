/*
 * Runs an NPC's basic ranged attack as one state of the fighter's state machine, driven by
 * per-frame ExcuseState and CheckNextState calls. LoadData must run first, because it reads the
 * move data that CanEnterState, EnterState and the timers use, and it preloads the effect pools.
 * Each use spends KI, faces the enemy and plays one of two alternating animations. It then spawns
 * a particle effect and a projectile once each as the elapsed time passes their creation times,
 * and after endTime the AI controller picks what follows.
 */
using UnityEngine;

public class NPCNormalMoveState : BasicState
{
    NpcControl _parent;

    bool isLeftHand;
    float _runStateTime;
    NormalMoveData stateData;
    bool isSpawnParticle;
    bool isSpawnProjectile;
    
    public NPCNormalMoveState(NpcControl fighter)
    {
        _stateID = StateID.NormalMoveStateID;
        _parent = fighter;
    }

    /// <summary>
    /// Restarts the attack without leaving the state. Unlike EnterState it flips the hand first, so
    /// a repeated attack uses the other animation, and it charges KI again.
    /// </summary>
    public void ResetMove()
    {
        isLeftHand = !isLeftHand;
        _parent.KI -= stateData.kiCost;

        _parent.ForceFacingEnemy();
        _parent.audioHandle.PlaySound(SoundIndex.NORMAL_SKILL);
        if (isLeftHand)
        {
            _parent.animator.Play("Normal_Skill_0");
        }
        else
        {
            _parent.animator.Play("Normal_Skill_1");
        }

        isSpawnParticle = false;
        isSpawnProjectile = false;

        _runStateTime = 0;
    }

    public override void EnterState()
    {
        _parent.KI -= stateData.kiCost;

        _parent.ForceFacingEnemy();
        _parent.audioHandle.PlaySound(SoundIndex.NORMAL_SKILL);
        // With isLeftHand false, entry plays Normal_Skill_1. ExitState then flips the flag, so the
        // next entry plays Normal_Skill_0.
        if (isLeftHand)
        {
            _parent.animator.Play("Normal_Skill_0");
        }
        else
        {
            _parent.animator.Play("Normal_Skill_1");
        }

        isSpawnParticle = false;
        isSpawnProjectile = false;

        _runStateTime = 0;
    }

    void SpawnParticleFX()
    {
        Transform _prefab = _parent.effectSpam.SpawnPrefab(stateData.particleFx.prefab);
        _prefab.position = _parent.CalculatorSpawnPosition(stateData.particleFx.offset);
        _prefab.right = _parent.GetSkillDirection();
    }

    void SpawnProjectile()
    {
        Transform _prefab = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
        _prefab.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
        _prefab.right = _parent.GetSkillDirection();
        _prefab.GetComponent<BaseSkill>().StartSkill(_parent);
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.normalMoveData;

        _parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 5, 10);
        _parent.effectSpam.AddNewPrefab(stateData.particleFx.prefab, 3, 10);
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
        isLeftHand = !isLeftHand;
    }

    public override void CheckNextState()
    {
        if(_runStateTime > stateData.endTime)
        {
            _parent.aiControl.NormalMoveThinging();
        }
    }

    public override void ExcuseState()
    {
        // Time is advanced before the checks, so a timeCreate of 0 still fires on the first tick.
        _runStateTime += Time.deltaTime;

        if(_runStateTime > stateData.particleFx.timeCreate && !isSpawnParticle)
        {
            SpawnParticleFX();
            isSpawnParticle = true;
        }

        if(_runStateTime > stateData.projectile.timeCreate && !isSpawnProjectile)
        {
            SpawnProjectile();
            isSpawnProjectile = true;
        }
    }
}
