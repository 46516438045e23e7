/*
 * Drives a computer-controlled fighter through a state machine whose states all hold a reference
 * back to this object. InitFighter wires the AI, scene objects and states in that order, then each
 * Update runs the current state's ExcuseState and CheckNextState and clears the AI's alert data.
 * Incoming hits go through OnGetHit, which picks a handler by hit type and chooses between block,
 * counter, restarting the current hit state or entering it. Power levels replace the stats, the
 * ultimate-move state and the per-level data of every loaded state, and death or victory hands
 * control to GameManager, InGameManager and InGameGUI.
 */
using System;
using UnityEngine;

public class NpcControl : BaseCharacter
{
	public NPCIdleState idleState;

	public NPCMoveState moveState;

	/// <summary>
	/// Sized 6, but InitStates and LoadAllDataForCurrentPowerLevel both touch only indexes 0 to 3,
	/// so those two loops must change together.
	/// </summary>
	public NPCAtkComboState[] atkComboState;

	private int atkIndex;

	public NPCDashState dashState;

	public NPCBlockState blockState;

	public NPCCounterState counterState;

	public NPCChargeEnergyState chargeEnergyState;

	public NPCNormalMoveState normalMoveState;

	public NPCUltimateMoveState ultimateMoveState;

	public NPCSuperMoveState superMoveState;

	public NPCHitNormalState hitNormalState;

	public NPCHitHardState hitHardState;

	public NPCDeadState deadState;

	public NPCWinState winState;

	[HideInInspector]
	public AIControl aiControl;

	/// <summary>
	/// Starts from idleState because InitStates leaves a NullState as the current state.
	/// </summary>
	public override void StartFight()
	{
		ChangeState(idleState);
		effectSpam.SetBodySize(characterTransform.GetComponent<BoxCollider2D>().size);
	}

	public override void AlertAI(StateID stateID)
	{
		aiControl.Alert(stateID);
	}

	/// <summary>
	/// States are built before LoadLevelPower because it ends in LoadAllDataForCurrentPowerLevel,
	/// which calls LoadData on them. The ultimate state's subclass is picked from ultimateCustom
	/// ("S1", "S2", "S3", anything else gives the base class), and PowerUpLevel repeats this
	/// choice.
	/// </summary>
	private void InitStates()
	{
		idleState = new NPCIdleState(this);
		moveState = new NPCMoveState(this);
		atkComboState = new NPCAtkComboState[6];
		for (int i = 0; i < 4; i++)
		{
			atkComboState[i] = new NPCAtkComboState(this, i);
		}
		dashState = new NPCDashState(this);
		blockState = new NPCBlockState(this);
		counterState = new NPCCounterState(this);
		chargeEnergyState = new NPCChargeEnergyState(this);
		normalMoveState = new NPCNormalMoveState(this);
		if (currentPowerData.ultimateCustom == "S1")
		{
			ultimateMoveState = new NPCUltimateMoveS1State(this);
		}
		else if (currentPowerData.ultimateCustom == "S2")
		{
			ultimateMoveState = new NPCUltimateMoveS2State(this);
		}
		else if (currentPowerData.ultimateCustom == "S3")
		{
			ultimateMoveState = new NPCUltimateMoveS3State(this);
		}
		else
		{
			ultimateMoveState = new NPCUltimateMoveState(this);
		}
		superMoveState = new NPCSuperMoveState(this);
		hitNormalState = new NPCHitNormalState(this);
		hitHardState = new NPCHitHardState(this);
		deadState = new NPCDeadState(this);
		winState = new NPCWinState(this);
		LoadLevelPower();
		currentState = new NullState();
	}

	/// <summary>
	/// Blocking restarts the block state and takes no HP. A counter needs canCounterAtk, the
	/// counter state and a counterable hit, and it sends the COUNTER hit data back to the opponent.
	/// A hit during hitNormalState reloads that state instead of exiting and re-entering it.
	/// </summary>
	private void OnGetHitNormal(HitData hit, Vector3 position)
	{
		if (currentState.ID == StateID.BlockStateID)
		{
			currentState.ReloadState();
		}
		else if (canCounterAtk && currentState.ID == StateID.CounterStateID && hit.canCounter)
		{
			HitData hitData = GetHitData(HitDataIndexName.COUNTER);
			_oppenent.OnGetHit(hitData, Vector3.zero);
			currentState.ReloadState();
			if (hitData.hitFx != null)
			{
				Transform hitEffect = effectSpam.SpawnPrefab(hitData.hitFx);
				// Places the counter effect one unit from the hit point, toward the opponent.
				hitEffect.position = position + GetOpDirection();
			}
		}
		else if (currentState.ID == StateID.HitNormalStateID)
		{
			DecreaseHP(hit.dame);
			hitNormalState.hitData = hit;
			hitNormalState.ReloadState();
		}
		else
		{
			DecreaseHP(hit.dame);
			hitNormalState.hitData = hit;
			ChangeState(hitNormalState);
		}
	}

