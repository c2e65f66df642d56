/*
 * Builds, on request, the two device dictionaries named by DeviceEntity's keys: identifiers from
 * the install GUID, and details from the OS, model and connection type. Each call builds a new
 * dictionary, so the connection type is read at the moment of asking.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRAVETIA
{
    internal class DeviceManager
    {
        internal DeviceEntity DeviceEntity { get; private set; } = new DeviceEntity();
    }

    /// <summary>
    /// The device: its identifiers and details, sent with events and the wallet sync.
    /// </summary>
    internal class DeviceEntity
    {
        internal const string
            REPR_DEVICE_IDENTIFIERS = "device_identifiers",
            REPR_DEVICE_DETAILS = "device_details";

        /// <summary>
        /// Any other name returns null, so callers must pass one of the two constants.
        /// </summary>
        internal object GetParam(string name)
        {
            switch (name)
            {
                case REPR_DEVICE_IDENTIFIERS:
                    // GetCytaToGlobalGuid creates and saves the GUID on its first call, so the
                    // first request for identifiers writes to PlayerData.
                    return new Dictionary<string, object>
                    {
                        { DeviceIdentifier.FR_GUID.ToString(), CytaTo.Instance.GetCytaToGlobalGuid() }
                    };
                case REPR_DEVICE_DETAILS:
                    return new Dictionary<string, object>
                    {
                        { "os", SystemInfo.operatingSystem },
                        { "model", SystemInfo.deviceModel },
                        { "connection_type", GetConnectionType().ToLowercase() }
                    };
                default:
                    return null;
            }
        }

        private static NetworkConnectionType GetConnectionType()
        {
            // LAN maps to WIFI and carrier data to MOBILE. Anything else, NotReachable included,
            // reports OFFLINE. The value is sent lower-cased, for example "wifi".
            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return NetworkConnectionType.WIFI;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return NetworkConnectionType.MOBILE;
                default:
                    return NetworkConnectionType.OFFLINE;
            }
        }
    }
}
