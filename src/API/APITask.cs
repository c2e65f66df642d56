/*
 * Runs an APIRequest's iterator as a task hosted on the CytaTo singleton, exposed as an enumerator
 * typed to string responses.
 */
using DRAVETIA.Core;
using DRAVETIA.Core.Extensions;
using DRAVETIA.Core.Generic;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace DRAVETIA.API
{
    public class APITask : Task<CytaTo>, IEnumerator
    {
        readonly APIRequest APIRequest;

        APITask(IEnumerator coroutine, bool autoStart = true) : base(SingletonBehaviour<CytaTo>.Instance, coroutine, autoStart)
        {
            /* no op */
        }

        public APITask(APIRequest apiRequest) : this(apiRequest.Coroutine(), true)
        {
            this.APIRequest = apiRequest;
        }

        object IEnumerator.Current
        {
            get
            {
                return base.Current;
            }
        }
        /// <summary>
        /// Returns null when the task's current value is not an APIResponse&lt;string, string&gt;.
        /// </summary>
        public new APIResponse<string, string> Current
        {
            get
            {
                return base.Current as APIResponse<string, string>;
            }
        }
        /// <summary>
        /// Hides the base Stop, so the handler sees the canceled status only when Stop is called
        /// through an APITask reference.
        /// </summary>
        public new void Stop()
        {
            this.APIRequest.StateChangeHandler(APIResponse<string, string>.CreateCanceled());
            base.Stop();
        }

        /// <summary>
        /// Does not advance the request; returns true until the task finishes, so an outer
        /// coroutine yielding this task waits for it.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            return !this.Finished;
        }

        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }
    }
}
