/*
 * Charges KI or transforms. EnterState picks a case: full KI at max level goes straight to the
 * max-KI idle pose; full KI below it spends 50 KI, powers up and plays the transform for
 * tranformTime; otherwise it waits waitTime. After the wait the camera shakes, the aura shows and
 * KI rises at recoverySpd per second until maxKI. The AI is told on each check whether KI is
 * maxed, and ExitState hides both auras.
 */
using UnityEngine;

public class NPCChargeEnergyState : BasicState
{
	private NpcControl _parent;
	private bool isActiveCharge;
	private float waitTime;
	private bool isMaxKi;

	public NPCChargeEnergyState(NpcControl fighter)
	{
		_stateID = StateID.ChargeEnergyStateID;
		_parent = fighter;
	}

	public override void EnterState()
	{
		isMaxKi = false;
		if (_parent.KI >= _parent.currentPowerData.maxKI)
		{
			if (_parent.isMaxPowerLevel)
			{
                isMaxKi = true;
				_parent.animator.Play("idle_3_1");
			}
			else
			{
				_parent.KI -= 50f;
				_parent.PowerUpLevel();
				_parent.effectSpam.ShowAuraTranform(true, _parent.currentPowerData.kiColor);
				_parent.animator.Play("Tranform_1_1");
				_parent.audioHandle.PlaySound(SoundIndex.TRANSFORM);
				waitTime = _parent.currentPowerData.chargeEnergyData.tranformTime;
				isActiveCharge = false;
			}
		}
		else
		{
			_parent.animator.Play("buff_power_2_1_2");
			waitTime = _parent.currentPowerData.chargeEnergyData.waitTime;
			isActiveCharge = false;
		}
	}

	public override void ExcuseState()
	{
		if (isMaxKi == false)
		{
			if (isActiveCharge == false)
			{
				// Checked before the decrement, so the aura starts on the frame after waitTime
				// drops below zero.
				if (waitTime < 0)
				{
					isActiveCharge = true;
					SingletonMono<CameraFxHandle>.I.ShakeShort();
					_parent.animator.Play("buff_power_2_1_2");
					_parent.effectSpam.ShowAuraTranform(false, Color.white);
					_parent.effectSpam.ShowAura(true, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
				}
				waitTime -= Time.deltaTime;
			}
			else
			{
				if (_parent.KI < _parent.currentPowerData.maxKI)
				{
					// Example: recoverySpd 20 at 0.05 s adds 1 KI; the last step can pass maxKI.
					_parent.KI += (Time.deltaTime * _parent.currentPowerData.chargeEnergyData.recoverySpd);
				}
				else
				{
                    isMaxKi = true;
					_parent.effectSpam.ShowAura(false, true, Color.white);
					_parent.animator.Play("idle_3_1");
				}
			}
		}
		_parent.UpdateFacingEnemy();
	}

	public override void CheckNextState()
	{
		_parent.aiControl.ChargeEnergyStateThinking(isMaxKi);
	}

	public override void ExitState()
	{
		_parent.effectSpam.ShowAuraTranform(false, Color.white);
		_parent.effectSpam.ShowAura(false, true, Color.white);
	}
}
