using System;

namespace DRAVETIA.Core
{
	/// <summary>
	/// Every state other than Active counts as done.
	/// </summary>
	public enum TaskEnumeratorState {
		Active,
		Success,
		Error,
		Canceled
	}

	public interface ITaskEnumeratorStatus {
		TaskEnumeratorState State {get;}
		object Data{ get;}
		object Error { get;}
		bool IsDone {get;}
		bool IsActive {get;}
		bool IsSuccess {get;}
		bool IsError {get;}
		bool IsCanceled {get;}
		float Progress {get;}
		ITaskEnumeratorStatus SetProgress (float progress);
		ITaskEnumeratorStatus SetProperty (object key, object value);
		object GetProperty (object key);
	}

	/// <summary>
	/// A task's state, payload, error and progress.
	/// </summary>
	/// <typeparam name="T">payload type</typeparam>
	/// <typeparam name="V">error type</typeparam>
	public class TaskEnumeratorStatus<T, V> : ITaskEnumeratorStatus {
		protected float _progress;
		protected readonly System.Collections.Generic.Dictionary<object, object> _properties = new System.Collections.Generic.Dictionary<object, object> ();

		/// <summary>
		/// Protected, so statuses come only from subclasses; State, Data and Error are set here and
		/// never change after.
		/// </summary>
		protected TaskEnumeratorStatus (TaskEnumeratorState state, T data, V error) {
			State = state;
			Data = data;
			Error = error;
		}

		/// <summary>
		/// The task's state.
		/// </summary>
		public TaskEnumeratorState State { get; private set; }
		/// <summary>
		/// The payload.
		/// </summary>
		public T Data { get; private set; }
		/// <summary>
		/// The error.
		/// </summary>
		public V Error { get; private set; }
		/// <summary>
		/// Explicit implementations box Data and Error to object for callers holding the interface.
		/// </summary>
		object ITaskEnumeratorStatus.Data { get { return Data; } }
		object ITaskEnumeratorStatus.Error { get { return Error; } }
		/// <summary>
		/// Whether the task is no longer active.
		/// </summary>
		public bool IsDone { get { return State != TaskEnumeratorState.Active; } }
		/// <summary>
		/// Whether the task is running.
		/// </summary>
		public bool IsActive { get { return State == TaskEnumeratorState.Active; } }
		/// <summary>
		/// Whether the task succeeded.
		/// </summary>
		public bool IsSuccess { get { return State == TaskEnumeratorState.Success; } }
		/// <summary>
		/// Whether the task failed.
		/// </summary>
		public bool IsError { get { return State == TaskEnumeratorState.Error; } }
		/// <summary>
		/// Whether the task was canceled.
		/// </summary>
		public bool IsCanceled { get { return State == TaskEnumeratorState.Canceled; } }
		/// <summary>
		/// The progress, from 0 to 1.
		/// </summary>
		public float Progress { get { return _progress; } }

		/// <summary>
		/// Reachable only through ITaskEnumeratorStatus. Stores the value as given, with no
		/// clamping to 0..1, and returns this so calls chain.
		/// </summary>
		ITaskEnumeratorStatus ITaskEnumeratorStatus.SetProgress (float progress) {
			_progress = progress;
			return this;
		}

		/// <summary>
		/// Overwrites an existing key. Keys compare by Equals, and a null key throws
		/// ArgumentNullException.
		/// </summary>
		ITaskEnumeratorStatus ITaskEnumeratorStatus.SetProperty (object key, object value) {
			_properties[key] = value;
			return this;
		}

		/// <summary>
		/// The property under key, or null.
		/// </summary>
		public object GetProperty (object key) {
			object value;
			// Null both for a missing key and for a key stored with null.
			return _properties.TryGetValue (key, out value) ? value : null;
		}
	}

	/// <summary>
	/// A task's status with an error of any type.
	/// </summary>
	/// <typeparam name="T">payload type</typeparam>
	public class TaskEnumeratorStatus<T> : TaskEnumeratorStatus<T, object> {
		/// <summary>
		/// The error is untyped here; any object, or null, can be passed.
		/// </summary>
		protected TaskEnumeratorStatus (TaskEnumeratorState state, T data, object error) : base (state, data, error) {
		}
	}

}
