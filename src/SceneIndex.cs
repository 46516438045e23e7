/// <summary>
/// Build indexes of the scenes. Callers compare them with ints, so these are int constants.
/// The code treats build index 3 as the battle scene.
/// </summary>
public static class SceneIndex
{
    public const int Boot = 0;
    public const int MainScene = 2;
    public const int Battle = 3;
}
