/*
 * Keeps the shared Settings object in step with values saved on the device and with a
 * configuration pulled periodically from a settings server. Init applies the last saved JSON from
 * PlayerData. InitAndScheduleServerRequestConfigurations registers a periodic pull with the
 * scheduler; each pull starts a download coroutine only when the SDK has started, the network is
 * reachable and no download is running. A successful download is loaded into the same Settings
 * instance, announced through SDKEvents and, if the settings say so, written back to PlayerData;
 * Dispose also saves the current settings.
 */
using DRAVETIA.Helper;
using DRAVETIA.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DRAVETIA
{
    internal class ConfigurationManager : IDisposable
    {
        /// <summary>
        /// Guards against overlapping downloads; it is set when a download starts and cleared both
        /// by the response callback and by the finally block.
        /// </summary>
        internal bool IsDowloading { get; private set; } = false;

        /// <summary>
        /// PlayerData key under which the settings JSON is stored and read back.
        /// </summary>
        private const string PF_SETTINGS_FILE_KEY = "DRAVETIA_SETTINGS";

        private Settings settings;

        internal ConfigurationManager()
        {
            // Holds the instance owned by CytaTo, so LoadSettings below changes the settings that
            // every other component reads.
            settings = CytaTo.Instance.Settings;
            Logger.LogDebug(settings.LogSettings());
        }

        public void Dispose()
        {
            // Saved before the reference is cleared, because SaveUserSettings needs it.
            SaveUserSettings();
            settings = null;
            GC.SuppressFinalize(this);
        }

        internal void Init()
        {
            // With nothing saved, the settings keep their current values.
            if (PlayerData.HasKey(PF_SETTINGS_FILE_KEY))
            {
                string playerSavedSettings = PlayerData.GetString(PF_SETTINGS_FILE_KEY);
                UpdateUserSettings(playerSavedSettings);
            }
            else
            {
                Logger.LogInfo("ConfigurationManager.Init: There's no saved settings.");
            }
        }

        internal void InitAndScheduleServerRequestConfigurations()
        {
            // The interval is read through a getter on each scheduler tick, so a downloaded
            // SettingsServerIntervalPullSeconds changes the pull period without rescheduling; no
            // setter is supplied.
            var schMethod = new ScheduleMethod
            {
                method = RequestSettingsFromServer,
                refToSchedulesSeconds = new Ref<int>(() => CytaTo.Instance.Settings.SettingsServerIntervalPullSeconds, null)
            };

            // A delay of zero makes the scheduler run the first pull at once, if the SDK has
            // started, and then once every interval.
            CytaTo.Instance.Scheduler.SuscribeMethodToScheduler(schMethod, 0);
        }

        internal void RequestSettingsFromServer()
        {
            // Each failed guard only logs, so a skipped pull waits for the next scheduled tick.
            if (CytaTo.Instance.SdkStarted)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    if (!IsDowloading)
                    {
                        CytaTo.Instance.StartCoroutine(GetSettingsFromServer());
                    }
                    else
                    {
                        Logger.LogDebug("ConfigurationManager.RequestSettingsFromServer: Configuration Manager is already downloading settings");
                    }

                }
                else
                {
                    Logger.LogDebug("ConfigurationManager.RequestSettingsFromServer:No internet connection when trying to send beacon");
                }
            }
            else
            {
                Logger.LogDebug("ConfigurationManager.RequestSettingsFromServer: You must first start the SDK via the StartSDK method.");
            }
        }

        internal IEnumerator GetSettingsFromServer()
        {
            // Repeats the IsDowloading check so that a direct start of this coroutine cannot
            // overlap a running download.
            if (!IsDowloading)
            {
                IsDowloading = true;

                // The URI is the server's config path followed by the game key, with the client
                // Unix timestamp as ts and the global guid as frguid in the query.
                string connectionString = Utils.FormatURI("{host}/config", settings.SettingsServerURL)
                                          + "/" + CytaTo.Instance.GameKey
                                          + "?ts=" + CytaTo.ClientTimestamp().ToUnixFormatInt32()
                                          + "&frguid=" + CytaTo.Instance.GetCytaToGlobalGuid();

                Logger.LogDebug("ConfigurationManager.GetSettingsFromServer:  Downloading settings from server.\nThe connection string was: " + connectionString);

                try
                {
                    var request = new HttpRequest(connectionString);
                    request.HTTPMethod = HttpRequest.HTTPMethodType.GET;

                    // Invoked with the result of Network.SendRequest; only status 200 changes the
                    // settings.
                    Action<int, string, string> serverCallback = (int statusCode, string data, string error) =>
                    {
                        if (statusCode == 200)
                        {
                            UpdateUserSettings(data);
                            // Persisting is controlled by the settings just loaded, so a download
                            // can turn its own persistence on or off.
                            if (settings.SettingsServerPersistData)
                            {
                                SaveUserSettings();
                            }
                        }
                        else
                        {
                            switch (statusCode)
                            {
                                case 404:
                                    Logger.LogError("Server Error Code: 404. Not Found.");
                                    break;
                                case Network.INVALID_URL_CODE:
                                    Logger.LogError("Server Error Code: 1001. Invalid URL.");
                                    break;
                                default:
                                    Logger.LogError("Server Error Code " + statusCode + ": " + error);
                                    break;
                            }
                        }
                        IsDowloading = false;
                    };

                    // Waiting on the nested coroutine keeps this iterator, and its try block,
                    // alive until the request finishes.
                    yield return CytaTo.Instance.StartCoroutine(Network.SendRequest(request, serverCallback));
                }
                finally
                {
                    // Clears the flag however the iterator leaves the try block, not only through
                    // the callback, so later pulls are not blocked.
                    IsDowloading = false;
                }
            }
            else
            {
                Logger.LogDebug("ConfigurationManager.UpdateUserSettings: Already downloading configurations.\nCheck that settings.SessionTimeoutSeconds is lower than the SettingsServerIntervalPullSeconds");
            }
        }

        private void UpdateUserSettings(string newSettings)
        {
            // The parsed JSON must be an object; a null result leaves the settings untouched and
            // is logged below.
            var dictionarySettings = (Dictionary<string, object>)Json.Deserialize(newSettings);
            if (dictionarySettings != null)
            {
                settings.LoadSettings(dictionarySettings);
                // Listeners are notified only after LoadSettings, so they see the new values.
                SDKEvents.TriggerOnSettingsLoad();
                Logger.LogDebug("ConfigurationManager.UpdateUserSettings: Actual settings are:\n" + settings.LogSettings());
            }
            else
            {
                Logger.LogError("ConfigurationManager.UpdateUserSettings: The Json received from the database is corrupted. Settings where not updated.");
            }
        }

        private void SaveUserSettings()
        {
            // Serializes the whole current settings, not just the values sent by the server, and
            // writes them to disk at once.
            string jsonSettings = Json.Serialize(settings.AsDictionary(), false);
            PlayerData.SetString(PF_SETTINGS_FILE_KEY, jsonSettings);
            PlayerData.Save();
        }
    }
}
