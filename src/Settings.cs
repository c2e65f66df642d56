using System.Collections.Generic;
using System.Text;
using DRAVETIA.Core.Extensions;

namespace DRAVETIA
{
    /// <summary>
    /// The SDK's settings: the server URLs the game sets before the start, and the numbers and flags
    /// that the settings server may change.
    /// </summary>
    public class Settings
    {
        private const string
            KEY_SETTINGS_SERVER_INTERVAL_PULL_SECONDS = "settings_server_interval_pull_seconds",
            KEY_SETTINGS_SERVER_PERSIST_DATA = "settings_server_persist_data",
            KEY_HTTP_REQUEST_COLLECT_TIMEOUT_SECONDS = "http_request_collect_timeout_seconds",
            KEY_SESSION_TIMEOUT_SECONDS = "session_timeout_seconds",
            KEY_BEACON_INTERVAL_SECONDS = "beacon_interval_seconds";

        /// <summary>
        /// The SDK's API server, e.g. https://api.example.com
        /// </summary>
        public string APIServerURL { get; set; }

        /// <summary>
        /// The remote settings server.
        /// </summary>
        public string SettingsServerURL { get; set; }

        /// <summary>
        /// Seconds between two pulls of the remote settings.
        /// </summary>
        public int SettingsServerIntervalPullSeconds { get; set; } = 300;

        /// <summary>
        /// Whether pulled settings are saved for the next start.
        /// </summary>
        public bool SettingsServerPersistData { get; set; } = true;

        /// <summary>
        /// Seconds before an HTTP request is abandoned.
        /// </summary>
        public int HttpRequestCollectTimeoutSeconds { get; set; } = 30;

        /// <summary>
        /// A pause longer than this starts a new session.
        /// </summary>
        public int SessionTimeoutSeconds { get; set; } = 30;

        /// <summary>
        /// Seconds between two beacon events.
        /// </summary>
        public int BeaconIntervalSeconds { get; set; } = 60;

        /// <summary>
        /// Takes the numbers and flags that the dictionary holds; the others keep their values.
        /// </summary>
        public void LoadSettings(IDictionary<string, object> settings)
        {
            SettingsServerIntervalPullSeconds = settings.GetValueOrDefault(KEY_SETTINGS_SERVER_INTERVAL_PULL_SECONDS, SettingsServerIntervalPullSeconds);
            SettingsServerPersistData = settings.GetValueOrDefault(KEY_SETTINGS_SERVER_PERSIST_DATA, SettingsServerPersistData);
            HttpRequestCollectTimeoutSeconds = settings.GetValueOrDefault(KEY_HTTP_REQUEST_COLLECT_TIMEOUT_SECONDS, HttpRequestCollectTimeoutSeconds);
            SessionTimeoutSeconds = settings.GetValueOrDefault(KEY_SESSION_TIMEOUT_SECONDS, SessionTimeoutSeconds);
            BeaconIntervalSeconds = settings.GetValueOrDefault(KEY_BEACON_INTERVAL_SECONDS, BeaconIntervalSeconds);
        }

        /// <summary>
        /// The numbers and flags under the keys that LoadSettings reads.
        /// </summary>
        public Dictionary<string, object> AsDictionary()
        {
            return new Dictionary<string, object>
            {
                { KEY_SETTINGS_SERVER_INTERVAL_PULL_SECONDS, SettingsServerIntervalPullSeconds },
                { KEY_SETTINGS_SERVER_PERSIST_DATA, SettingsServerPersistData },
                { KEY_HTTP_REQUEST_COLLECT_TIMEOUT_SECONDS, HttpRequestCollectTimeoutSeconds },
                { KEY_SESSION_TIMEOUT_SECONDS, SessionTimeoutSeconds },
                { KEY_BEACON_INTERVAL_SECONDS, BeaconIntervalSeconds }
            };
        }

        /// <summary>
        /// The settings, one a line.
        /// </summary>
        public string LogSettings()
        {
            var text = new StringBuilder();
            text.AppendLine("APIServerURL: " + APIServerURL);
            text.AppendLine("SettingsServerURL: " + SettingsServerURL);
            foreach (var setting in AsDictionary())
            {
                text.AppendLine(setting.Key + ": " + setting.Value);
            }
            return text.ToString();
        }
    }
}
