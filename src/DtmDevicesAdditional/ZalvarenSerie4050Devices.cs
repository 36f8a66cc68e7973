/*
 * Builds a registry-backed device list of four series-family entries. Each SetDtmToDoc call adds
 * one only if its class id is registered, and marks it enabled when its category subkey exists.
 */
using System.Diagnostics;
using Microsoft.Win32; 

namespace DtmDevicesAdditional
{
	public class ZalvarenSerie4050Devices : SpecialDevices
	{
		public ZalvarenSerie4050Devices(string newDtmVendorId) : base(newDtmVendorId)
		{
			Debug.WriteLine("+ZalvarenSerie4050Devices", "ZalvarenSerie4050Devices");

			// The root is created first because SetDtmToDoc appends to it.
			elRoot=devdoc.CreateElement("root");
			devdoc.AppendChild(elRoot);

			SetDtmToDoc("VEGAFLEX", sSerie40, "", "3D55ECDE-7925-11D6-9393-004033A0F806");
			SetDtmToDoc("VEGAPULS", sSerie40, "", "FE09400C-68BB-11D6-9393-004033A0F806");
			SetDtmToDoc("VEGABAR", sSerie40, "", "0CB9D9DB-69A3-11D6-9393-004033A0F806");
			SetDtmToDoc("VEGASON", sSerie40, "", "50BB4B42-68BC-11D6-9393-004033A0F806");

			Debug.WriteLine("-ZalvarenSerie4050Devices", "ZalvarenSerie4050Devices");
		}

	}
}
