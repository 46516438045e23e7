/// <summary>
/// Names of the entries of CharacterInfo.hitDataList. LOSEHIT_SUPER, LOSEHIT_SKILL_1, UltimateMove
/// and Ultimate are used only by the draft state files.
/// </summary>
public enum HitDataIndexName
{
    ATK_COMBO_1 = 0,
    ATK_COMBO_2,
    ATK_COMBO_3,
    ATK_COMBO_4,
    SUPER_ATK_1,
    SUPER_ATK_PUSH,
    DASH_ATK,
    COUNTER_ATK,
    COUNTER,
    NORMAL_MOVE,
    ULTIMATE_MOVE_0,
    ULTIMATE_MOVE_1,
    ULTIMATE_MOVE_LOSE,
    LOSEHIT_SUPER,
    LOSEHIT_SKILL_1,
    UltimateMove,
    Ultimate
}
