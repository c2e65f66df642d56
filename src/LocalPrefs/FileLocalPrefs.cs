/*
 * Stores ints, floats and strings by key in memory and writes them to a single file on Save. The
 * file holds a marker integer, an entry count and, for each entry, the key, a type tag byte and
 * the value. Load reads this format or, when the marker is absent, reads older files with a
 * BinaryFormatter limited by LegacyPrefsBinder. Setters and deletes change only memory until Save,
 * and Save and Load share one static lock across all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace DRAVETIA.LocalPrefs
{
    internal class FileLocalPrefs : ILocalPrefs
    {
        /// <summary>
        /// Evaluated once, when the type is first used; PlayerData supplies its own path instead.
        /// </summary>
        private static readonly string DEFAULT_FILENAME = UnityEngine.Application.persistentDataPath + "/local.prefs";
        private Dictionary<string, object> keyValueStore = new Dictionary<string, object>();

        private readonly string fileName;

        /// <summary>
        /// Static, so instances that write different files still take turns in Save and Load; the
        /// getters and setters do not take this lock.
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        /// Written first in every file; ReadStore uses it to tell this format from legacy files.
        /// </summary>
        private const int FORMAT_MAGIC = 0x4C505031;

        /// <summary>
        /// Type tags written after each key; any value that is not an int, float or string is saved
        /// as TYPE_NULL and reads back as null.
        /// </summary>
        private const byte
            TYPE_NULL = 0,
            TYPE_INT = 1,
            TYPE_FLOAT = 2,
            TYPE_STRING = 3;

        internal FileLocalPrefs() : this(DEFAULT_FILENAME)
        {
        }

        internal FileLocalPrefs(string fileName)
        {
            this.fileName = fileName;
            // Loads in the constructor, so a missing or unreadable file leaves an empty store and,
            // for an unreadable one, a logged error.
            Load();
        }


        /// <summary>
        /// Clears memory only; the file is emptied by a later Save(true), since Save(false) skips
        /// an empty store.
        /// </summary>
        public void DeleteAll()
        {
            keyValueStore.Clear();
        }

        public void DeleteKey(string key)
        {
            if (keyValueStore.ContainsKey(key))
            {
                keyValueStore.Remove(key);
            }
        }

        public float GetFloat(string key, float defaultValue = 0)
        {
            object result;
            // Unboxing needs the exact stored type, so an int saved under this key throws
            // InvalidCastException here instead of converting.
            return keyValueStore.TryGetValue(key, out result) ? (float)result : defaultValue;
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            object result;
            return keyValueStore.TryGetValue(key, out result) ? (int)result : defaultValue;
        }

        public string GetString(string key, string defaultValue = "")
        {
            object result;
            // A key stored as TYPE_NULL returns null, not defaultValue.
            return keyValueStore.TryGetValue(key, out result) ? (string)result : defaultValue;
        }

        public bool HasKey(string key)
        {
            return keyValueStore.ContainsKey(key);
        }

        public void SetFloat(string key, float value)
        {
            // Writing a float over a value of another type changes the type stored under the key.
            if (keyValueStore.ContainsKey(key))
            {
                keyValueStore[key] = value;
            }
            else
            {
                keyValueStore.Add(key, value);
            }
        }

        public void SetInt(string key, int value)
        {
            if (keyValueStore.ContainsKey(key))
            {
                keyValueStore[key] = value;
            }
            else
            {
                keyValueStore.Add(key, value);
            }
        }

        public void SetString(string key, string value)
        {
            if (keyValueStore.ContainsKey(key))
            {
                keyValueStore[key] = value;
            }
            else
            {
                keyValueStore.Add(key, value);
            }
        }


        public void Save(bool force = false)
        {
            lock (_lock)
            {
                // Without force, an empty store writes nothing and an existing file keeps its old
                // contents; with force, an empty store truncates the file to zero length.
                if (keyValueStore.Count > 0 || force)
                {
                    try
                    {
                        // OpenOrCreate keeps the existing bytes, so SetLength(0) below is needed
                        // to stop a shorter store leaving an old tail.
                        using (var fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                        {

                            if (keyValueStore.Count > 0)
                            {
                                fs.SetLength(0L);
                                var writer = new BinaryWriter(fs);
                                WriteStore(writer, keyValueStore);
                                writer.Flush();
                            }
                            else
                            {
                                // Reached only when force is set and the store is empty.
                                fs.Seek(0L, SeekOrigin.Begin);
                                fs.SetLength(0L);
                            }

                            fs.Flush();
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures are logged and swallowed, so callers cannot tell whether the
                        // data reached the disk.
                        Logger.LogError("FileLocalPrefs failed trying to Save data with: " + e.Message);
                    }
                }
            }
        }

        public void Load()
        {
            lock (_lock)
            {
                try
                {
                    if (File.Exists(fileName))
                    {
                        using (FileStream file = File.Open(fileName, FileMode.Open))
                        {
                            // Replaces the whole in-memory store; if ReadStore throws, the
                            // assignment never happens and the current contents stay.
                            keyValueStore = ReadStore(file);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError("FileLocalPrefs fail trying to Load stored data with: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Example: a store holding only "a" = 5 is written as the marker, the count 1, "a" as a
        /// length-prefixed string, tag byte 1 and the int 5.
        /// </summary>
        private static void WriteStore(BinaryWriter writer, Dictionary<string, object> store)
        {
            writer.Write(FORMAT_MAGIC);
            writer.Write(store.Count);
            foreach (var entry in store)
            {
                writer.Write(entry.Key);
                if (entry.Value is int)
                {
                    writer.Write(TYPE_INT);
                    writer.Write((int)entry.Value);
                }
                else if (entry.Value is float)
                {
                    writer.Write(TYPE_FLOAT);
                    writer.Write((float)entry.Value);
                }
                else if (entry.Value is string)
                {
                    writer.Write(TYPE_STRING);
                    writer.Write((string)entry.Value);
                }
                else
                {
                    writer.Write(TYPE_NULL);
                }
            }
        }

        private static Dictionary<string, object> ReadStore(Stream stream)
        {
            var reader = new BinaryReader(stream);
            // A file shorter than four bytes, such as one emptied by a forced save, cannot hold
            // the marker and goes to the legacy path.
            if (stream.Length >= 4 && reader.ReadInt32() == FORMAT_MAGIC)
            {
                int count = reader.ReadInt32();
                // The count only presizes the dictionary; a key repeated in the file is
                // overwritten by its later entry.
                var store = new Dictionary<string, object>(count);
                for (int i = 0; i < count; i++)
                {
                    string key = reader.ReadString();
                    byte type = reader.ReadByte();
                    switch (type)
                    {
                        case TYPE_INT:
                            store[key] = reader.ReadInt32();
                            break;
                        case TYPE_FLOAT:
                            store[key] = reader.ReadSingle();
                            break;
                        case TYPE_STRING:
                            store[key] = reader.ReadString();
                            break;
                        case TYPE_NULL:
                            store[key] = null;
                            break;
                        default:
                            // An unknown tag aborts the whole read; Load logs the exception and
                            // keeps its current store.
                            throw new InvalidDataException("Unknown value type " + type + " in local prefs.");
                    }
                }
                return store;
            }

            // Files written by earlier versions: only plain collection and primitive types are accepted.
            stream.Seek(0L, SeekOrigin.Begin);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new LegacyPrefsBinder();
            // The binder below limits which types the formatter may create, and the result must be
            // a Dictionary<string, object> or the cast throws.
            return (Dictionary<string, object>)bf.Deserialize(stream);
        }

        private sealed class LegacyPrefsBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // typeName and assemblyName come from the stream being read.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                // Accepts only types from the core library assembly that are primitive, are string
                // or belong to System.Collections.Generic; any other type throws
                // SerializationException, which ends deserialization.
                if (type != null && type.Assembly == typeof(object).Assembly
                    && (type.IsPrimitive || type == typeof(string) || type.Namespace == "System.Collections.Generic"))
                {
                    return type;
                }
                throw new SerializationException("Unexpected type in local prefs: " + typeName);
            }
        }

    }
}
