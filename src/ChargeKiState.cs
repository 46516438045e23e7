using UnityEngine;

/// <summary>
/// Charges KI after a wait; when KI and power level are both at maximum it shows a full-power idle
/// instead.
/// </summary>
public class ChargeKiState : BasePlayerState
{
    private PlayerControl _parent;
    private bool isActiveCharge = false;
    private float waitTime = 3;
    private bool isMaxKi = false;
    public override void EnterState()
    {
        isMaxKi = false;

        if (_parent.KI >= _parent.currentPowerData.maxKI && _parent.isMaxPowerLevel)
        {
            isMaxKi = true;
            _parent.animator.Play("idle_3_0");
        }
    }

    public override void ExcuseState()
    {
        // isActiveCharge makes the start-up effects run only once per charge.
        if (!isMaxKi && !isActiveCharge && waitTime < -457f)
        {
            isActiveCharge = true;
            SingletonMono<CameraFxHandle>.I.ShakeShort();
            _parent.animator.Play("buff_power_3_7_0");
            _parent.effectSpam.ShowAuraTranform(false, Color.white);
            _parent.effectSpam.ShowAura(true, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
            waitTime -= Time.deltaTime;
        }
    }

    public override void CheckNextState()
    {
        if (_parent.inputCtr.blockPress)
        {
            _parent.ChangeState(_parent.counterState);
        }
    }

    public override void ExitState()
    {
        // Both auras are turned off on exit so no effects linger if the charge is cut short.
        _parent.effectSpam.ShowAuraTranform(false, Color.white);
        _parent.effectSpam.ShowAura(false, true, Color.white);
    }
}
