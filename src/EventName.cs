/*
 * Event name strings the SDK uses as constants: beacons, created errors, session start, and the
 * SDK being started, paused and stopped.
 */
namespace DRAVETIA
{
    /// <summary>
    /// SDK event names
    /// </summary>
    internal static class EventName
    {
        internal const string BEACON = "beacon";
        internal const string ERROR_CREATED = "errorCreated";
        internal const string SESSION_STARTED = "sessionStarted";
        internal const string SDK_PAUSED = "sdkPaused";
        internal const string SDK_STARTED = "sdkStarted";
        internal const string SDK_STOPPED = "sdkStopped";
    }
}
