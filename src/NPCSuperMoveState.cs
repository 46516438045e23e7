/*
 * Runs an NPC dash attack. EnterState launches the fighter along the attack direction at spdMax,
 * and each tick moves it while the speed decays by friction until moveTime. A ReloadState call
 * switches to the Atk_Strong_1 animation and restarts the clock, after which CheckNextState waits
 * for endAtkTime and asks the AI for a follow-up. Without that call, the state ends the AI task
 * after endMoveTime.
 */
using UnityEngine;

public class NPCSuperMoveState : BasicState
{
    NpcControl _parent;
    float _runStateTime;
    float _pushSpeed;
    bool _isHitOP;
    SuperMoveData stateData;
    Vector2 _atkDirection = Vector2.zero;

    public NPCSuperMoveState(NpcControl fighter)
    {
        _stateID = StateID.SuperMoveStateID;
        _parent = fighter;
    }

    public override void CheckNextState()
    {
        if (_isHitOP)
        {
            if (_runStateTime > stateData.endAtkTime)
            {
                _parent.aiControl.StrongAtkThinging();
            }
        }
        else
        {
            if (_runStateTime > stateData.endMoveTime)
            {
                _parent.aiControl.EndCurrentTask();
            }
        }
        
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.superMoveData;
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        _isHitOP = true;
        _runStateTime = 0;

        _parent.ghostEffect.StopGhostFx();
        _parent.animator.Play("Atk_Strong_1");
        _parent.audioHandle.PlaySound(stateData.atkSound);
    }

    public override void ExcuseState()
    {
        if (!_isHitOP && _runStateTime < stateData.moveTime)
        {
            Vector2 tempVelocity = _atkDirection * _pushSpeed * Time.deltaTime;

            _parent.moveHandler.moveATK(tempVelocity);

            if(_pushSpeed > 0)
            {
                // The decay is proportional to the current speed: spdMax 20, friction 5 and a 0.02
                // s frame give 20 - 5*20*0.02 = 18.
                _pushSpeed -= stateData.friction * _pushSpeed * Time.deltaTime;
            }
            else
            {
                _pushSpeed = 0f;
            }
        }
        else
        {
            // Once the dash phase is over or ReloadState has run, the ghost trail is stopped on
            // every tick.
            _parent.ghostEffect.StopGhostFx();
        }
        _runStateTime += Time.deltaTime;
    }

    public override void EnterState()
    {
        _runStateTime = 0;
        _pushSpeed = stateData.spdMax;
        _atkDirection = _parent.GetAtkDirection();
        _isHitOP = false;

        _parent.animator.Play("Atk_Strong_Dash");

        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.audioHandle.PlaySound(stateData.pushSound);
        SingletonMono<CameraFxHandle>.I.ShakeShort();
    }

    public override void ExitState()
    {
        _parent.ghostEffect.StopGhostFx();
    }
}
