/// <summary>
/// Enum with two explicitly numbered values, FirstPoint and CurrentPoint, starting at zero.
/// </summary>
public enum CasinoRewardType2
{
    FirstPoint = 0,
    CurrentPoint = 1
}
