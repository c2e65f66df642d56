#region using

using System.Collections;
using System.Collections.Generic;
using DRAVETIA.API;
using DRAVETIA.API.Authorizer;
using DRAVETIA.Core;

using UnityEngine;

#endregion using

namespace DRAVETIA.Leaderboard {
	/// <summary>
	/// Leaderboard API class.
	/// </summary>
	public static class LeaderboardAPI {
		#region constants

		/// <summary>
		/// The leaderboard config api path.
		/// </summary>
		private const string LEADERBOARD_CONFIG_API_PATH = "leaderboard/";

		/// <summary>
		/// The leaderboard score API path.
		/// </summary>
		private const string LEADERBOARD_SCORE_API_PATH = "leaderboard/score/";

		/// <summary>
		/// The leaderboard score user leaderboard api path.
		/// </summary>
		private const string LEADERBOARD_SCORE_ID_API_PATH = "leaderboard/score/{0}";

		/// <summary>
		/// The leaderboard param gamekey constant.
		/// </summary>
		private const string LEADERBOARD_PARAM_GAMEKEY = "game_key";

		/// <summary>
		/// The leaderboard param CytaToUserId constant.
		/// </summary>
		private const string LEADERBOARD_PARAM_FR_USER_ID = "fr_user_id";

        #endregion constants

		#region enums

		/// <summary>
		/// Http Result enum.
		/// </summary>
		private enum LeaderboardApiStatusCode
        : long {

			/// <summary>
			/// Unknown error status code enum.
			/// </summary>
			Unknown = 0,
            
			/// <summary>
			/// The Ok get status code enum.
			/// </summary>
			Ok = 200,

			/// <summary>
			/// The Invalid arguments status code enum.
			/// </summary>
			InvalidArguments = 400,

			/// <summary>
			/// The NotFound status code enum.
			/// </summary>
			NotFound = 404,

			/// <summary>
			/// The Server Unavailable status code enum.
			/// </summary>
			ServerUnavailable = 500,

			/// <summary>
			/// The NoInternetConnection.
			/// </summary>
			NoInternetConnection = 1000
        }

		#endregion enums

		#region delegates

		/// <summary>
		/// The response callback.
		/// </summary>
		/// <param name="response">The api response</param>
		public delegate void APIResponseCallback<T> ( APIResponse<T, string> response = null );

		#endregion delegates

		#region variables

		/// <summary>
		/// Game Key property.
		/// </summary>
		private static string GameKey => SingletonBehaviour<CytaTo>.Instance.GameKey;

		/// <summary>
		/// The saved scores queue.
		/// </summary>
		private static FileQueue<LeaderboardScoreUpdate> queueScore =
			new FileQueue<LeaderboardScoreUpdate> ( "leaderboardScore" );

		/// <summary>
		/// Default error response.
		/// </summary>
		private static readonly APIResponse<string, string> defaultErrorResponse =
			APIResponse<string, string>.CreateError ( 0, "Unknown error" );

		/// <summary>
		/// The  authorizer.
		/// </summary>
		private static readonly IAuthorizer authorizer = new MD5Authorizer ();

		/// <summary>
		/// Indicates if the score is being sent.
		/// </summary>
		private static bool SendingScores = false;

		#endregion variables

		#region methods

		/// <summary>
		/// Clears the saved scores.
		/// </summary>
		public static void ClearSavedScores () {
			queueScore.Clear ();
		}

