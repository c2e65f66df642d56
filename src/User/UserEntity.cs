/*
 * Keeps the user id given by the server, loading it from PlayerData when constructed and saving it
 * on each update. It builds the credentials dictionary from the social ids plus the install GUID
 * and that id. ExtractUserCredentials refreshes the social ids and notifies listeners, so
 * credentials built after it carry the new ids.
 */
using System;
using System.Collections.Generic;
using DRAVETIA.Social;

namespace DRAVETIA.User
{
    /// <summary>
    /// The player: the id the server gives, kept in PlayerData, and the credentials sent with events.
    /// </summary>
    internal class UserEntity
    {
        private const string PF_USER_ID_KEY = "DRAVETIA_FR_USER_ID";

        internal const string
            REPR_USER_CREDENTIALS = "user_credentials",
            REPR_FR_USER_ID = "fr_user_id";

        private readonly SocialManager socialManager;

        private IDictionary<string, object> socialIds = new Dictionary<string, object>();

        internal UserEntity(SocialManager socialManager)
        {
            this.socialManager = socialManager;
            // The id is null until the first UpdateUserId, so until then the credentials carry a
            // null user id.
            UserId = PlayerData.GetString(PF_USER_ID_KEY, null);
        }

        internal string UserId { get; private set; }

        internal event Action<UserEntity> OnSocialLoginComplete;

        internal void UpdateUserId(string userId)
        {
            UserId = userId;
            PlayerData.SetString(PF_USER_ID_KEY, userId);
            PlayerData.Save();
        }

        internal object GetParam(string name)
        {
            if (name != REPR_USER_CREDENTIALS)
            {
                return null;
            }
            // The social ids are copied first. Adding the GUID and user id keys throws if the
            // social ids already hold either key.
            return new Dictionary<string, object>(socialIds)
            {
                { DeviceIdentifier.FR_GUID.ToString(), CytaTo.Instance.GetCytaToGlobalGuid() },
                { REPR_FR_USER_ID, UserId }
            };
        }

        internal void ExtractUserCredentials()
        {
            socialIds = socialManager.GetSocialIds();
            OnSocialLoginComplete?.Invoke(this);
        }
    }
}
