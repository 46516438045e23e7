/*
 * Implements the player's special-move states as BasicState subclasses that share one cycle.
 * LoadData copies a tuning block from the parent's current power data and may register effect
 * pools. CanEnterState compares KI with that block's cost. EnterState pays the cost and starts the
 * animation. ExcuseState advances a per-state timer and spawns effects once the timer passes their
 * timeCreate. CheckNextState returns to the idle state after an end time. Since every other call
 * reads the stored block, LoadData must run first. ReloadState lets outside events switch a
 * running state into another phase or end it.
 */
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Alternates between two animations on successive uses. It fires one particle effect and one
/// projectile, each once the timer passes its own timeCreate.
/// </summary>
public class PlayerNormalMoveState : BasicState
{

	private PlayerControl _parent;
	/// <summary>
	/// Flipped on every exit, so the first use plays Normal_Skill_1, the next Normal_Skill_0, and
	/// so on.
	/// </summary>
	private bool isLeftHand;
	private float _runStateTime;
	private NormalMoveData stateData;
	/// <summary>
	/// These latches make each of the two spawns happen once per entry; EnterState clears both.
	/// </summary>
	private bool isSpawnParticle;
	private bool isSpawnProjectile;

	public PlayerNormalMoveState(PlayerControl fighter)
	{
		_stateID = StateID.NormalMoveStateID;
		_parent = fighter;
	}

	public override bool CanEnterState()
	{
		// Equal KI is enough: with a cost of 30, a KI of 30 can enter.
		if (_parent.KI >= stateData.kiCost)
			return true;
		return false;
	}

	private void SpawnProjectile()
	{
		Transform tf = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
		tf.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
		// Position and facing are set before StartSkill runs.
		tf.right = _parent.GetOpDirection();
		tf.GetComponent<BaseSkill>().StartSkill(_parent);
	}

	public override void ExcuseState()
	{
		// Time is added before the checks, so a timeCreate of 0 fires on the first frame.
		_runStateTime += Time.deltaTime;
		if (!isSpawnParticle && _runStateTime > stateData.particleFx.timeCreate)
		{
			SpawnParticleFX();
			isSpawnParticle = true;
		}
		if (!isSpawnProjectile && _runStateTime > stateData.projectile.timeCreate)
		{
			SpawnProjectile();
			isSpawnProjectile = true;
		}
	}

	public override void LoadData()
	{
		stateData = _parent.currentPowerData.normalMoveData;
		// add projectile prefabs
		_parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 5, 10);
		// The particle effect also needs a pool, because SpawnParticleFX draws from it.
		_parent.effectSpam.AddNewPrefab(stateData.particleFx.prefab, 3, 10);
	}

	public override void EnterState()
	{
		// KI is taken here rather than in CanEnterState, so the cost is paid once per entry.
		_parent.KI -= stateData.kiCost;
		_parent.ForceFacingEnemy();
		_parent.audioHandle.PlaySound(SoundIndex.NORMAL_SKILL);
		if (isLeftHand)
			_parent.animator.Play("Normal_Skill_0");
		else
			_parent.animator.Play("Normal_Skill_1");
		// Reset so that a re-entry repeats both spawns and the timer starts again from zero.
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
		isLeftHand = !isLeftHand;
	}

	private void SpawnParticleFX()
	{
		Transform tf = _parent.effectSpam.SpawnPrefab(stateData.particleFx.prefab);
		tf.position = _parent.CalculatorSpawnPosition(stateData.particleFx.offset);
		tf.right = _parent.GetOpDirection();
	}
}

/// <summary>
/// A dash attack: the fighter is pushed along the attack direction at a speed that decays each
/// frame. If ReloadState reports a hit, the state switches to a strike animation and times its exit
/// from that moment.
/// </summary>
public class PlayerSuperMoveState : BasicState
{
	private PlayerControl _parent;
	private float _runStateTime;
	private Vector2 _atkDirection = Vector2.zero;

	private float _pushSpeed;
	/// <summary>
	/// Chooses which end time CheckNextState uses, and stops further dashing once it is set.
	/// </summary>
	private bool _isHitOP;

	private SuperMoveData stateData;

	public PlayerSuperMoveState(PlayerControl fighter)
	{
		_stateID = StateID.SuperMoveStateID;
		_parent = fighter;
	}

	public override void LoadData()
	{
		stateData = _parent.currentPowerData.superMoveData;
	}