		/// <summary>
		/// Gets the available leaderboards.
		/// </summary>
		/// <returns>The available leaderboards.</returns>
		/// <param name="callback">Callback with the Leaderboard config list.</param>
		public static IEnumerator GetAvailableLeaderboards ( APIResponseCallback<LeaderboardConfigList> callback ) {
			// Every public request first resends scores queued by earlier failed saves, and this
			// coroutine waits for that pass to end.
			yield return SendScoresBatch ();

			// Stays the default error (code 0) unless the request callback reports IsDone, so an
			// unfinished result takes the error branch below.
			APIResponse<string, string> apiResponse = defaultErrorResponse;

			APITask task = APIManager.Get ( LEADERBOARD_CONFIG_API_PATH,
				new Dictionary<string, string> {
					{ LEADERBOARD_PARAM_GAMEKEY, GameKey }
				},
				( result ) => {
					if ( result.IsDone ) {
						apiResponse = result;
					}
				},
				authorizer );
			// The callback assigns apiResponse; reading it before Finished would see the default
			// error.
			yield return new WaitUntil ( () => { return task.Finished; } );

			// Transport errors are passed on with the raw code and message; only non-error results
			// reach the status switch.
			if ( apiResponse.IsError ) {
				callback ( APIResponse<LeaderboardConfigList, string>.CreateError ( apiResponse.Code, apiResponse.Error ) );
				yield break;
			}

			APIResponse<LeaderboardConfigList, string> response = null;
			long code = apiResponse.Code;
            // Only 200 is parsed; any other code becomes an error response carrying the result's
            // Error text.
            switch ( code ) {
				case ( long )LeaderboardApiStatusCode.Ok:
				// Resumes on the next frame before parsing and calling back.
				yield return null;
					response = APIResponse<LeaderboardConfigList, string>.CreateSuccess ( apiResponse.Code,
						LeaderboardConfigList.FromJson ( apiResponse.Data ) );
				break;

				default:
					yield return null;
				response = APIResponse<LeaderboardConfigList, string>
						.CreateError ( apiResponse.Code, $"Request completed with error {apiResponse.Error}" );
				break;
			}
			callback ( response );
		}

		/// <summary>
		/// Gets the leader board from the given Leaderboard Id.
		/// </summary>
		/// <returns>The leader board.</returns>
		/// <param name="leaderboardId">Leaderboard identifier.</param>
		/// <param name="cytaToUserId">CytaTo user identifier.</param>
		/// <param name="callback">Callback with the leader board.</param>
		public static IEnumerator GetLeaderboard ( long leaderboardId, string cytaToUserId, APIResponseCallback<LeaderboardScoreResult> callback ) {
			yield return SendScoresBatch ();

			APIResponse<string, string> apiResponse = defaultErrorResponse;

			APITask task = APIManager.Get ( string.Format ( LEADERBOARD_SCORE_ID_API_PATH, leaderboardId ),
				new Dictionary<string, string> {
					{ LEADERBOARD_PARAM_FR_USER_ID, cytaToUserId },
					{ LEADERBOARD_PARAM_GAMEKEY, GameKey }
				},
				( result ) => {
					if ( result.IsDone ) {
						apiResponse = result;
					}
				},
				authorizer );
			yield return new WaitUntil ( () => { return task.Finished; } );

			if ( apiResponse.IsError ) {
				callback ( APIResponse<LeaderboardScoreResult, string>.CreateError ( apiResponse.Code, apiResponse.Error ) );
				yield break;
			}

			APIResponse<LeaderboardScoreResult, string> response = null;
			long code = apiResponse.Code;
			switch ( code ) {
				case ( long )LeaderboardApiStatusCode.Ok:
					yield return null;
					response = APIResponse<LeaderboardScoreResult, string>.CreateSuccess ( apiResponse.Code,
						new LeaderboardScoreResult ().FromJson ( apiResponse.Data ) );
					break;

				default:
					yield return null;
					response = APIResponse<LeaderboardScoreResult, string>
						.CreateError ( apiResponse.Code, $"Request completed with error {apiResponse.Error}" );
					break;
			}
			callback ( response );
		}

