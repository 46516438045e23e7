/*
 * Player ultimate-move power state: LoadData takes timings, KI cost and effect prefabs from the
 * current power data, and entry is allowed only when KI covers the cost. During the charge window
 * the opponent is alerted once, guarded by the canBeDashAtk flag. Prepare effects, aura effects
 * and the projectile are aimed along atkDirection. Those that do not auto-destroy are kept in two
 * lists so ExitState can despawn them, and firing the projectile also clears the prepare effects.
 * Once endTime passes the state returns to idle, unless hitUltimateMove is set.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.NiceVibrations;

public partial class UltimateMoveState2 : PlayerPowerState
{
    private float _runStateTime;
    UltimateMoveData stateData;
    List<Transform> prepareFxSpawn;
    List<Transform> auraFxSpawn;
    bool isSpawnProjectile;
    int spawnPrepareFxIndex = 0;
    int spawnAuraFxIndex = 0;
    Vector3 atkDirection;
    bool hitUltimateMove;
    BaseSkill superSkill;
    public override void LoadData()
    {
        stateData = _parent.currentPowerData.ultimateMoveData;
        AddPrefabs();
    }

    void SpawnAuraEffect(int _index)
    {
        Transform t = _parent.effectSpam.SpawnPrefab(stateData.auraFx[_index].prefab);
        t.position = _parent.CalculatorSpawnPosition(stateData.auraFx[_index].offset);
        t.right = atkDirection;

        // Auto-destroying effects stay untracked, so ExitState does not despawn them a second
        // time.
        if (!stateData.auraFx[_index].isAutoDestroy)
            auraFxSpawn.Add(t);
    }

    public override void CheckNextState()
    {
        if (hitUltimateMove) return;
        if (_runStateTime <= stateData.endTime) return;

        _parent.ChangeState(_parent.idleState);
    }

    public override void ExitState()
    {
        // Clearing the flag lets the next run alert the opponent again in ExcuseState.
        _parent.canBeDashAtk = false;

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

        MMVibrationManager.AndroidCancelVibrations();
    }
    void SpawnProjectile()
    {
        Transform superSkillTrans;
        _parent.audioHandle.PlaySound(SoundIndex.Vocal_Phong_9);

        superSkillTrans = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
        superSkillTrans.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
        superSkillTrans.right = atkDirection;
        superSkill = superSkillTrans.GetComponent<BaseSkill>();
        superSkill.StartSkill(_parent);

        // The projectile goes into the aura list, so ExitState despawns it together with the aura
        // effects.
        if (!stateData.projectile.isAutoDestroy)
            auraFxSpawn.Add(superSkillTrans);

        if (prepareFxSpawn.Count > 0)
        {
            _parent.effectSpam.DespawnPrefabs(prepareFxSpawn);
            prepareFxSpawn.Clear();
        }
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        if (reloadData == null) return;

        var superReload = reloadData as SuperSkillReloadParam;
        // The as-cast assumes a SuperSkillReloadParam. Only a lost hit fight hides the push button
        // and applies the ultimate-move hit to this player.
        if (!superReload.isLosehitFight) return;

        SingletonMono<InGameGUI>.I.pushBtn.SetActive(false);
        _parent.OnGetHit(_parent.GetHitData(HitDataIndexName.UltimateMove), Vector3.zero);
    }
    void SpawnPrepareEffect(int _index)
    {
        Transform t = _parent.effectSpam.SpawnPrefab(stateData.prepareFx[_index].prefab);
        t.position = _parent.CalculatorSpawnPosition(stateData.prepareFx[_index].offset);
        t.right = atkDirection;

        if (!stateData.prepareFx[_index].isAutoDestroy)
            prepareFxSpawn.Add(t);
    }

    public override bool CanEnterState()
    {
        // Equal KI is enough: with kiCost 50, a KI of 50 passes and 49 fails.
        if (_parent.KI < stateData.kiCost) return false;

        return true;
    }

    public override void ExcuseState()
    {
        if (_runStateTime < stateData.chargeEnergyTime && !_parent.canBeDashAtk)
        {
            _parent._oppenent.AlertUltimateMove();
            _parent.canBeDashAtk = true;
        }
    }
}
