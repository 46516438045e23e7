/*
 * Checks that a first boot shows the main menu, creates save data and writes it to the prefs file.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootReachesTheMainMenuAndSavesTheNewProfile()
    {
        Boot();
        Assert.IsType<MenuView>(Game.CurrentView());
        Assert.NotNull(SingletonMono<DataManager>.I.saveData);
        Assert.Contains("SAVE_GAME_DATA", System.IO.File.ReadAllText(Prefs));
    }
}
