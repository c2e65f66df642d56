/*
 * Error event that always carries a fixed service name and is filled through chainable setters.
 * Each setter adds one parameter and returns the same instance, so the calls can end with Send.
 */
using System;

namespace DRAVETIA.Event.Internal
{
    internal class EventErrorCreated : EventEntity<EventErrorCreated>
    {
        internal EventErrorCreated() : base(EventName.ERROR_CREATED)
        {
            AddParam(REPR_SERVICE, "FRUnitySDK");
        }

        protected override int Version => EVENT_VERSION;

        internal EventErrorCreated SetCode(int code)
        {
            AddParam(REPR_CODE, code);
            return this;
        }

        internal EventErrorCreated SetSeverity(Severity severity)
        {
            // Sent as the lower-case enum name; for example, Severity.ERROR becomes "error".
            AddParam(REPR_SEVERITY, severity.ToString().ToLower());
            return this;
        }

        internal EventErrorCreated SetMessage(string message)
        {
            AddParam(REPR_MESSAGE, message);
            return this;
        }

        internal EventErrorCreated SetEventSource(string eventSource)
        {
            AddParam(REPR_EVENT_SOURCE, eventSource);
            return this;
        }

        internal EventErrorCreated SetException(string exception)
        {
            AddParam(REPR_EXCEPTION, exception);
            return this;
        }

        /// <summary>
        /// The numbers rise with seriousness, but SetSeverity sends only the names.
        /// </summary>
        internal enum Severity
        {
            DEBUG = 0,
            INFO = 1,
            WARNING = 2,
            ERROR = 3
        }

        private const int EVENT_VERSION = 1;

        internal const string
            REPR_CODE = "code",
            REPR_SEVERITY = "severity",
            REPR_MESSAGE = "message",
            REPR_SERVICE = "service",
            REPR_EVENT_SOURCE = "event_source",
            REPR_EXCEPTION = "exception";
    }
}