	/// <summary>
	/// Resets to the current level's full stats. KI starts at half of maxKI, for example 100 gives
	/// 50, and HP is set to maxHp.
	/// </summary>
	public void LoadLevelPower()
	{
		ChangeAnimatorController(currentPowerData.animatorController);
		superKiThreshold = currentPowerData.maxKI;
		KI = superKiThreshold / 2f;
		maxHp = currentPowerData.maxHP;
		HP = maxHp;
		def = currentPowerData.def;
		LoadAllDataForCurrentPowerLevel();
	}

	/// <summary>
	/// Past the last entry of powerInfos the level is clamped back to the last index and nothing
	/// reloads. Otherwise KI is kept and HP gains only the rise in max HP: at 300 of 500, a new max
	/// of 800 gives 600.
	/// </summary>
	public void PowerUpLevel()
	{
		currentPowerLevel++;
		if (currentPowerLevel < powerInfos.Length)
		{
			// The animator skin is switched only when the new level uses a different controller
			// name.
			if (!previousPowerData.animatorController.Equals(currentPowerData.animatorController))
			{
				ChangeAnimatorController(currentPowerData.animatorController);
			}
			superKiThreshold = currentPowerData.maxKI;
			KI = KI;
			maxHp = currentPowerData.maxHP;
			HP = HP + (maxHp - previousPowerData.maxHP);
			def = currentPowerData.def;
			if (currentPowerData.ultimateCustom == "S1")
			{
				ultimateMoveState = new NPCUltimateMoveS1State(this);
			}
			else if (currentPowerData.ultimateCustom == "S2")
			{
				ultimateMoveState = new NPCUltimateMoveS2State(this);
			}
			else if (currentPowerData.ultimateCustom == "S3")
			{
				ultimateMoveState = new NPCUltimateMoveS3State(this);
			}
			else
			{
				ultimateMoveState = new NPCUltimateMoveState(this);
			}
			LoadAllDataForCurrentPowerLevel();
			audioHandle.LoadAudio(currentPowerData.soundData);
		}
		else
		{
			currentPowerLevel = powerInfos.Length - 1;
		}
	}

	private void ChangeAnimatorController(string spName)
	{
		animator.ChangeSkin(spName);
	}

	/// <summary>
	/// Unlike UpdateFacingEnemy, this leaves isFacingRight unchanged and always tilts toward the
	/// opponent, even on the ground. When the opponent is on the left, the x scale is -1 and the
	/// vector is reversed, so the flipped body still points at them.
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

	/// <summary>
	/// Same branching as OnGetHitNormal, except that a counter here spawns no hit effect.
	/// </summary>
	private void OnGetHitHard(HitData hit, Vector3 position)
	{
		if (currentState.ID == StateID.BlockStateID)
		{
			currentState.ReloadState();
		}
		else if (canCounterAtk && currentState.ID == StateID.CounterStateID && hit.canCounter)
		{
			HitData hitData = GetHitData(HitDataIndexName.COUNTER);
			_oppenent.OnGetHit(hitData, Vector3.zero);
			currentState.ReloadState();
		}
		else if (currentState.ID == StateID.HitHardStateID)
		{
			DecreaseHP(hit.dame);
			hitHardState.hitData = hit;
			hitHardState.ReloadState();
		}
		else
		{
			DecreaseHP(hit.dame);
			hitHardState.hitData = hit;
			ChangeState(hitHardState);
		}
	}

	public void RecoveryKI()
	{
		KI += 5f;
	}

	/// <summary>
	/// The anchor is a child of BODY, so the offset is read in the body's flipped and rotated space
	/// and returned in world space.
	/// </summary>
	public Vector3 CalculatorSpawnPosition(Vector3 offset)
	{
		anchorTransform.localPosition = offset;
		return anchorTransform.position;
	}

	public void SetAtkIndex(int index)
	{
		atkIndex = index;
	}

