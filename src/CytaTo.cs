using System;
using System.Collections.Generic;
using DRAVETIA.Core;
using DRAVETIA.Event.Internal;
using DRAVETIA.Helper;
using DRAVETIA.Init;
using DRAVETIA.User;
using UnityEngine;

namespace DRAVETIA
{
    /// <summary>
    /// The SDK's start: StartSDK joins every part; Unity's pause and quit messages reach it here.
    /// </summary>
    public class CytaTo : SingletonBehaviour<CytaTo>
    {
        private const string PF_GLOBAL_GUID_KEY = "DRAVETIA_FR_GUID";

        private ConfigurationManager configurationManager;

        /// <summary>
        /// The settings; set the server URLs before StartSDK.
        /// </summary>
        public Settings Settings { get; private set; } = new Settings();

        /// <summary>
        /// Whether StartSDK has run and the SDK has not quit since.
        /// </summary>
        public bool SdkStarted { get; private set; }

        /// <summary>
        /// The game's key, given to StartSDK.
        /// </summary>
        public string GameKey { get; private set; }

        /// <summary>
        /// The backend environment, given to StartSDK.
        /// </summary>
        public Environment Environment { get; private set; }

        internal Platform Platform { get; private set; }

        internal Scheduler Scheduler { get; private set; }

        internal DeviceManager DeviceManager { get; private set; }

        internal UserManager UserManager { get; private set; }

        internal SessionManager SessionManager { get; private set; }

        /// <summary>
        /// The time on this device, in UTC.
        /// </summary>
        public static DateTime ClientTimestamp()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// This install's GUID, made once and kept in PlayerData.
        /// </summary>
        public string GetCytaToGlobalGuid()
        {
            if (!PlayerData.HasKey(PF_GLOBAL_GUID_KEY))
            {
                PlayerData.SetString(PF_GLOBAL_GUID_KEY, Guid.NewGuid().ToString());
                PlayerData.Save();
            }
            return PlayerData.GetString(PF_GLOBAL_GUID_KEY);
        }

        /// <summary>
        /// Starts the SDK: settings, device, user, session, the init call, the beacon and the sdkStarted event.
        /// </summary>
        /// <param name="gameKey">the game's key</param>
        /// <param name="environment">the backend environment</param>
        public void StartSDK(string gameKey, Environment environment)
        {
            if (SdkStarted)
            {
                Logger.LogWarning("CytaTo.StartSDK: The SDK has already started.");
                return;
            }
            GameKey = gameKey;
            Environment = environment;
            Platform = GetPlatform(Application.platform);

            Scheduler = new Scheduler();
            configurationManager = new ConfigurationManager();
            configurationManager.Init();
            DeviceManager = new DeviceManager();
            UserManager = new UserManager();
            UserManager.LoadUserCredentials();
            SessionManager = new SessionManager();
            SdkStarted = true;

            SessionManager.StartSession();
            configurationManager.InitAndScheduleServerRequestConfigurations();
            new InitManager().Init();
            Scheduler.SuscribeMethodToScheduler(new ScheduleMethod
            {
                method = SendBeacon,
                refToSchedulesSeconds = new Ref<int>(() => Settings.BeaconIntervalSeconds, null)
            }, 0);
            new EventSdkStarted().Send();
        }

        /// <summary>
        /// Sends the game's wallet to the server and adopts the user id it gives.
        /// </summary>
        /// <param name="wallet">the game's wallet</param>
        /// <param name="callback">called with the server's answer</param>
        public Coroutine SyncWallet(IDictionary<string, object> wallet, Action<string> callback)
        {
            return StartCoroutine(UserManager.Sync(wallet, DeviceManager.DeviceEntity, callback));
        }

        private void SendBeacon()
        {
            if (SdkStarted && Application.internetReachability != NetworkReachability.NotReachable)
            {
                new EventBeacon().Send();
            }
            else
            {
                Logger.LogDebug("CytaTo.SendBeacon: No internet connection when trying to send beacon");
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (SdkStarted)
            {
                new EventSdkPaused(pauseStatus).Send();
                SessionManager.OnApplicationPause(pauseStatus);
            }
        }

        private void OnApplicationQuit()
        {
            if (SdkStarted)
            {
                new EventSdkStopped().Send();
                Scheduler.Dispose();
                configurationManager.Dispose();
                SdkStarted = false;
            }
        }

        private static Platform GetPlatform(RuntimePlatform runtimePlatform)
        {
            switch (runtimePlatform)
            {
                case RuntimePlatform.IPhonePlayer:
                    return Platform.IOS;
                case RuntimePlatform.Android:
                    return Platform.ANDROID;
                case RuntimePlatform.WSAPlayerX64:
                    return Platform.WINDOWS;
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.LinuxPlayer:
                    return Platform.DESKTOP;
                default:
                    return Platform.UNKNOWN;
            }
        }
    }
}
