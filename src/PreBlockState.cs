/*
 * Waiting stance before a block: plays its idle clip, keeps facing the enemy each frame, and
 * switches to the block state as soon as the block button is held.
 */
using UnityEngine;

public class PreBlockState : BasePlayerState
{
    private PlayerControl _parent;

    public PreBlockState(PlayerControl fighter)
    {
        _parent = fighter;
    }

    public override void LoadData()
    { }

    public override void EnterState()
    {
        _parent.animator.Play("idle_5_6");
    }

    public override void ExcuseState()
    {
        _parent.UpdateFacingEnemy();
    }

    public override void CheckNextState()
    {
        if (_parent.inputCtr.blockHold)
        {
            _parent.ChangeState(_parent.blockState);
        }
        
    }

    public override void ExitState()
    { }
}
