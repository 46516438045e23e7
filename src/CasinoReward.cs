/// <summary>
/// Holds a casino reward's type with integer amount and chance values.
/// </summary>
internal class CasinoReward
{
    public CasinoRewardType type;
    public int amount;
    public int chance;
}
