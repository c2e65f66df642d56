/*
 * Keeps a locked in-memory queue of items that is reloaded from and written to a named file-backed
 * prefs store. The constructor reads the stored JSON array and rebuilds each element with
 * FromDictionary. Enqueue and Dequeue change only memory until Save writes the whole queue back,
 * while Clear empties both memory and file.
 */
using DRAVETIA.LocalPrefs;
using System;
using DRAVETIA.MiniJSON;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using DRAVETIA.Core.Extensions;

namespace DRAVETIA.Core
{
	public class FileQueue<T>
		where T : IJsonSerializable<T>, new()
	{
		private const string KEY_LIST = "queue";

		private readonly ILocalPrefs Prefs;

		private readonly object queueLock = new object();
		private readonly Queue<T> queue = new Queue<T>();

		public FileQueue(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name", "Queue name cannot be null or empty");
			}

			try
			{
				Prefs = new FileLocalPrefs(string.Format(Application.persistentDataPath + "/dravetia.{0}", name));
			}
			catch (Exception e)
			{
				Logger.LogError(string.Format("Failed to initialize FileQueue. Excetion was: {0}", e.Message));
			}

			var q = Prefs.GetString(KEY_LIST, "[]").JsonDeserialize<List<object>>();

			if (q?.Count > 0)
			{
				// Each stored element must deserialize to a dictionary, or the cast in this loop
				// throws.
				foreach (Dictionary<string, object> item in q)
				{
					queue.Enqueue(new T().FromDictionary(item));
				}
			}
		}

		public int Count
		{
			get
			{
				lock (queueLock)
				{
					return queue.Count;
				}
			}
		}

		public T Peek()
		{
			lock (queueLock)
			{
				return queue.Peek();
			}
		}

		public void Enqueue(T obj)
		{
			lock (queueLock)
			{
				queue.Enqueue(obj);
			}
		}

		public T Dequeue()
		{
			lock (queueLock)
			{
				return queue.Dequeue();
			}
		}

		public void Clear()
		{
			lock (queueLock)
			{
				queue.Clear();
				Prefs.DeleteAll();
				Prefs.Save(true);
			}
		}

		public void Save()
		{
			lock (queueLock)
			{
				StringBuilder sb = new StringBuilder("");
				foreach (T obj in queue)
				{
					sb.Append(obj.ToJson() + ",");
				}
				// Joins items with commas and drops the trailing one, so an empty queue is saved
				// as "[]" and two items as "[a,b]".
				Prefs.SetString(KEY_LIST, "[" + sb.ToString(0, sb.Length == 0 ? 0 : sb.Length - 1) + "]");
				Prefs.Save(true);
			}
		}
	}
}
