/// <summary>
/// Abstract BasicState that keeps the owning PlayerControl in _parent for subclasses.
/// </summary>
public abstract class PlayerPowerState : BasicState
{
    protected PlayerControl _parent;
}
