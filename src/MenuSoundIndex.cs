/// <summary>
/// Sound ids passed to AudioManager.PlaySound, numbered from zero in declaration order.
/// </summary>
public enum MenuSoundIndex
{
    CLICK = 0,
    BACK,
    CHOOSE,
    READY,
    FIGHT,
    KO,
    YOU_WIN,
    YOU_LOSE
}
