/*
 * Builds a registry-backed list of communication driver entries, adding each one only when its
 * class id is registered and marking it enabled when its category subkey exists.
 */
using Microsoft.Win32; 

namespace DtmDevicesAdditional
{
	public class CommunicationDevices : SpecialDevices
	{
		public CommunicationDevices(string newDtmVendorId) : base(newDtmVendorId)
		{
			// The root must be created and attached first, because SetDtmToDoc appends every entry
			// to elRoot.
			elRoot=devdoc.CreateElement("root");
			devdoc.AppendChild(elRoot);

			SetDtmToDoc("VEGACONNECT 4", sDrivers, "", "2B4A4C74-1B01-48DD-927D-1C8BB6ADA2D8");
			SetDtmToDoc("ZALVAREN RS232", sDrivers, "", "425EB4F1-AB85-11D5-AC81-004033AA61EC");
			SetDtmToDoc("ZALVAREN Ethernet", sDrivers, "", "11ECF270-F62D-11D5-9393-004033A0F806");
			SetDtmToDoc("ZALVAREN USB", sDrivers, "", "F7AB1E77-00C9-434D-B864-F513D7835FF8");
			SetDtmToDoc("ZALVAREN MODBUS Serial", sDrivers, "", "C96FE523-2B78-4357-ABAA-E91950489044");
		}

	}
}
