using System.Collections.Generic;

namespace DRAVETIA.Event
{
    /// <summary>
    /// Generic event that can be used to build any event.
    /// </summary>
    public sealed class EventBasic : EventEntity<EventBasic>
    {
        private const int DEFAULT_EVENT_VERSION = 1;

        public EventBasic(string name) : base(name) { }
        public EventBasic(string name, Params parameters) : base(name, parameters) { }
        public EventBasic(string name, IDictionary<string, object> dictionary) : base(name, dictionary) { }

        /// <summary>
        /// Every generic event reports version 1 whatever its name.
        /// </summary>
        protected override int Version => DEFAULT_EVENT_VERSION;

    }
}
