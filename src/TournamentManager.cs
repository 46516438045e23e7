/*
 * Runs a 16-fighter single-elimination bracket in which the player's fighter always sits in the
 * last slot. JoinTournament draws the 15 opponents and resets the round and results. PlayerEndGame
 * appends one result per match of the current round, simulating the other matches, then advances
 * the round. GetFighterListAtRound replays those results to rebuild who remains, and the enemy and
 * alive queries build on it. All state lives in one SaveGameData object, which SetData must create
 * before any other call; each change is saved through SaveGameManager.
 */
using RalraLia;
using System;
using System.Collections.Generic;
using UnityEngine;
public class TournamentManager : Singleton<TournamentManager>, ISaveData
{
    [Serializable]
    public class SaveGameData
    {
        public string[] FighterListIndex;
        public List<int> ResultList;
        public int Round;
        public List<bool> IsFirstWinMode;
        public GameDifficult CurrentDifficult;
    }

    /// <summary>
    /// The row is the difficulty cast to int. Column 0 applies until that difficulty's first-win
    /// flag is set, column 1 afterwards. For example, difficulty 1 not yet won gives 50, and once
    /// won gives 8.
    /// </summary>
    private static int[,] m_DiamondReward = new int[,] {
        { 25, 5 },
        { 50, 8 },
        { 50, 5 },
        { 100, 10 }
    };
    /// <summary>
    /// The row is GameManager's current difficulty and the column is the round clamped to 3. So row
    /// 0 at round 5 reads column 3 and gives MEDIUM.
    /// </summary>
    private static GameDifficult[,] m_AILevelPerDifficult = new GameDifficult[,]
    {
        { GameDifficult.EASY, GameDifficult.EASY, GameDifficult.MEDIUM, GameDifficult.MEDIUM },
        { GameDifficult.MEDIUM, GameDifficult.MEDIUM, GameDifficult.HARD, GameDifficult.HARD },
        { GameDifficult.HARD, GameDifficult.HARD, GameDifficult.HELL, GameDifficult.HELL },
        { GameDifficult.HELL, GameDifficult.HELL, GameDifficult.HELL, GameDifficult.HELL}
    };

    /// <summary>
    /// PlayerEndGame matches these names exactly: a listed fighter always loses a simulated match
    /// to an unlisted one.
    /// </summary>
    private static string[] m_CharacterNotUsingForTournament = 
    {
        "Ultra Instinct Goku",
        "Ultra Instinct Vegeta",
        "FU",
        "Oozaru Cumber",
        "Boss1",
        "Boss2",
        "Boss3",
        "Boss4",
        "Boss5",
        "Boss7",
        "Boss8",
        "Boss9",
        "Boss15",
        "NEW SAIYAN",
        "ULTRA JIREN",
        "GOKU BLUE",
        "GOD BLACK GOKU",
    };

    private static int m_FighterCountPerTournament = 16;

    private SaveGameData m_SaveData;
    #region TOURNAMENT METHOD
    public GameDifficult CurrentDifficult
    {
        get
        {
            return m_SaveData.CurrentDifficult;
        }
    }

    public GameDifficult GetAILevel()
    {
        return m_AILevelPerDifficult[(int)SingletonMono<GameManager>.I.gameDifficult, m_SaveData.Round > 3 ? 3 : m_SaveData.Round];
    }

