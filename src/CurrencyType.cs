/// <summary>
/// Price and reward currencies. COIN is another name of ZENIE: DataManager charges zeni prices
/// under COIN.
/// </summary>
public enum CurrencyType
{
    ZENIE = 0,
    COIN = ZENIE,
    DIAMOND = 1,
    ADS = 2,
    DIRECT_ADS = 3,
    COMMING_SOON = 4
}
