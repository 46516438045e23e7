/*
 * EnterState starts a lunge along the attack direction at stateData.spd and marks the player able
 * to counter. ExcuseState moves the player until moveTime, shrinking the speed by friction each
 * frame. After ReloadState marks the counter active, ExcuseState spawns each projectile and
 * particle effect once its timeCreate has passed. LoadData must run before the state is used,
 * because it fills stateData and registers every prefab with effectSpam. CheckNextState returns to
 * idle after endTime, or after counterTime once the counter has fired.
 */
using UnityEngine;

/// <summary>
/// Counter, entered by a BLOCK press: the player lunges during a guard window. ReloadState,
/// triggered when struck in that window, fires the counter attack.
/// </summary>
public class PlayerCounterState : BasicState
{
	private PlayerControl _parent;
	private Vector2 _counterDirection = Vector2.zero;
	private float _runStateTime;
	private float _counterSpeed;
	private bool counterActive;
	private CounterStateData stateData;
	private int spawnProjectileIndex;
	private int spawnFXIndex;

	public PlayerCounterState(PlayerControl fighter)
	{
		_stateID = StateID.CounterStateID;
		_parent = fighter;
	}

	public override void CheckNextState()
	{
		// Back to standing, where a BLOCK still held turns into the guard.
		if (counterActive ? _runStateTime > stateData.counterTime : _runStateTime > stateData.endTime)
		{
			_parent.ChangeState(_parent.idleState);
		}
	}

	public override void ReloadState(ReloadStateParam reloadData = null)
	{
		// Restarting the clock makes timeCreate values count from the moment of the hit, and
		// switches CheckNextState to counterTime.
		counterActive = true;
		_runStateTime = 0f;
		_parent.animator.Play("Push");
		_parent.ForceFacingEnemy();
		_parent.ghostEffect.StopGhostFx();
	}

	private void SpawnProjectile(int _index)
	{
		Transform _projectile = _parent.effectSpam.SpawnPrefab(stateData.projectile[_index].prefab);
		_projectile.position = _parent.CalculatorSpawnPosition(stateData.projectile[_index].offset);
		// Setting right points the projectile's local x axis along the attack direction.
		_projectile.right = _parent.GetAtkDirection();
		_projectile.GetComponent<BaseSkill>().StartSkill(_parent);
	}

	public override void EnterState()
	{
		// Marks the player as able to counter only while this state is active; ExitState clears it
		// again.
		_parent.canCounterAtk = true;
        _parent.animator.Play("Counter_prepare");
		_parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
		_parent.audioHandle.PlaySound(SoundIndex.COUNTER);
		counterActive = false;
		_runStateTime = 0f;
		spawnProjectileIndex = 0;
		spawnFXIndex = 0;
		_counterSpeed = stateData.spd;
		// The direction is fixed on entry, so the lunge does not turn to follow the enemy.
		_counterDirection = _parent.GetAtkDirection();
	}

	public override void ExitState()
	{
		_parent.canCounterAtk = false;
		_parent.ghostEffect.StopGhostFx();
	}

	private void SpawnFX(int _index)
	{
		Transform trans = _parent.effectSpam.SpawnPrefab(stateData.particleFx[_index].prefab);
		trans.position = _parent.CalculatorSpawnPosition(stateData.particleFx[_index].offset);
		trans.right = _parent.GetAtkDirection();
	}

	public override void ExcuseState()
	{
		if (counterActive)
		{
			int length = stateData.projectile.Length;
			for (int i = 0; i < length; i++)
			{
				// spawnProjectileIndex counts the entries spawned so far. With timeCreate values
				// in ascending order, each entry spawns once. For example, with times 0.1 and 0.3,
				// entry 0 spawns at t 0.2 and the count becomes 1. At t 0.35 entry 0 fails the
				// count test and entry 1 spawns.
				if (stateData.projectile[i].timeCreate < _runStateTime && spawnProjectileIndex <= i)
				{
					// spawn atk
					SpawnProjectile(i);
					spawnProjectileIndex++;
				}
			}

			length = stateData.particleFx.Length;
			for (int i = 0; i < length; i++)
			{
				// Same one-time rule as the projectiles, counted separately by spawnFXIndex.
				if (stateData.particleFx[i].timeCreate < _runStateTime && spawnFXIndex <= i)
				{
					SpawnFX(i);
					spawnFXIndex++;
				}
			}
		}
		else
		{
			if (_runStateTime < stateData.moveTime)
			{
				Vector2 _vel = _counterDirection * _counterSpeed * Time.deltaTime;
				_parent.moveHandler.moveATK(_vel);
				// The speed shrinks per frame, not per second: friction 0.9 leaves 0.9^n of spd
				// after n frames, so the lunge is shorter at higher frame rates.
				_counterSpeed *= stateData.friction;
			}
			else
			{
				// Once moveTime has passed, the ghost trail is stopped again every frame until the
				// state ends.
				_parent.ghostEffect.StopGhostFx();
			}
		}
		_runStateTime += Time.deltaTime;
	}

	private void AddPrefabs()
	{
		int length = stateData.particleFx.Length;
		for (int i = 0; i < length; i++)
		{
			// Every prefab the counter can spawn is registered with effectSpam here, before
			// EnterState runs.
			_parent.effectSpam.AddNewPrefab(stateData.particleFx[i].prefab, 1, 5);
		}

		length = stateData.projectile.Length;
		for (int i = 0; i < length; i++)
		{
			_parent.effectSpam.AddNewPrefab(stateData.projectile[i].prefab, 1, 5);
		}
	}

	public override void LoadData()
	{
        // stateData is the counter data of the power level current when this runs; a later
        // power-up changes it only if LoadData runs again.
        stateData = _parent.currentPowerData.counterStateData;
		AddPrefabs();
	}
}
