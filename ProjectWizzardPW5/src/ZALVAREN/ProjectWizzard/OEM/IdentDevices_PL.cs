/*
 * Maps a manufacturer id and a sub-device-type id to a device type id, using a table read from
 * OemIdentify.xml in the assembly's directory. OemIdentify holds the manufacturers, and each
 * Manufacturer holds an OemDeviceCollection of devices. Both collections are typed wrappers over
 * CollectionBase whose lookups scan the list in order and return the first match or null. The
 * table is read on the first call and cached in a static field; if the read yields null, the next
 * call tries again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Reflection;
using ZALVAREN.ProjectWizzardPW5;
using ZALVAREN.EddDtmSuite;

namespace ZALVAREN.ProjectWizzard.OEM
{
	#region OemIdentify 
	/// <summary>
	/// Root object of the XML file; Items is created empty so that a file without manufacturers
	/// still gives a usable collection.
	/// </summary>
	public class OemIdentify 
	{
		public OemManufacturerCollection Items;

		public OemIdentify( ) 
		{ 
			Items = new OemManufacturerCollection(); 
		}
	}
	#endregion
	#region Manufacturer
	#region class Manufacturer
	/// <summary>
	/// VendorName and ManufacturerId are XML attributes; both start as empty strings, so the
	/// ToUpper lookups have a value even when an attribute is absent.
	/// </summary>
	public class Manufacturer
	{
		#region XMLSerializable
		[XmlAttribute]
		public string VendorName;
		[XmlAttribute]
        public string ManufacturerId;
		#endregion XMLSerializable
		public OemDeviceCollection DeviceList;
		#region constructor
		public Manufacturer()
		{
			VendorName = string.Empty;
			ManufacturerId = string.Empty;
            DeviceList = new OemDeviceCollection();
		}
		#endregion
	}
	#endregion
	#region class OemManufacturerCollection
	public class OemManufacturerCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Both get and set match VendorName ignoring case; set replaces the first match or appends
		/// the value when nothing matches.
		/// </summary>
		public Manufacturer this[string VendorName]
		{
			get { return GetItemByVendorName(VendorName); }
			set { for (int i = 0; i < List.Count; i++) if (((Manufacturer)List[i]).VendorName.ToUpper() == VendorName.ToUpper())
					{
						List[i] = value;
						return;
					}
				List.Add(value);
			}
		}

		public Manufacturer this[int index]
		{
			get
			{
				return (Manufacturer)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(Manufacturer value)
		{
			return (List.Add(value));
		}

		public int IndexOf(Manufacturer value)
		{
			return (List.IndexOf(value));
		}

		public void Insert(int index, Manufacturer value)
		{
			List.Insert(index, value);
		}

		public void Remove(Manufacturer value)
		{
			List.Remove(value);
		}

		public bool Contains(Manufacturer value)
		{
			return (List.Contains(value));
		}


		/// <summary>
		/// Comparison is case-insensitive through ToUpper, so "ab" finds a stored "AB"; with
		/// duplicate names the earlier entry wins, and the key must not be null.
		/// </summary>
		public Manufacturer GetItemByVendorName(string VendorName)
		{
			for (int i = 0; i < List.Count; i++) if (((Manufacturer)List[i]).VendorName.ToUpper() == VendorName.ToUpper())
				{
					return (Manufacturer)List[i];
				}
			return null;
		}

        /// <summary>
        /// Used by GetDeviceTypeIdForPlDevice; matches ignoring case, and the first entry in list
        /// order wins.
        /// </summary>
        public Manufacturer GetItemByManufacturerId(string manufacturerId)
        {
            for (int i = 0; i < List.Count; i++)
                if (((Manufacturer)List[i]).ManufacturerId.ToUpper() == manufacturerId.ToUpper())
                {
                    return (Manufacturer)List[i];
                }
            return null;
        }
	}
	#endregion class
	#endregion Manufacturer
	#region OEMDevice
	
	#region OEMDevice class
	public class OEMDevice
	{
		#region XMLSerializable
		[XmlAttribute]
		public string DeviceName;
        [XmlAttribute]
        public string DeviceTypeId;
        [XmlAttribute]
        public string SubDeviceTypeId;
		#endregion XMLSerializable
		#region constructor
		public OEMDevice()
        {
			DeviceName = string.Empty;
            DeviceTypeId = string.Empty;
            SubDeviceTypeId = string.Empty;
		}
		#endregion
	}	
	#endregion OEMDevice class
	#region OemDeviceCollection class
	public class OemDeviceCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// get ignores case through GetItemByDeviceName, but set compares DeviceName exactly, so
		/// setting "abc" when "ABC" is stored appends a second entry.
		/// </summary>
		public OEMDevice this[string DeviceName]
		{
			get { return GetItemByDeviceName(DeviceName); }
			set { for (int i = 0; i < List.Count; i++) if (((OEMDevice)List[i]).DeviceName == DeviceName)
					{
						List[i] = value;
						return;
					}
				List.Add(value);
			}
		}

		public OEMDevice this[int index]
		{
			get
			{
				return (OEMDevice)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(OEMDevice value)
		{
			return (List.Add(value));
		}

		public int IndexOf(OEMDevice value)
		{
			return (List.IndexOf(value));
		}

		public void Insert(int index, OEMDevice value)
		{
			List.Insert(index, value);
		}

		public void Remove(OEMDevice value)
		{
			List.Remove(value);
		}

		public bool Contains(OEMDevice value)
		{
			return (List.Contains(value));
		}
		
		public OEMDevice GetItemByDeviceName(string DeviceName)
		{
			for (int i = 0; i < List.Count; i++) if (((OEMDevice)List[i]).DeviceName.ToUpper() == DeviceName.ToUpper())
				{
					return (OEMDevice)List[i];
				}
			return null;
		}

        /// <summary>
        /// Matches SubDeviceTypeId ignoring case and returns the first device in list order, or
        /// null.
        /// </summary>
        public OEMDevice GetItemBySubDeviceType(string subDeviceType)
		{
			for (int i = 0; i < List.Count; i++) if (((OEMDevice)List[i]).SubDeviceTypeId.ToUpper() == subDeviceType.ToUpper())
				{
					return (OEMDevice)List[i];
				}
			return null;
		}
	}
	#endregion
	#endregion
	#region static class IdentDevices_PL

	public static class IdentDevices_PL
	{
		#region Element

		private static OemIdentify identifier = null;

		#endregion Element
		#region Methoden


        /// <summary>
        /// Returns an empty string when the table could not be read, when either id is empty, or
        /// when there is no manufacturer or device match. Otherwise it returns the DeviceTypeId of
        /// the first matching device.
        /// </summary>
        public static string GetDeviceTypeIdForPlDevice(string manufacturerId, string subDeviceTypeId)
		{
			if (identifier == null)
			{
				identifier = (OemIdentify)GenericSerialization.ReadObjectFromXml(System.IO.Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName), "OemIdentify.xml"), new UTF8Encoding(), typeof(OemIdentify));
			}

			string deviceType = "";
            if ((identifier != null) && (manufacturerId != string.Empty) && (subDeviceTypeId != string.Empty))
			{
                Manufacturer manufacturer = identifier.Items.GetItemByManufacturerId(manufacturerId);
                if (manufacturer != null)
				{
                    OEMDevice oemDevice = manufacturer.DeviceList.GetItemBySubDeviceType(subDeviceTypeId);
					if (oemDevice != null)
					{
						deviceType = oemDevice.DeviceTypeId;
					}
				}
			}
			
			return deviceType;
		}
		#endregion
	}
	#endregion
}
