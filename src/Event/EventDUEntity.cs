/*
 * Base for events that carry the current device identifiers and user credentials, added as
 * parameters when each event is constructed.
 */
using UnityEngine;
using DRAVETIA.MiniJSON;

namespace DRAVETIA.Event
{
    /// <summary>
    /// Event entity that adds user credentials/identifiers and device identifiers automatically when
    /// building the event.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class EventDUEntity<T> : EventEntity<T> where T : EventDUEntity<T>
    {
        internal const string
            REPR_DEVICE_IDENTIFIERS = "device_identifiers",
            REPR_USER_CREDENTIALS = "user_credentials";

        protected EventDUEntity(string name) : base(name)
        {
            // The values are fetched from the device and user managers during construction, so an
            // event reflects the identifiers known at that moment.
            AddDeviceIdentifiers(CytaTo.Instance.DeviceManager.DeviceEntity.GetParam(REPR_DEVICE_IDENTIFIERS));
            AddUserCredentials(CytaTo.Instance.UserManager.UserEntity.GetParam(REPR_USER_CREDENTIALS));
        }

        internal void AddDeviceIdentifiers(object deviceIdentifiers)
        {
            AddParam(REPR_DEVICE_IDENTIFIERS, deviceIdentifiers);
        }

        internal void AddUserCredentials(object userCredentials)
        {
            AddParam(REPR_USER_CREDENTIALS, userCredentials);
        }
    }
}
