/// <summary>
/// Daily mission ids (ConfigDailyMissionRecord.id). Other callers pass the ids 1 to 5 as
/// literals, so SPIN_CASINO takes the next one.
/// </summary>
public static class MissionType
{
    public const int SPIN_CASINO = 6;
}
