using DRAVETIA.MiniJSON;
using System.Text;

namespace DRAVETIA.Core.Extensions
{
    public static class StringExtensions
    {
        public static byte[] ToByteArray(this string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }
        public static T JsonDeserialize<T>(this string str)
        {
            object jsonObj = Json.Deserialize(str);
            return jsonObj is T ? (T)jsonObj : default(T);
        }
    }
}
