/*
 * Serializable challenge settings stored as plain fields; both methods return the same value, the
 * integer difficult cast straight to the GameDifficult enum.
 */
using System;

[Serializable]
public class ChallengeConfig : BaseConfigData
{
    public int id;
    public string name;
    public int reward;
    public int limit_time;
    public string trainer_img;
    public string rule;
    public int difficult;

    public GameDifficult GetGameDifficult()
    {
        return (GameDifficult)difficult;
    }

    public GameDifficult ResolveGameDifficulty()
    {
        return (GameDifficult)difficult;
    }
}
