using System.Collections;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Event storages of a device: status events, parameter changes, security events.
    /// </summary>
    public enum EventHistoryStorageType { StatusItems = 0, ParameterItems = 1, SecurityItems = 2 }

    /// <summary>
    /// Array of Bytes per storage. Converted to string for serialization.
    /// </summary>
    public class EventHistoryByteData
    {
        public string StatusItemsBytes { get; set; }
        public string ParameterItemsBytes { get; set; }
        public string SecurityItemsBytes { get; set; }

        #region Methods

        /// <summary>
        /// Joins the bytes into a comma-separated string for the selected storage
        /// </summary>
        /// <param name="bytes"></param>
        public void ByteArrayToString(ArrayList bytes, int storageSelection)
        {
            string ret = "";
            foreach (var item in bytes)
            {
                ret += item + ",";
            }
            // Removes the trailing comma; an empty list yields an empty string.
            if (ret.Length > 0)
                ret = ret.Substring(0, ret.Length - 1);
            switch (storageSelection)
            {
                case (int)EventHistoryStorageType.StatusItems:
                    this.StatusItemsBytes = ret;
                    break;
                case (int)EventHistoryStorageType.ParameterItems:
                    this.ParameterItemsBytes = ret;
                    break;
                case (int)EventHistoryStorageType.SecurityItems:
                    this.SecurityItemsBytes = ret;
                    break;
                default: break;
            }
        }
        #endregion
    }
}
