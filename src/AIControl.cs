/*
 * Runs the fight logic of a computer-controlled fighter: it picks a task, then moves its
 * NpcControl between states to carry it out. InitData must run first, because it fills the
 * NpcControl, transform and config references that every other method reads. The public Thinking
 * methods, one for each fighter state, read currentTask, the distance to the opponent and the
 * opponent flags set by Alert and AlertUltimateMove, then call ChangeState. Each random choice
 * compares WillActive's 0–99 roll with a percent rate from the ConfigAIRecord chosen by the enemy
 * AI level. Delayed state changes run as a coroutine, and several Thinking methods return early
 * while one is pending.
 */
using System.Collections;
using UnityEngine;

public class AIControl : MonoBehaviour
{
	private NpcControl _npcControl;

	private Transform _transform;

	private MapInfo _mapInfo;

	private ConfigAIRecord _configAI;

	public TaskIndex currentTask;

	/// <summary>
	/// True from the start of a DelayEnterState wait until its state change, so that the guarded
	/// Thinking methods do not start a second transition.
	/// </summary>
	private bool _isDelayEnterState;

	/// <summary>
	/// Holds the pending DelayEnterState enumerator so that ForceStopTask can stop it.
	/// </summary>
	private IEnumerator _enterStateCoroutine;

	/// <summary>
	/// These opponent flags are set by Alert and AlertUltimateMove and are cleared together by
	/// ResetAlertData.
	/// </summary>
	private bool _isOppenentNormalmoveState;

	private bool _isOppenentUltimateState;

	private bool _isOppenentAtkState;

	private bool _isOppenentStrongAtkState;

	private bool _isOppenentCounterState;

	/// <summary>
	/// Finds the map by the "MAP" tag, takes NpcControl from a parent, and loads the AI record for
	/// the level that GameManager reports.
	/// </summary>
	public void InitData()
	{
		_transform = base.transform;
		_mapInfo = GameObject.FindGameObjectWithTag("MAP").GetComponent<MapInfo>();
		_npcControl = GetComponentInParent<NpcControl>();
		currentTask = TaskIndex.None;
		int enemyAILevel = SingletonMono<GameManager>.I.GetEnemyAILevel();
		_configAI = ConfigDataManager.configAI.GetRecord(enemyAILevel);
	}

	/// <summary>
	/// If ForceStopTask stops this coroutine during the wait, the state change is skipped.
	/// </summary>
	private IEnumerator DelayEnterState(BasicState nextState, float delay)
	{
		_isDelayEnterState = true;
		yield return new WaitForSeconds(delay);
		_isDelayEnterState = false;
		_npcControl.ChangeState(nextState);
	}

	private void EnterState(BasicState state)
	{
		_npcControl.ChangeState(state);
	}

	/// <summary>
	/// Transform is checked first. It needs max ki and no max power level, plus a successful roll
	/// or an opponent already at max power. When far away, ki under 30 sets charging with no roll.
	/// Ki under 100 sets charging on a roll, and after that comes transform on a roll. If every
	/// roll fails, the task stays None and the next idle call tries again.
	/// </summary>
	private void IdleStateCheckTask()
	{
		float distanceToOpponent = GetDistanceToOpponent();
		if (_npcControl.IsMaxKi() && !_npcControl.isMaxPowerLevel && (WillActive(_configAI.transorm_rate) || _npcControl._oppenent.isMaxPowerLevel))
		{
			SetTask(TaskIndex.WantToTransform);
			return;
		}
		if (distanceToOpponent > _configAI.melee_range)
		{
			if (_npcControl.KI < 30f)
			{
				SetTask(TaskIndex.WantToChargeEnergy);
				return;
			}
			if (_npcControl.KI < 100f && WillActive(_configAI.charge_rate))
			{
				SetTask(TaskIndex.WantToChargeEnergy);
				return;
			}
			if (!_npcControl.isMaxPowerLevel && WillActive(_configAI.transorm_rate))
			{
				SetTask(TaskIndex.WantToTransform);
				return;
			}
		}
		// The melee roll works at any distance. The skill rolls are reached only when that roll
		// fails and the opponent is out of melee range.
		if (WillActive(_configAI.melee_rate))
		{
			SetTask(ChooseMeleeTask());
		}
		else if (distanceToOpponent > _configAI.melee_range)
		{
			if (WillActive(_configAI.normal_skill_rate))
			{
				SetTask(TaskIndex.WantToNormalMove);
			}
			else if (WillActive(_configAI.super_skill_rate))
			{
				SetTask(TaskIndex.WantToUltimateMove);
			}
		}
	}

