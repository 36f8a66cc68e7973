/*
 * Base class for fixed device lists backed only by the registry. Subclasses create elRoot and then
 * call SetDtmToDoc for each known class id. SetDtmToDoc adds an element only when that class is
 * registered, and marks it enabled when its category subkey exists. Write later pushes each
 * element's Enabled state back by creating or deleting that subkey, and collects failures as text.
 */
using System;
using System.Diagnostics;
using System.Xml;
using Microsoft.Win32; 

namespace DtmDevicesAdditional
{
	public class SpecialDevices : DeviceDocument
	{
		protected XmlElement elRoot;

		public SpecialDevices(string newDtmVendorId)	: base(newDtmVendorId)
		{
			Debug.WriteLine("SpecialDevices", "SpecialDevices");
		}

		/// <summary>
		/// Returns one line per failed element as "family / name: message", or an empty string when
		/// every element succeeds.
		/// </summary>
		public override string Write(string sFileName) 
		{
			Debug.WriteLine("+Write", "SpecialDevices");
			string sErrors = "";
			for (XmlElement el=elRoot.FirstChild as XmlElement; el!=null; el=el.NextSibling as XmlElement)
			{
				string sClsId = el.GetAttribute("ClsId");
				// The compare is case-insensitive, so both "true" as written by SetDtmToDoc and
				// "True" count as enabled.
				bool bEnabled = (el.GetAttribute("Enabled").ToLower()==Boolean.TrueString.ToLower());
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
						string msg = ((bEnabled)?"Create":"Delete")+" registry key failed. (\"HKCR\\ClsId\\{"+sClsId+"}\\Implemented Categories\\{036D1490-387B-11D4-86E1-00E0987270B9}\")";
						Trace.WriteLine(msg, "SpecialDevices");
						if (sErrors!="") 
							sErrors=sErrors+"\n";
						sErrors=sErrors+el.GetAttribute("FamilyName")+" / "+el.GetAttribute("Name")+": ";
						sErrors+=msg;
					}
				}
			}
			Debug.WriteLine("-Write", "SpecialDevices");
			return sErrors;
		}
	
		/// <summary>
		/// The tag name is the family with slashes, spaces and parentheses removed; for example
		/// "A/B (C)" becomes "ABC". Enabled is stored as lowercase "true" or "false". An
		/// unregistered class adds nothing, and any exception is traced.
		/// </summary>
		protected void SetDtmToDoc(string sName, string sFamily, string sSerie, string sClsId)
		{
			Debug.WriteLine("+SetDtmToDoc", "SpecialDevices");
			bool bEnabled = false;
			try 
			{
				// try to locate the device dtm registry key
				RegistryKey rk = Registry.ClassesRoot.OpenSubKey("ClsId");
				RegistryKey rkClsId = rk.OpenSubKey("{" + sClsId + "}");
				if (rkClsId!=null)
				{
					RegistryKey rkcImplCat = rkClsId.OpenSubKey("Implemented Categories");
					if (rkcImplCat!=null)
						if (rkcImplCat.OpenSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}")!=null)
							bEnabled = true;
					
					// create xml element
					XmlElement xeSpecial = devdoc.CreateElement(sFamily.Replace("/","").Replace(" ","").Replace("(","").Replace(")",""));
					xeSpecial.SetAttribute("Name", sName);
					xeSpecial.SetAttribute("FamilyName", sFamily);
					xeSpecial.SetAttribute("ClsId", sClsId);
					xeSpecial.SetAttribute("FunctionNamespace", sSerie);
					xeSpecial.SetAttribute("Enabled",bEnabled.ToString().ToLower());
					elRoot.AppendChild(xeSpecial);
					// add element to lists
					alElements.Add(xeSpecial);
					scElements.Add(sName);
				}
				Debug.WriteLine("-SetDtmToDoc", "SpecialDevices");
			} 
			catch (Exception se)
			{
				Trace.WriteLine("#SetDtmToDoc Error: " + se.Message, "SpecialDevices");
			}
		}

	}
}
