// Stand-in for the social sign-in services (Facebook, Game Center...) that SocialManager fronts: they are not
// rebuilt here. This plain stand-in, compiled into the SDK, reports that no social account is signed in.
using System.Collections.Generic;

namespace DRAVETIA.Social
{
    internal class SocialManager
    {
        /// <summary>
        /// The signed-in social accounts' ids by service: none here.
        /// </summary>
        internal IDictionary<string, object> GetSocialIds()
        {
            return new Dictionary<string, object>();
        }
    }
}