	/// <summary>
	/// Only records the task. IdleStateThinking acts on it the next time it runs.
	/// </summary>
	private void SetTask(TaskIndex task)
	{
		currentTask = task;
	}

	/// <summary>
	/// Sending the fighter to idle makes IdleStateThinking carry out the new task.
	/// </summary>
	private void ForceSetTask(TaskIndex task)
	{
		currentTask = task;
		_npcControl.ChangeState(_npcControl.idleState);
	}

	/// <summary>
	/// Clears the task and cancels a pending delayed change, but leaves the current state as it is.
	/// </summary>
	public void ForceStopTask()
	{
		currentTask = TaskIndex.None;
		if (_isDelayEnterState)
		{
			StopCoroutine(_enterStateCoroutine);
			_isDelayEnterState = false;
		}
	}

	/// <summary>
	/// Unlike CompleteTask, this method also returns the fighter to idle.
	/// </summary>
	public void EndCurrentTask()
	{
		currentTask = TaskIndex.None;
		EnterState(_npcControl.idleState);
	}

	/// <summary>
	/// Clears the task only, so the current state keeps running.
	/// </summary>
	public void CompleteTask()
	{
		currentTask = TaskIndex.None;
	}

	public void IdleStateThinking()
	{
		if (_npcControl.isTraining)
		{
			return;
		}
		if (_isDelayEnterState)
		{
			return;
		}
		if (_npcControl._oppenent.isDead)
		{
			_npcControl.ChangeState(_npcControl.winState);
			return;
		}
		switch (currentTask)
		{
		case TaskIndex.None:
		{
			IdleStateCheckTask();
			break;
		}
		case TaskIndex.WantToTransform:
		case TaskIndex.WantToChargeEnergy:
		{
			EnterState(_npcControl.chargeEnergyState);
			break;
		}
		// In range, the first combo hit starts after action_delay. Otherwise the fighter walks in
		// and MoveStateThinking finishes the approach.
		case TaskIndex.WantToAtk:
		{
			float distanceToOpponent = GetDistanceToOpponent();
			if (distanceToOpponent < _configAI.melee_range)
			{
				_enterStateCoroutine = DelayEnterState(_npcControl.atkComboState[0], _configAI.action_delay);
				StartCoroutine(_enterStateCoroutine);
			}
			else
			{
				EnterState(_npcControl.moveState);
			}
			break;
		}
		case TaskIndex.WantToStrongAtk:
		{
			float distanceToOpponent = GetDistanceToOpponent();
			// The strong attack is measured against strong_atk_range rather than melee_range.
			if (distanceToOpponent < _configAI.strong_atk_range)
			{
				_enterStateCoroutine = DelayEnterState(_npcControl.superMoveState, _configAI.action_delay);
				StartCoroutine(_enterStateCoroutine);
				break;
			}
			EnterState(_npcControl.moveState);
			break;
		}
		case TaskIndex.WantToCounter:
		{
			float distanceToOpponent = GetDistanceToOpponent();
			if (distanceToOpponent < _configAI.melee_range)
			{
				_enterStateCoroutine = DelayEnterState(_npcControl.counterState, _configAI.action_delay);
				StartCoroutine(_enterStateCoroutine);
			}
			else
			{
				EnterState(_npcControl.moveState);
			}
			break;
		}
		// When the skill cannot start, the fighter charges energy instead and the task stays set.
		case TaskIndex.WantToUltimateMove:
		{
			if (_npcControl.ultimateMoveState.CanEnterState())
			{
				EnterState(_npcControl.ultimateMoveState);
			}
			else
			{
				EnterState(_npcControl.chargeEnergyState);
			}
			break;
		}
		case TaskIndex.WantToNormalMove:
		{
			if (_npcControl.normalMoveState.CanEnterState())
			{
				EnterState(_npcControl.normalMoveState);
			}
			else
			{
				EnterState(_npcControl.chargeEnergyState);
			}
			break;
		}
		}
	}

