using System;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary> 
	/// XsdCheck
	/// </summary>
	public class XmlSchemaCheck
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public XmlSchemaCheck()
		{
		}	

		/// <summary>
		/// Check XML-Docuement
		/// </summary>
		/// <param name="sXmlDocument">XML Document as string</param>				
		/// <param name="sSchemaName">Expected FDT Schema (name)</param>
		/// <param name="sElement">Expected FDT root element</param>
		/// <returns>true if XSD-Check succeeded, false otherwise.</returns>
		/// <remarks>Do not care about error messages (just validation number of errors)</remarks>
		private static bool CheckXmlSchema(string sXmlDocument, string sSchemaName, string sElement)
		{
			// A parse failure is not reported here: LoadXml returns false, no prefixes are
			// registered, and the later XPath lookups find nothing, so the check ends false
			// instead of throwing.
			FdtXmlDocument doc = new FdtXmlDocument();
			doc.LoadXml(sXmlDocument);
			return CheckXmlSchema(doc, sSchemaName, sElement);
		}

		/// <summary>
		/// Check XML-Docuement
		/// </summary>
		/// <param name="doc">FDT XML Document</param>
		/// <param name="sSchemaName">Expected FDT Schema (name)</param>
		/// <param name="sElement">Expected FDT root element</param>
		/// <returns>true if XSD-Check succeeded, false otherwise.</returns>
		/// <remarks>Do not care about error messages (just validation number of errors)</remarks>
		private static bool CheckXmlSchema(FdtXmlDocument doc, string sSchemaName, string sElement) 
		{
			// Starts true and each failed test only clears it, so every test runs and any single
			// failure makes the result false.
			bool bResult = true;

			//Test element exists
			try
			{
				// The path uses the prefixes "x" and "fdt", which resolve only if the root element
				// declared them; LoadXml maps the root's default namespace to "x".
				FdtXmlElement fdtxmlelement = doc.SelectSingleElement(sElement);
				if (fdtxmlelement == null)
				{
					// Execution continues after a missing element so the root and namespace are
					// still examined; the result stays false either way.
					bResult = false;
				}	
				
				//FDT element exists?
				fdtxmlelement = doc.SelectSingleElement("x:FDT");
				// The root is looked up separately because the expected element path alone does
				// not prove which schema the document claims.
				if (fdtxmlelement == null)
				{
					bResult = false;
				}
				else
				{
					// fdt XMLSchema-Version Is it really a FDT Schema?
					string sValue = fdtxmlelement.GetAttribute("xmlns");
					// This is a substring match, so the schema name only has to appear somewhere
					// in the default namespace value. With "FDTBasicChannelParameterSchema" the
					// value only has to contain that text, with any suffix.
					int ix = sValue.IndexOf(sSchemaName);
					// An absent xmlns attribute gives an empty string, so IndexOf returns -1 and
					// the check fails instead of throwing.
					if (ix == -1)
					{
						bResult = false; //missing fdt tag
					}
				}
			}
			catch (Exception e)
			{
				// Any exception counts as a failed check; the message goes only to debug output
				// and the caller gets false with no detail.
				Debug.WriteLine("XmlSchemaCheck Exception: " + e.Message);
				bResult = false; //missing fdt tag				
			}
			return bResult;
		}

		/// <summary>
		/// Check XML Document according FDT Schema
		/// </summary>
		/// <param name="sXmlDocument">XML Document as string</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlInitSchema(string sXmlDocument)
		{
			// The expected element uses the "fdt" prefix, so this passes only when the root
			// declares xmlns:fdt as well as a default namespace.
			bool bResult = CheckXmlSchema(sXmlDocument, "DTMInitSchema.xml", "x:FDT/fdt:DtmDeviceType");
			return bResult;
		}

		/// <summary>
		/// Check XML Document according FDT Schema
		/// </summary>
		/// <param name="sXmlDocument">XML Document as string</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlOperationPhaseSchema(string sXmlDocument)
		{
			bool bResult = CheckXmlSchema(sXmlDocument, "FDTOperationPhaseSchema.xml", "x:FDT");
			return bResult;
		}

		/// <summary>
		/// Check XML Document according FDT Schema
		/// </summary>
		/// <param name="sXmlDocument">XML Document as string</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlFunctionCallSchema(string sXmlDocument)
		{
			bool bResult = CheckXmlSchema(sXmlDocument, "DTMFunctionCallSchema.xml", "x:FDT/x:FDTFunctionCall");
			return bResult;
		}

		/// <summary>
		/// Check XML Document according FDT Schema
		/// </summary>
		/// <param name="sXmlDocument">XML Document as string</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlInformationSchema(string sXmlDocument)
		{
			// Every step except the last is in the default namespace; the device type element must
			// be in the namespace bound to "fdt".
			bool bResult = CheckXmlSchema(sXmlDocument, "DTMInformationSchema.xml", "x:FDT/x:DtmInfo/x:DtmDeviceTypes/fdt:DtmDeviceType");
			return bResult;
		}

		/// <summary>
		/// Check XML Document according FDT Schema
		/// </summary>
		/// <param name="sXmlDocument">XML Document as string</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlFunctionsSchema(string sXmlDocument)
		{
			bool bResult = CheckXmlSchema(sXmlDocument, "DTMFunctionsSchema.xml", "x:FDT/x:Functions");
			return bResult;
		}	

		/// <summary>
		/// Check XML Document according FDT Schema
		/// </summary>
		/// <param name="sXmlDocument">XML Document as string</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		/// <remarks>After GeDeviceInstanceParameters or SetDeviceInstanceParameters</remarks>
		public static bool CheckXmlParameterSchema(string sXmlDocument)
		{
			bool bResult = CheckXmlSchema(sXmlDocument, "DTMParameterSchema.xml", "x:FDT/x:DtmDevice");
			return bResult;
		}	

		/// <summary>
		/// Check XML-Docuement according FDT Schema
		/// </summary>
		/// <param name="sXmlDocument">XML-Docuement as string</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlBasicChannelParameterSchema(string sXmlDocument)
		{
			// Gives the schema name "FDTBasicChannelParameterSchema", with no ".xml" suffix,
			// unlike the fixed names used elsewhere.
			return CheckXmlChannelParameterSchema(sXmlDocument, "Basic");
		}
	
		/// <summary>
		/// Check XML-Docuement according FDT Schema
		/// </summary>
		/// <param name="sXmlDocument">XML-Docuement as string</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlHARTChannelParameterSchema(string sXmlDocument)
		{
			return CheckXmlChannelParameterSchema(sXmlDocument, "HART");
		}
	
		/// <summary>
		/// Check XML-Docuement according FDT Schema
		/// </summary>
		/// <param name="sXmlDocument">XML-Docuement as string</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlPBChannelParameterSchema(string sXmlDocument)
		{
			return CheckXmlChannelParameterSchema(sXmlDocument, "Profibus");
		}
	
		/// <summary>
		/// Check XML-Docuement according FDT Schema
		/// </summary>
		/// <param name="sXmlDocument">XML-Docuement as string</param>
		/// <param name="sChannelType">Channel Type, Proifbus, HART, Modbus or Basic</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlChannelParameterSchema(string sXmlDocument, string sChannelType)
		{
			bool bResult;
			// The name is built from the channel type, e.g. "HART" gives
			// "FDTHARTChannelParameterSchema". Case matters, because the namespace match is
			// ordinal and case-sensitive.
			string sSchemaName = "FDT" + sChannelType + "ChannelParameterSchema";
			
			// All channel types share one expected element; only the namespace text tells them
			// apart.
			bResult = CheckXmlSchema(sXmlDocument, sSchemaName, "x:FDT/x:FDTChannelType");
			return bResult;
		}

		/// <summary>
		/// Check XML Document according FDT Schema
		/// </summary>
		/// <param name="sXmlDocument">XML Document as string</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlUserInformationSchema(string sXmlDocument)
		{
			bool bResult = CheckXmlSchema(sXmlDocument, "FDTUserInformationSchema.xml", "x:FDT/x:FDTUserInformation");
			return bResult;
		}

		/// <summary>
		/// Check XML Document according FDT Schema
		/// </summary>
		/// <param name="sXmlDocument">XML Document as string</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlDTMSystemGuiLabelSchema(string sXmlDocument)
		{
			bool bResult = CheckXmlSchema(sXmlDocument, "DTMSystemGuiLabelSchema.xml", "x:FDT/x:SystemGuiLabel");
			return bResult;
		}

		/// <summary>
		/// Check XML Document according FDT Schema
		/// </summary>
		/// <param name="fdtXmlDocument">FDT XML Document Object</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlInitSchema(FdtXmlDocument fdtXmlDocument)
		{
			// Kept in step with the string overload; both overloads must pass the same schema name
			// and path.
			bool bResult = CheckXmlSchema(fdtXmlDocument, "DTMInitSchema.xml", "x:FDT/fdt:DtmDeviceType");
			return bResult;
		}

		/// <summary>
		/// Check XML Document according FDT Schema
		/// </summary>
		/// <param name="fdtXmlDocument">FDT XML Document Object</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlOperationPhaseSchema(FdtXmlDocument fdtXmlDocument)
		{
			// only checking FDT root element and its xml name space - if required the other care about it
			bool bResult = CheckXmlSchema(fdtXmlDocument, "FDTOperationPhaseSchema.xml", "x:FDT");
			return bResult;
		}

		/// <summary>
		/// Check XML Document according FDT Schema
		/// </summary>
		/// <param name="fdtXmlDocument">FDT XML Document Object</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlFunctionCallSchema(FdtXmlDocument fdtXmlDocument)
		{
			bool bResult = CheckXmlSchema(fdtXmlDocument, "DTMFunctionCallSchema.xml", "x:FDT/x:FDTFunctionCall");
			return bResult;
		}

		/// <summary>
		/// Check XML Document according FDT Schema
		/// </summary>
		/// <param name="fdtXmlDocument">FDT XML Document Object</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlInformationSchema(FdtXmlDocument fdtXmlDocument)
		{
			bool bResult = CheckXmlSchema(fdtXmlDocument, "DTMInformationSchema.xml", "x:FDT/x:DtmInfo/x:DtmDeviceTypes/fdt:DtmDeviceType");
			return bResult;
		}

		/// <summary>
		/// Check XML Document according FDT Schema
		/// </summary>
		/// <param name="fdtXmlDocument">FDT XML Document Object</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlFunctionsSchema(FdtXmlDocument fdtXmlDocument)
		{
			bool bResult = CheckXmlSchema(fdtXmlDocument, "DTMFunctionsSchema.xml", "x:FDT/x:Functions");
			return bResult;
		}	

		/// <summary>
		/// Check XML Document according FDT Schema
		/// </summary>
		/// <param name="fdtXmlDocument">FDT XML Document Object</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		/// <remarks>After GetDeviceInstanceParameters or SetDeviceInstanceParameters</remarks>
		public static bool CheckXmlParameterSchema(FdtXmlDocument fdtXmlDocument)
		{
			bool bResult = CheckXmlSchema(fdtXmlDocument, "DTMParameterSchema.xml", "x:FDT/x:DtmDevice");
			return bResult;
		}	

		/// <summary>
		/// Check XML-Docuement according FDT Schema
		/// </summary>
		/// <param name="fdtXmlDocument">FDT XML Document Object</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlBasicChannelParameterSchema(FdtXmlDocument fdtXmlDocument)
		{
			return CheckXmlChannelParameterSchema(fdtXmlDocument, "Basic");
		}
	
		/// <summary>
		/// Check XML-Docuement according FDT Schema
		/// </summary>
		/// <param name="fdtXmlDocument">FDT XML Document Object</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlHARTChannelParameterSchema(FdtXmlDocument fdtXmlDocument)
		{
			return CheckXmlChannelParameterSchema(fdtXmlDocument, "HART");
		}
	
		/// <summary>
		/// Check XML-Docuement according FDT Schema
		/// </summary>
		/// <param name="fdtXmlDocument">FDT XML Document Object</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlPBChannelParameterSchema(FdtXmlDocument fdtXmlDocument)
		{
			return CheckXmlChannelParameterSchema(fdtXmlDocument, "Profibus");
		}
	
		/// <summary>
		/// Check XML-Docuement according FDT Schema
		/// </summary>
		/// <param name="fdtXmlDocument">FDT XML Document Object</param>
		/// <param name="sChannelType">Channel Type, Proifbus, HART, Modbus or Basic</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlChannelParameterSchema(FdtXmlDocument fdtXmlDocument, string sChannelType)
		{
			bool bResult;
			string sSchemaName = "FDT" + sChannelType + "ChannelParameterSchema";
			
			// Must build the same schema name as the string overload so both forms of a document
			// give the same result.
			bResult = CheckXmlSchema(fdtXmlDocument, sSchemaName, "x:FDT/x:FDTChannelType");
			return bResult;
		}

		/// <summary>
		/// Check XML-Docuement according FDT Schema
		/// </summary>
		/// <param name="fdtXmlDocument">FDT XML Document Object</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlUserInformationSchema(FdtXmlDocument fdtXmlDocument)
		{
			bool bResult = CheckXmlSchema(fdtXmlDocument, "FDTUserInformationSchema.xml", "x:FDT/x:FDTUserInformation");
			return bResult;
		}

		/// <summary>
		/// Check XML-Docuement according FDT Schema
		/// </summary>
		/// <param name="fdtXmlDocument">FDT XML Document Object</param>
		/// <returns>true if succeeded, false otherwise.</returns>
		public static bool CheckXmlGetChildNodesSchema(FdtXmlDocument fdtXmlDocument)
		{
			// only checking FDT root element and its xml name space - if required the other care about it
			bool bResult = CheckXmlSchema(fdtXmlDocument, "DTMSystemTagListSchema.xml", "x:FDT/x:DtmChildList");
			return bResult;
		}
	}
}
