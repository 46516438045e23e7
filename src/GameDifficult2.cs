/// <summary>
/// Three difficulty levels, Easy, Normal and Hard, numbered from zero.
/// </summary>
internal enum GameDifficult2
{
    Easy,
    Normal,
    Hard
}
