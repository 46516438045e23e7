/*
 * Runs one battle scene. It loads the map chosen in GameManager, spawns the player and an NPC
 * fighter from config records, and links them as opponents. The WaitingForPlayer coroutine then
 * plays a timed intro before both fighters start. Reborn replays that intro, and CreateNewNpcEnemy
 * swaps in the next enemy while the old one lingers briefly. Pause, resume and battle results are
 * passed on to the fighters, GameManager and InGameGUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.NiceVibrations;

public class InGameManager : SingletonMono<InGameManager>
{
    //constant variables
    public static int sMaxReborn = 3;

    //private variables
    private MapInfo _mapInfo;
    private BaseCharacter _player;
    private BaseCharacter _npcenemy;

    //public variables
    [HideInInspector]
    public bool isMute;

    [HideInInspector]
    public int RebornCounter = 0;

    private void Awake()
    {
        // Creates an empty root at the origin with unit scale and gives it a SpawnPool component
        // for in-game effects.
        GameObject effectPool = new GameObject("InGameEffectPool");
        effectPool.transform.localPosition = Vector3.zero;
        effectPool.transform.localScale = Vector3.one;
        effectPool.AddComponent<PathologicalGames.SpawnPool>();

        isMute = !SingletonMono<DataManager>.I.isSoundOn;
    }

    public void OnResume()
    {
        this._player.OnResume();
        this._npcenemy.OnResume();
    }

    #region HELP AFTER AWAKE

    /// <summary>
    /// The map must exist first because both spawn routines read its spawn points. Opponents are
    /// linked only after both fighters exist, and then the camera tracks both transforms.
    /// </summary>
    void InitMap()
    {
        string mapPrefabName = ConfigDataManager.configBattleMap.records[SingletonMono<GameManager>.I.map].prefab;
        GameObject mapObj = Instantiate(Resources.Load(string.Format("Map/{0}", mapPrefabName))) as GameObject;
        mapObj.transform.position = Vector3.zero;
        this._mapInfo = mapObj.GetComponent<MapInfo>();

        CreateAndInitPlayer();
        CreateAndInitNPC();
        this._player._oppenent = this._npcenemy;
        this._npcenemy._oppenent = this._player;
        SingletonMono<CameraFxHandle>.I.SetP(this._player.transform, this._npcenemy.transform);
    }
     void Start()
    {
        InitMap();
        // Shows the control tutorial only on the first battle: the flag is set and saved at once,
        // so later battles skip it, and WaitingForPlayer waits for this view to close.
        if (!Singleton<GameDataManager>.I.ShowControlTutorial)
        {
            Singleton<GameDataManager>.I.ShowControlTutorial = true;
            ViewManager.SwitchView(ViewIndex.HelpView);
            Singleton<RalraLia.SaveGameManager>.I.Save(true, true);
        }
        StartCoroutine(WaitingForPlayer());

        ConfigFighterRecord record = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.npc];
        ConfigFighterRecord player = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.player];
        Singleton<GameDataManager>.I.TrackingWhenStartInGame(SingletonMono<GameManager>.I.gameMode.ToString());
    }
    /// <summary>
    /// Spawns the AI prefab and gives it one CharacterInfo per level entry of the NPC's config
    /// record. The HUD's maximum HP comes from the first entry, so the record needs at least one.
    /// </summary>
    void CreateAndInitNPC()
    {
        ConfigFighterRecord record = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.npc];
        GameObject coreObj = Instantiate(Resources.Load(string.Format("Characters/{0}", "AI"))) as GameObject;
        this._npcenemy = coreObj.GetComponent<BaseCharacter>();

        //INIT INFO
        string[] levelData = record.GetLevelData();
        int sizeLv = levelData.Length;
        CharacterInfo[] charInf = new CharacterInfo[sizeLv];
        for (int i = 0; i < sizeLv; i++)
        {
            string url = string.Format("CharacterInfo/{0}", levelData[i]);
            // A copy of the shared loaded asset, so the HP rules below do not compound from one
            // fight to the next.
            charInf[i] = Instantiate(Resources.Load(url) as CharacterInfo);
            // HELL difficulty raises only the enemy's HP by a fifth, truncated, so 250 becomes
            // 300.
            if (SingletonMono<DataManager>.I.saveData.gameDifficult == GameDifficult.HELL)
            {
                charInf[i].maxHP = (int)(charInf[i].maxHP * 1.2f);
            }
        }
        SingletonMono<InGameGUI>.I.p2Hub.SetAvatar(record.image);
        SingletonMono<InGameGUI>.I.p2Hub.SetMaxHp(charInf[0].maxHP);
        this._npcenemy.InitFighter(charInf);
        coreObj.transform.position = this._mapInfo.p2SpawmPoint.position;
    }
    void CreateAndInitPlayer()
    {
        ConfigFighterRecord record = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.player];
        GameObject coreObj = Instantiate(Resources.Load(string.Format("Characters/{0}", "PLAYER"))) as GameObject;
        this._player = coreObj.GetComponent<BaseCharacter>();

        //INIT INFO
        string[] levelData = record.GetLevelData();
        int sizeLv = levelData.Length;
        CharacterInfo[] charInf = new CharacterInfo[sizeLv];
        for (int i = 0; i < sizeLv; i++)
        {
            string url = string.Format("CharacterInfo/{0}", levelData[i]);
            charInf[i] = Instantiate(Resources.Load(url) as CharacterInfo);
            // EASY difficulty gives the player the same boost instead, so 100 max HP becomes 120.
            if (SingletonMono<DataManager>.I.saveData.gameDifficult == GameDifficult.EASY)
            {
                charInf[i].maxHP = (int)(charInf[i].maxHP * 1.2f);
            }
        }
        SingletonMono<InGameGUI>.I.p1Hub.SetAvatar(record.image);
        SingletonMono<InGameGUI>.I.p1Hub.SetMaxHp(charInf[0].maxHP);
        this._player.InitFighter(charInf);
        coreObj.transform.position = this._mapInfo.p1SpawmPoint.position;
    }

    #endregion

    #region Main functions

    /// <summary>
    /// Revives the player with the given HP, resets camera effects and replays the full intro, so
    /// both fighters get StartFight again at its end.
    /// </summary>
    public void Reborn(float hp)
    {
        RebornCounter++;
        this._player.Reborn(hp);
        SingletonMono<CameraFxHandle>.I.ResetShow();
        StartCoroutine(WaitingForPlayer());
    }

    /// <summary>
    /// Advances GameManager's enemy choice first, so the CreateAndInitNPC call inside WaitingForNpc
    /// reads the next record.
    /// </summary>
    public void CreateNewNpcEnemy()
    {
        SingletonMono<GameManager>.I.NextEnemy();
        StartCoroutine(WaitingForNpc());
    }
    #endregion
    IEnumerator WaitingForNpc()
    {
        // The old fighter is kept until the end. Its position places the newcomer 30 units above
        // it, and it is destroyed only after both 3-second waits, 6 seconds in all.
        BaseCharacter beforeNpc = this._npcenemy;
        CreateAndInitNPC();
        this._npcenemy.transform.position = new Vector3(beforeNpc.transform.position.x, beforeNpc.transform.position.y + 30.0f, beforeNpc.transform.position.z);

        this._player._oppenent = this._npcenemy;
        this._npcenemy._oppenent = this._player;

        this._npcenemy.PlaySound(SoundIndex.TELEPORT);
        this._npcenemy.PlayAnimation("Tranform_2_2");
        yield return new WaitForSeconds(3.0f);
        this._npcenemy.StartFight();

        SingletonMono<CameraFxHandle>.I.SetP(this._player.transform, this._npcenemy.transform);
        yield return new WaitForSeconds(3.0f);
        DestroyImmediate(beforeNpc.gameObject);
    }

    /// <summary>
    /// Intro timeline: wait 0.5 s, start the music and hide the loading screen, wait for the empty
    /// view, then wait 1.0 s. Next comes the ready effect, 1.2 s, the fight effect and 0.8 s, then
    /// the menu button appears and both fighters start.
    /// </summary>
    IEnumerator WaitingForPlayer()
    {

        SingletonMono<GameManager>.I.HavePlayGame = true;
        this._player.PlayAnimation("Tranform_2_2");
        this._npcenemy.PlayAnimation("Tranform_2_2");
        yield return new WaitForSeconds(0.5f);

        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.BATTLE);
        SingletonMono<GlobalGUI>.I.loadBattle.HideLoadBattle();
        // Holds the intro while any other view is open, such as the first-time help view.
        yield return new WaitUntil(() => ViewManager.I.currentViewIndex == ViewIndex.EmptyView);
        yield return new WaitForSeconds(1.0f);

        SingletonMono<InGameGUI>.I.ExcuteReadyFX();
        this._player.PlayAnimation("Tranform_2_2");
        this._npcenemy.PlayAnimation("Tranform_2_2");

        yield return new WaitForSeconds(1.2f);
        SingletonMono<InGameGUI>.I.ExcuteFightFX();

        yield return new WaitForSeconds(0.8f);
        SingletonMono<InGameGUI>.I.menuBtn.SetActive(true);

        //START GAME
        this._player.StartFight();
        this._npcenemy.StartFight();

    }
    public void ChangeScene()
    {
        SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene);
    }

    public void OnPause()
    {
        this._player.OnPause();
        this._npcenemy.OnPause();
    }
    /// <summary>
    /// Passes the result to GameManager before starting the matching win or lose effect.
    /// </summary>
    public void BattleEnd(bool isWin)
    {
        if (isWin)
        {
            SingletonMono<GameManager>.I.PlayerWin();
            SingletonMono<InGameGUI>.I.ExcuteWinFX();
        }
        else
        {
            SingletonMono<GameManager>.I.PlayerLose();
            SingletonMono<InGameGUI>.I.ExcuteLoseFX();
        }
    }

    /// <summary>
    /// Cancels any running Android vibrations when the app loses focus.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            MMVibrationManager.AndroidCancelVibrations();
        }
    }
}
