/*
 * Drives the player's fighter through a set of state objects. InitFighter stores the per-level
 * info and finds the scene components, then builds one instance of each state and applies the
 * current level's stats, leaving a NullState until StartFight enters idle. Each frame Update reads
 * input and runs the current state's execute and transition check. Incoming hits go through
 * OnGetHit to per-type handlers that block, counter or switch to a hit state. Outgoing hits go
 * through hitOpponent. PowerUpLevel moves to the next entry of powerInfos and rescales the stats.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;

public class PlayerControl : BaseCharacter
{
	[HideInInspector]
	public InputManager inputCtr;

	public PlayerIdleState idleState;

	public PlayerMoveState moveState;

	public PlayerAtkComboState[] atkComboState;

	public PlayerDashState dashState;

	public PlayerBlockState blockState;

	public PlayerCounterState counterState;

	public PlayerChargeEnergyState chargeEnergyState;

	public PlayerNormalMoveState normalMoveState;

	public PlayerUltimateMoveState ultimateMoveState;

	public PlayerSuperMoveState superMoveState;

	public PlayerHitNormalState hitNormalState;

	public PlayerHitHardState hitHardState;

	public PlayerDeadState deadState;

	public PlayerWinState winState;

	/// <summary>
	/// Both LoadAttribute and LoadState read currentPowerData, so powerInfos is stored before
	/// either runs.
	/// </summary>
	public override void InitFighter(CharacterInfo[] _lvPowerInfo)
	{
		trainingFlag = SingletonMono<GameManager>.I.gameMode == GameMode.TRANING;
		powerInfos = _lvPowerInfo;
		hub = SingletonMono<InGameGUI>.I.p1Hub;
		LoadAttribute();
		LoadState();
	}

	public override void StartFight()
	{
		// ChangeState first exits the NullState set by LoadState, so this must run after
		// InitFighter.
		ChangeState(idleState);
		effectSpam.SetBodySize(characterTransform.GetComponent<BoxCollider2D>().size);
	}

	public void LoadLevelPower()
	{
		LoadAnim(currentPowerData.animatorController);
		superKiThreshold = currentPowerData.maxKI;
		// KI starts at half the threshold, or full with BoostKi: with maxKI 100 that is 50 or 100.
		KI = ((!SingletonMono<GameManager>.I.BoostKi) ? (superKiThreshold / 2f) : (superKiThreshold / 1f));
		// The int cast truncates: maxHP 1001 with BoostHp gives 1501.
		maxHp = (int)(currentPowerData.maxHP * (SingletonMono<GameManager>.I.BoostHp ? 1.5f : 1f));
		HP = maxHp;
		// Survival carries over GameManager.currentHP when it is positive, and BoostHp doubles it
		// here: 400 becomes 800.
		if (SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL && SingletonMono<GameManager>.I.currentHP > 0)
		{
			HP = SingletonMono<GameManager>.I.currentHP * (SingletonMono<GameManager>.I.BoostHp ? 2 : 1);
		}
		def = currentPowerData.def;
		LoadData();
	}

	public override void OnWin()
	{
		ChangeState(winState);
	}

	/// <summary>
	/// Unlike the normal and hard handlers, this one has no block or counter check, so damage
	/// always goes through TakeDame.
	/// </summary>
	private void OnGetHitBroken(HitData _hitData, Vector3 _posHit)
	{
		if (currentState.ID == StateID.HitNormalStateID)
		{
			TakeDame(_hitData.dame);
			hitNormalState.hitData = _hitData;
			// Reloading restarts the stun in place without calling ExitState or EnterState again.
			hitNormalState.ReloadState();
		}
		else
		{
			TakeDame(_hitData.dame);
			hitNormalState.hitData = _hitData;
			ChangeState(hitNormalState);
		}
	}

	public void PowerUpLevel()
	{
		// The index is raised before the bounds check, and the else branch puts it back on the
		// last level.
		currentPowerLevel++;
		if (currentPowerLevel < powerInfos.Length)
		{
			// The skin is reloaded only when the animator controller name differs between levels.
			if (!previousPowerData.animatorController.Equals(currentPowerData.animatorController))
			{
				LoadAnim(currentPowerData.animatorController);
			}
			superKiThreshold = currentPowerData.maxKI;
			maxHp = (int)(currentPowerData.maxHP * ((!SingletonMono<GameManager>.I.BoostHp) ? 1f : 1.5f));
			// HP grows by the rise in max HP, so damage already taken is kept: 1000 to 1400
			// without a boost adds 400, and 1500 to 2100 with a boost adds 600.
			HP += maxHp - (int)(previousPowerData.maxHP * ((!SingletonMono<GameManager>.I.BoostHp) ? 1f : 1.5f));
			def = currentPowerData.def;
			// This ultimateCustom mapping is the same as the one in LoadState, so both must change
			// together. LoadData comes after it because it calls LoadData on the new ultimate
			// state.
			if (currentPowerData.ultimateCustom == "S1")
			{
				ultimateMoveState = new PlayerUltimateMoveS1State(this);
			}
			else if (currentPowerData.ultimateCustom == "S2")
			{
				ultimateMoveState = new PlayerUltimateMoveS2State(this);
			}
			else if (currentPowerData.ultimateCustom == "S3")
			{
				ultimateMoveState = new PlayerUltimateMoveS3State(this);
			}
			else
			{
				ultimateMoveState = new PlayerUltimateMoveState(this);
			}
			LoadData();
			audioHandle.LoadAudio(currentPowerData.soundData);
		}
		else
		{
			currentPowerLevel = powerInfos.Length - 1;
		}
	}

	public void ChangeState(BasicState nextState)
	{
		// Does nothing once deadFlag is set. The old state's ExitState runs before the new state's
		// EnterState, and the opponent's AI gets the new ID only after entry.
		if (!deadFlag)
		{
			currentState.ExitState();
			currentState = nextState;
			currentState.EnterState();
			_oppenent.AlertAI(currentState.ID);
		}
	}

	/// <summary>
	/// Flips the x scale toward the opponent. On the ground the body stays level. In the air it
	/// tilts toward the opponent, and when facing left the vector is reversed because the mirrored
	/// scale flips it back: opponent at (-3,4) gives right (0.6,-0.8), which shows as (-0.6,0.8).
	/// </summary>
	public void UpdateFacingEnemy()
	{
		Vector3 right;
		if (_oppenent._trans.position.x > _trans.position.x)
		{
			isFacingRight = true;
			characterTransform.localScale = new Vector3(1f, 1f, 1f);
			if (moveHandler.isGrounded)
			{
				right = Vector3.right;
			}
			else
			{
				right = _oppenent._trans.position - _trans.position;
				right.Normalize();
			}
		}
		else
		{
			isFacingRight = false;
			characterTransform.localScale = new Vector3(-1f, 1f, 1f);
			if (moveHandler.isGrounded)
			{
				right = Vector3.right;
			}
			else
			{
				right = _trans.position - _oppenent._trans.position;
				right.Normalize();
			}
		}
		characterTransform.right = right;
	}

	/// <summary>
	/// Always tilts toward the opponent, even on the ground, and leaves isFacingRight as it was.
	/// </summary>
	public void ForceFacingEnemy()
	{
		Vector3 right;
		if (_oppenent._trans.position.x > _trans.position.x)
		{
			characterTransform.localScale = new Vector3(1f, 1f, 1f);
			right = _oppenent._trans.position - _trans.position;
		}
		else
		{
			characterTransform.localScale = new Vector3(-1f, 1f, 1f);
			right = _trans.position - _oppenent._trans.position;
		}
		right.Normalize();
		characterTransform.right = right;
	}

	public void StopFacingEnemy()
	{
		// Clears only the rotation; the mirrored x scale stays.
		characterTransform.right = Vector3.right;
	}

	public void RecoveryKI()
	{
		KI += 5f;
	}

	public Vector3 CalculatorSpawnPosition(Vector3 offset)
	{
		// Reuses the single anchor child, so the offset is in body space and follows the mirror
		// and tilt. The anchor stays where it was moved.
		anchorTransform.localPosition = offset;
		return anchorTransform.position;
	}

	public Vector3 GetAtkDirection()
	{
		// On the ground the direction is horizontal by facing; in the air it points straight at
		// the opponent.
		if (moveHandler.isGrounded)
		{
			if (isFacingRight)
			{
				return _trans.right;
			}
			return -_trans.right;
		}
		return (_oppenent._trans.position - _trans.position).normalized;
	}

	public Vector3 GetOpDirection()
	{
		return (_oppenent._trans.position - _trans.position).normalized;
	}

	private void TakeDame(int dame)
	{
		// Training takes no damage. HELL scales damage by 1.2 with truncation: 25 becomes 30 and 7
		// becomes 8.
		if (!trainingFlag)
		{
			if (SingletonMono<DataManager>.I.saveData.gameDifficult == GameDifficult.HELL)
			{
				dame = (int)(dame * 1.2f);
			}
			HP -= dame;
		}
	}

	public override void OnGetHit(HitData hit, Vector3 position)
	{
		if (hit.hitType == HitType.Normal)
		{
			OnGetHitNormal(hit, position);
		}
		else if (hit.hitType == HitType.Hard)
		{
			OnGetHitHard(hit, position);
		}
		else if (hit.hitType == HitType.Broken)
		{
			OnGetHitBroken(hit, position);
		}
		// The shake and vibration depend only on the hit direction, so they also fire on blocked
		// or countered hits.
		if (hit.hitDirection != HitDirection.None)
		{
			SingletonMono<CameraFxHandle>.I.ShakeShort();
			if (SingletonMono<DataManager>.I.isVibrateOn)
			{
				MMVibrationManager.Haptic(HapticTypes.LightImpact);
			}
		}
		// This is checked after the handler runs, so a hit absorbed in block skips the GUI
		// reaction.
		if (currentState.ID != StateID.BlockStateID)
		{
			SingletonMono<InGameGUI>.I.OnP1GetHit();
		}
	}

	private void LoadAnim(string skin)
	{
		animator.ChangeSkin(skin);
	}

	private void LoadData()
	{
		idleState.LoadData();
		moveState.LoadData();
		// Only the first four combo entries are built, so this loop matches LoadState. Block,
		// charge, hit, dead and win states are not reloaded here.
		for (int i = 0; i < 4; i++)
		{
			atkComboState[i].LoadData();
		}
		dashState.LoadData();
		superMoveState.LoadData();
		counterState.LoadData();
		normalMoveState.LoadData();
		ultimateMoveState.LoadData();
		int hitDataNum = currentPowerData.hitDataList.Length;
		for (int j = 0; j < hitDataNum; j++)
		{
			if (currentPowerData.hitDataList[j].hitFx != null)
			{
				// Each hit effect prefab is registered with the effect pool again on every call,
				// which includes every power-up.
				effectSpam.AddNewPrefab(currentPowerData.hitDataList[j].hitFx, 1, 10);
			}
		}
	}

	public override void OnPause()
	{
		audioHandle.PauseSound(SoundIndex.KI_CHARGE_LOOP);
	}

	public override void OnResume()
	{
		audioHandle.ResumeSound(SoundIndex.KI_CHARGE_LOOP);
	}

	private void Update()
	{
		// While isInvincible is set, both input and the state logic stop entirely.
		if (!isInvincible)
		{
			inputCtr.UpdateInput();
			currentState.ExcuseState();
			currentState.CheckNextState();
		}
	}

	private void LoadState()
	{
		idleState = new PlayerIdleState(this);
		moveState = new PlayerMoveState(this);
		// The array has six slots but only indices 0 to 3 are filled.
		atkComboState = new PlayerAtkComboState[6];
		for (int i = 0; i < 4; i++)
		{
			atkComboState[i] = new PlayerAtkComboState(this, i);
		}
		dashState = new PlayerDashState(this);
		blockState = new PlayerBlockState(this);
		counterState = new PlayerCounterState(this);
		chargeEnergyState = new PlayerChargeEnergyState(this);
		normalMoveState = new PlayerNormalMoveState(this);
		if (currentPowerData.ultimateCustom == "S1")
		{
			ultimateMoveState = new PlayerUltimateMoveS1State(this);
		}
		else if (currentPowerData.ultimateCustom == "S2")
		{
			ultimateMoveState = new PlayerUltimateMoveS2State(this);
		}
		else if (currentPowerData.ultimateCustom == "S3")
		{
			ultimateMoveState = new PlayerUltimateMoveS3State(this);
		}
		else
		{
			ultimateMoveState = new PlayerUltimateMoveState(this);
		}
		superMoveState = new PlayerSuperMoveState(this);
		hitNormalState = new PlayerHitNormalState(this);
		hitHardState = new PlayerHitHardState(this);
		deadState = new PlayerDeadState(this);
		winState = new PlayerWinState(this);
		// This runs after every state exists, because its LoadData touches them. The NullState
		// gives the first ChangeState something to exit.
		LoadLevelPower();
		currentState = new NullState();
	}

	private void OnGetHitHard(HitData _hitData, Vector3 _posHit)
	{
		// A block reloads the block state and takes no damage.
		if (currentState.ID == StateID.BlockStateID)
		{
			currentState.ReloadState();
		}
		else if (canCounterAtk && currentState.ID == StateID.CounterStateID && _hitData.canCounter)
		{
			HitData hitData = GetHitData(HitDataIndexName.COUNTER);
			_oppenent.OnGetHit(hitData, Vector3.zero);
			currentState.ReloadState();
		}
		else if (currentState.ID == StateID.HitHardStateID)
		{
			TakeDame(_hitData.dame);
			hitHardState.hitData = _hitData;
			hitHardState.ReloadState();
		}
		else
		{
			TakeDame(_hitData.dame);
			hitHardState.hitData = _hitData;
			ChangeState(hitHardState);
		}
	}

	public override void OnDead()
	{
		// The battle end, the GUI and the opponent's win are triggered before entering deadState
		// and running the base handling.
		SingletonMono<InGameManager>.I.BattleEnd(isWin: false);
		SingletonMono<InGameGUI>.I.ActEndFight(isPlayerWin: false);
		_oppenent.OnWin();
		ChangeState(deadState);
		base.OnDead();
	}

	public override void hitOpponent(Vector3 position)
	{
		// A super move does not land on an opponent in an attack combo; the method returns without
		// sending any hit.
		if (stateID == StateID.SuperMoveStateID && _oppenent.stateID == StateID.AtkComboStateID)
		{
			return;
		}
		HitData hitData = GetHitData(currentHitDataIndex);
		// When the opponent can counter, no effect or sound plays here. The hit is still passed on
		// below so the opponent's handler can counter it.
		if (_oppenent.canCounterAtk && _oppenent.stateID == StateID.CounterStateID && hitData.canCounter)
		{
		}
		else if (_oppenent.stateID == StateID.BlockStateID && !hitData.canBreakBlock)
		{
			currentState.ReloadState(new AtkReloadParam(false, true));
			if (stateID == StateID.AtkComboStateID)
			{
				effectSpam.SpawnBlockFX(position);
				audioHandle.PlaySound(SoundIndex.HIT_3);
			}
		}
		else
		{
			if (hitData.hitFx != null)
			{
				Transform hitEffect = effectSpam.SpawnPrefab(hitData.hitFx);
				// The effect is placed 10 units past the contact point toward the opponent.
				hitEffect.position = position + GetOpDirection() * 10f;
			}
			audioHandle.PlaySound(hitData.hitSound);
			if (stateID == StateID.AtkComboStateID)
			{
				currentState.ReloadState(new AtkReloadParam(true, false));
			}
		}
		// A push hit reloads the current state whichever branch ran above.
		if (currentHitDataIndex == HitDataIndexName.SUPER_ATK_PUSH)
		{
			currentState.ReloadState();
		}
		// Every path that gets this far delivers the hit, blocked ones included.
		_oppenent.OnGetHit(hitData, position);
	}

	private void LoadAttribute()
	{
		// The GameObject name comes from the current fighter name.
		base.gameObject.name = "Player_" + currentPowerData.fighterName;
		_trans = base.transform;
		characterTransform = _trans.Find("BODY");
		// The anchor is a child of BODY with zero offset and unit scale; CalculatorSpawnPosition
		// moves it later.
		GameObject anchor = new GameObject();
		anchor.transform.SetParent(characterTransform);
		anchor.transform.localPosition = Vector3.zero;
		anchor.transform.localScale = Vector3.one;
		anchorTransform = anchor.transform;
		effectSpam = GetComponent<FighterEffectSpam>();
		effectSpam.Init();
		// Exactly two fighter names get the extra effect.
		if (currentPowerData.fighterName == "Ultra Instinct Goku" || currentPowerData.fighterName == "Ultra Instinct Vegeta")
		{
			effectSpam.AddUltraFX();
		}
		audioHandle = GetComponent<AudioHandle>();
		audioHandle.InitAudio(currentPowerData.soundData);
		ghostEffect = GetComponentInChildren<GhostEffect>();
		animator = GetComponent<SpineAnimator>();
		moveHandler = GetComponent<FighterMoveController2D>();
		inputCtr = new InputManager();
		characterTransform.Find("SPRITE").transform.localScale = new Vector3(15f, 15f, 1f);
		Vector3 localScale = characterTransform.localScale;
		// Reduces the body scale to its signs, so (-2,3,1) becomes (-1,1,1); x and y must not be
		// zero.
		characterTransform.localScale = new Vector3(localScale.x / Mathf.Abs(localScale.x) * 1f, localScale.y / Mathf.Abs(localScale.y) * 1f, localScale.z);
	}

	/// <summary>
	/// This follows the same order as OnGetHitHard, but a counter also spawns its effect one unit
	/// from the hit point toward the opponent.
	/// </summary>
	private void OnGetHitNormal(HitData _hitData, Vector3 _posHit)
	{
		if (currentState.ID == StateID.BlockStateID)
		{
			currentState.ReloadState();
		}
		else if (canCounterAtk && currentState.ID == StateID.CounterStateID && _hitData.canCounter)
		{
			HitData hitData = GetHitData(HitDataIndexName.COUNTER);
			_oppenent.OnGetHit(hitData, Vector3.zero);
			currentState.ReloadState();
			if (hitData.hitFx != null)
			{
				Transform hitEffect = effectSpam.SpawnPrefab(hitData.hitFx);
				hitEffect.position = _posHit + GetOpDirection();
			}
		}
		else if (currentState.ID == StateID.HitNormalStateID)
		{
			TakeDame(_hitData.dame);
			hitNormalState.hitData = _hitData;
			hitNormalState.ReloadState();
		}
		else
		{
			TakeDame(_hitData.dame);
			hitNormalState.hitData = _hitData;
			ChangeState(hitNormalState);
		}
	}
}