	/// <summary>
	/// Takes the combo step just used. Steps below 3 go on to comboIndex + 1, so atkComboState
	/// needs indexes 0 to 3. For example, with comboIndex 1 and a blocked hit, counter_block_rate
	/// 30 switches to a strong attack on rolls 0–29. Rolls 30–99 play step 2 after 0.05 s.
	/// </summary>
	public void AtkComboThinking(int comboIndex, bool isHitOp, bool isHitGuard)
	{
		if (_isDelayEnterState)
		{
			return;
		}
		if (comboIndex < 3)
		{
			if (isHitOp)
			{
				EnterState(_npcControl.atkComboState[comboIndex + 1]);
			}
			else if (isHitGuard)
			{
				if (WillActive(_configAI.counter_block_rate))
				{
					ForceSetTask(TaskIndex.WantToStrongAtk);
				}
				else
				{
					_enterStateCoroutine = DelayEnterState(_npcControl.atkComboState[comboIndex + 1], 0.05f);
					StartCoroutine(_enterStateCoroutine);
				}
			}
			else if (WillActive(_configAI.stop_atk_rate))
			{
				EndCurrentTask();
			}
			else
			{
				_enterStateCoroutine = DelayEnterState(_npcControl.atkComboState[comboIndex + 1], 0.1f);
				StartCoroutine(_enterStateCoroutine);
			}
		}
		else if (isHitOp && _npcControl.dashState.CanEnterState() && WillActive(_configAI.dash_atk_combo_rate))
		{
			_enterStateCoroutine = DelayEnterState(_npcControl.dashState, 0.2f);
			StartCoroutine(_enterStateCoroutine);
		}
		else
		{
			CompleteTask();
		}
	}

	/// <summary>
	/// Checked in priority order: block the opponent's normal move for 1.5 s, react to an ultimate,
	/// react to a close attack, strong attack or counter, then act by distance.
	/// </summary>
	public void MoveStateThinking()
	{
		if (_isDelayEnterState)
		{
			return;
		}
		if (_isOppenentNormalmoveState && WillActive(_configAI.defend_rate))
		{
			_npcControl.blockState.SetBlockTime(1.5f);
			EnterState(_npcControl.blockState);
			return;
		}
		if (_isOppenentUltimateState)
		{
			// Against an ultimate, the fighter tries a dash, then a 3.5 s block, then its own
			// ultimate. When all three rolls fail, it falls through to the distance checks.
			if (_npcControl.dashState.CanEnterState() && WillActive(_configAI.dash_counter_rate))
			{
				EnterState(_npcControl.dashState);
				return;
			}
			if (WillActive(_configAI.defend_rate))
			{
				_npcControl.blockState.SetBlockTime(3.5f);
				EnterState(_npcControl.blockState);
				return;
			}
			if (_npcControl.ultimateMoveState.CanEnterState() && WillActive(_configAI.super_skill_rate))
			{
				ForceSetTask(TaskIndex.WantToUltimateMove);
				return;
			}
		}
		float distanceToOpponent = GetDistanceToOpponent();
		if (_isOppenentAtkState && distanceToOpponent < _configAI.defend_move_range && WillActive(_configAI.counter_atk_rate))
		{
			_npcControl.blockState.SetBlockTime(1f);
			EnterState(_npcControl.blockState);
		}
		else if (_isOppenentStrongAtkState && distanceToOpponent < _configAI.defend_move_range && WillActive(_configAI.counter_strong_atk_rate))
		{
			ForceSetTask(TaskIndex.WantToAtk);
		}
		else if (_isOppenentCounterState && distanceToOpponent < _configAI.defend_move_range && WillActive(_configAI.counter_counter_rate))
		{
			ForceSetTask(TaskIndex.WantToStrongAtk);
		}
		else if (distanceToOpponent < _configAI.melee_range)
		{
			_npcControl.moveState.moveDirection = Vector2.zero;
			if (currentTask == TaskIndex.WantToAtk)
			{
				EnterState(_npcControl.atkComboState[0]);
			}
			else if (currentTask == TaskIndex.WantToCounter)
			{
				EnterState(_npcControl.counterState);
			}
			else if (currentTask == TaskIndex.WantToStrongAtk)
			{
				EnterState(_npcControl.superMoveState);
			}
			else
			{
				// The opponent is in reach but no melee task is set, so the task ends.
				EndCurrentTask();
			}
		}
		else if (distanceToOpponent < _configAI.strong_atk_range)
		{
			if (currentTask == TaskIndex.WantToStrongAtk)
			{
				_npcControl.moveState.moveDirection = Vector2.zero;
				EnterState(_npcControl.superMoveState);
			}
			else
			{
				_npcControl.moveState.moveDirection = _npcControl.GetOpDirection();
			}
		}
		else
		{
			_npcControl.moveState.moveDirection = _npcControl.GetOpDirection();
		}
	}

