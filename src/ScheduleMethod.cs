using DRAVETIA.Helper;
using System;

namespace DRAVETIA
{
    /// <summary>
    /// An scheduled method.
    /// </summary>
    internal class ScheduleMethod : IDisposable
    {
        /// <summary>
        /// Method to shedule.
        /// </summary>
        public Action method;

        /// <summary>
        /// Time in seconds between each method invocation.
        /// </summary>
        public Ref<int> refToSchedulesSeconds;

        public ScheduleMethod() { }

        /// <summary>
        /// Nulls both fields. A controller whose method is null disposes itself on its next tick.
        /// </summary>
        public void Dispose()
        {
            method = null;
            refToSchedulesSeconds = null;
            GC.SuppressFinalize(this);
        }
    }
}