	public override void EnterState()
	{
		_runStateTime = 0f;
		// The dash starts at full speed and only decays from here on; see SkillATK.
		_pushSpeed = stateData.spdMax;
		_atkDirection = _parent.GetAtkDirection();
		_isHitOP = false;

		_parent.animator.Play("Atk_Strong_Dash");
		// The ghost trail runs during the dash. ExcuseState, ReloadState and ExitState all stop
		// it.
		_parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
		_parent.audioHandle.PlaySound(stateData.pushSound);
		SingletonMono<CameraFxHandle>.I.ShakeShort();
	}

	public override void CheckNextState()
	{
		// After a hit, ReloadState has reset the timer, so endAtkTime counts from the hit;
		// otherwise endMoveTime counts from entry.
		if (_isHitOP)
		{
			if (_runStateTime > stateData.endAtkTime)
			{
				_parent.ChangeState(_parent.idleState);
			}
		}
		else
		{
			if (_runStateTime > stateData.endMoveTime)
			{
				_parent.ChangeState(_parent.idleState);
			}
		}
	}

	public override void ExcuseState()
	{
		// The fighter dashes only before moveTime and before any hit. Past that, the ghost effect
		// is stopped on every frame. Because time is added after this check, the first frame
		// always dashes when moveTime is above zero.
		if (!_isHitOP && _runStateTime < stateData.moveTime)
		{
			SkillATK();
		}
		else
			_parent.ghostEffect.StopGhostFx();
		_runStateTime += Time.deltaTime;
	}

	private void SkillATK()
	{
		// The displacement for this frame is direction × speed × frame time.
		Vector2 velocity = _atkDirection * _pushSpeed * Time.deltaTime;

		_parent.moveHandler.moveATK(velocity);

		if (_pushSpeed > 0)
		{
			// Each frame loses friction × speed × dt. With spdMax 100, friction 2 and dt 0.02, the
			// speed goes 100, then 96, then 92.16.
			_pushSpeed = _pushSpeed - stateData.friction * _pushSpeed * Time.deltaTime;
		}
		else
		{
			_pushSpeed = 0;
		}
	}

	public override void ReloadState(ReloadStateParam reloadData)
	{
		// Any reload counts as a hit, and reloadData is not read. The timer is reset so that
		// endAtkTime is measured from here.
		_isHitOP = true;
		_runStateTime = 0;
		_parent.ghostEffect.StopGhostFx();
		_parent.animator.Play("Atk_Strong_1");
		_parent.audioHandle.PlaySound(stateData.atkSound);
	}

	public override void ExitState()
	{
		// Stopped here as well, so leaving mid-dash does not leave the trail running.
		_parent.ghostEffect.StopGhostFx();
	}
}



/// <summary>
/// An ultimate that spawns its projectile on the first frame, aimed at the opponent's current
/// position, and starts it once timeCreate passes. After ReloadState reports isHitSuperSkill,
/// screen taps add push speed to that projectile.
/// </summary>
public class PlayerUltimateMoveS1State : PlayerUltimateMoveState
{
	private PlayerControl _parent;
	private float _runStateTime;

	private UltimateMoveS1Data stateData;
	
	private bool isSpawnProjectile;
	BaseSkill superSkill;
	private Vector3 atkDirection;
	private bool hitUltimateMove;
	private bool mIsStartSkill;

	public override void ExcuseState()
	{
		// During the charge window the fighter is open to dash attacks. AlertUltimateMove is
		// called on the frame the flag turns on, not on every frame of the window.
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

		if (!isSpawnProjectile)
		{
			_parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_LAUNCH);
			Transform tf = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
			tf.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
			// This aims at the opponent's transform, not at a direction captured on entry as the
			// other ultimates do.
			tf.right = (_parent._oppenent.transform.position - tf.position).normalized;
			superSkill = tf.GetComponent<BaseSkill>();
			isSpawnProjectile = true;
			SingletonMono<CameraFxHandle>.I.ShakeNormalWithFlash();
		}

		// The projectile exists from the first frame, but StartSkill waits until timeCreate
		// passes; mIsStartSkill limits it to one call.
		if (stateData.projectile.timeCreate < _runStateTime && !mIsStartSkill)
		{
			mIsStartSkill = true;
			superSkill.StartSkill(_parent);
		}

