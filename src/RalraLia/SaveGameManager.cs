using System.Collections.Generic;
using UnityEngine;

namespace RalraLia
{
    /// <summary>
    /// Keeps each registered module's data as JSON in PlayerPrefs under a key made from the
    /// module's key.
    /// </summary>
    public class SaveGameManager : Singleton<SaveGameManager>
    {
        private const string KEY_PREFIX = "module_";

        private Dictionary<string, ISaveData> mandatoryData = new Dictionary<string, ISaveData>();

        /// <summary>
        /// Registering a key again replaces the module held under it.
        /// </summary>
        public void RegisterMandatoryData(string key, ISaveData data)
        {
            mandatoryData[key] = data;
        }

        public void Save(bool saveMandatory, bool writeToDisk)
        {
            if (saveMandatory)
            {
                foreach (KeyValuePair<string, ISaveData> pair in mandatoryData)
                {
                    object data = pair.Value.GetData();
                    // A module that has no data yet (SetData not called) keeps what is stored.
                    if (data == null) continue;
                    PlayerPrefs.SetString(KEY_PREFIX + pair.Key, JsonUtility.ToJson(data));
                }
            }
            if (writeToDisk)
            {
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Hands each module its stored JSON; a module with nothing stored gets an empty string
        /// when resetMissing is set, and is left alone otherwise.
        /// </summary>
        public void Load(bool loadMandatory, bool resetMissing)
        {
            if (!loadMandatory) return;
            foreach (KeyValuePair<string, ISaveData> pair in mandatoryData)
            {
                string stored = PlayerPrefs.GetString(KEY_PREFIX + pair.Key, string.Empty);
                if (!string.IsNullOrEmpty(stored) || resetMissing)
                {
                    pair.Value.SetData(stored);
                }
            }
        }
    }
}
