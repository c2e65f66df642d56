using System;

namespace DRAVETIA.Event.Internal
{
    internal class EventSdkStarted : EventEntity<EventSdkStarted>
    {
        internal EventSdkStarted() : base("sdkStarted") { }

        protected override int Version => EVENT_VERSION;

        private const int EVENT_VERSION = 1;
    }

    internal class EventSdkStopped : EventEntity<EventSdkStopped>
    {
        internal EventSdkStopped() : base("sdkStopped") { }

        protected override int Version => EVENT_VERSION;

        private const int EVENT_VERSION = 1;
    }

    internal class EventSdkPaused : EventEntity<EventSdkPaused>
    {
        internal EventSdkPaused(bool paused) : base("sdkPaused")
        {
            AddParam(REPR_PAUSED, paused);
        }

        protected override int Version => EVENT_VERSION;

        private const int EVENT_VERSION = 1;

        private const string REPR_PAUSED = "paused";
    }
}
