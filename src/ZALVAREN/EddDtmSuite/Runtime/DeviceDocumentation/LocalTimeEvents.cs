using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// Provides a helper class for local/utc time depending events
    /// </summary>
    public class LocalTimeEvents
    {
        /// <summary>
        /// Callers supply the UTC to local time conversion, so this class makes no time zone
        /// assumptions.
        /// </summary>
        public delegate DateTime UtcToLocalTimeEvent(DateTime timestamp);
    }
}
