/*
 * Renames device elements of one generation in a loaded type info document by appending or
 * stripping a suffix, and sets PlattformSupport to match. Both methods clear the selection, drop
 * each visited name from the cached lists, edit the XML nodes directly and finish with
 * ReadAllElements. Adding also merges Enabled flags between elements that shared an original name.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Specialized;

namespace DtmDevicesAdditional
{
	public class PulsP2P3DeviceDocument : DeviceDocument
	{
		public PulsP2P3DeviceDocument(string newDtmVendorId) : base(newDtmVendorId)
		{
		}

		public PulsP2P3DeviceDocument(string sFileName, string newDtmVendorId) : base(sFileName, newDtmVendorId)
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
			// Requires a DeviceTypeInfos element that carries a PlattformSupport attribute. The
			// value is set before the null check, so it changes even when no nodes are found.
			XmlElement xeDtmTypeInfo = (XmlElement)devdoc.SelectSingleNode("DeviceTypeInfos");
			xeDtmTypeInfo.Attributes["PlattformSupport"].Value = "false";

			SelectedElement = null;
			XmlNodeList nodes = getNodesFromDoc(devdoc);
			if (nodes==null)
				return;
			ArrayList alNewElements = new ArrayList();
			// Holds the original, pre-rename names seen so far, while alNewElements holds the
			// first element for each name at the same index.
			StringCollection scAddedNames = new StringCollection();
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
				if (sGen==sGeneration)
				{
					// Names with the hard-coded prefix, and names already ending in the suffix,
					// are left alone and are not recorded for merging.
					if (!sName.StartsWith("VEGAPULS WL",StringComparison.InvariantCultureIgnoreCase))
					{
						if (!sName.EndsWith(sExt))
						{
							// bingo!
							el.SetAttribute("Name",sName + " " + sExt);
							// A later element with the same original name shares its Enabled state
							// with the first, so if either is "true" both end up "true". Example:
							// first element disabled and second enabled, so the first is switched
							// on.
							if (scAddedNames.Contains(sName))
							{
								// there is already a dtm added with this serie dtm name
								XmlElement elOld = (XmlElement)alNewElements[scAddedNames.IndexOf(sName)];
								if (el.GetAttribute("Enabled")=="true")
								// make new dtm enabled
                                    elOld.SetAttribute("Enabled","true");
                                else
									if (elOld.GetAttribute("Enabled")=="true")
										// make serie dtm enabled
									el.SetAttribute("Enabled","true");
							}
							else
							{
								alNewElements.Add(el);
								scAddedNames.Add(sName);
							}
							
						}
					}
				}
				else
				{
					// all other serie dtm names
					if (scAddedNames.Contains(sName))
					{
						// there is already a dtm added with this serie dtm name
						XmlElement elOld = (XmlElement)alNewElements[scAddedNames.IndexOf(sName)];
						if (el.GetAttribute("Enabled")=="true")
							// make new dtm enabled
                            elOld.SetAttribute("Enabled","true");
                        else
                        if (elOld.GetAttribute("Enabled")=="true")
							// make serie dtm enabled
                        el.SetAttribute("Enabled","true");
					}
					else
					{
						alNewElements.Add(el);
						scAddedNames.Add(sName);
					}

				}
			}
			// rebuild collection
			ReadAllElements();
		}

		/// <summary>
		/// Strips the suffix only from elements of the given generation, and sets PlattformSupport
		/// to "true" if any name changed. Example: "Dev 1 V4.X" is cut at the last match to "Dev 1
		/// " and trimmed to "Dev 1".
		/// </summary>
		public override void RemoveExtentionFromDeviceName(string sExt, string sGeneration)
		{
			bool bD120_2=false;
			SelectedElement = null;
			XmlNodeList nodes = getNodesFromDoc(devdoc);
			if (nodes==null)
				return;
			ArrayList alNewElements = new ArrayList();
			StringCollection scAddedNames = new StringCollection();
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
				if (sGen==sGeneration)
				if (sName.EndsWith(sExt))
				{
					// bingo!
					sName = sName.Substring(0,sName.LastIndexOf(sExt)).Trim();
					el.SetAttribute("Name",sName);
					bD120_2 = true;
				}
			}
			if (bD120_2)
			{
				XmlElement xeDtmTypeInfo = (XmlElement)devdoc.SelectSingleNode("DeviceTypeInfos");
				xeDtmTypeInfo.Attributes["PlattformSupport"].Value = "true";
			}
			// rebuild collection
			ReadAllElements();
		}

	}
}
