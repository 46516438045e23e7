using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ControlFreak2;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Boots the game the way the engine would, runs its frames, and carries out the typed commands.
/// The tests boot and drive the game through this class too.
/// </summary>
public static class Game
{
    /// <summary>Game time the program lets pass after a command at most, while the game is still busy.</summary>
    public const float SettleLimit = 10f;
    /// <summary>Game time that passes after a touch-control command.</summary>
    public const float InputTime = 0.1f;

    /// <summary>Starts the game from its boot scene, with the saved prefs in prefsFile (the working folder's by default).</summary>
    public static void Boot(string prefsFile = null)
    {
        EngineLoop.Reset();
        ResetStatics();
        if (prefsFile != null) PlayerPrefs.FilePath = prefsFile;
        Scenes.Register();
        SceneManager.StartScene(SceneIndex.Boot);
        Settle();
        Debug.Log(string.Format("[Boot] config tables loaded: {0} fighters, {1} maps, {2} AI levels, {3} mode rows, {4} daily missions",
            ConfigDataManager.configFighter.records.Count, ConfigDataManager.configBattleMap.records.Count, ConfigDataManager.configAI.records.Count,
            ConfigDataManager.configGameMode.records.Count, ConfigDataManager.configDailyMission.records.Count));
        var data = SingletonMono<DataManager>.I;
        Debug.Log(data.firstLaunch ? "[Boot] no save found: new profile" : string.Format("[Boot] save loaded: {0} zeni, {1} diamonds", data.zeni, data.diamond));
        Debug.Log("[Boot] GameManager ready, scene " + SceneManager.GetActiveScene().buildIndex + " loaded");
    }

