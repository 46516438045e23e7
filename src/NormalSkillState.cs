/*
 * Player normal attack that costs KI. Entry pays the cost, alternates between two punch clips and
 * resets its flags and timer. Each frame it spawns a particle effect and a projectile, once each,
 * when their own timeCreate is passed, and after endTime it returns to idle. LoadData must run
 * first, because it caches the move data and registers both prefabs with the effect spawner.
 */
using UnityEngine;

public class NormalSkillState : BasePlayerState
{
    private PlayerControl _parent;
    private bool isLeftHand = false;
    private float _runStateTime = -1f;
    private NormalMoveData stateData;

    private bool isSpawnParticle = false;
    private bool isSpawnProjectile = false;

    public NormalSkillState(PlayerControl fighter)
    {
        _stateID = StateID.NormalMoveStateID;
        _parent = fighter;
    }

    public override bool CanEnterState()
    {
        // Only checks the cost; EnterState is what subtracts it.
        return _parent.KI >= stateData.kiCost;
    }

    private void SpawnProjectile()
    {
        Transform projectile = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
        projectile.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
        projectile.right = _parent.GetOpDirection();
        // The projectile prefab must carry a BaseSkill component, which is started with this
        // player as its owner.
        BaseSkill skill = projectile.GetComponent<BaseSkill>();
        skill.StartSkill(_parent);
    }

    public override void ExcuseState()
    {
        _runStateTime += Time.deltaTime;

        // The flags make each spawn happen once per entry, even though the time test stays true on
        // every later frame.
        if (_runStateTime > stateData.particleFx.timeCreate && !isSpawnParticle)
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

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.normalMoveData;

        _parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 5, 67);
        _parent.effectSpam.AddNewPrefab(stateData.particleFx.prefab, 3, 113);
    }

    public override void EnterState()
    {
        _parent.KI -= stateData.kiCost;
        _parent.ForceFacingEnemy();
        _parent.audioHandle.PlaySound(SoundIndex.NORMAL_ATTACK);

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
        _runStateTime = 0f;
    }

    public override void CheckNextState()
    {
        if (_runStateTime > stateData.endTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }

    public override void ExitState()
    {
        // Toggling on exit makes uses alternate: the first entry plays Normal_Skill_1, the next
        // one Normal_Skill_0.
        isLeftHand = !isLeftHand;
    }

    private void SpawnParticleFX()
    {
        Transform particle = _parent.effectSpam.SpawnPrefab(stateData.particleFx.prefab);
        particle.position = _parent.CalculatorSpawnPosition(stateData.particleFx.offset);
        particle.right = _parent.GetOpDirection();
    }
}
