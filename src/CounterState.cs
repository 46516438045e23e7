/*
 * A two-phase counter move for an NPC. EnterState plays the prepare animation with ghost trails
 * and sets canCounterAtk, and ReloadState switches to the active push, restarting the clock and
 * facing the enemy. While the push is active, ExcuseState spawns each projectile and particle
 * effect in the counter data once its timeCreate has passed. After counterTime, the AI control
 * picks what comes next, and ExitState clears canCounterAtk and the trails.
 */
using UnityEngine;


public class CounterState : NpcBaseState
{

	#region Properties

	private NpcControl _parent;
	private float _runStateTime, _counterSpeed;
	private Vector2 _counterDirection;
	private bool counterActive;
	private CounterStateData stateData;
	private int spawnProjectileIndex, spawnFXIndex;
	#endregion

	#region Functions
	public override void CheckNextState()
	{
		// Until ReloadState activates the counter, nothing here leaves the state.
		if (counterActive)
			if (_runStateTime > stateData.counterTime)
			{
				_parent.aiControl.CounterThinging();
			}
	}

	/// <summary>
	/// Places projectile _index at its offset, points its local x axis along the attack direction,
	/// and starts it with this NPC as owner.
	/// </summary>
	private void SpawnProjectile(int _index)
	{
		Transform projectileGO = _parent.effectSpam.SpawnPrefab(stateData.projectile[_index].prefab);
		projectileGO.position = _parent.CalculatorSpawnPosition(stateData.projectile[_index].offset);
		projectileGO.right = _parent.GetAtkDirection();

		projectileGO.GetComponent<BaseSkill>().StartSkill(_parent);
	}

	public override void ReloadState(ReloadStateParam reloadData = null)
	{
		counterActive = true;
		// The clock restarts below zero, so timeCreate and counterTime are met 0.317 seconds later
		// than their values.
		_runStateTime = -0.317f;
		_parent.animator.Play("Push");
		_parent.ForceFacingEnemy();
		_parent.ghostEffect.StopGhostFx();
	}

	public override void EnterState()
	{
		_parent.canCounterAtk = true;
                    _parent.animator.Play("Counter_prepare");
                    _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
			_parent.audioHandle.PlaySound(SoundIndex.COUNTER);
		counterActive = false;
		// ReloadState overwrites this value before any spawn or counterTime check can read it,
		// because both wait for counterActive.
		_runStateTime = 0.727f;
		spawnProjectileIndex = 0;
		spawnFXIndex = 0;
		_counterSpeed = stateData.spd;
		_counterDirection = _parent.GetAtkDirection();
	}

	private void SpawnFX(int _index)
	{
		Transform fxGO = _parent.effectSpam.SpawnPrefab(stateData.particleFx[_index].prefab);
		fxGO.position = _parent.CalculatorSpawnPosition(stateData.particleFx[_index].offset);
		fxGO.right = _parent.GetAtkDirection();
	}

	public override void ExitState()
	{
		_parent.canCounterAtk = false;
		_parent.ghostEffect.StopGhostFx();
	}

	public override void ExcuseState()
	{
		//spawn prefabs
		if (counterActive)
		{
			var prefabLength = stateData.projectile.Length;
			// Each list is walked in order, one entry at a time, and each entry spawns once.
			for (int i = 0; i < prefabLength; i++)
			{
				// The index advances inside the loop, so later entries whose times have also
				// passed spawn in the same frame; with timeCreate values 0.1 and 0.3 and a clock
				// of 0.4, both spawn at once.
				if (spawnProjectileIndex == i)
				{
					if (_runStateTime > stateData.projectile[i].timeCreate)
					{
						spawnProjectileIndex++;
						SpawnProjectile(i);
					}
				}
			}
			prefabLength = stateData.particleFx.Length;
			for (int i = 0; i < prefabLength; i++)
			{
				if (spawnFXIndex == i)
				{
					if (_runStateTime > stateData.particleFx[i].timeCreate)
					{
						spawnFXIndex++;
						SpawnFX(i);
					}
				}
			}
		}
		_runStateTime += Time.deltaTime;
	}

	public override void LoadData()
	{
		// Must run before EnterState, which reads the speed from this data.
		stateData = _parent.currentPowerData.counterStateData;

		AddPrefabs();
	}

	private void AddPrefabs()
	{
		var length = stateData.particleFx.Length;
		for (int i = 0; i < length; i++)
		{
		}
		length = stateData.projectile.Length;
		for (int i = 0; i < length; i++)
		{
		}
	}
    #endregion


}
