/*
 * Maps a manufacturer id plus a sub device type id to a device type id. The lookup table is an
 * OemIdentify object deserialized from OemIdentify.xml in the assembly's directory. The file is
 * read on the first call and cached in a static field. A lookup finds the manufacturer first, then
 * searches that manufacturer's device list; both searches ignore case.
 */
using System.IO;
using System.Reflection;
using System.Text;
using ZALVAREN.EddDtmSuite;
using ZALVAREN.ProjectWizzardPW6;


namespace ZALVAREN.ProjectWizzard.OEM
{
    public static class IdentDevices_PL
    {
        /// <summary>
        /// Cached table; if a read yields null, the file is read again on the next call.
        /// </summary>
        private static OemIdentify identifier;
        /// <summary>
        /// Gets the DeviceTypeId by ManufacturerId/SubDeviceTypeId from the file OemIdentify.xml next to this assembly
        /// </summary>
        /// <returns>DeviceTypeId or an empty string if not found</returns>
        public static string GetDeviceTypeIdForPlDevice(string manufacturerId, string subDeviceTypeId)
        {
            if (identifier == null)
            {
                var dirName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
                identifier = (OemIdentify)GenericSerialization.ReadObjectFromXml(Path.Combine(dirName, "OemIdentify.xml"), Encoding.UTF8, typeof(OemIdentify));
            }

            var deviceTypeId = "";

            // Empty ids, a missing table, an unknown manufacturer or an unknown sub type all give
            // the empty string.
            if (identifier != null && manufacturerId != string.Empty && subDeviceTypeId != string.Empty)
            {
                var manufacturer = identifier.Items.GetItemByManufacturerId(manufacturerId);
                if (manufacturer != null)
                {
                    var device = manufacturer.DeviceList.GetItemBySubDeviceType(subDeviceTypeId);
                    if (device != null) deviceTypeId = device.DeviceTypeId;
                }
            }

            return deviceTypeId;
        }
    }
}