	/// <summary>
	/// Also registers every hit effect prefab of this level with effectSpam, so SpawnPrefab can
	/// later produce it in OnGetHitNormal and hitOpponent.
	/// </summary>
	private void LoadAllDataForCurrentPowerLevel()
	{
		idleState.LoadData();
		moveState.LoadData();
		for (int i = 0; i < 4; i++)
		{
			atkComboState[i].LoadData();
		}
		dashState.LoadData();
		superMoveState.LoadData();
		counterState.LoadData();
		normalMoveState.LoadData();
		ultimateMoveState.LoadData();
		int hitDataCount = currentPowerData.hitDataList.Length;
		for (int j = 0; j < hitDataCount; j++)
		{
			if (currentPowerData.hitDataList[j].hitFx != null)
			{
				effectSpam.AddNewPrefab(currentPowerData.hitDataList[j].hitFx, 1, 10);
			}
		}
	}

	/// <summary>
	/// On the ground attacks stay horizontal and follow isFacingRight. In the air they aim straight
	/// at the opponent.
	/// </summary>
	public Vector3 GetAtkDirection()
	{
		if (moveHandler.isGrounded)
		{
			if (base.isFacingRight)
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

	public void StopFacingEnemy()
	{
		characterTransform.right = Vector3.right;
	}

	public override void OnWin()
	{
		ChangeState(winState);
	}

	/// <summary>
	/// The AI alert data is cleared after the state has run, so an alert raised through AlertAI
	/// lasts until the end of this frame.
	/// </summary>
	private void Update()
	{
		currentState.ExcuseState();
		currentState.CheckNextState();
		aiControl.ResetAlertData();
	}

	/// <summary>
	/// In survival mode the GUI brings in a new enemy until CheckEndSurvivalMode reports the end.
	/// Otherwise the opponent wins and the battle ends with true. The death transition comes before
	/// base.OnDead.
	/// </summary>
	public override void OnDead()
	{
		if (GameManager.I.gameMode == GameMode.SURVIVAL && !GameManager.I.CheckEndSurvivalMode())
		{
			InGameGUI.I.ActShowNewEnemy();
		}
		else
		{
			_oppenent.OnWin();
			InGameManager.I.BattleEnd(true);
			InGameGUI.I.ActEndFight(true);
		}
		ChangeState(deadState);
		base.OnDead();
	}

	/// <summary>
	/// Broken hits skip both block and counter checks and always deal damage through
	/// hitNormalState.
	/// </summary>
	private void OnGetHitBroken(HitData hit, Vector3 position)
	{
		if (currentState.ID == StateID.HitNormalStateID)
		{
			DecreaseHP(hit.dame);
			hitNormalState.hitData = hit;
			hitNormalState.ReloadState();
		}
		else
		{
			DecreaseHP(hit.dame);
			hitNormalState.hitData = hit;
			ChangeState(hitNormalState);
		}
	}

	/// <summary>
	/// Must run before InitStates, because LoadLevelPower uses animator and effectSpam. The x and y
	/// scales of BODY become ±1 with their signs kept, for example (-2, 3, 1) becomes (-1, 1, 1).
	/// </summary>
	private void InitGameObject()
	{
		base.gameObject.name = "NPC_" + currentPowerData.fighterName;
		_trans = base.transform;
		characterTransform = _trans.Find("BODY");
		GameObject anchor = new GameObject();
		anchor.transform.SetParent(characterTransform);
		anchor.transform.localPosition = Vector3.zero;
		anchor.transform.localScale = Vector3.one;
		anchorTransform = anchor.transform;
		effectSpam = GetComponent<FighterEffectSpam>();
		effectSpam.Init();
		if (currentPowerData.fighterName == "Ultra Instinct Goku" || currentPowerData.fighterName == "Ultra Instinct Vegeta")
		{
			effectSpam.AddUltraFX();
		}
		audioHandle = GetComponent<AudioHandle>();
		audioHandle.InitAudio(currentPowerData.soundData);
		ghostEffect = GetComponentInChildren<GhostEffect>();
		animator = GetComponent<SpineAnimator>();
		moveHandler = GetComponent<FighterMoveController2D>();
		characterTransform.Find("SPRITE").transform.localScale = new Vector3(15f, 15f, 1f);
		Vector3 localScale = characterTransform.localScale;
		characterTransform.localScale = new Vector3(localScale.x / Mathf.Abs(localScale.x) * 1f, localScale.y / Mathf.Abs(localScale.y) * 1f, localScale.z);
	}

	public override void AlertUltimateMove()
	{
		aiControl.AlertUltimateMove();
	}

	/// <summary>
	/// Exact equality, so KI must reach superKiThreshold exactly.
	/// </summary>
	public bool IsMaxKi()
	{
		return KI == superKiThreshold;
	}

	public override void OnPause()
	{
		audioHandle.PauseSound(SoundIndex.KI_CHARGE_LOOP);
	}

	public override void OnResume()
	{
		audioHandle.ResumeSound(SoundIndex.KI_CHARGE_LOOP);
	}

	/// <summary>
	/// The block check runs after the handler, so the GUI hit notice is skipped only when the
	/// fighter is still blocking after the hit.
	/// </summary>
	public override void OnGetHit(HitData hit, Vector3 position)
	{
		switch (hit.hitType)
		{
		case HitType.Normal:
			OnGetHitNormal(hit, position);
			break;
		case HitType.Hard:
			OnGetHitHard(hit, position);
			break;
		case HitType.Broken:
			OnGetHitBroken(hit, position);
			break;
		}
		if (hit.hitDirection != HitDirection.None)
		{
			CameraFxHandle.I.ShakeShort();
		}
		if (currentState.ID != StateID.BlockStateID)
		{
			InGameGUI.I.OnP2GetHit();
		}
	}

	/// <summary>
	/// Training mode is recorded here, and DecreaseHP then ignores all damage.
	/// </summary>
	public override void InitFighter(CharacterInfo[] _lvPowerInfo)
	{
		trainingFlag = GameManager.I.gameMode == GameMode.TRANING;
		powerInfos = _lvPowerInfo;
		hub = InGameGUI.I.p2Hub;
		aiControl = GetComponent<AIControl>();
		aiControl.InitData();
		InitGameObject();
		InitStates();
	}

	/// <summary>
	/// On the ground the body stays level (Vector3.right) and only the x scale flips. In the air it
	/// tilts along the line to the opponent, as in ForceFacingEnemy.
	/// </summary>
	public void UpdateFacingEnemy()
	{
		Vector3 right;
		if (_oppenent._trans.position.x > _trans.position.x)
		{
			base.isFacingRight = true;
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
			base.isFacingRight = false;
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

	public Vector3 GetSkillDirection()
	{
		return (_oppenent._trans.position - _trans.position).normalized;
	}

	/// <summary>
	/// With BoostPower, damage is scaled by 1.3 and rounded, so 20 becomes 26.
	/// </summary>
	private void DecreaseHP(int dame)
	{
		if (!trainingFlag)
		{
			HP = HP - Mathf.RoundToInt(dame * (GameManager.I.BoostPower ? 1.3f : 1f));
		}
	}

	/// <summary>
	/// Once deadFlag is set, every transition is ignored, including those requested by hit
	/// handlers.
	/// </summary>
	public void ChangeState(BasicState nextState)
	{
		if (!deadFlag)
		{
			currentState.ExitState();
			currentState = nextState;
			currentState.EnterState();
		}
	}

	/// <summary>
	/// A super move does nothing against an opponent in an attack combo. Otherwise the hit is
	/// always passed to the opponent's OnGetHit at the end, whatever branch runs first.
	/// </summary>
	public override void hitOpponent(Vector3 position)
	{
		if (stateID == StateID.SuperMoveStateID && _oppenent.stateID == StateID.AtkComboStateID)
		{
			return;
		}
		HitData hitData = GetHitData(currentHitDataIndex);
		if (_oppenent.canCounterAtk && _oppenent.stateID == StateID.CounterStateID && hitData.canCounter)
		{
		}
		else if (_oppenent.stateID == StateID.BlockStateID && !hitData.canBreakBlock)
		{
			// A blocked hit reloads the attacker's state with (false, true). Block effect and
			// sound play only for combo attacks.
			AtkReloadParam reloadParam = new AtkReloadParam(false, true);
			currentState.ReloadState(reloadParam);
			if (stateID == StateID.AtkComboStateID)
			{
				effectSpam.SpawnBlockFX(position);
				audioHandle.PlaySound(SoundIndex.HIT_3);
			}
		}
		else
		{
			if (hitData == null)
			{
				Debug.LogError(currentHitDataIndex);
			}
			if (hitData.hitFx != null)
			{
				Transform hitEffect = effectSpam.SpawnPrefab(hitData.hitFx);
				// The effect is pushed 10 units from the contact point toward the opponent.
				hitEffect.position = position + GetOpDirection() * 10f;
			}
			audioHandle.PlaySound(hitData.hitSound);
			if (stateID == StateID.AtkComboStateID)
			{
				AtkReloadParam reloadParam = new AtkReloadParam(true, false);
				currentState.ReloadState(reloadParam);
			}
		}
		// A SUPER_ATK_PUSH hit reloads the current state once more with no parameters, after any
		// combo reload above.
		if (currentHitDataIndex == HitDataIndexName.SUPER_ATK_PUSH)
		{
			currentState.ReloadState();
		}
		_oppenent.OnGetHit(hitData, position);
	}
}
