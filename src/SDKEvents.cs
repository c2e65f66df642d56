using System;
using DRAVETIA.Init;

namespace DRAVETIA
{
    /// <summary>
    /// static events that the SDK fires
    /// </summary>
    public static class SDKEvents
    {
        /// <summary>
        /// triggers when the sdk initializes
        /// </summary>
        public static event Action<InitEntity> OnInit;

        /// <summary>
        /// triggers when the sdk session starts
        /// </summary>
        public static event Action<string> OnSessionStart;

        /// <summary>
        /// triggers when the sdk settings load
        /// </summary>
        public static event Action OnSettingsLoad;

        /// <summary>
        /// triggers the OnInit event
        /// </summary>
        /// <param name="initEntity"></param>
        public static void TriggerOnInit(InitEntity initEntity)
        {
            // Raising an event with no subscribers throws NullReferenceException, hence the check.
            // Handlers run in order on the caller's thread; one that throws stops later ones and
            // reaches the caller.
            if (OnInit != null)
                OnInit(initEntity);
        }

        /// <summary>
        /// trigger the OnSessionStart event
        /// </summary>
        /// <param name="sessionId"></param>
        public static void TriggerOnSessionStart(string sessionId)
        {
            // Same null check as TriggerOnInit.
            if (OnSessionStart != null)
                OnSessionStart(sessionId);
        }

        /// <summary>
        /// trigger the OnSettingsLoad event
        /// </summary>
        public static void TriggerOnSettingsLoad()
        {
            // Same null check as TriggerOnInit.
            if (OnSettingsLoad != null)
                OnSettingsLoad();
        }
    }
}
