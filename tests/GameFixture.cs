using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test boots the game afresh on its own temporary saved prefs, as a new install would.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Prefs = Path.Combine(Path.GetTempPath(), "fighter-test-" + Guid.NewGuid().ToString("N") + ".prefs.json");

    protected void Boot() => Game.Boot(Prefs);

    /// <summary>A tap on a button wired to that method, then the frames until the game settles.</summary>
    protected static void Tap(string type, string method, params string[] args)
    {
        Game.Call(type, method, args);
        Game.Settle();
    }

    protected static DataManager Data => SingletonMono<DataManager>.I;

    /// <summary>Edits the saved game in the prefs file, as a player's earlier session (or another day) would have left it.</summary>
    protected void EditSavedGame(Action<GameSaveData> edit)
    {
        PlayerPrefs.Save();
        var prefs = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Prefs));
        var save = JsonConvert.DeserializeObject<GameSaveData>((string)prefs["SAVE_GAME_DATA"]);
        edit(save);
        prefs["SAVE_GAME_DATA"] = JsonConvert.SerializeObject(save);
        File.WriteAllText(Prefs, JsonConvert.SerializeObject(prefs));
        PlayerPrefs.FilePath = Prefs;
    }

    public void Dispose()
    {
        if (File.Exists(Prefs)) File.Delete(Prefs);
    }
}
