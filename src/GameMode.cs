/// <summary>
/// Values index SelectModeView.BTN_MODES and make up the ConfigGameMode ids. ARCADE and STORY are
/// other names of QUICK.
/// </summary>
public enum GameMode
{
    QUICK = 0,
    VERSUS = 1,
    SURVIVAL = 2,
    TRANING = 3,
    TOURNAMENT = 4,
    ARCADE = QUICK,
    STORY = QUICK
}
