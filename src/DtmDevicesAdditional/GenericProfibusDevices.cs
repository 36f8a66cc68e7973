/*
 * Builds a one-entry, registry-backed device list for a single generic class id, added only if
 * that class is registered.
 */
using Microsoft.Win32; 

namespace DtmDevicesAdditional
{
	public class GenericProfibusDevices : SpecialDevices
	{
		public GenericProfibusDevices(string newDtmVendorId) : base(newDtmVendorId)
		{
			elRoot=devdoc.CreateElement("root");
			devdoc.AppendChild(elRoot);

			SetDtmToDoc("ZALVAREN Generic Profibus", sSerie40, "", "420C7579-CDB5-46C5-937B-10E58E367273");
		}
	}
}
