/*
 * Builds the FDT documentation XML string for the device and returns it. GetDocumentation reads
 * the function id from the incoming FDT call to choose a localized title. It then builds a root
 * FDT element with schema namespaces, classification, descriptor and version information, and
 * appends the tree built from the navigation. The Navigation overload of GetDocumentationElements
 * adds a device-data group and one child group per page. The NavPage overload recurses through
 * nested pages, turning each visible item into a variable, a graphic reference or an array group.
 * Every attribute passes through AddAttribute, which formats both name and value for XML.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;

using ZALVAREN.Documentation.Contracts;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
	public partial class Documentation
	{
		/// <summary>
		/// Erstellung der Dokumentation für die angegebene Gerätevariante
		/// </summary>
		/// <param name="functionCall"></param>
		/// <param name="addUnits"></param>
		public string GetDocumentation(string functionCall, bool addUnits = false)
		{
			// The "+", "-" and "x" prefixes in the trace category mark entry, normal exit and
			// failure.
			Trace.WriteLine("+ GetDocumentation (" + functionCall + ")", "Documentation");			
		
			string ret = "";
			// fncId stays none when the call string is empty or the FDTFunctionCall element is
			// missing, and that leads to an empty title.
			FunctionID fncId = FunctionID.none;

			// find function ID: "x:FDT/x:FDTFunctionCall/@func:functionId"
			if (! string.IsNullOrEmpty(functionCall))
			{
				FdtXmlDocument IniXmlDoc = new FdtXmlDocument(functionCall);
				if (IniXmlDoc != null)
				{
					FdtXmlElement IniXGlobElement = IniXmlDoc.SelectSingleElement("x:FDT/x:FDTFunctionCall");
					if (IniXGlobElement != null)
					{
						// The attribute is parsed as an integer and cast directly to FunctionID.
						fncId = (FunctionID)DtmMethodsBase.IntParse(IniXGlobElement.GetAttribute("func:functionId"));
					}
				}
			}


			// ret is only assigned after the whole tree is built, so any exception returns ""
			// rather than partial XML.
			try
			{
				///Gerätebaum (FDT in XML) erzeugen
				SXmlElement fdt = new SXmlElement("FDT");
				fdt.AddAttribute("xmlns", "x-schema:DTMDocumentationSchema.xml");
				fdt.AddAttribute("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
				fdt.AddAttribute("xmlns:dtmi", "x-schema:DTMInformationSchema.xml");

				// Only these five function ids get a localized title; any other id, including
				// none, gets an empty title attribute.
				if (fncId == FunctionID.fdtOnlineParameterize) fdt.AddAttribute("title", dictionary.Text("11061")); //: "fdtOnlineParameterize",
				else if (fncId == FunctionID.fdtOfflineParameterize) fdt.AddAttribute("title", dictionary.Text("3580")); //: "fdtOfflineParameterize",
				else if (fncId == FunctionID.fdtObserve) fdt.AddAttribute("title", dictionary.Text("38")); //: "fdtObserve",
				else if (fncId == FunctionID.fdtDiagnosis) fdt.AddAttribute("title", dictionary.Text("100")); //: "fdtDiagnosis",
				else if (fncId == FunctionID.fdtConfiguration) fdt.AddAttribute("title", dictionary.Text("5000")); //: "fdtConfiguration",
				else fdt.AddAttribute("title", "");

				fdt.AddAttribute("fdt:classificationId", deviceInfo.FdtClassificationId );
				fdt.AddAttribute("fdt:descriptor", dictionary.Text(deviceInfo.TypeDescriptorTextId));

				///Versionsinformation aufnehmen
				SXmlElement vi = new SXmlElement("fdt:VersionInformation");
				vi.AddAttribute("name", deviceInfo.Name);
				vi.AddAttribute("vendor", deviceInfo.VendorName);
				vi.AddAttribute("version", context.DtmVersion);
				vi.AddAttribute("date", context.DtmDate);
				vi.AddAttribute("descriptor", dictionary.Text(deviceInfo.TypeDescriptorTextId ));
				fdt.AddElement(vi);

				// The navigation subtree is appended after VersionInformation, so that element
				// always comes first among the children.
				SXmlElement navxml = GetDocumentationElements(nav, addUnits);
				fdt.AddElement(navxml);

				ret = fdt.XML;

				Trace.WriteLine("- GetDocumentation", "Documentation");
			}
			catch (Exception ex)
			{
				Trace.WriteLine("x GetDocumentation Error: " + ex.Message, "Documentation");
			}

			return ret;
		}

		/// <summary>
		/// Rekursives erstellen der XML-Dokumentation aus der Navigation.
		/// </summary>
		/// <param name="navi">Navigation mit allen zu dokumentierenden Elementen</param>
		/// <param name="addUnits">Einheiten mit ausgeben</param>
		/// <returns>XML Tree</returns>
		private SXmlElement GetDocumentationElements(Navigation navi, bool addUnits)
		{
			SXmlElement ret = new SXmlElement("DocumentVariables");
			AddAttribute("fdt:name", dictionary.Text("4203"), ret);
			// On platform "P3" the device-data group is left out; on other platforms it is the
			// first child, ahead of the page groups.
			if (context.Plattform == "P3")
			{
			}
			else
			{
				ret.AddElement(GetDocumentationDeviceData(navi, addUnits));
			}

			// Each top-level page becomes a sibling group in navigation order.
			foreach (NavPage p in navi.Items)
			{
				SXmlElement xml = GetDocumentationElements(p, addUnits);
				ret.AddElement(xml);
			}

			return ret;
		}

		private SXmlElement GetDocumentationDeviceData(Navigation navi, bool addUnits)
		{
			SXmlElement current;

			SXmlElement ret = new SXmlElement("DocumentVariables");
			string text = dictionary.Text("5156");
			ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(VariablesAccess.GetValue("SubDeviceType"));
			// The DataSystem print selection replaces the default heading of the device-data
			// group.
			if (printingSelection == PrintSelection.DataSystem)
			{
				text = dictionary.Text("mira_sId_190910_160058");
			}
			AddAttribute("fdt:name", text, ret);

			foreach (var item in navi.DeviceData)
			{
				if (!item.Visible)
					continue;

				current = new SXmlElement("DocumentVariable");
				AddAttribute("fdt:name", item.Text, current);
				AddAttribute("fdt:display", item.Value, current);

				if ((item.Description != null) && (item.Description != ""))
					AddAttribute("fdt:descriptor", item.Description, current);

				// Unit and cddentry attributes are written only when requested, and only when they
				// are non-empty.
				if (addUnits)
				{
					if ((item.Unit != null) && (item.Unit != ""))
						AddAttribute("unit", item.Unit, current);

					if ((item.CddEntry != null) && (item.CddEntry != ""))
						AddAttribute("cddentry", item.CddEntry, current);
				}

				ret.AddElement(current);
			}

			return ret;
		}

		private SXmlElement GetDocumentationElements(NavPage np, bool addUnits)
		{
			SXmlElement current;

			SXmlElement ret = new SXmlElement("DocumentVariables");
			AddAttribute("fdt:name", np.Text, ret);

			foreach (var item in np.Items)
			{
				if (!item.Visible)
					continue;

				// An item with array columns becomes a nested group; this check comes before the
				// Picture check, so an array item that also has a picture is still written as an
				// array.
				if ((item.ArrayElements != null) && (item.ArrayElements.Count > 0))
				{
					SXmlElement arr = new SXmlElement("DocumentVariables");
					AddAttribute("fdt:name", item.Text, arr);

					string col;
					// With exactly two columns, first-column values become names and second-column
					// values become displays. Example: for columns "Index","Value" and a row 1/10,
					// the output is a header pair Index/Value followed by a row pair 1/10. The row
					// count comes from column 0, so the other column needs at least as many rows.
					if (item.ArrayElements.Count == 2)
					{
						col = item.ArrayElements[0].Text;
						string colval = item.ArrayElements[1].Text;

						current = new SXmlElement("DocumentVariable");
						AddAttribute("fdt:name", col, current);
						AddAttribute("fdt:display", colval, current);
						arr.AddElement(current);

						for (int j = 0; j < item.ArrayElements[0].Rows.Count; j++)
						{
							current = new SXmlElement("DocumentVariable");
							AddAttribute("fdt:name", item.ArrayElements[0].Rows[j].Value, current);
							AddAttribute("fdt:display", item.ArrayElements[1].Rows[j].Value, current);
							arr.AddElement(current);
						}
					}
					else
					{
						// With one column or more than two, each row is written as a single
						// display joined by " | " with an empty name. Example: columns A, B and C
						// give the header "A | B | C".
						current = new SXmlElement("DocumentVariable");

						col = item.ArrayElements[0].Text;
						for (int k = 1; k < item.ArrayElements.Count; k++)
						{
							col += " | ";
							col += item.ArrayElements[k].Text;
						}
						AddAttribute("fdt:name", "", current);
						AddAttribute("fdt:display", col, current);
						arr.AddElement(current);

						for (int j = 0; j < item.ArrayElements[0].Rows.Count; j++)
						{
							col = item.ArrayElements[0].Rows[j].Value;
							for (int k = 1; k < item.ArrayElements.Count; k++)
							{
								col += " | ";
								col += item.ArrayElements[k].Rows[j].Value;
							}

							current = new SXmlElement("DocumentVariable");
							AddAttribute("fdt:name", "", current);
							AddAttribute("fdt:display", col, current);
							arr.AddElement(current);
						}
					}

					ret.AddElement(arr);
				}
				else if ((item.Picture != null) && (item.Picture != ""))
				{
					// An item with a picture becomes a GraphicReference, and its Value is written
					// as the timestamp attribute.
					current = new SXmlElement("GraphicReference");

					AddAttribute("title", item.Text, current);
					AddAttribute("path", item.Picture, current);
					AddAttribute("timestamp", item.Value, current);

					if ((item.Description != null) && (item.Description != ""))
						AddAttribute("fdt:descriptor", item.Description, current);

					ret.AddElement(current);
				}
				else
				{
					current = new SXmlElement("DocumentVariable");
					AddAttribute("fdt:name", item.Text, current);
					AddAttribute("fdt:display", item.Value, current);

					if ((item.Description != null) && (item.Description != ""))
						AddAttribute("fdt:descriptor", item.Description, current);

					if (addUnits)
					{
						if ((item.Unit != null) && (item.Unit != ""))
							AddAttribute("unit", item.Unit, current);

						if ((item.CddEntry != null) && (item.CddEntry != ""))
							AddAttribute("cddentry", item.CddEntry, current);
					}

					ret.AddElement(current);
				}
			}

			// Child pages are added after the page's own items, so the nesting of the output
			// follows the nesting of the pages.
			foreach (var inp in np.ChildNavPages)
			{
				SXmlElement xml = GetDocumentationElements(inp, addUnits);
				ret.AddElement(xml);
			}

			return ret;
		}

		public static void AddAttribute(string sName, string sValue, SXmlElement elem)
		{
			// Both name and value are formatted before being set, so callers can pass raw text.
			DtmUtil dtmUtil = new DtmUtil();
			sName = dtmUtil.FormatTextForXML(sName);
			sValue = dtmUtil.FormatTextForXML(sValue);
			elem.AddAttribute(sName, sValue);
		}
	}
}
