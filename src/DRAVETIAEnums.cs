/*
 * Enums for the target environment, the platform, the kind of device identifier and the network
 * connection type.
 */
namespace DRAVETIA
{
    #region Enums

    public enum Environment
    {
        PRODUCTION = 0,
        SANDBOX
    }

    /// <summary>
    /// Each value other than UNKNOWN is a distinct bit, so platforms can be combined with bitwise
    /// OR; for example, IOS | ANDROID is 6.
    /// </summary>
    internal enum Platform
    {
        UNKNOWN = -1,
        FACEBOOK = 1,
        IOS = 1 << 1,
        ANDROID = 1 << 2,
        AMAZON = 1 << 3,
        WINDOWS = 1 << 4,
        DESKTOP = 1 << 5
    }

    /// <summary>
    /// Device identifiers
    /// </summary>
    internal enum DeviceIdentifier
    {
        FR_GUID = 1,
        IOS_IDFA = 2,
        IOS_IDFV = 3,
        GOOGLE_AID = 4,
        ANDROID_ID = 5,
        AMAZON_GUID = 6,
        WINDOWS_AID = 7,
        COOKIE_ID = 8
    }

    /// <summary>
    /// Defines the device available internet connection types
    /// </summary>
    internal enum NetworkConnectionType
    {
        OFFLINE,
        WIFI,
        MOBILE
    }

    #endregion
}
