using DRAVETIA.MiniJSON;
using System.Text;

namespace DRAVETIA.Core.Extensions
{
    public static class StringExtensions
    {
        public static byte[] ToByteArray(this string str)
        {
            // UTF-8 bytes without a byte order mark. A null string throws.
            return Encoding.UTF8.GetBytes(str);
        }
        public static T JsonDeserialize<T>(this string str)
        {
            object jsonObj = Json.Deserialize(str);
            // Returns default(T) when the parsed root is not a T, e.g. a JSON object when a list
            // is requested.
            return jsonObj is T ? (T)jsonObj : default(T);
        }
        /// <summary>
        /// Gets the enum value with this name, or the enum's 0 (UNKNOWN) for an unknown name.
        /// </summary>
        public static T GetEnumFromString<T>(this string str) where T : struct
        {
            T value;
            return System.Enum.TryParse(str, out value) ? value : default(T);
        }
    }
}
