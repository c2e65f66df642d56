using System;
using System.Collections.Generic;
using System.Globalization;
using DRAVETIA.MiniJSON;

namespace DRAVETIA.Core.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Gets the value under key as T; a number converts to the numeric type asked for.
        /// </summary>
        /// <returns>the value, or defaultValue when the key is missing or holds another type</returns>
        public static T GetValueOrDefault<T>(this IDictionary<string, object> dictionary, string key, T defaultValue = default(T))
        {
            object value;
            if (dictionary == null || !dictionary.TryGetValue(key, out value) || value == null)
            {
                return defaultValue;
            }
            if (value is T)
            {
                return (T)value;
            }
            if (value is IConvertible && !(value is string) && typeof(T).IsPrimitive)
            {
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets the JSON representation.
        /// </summary>
        public static string ToJson(this IDictionary<string, object> dictionary)
        {
            return Json.Serialize(dictionary, false);
        }
    }
}
