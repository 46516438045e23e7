/// <summary>
/// Three hit kinds, numbered 0 to 2 in declaration order.
/// </summary>
public enum HitType
{
    Normal = 0,
    Hard,
    Broken
}
