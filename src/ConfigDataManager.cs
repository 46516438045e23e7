/*
 * Loads five ScriptableObject config tables from Resources/DataTable into static fields, so other
 * code can read them once loading ends. Loading runs as a coroutine on this singleton, one table
 * at a time in a fixed order. The callback fires only after all five fields are non-null. Init and
 * StartConfigLoad start the same coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

public class ConfigDataManager : SingletonMono<ConfigDataManager>
{

    public static ConfigBattleMap configBattleMap;

    public static ConfigFighter configFighter;

    public static ConfigAI configAI;

    public static ConfigGameMode configGameMode;
    public static ConfigDailyMission configDailyMission;

    /// <summary>
    /// If a cast gives null (the asset is missing or has another type), the coroutine keeps
    /// yielding each frame at that step, so the later tables and the callback wait on it.
    /// </summary>
    private IEnumerator LoadConfigs(Action callBack)
    {
        configBattleMap = Resources.Load("DataTable/ConfigBattleMap", typeof(ScriptableObject)) as ConfigBattleMap;
        while (configBattleMap == null)
        {
            yield return null;
        }
        configFighter = Resources.Load("DataTable/ConfigFighter", typeof(ScriptableObject)) as ConfigFighter;
        while (configFighter == null)
        {
            yield return null;
        }
        configAI = Resources.Load("DataTable/ConfigAI", typeof(ScriptableObject)) as ConfigAI;
        while (configAI == null)
        {
            yield return null;
        }
        configGameMode = Resources.Load("DataTable/ConfigGameMode", typeof(ScriptableObject)) as ConfigGameMode;
        while (configGameMode == null)
        {
            yield return null;
        }
        configDailyMission = Resources.Load("DataTable/ConfigDailyMission", typeof(ScriptableObject)) as ConfigDailyMission;
        while (configDailyMission == null)
        {
            yield return null;
        }

        // A null callBack is allowed; the loads still finish.
        if (callBack != null)
            callBack();
        yield return null;
    }

    public void Init(Action callBack)
    {
        StartCoroutine(LoadConfigs(callBack));
    }


    public void StartConfigLoad(Action callBack)
    {
        StartCoroutine(LoadConfigs(callBack));
    }
}
