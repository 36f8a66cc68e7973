using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
	/// <summary>
	/// Summary description for VvoDeviceTypeInfos.
	/// </summary>
	[XmlType("DeviceTypeInfos")]
	public class VvoDeviceTypeInfos
	{
		private string vendorName;
		private string dtmName;
		private string supportedLanguages;
		private bool plattformSupport;
        private string exportFileExtension;
        [XmlArrayItem(typeof(VvoDeviceTypeInfo))]
		public DeviceTypeInfoCollection Items;

		/// <summary>
		/// These values are only defaults. When the catalogue is read from XML, the serializer sets
		/// the attributes after the constructor runs and overrides them.
		/// </summary>
		public VvoDeviceTypeInfos()
		{
			Items = new DeviceTypeInfoCollection();
            vendorName          = "ZALVAREN";
            dtmName             = "ZALVAREN plics DTM";
            supportedLanguages  = "1031;1033;1034;1036;1040;1043;1049";
            plattformSupport    = false;
        }

		[XmlAttribute]
		public string SupportedLanguages
		{
			set{supportedLanguages=value;}
			get{return supportedLanguages;}
		}

		[XmlAttribute]
		public string VendorName
		{
			set{vendorName=value;}
			get{return vendorName;}
		}

		[XmlAttribute]
		public string DtmName
		{
			set{dtmName=value;}
			get{return dtmName;}
		}

		[XmlAttribute]
		public bool PlattformSupport
		{
			set{plattformSupport=value;}
			get{return plattformSupport;}
		}

        [XmlAttribute]
        public string ExportFileExtension
        {
            set { exportFileExtension = value; }
            get { return exportFileExtension; }
        }

        /// <summary>
		/// get the device type from the device type id
		/// </summary>
		/// <param name="typeId">device type id</param>
		/// <returns>VvoDeviceTypeInfo or null</returns>
		public VvoDeviceTypeInfo GetDeviceType(string typeId)
		{
			// Linear search. The first entry whose postfix equals typeId wins. Null is returned
			// when nothing matches, including on an empty list.
			VvoDeviceTypeInfo result=null;
			foreach (VvoDeviceTypeInfo b in Items)
			{
				if(b.DeviceDescriptionPostfix==typeId)
				{
					result=b;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// get the device type from the manufacturer id and the device type id
		/// for profile devices the sub device type code is taken into account
		/// For ZALVAREN sensors with vvo2 protocol.
		/// </summary>
		/// <param name="manuId">manufacturer id</param>
		/// <param name="deviceId">device type id</param>
		/// <param name="subDeviceId">sub device type id</param>
		/// <returns>VvoDeviceTypeInfo or null</returns>
		public VvoDeviceTypeInfo GetDeviceType(string manuId,string deviceId, string subDeviceId)
		{
			VvoDeviceTypeInfo result=null;
			// An empty sub device id means the sub device type is ignored. A null id takes the
			// second branch and matches only entries whose SubDeviceType is also null.
			if(subDeviceId=="")
			{
				foreach (VvoDeviceTypeInfo b in Items)
				{
					if(b.ManufacturerId==manuId && b.DeviceTypeId==deviceId)
					{
						result=b;
						break;
					}
				}
			}
			else
			{
				foreach (VvoDeviceTypeInfo b in Items)
				{
					if(b.ManufacturerId==manuId && b.SubDeviceType==subDeviceId && b.DeviceTypeId==deviceId)
					{
						result=b;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// get the device type from the manufacturer id and the device type id
		/// for VKL devices a global VendorIDXs with DeviceTypeId
		/// For ZALVAREN sensors with vvo3 protocol.
		/// </summary>
		/// <param name="manuId">manufacturer id</param>
		/// <param name="deviceId">device type id</param>
		/// <returns>VvoDeviceTypeInfo or null</returns>
		public VvoDeviceTypeInfo GetDeviceType(int manuId,int deviceId, string busType)
		{
			VvoDeviceTypeInfo result=null;
			foreach (VvoDeviceTypeInfo b in Items)
			{
				// Ids are compared as the decimal text from int.ToString. A catalogue value with
				// leading zeros, such as "026", never matches 26.
				if(b.ManufacturerId==manuId.ToString() && b.DeviceTypeId==deviceId.ToString() && b.FieldbusInterface==busType)
				{
					result=b;
					break;
				}
			}
			return result;
		}


		/// <summary>
		/// Returns the first entry matching both name and generation exactly (case-sensitive),
		/// otherwise null.
		/// </summary>
		public VvoDeviceTypeInfo GetDeviceTypeForGeneration(string name,string generation)
		{
			VvoDeviceTypeInfo result=null;
			foreach (VvoDeviceTypeInfo b in Items)
			{
				if(b.Name==name && b.Generation==generation)
				{
					result=b;
					break;
				}
			}
			return result;
		}

	}
}
