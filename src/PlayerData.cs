/*
 * Static front for persistent player values that moves them out of Unity PlayerPrefs and into a
 * FileLocalPrefs file. Each getter first moves a key still held in PlayerPrefs into the file store
 * and deletes it from PlayerPrefs. Setters write only to the file store, and Save flushes both
 * stores.
 */
using DRAVETIA.LocalPrefs;

namespace DRAVETIA
{
    public static class PlayerData
    {
        /// <summary>
        /// Created with the type, so the file is loaded the first time PlayerData is used.
        /// </summary>
        private static ILocalPrefs prefs = new FileLocalPrefs(UnityEngine.Application.persistentDataPath + "/dravetia.localprefs");

        public static void DeleteAll()
        {
            UnityEngine.PlayerPrefs.DeleteAll();
            prefs.DeleteAll();
            // Forced so that the file on disk is emptied even though the in-memory store is now
            // empty.
            prefs.Save(true);
        }


        public static void DeleteKey(string key)
        {
            UnityEngine.PlayerPrefs.DeleteKey(key);
            // Removes the key from the file store in memory only; the file changes at the next
            // Save.
            prefs.DeleteKey(key);
        }


        public static float GetFloat(string key, float defaultValue = 0F)
        {
            // Example: if PlayerPrefs holds 2.5 under the key, 2.5 is copied into the file store,
            // removed from PlayerPrefs and returned, and later calls read only the file store.
            if (UnityEngine.PlayerPrefs.HasKey(key))
            {
                prefs.SetFloat(key, UnityEngine.PlayerPrefs.GetFloat(key, defaultValue));
                UnityEngine.PlayerPrefs.DeleteKey(key);
            }
            return prefs.GetFloat(key, defaultValue);

        }


        public static int GetInt(string key, int defaultValue = 0)
        {
            if (UnityEngine.PlayerPrefs.HasKey(key))
            {
                prefs.SetInt(key, UnityEngine.PlayerPrefs.GetInt(key, defaultValue));
                UnityEngine.PlayerPrefs.DeleteKey(key);
            }
            return prefs.GetInt(key, defaultValue);

        }


        public static string GetString(string key, string defaultValue = "")
        {
            if (UnityEngine.PlayerPrefs.HasKey(key))
            {
                prefs.SetString(key, UnityEngine.PlayerPrefs.GetString(key, defaultValue));
                UnityEngine.PlayerPrefs.DeleteKey(key);
            }
            return prefs.GetString(key, defaultValue);

        }


        public static bool HasKey(string key)
        {
            // Checks both stores, because a key may not have been moved out of PlayerPrefs yet.
            return prefs.HasKey(key) || UnityEngine.PlayerPrefs.HasKey(key);
        }


        public static void Save()
        {
            UnityEngine.PlayerPrefs.Save();
            prefs.Save();
        }


        public static void SetFloat(string key, float value)
        {
            prefs.SetFloat(key, value);
        }


        public static void SetInt(string key, int value)
        {
            prefs.SetInt(key, value);
        }


        public static void SetString(string key, string value)
        {
            prefs.SetString(key, value);
        }


    }
}