    public void JoinTournament(string characterName)
    {
        m_SaveData.FighterListIndex = new string[m_FighterCountPerTournament];
        List<string> allFighter = new List<string>();
        for (int i = 0; i < ConfigDataManager.configFighter.records.Count; ++i)
        {
            allFighter.Add(ConfigDataManager.configFighter.records[i].name);
        }
        allFighter.Remove(characterName);
        // Each pick is removed from the pool, so no opponent appears twice. The pool must hold at
        // least 15 names besides the player, or the indexing fails.
        for (int i = 0; i < m_FighterCountPerTournament - 1; i++)
        {
            int onListFighter = UnityEngine.Random.Range(0, allFighter.Count);
            m_SaveData.FighterListIndex[i] = allFighter[onListFighter];
            allFighter.RemoveAt(onListFighter);
        }
        // Because the player is in slot 15, its first match is slots 14 and 15, and the opponent
        // is always second to last.
        m_SaveData.FighterListIndex[m_FighterCountPerTournament - 1] = characterName;
        m_SaveData.Round = 0;
        m_SaveData.ResultList = new List<int>();
        m_SaveData.CurrentDifficult = SingletonMono<GameManager>.I.gameDifficult;
        Singleton<SaveGameManager>.I.Save(true, true);
    }
    #endregion

    /// <summary>
    /// ResultList is flat, with one entry per match in bracket order: entries 0–7 for round 0, 8–11
    /// for round 1, and so on. Returns null for a round later than the current one.
    /// </summary>
    public List<string> GetFighterListAtRound( int round)
    {
        if (!CheckValidTournament()) return null;
        if (round > m_SaveData.Round) return null;
        List<string> allFighter = new List<string>(m_SaveData.FighterListIndex);
        List<string> currentFighter;
        int touranamentSpot = 0;
        int matchCount = m_FighterCountPerTournament / 2;
        for (int i = 0; i < round; i++)
        {
            currentFighter = new List<string>();            
            for (int j = 0; j < matchCount; j++)
            {
                // A result of 0 advances the odd slot and any other value the even slot. For
                // example, ResultList[0] == 0 puts fighter 1 first in round 1.
                if (m_SaveData.ResultList[touranamentSpot] == 0) currentFighter.Add(allFighter[2 * j + 1]);
                else currentFighter.Add(allFighter[2 * j]);
                touranamentSpot++;
            }
            allFighter = currentFighter;
            matchCount /= 2;
        }
        return allFighter;
    }
    #region CHECKING TOURNAMENT
    public int GetRound()
    {
        return m_SaveData.Round;
    }

    public int GetDiamondReward(GameDifficult difficult)
    {
        bool isFirstWin = m_SaveData.IsFirstWinMode[(int)difficult];
        return m_DiamondReward[(int)difficult, isFirstWin == true ? 1 : 0];
    }

    public bool IsOnTournament()
    {
        return (m_SaveData.FighterListIndex != null && m_SaveData.FighterListIndex.Length == m_FighterCountPerTournament);
    }

    public int GetEnemyIndex()
    {
        // The player's pair is always the last pair, so the player stays last in every rebuilt
        // list and the current opponent sits just before it.
        string enemyName = GetFighterListAtRound(m_SaveData.Round)[GetFighterListAtRound(m_SaveData.Round).Count - 2];
        return ConfigDataManager.configFighter.records.FindIndex((ConfigFighterRecord x) => { return x.name == enemyName; });
    }

    public int GetPlayerFighterIndex()
    {
        // FindIndex gives -1 when no record has the player's name.
        return ConfigDataManager.configFighter.records.FindIndex((ConfigFighterRecord x) => { return x.name == GetPlayerFighterName(); });
    }

    public string GetPlayerFighterName()
    {
        return m_SaveData.FighterListIndex[m_FighterCountPerTournament - 1];
    }

    public bool IsPlayerAlive()
    {
        List<string> currentFighter = GetFighterListAtRound(m_SaveData.Round);
        return currentFighter.Exists((string x) => { return x == GetPlayerFighterName(); });
    }

    public void Surrender()
    {
        SingletonMono<TrackingManager>.I.TrackEvent("TOURNAMENT_LOSE", "Round", m_SaveData.Round.ToString());
        // Clearing the list makes IsOnTournament and CheckValidTournament false. Round and
        // ResultList stay until the next JoinTournament.
        m_SaveData.FighterListIndex = null;
        Singleton<SaveGameManager>.I.Save(true, true);
    }

