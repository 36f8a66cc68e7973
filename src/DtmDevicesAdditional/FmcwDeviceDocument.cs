/*
 * Toggles a suffix on device element names in a loaded type info document.
 * HasDevicesWithNameExtention tests for the suffix within one generation. The add and remove
 * methods edit the XML nodes directly, drop each visited name from the cached lists, mark
 * PlattformSupport "false" when a name changed, and rebuild the caches with ReadAllElements.
 */
using System;
using System.Xml;

namespace DtmDevicesAdditional
{
	public class FmcwDeviceDocument : DeviceDocument
	{
		public FmcwDeviceDocument(string newDtmVendorId) : base(newDtmVendorId)
		{
		}

		public FmcwDeviceDocument(string sFileName, string newDtmVendorId) : base(sFileName, newDtmVendorId)
		{
		}
		
		public override bool HasDevicesWithNameExtention(string sExt, string sGeneration)
		{
			XmlNodeList nodes = getNodesFromDoc(devdoc);
			if (nodes==null)
				return false;
			foreach(XmlElement el in nodes)
			{
				string sName = el.GetAttribute("Name");
				string sGen = el.GetAttribute("Generation");
				if (sGen==sGeneration)
				if (sName.EndsWith(sExt))
				{
					// bingo!
					return true;
				}
			}
			return false;

		}
		
		public override void AddExtentionToDeviceName(string sExt, string sGeneration)
		{
			bool bD69=false;
			SelectedElement = null;
			XmlNodeList nodes = getNodesFromDoc(devdoc);
			if (nodes==null)
				return;
			foreach(XmlElement el in nodes)
			{
				string sName = el.GetAttribute("Name");
				string sGen = el.GetAttribute("Generation");
				// The cached entry for this name is dropped, since the name may change below.
				if (scElements.Contains(sName)) 
				{
					int pos = scElements.IndexOf(sName);
					scElements.RemoveAt(pos);
					alElements.RemoveAt(pos);
				}
				// Only names starting with the hard-coded prefix, compared case-insensitively and
				// not yet ending in the suffix, get it appended after a space.
				if (sName.StartsWith("VEGAPULS 69", StringComparison.InvariantCultureIgnoreCase))
				{
					if (!sName.EndsWith(sExt))
					{
						// bingo!
						sName = sName + " " + sExt;
						el.SetAttribute("Name",sName);
						bD69=true;
					}
				}
			}
			if (bD69)
			{
				XmlElement xeDtmTypeInfo = (XmlElement)devdoc.SelectSingleNode("DeviceTypeInfos");
				xeDtmTypeInfo.Attributes["PlattformSupport"].Value = "false";
			}
			// rebuild collection
			ReadAllElements();
		}

		public override void RemoveExtentionFromDeviceName(string sExt, string sGeneration)
		{
			bool bD69=false;
			SelectedElement = null;
			XmlNodeList nodes = getNodesFromDoc(devdoc);
			if (nodes==null)
				return;
			foreach(XmlElement el in nodes)
			{
				string sName = el.GetAttribute("Name");
				string sGen = el.GetAttribute("Generation");
				if (scElements.Contains(sName)) 
				{
					int pos = scElements.IndexOf(sName);
					scElements.RemoveAt(pos);
					alElements.RemoveAt(pos);
				}
				// Any name ending in the suffix is stripped, whatever its prefix. Example: "Dev
				// V4.X" is cut before the last "V4.X" and trimmed to "Dev", and the document is
				// then marked "false" as in the add path.
				if (sName.EndsWith(sExt))
				{
					// bingo!
					sName = sName.Substring(0,sName.LastIndexOf(sExt)).Trim();
					el.SetAttribute("Name",sName);
					bD69=true;
				}
			}
			if (bD69)
			{
				XmlElement xeDtmTypeInfo = (XmlElement)devdoc.SelectSingleNode("DeviceTypeInfos");
				xeDtmTypeInfo.Attributes["PlattformSupport"].Value = "false";
			}
			// rebuild collection
			ReadAllElements();
		}

	}
}
