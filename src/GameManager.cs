/*
 * Holds the match state that persists across scenes: the player and opponent fighters, the map,
 * the mode, the difficulty, and the view to open when the main scene loads. Init registers each
 * manager's save data, loads the save, and then initializes the gift, ads and tournament managers.
 * OnPlay picks an opponent or an AI level for the current mode before opening the fight
 * preparation view. The reset and clear methods set defaultViewIndex, and OnSceneLoaded opens that
 * view on each main-scene load. In survival mode, a list of opponents already faced limits which
 * fighters can be picked next and scales the reward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using RalraLia;
using System.Linq;

public class GameManager : SingletonMono<GameManager>
{
    [HideInInspector]
    public int player, npc, map, currentHP;
    [HideInInspector]
    public bool isWin, isPrefectWin;
    [HideInInspector]
    public int totalBonus;
    [HideInInspector]
    public GameMode gameMode;
    [HideInInspector]
    public GameDifficult gameDifficult;
    [HideInInspector]
    public ViewIndex defaultViewIndex;
    [HideInInspector]
    public bool BoostPower;
    public bool BoostHp;
    public bool BoostKi;

    int enemyAILevel;
    List<int> s_HavePlayed;
    public bool HavePlayGame;
    void Awake()
    {
        s_HavePlayed = new List<int>();
		// Subscribed once here, so every later load of the main scene opens whatever view
		// defaultViewIndex holds at that moment.
		SceneManager.sceneLoaded += OnSceneLoaded;
    }
	
	void OnSceneLoaded(Scene s, LoadSceneMode m)
	{
		if(s.buildIndex == SceneIndex.MainScene) 
		{
			ViewManager.SwitchView(defaultViewIndex, ResolveLocateScreen);
		}
	}
	
	public void Init(System.Action _callback)
	{
		defaultViewIndex = ViewIndex.MenuView;
		// The callback runs before any save data is registered or loaded, so it cannot depend on
		// saved values.
		if(_callback != null) _callback();
		
		// All save data is registered before the single Load call, and the managers' Init calls
		// come after it.
		Singleton<GameDataManager>.I.RegisterSaveData();
		SingletonMono<GiftCodeManager>.I.RegisterSaveData();
		Singleton<NoelGiftManager>.I.RegisterSaveData();
		Singleton<DailyRewardManager>.I.RegisterSaveData();
		//Tournament
		Singleton<TournamentManager>.I.RegisterSaveData();
		Singleton<SaveGameManager>.I.Load(true, true);
		Singleton<NoelGiftManager>.I.Init();
		SingletonMono<AdsManager>.I.Init();
		Singleton<TournamentManager>.I.Init();
	}
	
	public void OnPlay()
	{
		switch (gameMode)
		{
		    case GameMode.QUICK:
		        RandomNPC();
				break;
		    case GameMode.VERSUS:
		        // Versus keeps the opponent already in npc and only draws a new AI level.
		        RandomAILevel();
				break;
		    case GameMode.SURVIVAL:
		        RandomNPC();
				break;
		    case GameMode.TRANING:
				break;
		    case GameMode.TOURNAMENT:
		        NextEnemyTournaMent();
				break;
		}
        ViewManager.SwitchView(ViewIndex.PrepareFightView);
    }

    public int GetEnemyAILevel()
    {
        return enemyAILevel;
    }

    void RandomAILevel()
    {
        List<ConfigAIRecord> list_ai = ConfigDataManager.configAI.GetAiLevel((int)gameDifficult);
        // The integer overload of Random.Range excludes its upper bound, so the index stays below
        // the list count.
        int randomIndex = Random.Range(0, list_ai.Count);
        enemyAILevel = list_ai[randomIndex].id;
    }

    void NextEnemyTournaMent()
    {
        // Tournament fights take the opponent and the AI difficulty from TournamentManager instead
        // of drawing a random fighter.
        npc = Singleton<TournamentManager>.I.GetEnemyIndex();
        List<ConfigAIRecord> list_ai = ConfigDataManager.configAI.GetAiLevel((int)Singleton<TournamentManager>.I.GetAILevel());
        int randomIndex = Random.Range(0, list_ai.Count);
        enemyAILevel = list_ai[randomIndex].id;
    }

    public int GetZenieReward()
    {
        int indexMode = (int)gameMode;
        int indexLevel = (int)gameDifficult;
        // The reward record index packs difficulty and mode into one key, six ids per difficulty
        // as in SelectModeView, so difficulty 2 and mode 1 read record 13.
        int indexMap = indexLevel * 6 + indexMode;
        ConfigGameModeRecord record = ConfigDataManager.configGameMode.GetRecord(indexMap);
        if (gameMode == GameMode.SURVIVAL)
        {
            int total = 0;
            // With a reward of 100, one opponent faced pays 50 (integer division), two pay 200,
            // three pay 400 and four pay 600. None faced pays 0.
            int countHavePlay = s_HavePlayed.Count;
            if (countHavePlay > 2)
            {
                total = (2 * countHavePlay - 2) * record.reward;
            } else if (countHavePlay == 2)
            {
                total = record.reward * 2;
            }
            else if (countHavePlay == 1)
            {
                total = record.reward / 2;
            }
            return total;
        }
        else
        {
            return record.reward;
        }
    }

    public void NextEnemy()
    {
        // The current opponent is recorded before the next draw, so RandomNPC cannot pick it
        // again.
        s_HavePlayed.Add(npc);
        RandomNPC();
        RandomMap();
        defaultViewIndex = ViewIndex.PrepareFightView;
    }
    
    public bool CheckEndSurvivalMode()
    {
        // Survival ends once NextEnemy has recorded exactly four opponents.
        if (s_HavePlayed.Count == 4)
        {
            return true;
        }  
        return false;
    }
	
	void ResolveLocateScreen()
	{
		SingletonMono<GlobalGUI>.I.loadMainMenu.HideBackground();
	}

    public void ResetVernusMatch()
    {
        currentHP = 0;
        s_HavePlayed.Clear();
        defaultViewIndex = ViewIndex.PrepareFightView;
    }

    public void ResetNewMatch()
    {
        currentHP = 0;
        s_HavePlayed.Clear();

        RandomNPC();

        RandomMap();
        defaultViewIndex = ViewIndex.PrepareFightView;
    }

    public void PlayerWin()
    {
    }

    public void PlayerLose()
    {
    }

    public void ClearToMenu()
    {
        currentHP = 0;
        totalBonus = 0;
        s_HavePlayed.Clear();
        defaultViewIndex = ViewIndex.SelectModeView;
    }

    public void ClearToTournament()
    {
        // The survival list and totalBonus are left untouched here, unlike in ClearToMenu.
        currentHP = 0;

        defaultViewIndex = ViewIndex.TournamentMainView;
    }

    //Random Funtions
    public void RandomMap()
    {
        map = Random.Range(0, ConfigDataManager.configBattleMap.records.Count);
    }

    void RandomNPC()
    {
        int countNPC = ConfigDataManager.configFighter.records.Count;
        List<int> listIndexFighter = new List<int>();
        for (int i = 0; i < countNPC; i++)
        {
            // Candidates skip fighters marked coming soon, the player's own fighter and any
            // opponent already faced.
            if (ConfigDataManager.configFighter.records[i].price_type == CurrencyType.COMMING_SOON) continue;
            if (i == player) continue;
            if (s_HavePlayed.Contains(i)) continue;

            listIndexFighter.Add(i);
        }

        int randomIndex = Random.Range(0, listIndexFighter.Count);
        if (randomIndex >= listIndexFighter.Count) randomIndex = listIndexFighter.Count - 1;
        if (randomIndex < 0) randomIndex = 0;
        npc = listIndexFighter[randomIndex];
        // Each newly drawn opponent also gets a fresh AI level for the current difficulty.
        RandomAILevel();
    }
}
