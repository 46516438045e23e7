/// <summary>
/// None means no camera shake and no vibration.
/// </summary>
public enum HitDirection
{
    None = 0,
    Horizontal,
    Vertical
}
