/*
 * Runs an NPC ultimate built from timed preparation effects, aura effects and one projectile that
 * can enter a push contest, and is the base that the S1, S2 and S3 variants extend. LoadData reads
 * the move data and registers every effect and the projectile with the effect pool. Each tick
 * spawns whichever effects have reached their creation time, then the projectile, which clears the
 * preparation effects. Effects that do not destroy themselves are kept in two lists so ExitState
 * can despawn them, and while a contest runs the state stays past endTime.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCUltimateMoveState : BasicState
{
    NpcControl _parent;

    float _runStateTime;
    UltimateMoveData stateData;

    /// <summary>
    /// These hold spawned effects that do not destroy themselves. SpawnProjectile empties
    /// prepareFxSpawn, and ExitState empties both.
    /// </summary>
    List<Transform> prepareFxSpawn;
    List<Transform> auraFxSpawn;

    bool isSpawnProjectile;
    int spawnPrepareFxIndex;
    int spawnAuraFxIndex;
    Vector3 atkDirection;
    bool hitUltimateMove;
    float _pushUltimateMoveSpd;

    BaseSkill superSkill;

    public NPCUltimateMoveState(NpcControl fighter)
    {
        _stateID = StateID.UltimateMoveStateID;
        _parent = fighter;

        // The lists are created here so they also exist in the subclasses, which call this
        // constructor.
        prepareFxSpawn = new System.Collections.Generic.List<Transform>();
        auraFxSpawn = new System.Collections.Generic.List<Transform>();
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.ultimateMoveData;

       AddPrefabs();


    }

    public override void EnterState()
    {
        _parent.KI -= stateData.kiCost;

        _parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_CHARGE);

        _parent.ForceFacingEnemy();
        _parent.animator.Play(string.IsNullOrEmpty(stateData.animationName) ? "Skill_Ultimate_1" : stateData.animationName);
        // The effects and the projectile all face this direction, which is fixed at entry.
        atkDirection = _parent.GetSkillDirection();

        _runStateTime = 0;

        spawnAuraFxIndex = 0;
        spawnPrepareFxIndex = 0;
        isSpawnProjectile = false;
        hitUltimateMove = false;
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        if (reloadData != null)
        {
            SuperSkillReloadParam _reloadData = reloadData as SuperSkillReloadParam;
            // Checked in priority order: losing the contest, then the skill ending, then entering
            // the contest.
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
            }
        }
    }



    public override void ExcuseState()
    {
       
        if (_runStateTime < stateData.chargeEnergyTime)
        {
            _parent.canBeDashAtk = true;
        }
        else
        {
            _parent.canBeDashAtk = false;
        }

        int _prepareFxCount = stateData.prepareFx.Length;

        for (int i = 0; i < _prepareFxCount; i++)
        {
            // spawnPrepareFxIndex counts the entries spawned so far. The check spawns each entry
            // once when prepareFx is ordered by timeCreate: with times 0.2 and 0.5, entry 0 spawns
            // on the first tick past 0.2 and entry 1 on the first tick past 0.5, and both spawn on
            // one tick if a frame spans the two.
            if (stateData.prepareFx[i].timeCreate < _runStateTime && spawnPrepareFxIndex <= i)
            {
                SpawnPrepareEffect(i);
                spawnPrepareFxIndex++;
            }
        }

        int _auraFxCount = stateData.auraFx.Length;

        for (int i = 0; i < _auraFxCount; i++)
        {
            // This uses the same counting as for prepareFx and relies in the same way on ascending
            // timeCreate.
            if (stateData.auraFx[i].timeCreate < _runStateTime && spawnAuraFxIndex <= i)
            {
                SpawnAuraEffect(i);
                spawnAuraFxIndex++;
            }
        }

        if (stateData.projectile.timeCreate < _runStateTime && !isSpawnProjectile)
        {
            SingletonMono<CameraFxHandle>.I.ShakeNormalWithFlash();
            SpawnProjectile();
            isSpawnProjectile = true;
        }

        if (hitUltimateMove)
        {
            // Draws a random wait of 0 to 0.4 s between pushes. The field starts at 0, so the
            // first contest tick only counts down and the push comes on the next tick.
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

    public override void CheckNextState()
    {
        // endTime is ignored during a contest, which leaves the exit to ReloadState.
        if (hitUltimateMove == false && _runStateTime > stateData.endTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }

    public override void ExitState()
    {
        _parent.canBeDashAtk = false;
        _parent.aiControl.CompleteTask();

        // This also removes a projectile that does not destroy itself, because SpawnProjectile
        // stores it with the aura effects.
        if (auraFxSpawn.Count > 0)
        {
            _parent.effectSpam.DespawnPrefabs(auraFxSpawn);
            auraFxSpawn.Clear();
        }

        if (prepareFxSpawn.Count > 0)
        {
            _parent.effectSpam.DespawnPrefabs(prepareFxSpawn);
            prepareFxSpawn.Clear();
        }
    }

    public override bool CanEnterState()
    {
        if (_parent.KI >= stateData.kiCost)
        {
            return true;
        }
        return false;
    }

    void AddPrefabs()
    {
        int _prepareFxLength = stateData.prepareFx.Length;
        int _auraFxLength = stateData.auraFx.Length;

               
        for (int i = 0; i < _prepareFxLength; i++)
        {
            _parent.effectSpam.AddNewPrefab(stateData.prepareFx[i].prefab, 1, 5);
        }

        for (int i = 0; i < _auraFxLength; i++)
        {
            _parent.effectSpam.AddNewPrefab(stateData.auraFx[i].prefab, 1, 5);
        }

        _parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 1, 1);
    }

    void SpawnProjectile()
    {
        _parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_LAUNCH);

        Transform _prefab = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
        _prefab.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
        _prefab.right = atkDirection;

        superSkill = _prefab.GetComponent<BaseSkill>();
        superSkill.StartSkill(_parent);

        if (!stateData.projectile.isAutoDestroy)
        {
            auraFxSpawn.Add(_prefab);
        }

        // Launching the projectile ends the preparation phase, so its lingering effects are
        // despawned here rather than at exit.
        if (prepareFxSpawn.Count > 0)
        {
            _parent.effectSpam.DespawnPrefabs(prepareFxSpawn);
            prepareFxSpawn.Clear();
        }
    }

    void SpawnAuraEffect(int _index)
    {
        Transform _prefab = _parent.effectSpam.SpawnPrefab(stateData.auraFx[_index].prefab);
        _prefab.position = _parent.CalculatorSpawnPosition(stateData.auraFx[_index].offset);
        _prefab.right = atkDirection;

        if (!stateData.auraFx[_index].isAutoDestroy)
        {
            auraFxSpawn.Add(_prefab);
        }
    }

    void SpawnPrepareEffect(int _index)
    {
        Transform _prefab = _parent.effectSpam.SpawnPrefab(stateData.prepareFx[_index].prefab);
        _prefab.position = _parent.CalculatorSpawnPosition(stateData.prepareFx[_index].offset);
        _prefab.right = atkDirection;

        if (!stateData.prepareFx[_index].isAutoDestroy)
        {
            prepareFxSpawn.Add(_prefab);
        }
    }
}
