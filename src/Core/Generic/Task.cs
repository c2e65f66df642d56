using System.Collections;
using UnityEngine;

namespace DRAVETIA.Core.Generic
{
    /// <summary>
    /// A coroutine run on its owner, which can be followed and stopped.
    /// </summary>
    /// <typeparam name="T">the behaviour that runs it</typeparam>
    public class Task<T> where T : MonoBehaviour
    {
        private readonly T owner;
        private readonly TaskEnumerator taskEnumerator;
        private Coroutine coroutine;

        public Task(T owner, IEnumerator coroutine, bool autoStart)
        {
            this.owner = owner;
            taskEnumerator = new TaskEnumerator(coroutine);
            if (autoStart)
            {
                this.coroutine = owner.StartCoroutine(taskEnumerator);
            }
        }

        /// <summary>
        /// The last value the coroutine yielded.
        /// </summary>
        public object Current
        {
            get
            {
                return taskEnumerator.Current;
            }
        }

        /// <summary>
        /// Whether the coroutine has ended or was stopped.
        /// </summary>
        public bool Finished
        {
            get
            {
                return taskEnumerator.Finished;
            }
        }

        /// <summary>
        /// Stops the coroutine.
        /// </summary>
        public void Stop()
        {
            taskEnumerator.Stop();
            if (coroutine != null)
            {
                owner.StopCoroutine(coroutine);
            }
        }
    }
}
