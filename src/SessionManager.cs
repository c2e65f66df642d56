/*
 * Gives each session a new GUID and announces it both to the game's handlers and to the server as
 * a session-started event. On resume it checks the paused time against SessionTimeoutSeconds.
 */
using System;
using DRAVETIA.Event;

namespace DRAVETIA
{
    /// <summary>
    /// The play session: a new one at the start and after a pause longer than SessionTimeoutSeconds.
    /// </summary>
    internal class SessionManager
    {
        private const string REPR_SESSION_ID = "session_id";

        private DateTime? pausedAt;

        internal string SessionID { get; private set; }

        internal void StartSession()
        {
            SessionID = Guid.NewGuid().ToString();
            SDKEvents.TriggerOnSessionStart(SessionID);
            new EventBasic(EventName.SESSION_STARTED, new Params { { REPR_SESSION_ID, SessionID } }).Send();
        }

        internal void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                pausedAt = DateTime.UtcNow;
            }
            else if (pausedAt.HasValue)
            {
                // The test is strictly greater than the timeout: with the 30 s default, a 31 s
                // pause starts a new session and a 30 s pause keeps the old one.
                if ((DateTime.UtcNow - pausedAt.Value).TotalSeconds > CytaTo.Instance.Settings.SessionTimeoutSeconds)
                {
                    StartSession();
                }
                pausedAt = null;
            }
        }
    }
}
