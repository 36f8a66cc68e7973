/*
 * Represents three class ids as a single list entry whose Enabled state is read from the first
 * id's registry category subkey. The constructor adds the entry to alElements and scElements only
 * when the first class key exists. Write applies that one state to all three ids by creating or
 * deleting the subkey, and gathers any failure messages.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.Collections.Specialized;
using Microsoft.Win32; 

namespace DtmDevicesAdditional
{
	public class ZalvarenLogLogDevices : DeviceDocument
	{
		/// <summary>
		/// The first id decides whether the entry appears and its initial state; the other two only
		/// follow it in Write.
		/// </summary>
		private StringCollection scLogClsIds;
		private XmlElement xeLog;

		public ZalvarenLogLogDevices(string newDtmVendorId) : base(newDtmVendorId)
		{
			bool bEnabled = false;
			xeLog=devdoc.CreateElement("VEGALOG");
			xeLog.SetAttribute("Name", "VEGALOG");
			xeLog.SetAttribute("FunctionNamespace", sGateways);
			           
			scLogClsIds = new StringCollection();
			scLogClsIds.Add("0BC4D229-4995-4D43-AC11-86B9A2DE1361");
			scLogClsIds.Add("CD4B84C9-7B0E-4E17-B50C-C058ADBE78AF");
			scLogClsIds.Add("D92066F9-96A5-4100-8A79-1B8791463690");

			try 
			{
				// try to locate the device dtm registry key
				string sNewClsId = scLogClsIds[0]; // get our new installed ClsId
				RegistryKey rk = Registry.ClassesRoot.OpenSubKey("ClsId");
				RegistryKey rkClsId = rk.OpenSubKey("{" + sNewClsId + "}");
				if (rkClsId != null)
				{
					RegistryKey rkcImplCat = rkClsId.OpenSubKey("Implemented Categories");
					if (rkcImplCat!=null)
						if (rkcImplCat.OpenSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}")!=null)
							bEnabled = true;
					xeLog.SetAttribute("Enabled",bEnabled.ToString().ToLower());
					alElements.Add(xeLog); // add element to root element
					scElements.Add("VEGALOG"); // add element to names collection
				}

			} 
			catch 
			{
				// no VEGALOG dtm is installed
			}

		}

		public override string Write(string sFileName) 
		{
			string sErrors = "";
			// An exact compare with "true", which is the form the constructor writes.
			bool bEnabled = (xeLog.GetAttribute("Enabled")=="true");
			foreach (string sClsId in scLogClsIds)
			if (sClsId!="")
			{
				try 
				{
					RegistryKey rk = Registry.ClassesRoot.OpenSubKey("ClsId");
					RegistryKey rkClsId = rk.OpenSubKey("{" + sClsId + "}");
					RegistryKey rkcImplCat = rkClsId.OpenSubKey("Implemented Categories");
					if (bEnabled)
					{
						if (rkcImplCat.OpenSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}")==null)
						{
							RegistryKey rkcImplCatW = rkClsId.OpenSubKey("Implemented Categories",true);
							rkcImplCatW.CreateSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}");
						}
					}
					else
						if (rkcImplCat.OpenSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}")!=null)
					{
						RegistryKey rkcImplCatW = rkClsId.OpenSubKey("Implemented Categories",true);
						rkcImplCatW.DeleteSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}");
					}

				}
				catch 
				{
					string msg = ((bEnabled)?"Create":"Delete") + " Registry Key failed. (\"HKCR\\ClsId\\{"+sClsId+"}\\Implemented Categories\\{036D1490-387B-11D4-86E1-00E0987270B9}\")";
					Trace.WriteLine(msg, "ZalvarenLogLogDevices");
					// Each failure is appended with no separator between messages.
					sErrors=sErrors+sGateways+" / VEGALOG: ";
					sErrors+=msg;
				}
			}
			return sErrors;
		}
	}
}