		// screenTab is true only on the frame of a press, so each tap adds one push. Taps made
		// before isHitSuperSkill are ignored.
		if (hitUltimateMove && _parent.inputCtr.screenTab)
		{
			superSkill.OwnerPushSpeed(stateData.pushSpeed);
			SingletonMono<TrackingManager>.I.TrackEvent("PUSH_BTN");
		}
		_runStateTime += Time.deltaTime;
	}

	public override void LoadData()
	{
		stateData = _parent.currentPowerData.ultimateMoveS1Data;
	}

	public override void EnterState()
	{
		_parent.ForceFacingEnemy();
		_parent.KI -= stateData.kiCost;
		_parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_CHARGE);
		_parent.animator.Play(
			string.IsNullOrEmpty(stateData.animationName) ? "Skill_Ultimate_1"
			: stateData.animationName);
		atkDirection = _parent.GetOpDirection();
		_runStateTime = 0f;
		isSpawnProjectile = false;
		hitUltimateMove = false;
        mIsStartSkill = false;
        if (SingletonMono<DataManager>.I.isVibrateOn)
            MoreMountains.NiceVibrations.MMVibrationManager.AndroidVibrate(10000, 1);
	}

	public override void ReloadState(ReloadStateParam reloadData)
	{
		if (reloadData != null)
		{
			// The flags are checked in priority order: losing beats ending, and ending beats
			// starting the push contest. reloadData is expected to be a SuperSkillReloadParam.
			SuperSkillReloadParam param = (reloadData as SuperSkillReloadParam);
			if (param.isLosehitFight)
			{
				SingletonMono<InGameGUI>.I.pushBtn.SetActive(false);
				// Losing hides the push button and applies the ULTIMATE_MOVE_LOSE hit to this
				// fighter.
				_parent.OnGetHit(_parent.GetHitData(HitDataIndexName.ULTIMATE_MOVE_LOSE), Vector3.zero);
			}
			else if (param.isEndSkill)
			{
				_parent.ChangeState(_parent.idleState);
			}
			else if (param.isHitSuperSkill)
			{
				// While this is set, CheckNextState no longer leaves on endTime.
				hitUltimateMove = true;
				SingletonMono<InGameGUI>.I.pushBtn.SetActive(true);
			}
		}
	}

	public PlayerUltimateMoveS1State(PlayerControl fighter) : base(fighter)
	{
		_stateID = StateID.UltimateMoveStateID;
		_parent = fighter;
	}

	public override bool CanEnterState()
	{
		if (_parent.KI >= stateData.kiCost)
			return true;
		return false;
	}

	public override void ExitState()
	{
		// Leaving during the charge window would otherwise leave the fighter open to dash attacks.
		_parent.canBeDashAtk = false;
        // If the state is left before timeCreate, the projectile that was already spawned is
        // started anyway.
        if (!mIsStartSkill && superSkill != null)
        {
            mIsStartSkill = true;
            superSkill.StartSkill(_parent);
        }
        // The vibration started in EnterState is cancelled on every exit, even when vibration was
        // turned off.
        MoreMountains.NiceVibrations.MMVibrationManager.AndroidCancelVibrations();
	}

	public override void CheckNextState()
	{
		if (!hitUltimateMove && _runStateTime > stateData.endTime)
		{
			_parent.ChangeState(_parent.idleState);
		}
	}
}

/// <summary>
/// An ultimate that fires numProjectile shots one after another along the direction captured on
/// entry, spread evenly from timeCreate to endTime.
/// </summary>
public class PlayerUltimateMoveS2State : PlayerUltimateMoveState
{
	private PlayerControl _parent;
	private float _runStateTime;

	private UltimateMoveS2Data stateData;

	private int mNumSpawnedProjectile;
	private float mDeltaTime;
	private Vector3 atkDirection;

	public PlayerUltimateMoveS2State(PlayerControl fighter) : base(fighter)
	{
		_stateID = StateID.UltimateMoveStateID;
		_parent = fighter;
	}