	/// <summary>
	/// Reacts to the opponent in the same order as MoveStateThinking, but ends the task once ki is
	/// full. It also has a last chance to start a melee task within defend_move_range.
	/// </summary>
	public void ChargeEnergyStateThinking(bool isMaxKi)
	{
		if (_isDelayEnterState)
		{
			return;
		}
		if (isMaxKi)
		{
			EndCurrentTask();
			return;
		}
		if (_isOppenentNormalmoveState && WillActive(_configAI.defend_rate))
		{
			_npcControl.blockState.SetBlockTime(1.5f);
			EnterState(_npcControl.blockState);
			return;
		}
		if (_isOppenentUltimateState)
		{
			if (_npcControl.dashState.CanEnterState() && WillActive(_configAI.dash_counter_rate))
			{
				EnterState(_npcControl.dashState);
				return;
			}
			if (WillActive(_configAI.defend_rate))
			{
				_npcControl.blockState.SetBlockTime(3.5f);
				EnterState(_npcControl.blockState);
				return;
			}
			if (_npcControl.ultimateMoveState.CanEnterState() && WillActive(_configAI.super_skill_rate))
			{
				ForceSetTask(TaskIndex.WantToUltimateMove);
				return;
			}
		}
		float distanceToOpponent = GetDistanceToOpponent();
		if (_isOppenentAtkState && distanceToOpponent < _configAI.defend_move_range && WillActive(_configAI.counter_atk_rate))
		{
			_npcControl.blockState.SetBlockTime(1f);
			EnterState(_npcControl.blockState);
		}
		else if (_isOppenentStrongAtkState && distanceToOpponent < _configAI.defend_move_range && WillActive(_configAI.counter_strong_atk_rate))
		{
			ForceSetTask(TaskIndex.WantToAtk);
		}
		else if (_isOppenentCounterState && distanceToOpponent < _configAI.defend_move_range && WillActive(_configAI.counter_counter_rate))
		{
			ForceSetTask(TaskIndex.WantToStrongAtk);
		}
		else if (distanceToOpponent < _configAI.defend_move_range && WillActive(_configAI.melee_rate))
		{
			ForceSetTask(ChooseMeleeTask());
		}
	}

	/// <summary>
	/// An attacking opponent cuts the block down to 0.4 s. Inside melee range, a roll leaves the
	/// block for a melee task.
	/// </summary>
	public void BlockStateThinking()
	{
		if (_isOppenentAtkState)
		{
			_npcControl.blockState.SetBlockTime(0.4f);
		}
		float distanceToOpponent = GetDistanceToOpponent();
		if (distanceToOpponent < _configAI.melee_range && WillActive(_configAI.block_counter_rate))
		{
			ForceSetTask(ChooseMeleeTask());
		}
	}

