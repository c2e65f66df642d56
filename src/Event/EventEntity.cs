using System.Collections.Generic;
using DRAVETIA.API;
using DRAVETIA.API.Authorizer;
using DRAVETIA.Core.Extensions;

namespace DRAVETIA.Event
{
    /// <summary>
    /// An event's parameters by name.
    /// </summary>
    public sealed class Params : Dictionary<string, object>
    {
    }

    /// <summary>
    /// An event: its name, version, client timestamp and params, sent to the API server's events path.
    /// </summary>
    /// <typeparam name="T">the event's own type</typeparam>
    public abstract class EventEntity<T> where T : EventEntity<T>
    {
        private const string EVENTS_API_PATH = "events";

        private const string
            KEY_NAME = "name",
            KEY_VERSION = "version",
            KEY_TIMESTAMP = "ts",
            KEY_PARAMS = "params";

        private static readonly IAuthorizer authorizer = new MD5Authorizer();

        private readonly string name;
        private readonly int timestamp;
        private readonly Dictionary<string, object> parameters;

        protected EventEntity(string name) : this(name, (IDictionary<string, object>)null) { }

        protected EventEntity(string name, Params parameters) : this(name, (IDictionary<string, object>)parameters) { }

        protected EventEntity(string name, IDictionary<string, object> dictionary)
        {
            this.name = name;
            timestamp = CytaTo.ClientTimestamp().ToUnixFormatInt32();
            parameters = dictionary == null ? new Dictionary<string, object>() : new Dictionary<string, object>(dictionary);
        }

        /// <summary>
        /// The version of the event's format.
        /// </summary>
        protected abstract int Version { get; }

        /// <summary>
        /// Adds a param, or replaces its value.
        /// </summary>
        protected void AddParam(string key, object value)
        {
            parameters[key] = value;
        }

        /// <summary>
        /// Gets the dictionary representation.
        /// </summary>
        public IDictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                { KEY_NAME, name },
                { KEY_VERSION, Version },
                { KEY_TIMESTAMP, timestamp },
                { KEY_PARAMS, parameters }
            };
        }

        /// <summary>
        /// Gets the json representation.
        /// </summary>
        public string ToJson()
        {
            return ToDictionary().ToJson();
        }

        /// <summary>
        /// Sends the event; before the SDK has started it is logged and dropped.
        /// </summary>
        public void Send()
        {
            if (!CytaTo.Instance.SdkStarted)
            {
                Logger.LogWarning("EventEntity.Send: the event " + name + " was dropped. You must first start the SDK via the StartSDK method.");
                return;
            }
            APIManager.Post(EVENTS_API_PATH, ToJson(), (response) =>
            {
                if (response.IsDone && response.Code != 200)
                {
                    Logger.LogWarning("EventEntity.Send: the event " + name + " was not accepted: " + response.Code + " " + response.Error);
                }
            }, authorizer);
        }
    }
}