	public override void ExitState()
	{
		// Leaving during the charge window would otherwise leave the fighter open to dash attacks.
		_parent.canBeDashAtk = false;
		// The aura is hidden on every exit, whether or not isShowAura showed it.
		_parent.effectSpam.ShowAura(false, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
        MoreMountains.NiceVibrations.MMVibrationManager.AndroidCancelVibrations();
	}

	public override void EnterState()
	{
		_parent.ForceFacingEnemy();
		_parent.KI -= stateData.kiCost;
		_parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_CHARGE);
		_parent.animator.Play(
			string.IsNullOrEmpty(stateData.animationName) ? "Skill_Ultimate_1"
			: stateData.animationName);
		atkDirection = _parent.GetOpDirection();
		_runStateTime = 0f;
        mNumSpawnedProjectile = 0;
		// Interval between shots: timeCreate 0.5, endTime 2.5 and 5 shots give 0.5 s. A single
		// shot fires at timeCreate.
		mDeltaTime = (stateData.endTime - stateData.projectile.timeCreate) / Mathf.Max(1, stateData.numProjectile - 1);
        if (SingletonMono<DataManager>.I.isVibrateOn)
            MoreMountains.NiceVibrations.MMVibrationManager.AndroidVibrate(10000, 1);
		if (stateData.isShowAura)
			_parent.effectSpam.ShowAura(true, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
	}

	public override void ReloadState(ReloadStateParam reloadData)
	{
		// Any reload ends the move at once.
		_parent.ChangeState(_parent.idleState);
	}

	public override void ExcuseState()
	{
		if(_runStateTime < stateData.chargeEnergyTime)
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

		// Shot k, counting from 0, is due once time passes timeCreate + k × mDeltaTime; with
		// timeCreate 0.5 and an interval of 0.5, shot 2 fires after 1.5 s. At most one shot fires
		// per frame, so a long frame delays the later shots instead of firing two at once.
		if (stateData.projectile.timeCreate + mDeltaTime * mNumSpawnedProjectile < _runStateTime && mNumSpawnedProjectile < stateData.numProjectile)
		{
			_parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_LAUNCH);
			Transform tf = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
			if (stateData.randomPos)
			{
				// With randomPos, the y offset is multiplied by a random factor between -1 and 2,
				// scattering shots along y. The x and z offsets stay fixed.
				tf.position = _parent.CalculatorSpawnPosition(
					new Vector3(stateData.projectile.offset.x,
						stateData.projectile.offset.y * Random.Range(-1f, 2f),
						stateData.projectile.offset.z)
					);
			}
			else
			{
				tf.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
			}
			tf.right = atkDirection;
			tf.GetComponent<BaseSkill>().StartSkill(_parent);
            // Each shot carries 1/numProjectile as its hit-data factor, for example 0.2 when there
            // are 5 shots.
            tf.GetComponent<BaseSkill>().SetHitData(HitDataIndexName.ULTIMATE_MOVE_0, 1f / stateData.numProjectile);
            SingletonMono<CameraFxHandle>.I.ShakeShort();
            mNumSpawnedProjectile++;
		}
		_runStateTime += Time.deltaTime;
	}

	public override void LoadData()
	{
		stateData = _parent.currentPowerData.ultimateMoveS2Data;
	}

	public override bool CanEnterState()
	{
        if (_parent.KI >= stateData.kiCost)
            return true;
        return false;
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


/// <summary>
/// An ultimate that fires a single ring of numProjectile shots in one frame once timeCreate passes.
/// Each shot starts 5 units out from the spawn point and flies outward.
/// </summary>
public class PlayerUltimateMoveS3State : PlayerUltimateMoveState
{
	private PlayerControl _parent;
	private float _runStateTime;

	private UltimateMoveS3Data stateData;

	private Vector3 atkDirection;
	private bool isSpawnProjectile;

	public PlayerUltimateMoveS3State(PlayerControl fighter) : base(fighter)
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
		_parent.animator.Play(
			string.IsNullOrEmpty(stateData.animationName) ? "Skill_Ultimate_1"
			: stateData.animationName);
        isSpawnProjectile = false;
		atkDirection = _parent.GetOpDirection();
		_runStateTime = 0f;
        if (SingletonMono<DataManager>.I.isVibrateOn)
            MoreMountains.NiceVibrations.MMVibrationManager.AndroidVibrate(10000, 1);
		if (stateData.isShowAura)
			_parent.effectSpam.ShowAura(true, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
	}

	/// <summary>
	/// Any reload ends the move at once.
	/// </summary>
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

        if (stateData.projectile.timeCreate < _runStateTime && !isSpawnProjectile)
		{
			// Set before the loop so the ring fires once per entry.
			isSpawnProjectile = true;
			_parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_LAUNCH);
			float angle = 0;
			for (int i = 0; i < stateData.numProjectile; i++)
			{
				Transform tf = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
				// Rotates the entry direction about z by the running angle. With 4 shots the
				// angles are 0, 90, 180 and 270 degrees, and the first shot goes along
				// atkDirection.
				Vector3 spawnDirection = Quaternion.Euler(0, 0, angle) * atkDirection;
				spawnDirection.Normalize();
				// A zero offset gives the base spawn point; adding the unit direction × 5 sets the
				// ring's radius.
				tf.position = _parent.CalculatorSpawnPosition(Vector3.zero) + spawnDirection * 5;
				tf.right = spawnDirection;
				tf.GetComponent<BaseSkill>().StartSkill(_parent);
				tf.GetComponent<BaseSkill>().SetHitData(HitDataIndexName.ULTIMATE_MOVE_0, 1f / stateData.numProjectile);
				angle += (360f / stateData.numProjectile);
			}
			SingletonMono<CameraFxHandle>.I.ShakeShort();
		}
		_runStateTime += Time.deltaTime;
	}

