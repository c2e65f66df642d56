/*
 * HTTP verbs for requests; APIRequest sends each member's name as the method.
 */
using DRAVETIA.Core.Extensions;
using UnityEngine;

namespace DRAVETIA.API
{
    public enum APIMethod
    {
        GET = 0,
        POST,
        PUT,
        DELETE
    }

}
