using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
	/// <summary>
	/// Summary description for DtmMethodDescriptions.
	/// </summary>
	public class DtmMethodDescriptions
	{
		/// <summary>
		/// list of *.cs source filename as read in from XML File
		/// </summary>
		public string[] SourceFilenames;

		/// <summary>
		/// list of DeviceInfo elements.
		/// </summary>
		[XmlArrayItem(typeof(DtmMethodDescription))]
		public DtmMethodDescriptionCollection Items;

		/// <summary>
		/// Constructor
		/// </summary>
		public DtmMethodDescriptions()
		{
			Items = new DtmMethodDescriptionCollection();
			// This array stays null until the XML source is read, so callers must check for null
			// before iterating it.
			SourceFilenames = null; //this array is populated when the XML source is read.
		}
	}
}
