/*
 * Builds and sends JSON HTTP requests to the configured API server. The public Get, Post and Put
 * overloads only pick the HTTP method and forward their arguments to Execute. Execute assembles an
 * APIRequest through its builder and sends it. Host and timeout are read from the shared settings
 * on every call, so a change to those settings applies to the next request. An authorizer passed
 * with a call takes precedence over the global one set through SetAuthorizer.
 */
using System;
using System.Collections.Generic;

namespace DRAVETIA.API
{
    public static class APIManager
    {
        /// <summary>
        /// Expression-bodied, so the URL is read from CytaTo.Instance.Settings at each request
        /// rather than kept here.
        /// </summary>
        private static string APIServerURL => CytaTo.Instance.Settings.APIServerURL;

        private static int Timeout => CytaTo.Instance.Settings.HttpRequestCollectTimeoutSeconds;

        /// <summary>
        /// Global fallback for requests that pass no authorizer; while it is null, such requests
        /// get no authorizer set on their builder.
        /// </summary>
        private static IAuthorizer Authorizer;

        /// <summary>
        /// Sets the global authorizer for all requests.
        /// </summary>
        /// <param name="authorizer">Authorizer.</param>
        public static void SetAuthorizer(IAuthorizer authorizer)
        {
            Authorizer = authorizer;
        }

        /// <summary>
        /// Removes the global authorizer for all requests.
        /// </summary>
        public static void ClearAuthorizer()
        {
            Authorizer = null;
        }

        public static APITask Get(string path, APIRequest.StateChangeHandle stateChangeHandler, IAuthorizer authorizer = null)
        {
            return Execute(APIMethod.GET, path, stateChangeHandler: stateChangeHandler, authorizer: authorizer);
        }

        public static APITask Get(string path,
            Dictionary<string, string> parameters, APIRequest.StateChangeHandle stateChangeHandler,
            IAuthorizer authorizer = null)
        {
            return Execute(APIMethod.GET, path, parameters: parameters, stateChangeHandler: stateChangeHandler, authorizer: authorizer);
        }

        public static APITask Post(string path, string body, APIRequest.StateChangeHandle stateChangeHandler, IAuthorizer authorizer = null)
        {

            return Execute(APIMethod.POST, path, body, stateChangeHandler: stateChangeHandler, authorizer: authorizer);
        }
        /// <summary>
        /// Arguments are passed by position here, matching Execute's parameter order after the
        /// method.
        /// </summary>
        public static APITask Post(string path, string body, Dictionary<string, string> parameters, APIRequest.StateChangeHandle stateChangeHandler, IAuthorizer authorizer = null)
        {
            return Execute(APIMethod.POST, path, body, parameters, stateChangeHandler, authorizer);
        }

        public static APITask Put(string path, string body, APIRequest.StateChangeHandle stateChangeHandler, IAuthorizer authorizer = null)
        {
            return Execute(APIMethod.PUT, path, body, stateChangeHandler: stateChangeHandler, authorizer: authorizer);
        }

        public static APITask Put(string path, string body,
            Dictionary<string, string> parameters, APIRequest.StateChangeHandle stateChangeHandler,
            IAuthorizer authorizer = null)
        {
            return Execute(APIMethod.PUT, path, body, parameters, stateChangeHandler, authorizer);
        }

        private static APITask Execute(APIMethod method, string path, string body = null,
            Dictionary<string, string> parameters = null,
            APIRequest.StateChangeHandle stateChangeHandler = null, IAuthorizer authorizer = null)
        {
            // The Content-Type header is added to every request, including GETs that carry no
            // body.
            var requestBuilder = APIRequest.Builder()
                .SetMethod(method)
                .SetHost(APIServerURL)
                .SetPath(path)
                .SetTimeout(Timeout)
                .AddHeader("Content-Type", "application/json");

            // Each optional part is applied only when it is non-null; otherwise it is never set on
            // the builder.
            if (body != null)
            {
                requestBuilder.SetBody(body);
            }
            if (parameters != null)
            {
                requestBuilder.SetParameters(parameters);
            }
            if (stateChangeHandler != null)
            {
                requestBuilder.SetStateChangeHandler(stateChangeHandler);
            }
            // Example: with a global authorizer G set, Get(path, handler) uses G, while Get(path,
            // handler, a) uses a and leaves G unchanged.
            if (authorizer != null)
            {
                requestBuilder.SetAuthorizer(authorizer);
            }
            else if (Authorizer != null)
            {
                requestBuilder.SetAuthorizer(Authorizer);
            }
            // The APITask produced by Send is handed straight back to the caller.
            return requestBuilder.Build().Send();
        }
    }
}
