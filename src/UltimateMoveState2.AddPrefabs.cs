public partial class UltimateMoveState2
{
    /// <summary>
    /// A partial method with no body: its calls compile away unless a part of the class implements
    /// it.
    /// </summary>
    partial void AddPrefabs();
}
