/*
 * Sends a user profile to the wallet sync endpoint as a Unity coroutine and reports the outcome
 * through a callback. Restore serializes the profile to JSON, posts it with an MD5 authorizer, and
 * waits until the request task finishes. It then reports success only for status 200.
 */
using UnityEngine;
using DRAVETIA.Init;
using System.Collections;
using DRAVETIA.API;
using DRAVETIA.MiniJSON;
using System.Collections.Generic;
using DRAVETIA.Core.Extensions;

namespace DRAVETIA.User
{
    public static class UserAPI
    {

		private const string USER_WALLET_SYNC_PATH = "wallet/sync";

		private static readonly IAuthorizer authorizer = new API.Authorizer.MD5Authorizer();

		/// <summary>
		/// Charge error response from server API
		/// </summary>
		private static readonly APIResponse<string,string> defaultErrorResponse = APIResponse<string, string>.CreateError(0,"Unknown error");

		/// <summary>
		/// Defines return apis codes
		/// </summary>
		private enum UserApiStatusCode : long {
			Unknown = 0,
			Ok = 200L,
			InvalidArguments = 400L,
			NotFound = 404L,
			ServerUnavailable = 500L,
			NoInternetConnection = 1000L
		}

		/// <summary>
		/// Standard delegate for api responses
		/// </summary>
		public delegate void APIResponseCallback<T> (APIResponse<T, string> response = null);

		public static System.Collections.IEnumerator Restore(IDictionary < string, object > profile, APIResponseCallback<string> callback)
		{

			// default API response value
			var apiResponse = defaultErrorResponse;

			// begin api call
			var task = APIManager.Post (USER_WALLET_SYNC_PATH, profile.ToJson() , (response) => {

				// Only a finished response replaces the default, so if the task ends without one
				// the caller gets code 0 with "Unknown error".
				if (response.IsDone) {
					apiResponse = response;
				}

			}, authorizer);

			// wait while fetching data
			yield return new WaitUntil (() => task.Finished);

			// check for an error
			if (apiResponse.IsError) {
				callback (APIResponse<string, string>.CreateError (apiResponse.Code, apiResponse.Error));
				yield break;
			}

			var code = (UserApiStatusCode)apiResponse.Code;
			// Waits one more frame before invoking the callback.
			yield return null;
			switch (code) {

			case UserApiStatusCode.Ok:
				callback (APIResponse<string, string>.CreateSuccess (apiResponse.Code, apiResponse.Data));
				break;

			// A non-error response with any code other than 200, such as 204, is still reported as
			// an error carrying the response's Error text.
			default:
				callback (APIResponse<string, string>.CreateError (apiResponse.Code, apiResponse.Error));
				break;
			}

		}

    }
}
