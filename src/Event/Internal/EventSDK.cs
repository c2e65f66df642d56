/*
 * Lifecycle events for SDK start, stop and pause, each at version 1; the pause event carries the
 * given paused flag as a boolean parameter.
 */
using System;

namespace DRAVETIA.Event.Internal
{
    internal class EventSdkStarted : EventEntity<EventSdkStarted>
    {
        internal EventSdkStarted() : base(EventName.SDK_STARTED) { }

        protected override int Version => EVENT_VERSION;

        private const int EVENT_VERSION = 1;
    }

    internal class EventSdkStopped : EventEntity<EventSdkStopped>
    {
        internal EventSdkStopped() : base(EventName.SDK_STOPPED) { }

        protected override int Version => EVENT_VERSION;

        private const int EVENT_VERSION = 1;
    }

    internal class EventSdkPaused : EventEntity<EventSdkPaused>
    {
        internal EventSdkPaused(bool paused) : base(EventName.SDK_PAUSED)
        {
            AddParam(REPR_PAUSED, paused);
        }

        protected override int Version => EVENT_VERSION;

        private const int EVENT_VERSION = 1;

        private const string REPR_PAUSED = "paused";
    }
}
