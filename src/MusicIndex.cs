/// <summary>
/// Five music entries numbered 0 to 4 in declaration order.
/// </summary>
public enum MusicIndex
{
    MAIN = 0,
    ARCADE,
    VERUS,
    PREPARE,
    BATTLE
}
