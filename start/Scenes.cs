using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// What each scene of the game holds. There are no scene files: the boot scene's root objects are made
/// here before the first frame, and each later scene's root objects are made when it loads.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        SceneManager.SceneBuilders[SceneIndex.Boot] = Boot;
        SceneManager.SceneBuilders[SceneIndex.MainScene] = () => { };
        SceneManager.SceneBuilders[SceneIndex.Battle] = Battle;
    }

    /// <summary>The boot scene: BootGameManager and the managers the game expects to find there; all kept across scene loads.</summary>
    static void Boot()
    {
        Root("BootGameManager", typeof(BootGameManager));

        // The loading covers are GlobalGUI's child objects, hidden until the game shows them.
        var global = Root("GlobalGUI", typeof(GlobalGUI)).GetComponent<GlobalGUI>();
        global.loadBattle.gameObject.SetActive(false);
        global.loadMainMenu.gameObject.SetActive(false);
        global.loadUIView.gameObject.SetActive(false);

        Root("ViewManager", typeof(ViewManager), typeof(SpawnPool)).GetComponent<SpawnPool>().resourceFolder = "Views";
        Root("DialogManager", typeof(DialogManager), typeof(SpawnPool)).GetComponent<SpawnPool>().resourceFolder = "Dialogs";

        // The menu sounds and music tracks: one entry for each index, with a blank clip.
        var audio = Root("AudioManager", typeof(AudioManager)).GetComponent<AudioManager>();
        audio.sounds = System.Array.ConvertAll((MenuSoundIndex[])System.Enum.GetValues(typeof(MenuSoundIndex)), i => new MenuSound { soundIndex = i, clip = new AudioClip { name = i.ToString() } });
        audio.musics = System.Array.ConvertAll((MusicIndex[])System.Enum.GetValues(typeof(MusicIndex)), i => new Music { musicIndex = i, clip = new AudioClip { name = i.ToString() } });

        foreach (var root in pending) Object.DontDestroyOnLoad(root);
        ActivatePending();
    }

    /// <summary>
    /// The battle scene: InGameManager (it makes the map and both fighters from Resources), InGameGUI with
    /// the two hubs and the intro and result images, and the camera rig (CameraFxHandle moves the rig, the
    /// Camera with CameraShake shakes inside it).
    /// </summary>
    static void Battle()
    {
        Root("InGameManager", typeof(InGameManager));

        var gui = Root("InGameGUI", typeof(InGameGUI)).GetComponent<InGameGUI>();
        // READY scales in from 0 while shown; KO scales in from 0 once shown; the others wait hidden.
        gui.readyImg.localScale = Vector3.zero;
        gui.koImg.localScale = Vector3.zero;
        foreach (var hidden in new[] { gui.fightImg, gui.koImg, gui.winImg, gui.loseImg, gui.menuBtn.transform, gui.pushBtn.transform })
            hidden.gameObject.SetActive(false);
        // Each combo number sits in its own panel, which InGameGUI shows and hides.
        foreach (var combo in new[] { gui.ComboTextP1, gui.ComboTextP2 })
        {
            var panel = new GameObject(combo.name + "_PANEL");
            panel.transform.SetParent(gui.transform, false);
            combo.transform.SetParent(panel.transform, false);
            panel.SetActive(false);
        }

        var rig = Root("CameraRig", typeof(CameraFxHandle));
        rig.transform.localPosition = new Vector3(0, 0, -30);
        var camera = new GameObject("Main Camera");
        camera.transform.SetParent(rig.transform, false);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraShake>();

        ActivatePending();
    }

    /// <summary>A root object, made inactive so its references can be wired before Awake, as a scene would have them.</summary>
    static GameObject Root(string name, params System.Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (var t in components) go.AddComponent(t);
        pending.Add(go);
        return go;
    }

    static readonly System.Collections.Generic.List<GameObject> pending = new System.Collections.Generic.List<GameObject>();

    /// <summary>Activates the roots made so far (Awake and OnEnable run now, with their references set).</summary>
    public static void ActivatePending()
    {
        foreach (var go in pending) if (go != null) go.SetActive(true);
        pending.Clear();
    }
}
