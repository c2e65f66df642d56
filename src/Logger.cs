/*
 * Puts the SDK tag in front of every message and passes it to Unity's Debug. Debug and info both
 * use Debug.Log, so the two levels look the same in the console.
 */
using UnityEngine;

namespace DRAVETIA
{
    /// <summary>
    /// The SDK's log, written to Unity's console.
    /// </summary>
    internal static class Logger
    {
        private const string PREFIX = "[DRAVETIA] ";

        internal static void LogDebug(string message)
        {
            Debug.Log(PREFIX + message);
        }

        internal static void LogInfo(string message)
        {
            Debug.Log(PREFIX + message);
        }

        internal static void LogWarning(string message)
        {
            Debug.LogWarning(PREFIX + message);
        }

        internal static void LogError(string message)
        {
            Debug.LogError(PREFIX + message);
        }
    }
}
