using UnityEngine;
using DRAVETIA.Init;
using System.Collections;
using DRAVETIA.API;

namespace DRAVETIA.Init
{
    /// <summary>
    /// FR API for initialization
    /// </summary>
    public static class InitAPI
    {
        /// <summary>
        /// Api path for initialization
        /// </summary>
        private const string INIT_SERVICE_PATH = "init";

        /// <summary>
        /// Charge error response from server API
        /// </summary>
        private static readonly APIResponse<string, string> defaultErrorResponse =
            APIResponse<string, string>.CreateError(0, "Unknown error");

        /// <summary>
        /// Defines return apis codes
        /// </summary>
        private enum InitApiStatusCode : long
        {
            Unknown = 0,
            Ok = 200L,
            InvalidArguments = 400L,
            NotFound = 404L,
            ServerUnavailable = 500L,
            NoInternetConnection = 1000L
        }
        private static readonly IAuthorizer authorizer = new API.Authorizer.MD5Authorizer();

        /// <summary>
        /// Standard delegate for api responses
        /// </summary>
        public delegate void APIResponseCallback<T> (APIResponse<T, string> response = null);

        /// <summary>
        /// perfoms the http call to the sdk init api
        /// </summary>
        /// <param name="callback">results handler</param>
        /// <returns>IEnumerator for the web request</returns>
        public static IEnumerator InitService (APIResponseCallback<string> callback)
        {

            // default API response value
            APIResponse<string, string> apiResponse = defaultErrorResponse;

            // begin api call
            var task =  APIManager.Get (INIT_SERVICE_PATH, delegate(APIResponse<string, string> response) {
                // Only a finished response replaces the default, so an unfinished one reports code
                // 0 with "Unknown error".
                if (response.IsDone) {
                    apiResponse = response;
                }
            }, authorizer);

            // wait while fetching data
            yield return new WaitUntil (() => task.Finished);

            // check for an error
            if (apiResponse.IsError) {
                // Rebuilt as a new error carrying the same code and message.
                callback (APIResponse<string, string>.CreateError (apiResponse.Code, apiResponse.Error));
                yield break;
            }

            // Casting a long to the enum never fails; unlisted codes go to the default branch.
            var code = (InitApiStatusCode)apiResponse.Code;
            // Waits one frame before calling back.
            yield return null;
            switch (code) {

            case InitApiStatusCode.Ok:
                callback (APIResponse<string, string>.CreateSuccess (apiResponse.Code, apiResponse.Data));
                break;

            // Every code other than 200, including other 2xx codes, is reported as an error.
            default:
                callback (APIResponse<string, string>.CreateError (apiResponse.Code, apiResponse.Error));
                break;
            }
        }
    }
}
