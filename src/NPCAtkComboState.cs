/*
 * Runs one step of an NPC melee combo. EnterState resets the hit flags and timer, takes spdMax as
 * lunge speed, plays the clip for the combo index and starts ghost and sound effects. Each frame
 * the fighter slides along the attack direction with linearly falling speed until moveTime passes
 * or ReloadState reports a hit. Past changeTime the AI is asked once for a follow-up, and past
 * endTime the state returns to idle.
 */
using UnityEngine;

public class NPCAtkComboState : BasicState
{
	private int _comboIndex;
	private NpcControl _parent;
	private Vector2 _atkDirection = Vector2.zero;
	private float _runStateTime;
	private AtkStateData stateData;
	private float _atkSpeed;
	private bool _isHitOP;
	private bool _isHitBlock;
	private bool isAiThinking;

	public NPCAtkComboState(NpcControl fighter, int comboIndex)
	{
		_stateID = StateID.AtkComboStateID;
		_parent = fighter;
		_comboIndex = comboIndex;
	}

	public override void LoadData()
	{
		// Must run before EnterState, which reads spdMax and atkSound from stateData.
		stateData = _parent.currentPowerData.atkData[_comboIndex];
	}

	public override void EnterState()
	{
		isAiThinking = false;
		_runStateTime = 0f;
		_atkSpeed = stateData.spdMax;
		_atkDirection = _parent.GetAtkDirection();
		_isHitOP = false;
		_isHitBlock = false;

		if (_comboIndex == 0)
		{
			_parent.animator.Play("Atk_Combo_0");
		}
		else if (_comboIndex == 1)
		{
			// Index 1 plays Atk_Combo_7; any index above 3 plays no clip.
			_parent.animator.Play("Atk_Combo_7");
		}
		else if (_comboIndex == 2)
		{
			_parent.animator.Play("Atk_Combo_2");
		}
		else if (_comboIndex == 3)
		{
			_parent.animator.Play("Atk_Combo_3");
		}

		_parent.UpdateFacingEnemy();
		_parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
		_parent.audioHandle.PlaySound(stateData.atkSound);
	}

	public override void ReloadState(ReloadStateParam reloadData)
	{
		AtkReloadParam _reloadData = reloadData as AtkReloadParam;
		_isHitOP = _reloadData.isHitOP;
		_isHitBlock = _reloadData.isHitBlock;
	}

	public override void ExcuseState()
	{
		if (!_isHitOP && !_isHitBlock && _runStateTime < stateData.moveTime)
		{
			Vector2 _vel = _atkDirection * _atkSpeed * Time.deltaTime;
			_parent.moveHandler.moveATK(_vel);

			if (_atkSpeed > 0)
			{
				// Example: spdMax 600, friction 1200 and a 0.1 s frame leave 480.
				_atkSpeed -= stateData.friction * Time.deltaTime;
			}
			else
			{
				_atkSpeed = 0;
			}
		}
		else
		{
			_parent.ghostEffect.StopGhostFx();
		}
		_runStateTime += Time.deltaTime;
	}

	public override void CheckNextState()
	{
		if (_runStateTime > stateData.endTime)
		{
			_parent.ChangeState(_parent.idleState);
		}
		else if (_runStateTime > stateData.changeTime)
		{
			// The flag keeps AtkComboThinking to a single call per entry across repeated checks.
			if (isAiThinking == false)
			{
				isAiThinking = true;
				_parent.aiControl.AtkComboThinking(_comboIndex, _isHitOP, _isHitBlock);
			}
		}
	}

	public override void ExitState()
	{
		// KI recovers only when the attack hit the opponent and KI is below maxKI.
		if (_isHitOP && _parent.KI < _parent.currentPowerData.maxKI)
		{
			_parent.RecoveryKI();
		}
		_parent.ghostEffect.StopGhostFx();
	}
}
