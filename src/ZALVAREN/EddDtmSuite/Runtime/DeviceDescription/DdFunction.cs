using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
	/// <summary>
	/// A device function of the DD: its id and the name and file of the DTM function that
	/// implements it.
	/// </summary>
	public class DdFunction
	{
		[XmlAttribute]
		public int ID { get; set; }

		[XmlAttribute]
		public string DtmDeviceFunctionName { get; set; }

		[XmlAttribute]
		public string DtmDeviceFunctionFilename { get; set; }
	}
}
