using System;
using System.Collections;

namespace DRAVETIA.Core
{
	/// <summary>
	/// Runs a task's coroutine, recording its last yielded value and its end.
	/// </summary>
	public class TaskEnumerator : IEnumerator {
		private readonly IEnumerator coroutine;

		public TaskEnumerator (IEnumerator coroutine) {
			this.coroutine = coroutine;
		}

		/// <summary>
		/// The last value the coroutine yielded.
		/// </summary>
		public object Current { get; private set; }

		/// <summary>
		/// Whether the coroutine has ended or was stopped.
		/// </summary>
		public bool Finished { get; private set; }

		/// <summary>
		/// Runs the coroutine to its next yield.
		/// </summary>
		public bool MoveNext () {
			if (!Finished && coroutine.MoveNext ()) {
				Current = coroutine.Current;
				return true;
			}
			Finished = true;
			return false;
		}

		/// <summary>
		/// Ends the task where it is.
		/// </summary>
		public void Stop () {
			Finished = true;
		}

		public void Reset () {
			throw new NotSupportedException ();
		}
	}

}
