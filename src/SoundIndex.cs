/// <summary>
/// Fighter sounds. BEAM, KAMEHAMEHA_BLOCK, DEAD, DEAD_STROKE, GHOST_ROLLING, NORMAL_ATTACK and
/// Vocal_Phong_9 are used only by NormalMoveState, NormalSkillState, DieState and UltimateMoveState2.
/// </summary>
public enum SoundIndex
{
    HIT_1 = 0,
    HIT_2,
    HIT_3,
    JUMP,
    TELEPORT,
    COUNTER,
    GROUND_SMASH,
    KI_CHARGE_START,
    KI_CHARGE_LOOP,
    TRANSFORM,
    NORMAL_SKILL,
    FINAL_SKILL_CHARGE,
    FINAL_SKILL_LAUNCH,
    BEAM,
    KAMEHAMEHA_BLOCK,
    DEAD,
    DEAD_STROKE,
    GHOST_ROLLING,
    NORMAL_ATTACK,
    Vocal_Phong_9
}
