/// <summary>
/// Fighter state ids; NullStateID, 0, means no state, and Game.Fighting counts it as not in play.
/// </summary>
public enum StateID
{
    NullStateID = 0,
    IdleStateID,
    MoveStateID,
    AtkComboStateID,
    DashStateID,
    BlockStateID,
    CounterStateID,
    ChargeEnergyStateID,
    NormalMoveStateID,
    UltimateMoveStateID,
    SuperMoveStateID,
    HitNormalStateID,
    HitHardStateID
}
