/*
 * EnterState picks one of three paths from KI and power level: the full-power idle, a
 * transformation, or a plain charge. The transformation spends 50 KI, raises the power level, and
 * waits tranformTime. The plain charge waits waitTime. ExcuseState first spends that wait. When
 * the wait runs out it switches the transform aura for the charge aura, then refills KI at
 * recoverySpd per second. Once KI reaches maxKI it sets isMaxKi, which ends both branches.
 * CheckNextState leaves for the counter on a BLOCK press or for idle when CHARGE is released.
 */
using UnityEngine;

/// <summary>
/// Charges KI after a wait while CHARGE is held; at full KI it transforms to the next power level,
/// and when KI and power level are both at maximum it shows a full-power idle instead.
/// </summary>
public class PlayerChargeEnergyState : BasePlayerState
{
    private PlayerControl _parent;
    private bool isActiveCharge = false;
    /// <summary>
    /// Seconds left before charging starts; each entry below full power overwrites it from
    /// chargeEnergyData.
    /// </summary>
    private float waitTime = 3;
    private bool isMaxKi = false;

    public PlayerChargeEnergyState(PlayerControl fighter)
    {
        _stateID = StateID.ChargeEnergyStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        isMaxKi = false;

        if (_parent.KI >= _parent.currentPowerData.maxKI && _parent.isMaxPowerLevel)
        {
            isMaxKi = true;
            _parent.animator.Play("idle_3_1");
        }
        else if (_parent.KI >= _parent.currentPowerData.maxKI)
        {
            // The cost comes off before PowerUpLevel, so for example KI 100 enters the new level
            // with 50.
            _parent.KI -= 50f;
            _parent.PowerUpLevel();
            _parent.effectSpam.ShowAuraTranform(true, _parent.currentPowerData.kiColor);
            _parent.animator.Play("Tranform_1_1");
            _parent.audioHandle.PlaySound(SoundIndex.TRANSFORM);
            waitTime = _parent.currentPowerData.chargeEnergyData.tranformTime;
            isActiveCharge = false;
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
        if (!isMaxKi && !isActiveCharge)
        {
            // The check runs before the decrement, so charging starts on the first frame after the
            // total elapsed time has passed waitTime.
            if (waitTime < 0f)
            {
                // Setting isActiveCharge leaves the countdown branch for good until the next
                // EnterState, so this block runs once per entry.
                isActiveCharge = true;
                SingletonMono<CameraFxHandle>.I.ShakeShort();
                _parent.animator.Play("buff_power_2_1_2");
                _parent.effectSpam.ShowAuraTranform(false, Color.white);
                _parent.effectSpam.ShowAura(true, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
            }
            waitTime -= Time.deltaTime;
        }
        else if (!isMaxKi && _parent.KI < _parent.currentPowerData.maxKI)
        {
            // Gains deltaTime × recoverySpd per frame; with recoverySpd 20 at 60 fps that is about
            // 0.33 KI a frame.
            _parent.KI += Time.deltaTime * _parent.currentPowerData.chargeEnergyData.recoverySpd;
        }
        else if (!isMaxKi)
        {
            // Reached once per entry: isMaxKi stays set until EnterState clears it, so the aura
            // and animation are not replayed each frame.
            isMaxKi = true;
            _parent.effectSpam.ShowAura(false, true, Color.white);
            _parent.animator.Play("idle_3_1");
        }
        _parent.UpdateFacingEnemy();
    }

    public override void CheckNextState()
    {
        if (_parent.inputCtr.blockPress)
        {
            _parent.ChangeState(_parent.counterState);
        }
        else if (!_parent.inputCtr.charge)
        {
            _parent.ChangeState(_parent.idleState);
        }
        else if (isMaxKi && !_parent.isMaxPowerLevel)
        {
            // Holding on at full KI goes straight on into the transformation.
            _parent.ChangeState(this);
        }
    }

    public override void ExitState()
    {
        _parent.effectSpam.ShowAuraTranform(false, Color.white);
        _parent.effectSpam.ShowAura(false, true, Color.white);
    }
}