	/// <summary>
	/// Uses a fixed 60 percent instead of a config rate to repeat the normal move while it can
	/// still start.
	/// </summary>
	public void NormalMoveThinging()
	{
		if (_npcControl.normalMoveState.CanEnterState() && WillActive(60))
		{
			_npcControl.normalMoveState.ResetMove();
		}
		else
		{
			EndCurrentTask();
		}
	}

	public void StrongAtkThinging()
	{
		if (_npcControl.dashState.CanEnterState() && WillActive(_configAI.dash_atk_strong_rate))
		{
			EnterState(_npcControl.dashState);
		}
		else
		{
			EndCurrentTask();
		}
	}

	/// <summary>
	/// The task is cleared before the follow-up, so a dash chain runs with no task set unless the
	/// ultimate branch sets one.
	/// </summary>
	public void DashAtkThinging()
	{
		if (_isDelayEnterState)
		{
			return;
		}
		CompleteTask();
		if (_npcControl.ultimateMoveState.CanEnterState() && WillActive(_configAI.super_skill_rate))
		{
			ForceSetTask(TaskIndex.WantToUltimateMove);
		}
		else if (_npcControl.dashState.CanEnterState())
		{
			_npcControl.dashState.ResetDash();
		}
	}

	/// <summary>
	/// After a counter, the fighter attacks if the opponent is still in melee range. Otherwise it
	/// may dash, or it ends the task.
	/// </summary>
	public void CounterThinging()
	{
		float distanceToOpponent = GetDistanceToOpponent();
		if (distanceToOpponent < _configAI.melee_range)
		{
			ForceSetTask(TaskIndex.WantToAtk);
		}
		else if (_npcControl.dashState.CanEnterState() && WillActive(_configAI.dash_atk_counter_rate))
		{
			EnterState(_npcControl.dashState);
		}
		else
		{
			EndCurrentTask();
		}
	}

	public void ResetAlertData()
	{
		_isOppenentAtkState = (_isOppenentNormalmoveState = (_isOppenentUltimateState = (_isOppenentStrongAtkState = (_isOppenentCounterState = false))));
	}

	/// <summary>
	/// Any other state ID is ignored. Ultimates are reported through AlertUltimateMove instead.
	/// </summary>
	public void Alert(StateID stateID)
	{
		if (stateID == StateID.AtkComboStateID)
		{
			_isOppenentAtkState = true;
		}
		else if (stateID == StateID.SuperMoveStateID)
		{
			_isOppenentStrongAtkState = true;
		}
		else if (stateID == StateID.CounterStateID)
		{
			_isOppenentCounterState = true;
		}
		else if (stateID == StateID.NormalMoveStateID)
		{
			_isOppenentNormalmoveState = true;
		}
	}

	public void AlertUltimateMove()
	{
		_isOppenentUltimateState = true;
	}

	/// <summary>
	/// The roll is 0–9999 taken modulo 100. Since 10000 divides by 100, each of 0–99 is equally
	/// likely. Rate 25 returns true for rolls 0–24, a 25% chance. A rate of 0 or less never passes,
	/// and 100 or more always passes.
	/// </summary>
	public bool WillActive(int rate)
	{
		int roll = UnityEngine.Random.Range(0, 10000) % 100;
		if (roll < rate)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A single roll is split into bands. With atk_combo_rate 40 and atk_strong_rate 30, rolls 0–39
	/// give WantToAtk, rolls 40–69 give WantToStrongAtk and rolls 70–99 give WantToCounter.
	/// </summary>
	public TaskIndex ChooseMeleeTask()
	{
		int roll = UnityEngine.Random.Range(0, 10000) % 100;
		if (roll < _configAI.atk_combo_rate)
		{
			return TaskIndex.WantToAtk;
		}
		if (roll < _configAI.atk_combo_rate + _configAI.atk_strong_rate)
		{
			return TaskIndex.WantToStrongAtk;
		}
		return TaskIndex.WantToCounter;
	}

	private float GetDistanceToOpponent()
	{
		return Vector3.Distance(_transform.position, _npcControl._oppenent._trans.position);
	}
}
