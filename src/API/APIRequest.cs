/*
 * Describes one HTTP call as a fixed request made through the nested builder, then runs it as an
 * iterator that a task steps through. Build checks that a host, a method and a positive timeout
 * are set, then copies the builder's state into the request. Send wraps a new run of that iterator
 * in an APITask. The iterator adds an authorization header if an authorizer is set, yields an
 * active status, sends the request with UnityWebRequest, and yields the same status with new
 * progress until the request is done. It then yields a new success or error response, and the
 * state-change handler receives every status yielded.
 */
using DRAVETIA.Core;
using DRAVETIA.Core.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace DRAVETIA.API
{
    public sealed class APIRequest
    {
        /// <summary>
        /// Joins host and path with one slash, which is why SetPath strips a leading slash from the
        /// path.
        /// </summary>
        const string URL_FORMAT = "{0}/{1}";
        const string PARAMS_FORMAT = "{0}={1}";
        /// <summary>
        /// Header name under which the token from the authorizer is sent.
        /// </summary>
        const string AUTHORIZER_HEADER = "x-fr-authorizer";

        /// <summary>
        /// Receives each status the request yields: the active status, its progress updates, and
        /// the final success or error.
        /// </summary>
        public delegate void StateChangeHandle(APIResponse<string, string> apiResponse);

        public readonly IAuthorizer Authorizer;
        public readonly APIMethod Method;
        public readonly string Host;
        public readonly string Path;
        public readonly string Body;
        /// <summary>
        /// Null when no headers were added and no authorizer is set; created empty when an
        /// authorizer is set so that AuthorizeRequest can add to it.
        /// </summary>
        public readonly Dictionary<string, string> Headers;
        public readonly Dictionary<string, string> Parameters;
        /// <summary>
        /// Passed to UnityWebRequest.timeout; Build guarantees it is greater than zero.
        /// </summary>
        public readonly int Timeout;
        internal readonly StateChangeHandle StateChangeHandler;

        /// <summary>
        /// Only Build calls this, after its checks, so Method.Value cannot throw here.
        /// </summary>
        private APIRequest(APIRequesBuilder builder)
        {
            Host = builder.Host;
            Method = builder.Method.Value;
            Path = builder.Path;
            Body = builder.Body;
            Timeout = builder.Timeout;

            if (builder.Authorizer != null)
            {
                Authorizer = builder.Authorizer;
            }

            if (builder.Headers != null)
            {
                // Copies the dictionaries so builder calls made after Build do not change this
                // request.
                Headers = new Dictionary<string, string>(builder.Headers);
            }
            else if (Authorizer != null)
            {
                Headers = new Dictionary<string, string>();
            }

            if (builder.Parameters != null)
            {
                Parameters = new Dictionary<string, string>(builder.Parameters);
            }

            if (builder.StateChangeHandler != null)
            {
                StateChangeHandler = builder.StateChangeHandler;
            }
            else
            {
                // A no-op default lets Coroutine invoke the handler without null checks.
                StateChangeHandler = (apiResponse) => { /* no op set listener method*/ };
            }
        }

        public APITask Send()
        {
            return new APITask(this);
        }

        internal IEnumerator<APIResponse<string, string>> Coroutine()
        {
            // One status instance is reused for the start and for all progress updates; the final
            // result is a separate instance.
            APIResponse<string, string> status = APIResponse<string, string>.CreateActive();
            // Adds the authorization header before the web request is set up below, which is where
            // Headers is copied into it.
            AuthorizeRequest();
            StateChangeHandler.Invoke(status);
            yield return status;

            // The using block disposes the web request only after the final yield, once the
            // enumerator is advanced past it or disposed.
            using (var www = new UnityWebRequest())
            {
                www.url = BuildRequestURL();
                // The "F" format gives the enum member's name, for example POST, as the HTTP verb.
                www.method = Method.ToString("F");
                www.downloadHandler = new DownloadHandlerBuffer();
                // With no body, no upload handler is attached and the body is sent as its UTF-8
                // bytes otherwise.
                if (!string.IsNullOrEmpty(Body))
                {
                    www.uploadHandler = new UploadHandlerRaw(Body.ToByteArray());
                }
                if (Headers != null && Headers.Count > 0)
                {
                    foreach (var header in Headers)
                    {
                        www.SetRequestHeader(header.Key, header.Value);
                    }
                }
                www.timeout = Timeout;

                Logger.LogInfo(string.Format("{0} {1}\n\n{2}\n", www.method, www.url, Body));

                var sender = www.Send();// start sending

                // Yields once per step while the request is in flight, reporting the send
                // operation's progress on the reused status.
                while (!www.isDone)
                {
                    StateChangeHandler.Invoke(status.SetProgress(sender.progress));
                    yield return status;
                }

                // Error responses carry the response code and the error text; successes carry the
                // code and the downloaded body as text.
                if (www.isError)
                {
                    status = APIResponse<string, string>.CreateError(www.responseCode, www.error);
                }
                else
                {
                    status = APIResponse<string, string>.CreateSuccess(www.responseCode, www.downloadHandler.text);
                }

                // A consumer waiting on the task reads the result from this last yield.
                StateChangeHandler.Invoke(status);
                yield return status;
            }
        }

        /// <summary>
        /// Builds the token over the full request URL and the body, so both must be final before
        /// Coroutine starts.
        /// </summary>
        private void AuthorizeRequest()
        {
            if (Authorizer != null)
            {
                string key = Authorizer.BuildToken(BuildRequestURL(), Body);
                Logger.LogDebug("AuthorizeKey built");
                // Add throws if Headers already holds this key, including when the same request's
                // coroutine runs a second time.
                Headers.Add(AUTHORIZER_HEADER, key);
            }
        }

        private string BuildRequestURL()
        {
            string url = string.Format(URL_FORMAT, Host, Path);

            if (Parameters != null && Parameters.Count > 0)
            {
                url += "?";
                int paramCount = 0;
                foreach (var param in Parameters)
                {
                    // Keys and values are percent-escaped; a null value becomes an empty value, as
                    // in "a=".
                    url += string.Format(PARAMS_FORMAT, Uri.EscapeDataString(param.Key), Uri.EscapeDataString(param.Value ?? string.Empty));

                    // Adds "&" between pairs but not after the last one.
                    if (++paramCount < Parameters.Count)
                    {
                        url += "&";
                    }
                }
            }

            return url;
        }

        public static APIRequesBuilder Builder()
        {
            return new APIRequesBuilder();
        }

        /// <summary>
        /// Collects request settings through chained setters that each return this builder; every
        /// Build copies the dictionaries into a new request.
        /// </summary>
        public sealed class APIRequesBuilder
        {
            internal IAuthorizer Authorizer { get; private set; }
            internal string Body { get; private set; }
            internal Dictionary<string, string> Headers { get; private set; }
            internal string Host { get; private set; }
            /// <summary>
            /// Nullable so Build can tell whether SetMethod was called; otherwise the enum's
            /// default would read as GET.
            /// </summary>
            internal APIMethod? Method { get; private set; }
            internal Dictionary<string, string> Parameters { get; private set; }
            internal string Path { get; private set; }
            /// <summary>
            /// Stays 0 unless SetTimeout is called, so Build rejects a builder without a timeout.
            /// </summary>
            internal int Timeout { get; private set; }
            internal StateChangeHandle StateChangeHandler { get; private set; }

            internal APIRequesBuilder() { }

            /// <summary>
            /// Adds or replaces one header; empty names or values throw, and the dictionary is
            /// created on first use.
            /// </summary>
            public APIRequesBuilder AddHeader(string headerKey, string headerValue)
            {
                if (string.IsNullOrEmpty(headerKey))
                {
                    throw new ArgumentNullException("headerKey", "Header name cannot be null.");
                }
                else if (string.IsNullOrEmpty(headerValue))
                {
                    throw new ArgumentNullException("headerValue", "Header value cannot be null.");
                }
                if (Headers == null)
                {
                    Headers = new Dictionary<string, string>();
                }
                Headers[headerKey] = headerValue;
                return this;
            }

            /// <summary>
            /// Adds or replaces one query parameter under the same rules as AddHeader.
            /// </summary>
            public APIRequesBuilder AddParameter(string paramName, string paramValue)
            {
                if (string.IsNullOrEmpty(paramName))
                {
                    throw new ArgumentNullException("paramName", "Param name cannot be null.");
                }
                else if (string.IsNullOrEmpty(paramValue))
                {
                    throw new ArgumentNullException("paramValue", "Param value cannot be null.");
                }
                if (Parameters == null)
                {
                    Parameters = new Dictionary<string, string>();
                }
                Parameters[paramName] = paramValue;
                return this;
            }

            /// <summary>
            /// Catches a builder whose SetHost was never called; Path may stay unset and then
            /// becomes empty in the URL.
            /// </summary>
            public APIRequest Build()
            {
                if (string.IsNullOrEmpty(Host))
                {
                    throw new ArgumentException("Invalid Host in APIRequestBuilder. Expected non empty string");
                }
                if (Method == null)
                {
                    throw new ArgumentException("Invalid Host in APIRequestBuilder. Expected non empty string");
                }
                if (Timeout <= 0)
                {
                    throw new ArgumentException("Invalid Timeout in APIRequestBuilder. Expected int greater than zero");
                }

                return new APIRequest(this);
            }

            public APIRequesBuilder SetAuthorizer(IAuthorizer authorizer)
            {
                Authorizer = authorizer;
                return this;
            }

            public APIRequesBuilder SetBody(string body)
            {
                Body = body;
                return this;
            }

            /// <summary>
            /// Replaces any headers added earlier with a copy of the given dictionary; a null
            /// argument throws from the Dictionary constructor.
            /// </summary>
            public APIRequesBuilder SetHeaders(Dictionary<string, string> headers)
            {
                Headers = new Dictionary<string, string>(headers);
                return this;
            }

            public APIRequesBuilder SetHost(string host)
            {
                if (string.IsNullOrEmpty(host))
                {
                    throw new ArgumentException("Invalid Host value. Expected a non empty string");
                }

                Host = host;
                return this;
            }

            public APIRequesBuilder SetMethod(APIMethod method)
            {
                Method = method;
                return this;
            }

            /// <summary>
            /// A null handler is replaced by a no-op when the request is built.
            /// </summary>
            public APIRequesBuilder SetStateChangeHandler(StateChangeHandle stateChangeHandler)
            {
                StateChangeHandler = stateChangeHandler;
                return this;
            }

            /// <summary>
            /// Removes one leading slash because the URL format inserts one; "/v1/items" becomes
            /// "v1/items", while "//v1" keeps one slash.
            /// </summary>
            public APIRequesBuilder SetPath(string path)
            {
                if (string.IsNullOrEmpty(path))
                {
                    throw new ArgumentException("Invalid Path value. Expected a non empty string");
                }
                else if (path.StartsWith("/", StringComparison.Ordinal))
                {
                    path = path.Substring(1);
                }
                Path = path;
                return this;
            }

            /// <summary>
            /// Replaces any parameters added earlier with a copy of the given dictionary.
            /// </summary>
            public APIRequesBuilder SetParameters(Dictionary<string, string> parameters)
            {
                Parameters = new Dictionary<string, string>(parameters);
                return this;
            }

            /// <summary>
            /// Not checked here; Build rejects values of zero or less.
            /// </summary>
            public APIRequesBuilder SetTimeout(int timeout)
            {
                Timeout = timeout;
                return this;
            }
        }
    }
}