	public override bool CanEnterState()
	{
		if (_parent.KI >= stateData.kiCost)
			return true;
		return false;
	}

	public override void ExitState()
	{
		// Leaving during the charge window would otherwise leave the fighter open to dash attacks.
		_parent.canBeDashAtk = false;
		_parent.effectSpam.ShowAura(false, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
		MoreMountains.NiceVibrations.MMVibrationManager.AndroidCancelVibrations();
	}
	public override void CheckNextState()
	{
		if (_runStateTime > stateData.endTime)
		{
			_parent.ChangeState(_parent.idleState);
		}
	}
}

/// <summary>
/// The general ultimate: timed arrays of preparation and aura effects, one projectile, and the same
/// charge window and push contest as the S1 variant. Effects not marked isAutoDestroy are tracked
/// so they can be despawned later.
/// </summary>
public class PlayerUltimateMoveState : BasicState
{
	private PlayerControl _parent;
	private float _runStateTime;

	private UltimateMoveData stateData;
	/// <summary>
	/// These lists hold the instances that were spawned without isAutoDestroy. ExitState despawns
	/// both lists, and firing the projectile despawns the preparation list.
	/// </summary>
	private List<Transform> prepareFxSpawn;
	private List<Transform> auraFxSpawn;

	private bool isSpawnProjectile;
	/// <summary>
	/// Counts how many entries of each array have already spawned; the loops in ExcuseState use
	/// these counts to spawn each entry once.
	/// </summary>
	private int spawnPrepareFxIndex;
	private int spawnAuraFxIndex;
	private Vector3 atkDirection;
	private bool hitUltimateMove;
	BaseSkill superSkill;

	public PlayerUltimateMoveState(PlayerControl fighter)
	{
		_stateID = StateID.UltimateMoveStateID;
		_parent = fighter;
		// The lists are created once and reused, and they are cleared after each despawn.
		prepareFxSpawn = new List<Transform>();
		auraFxSpawn = new List<Transform>();
	}

	public override void LoadData()
	{
		stateData = _parent.currentPowerData.ultimateMoveData;
		// Registers a pool for every effect and for the projectile, so later spawns can draw from
		// them.
		AddPrefabs();
	}

	public override void EnterState()
	{
		_parent.ForceFacingEnemy();
		_parent.KI -= stateData.kiCost;
		_parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_CHARGE);
		_parent.animator.Play(
			string.IsNullOrEmpty(stateData.animationName) ? "Skill_Ultimate_1"
			: stateData.animationName);
		atkDirection = _parent.GetOpDirection();
		_runStateTime = 0f;
		spawnAuraFxIndex = 0;
		spawnPrepareFxIndex = 0;
		isSpawnProjectile = false;
		hitUltimateMove = false;
        if (SingletonMono<DataManager>.I.isVibrateOn)
            MoreMountains.NiceVibrations.MMVibrationManager.AndroidVibrate(10000, 1);
	}

