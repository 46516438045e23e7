/// <summary>
/// Actions asked of a fighter; None is 0, the default.
/// </summary>
public enum TaskIndex
{
    None = 0,
    WantToAtk,
    WantToStrongAtk,
    WantToCounter,
    WantToChargeEnergy,
    WantToTransform,
    WantToNormalMove,
    WantToUltimateMove
}
