/*
 * NPC ultimate attack that costs KI. LoadData caches the move data and registers every prepare,
 * aura and projectile prefab with the effect spawner. While charging, the state keeps the
 * dash-attack window open. Spawning the projectile starts its skill and despawns the prepare
 * effects, and exit closes the window, completes the AI task and despawns all tracked effects. A
 * reload whose param has isLosehitFight set hides the push button and hits this NPC with
 * LOSEHIT_SUPER.
 */
using System.Collections.Generic;
using UnityEngine;

public class UltimateMoveState : BaseBossAttack
{
    private NpcControl _parent;
    private float _runStateTime;
    private UltimateMoveData stateData;
    /// <summary>
    /// Effects not marked isAutoDestroy are tracked here so they can be despawned: prepare effects
    /// when the projectile spawns or on exit, aura effects and a lasting projectile on exit.
    /// </summary>
    private List<Transform> prepareFxSpawn = new List<Transform>();
    private List<Transform> auraFxSpawn = new List<Transform>();
    private bool isSpawnProjectile = false;
    private int spawnPrepareFxIndex = 0;
    private int spawnAuraFxIndex = 0;

    private Vector3 atkDirection;
    private bool hitUltimateMove;
    private float _pushUltimateMoveSpd;
    private BaseSkill superSkill;

    public override void ReloadState(ReloadStateParam reloadData)
    {
        if (reloadData != null)
        {
            // A non-null param must be a SuperSkillReloadParam; the as-cast gives null for any
            // other type.
            var data = reloadData as SuperSkillReloadParam;
            if (data.isLosehitFight)
            {
                SingletonMono<InGameGUI>.I.pushBtn.SetActive(false);
                _parent.OnGetHit(_parent.GetHitData(HitDataIndexName.LOSEHIT_SUPER), Vector3.zero);
            }
        }
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.ultimateMoveData;
        AddPrefabs();
    }

    public override void CheckNextState()
    {
        // While hitUltimateMove is set, the state stays open past endTime.
        if (!hitUltimateMove && _runStateTime > stateData.endTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }

    public override void ExcuseState()
    {
        // Unlike the player's ultimate states, this sets the flag on every charging frame and does
        // not alert the opponent.
        if (_runStateTime < stateData.chargeEnergyTime)
        {
            _parent.canBeDashAtk = true;
        }
    }

    private void SpawnProjectile()
    {
        _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
        Transform projectile = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
        projectile.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
        projectile.right = atkDirection;
        superSkill = projectile.GetComponent<BaseSkill>();
        superSkill.StartSkill(_parent);

        if (!stateData.projectile.isAutoDestroy)
        {
            auraFxSpawn.Add(projectile);
        }

        // Prepare effects end once the projectile exists; clearing the list keeps exit from
        // despawning them a second time.
        if (prepareFxSpawn.Count > 0)
        {
            _parent.effectSpam.DespawnPrefabs(prepareFxSpawn);
            prepareFxSpawn.Clear();
        }
    }

    public override void ExitState()
    {
        _parent.canBeDashAtk = false;
        // The AI task is completed on every exit from this state.
        _parent.aiControl.CompleteTask();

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
        return _parent.KI >= stateData.kiCost;
    }

    private void SpawnAuraEffect(int _index)
    {
        Transform effect = _parent.effectSpam.SpawnPrefab(stateData.auraFx[_index].prefab);
        effect.position = _parent.CalculatorSpawnPosition(stateData.auraFx[_index].offset);
        effect.right = atkDirection;

        if (!stateData.auraFx[_index].isAutoDestroy)
        {
            auraFxSpawn.Add(effect);
        }
    }

    private void SpawnPrepareEffect(int _index)
    {
        Transform effect = this._parent.effectSpam.SpawnPrefab(stateData.prepareFx[_index].prefab);
        effect.position = _parent.CalculatorSpawnPosition(stateData.prepareFx[_index].offset);
        effect.right = atkDirection;

        if (!stateData.prepareFx[_index].isAutoDestroy)
        {
            prepareFxSpawn.Add(effect);
        }
    }

    private void AddPrefabs()
    {
        // Registering every prepare and aura prefab up front lets SpawnPrepareEffect and
        // SpawnAuraEffect spawn any index later; that index must be within the array.
        int prepareFxTotal = stateData.prepareFx.Length;
        for (int i = 0; i < prepareFxTotal; i++)
        {
            _parent.effectSpam.AddNewPrefab(stateData.prepareFx[i].prefab, 4);
        }

        int auraFxTotal = stateData.auraFx.Length;
        for (int i = 0; i < auraFxTotal; i++)
        {
            _parent.effectSpam.AddNewPrefab(stateData.auraFx[i].prefab, 4);
        }

        _parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 2);
    }
}
