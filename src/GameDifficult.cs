/// <summary>
/// Values index the per-difficulty tables (TournamentManager) and are stored in saves and configs.
/// NORMAL is another name of MEDIUM.
/// </summary>
public enum GameDifficult
{
    EASY = 0,
    MEDIUM = 1,
    NORMAL = MEDIUM,
    HARD = 2,
    HELL = 3
}
