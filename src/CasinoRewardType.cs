/// <summary>
/// ZENI and DIAMOND index CasinoView.RewardImageSprites, so they keep the low values.
/// </summary>
public enum CasinoRewardType
{
    ZENI = 0,
    DIAMOND = 1,
    FIGHTER = 2
}