	private void SpawnAuraEffect(int _index)
	{
		Transform tf = _parent.effectSpam.SpawnPrefab(stateData.auraFx[_index].prefab);
		tf.position = _parent.CalculatorSpawnPosition(stateData.auraFx[_index].offset);
		tf.right = atkDirection;
		if (!stateData.auraFx[_index].isAutoDestroy)
			auraFxSpawn.Add(tf);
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

		int length = stateData.prepareFx.Length;
		for (int i = 0; i < length; i++)
		{
			// With entries in ascending timeCreate order, each spawns once. For times 0.1 and 0.5,
			// entry 0 spawns once t passes 0.1 (the counter becomes 1), and entry 1 spawns once t
			// passes 0.5. Several entries can spawn in the same frame.
			if (stateData.prepareFx[i].timeCreate < _runStateTime && spawnPrepareFxIndex <= i)
			{
				SpawnPrepareEffect(i);
				spawnPrepareFxIndex++;
			}
		}

		length = stateData.auraFx.Length;
		for (int i = 0; i < length; i++)
		{
			if (stateData.auraFx[i].timeCreate < _runStateTime && spawnAuraFxIndex <= i)
			{
				SpawnAuraEffect(i);
				spawnAuraFxIndex++;
			}
		}

		if (stateData.projectile.timeCreate < _runStateTime && !isSpawnProjectile)
		{
			SpawnProjectile();
			isSpawnProjectile = true;
			SingletonMono<CameraFxHandle>.I.ShakeNormalWithFlash();
		}

		if (hitUltimateMove && _parent.inputCtr.screenTab)
		{
			superSkill.OwnerPushSpeed(stateData.pushSpeed);
			SingletonMono<TrackingManager>.I.TrackEvent("PUSH_BTN");
		}

		_runStateTime += Time.deltaTime;
	}

	public override void CheckNextState()
	{
		// Once the push contest has begun, endTime no longer ends the state.
		if (!hitUltimateMove && _runStateTime > stateData.endTime)
		{
			_parent.ChangeState(_parent.idleState);
		}
	}

	public override void ExitState()
	{
		// Closes the dash-attack opening for the case where the state is left inside the charge
		// window.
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
        MoreMountains.NiceVibrations.MMVibrationManager.AndroidCancelVibrations();
	}

	private void SpawnProjectile()
	{
		_parent.audioHandle.PlaySound(SoundIndex.FINAL_SKILL_LAUNCH);
		Transform tf = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
		tf.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
		tf.right = atkDirection;
		superSkill = tf.GetComponent<BaseSkill>();
		superSkill.StartSkill(_parent);
		if (!stateData.projectile.isAutoDestroy)
			auraFxSpawn.Add(tf);
		if (prepareFxSpawn.Count > 0)
		{
			_parent.effectSpam.DespawnPrefabs(prepareFxSpawn);
			prepareFxSpawn.Clear();
		}
	}

	private void AddPrefabs()
	{
		int length = stateData.prepareFx.Length;
		for (int i = 0; i < length; i++)
		{
			_parent.effectSpam.AddNewPrefab(stateData.prepareFx[i].prefab, 1, 5);
		}

		length = stateData.auraFx.Length;
		for (int i = 0; i < length; i++)
		{
			_parent.effectSpam.AddNewPrefab(stateData.auraFx[i].prefab, 1, 5);
		}

		_parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 1, 1);
	}

	public override void ReloadState(ReloadStateParam reloadData)
	{
		if (reloadData != null)
		{
			SuperSkillReloadParam param = (reloadData as SuperSkillReloadParam);
			// Uses the same priority as the S1 variant: losing first, then ending, then the push
			// contest.
			if (param.isLosehitFight)
			{
				SingletonMono<InGameGUI>.I.pushBtn.SetActive(false);
				_parent.OnGetHit(_parent.GetHitData(HitDataIndexName.ULTIMATE_MOVE_LOSE), Vector3.zero);
			}
			else if (param.isEndSkill)
			{
				_parent.ChangeState(_parent.idleState);
			}
			else if (param.isHitSuperSkill)
			{
				hitUltimateMove = true;
				SingletonMono<InGameGUI>.I.pushBtn.SetActive(true);
			}
		}
	}

	private void SpawnPrepareEffect(int _index)
	{
		Transform tf = _parent.effectSpam.SpawnPrefab(stateData.prepareFx[_index].prefab);
		tf.position = _parent.CalculatorSpawnPosition(stateData.prepareFx[_index].offset);
		tf.right = atkDirection;
		if (!stateData.prepareFx[_index].isAutoDestroy)
			prepareFxSpawn.Add(tf);
	}

	public override bool CanEnterState()
	{
		if (_parent.KI >= stateData.kiCost)
			return true;
		return false;
	}
}
