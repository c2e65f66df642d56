// Stand-in for the Unity engine: coroutines and frames with Unity's rules, run by the host's calls to
// EngineLoop.RunFrame(). Unity is not rebuilt here, this only lets the SDK's code run.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A running coroutine; yielding it waits for its end.
    /// </summary>
    public sealed class Coroutine
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private Coroutine waitingFor;
        private bool done;

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            running.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            running.Find(c => c.owner == owner && c.routine == routine)?.Finish();
        }

        internal static void RunFrame()
        {
            foreach (var coroutine in running.ToArray())
            {
                coroutine.Step();
            }
        }

        internal void Finish()
        {
            done = true;
            running.Remove(this);
        }

        // Runs the coroutine until it waits for a frame or another coroutine, or ends.
        private void Step()
        {
            try
            {
                while (!done && stack.Count > 0)
                {
                    if (waitingFor != null)
                    {
                        if (!waitingFor.done)
                        {
                            return;
                        }
                        waitingFor = null;
                    }
                    var top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        stack.Push(nested);
                        continue;
                    }
                    waitingFor = top.Current as Coroutine;
                    if (waitingFor == null)
                    {
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            Finish();
        }
    }

    /// <summary>
    /// The stand-in's frame loop: the host calls RunFrame in its loop, as Unity's player loop would.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>
        /// Runs one frame: every waiting coroutine resumes once.
        /// </summary>
        public static void RunFrame()
        {
            Coroutine.RunFrame();
        }
    }

    /// <summary>
    /// A yield instruction that waits while keepWaiting is true.
    /// </summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        /// <summary>
        /// Whether the coroutine should keep waiting.
        /// </summary>
        public abstract bool keepWaiting { get; }

        /// <summary>
        /// Always null: the instruction waits frame by frame.
        /// </summary>
        public object Current => null;

        /// <summary>
        /// Returns keepWaiting.
        /// </summary>
        public bool MoveNext()
        {
            return keepWaiting;
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public void Reset()
        {
        }
    }

    /// <summary>
    /// Waits until the predicate is true.
    /// </summary>
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        /// <summary>
        /// Waits until predicate gives true.
        /// </summary>
        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        /// <summary>
        /// True while the predicate is false.
        /// </summary>
        public override bool keepWaiting => !predicate();
    }

    /// <summary>
    /// Waits for the given real time in seconds.
    /// </summary>
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly DateTime until;

        /// <summary>
        /// Waits for the given seconds of real time.
        /// </summary>
        public WaitForSecondsRealtime(float time)
        {
            until = DateTime.UtcNow.AddSeconds(time);
        }

        /// <summary>
        /// True until the time has passed.
        /// </summary>
        public override bool keepWaiting => DateTime.UtcNow < until;
    }
}