    /// <summary>The game's singletons and static state start fresh with each boot, as in a new process.</summary>
    static void ResetStatics()
    {
        var game = typeof(GameManager).Assembly;
        foreach (var type in game.GetTypes())
        {
            for (var b = type.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>))
                    b.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)?.SetValue(null, null);
        }
    }

    /// <summary>Runs frames until nothing is about to happen (or SettleLimit has passed). A fight under
    /// way is never idle, so while both fighters are in play half a second passes, and then only a screen or
    /// dialog change counts.</summary>
    public static void Settle()
    {
        float start = Time.unscaledTime;
        int quiet = 0;
        while (!EngineLoop.QuitRequested && Time.unscaledTime - start < SettleLimit && quiet < 3)
        {
            EngineLoop.Step();
            bool busy = Fighting() ? Time.unscaledTime - start < 0.5f || EngineLoop.Busy(1f, b => b is ViewManager || b is DialogManager) : EngineLoop.Busy(1f);
            quiet = busy ? 0 : quiet + 1;
        }
    }

    /// <summary>Both fighters stand in play (not in the intro, knocked out, or paused).</summary>
    static bool Fighting()
    {
        var fighters = UnityEngine.Object.FindObjectsOfType<BaseCharacter>();
        return Time.timeScale > 0f && fighters.Length >= 2 && fighters.All(f => f.currentState != null && f.stateID != StateID.NullStateID);
    }

    public static void Wait(float seconds) => EngineLoop.Run(seconds);

    /// <summary>Calls a public method of the active component of that type, as a tap on its button would.
    /// Only what is on screen takes a call: a view, a dialog, a component on one, or the battle's InGameGUI.</summary>
    public static object Call(string typeName, string method, params string[] args)
    {
        var target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().LastOrDefault(m => m.GetType().Name == typeName)
            ?? throw new ArgumentException("No active " + typeName);
        if (!(target is InGameGUI) && target.GetComponentInParent<View>() == null && target.GetComponentInParent<BaseDialog>() == null)
            throw new ArgumentException(typeName + " is not on screen: only a view, a dialog, what sits on one, or InGameGUI takes a call");
        var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
            ?? throw new ArgumentException(typeName + " has no public " + method + " taking " + args.Length + " argument(s)");
        var values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        return m.Invoke(target, values);
    }

    /// <summary>Taps the n-th active button of that object name (for buttons the game wires in code); a disabled button does nothing.</summary>
    public static void Tap(string buttonName, int n = 0)
    {
        var button = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == buttonName).Skip(n).FirstOrDefault()
            ?? throw new ArgumentException("No active button " + buttonName + (n > 0 ? " #" + n : ""));
        if (button.interactable) button.onClick.Invoke();
        else Debug.Log("[Start] " + buttonName + " is not interactable");
    }

    static object Convert(string s, Type t)
    {
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (t == typeof(string)) return s;
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    /// <summary>The view on screen (ViewManager keeps the others off screen or despawned).</summary>
    public static View CurrentView() =>
        UnityEngine.Object.FindObjectsOfType<View>().FirstOrDefault(v => v.transform.localPosition.x > -1000f);

    /// <summary>The open dialogs, bottom first.</summary>
    public static List<BaseDialog> Dialogs() =>
        UnityEngine.Object.FindObjectsOfType<BaseDialog>().OrderBy(d => d.transform.GetSiblingIndex()).ToList();

    /// <summary>The non-empty texts shown on a view or dialog, by label name.</summary>
    public static List<string> Texts(Component root) =>
        root.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": " + t.text).ToList();

    public static string Describe()
    {
        var lines = new List<string>();
        var view = CurrentView();
        lines.Add("View: " + (view != null ? view.GetType().Name : "none"));
        if (view != null && Texts(view).Count > 0) lines.Add("  " + string.Join(" | ", Texts(view)));
        if (view != null) lines.AddRange(view.GetComponentsInChildren<Spine.Unity.SkeletonGraphic>()
            .Where(g => g.Skeleton.Skin != null).Select(g => "  " + g.name + " skin: " + g.Skeleton.Skin));
        foreach (var d in Dialogs())
        {
            var prefab = d.name.Replace("(Clone)", "").TrimEnd("0123456789".ToCharArray());
            lines.Add("Dialog: " + d.GetType().Name + (prefab != d.GetType().Name ? " (" + prefab + ")" : ""));
            if (Texts(d).Count > 0) lines.Add("  " + string.Join(" | ", Texts(d)));
        }
        var map = UnityEngine.Object.FindObjectOfType<MapInfo>();
        if (map != null) lines.Add("Map: " + map.name.Replace("(Clone)", ""));
        foreach (var f in UnityEngine.Object.FindObjectsOfType<BaseCharacter>())
        {
            var p1 = f is PlayerControl;
            var record = ConfigDataManager.configFighter.records[p1 ? SingletonMono<GameManager>.I.player : SingletonMono<GameManager>.I.npc];
            lines.Add(string.Format(CultureInfo.InvariantCulture, "Fighter {0}: {1}, {2}, HP {3} (bar {4:0%}), KI {6:0}, x {5:0}",
                p1 ? "P1" : "P2", record.display_name, f.currentState?.GetType().Name ?? "-", f.GetCurrentHp(), f.hub.IMG_HP.fillAmount, f.transform.position.x, f.KI));
        }
        // Projectiles in flight (ki blasts, beams, orbs) and whose they are.
        foreach (var s in UnityEngine.Object.FindObjectsOfType<BaseSkill>())
            lines.Add(string.Format(CultureInfo.InvariantCulture, "Skill: {0} of {1}, x {2:0}",
                s.GetType().Name, s.GetOwner() is PlayerControl ? "P1" : "P2", s.transform.position.x));
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>Carries out one typed command; false when the program should end.</summary>
    public static bool Command(string line)
    {
        var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        switch (parts[0])
        {
            case "call":
                var dot = parts[1].LastIndexOf('.');
                Call(parts[1].Substring(0, dot), parts[1].Substring(dot + 1), parts.Skip(2).ToArray());
                break;
            case "tap":
                Tap(parts[1], parts.Length > 2 ? int.Parse(parts[2]) : 0);
                break;
            // Exactly that much game time: a fight is never idle, so settling after it would let
            // up to SettleLimit more pass.
            case "wait":
                Wait(float.Parse(parts[1], CultureInfo.InvariantCulture));
                return !EngineLoop.QuitRequested;
            // The touch controls take effect at once: a few frames pass, so presses can chain as a
            // player's would; `wait` lets the fight go on.
            case "axis":
                CF2Input.SetAxis(parts[1], float.Parse(parts[2], CultureInfo.InvariantCulture));
                Wait(InputTime);
                return true;
            case "press":
                CF2Input.Tap(parts[1]);
                Wait(InputTime);
                return true;
            case "hold":
                CF2Input.SetButton(parts[1], true);
                Wait(float.Parse(parts[2], CultureInfo.InvariantCulture));
                CF2Input.SetButton(parts[1], false);
                return true;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true));
                break;
            case "quit":
                Application.Quit();
                return false;
            default:
                throw new ArgumentException("Unknown command " + parts[0]);
        }
        Settle();
        return !EngineLoop.QuitRequested;
    }
}
