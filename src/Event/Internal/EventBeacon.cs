/*
 * Version 1 beacon event that attaches the current device identifiers and user credentials itself,
 * not through EventDUEntity, using its own constants with the same key strings.
 */
using System;

namespace DRAVETIA.Event.Internal
{
    internal class EventBeacon : EventEntity<EventBeacon>
    {
        internal EventBeacon() : base(EventName.BEACON)
        {
            AddParam(REPR_DEVICE_IDENTIFIERS, CytaTo.Instance.DeviceManager.DeviceEntity.GetParam(REPR_DEVICE_IDENTIFIERS));
            AddParam(REPR_USER_CREDENTIALS, CytaTo.Instance.UserManager.UserEntity.GetParam(REPR_USER_CREDENTIALS));
        }

        protected override int Version => EVENT_VERSION;

        private const int EVENT_VERSION = 1;

        internal const string REPR_DEVICE_IDENTIFIERS = "device_identifiers";

        internal const string REPR_USER_CREDENTIALS = "user_credentials";
    }
}
