/*
 * Owns the current user's entity, starts a one-time extraction of its credentials and syncs a
 * client wallet with the backend. LoadUserCredentials forwards the entity's social-login
 * completion to OnCredentialsExtracted. Sync posts game, session, user, device and wallet data
 * through UserAPI.Restore. On success it takes any new fr_user_id from the response before
 * reporting to the caller.
 */
using DRAVETIA.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DRAVETIA.User
{
    internal sealed class UserManager
    {
        internal UserManager()
        {
            UserEntity = new UserEntity(new Social.SocialManager());
        }

        private const string WALLET_SYNC_URI_PATH = "/wallet/sync";

        internal UserEntity UserEntity { get; private set; }

        /// <summary>
        /// Defaults to an empty handler, so it can be invoked without a null check.
        /// </summary>
        internal Action<UserEntity> OnCredentialsExtracted = (a) => { };

        private bool credentialsLoaded = false;

        internal void LoadUserCredentials()
        {
            if (!credentialsLoaded)
            {
                // Set before subscribing, so a repeated call neither adds another handler nor
                // extracts the credentials twice.
                credentialsLoaded = true;
                UserEntity.OnSocialLoginComplete += (userEntity) =>
                {
                    OnCredentialsExtracted(userEntity);
                };
                UserEntity.ExtractUserCredentials();
            }
        }

        internal IEnumerator Sync(IDictionary<string, object> wallet, DeviceEntity deviceEntity,
            System.Action<string> callback)
        {
            // Platform and environment are sent in lower case; device data comes from the passed
            // entity and user credentials from this manager's entity.
            var postCommand = new Dictionary<string, object>
            {
                {"game_key", CytaTo.Instance.GameKey},
                {"session_id", CytaTo.Instance.SessionManager.SessionID},
                {"fr_user_id", UserEntity.UserId},
                {"platform", CytaTo.Instance.Platform.ToLowercase()},
                {"environment", CytaTo.Instance.Environment.ToLowercase()},
                {"device_identifiers", deviceEntity.GetParam("device_identifiers")},
                {"device_details", deviceEntity.GetParam("device_details")},
                {"user_credentials", UserEntity.GetParam("user_credentials")},
                {"client_wallet", wallet}
            };

            yield return UserAPI.Restore(postCommand,
                delegate (API.APIResponse<string, string> apiResponse)
                {
                    Logger.LogInfo(apiResponse.Data);

                    if (apiResponse.IsSuccess)
                    {
                        // On success the callback gets the response data, or an exception message
                        // if updating the user id throws; if the callback itself throws, the catch
                        // calls it a second time with that message.
                        try
                        {
                            UpdateUserId(apiResponse.Data);
                            callback(apiResponse.Data);
                        }
                        catch (Exception e)
                        {
                            callback(e.Message);
                        }
                    }
                    else
                    {
                        // On failure the callback gets the error text, so success and failure
                        // share one string parameter.
                        callback(apiResponse.Error);
                    }
                }
            );
        }

        private void UpdateUserId(string jsonData)
        {
            var json = Json.Deserialize(jsonData) as Dictionary<string, object>;

            // Example: {"fr_user_id":"abc"} replaces a different current id with abc; a missing
            // key, an empty or non-string value, or JSON that is not an object leaves the id
            // unchanged.
            if (json?.ContainsKey("fr_user_id") == true)
            {
                string frUserId = json["fr_user_id"] as string;
                if (!string.IsNullOrEmpty(frUserId) && UserEntity.UserId != frUserId)
                {
                    UserEntity.UpdateUserId(frUserId);
                }
            }
        }
    }
}
