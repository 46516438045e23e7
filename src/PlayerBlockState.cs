/*
 * Player block: entry plays the block sound and clip, a reload only turns the player to face the
 * enemy, and releasing the block button returns to idle.
 */
using UnityEngine;

public class PlayerBlockState : BasePlayerState
{
    private PlayerControl _parent;

    public PlayerBlockState(PlayerControl fighter)
    {
        _stateID = StateID.BlockStateID;
        _parent = fighter;
    }

    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        _parent.ForceFacingEnemy();
    }

    public override void EnterState()
    {
        _parent.audioHandle.PlaySound(SoundIndex.JUMP);
        _parent.animator.Play("Block");
    }

    public override void CheckNextState()
    {
        if (!_parent.inputCtr.blockHold)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }

    public override void ExitState()
    { }
}
