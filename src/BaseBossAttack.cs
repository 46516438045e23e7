/// <summary>
/// Abstract BasicState subclass with no members of its own.
/// </summary>
public abstract class BaseBossAttack : BasicState {}
