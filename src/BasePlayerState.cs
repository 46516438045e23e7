/// <summary>
/// Abstract BasicState with no members; charge, dead and move states derive from it.
/// </summary>
public abstract class BasePlayerState : BasicState {}