    private bool CheckValidTournament()
    {
        if (m_SaveData.ResultList == null || m_SaveData.FighterListIndex == null || m_SaveData.FighterListIndex.Length != m_FighterCountPerTournament) return false;
        return true;
    }
    #endregion
    public void Init()
    {
        if (!CheckValidTournament()) return;
    }

    public void PlayerStartNewGame()
    {
        if (m_SaveData.Round >= 4 || !CheckValidTournament()) return;
    }

    public void PlayerEndGame(bool isWin)
    {
        if (!isWin)
        {
            SingletonMono<TrackingManager>.I.TrackEvent("TOURNAMENT_LOSE", "Round", m_SaveData.Round.ToString());
            // On a loss, ResultList is padded with 1s and Round jumps to 4, so the bracket is
            // treated as finished.
            for (int i = 0; i < 4 - m_SaveData.Round; i++)
            {
                int startSpot = m_FighterCountPerTournament / 2 / (int)Mathf.Pow(2, m_SaveData.Round);
                for (int j = 0; j < startSpot; j++)
                {
                    m_SaveData.ResultList.Add(1);
                }
            }
            m_SaveData.Round = 4;
        }
        else
        {
            // This branch is reached when a win is reported with Round already at 4 or more. It
            // sets the first-win flag for GameManager's difficulty, which switches
            // GetDiamondReward to column 1.
            if (m_SaveData.Round >= 4)
            {
                SingletonMono<TrackingManager>.I.TrackEvent("TOURNAMENT_WIN", "Difficult", m_SaveData.CurrentDifficult.ToString());
                m_SaveData.IsFirstWinMode[(int)SingletonMono<GameManager>.I.gameDifficult] = true;
            }
            List<string> currentFighter = GetFighterListAtRound(m_SaveData.Round);
            
            for (int i = 0; i < currentFighter.Count / 2 - 1; i++)
            {
                bool firstFighterBoss = Array.Exists(m_CharacterNotUsingForTournament, (string x) => { return x == currentFighter[2 * i]; });
                bool secondFighterBoss = Array.Exists(m_CharacterNotUsingForTournament, (string x) => { return x == currentFighter[2 * i + 1]; });
                if (firstFighterBoss && !secondFighterBoss)
                {
                    m_SaveData.ResultList.Add(1);
                }
                else if (!firstFighterBoss && secondFighterBoss)
                {
                    m_SaveData.ResultList.Add(0);
                }
                else
                {
                    // When both fighters are listed, or neither is, the winner is a coin flip.
                    m_SaveData.ResultList.Add(UnityEngine.Random.Range(0, 2));
                }
            }
            m_SaveData.Round += 1;
        }
        // The player's own result goes last in the round's block. A win writes 0, which advances
        // the odd slot, where the player sits.
        m_SaveData.ResultList.Add((isWin == true ? 0 : 1));
        Singleton<SaveGameManager>.I.Save(true, true);
    }

    #region ISAVEDATA
    public object GetData()
    {
        return m_SaveData;
    }

    public void SetData(string data)
    {
        // Empty data yields a fresh object with a null fighter list, so no tournament is in
        // progress.
        if (string.IsNullOrEmpty(data))
            m_SaveData = new SaveGameData();
        else
            m_SaveData = JsonUtility.FromJson<SaveGameData>(data);
        if (m_SaveData.IsFirstWinMode == null) m_SaveData.IsFirstWinMode = new List<bool>();
        // Pads the flags to at least four entries, so GetDiamondReward can index difficulties 0–3.
        // Older saves gain false flags.
        while (m_SaveData.IsFirstWinMode.Count <= 3)
        {
            m_SaveData.IsFirstWinMode.Add(false);
        }
    }

    public void RegisterSaveData()
    {
        // "tournament" is the key under which SaveGameManager stores this object.
        Singleton<SaveGameManager>.I.RegisterMandatoryData("tournament", this);
    }
    #endregion
}
