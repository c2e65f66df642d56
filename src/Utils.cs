using System;

namespace DRAVETIA
{
    internal static class Utils
    {
        private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Puts the host in place of {host} in the format.
        /// </summary>
        internal static string FormatURI(string format, string host)
        {
            return format.Replace("{host}", host);
        }

        /// <summary>
        /// The enum value's name in lower case.
        /// </summary>
        internal static string ToLowercase(this Enum value)
        {
            return value.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        internal static int ToUnixFormatInt32(this DateTime dateTime)
        {
            return (int)(dateTime.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
        }
    }
}
