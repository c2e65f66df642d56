using DRAVETIA.Core;
using DRAVETIA.Core.Extensions;
using DRAVETIA.Core.Generic;

namespace DRAVETIA.API
{
    /// <summary>
    /// Represents an API response with the corresponding payload and HTTP status code
    /// </summary>
    /// <typeparam name="T">Payload data type</typeparam>
    public class APIResponse<T> : TaskEnumeratorStatus<T>
    {
        /// <summary>
        /// A active progress state. Should be yielded when waiting for async responses
        /// </summary>
        public static readonly APIResponse<T> Active = new APIResponse<T>(TaskEnumeratorState.Active);
        /// <summary>
        /// An unknown code.
        /// </summary>
        public const long UNKNOWN_CODE = -1;
        /// <summary>
        /// A canceled progress state. Should be yielded when the Task has been canceled.
        /// Usually not used with async responses.
        /// </summary>
        public static readonly APIResponse<T> Canceled = new APIResponse<T>(TaskEnumeratorState.Canceled);
        /// <summary>
        /// A success progress state. Should be yielded when async responses are completed.
        /// The response code is set to UNKNOWN_CODE, because there is no information on how
        /// the response has been done (ie. GET, POST, ...).
        /// </summary>
        public static readonly APIResponse<T> Success = new APIResponse<T>(TaskEnumeratorState.Success);

        /// <summary>
        /// The HTTP status code. It is UNKNOWN_CODE (-1) for the shared static states and 0 for
        /// CreateActive and CreateCanceled.
        /// </summary>
        private readonly long _code;
        /// <summary>
        /// The HTTP status code
        /// </summary>
        public long Code { get { return _code; } }

        /// <summary>
        /// Private, so instances come only from the static fields and the Create methods.
        /// </summary>
        private APIResponse(TaskEnumeratorState state, long code = UNKNOWN_CODE, T payload = default(T), object error = null) : base(state, payload, error)
        {
            _code = code;
        }
        /// <summary>
        /// Sets the progression value
        /// </summary>
        /// <param name="progress"></param>
        /// <returns></returns>
        public APIResponse<T> SetProgress(float progress)
        {
            // Active is shared by every caller, so progress set on it is seen by all of them. The
            // value is still applied after the warning.
            if (this == Active)
            {
                Logger.LogWarning("Setting progression on static Active instance is highly discouraged !");
            }

            _progress = progress;
            return this;
        }
        /// <summary>
        /// Sets the given property or replaces its value if the property with the same key is already set.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public APIResponse<T> SetProperty(object key, object value)
        {
            // Returns this, so calls can be chained onto a Create method.
            _properties[key] = value;
            return this;
        }
        /// <summary>
        /// Creates a new active progress state. Usefull when yielding this object multiple times without having many instances of it.
        /// </summary>
        /// <returns>An active APIResponse object</returns>
        public static APIResponse<T> CreateActive()
        {
            // Code 0 here, while the static Active keeps UNKNOWN_CODE. A fresh instance can take
            // SetProgress without touching shared state.
            return new APIResponse<T>(TaskEnumeratorState.Active, 0);
        }
        /// <summary>
        /// Creates a new Success progress state with the given code and payload.
        /// </summary>
        /// <param name="code">The HTTP status code</param>
        /// <param name="payload">The web response body, or converted body</param>
        /// <returns>A success APIResponse object</returns>
        public static APIResponse<T> CreateSuccess(long code, T payload)
        {
            return new APIResponse<T>(TaskEnumeratorState.Success, code, payload);
        }
        /// <summary>
        /// Creates a new Error progress state with the given code and error.
        /// </summary>
        /// <param name="code">The HTTP status code</param>
        /// <param name="error">The error description as an object</param>
        /// <returns>An error APIResponse object.</returns>
        public static APIResponse<T> CreateError(long code, object error)
        {
            // On error the payload is always default(T). Only the error object carries
            // information.
            return new APIResponse<T>(TaskEnumeratorState.Error, code, default(T), error);
        }
        /// <summary>
        /// Creates a new Canceled progress state.
        /// </summary>
        /// <returns>A canceled APIResponse object.</returns>
        public static APIResponse<T> CreateCanceled()
        {
            // Code 0, unlike the static Canceled, which keeps UNKNOWN_CODE.
            return new APIResponse<T>(TaskEnumeratorState.Canceled, 0);
        }
    }

