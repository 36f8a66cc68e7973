/*
 * Carries identifying text about the sensor behind a trend file, with every field starting empty.
 * It classifies the device by passing its type number to ZalvarenSubDeviceId and comparing the
 * measuring type that results.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Stores all information about the selected sensor
    /// </summary>
    public class TrendSensorInfo
    {
        public string Tag;
        public string SerialNumber;
        public string SerialNumberAscii;
        public string DeviceName;
        public string DeviceTypeNo;
        public string SensorMeasType;
        public string DeviceVersion;
        public string UnitTableSelection;

        public TrendSensorInfo()
        {
            // Fields start as empty strings rather than null, so callers can read them before any
            // assignment.
            Tag = string.Empty;
            SerialNumber = string.Empty;
            SerialNumberAscii = string.Empty;
            DeviceName = string.Empty;
            DeviceTypeNo = string.Empty;
            SensorMeasType = string.Empty;
            DeviceVersion = string.Empty;
            UnitTableSelection = string.Empty;
        }

        /// <summary>Check if MetFSK, based on the device type number</summary>
        /// <returns></returns>
        public bool IsMet()
        {
            bool isMet = false;
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(DeviceTypeNo);
            // This is true only when the parsed measuring type is Met6xx; every other type gives
            // false.
            isMet = subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx;
            return isMet;
        }
    }
}
