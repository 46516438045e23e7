/*
 * Holds an NPC in a KI-charging pose. On entry it checks whether both KI and power level are
 * already at their maximum. If they are not, ExcuseState starts the charge animation, a camera
 * shake and a coloured aura once. The AI control decides each frame when to leave, and ExitState
 * hides both auras.
 */
using UnityEngine;


public class ChargeEnergyState : NpcBaseState
{

	#region Properties

	private NpcControl _parent;

	private bool isActiveCharge;

	private float waitTime;
	private bool isMaxKi;
	#endregion

	#region Functions
	public override void EnterState()
	{
		isMaxKi = false;
		isActiveCharge = false;
		// Charging is skipped only when both conditions hold; the NPC then plays an idle pose, and
		// that flag goes to the AI control.
		if (_parent.KI >= _parent.currentPowerData.maxKI && _parent.isMaxPowerLevel)
		{
			isMaxKi = true;
			_parent.animator.Play("idle_3_3");
		}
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

	public override void ExcuseState()
	{
		// Charging starts once per entry, after waitTime drops under the threshold; isActiveCharge
		// blocks the camera shake and aura from repeating.
		if (!isMaxKi)
			if (!isActiveCharge)
				if (waitTime < 0.517)
				{
					isActiveCharge = true;
					SingletonMono<CameraFxHandle>.I.ShakeShort();
					_parent.animator.Play("buff_power_1_3_2");
					_parent.effectSpam.ShowAuraTranform(false, Color.white);
					_parent.effectSpam.ShowAura(true, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
				}
		waitTime -= Time.deltaTime;
	}
    #endregion


}
