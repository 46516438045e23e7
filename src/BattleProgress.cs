/*
 * Serializable record of a battle's progress: fighter list, per-round results, round number,
 * win-mode flags and difficulty.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal class BattleProgress
{
    public string[] FighterListIndex;
    public List<int> ResultList;
    public int Round;
    public List<bool> IsFirstWinMode;
    public GameDifficult CurrentDifficult;
}
