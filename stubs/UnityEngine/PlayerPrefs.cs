// Stand-in for the Unity engine: PlayerPrefs kept in memory for the host program's run.
// Unity is not rebuilt here, this only lets the SDK's code run.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Player preferences by key.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// Whether the key has a value.
        /// </summary>
        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        /// <summary>
        /// The int under key, or defaultValue.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        /// <summary>
        /// The float under key, or defaultValue.
        /// </summary>
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        /// <summary>
        /// The string under key, or defaultValue.
        /// </summary>
        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        /// <summary>
        /// Sets the int under key.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        /// <summary>
        /// Sets the float under key.
        /// </summary>
        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        /// <summary>
        /// Sets the string under key.
        /// </summary>
        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        /// <summary>
        /// Removes the key.
        /// </summary>
        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        /// <summary>
        /// Removes every key.
        /// </summary>
        public static void DeleteAll()
        {
            values.Clear();
        }

        /// <summary>
        /// Writes the preferences; this stand-in keeps them in memory only.
        /// </summary>
        public static void Save()
        {
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }
    }
}