    /// <summary>
    /// Represents an API response with the corresponding payload, error and progression
    /// </summary>
    /// <typeparam name="T">The payload data type. Can be of type object</typeparam>
    /// <typeparam name="V">The error data type. Can be of type object</typeparam>
    public class APIResponse<T, V> : TaskEnumeratorStatus<T, V>
    {
        /// <summary>
        /// A active progress state. Should be yielded when waiting for async responses
        /// </summary>
        public static readonly APIResponse<T, V> Active = new APIResponse<T, V>(TaskEnumeratorState.Active);
        /// <summary>
        /// An unknown code.
        /// </summary>
        public const long UNKNOWN_CODE = -1;
        /// <summary>
        /// A canceled progress state. Should be yielded when the Task has been canceled.
        /// Usually not used with async responses.
        /// </summary>
        public static readonly APIResponse<T, V> Canceled = new APIResponse<T, V>(TaskEnumeratorState.Canceled);
        /// <summary>
        /// A success progress state. Should be yielded when async responses are completed.
        /// The response code is set to UNKNOWN_CODE, because there is no information on how
        /// the response has been done (ie. GET, POST, ...).
        /// </summary>
        public static readonly APIResponse<T, V> Success = new APIResponse<T, V>(TaskEnumeratorState.Success);

        private readonly long _code;
        /// <summary>
        /// The HTTP status code
        /// </summary>
        public long Code { get { return _code; } }

        /// <summary>
        /// Same rules as APIResponse&lt;T&gt;, but the error is typed as V instead of object.
        /// </summary>
        private APIResponse(TaskEnumeratorState state, long code = UNKNOWN_CODE, T payload = default(T), V error = default(V)) : base(state, payload, error)
        {
            _code = code;
        }

        /// <summary>
        /// Sets the progression value
        /// </summary>
        /// <param name="progress"></param>
        /// <returns></returns>
        public APIResponse<T, V> SetProgress(float progress)
        {
            // Active is shared by every caller, so progress set on it is seen by all of them. The
            // value is still applied after the warning.
            if (this == Active)
            {
                Logger.LogWarning("Setting progression on static Active instance is highly discouraged !");
            }

            _progress = progress;
            return this;
        }
        /// <summary>
        /// Sets the given property or replaces its value if the property with the same key is already set.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public APIResponse<T, V> SetProperty(object key, object value)
        {
            _properties[key] = value;
            return this;
        }
        /// <summary>
        /// Creates a new active progress state. Usefull when yielding this object multiple times without having many instances of it.
        /// </summary>
        /// <returns>An active APIResponse object</returns>
        public static APIResponse<T, V> CreateActive()
        {
            // Code 0 here, while the static Active keeps UNKNOWN_CODE.
            return new APIResponse<T, V>(TaskEnumeratorState.Active, 0);
        }
        /// <summary>
        /// Creates a new Success progress state with the given code and payload.
        /// </summary>
        /// <param name="code">The HTTP status code</param>
        /// <param name="payload">The web response body, or converted body</param>
        /// <returns>A success APIResponse object</returns>
        public static APIResponse<T, V> CreateSuccess(long code, T payload)
        {
            return new APIResponse<T, V>(TaskEnumeratorState.Success, code, payload);
        }
        /// <summary>
        /// Creates a new Error progress state with the given code and error.
        /// </summary>
        /// <param name="code">The HTTP status code</param>
        /// <param name="error">The error description</param>
        /// <returns>An error APIResponse object.</returns>
        public static APIResponse<T, V> CreateError(long code, V error)
        {
            // On error the payload is always default(T).
            return new APIResponse<T, V>(TaskEnumeratorState.Error, code, default(T), error);
        }
        /// <summary>
        /// Creates a new Canceled progress state.
        /// </summary>
        /// <returns>A canceled APIResponse object.</returns>
        public static APIResponse<T, V> CreateCanceled()
        {
            // Code 0, unlike the static Canceled, which keeps UNKNOWN_CODE.
            return new APIResponse<T, V>(TaskEnumeratorState.Canceled, 0);
        }
    }
}
