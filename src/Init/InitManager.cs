/*
 * Runs the SDK init request as a coroutine on the CytaTo singleton and, on success, raises
 * SDKEvents.OnInit with the parsed InitEntity. An error response, or an exception while parsing,
 * is logged instead and no event fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DRAVETIA.API;
using DRAVETIA.Core;
using DRAVETIA.MiniJSON;

namespace DRAVETIA.Init
{
    internal class InitManager
    {
        public InitManager()
        {
        }

        internal void Init()
        {
            SingletonBehaviour<CytaTo>.Instance.StartCoroutine(InitRoutine());
        }

        private IEnumerator InitRoutine()
        {
            yield return InitAPI.InitService(delegate(APIResponse<string, string> apiResponse) {
                if (apiResponse.IsSuccess)
                {
                    try
                    {
                        var resDict =
                            Json.Deserialize(apiResponse.Data) as Dictionary<string, object>;

                        // The body is parsed twice: this first parse only checks that it is a JSON
                        // object, and FromJson parses it again. Exceptions from that second parse,
                        // such as an unreadable date, land in the catch below.
                        if (resDict != null)
                        {
                            SDKEvents.TriggerOnInit(new InitEntity().FromJson(apiResponse.Data));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex.Message);
                    }
                }
                else
                {
                    Logger.LogError(string.Format("Server return an error code: {0} - {1}", apiResponse.Code, apiResponse.Error));
                }
            });
        }
    }
}