		/// <summary>
		/// Saves the score.
		/// </summary>
		/// <returns>The score.</returns>
		/// <param name="leaderboardId">Leaderboard identifier.</param>
		/// <param name="score">Score.</param>
		/// <param name="user">User.</param>
		/// <param name="callback">Callback.</param>
		public static IEnumerator SaveScore ( long leaderboardId, long score, LeaderboardUser user, APIResponseCallback<LeaderboardScoreUpdateResponse> callback ) {
			yield return SendScoresBatch ();

			// Built before the request so the same object can be queued if sending fails.
			LeaderboardScoreUpdate leaderboardScore = new LeaderboardScoreUpdate ();
			leaderboardScore.LeaderboardId = leaderboardId;
			leaderboardScore.CurrentUser = user;
			leaderboardScore.Score = score;
			APIResponse<string, string> apiResponse = defaultErrorResponse;

			APITask task = APIManager.Put ( string.Format ( LEADERBOARD_SCORE_ID_API_PATH, leaderboardScore.LeaderboardId ),
				leaderboardScore.ToJson (),
				new Dictionary<string, string> {
					{ LEADERBOARD_PARAM_FR_USER_ID, user.CytaToUserId },
					{ LEADERBOARD_PARAM_GAMEKEY, GameKey }
				},
				( result ) => {
					if ( result.IsDone ) {
						apiResponse = result;
					}
				},
				authorizer );
			yield return new WaitUntil ( () => { return task.Finished; } );

			if ( apiResponse.IsError ) {
				// A failed transport queues the score and persists the queue, so the next API call
				// resends it through SendScoresBatch.
				queueScore.Enqueue ( leaderboardScore );
				queueScore.Save ();
				yield return null;
				callback ( APIResponse<LeaderboardScoreUpdateResponse, string>.CreateError ( apiResponse.Code, apiResponse.Error ) );
				yield break;
			}

			APIResponse<LeaderboardScoreUpdateResponse, string> response = null;
			long code = apiResponse.Code;
			switch ( code ) {
				case ( long )LeaderboardApiStatusCode.Ok:
					yield return null;
					response = APIResponse<LeaderboardScoreUpdateResponse, string>.CreateSuccess ( apiResponse.Code,
						new LeaderboardScoreUpdateResponse ().FromJson ( apiResponse.Data ) );
					break;

				// 500 is also treated as retryable and queued. Other codes, such as 400 or 404,
				// are reported and the score is not kept.
				case ( long )LeaderboardApiStatusCode.ServerUnavailable:
					yield return null;
					queueScore.Enqueue ( leaderboardScore );
					queueScore.Save ();
					yield return null;
					response = APIResponse<LeaderboardScoreUpdateResponse, string>
						.CreateError ( apiResponse.Code, $"Request completed with error {apiResponse.Code}" );
					break;

				default:
					yield return null;
					response = APIResponse<LeaderboardScoreUpdateResponse, string>
						.CreateError ( apiResponse.Code, $"Request completed with error {apiResponse.Error}" );
					break;
			}
			callback ( response );
		}

		/// <summary>
		/// Sends the scores batch.
		/// </summary>
		/// <returns>The scores batch.</returns>
		private static IEnumerator SendScoresBatch () {
			// The flag keeps batches from overlapping. A call made while a batch runs skips
			// resending and goes on without waiting for it.
			if ( ( SendingScores ) || ( queueScore.Count == 0 ) ) {
				yield break;
			}
			SendingScores = true;

			// Snapshot of the count, so scores queued during this pass (e.g. by a failing
			// SaveScore) wait for the next pass.
			int buffer = queueScore.Count;
			LeaderboardScoreUpdate leaderboardScore;

			for ( long count = 0; count < buffer; ++count ) {
				APIResponse<string, string> apiResponse = defaultErrorResponse;
				// Peek, not Dequeue: the score stays at the head until the server gives a definite
				// answer.
				leaderboardScore = queueScore.Peek ();

				APITask task = APIManager.Put ( string.Format ( LEADERBOARD_SCORE_ID_API_PATH, leaderboardScore.LeaderboardId ),
					leaderboardScore.ToJson (),
					new Dictionary<string, string> {
						{ LEADERBOARD_PARAM_FR_USER_ID, leaderboardScore.CurrentUser.CytaToUserId },
						{ LEADERBOARD_PARAM_GAMEKEY, GameKey }
					},
					( response ) => {
						if ( response.IsDone ) {
							apiResponse = response;
						}
					},
					authorizer );
				yield return new WaitUntil ( () => { return task.Finished; } );

				// On a transport error the head stays queued and the loop stops; the queue is
				// still saved below.
				if ( apiResponse.IsError ) {
					break;
				}

				long code = apiResponse.Code;
				switch ( code ) {
					case ( long )LeaderboardApiStatusCode.Ok:
						queueScore.Dequeue ();
						yield return null;
						break;

					// On 500 the pass ends at once with the head still queued. The flag is cleared
					// so a later call can retry.
					case ( long )LeaderboardApiStatusCode.ServerUnavailable:
						SendingScores = false;
						yield break;

					default:
						// Any other code removes the score, so a rejected score is not resent on
						// every call.
						queueScore.Dequeue ();
						yield return null;
						break;
				}
			}

			//Only save once we finish or stop sending the queue
			SendingScores = false;
			// Saved once after the loop rather than after each dequeue.
			queueScore.Save ();
		}

		#endregion methods

	}
}
