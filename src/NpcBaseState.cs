/// <summary>
/// Abstract BasicState subclass with no members, a common base for NPC states.
/// </summary>
public abstract class NpcBaseState : BasicState {}
