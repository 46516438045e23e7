using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test boots the game afresh on its own temporary saved prefs, as a new install would.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Prefs = Path.Combine(Path.GetTempPath(), "fighter-test-" + Guid.NewGuid().ToString("N") + ".prefs.json");

    protected void Boot() => Game.Boot(Prefs);

    public void Dispose()
    {
        if (File.Exists(Prefs)) File.Delete(Prefs);
    }
}
