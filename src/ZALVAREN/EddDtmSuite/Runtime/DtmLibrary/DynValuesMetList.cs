/*
 * Builds and maintains an XML document rooted at DynValues that holds one element per device
 * block, each with child elements whose value, status, unit and simulation attributes start as
 * placeholders. DynList creates the document from the device type, version checks and instance
 * variables. UpdateDynList takes an existing document and recomputes each block's enabled flags
 * and some unit and format attributes from the current instance variables. SetDeviceStatus, which
 * is static, fills DeviceStatus/STATUS from SB_001/STATUS and the MstSTATUS children of MST_
 * blocks. Indexed blocks are named prefix plus a three-digit index, and UpdateDynList parses those
 * names back into prefix and index.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	using System;
	using System.Xml;
	using ZALVAREN.EddDtmSuite.Runtime;
	using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
	using ZALVAREN.EddDtmSuite.Runtime.Text;
	using ZALVAREN.EddDtmSuite.Runtime.Variables;

    /// <summary>
    /// Provides methods, which are used to process the dynVarList.
    /// </summary>
    public class DynValuesMetList
    {
		/// <summary>
		/// Holds the instance variables needed for device identification.
		/// </summary>
		private InstanceVariables devData;

		/// <summary>
		/// Holds the parameter list.
		/// </summary>
		private Parameters parList;

		/// <summary>
		/// Holds the current Dtm Context.
		/// </summary>
		private DtmContext context;

		/// <summary>
		/// Holds the dictionary with all language dependend texts.
		/// </summary>
		private TextProvider dictionary;

		/// <summary>
		/// Initializes a new instance of the <see cref="DynValuesMetList"/> class.
		/// </summary>
		/// <param name="context">Holds the current Dtm Context.</param>
		/// <param name="devData">Holds the instance variables needed for device identification.</param>
		/// <param name="parList">Holds the parameter list.</param>
		/// <param name="dictionary">Holds the dictionary with all language dependend texts.</param>
		public DynValuesMetList(DtmContext context, InstanceVariables devData, Parameters parList, TextProvider dictionary)
		{
			// The four references are stored without checks. DynList and UpdateDynList read them
			// on every call, so a null surfaces only when those methods dereference it.
			this.devData = devData;
			this.parList = parList;
			this.context = context;
			this.dictionary = dictionary;
		}

        /// <summary>
        /// Returns the basic layout of the dynVarList string.
        /// </summary>
        /// <returns>String with base layout of the dynVarList.</returns>
        public string DynList()
        {
            // arg is rebuilt per block index in the EB and MST loops. Before those loops it holds
            // the index-0 argument created below, which the Totalizer_002 check and the
            // SimCardInfo check use.
            DtmMethodArgument arg;
            MetScanPrMethods cmets;

            XmlDocument dynListDoc = new XmlDocument();
			XmlElement dynListElem, deviceElem;
			// The root carries document-wide simulation and commError flags, both starting at "0".
			// Every block below is appended directly under this root.
			dynListDoc.LoadXml("<DynValues simulation=\"0\" commError=\"0\"/>");
			string varList = string.Empty;
            string varTyp = string.Empty;

			arg = new DtmMethodArgument(devData, context, dictionary, 0, parList);
		    // The as cast gives null rather than an exception when the looked-up object is of
		    // another type. Every later version, MST-activity and SIM check goes through cmets.
		    cmets = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

            //======================================================
		    // Devices Group -> Sensor Block
		    //------------------------------------------------------
		    // Device Status
		    UnitList unitList = new UnitList(2);
            // SB_001 is always created and always enabled. SetDeviceStatus requires SB_001/STATUS,
            // and UpdateDynList treats any SB_ block as active.
            dynListElem = dynListDoc.CreateElement("SB_001");
            dynListElem.SetAttribute("enabled", "1");
            dynListDoc.DocumentElement.AppendChild(dynListElem);

            // Re-selecting by path returns the block just appended, because each block name
            // appears once in this document. Children are then added under deviceElem, while
            // dynListElem is reused for each new child.
            deviceElem = (XmlElement)dynListDoc.SelectSingleNode("DynValues/SB_001");
            dynListElem = dynListDoc.CreateElement("STATUS");
            dynListElem.SetAttribute("enabled", "1");
            dynListElem.SetAttribute("idx", string.Empty);
            dynListElem.SetAttribute("valueStr", string.Empty);
            dynListElem.SetAttribute("valueStrFm", "---");
            dynListElem.SetAttribute("status", string.Empty);
            dynListElem.SetAttribute("nameId", string.Empty);
            dynListElem.SetAttribute("unitCode", string.Empty);
            dynListElem.SetAttribute("unitStr", string.Empty);
			dynListElem.SetAttribute("pnr", "72");
			dynListElem.SetAttribute("i1", "1");
			dynListElem.SetAttribute("i2", "0");
			deviceElem.AppendChild(dynListElem);

            // SystemTime, SystemTimeDifference and OnTime carry no enabled attribute.
            // UpdateDynList still sets enabled on them, because it touches every child of an
            // active block.
            dynListElem = dynListDoc.CreateElement("SystemTime");
            dynListElem.SetAttribute("valueStr", string.Empty);
            dynListElem.SetAttribute("valueStrFm", "---");
            dynListElem.SetAttribute("status", string.Empty);
            deviceElem.AppendChild(dynListElem);

            dynListElem = dynListDoc.CreateElement("SystemTimeDifference");
            dynListElem.SetAttribute("valueStr", "0");
            dynListElem.SetAttribute("valueStrFm", "---");
            dynListElem.SetAttribute("status", string.Empty);
            dynListElem.SetAttribute("timeUploadCount", "123");
            dynListElem.SetAttribute("timeFormat", "0");
            deviceElem.AppendChild(dynListElem);

            dynListElem = dynListDoc.CreateElement("OnTime");
            dynListElem.SetAttribute("valueStr", "0");
            dynListElem.SetAttribute("valueStrFm", "---");
            dynListElem.SetAttribute("status", string.Empty);
            deviceElem.AppendChild(dynListElem);

            dynListElem = dynListDoc.CreateElement("CHANGECOUNTER_EB");
            dynListElem.SetAttribute("enabled", "1");
            dynListElem.SetAttribute("idx", string.Empty);
            dynListElem.SetAttribute("valueStr", string.Empty);
            dynListElem.SetAttribute("valueStrFm", string.Empty);
            dynListElem.SetAttribute("status", string.Empty);
            dynListElem.SetAttribute("nameId", string.Empty);
            deviceElem.AppendChild(dynListElem);

			//===================================================
			// Devices / Device Status
			//---------------------------------------------------
            dynListElem = dynListDoc.CreateElement("DeviceStatus");
            dynListElem.SetAttribute("enabled", "0");
            dynListDoc.DocumentElement.AppendChild(dynListElem);

            deviceElem = (XmlElement)dynListDoc.SelectSingleNode("DynValues/DeviceStatus");
            dynListElem = dynListDoc.CreateElement("STATUS");
            dynListElem.SetAttribute("enabled", "0");
            dynListElem.SetAttribute("valueStr", string.Empty);
			dynListElem.SetAttribute("valueStrFm", "---");
			dynListElem.SetAttribute("status", string.Empty);
            dynListElem.SetAttribute("nameId", string.Empty);
            deviceElem.AppendChild(dynListElem);

            //===================================================
			// Devices / Number Group
			//---------------------------------------------------
			if (context.DeviceTypeId == "160391" || context.DeviceTypeId == "161391")
			{
				// Totalizer
				dynListElem = dynListDoc.CreateElement("Totalizer_001");
				dynListElem.SetAttribute("enabled", "1");
				dynListDoc.DocumentElement.AppendChild(dynListElem);

				deviceElem = (XmlElement)dynListDoc.SelectSingleNode("DynValues/Totalizer_001");
				dynListElem = dynListDoc.CreateElement("MW_phys");
				dynListElem.SetAttribute("enabled", "0");
				dynListElem.SetAttribute("valueStr", string.Empty);
				dynListElem.SetAttribute("valueStrFm", "---");
				dynListElem.SetAttribute("status", string.Empty);
				dynListElem.SetAttribute("nameId", "alex_sId_130522_080040");
				dynListElem.SetAttribute("unitCode", string.Empty);
				dynListElem.SetAttribute("unitStr", "---");
				deviceElem.AppendChild(dynListElem);
			}

			// Totalizer_002 requires the same device types plus a "V" compatibility check on the
			// index-0 argument's variables. A device of those types that fails the check gets only
			// Totalizer_001.
			if ((arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391") && cmets.IsCompatibleVersion("V", arg.Variables))
			{
				// Totalizer
				dynListElem = dynListDoc.CreateElement("Totalizer_002");
				dynListElem.SetAttribute("enabled", "1");
				dynListDoc.DocumentElement.AppendChild(dynListElem);

				deviceElem = (XmlElement)dynListDoc.SelectSingleNode("DynValues/Totalizer_002");
				dynListElem = dynListDoc.CreateElement("MW_phys");
				dynListElem.SetAttribute("enabled", "0");
				dynListElem.SetAttribute("valueStr", string.Empty);
				dynListElem.SetAttribute("valueStrFm", "---");
				dynListElem.SetAttribute("status", string.Empty);
				dynListElem.SetAttribute("nameId", "alex_sId_130522_080122");
				dynListElem.SetAttribute("unitCode", string.Empty);
				dynListElem.SetAttribute("unitStr", "---");
				deviceElem.AppendChild(dynListElem);
			}

			//===================================================
			// Devices / Number Group
			//---------------------------------------------------
			if (context.DeviceTypeId == "161391")
			{
				dynListElem = dynListDoc.CreateElement("ElectronicTemp_001");
				dynListElem.SetAttribute("enabled", "1");
				dynListDoc.DocumentElement.AppendChild(dynListElem);

				deviceElem = (XmlElement)dynListDoc.SelectSingleNode("DynValues/ElectronicTemp_001");
				dynListElem = dynListDoc.CreateElement("MW_phys");
				dynListElem.SetAttribute("enabled", "0");
				dynListElem.SetAttribute("valueStr", string.Empty);
				dynListElem.SetAttribute("valueStrFm", "---");
				dynListElem.SetAttribute("status", string.Empty);
				dynListElem.SetAttribute("nameId", "chris_sId_205");
				dynListElem.SetAttribute("unitCode", string.Empty);
				dynListElem.SetAttribute("unitStr", "---");
				deviceElem.AppendChild(dynListElem);
			}

			//===================================================
			// Devices / Network Info
			//---------------------------------------------------
			dynListElem = dynListDoc.CreateElement("NetworkInfo");
			dynListElem.SetAttribute("enabled", "0");
			dynListDoc.DocumentElement.AppendChild(dynListElem);

			// The loop runs for i = 0 through 8, giving nine ip_info_data_ children. Each child's
			// i2 equals its loop index.
			deviceElem = (XmlElement)dynListDoc.SelectSingleNode("DynValues/NetworkInfo");
			for (int i = 0; i <= 8; i++)
			{
				dynListElem = dynListDoc.CreateElement("ip_info_data_" + i.ToString());
				dynListElem.SetAttribute("enabled", "0");
				dynListElem.SetAttribute("valueStr", string.Empty);
				dynListElem.SetAttribute("valueStrFm", "---");
				dynListElem.SetAttribute("status", string.Empty);
				dynListElem.SetAttribute("nameId", string.Empty);
				// Indices 0 to 6 are typed ipAddress, and indices 7 and 8 are typed time.
				if (i < 7)
				{
					dynListElem.SetAttribute("type", "ipAddress");
				}
				else
				{
					dynListElem.SetAttribute("type", "time");
				}

				dynListElem.SetAttribute("idx", string.Empty);
				dynListElem.SetAttribute("pnr", "98");
				dynListElem.SetAttribute("i1", "1");
				dynListElem.SetAttribute("i2", i.ToString());
				deviceElem.AppendChild(dynListElem);
			}

			//===================================================
			// Devices / SIM Card Info
			//---------------------------------------------------
			dynListElem = dynListDoc.CreateElement("SimCardInfo");
			dynListElem.SetAttribute("enabled", "0");
			dynListDoc.DocumentElement.AppendChild(dynListElem);

			if (cmets.IsCompatibleVersion("U", devData) && cmets.SimCardInfoAvailable(arg))
			{
				deviceElem = (XmlElement)dynListDoc.SelectSingleNode("DynValues/SimCardInfo");
				dynListElem = dynListDoc.CreateElement("SIMCARD_ID");
				dynListElem.SetAttribute("valueStr", string.Empty);
				dynListElem.SetAttribute("valueStrFm", "---");
				dynListElem.SetAttribute("status", string.Empty);
				deviceElem.AppendChild(dynListElem);

				dynListElem = dynListDoc.CreateElement("SIMCARD_STATIONARYDATA");
				dynListElem.SetAttribute("valueStr", string.Empty);
				dynListElem.SetAttribute("valueStrFm", "---");
				dynListElem.SetAttribute("status", string.Empty);
				deviceElem.AppendChild(dynListElem);
			}

			//===================================================
			// Devices / SIL CPU
			//---------------------------------------------------
			if (context.DeviceTypeId == "160391" || context.DeviceTypeId == "161391")
			{
				dynListElem = dynListDoc.CreateElement("SIL_CPU");
				dynListElem.SetAttribute("enabled", "0");
				dynListDoc.DocumentElement.AppendChild(dynListElem);

				deviceElem = (XmlElement)dynListDoc.SelectSingleNode("DynValues/SIL_CPU");
				dynListElem = dynListDoc.CreateElement("MW_phys");
				dynListElem.SetAttribute("enabled", "0");
				dynListElem.SetAttribute("valueStr", "0");
				dynListElem.SetAttribute("valueStrFm", "---");
				dynListElem.SetAttribute("status", string.Empty);
				dynListElem.SetAttribute("nameId", "3502");
				dynListElem.SetAttribute("unitCode", "39");
				dynListElem.SetAttribute("unitStr", "mA");
				dynListElem.SetAttribute("simulation", "0");
				dynListElem.SetAttribute("simulationValue", "0");
				dynListElem.SetAttribute("simulationEnabled", "1");
				deviceElem.AppendChild(dynListElem);

				dynListElem = dynListDoc.CreateElement("SilState");
				dynListElem.SetAttribute("enabled", "0");
				dynListElem.SetAttribute("valueStr", "0");
				dynListElem.SetAttribute("valueStrFm", "---");
				dynListElem.SetAttribute("status", string.Empty);
				dynListElem.SetAttribute("unitCode", string.Empty);
				dynListElem.SetAttribute("unitStr", "---");
				deviceElem.AppendChild(dynListElem);
			}

			//======================================================
			// Evaluation Block Group
			//------------------------------------------------------
			varTyp = "EB";
			varList = "EbChangeCounter";
			// Block indices run from 1 to MaxEbCount inclusive, so a maximum of 0 creates no EB
			// blocks. A fresh argument is built for each index and passed to IsMstActive.
			for (int i = 1; i <= devData.GetVariable("MaxEbCount").ValueInt; i++)
			{
				arg = new DtmMethodArgument(devData, context, dictionary, i, parList);

				// Indices 11 to 14, 16 and 17 are always considered. Any other index is considered
				// only when IsMstActive reports true for it.
				if (i == 16 || i == 17 || cmets.IsMstActive(arg) || (i >= 11 && i <= 14))
				{
					InstanceVariable varType;
					// Even a considered index produces no EB block when EbType cannot be found for
					// it. A found type picks the child list, for example 4 gives
					// "STATUS;STATISTIK", 1 gives "MW_schalt;STATUS", and any other value gives
					// just "STATUS".
					if ((varType = devData.GetVariable("EbType", varTyp, i)) != null)
					{
						string varNameList = "STATUS";
						if (varType.ValueInt == 4) // Statistics
						{
							varNameList = "STATUS;STATISTIK";
						}

						if (varType.ValueInt == 1) // Relais
						{
							varNameList = "MW_schalt;STATUS";
						}

						// An index is formatted to three digits, for example 7 becomes "EB_007".
						// UpdateDynList relies on these last three characters to recover the
						// index.
						dynListElem = dynListDoc.CreateElement("EB_" + i.ToString("000"));
						dynListElem.SetAttribute("enabled", "1");
						dynListDoc.DocumentElement.AppendChild(dynListElem);

						string[] varNameArray = varNameList.Split(new char[] { ';' });
						for (int x = 0; x < varNameArray.Length; x++)
						{
							// The lookup runs again on every inner iteration but returns the same
							// EB block each time, so all children land under it in list order.
							deviceElem = (XmlElement)dynListDoc.SelectSingleNode("DynValues/EB_" + i.ToString("000"));
							dynListElem = dynListDoc.CreateElement(varNameArray[x]);
							dynListElem.SetAttribute("enabled", "1");
							dynListElem.SetAttribute("idx", string.Empty);
							dynListElem.SetAttribute("valueStr", string.Empty);
							dynListElem.SetAttribute("valueStrFm", "---");
							dynListElem.SetAttribute("status", string.Empty);
							dynListElem.SetAttribute("nameId", string.Empty);
							dynListElem.SetAttribute("unitCode", string.Empty);
							dynListElem.SetAttribute("unitStr", string.Empty);
							// Only the STATISTIK child gets a label, which holds the plain block
							// index, for example "7" rather than "007".
							if (varNameArray[x] == "STATISTIK")
							{
								dynListElem.SetAttribute("label", i.ToString());
							}

							if (varNameArray[x] == "STATUS")
							{
								dynListElem.SetAttribute("pnr", "72");
								dynListElem.SetAttribute("i1", "n");
								dynListElem.SetAttribute("i2", "1");
							}

							dynListElem.SetAttribute("simulationEnabled", "1");
							deviceElem.AppendChild(dynListElem);
						}
					}
				}
			}

			//===================================================
			// Function Block Group
			//---------------------------------------------------
			for (int i = 1; i <= devData.GetVariable("MaxMstCount").ValueInt; i++)
			{
				arg = new DtmMethodArgument(devData, context, dictionary, i, parList);
				if (cmets.IsMstActive(arg))
				{
					dynListElem = dynListDoc.CreateElement("MST_" + i.ToString("000"));
					dynListElem.SetAttribute("enabled", "1");
					dynListDoc.DocumentElement.AppendChild(dynListElem);

					// The default list has six children. For device type "160662" at index 4 or
					// above, MW_schalt is inserted, giving seven. A successful "R" check appends
					// SensorSTATUS, so for example index 5 of a "160662" device that passes "R"
					// gets eight children.
					string varNameList = "MW_phys;MW_proz;MW_linproz;MW_skal;STATUS;MstSTATUS";
					if (context.DeviceTypeId == "160662" && i >= 4)
					{
						varNameList = "MW_phys;MW_proz;MW_linproz;MW_skal;MW_schalt;STATUS;MstSTATUS";
					}

					if (cmets.IsCompatibleVersion("R", devData))
					{
						varNameList += ";SensorSTATUS";
					}

					varTyp = "FB";
					string[] varNameArray = varNameList.Split(new char[] { ';' });
					for (int x = 0; x < varNameArray.Length; x++)
					{
						deviceElem = (XmlElement)dynListDoc.SelectSingleNode("DynValues/MST_" + i.ToString("000"));
						dynListElem = dynListDoc.CreateElement(varNameArray[x]);
						dynListElem.SetAttribute("enabled", "1");
						dynListElem.SetAttribute("idx", string.Empty);
						dynListElem.SetAttribute("valueStr", string.Empty);
						dynListElem.SetAttribute("valueStrFm", "---");
						dynListElem.SetAttribute("status", string.Empty);

						// Each child name selects its attribute set. Names with no case, which
						// none of the lists produce, keep only the common attributes set above.
						switch (varNameArray[x])
						{
							case "MW_schalt":
							case "MW_phys":
								// For "160662" the unit and format are left empty. For other types
								// they come from the block's FbUnitSel and FbAdjustFormat, and the
								// code expects those variables to exist for every active index.
								if (context.DeviceTypeId == "160662")
								{
									dynListElem.SetAttribute("unitCode", string.Empty);
									dynListElem.SetAttribute("unitStr", string.Empty);
									dynListElem.SetAttribute("formatInfo", string.Empty);
								}
								else
								{
									// The same FbUnitSel variable supplies both values: ValueStr
									// becomes unitCode, and ValueInt is turned into unitStr by
									// UnitList.Unit, which keeps the code and the text consistent.
									dynListElem.SetAttribute("unitCode", devData.GetVariable("FbUnitSel", varTyp, i).ValueStr);
									dynListElem.SetAttribute("unitStr", unitList.Unit(devData.GetVariable("FbUnitSel", varTyp, i).ValueInt));
									dynListElem.SetAttribute("formatInfo", devData.GetVariable("FbAdjustFormat", varTyp, i).ValueStr);
								}

								dynListElem.SetAttribute("nameId", "3804");
								dynListElem.SetAttribute("pnr", "27");
								dynListElem.SetAttribute("i1", "0");
								dynListElem.SetAttribute("i2", "meh");
								dynListElem.SetAttribute("i3", "n");
								dynListElem.SetAttribute("i4", "2");
								dynListElem.SetAttribute("simulation", "0");
								dynListElem.SetAttribute("simulationValue", "0");
								dynListElem.SetAttribute("simulationEnabled", "1");
								break;
							// MW_proz and MW_linproz use a fixed unit code 57, whose text comes
							// from the same UnitList. Their unit does not depend on block
							// variables or device type.
							case "MW_proz":
								dynListElem.SetAttribute("unitCode", "57");
								dynListElem.SetAttribute("unitStr", unitList.Unit(57));
								dynListElem.SetAttribute("formatInfo", "2");
								dynListElem.SetAttribute("nameId", "9");
								dynListElem.SetAttribute("pnr", "27");
								dynListElem.SetAttribute("i1", "1");
								dynListElem.SetAttribute("i2", "57");
								dynListElem.SetAttribute("i3", "n");
								dynListElem.SetAttribute("i4", "2");
								dynListElem.SetAttribute("simulation", "0");
								dynListElem.SetAttribute("simulationValue", "0");
								dynListElem.SetAttribute("simulationEnabled", "1");
								break;
							case "MW_linproz":
								dynListElem.SetAttribute("unitCode", "57");
								dynListElem.SetAttribute("unitStr", unitList.Unit(57));
								dynListElem.SetAttribute("formatInfo", "2");
								dynListElem.SetAttribute("nameId", "11");
								dynListElem.SetAttribute("pnr", "27");
								dynListElem.SetAttribute("i1", "2");
								dynListElem.SetAttribute("i2", "106");
								dynListElem.SetAttribute("i3", "n");
								dynListElem.SetAttribute("i4", "2");
								dynListElem.SetAttribute("simulation", "0");
								dynListElem.SetAttribute("simulationValue", "0");
								dynListElem.SetAttribute("simulationEnabled", "1");
								break;
							// MW_skal follows the MW_phys pattern but reads the scaling variables
							// FbScalingUnitSel and FbScalingFormat.
							case "MW_skal":
								if (context.DeviceTypeId == "160662")
								{
									dynListElem.SetAttribute("unitCode", string.Empty);
									dynListElem.SetAttribute("unitStr", string.Empty);
									dynListElem.SetAttribute("formatInfo", string.Empty);
								}
								else
								{
									dynListElem.SetAttribute("unitCode", devData.GetVariable("FbScalingUnitSel", varTyp, i).ValueStr);
									dynListElem.SetAttribute("unitStr", unitList.Unit(devData.GetVariable("FbScalingUnitSel", varTyp, i).ValueInt));
									dynListElem.SetAttribute("formatInfo", devData.GetVariable("FbScalingFormat", varTyp, i).ValueStr);
								}

								dynListElem.SetAttribute("nameId", "10");
								dynListElem.SetAttribute("pnr", "27");
								dynListElem.SetAttribute("i1", "3");
								dynListElem.SetAttribute("i2", "250");
								dynListElem.SetAttribute("i3", "n");
								dynListElem.SetAttribute("i4", "2");
								dynListElem.SetAttribute("simulation", "0");
								dynListElem.SetAttribute("simulationValue", "0");
								dynListElem.SetAttribute("simulationEnabled", "1");
								break;
							case "STATUS":
								dynListElem.SetAttribute("pnr", "72");
								dynListElem.SetAttribute("i1", "n");
								dynListElem.SetAttribute("i2", "2");
								break;
							// SetDeviceStatus reads the valueStr of these MstSTATUS children to
							// decide whether any function block affects the overall device state.
							case "MstSTATUS":
								dynListElem.SetAttribute("pnr", "157");
								dynListElem.SetAttribute("i1", "n");
								break;
							case "SensorSTATUS":
								dynListElem.SetAttribute("nameId", "alex_sId_121022_162704");
								dynListElem.SetAttribute("pnr", "225");
								dynListElem.SetAttribute("i1", "0");
								dynListElem.SetAttribute("i2", "0");
								dynListElem.SetAttribute("i3", "n");
								dynListElem.SetAttribute("i4", "1");
								break;
						}

						deviceElem.AppendChild(dynListElem);
					}
				}
			}

			//======================================================
			// Action Block Group
			//------------------------------------------------------
			varList = "AbChangeCounter";
			varTyp = "AB";
			for (int i = 1; i <= devData.GetVariable("MaxAbCount").ValueInt; i++)
			{
				if (devData.GetVariable(varList, varTyp, i) != null)
				{
					dynListElem = dynListDoc.CreateElement("AB_" + i.ToString("000"));
					dynListElem.SetAttribute("enabled", "1");
					dynListDoc.DocumentElement.AppendChild(dynListElem);

					deviceElem = (XmlElement)dynListDoc.SelectSingleNode("DynValues/AB_" + i.ToString("000"));
					// AbType selects the value child. Types 1, 6, 8 and 13 get MW_schalt, and
					// every other type gets MW_phys with unit code 39.
					int varType = devData.GetVariable("AbType", varTyp, i).ValueInt;
					switch (varType)
					{
						case 1: // Relais
						case 6: // Switch impuls
						case 8: // Switch impuls (MFC)
						case 13:// Current output total
							dynListElem = dynListDoc.CreateElement("MW_schalt");
							dynListElem.SetAttribute("enabled", "1");
							dynListElem.SetAttribute("idx", string.Empty);
							dynListElem.SetAttribute("valueStr", string.Empty);
							dynListElem.SetAttribute("valueStrFm", "---");
							dynListElem.SetAttribute("status", string.Empty);
							dynListElem.SetAttribute("nameId", string.Empty);
							dynListElem.SetAttribute("unitCode", string.Empty);
							dynListElem.SetAttribute("unitStr", string.Empty);

							dynListElem.SetAttribute("pnr", "27");
							dynListElem.SetAttribute("i1", "0");
							dynListElem.SetAttribute("i2", "250");
							dynListElem.SetAttribute("i3", "n");
							dynListElem.SetAttribute("i4", "3");
							dynListElem.SetAttribute("simulation", "0");
							dynListElem.SetAttribute("simulationValue", "0");
							// Among the switching types, simulation is disabled only for type 6.
							// For example, type 8 keeps simulationEnabled at "1".
							if (varType == 6)
							{
								dynListElem.SetAttribute("simulationEnabled", "0");
							}
							else
							{
								dynListElem.SetAttribute("simulationEnabled", "1");
							}

							deviceElem.AppendChild(dynListElem);
							break;
						default:
							dynListElem = dynListDoc.CreateElement("MW_phys");
							dynListElem.SetAttribute("enabled", "1");
							dynListElem.SetAttribute("idx", string.Empty);
							dynListElem.SetAttribute("valueStr", string.Empty);
							dynListElem.SetAttribute("valueStrFm", "---");
							dynListElem.SetAttribute("status", string.Empty);
							dynListElem.SetAttribute("nameId", string.Empty);
							dynListElem.SetAttribute("unitCode", "39");
							dynListElem.SetAttribute("unitStr", unitList.Unit(39));
							dynListElem.SetAttribute("formatInfo", "2");
							dynListElem.SetAttribute("pnr", "27");
							dynListElem.SetAttribute("i1", "0");
							dynListElem.SetAttribute("i2", "39");
							dynListElem.SetAttribute("i3", "n");
							dynListElem.SetAttribute("i4", "3");
							dynListElem.SetAttribute("simulation", "0");
							dynListElem.SetAttribute("simulationValue", "0");
							// Among the remaining types, only 3 and 10 allow simulation. For
							// example, type 2 gets MW_phys with simulationEnabled "0".
							if (varType == 3 || varType == 10)
							{
								dynListElem.SetAttribute("simulationEnabled", "1");
							}
							else
							{
								dynListElem.SetAttribute("simulationEnabled", "0");
							}

							deviceElem.AppendChild(dynListElem);
							break;
					}

					// Every AB block gets STATUS after its value child, whatever its type.
					dynListElem = dynListDoc.CreateElement("STATUS");
					dynListElem.SetAttribute("enabled", "1");
					dynListElem.SetAttribute("idx", string.Empty);
					dynListElem.SetAttribute("valueStr", string.Empty);
					dynListElem.SetAttribute("valueStrFm", "---");
					dynListElem.SetAttribute("status", string.Empty);
					dynListElem.SetAttribute("nameId", string.Empty);
					dynListElem.SetAttribute("unitCode", string.Empty);
					dynListElem.SetAttribute("unitStr", string.Empty);
					dynListElem.SetAttribute("pnr", "72");
					dynListElem.SetAttribute("i1", "n");
					dynListElem.SetAttribute("i2", "3");
					deviceElem.AppendChild(dynListElem);
					// AbType is read again here, and types 1 and 13 also get two statistic
					// children whose idx holds the unpadded block index. Type 6 and 8 blocks
					// therefore end with STATUS.
					switch (devData.GetVariable("AbType", varTyp, i).ValueInt)
					{
						case 1: // Relais
						case 13: // Relais Total
							dynListElem = dynListDoc.CreateElement("RelaisStatistic");
							dynListElem.SetAttribute("enabled", "1");
							dynListElem.SetAttribute("idx", i.ToString());
							dynListElem.SetAttribute("valueStr", string.Empty);
							dynListElem.SetAttribute("valueStrFm", "---");
							dynListElem.SetAttribute("status", string.Empty);
							dynListElem.SetAttribute("nameId", "6394");
							dynListElem.SetAttribute("unitCode", string.Empty);
							dynListElem.SetAttribute("unitStr", string.Empty);
							deviceElem.AppendChild(dynListElem);

							dynListElem = dynListDoc.CreateElement("RelaisSwitchOn");
							dynListElem.SetAttribute("enabled", "1");
							dynListElem.SetAttribute("idx", i.ToString());
							dynListElem.SetAttribute("valueStr", string.Empty);
							dynListElem.SetAttribute("valueStrFm", "---");
							dynListElem.SetAttribute("status", string.Empty);
							dynListElem.SetAttribute("nameId", "Alex_sId_150618_095715");
							dynListElem.SetAttribute("unitCode", string.Empty);
							dynListElem.SetAttribute("unitStr", string.Empty);
							deviceElem.AppendChild(dynListElem);
							break;
					}
				}
			}

			//======================================================
        	// Pid Block Group
			//------------------------------------------------------
			varTyp = "PB";
            // PB blocks run from 1 to MaxPbCount and start disabled, while their two children
            // start enabled. Only UpdateDynList can switch a PB block on.
            for (int i = 1; i <= devData.GetVariable("MaxPbCount").ValueInt; i++)
            {
				dynListElem = dynListDoc.CreateElement("PB_" + i.ToString("000"));
				dynListElem.SetAttribute("enabled", "0");
				dynListDoc.DocumentElement.AppendChild(dynListElem);

				string varNameList = "MW_phys;STATUS";

                string[] varNameArray = varNameList.Split(new char[] { ';' });
                for (int x = 0; x < varNameArray.Length; x++)
                {
                    deviceElem = (XmlElement)dynListDoc.SelectSingleNode("DynValues/PB_" + i.ToString("000"));
                    dynListElem = dynListDoc.CreateElement(varNameArray[x]);
                    dynListElem.SetAttribute("enabled", "1");
                    dynListElem.SetAttribute("idx", string.Empty);
                    dynListElem.SetAttribute("valueStr", string.Empty);
                    dynListElem.SetAttribute("valueStrFm", "---");
                    dynListElem.SetAttribute("status", string.Empty);
                    dynListElem.SetAttribute("nameId", string.Empty);
					// Both children take the unit from PbUnitSel and the format from
					// PbDecimalPointWord, the same variables UpdateDynList refreshes for active PB
					// blocks.
					dynListElem.SetAttribute("unitCode", devData.GetVariable("PbUnitSel", varTyp, i).ValueStr);
					dynListElem.SetAttribute("unitStr", unitList.Unit(devData.GetVariable("PbUnitSel", varTyp, i).ValueInt));
					dynListElem.SetAttribute("formatInfo", devData.GetVariable("PbDecimalPointWord", varTyp, i).ValueStr);
					deviceElem.AppendChild(dynListElem);
                }
            }

			//======================================================
            // Trend Block Group
			//------------------------------------------------------
			varTyp = "TB";
            // Trend blocks are zero-based, unlike the other groups. For example, MaxTbCount 3
            // yields TB_000, TB_001 and TB_002, and 0 yields none.
            for (int i = 0; i <= devData.GetVariable("MaxTbCount").ValueInt - 1; i++)
            {
				dynListElem = dynListDoc.CreateElement("TB_" + i.ToString("000"));
				dynListElem.SetAttribute("enabled", "0");
				dynListDoc.DocumentElement.AppendChild(dynListElem);

                string varNameList = "TrendAction;TrendCount;TrendStatus;MW_COUNTMAX;MW_START;MW_END";
                string[] varNameArray = varNameList.Split(new char[] { ';' });
                for (int x = 0; x < varNameArray.Length; x++)
                {
                    deviceElem = (XmlElement)dynListDoc.SelectSingleNode("DynValues/TB_" + i.ToString("000"));
                    // Trend children are all named DynVar, and the variable name goes into a name
                    // attribute. Their valueStr starts at "0" rather than empty.
                    dynListElem = dynListDoc.CreateElement("DynVar");
                    dynListElem.SetAttribute("enabled", "1");
					dynListElem.SetAttribute("name", varNameArray[x]);
					dynListElem.SetAttribute("idx", string.Empty);
                    dynListElem.SetAttribute("valueStr", "0");
                    dynListElem.SetAttribute("valueStrFm", "---");
                    dynListElem.SetAttribute("status", string.Empty);
					deviceElem.AppendChild(dynListElem);
                }
            }

			// The whole document, root included, is returned as an XML string. No reference to the
			// XmlDocument is kept.
			return dynListDoc.InnerXml.ToString();
        }

        /// <summary>
        /// Updates the dynVarList.
        /// </summary>
        /// <param name="dynVersion">Version of the dynVarList.</param>
        /// <param name="dynVarListDoc">Actual used dynVarList.</param>
        /// <returns>Updated dynVarList.</returns>
        public string UpdateDynList(int dynVersion, XmlDocument dynVarListDoc)
        {
            UnitList unitList = new UnitList(2);

            // Only attributes are changed inside this loop, never child elements, so the node
            // lists being iterated keep their members.
            foreach (XmlElement deviceElem in dynVarListDoc.SelectNodes("DynValues/*"))
            {
                // These four blocks have no three-digit index suffix, so the parsing below would
                // fail on them with a FormatException. They keep whatever enabled value they
                // already have.
                if (deviceElem.Name == "DeviceStatus" || deviceElem.Name == "NetworkInfo" || deviceElem.Name == "SimCardInfo" || deviceElem.Name == "SIL_CPU")
                {
                    continue;
                }

                // The index comes from the last three characters and the kind from the first
                // three. For example, "MST_012" gives kind "MST" and index 12, and "AB_005" gives
                // "AB_" and 5.
                int dynVarNum = int.Parse(deviceElem.Name.Substring(deviceElem.Name.Length - 3));
                string dynVarTyp = deviceElem.Name.Substring(0, 3);
                bool isActive = false;
                // Blocks whose prefix matches no case, such as Totalizer_001 (prefix "Tot") or
                // ElectronicTemp_001 (prefix "Ele"), stay inactive and are disabled below.
                switch (dynVarTyp)
                {
                    case "SB_":
                        isActive = true;
                        break;
                    // An EB, MST or AB block is active when its type variable exists and is
                    // non-zero. This is checked afresh, so blocks created on other grounds in
                    // DynList can still be switched off here.
                    case "EB_":
                        if (devData.GetVariable("EbType", "EB", dynVarNum) != null)
                        {
                            if (devData.GetVariable("EbType", "EB", dynVarNum).ValueInt != 0)
                            {
                                isActive = true;
                            }
                        }

                        break;
                    case "MST":
                        if (devData.GetVariable("FbType", "FB", dynVarNum) != null)
                        {
                            if (devData.GetVariable("FbType", "FB", dynVarNum).ValueInt != 0)
                            {
                                isActive = true;
                            }
                        }

                        break;
                    case "AB_":
                        if (devData.GetVariable("AbType", "AB", dynVarNum) != null)
                        {
                            if (devData.GetVariable("AbType", "AB", dynVarNum).ValueInt != 0)
                            {
                                isActive = true;
                            }
                        }

                        break;
                    case "PB_":
						// PB blocks can be activated only when dynVersion is 2, and then only with
						// a non-zero PbSourceBlock. With any other version, every PB block ends up
						// disabled.
						if (dynVersion == 2)
						{
							if (devData.GetVariable("PbSourceBlock", "PB", dynVarNum) != null)
							{
								if (devData.GetVariable("PbSourceBlock", "PB", dynVarNum).ValueInt != 0)
								{
									isActive = true;
								}
							}
						}

                        break;
                    // Trend blocks use their zero-based index directly, so TB_000 is checked
                    // against TrendActive index 0.
                    case "TB_":
                        if (devData.GetVariable("TrendActive", "TB", dynVarNum) != null)
                        {
                            if (devData.GetVariable("TrendActive", "TB", dynVarNum).ValueInt != 0)
                            {
                                isActive = true;
                            }
                        }

                        break;
                }

                if (isActive == true)
                {
                    deviceElem.SetAttribute("enabled", "1");

                    // For device type "160662", only the block flag is set. The children keep
                    // their current enabled values and unit attributes, so children disabled by an
                    // earlier call stay disabled.
                    if (context.DeviceTypeId == "160662")
                    {
                    }
                    else
                    {
                        // Every child of an active block is re-enabled. Only MST and PB children
                        // also get unit and format attributes refreshed from the current
                        // variables.
                        foreach (XmlElement dynVar in deviceElem.SelectNodes("*"))
                        {
                            dynVar.SetAttribute("enabled", "1");
                            switch (dynVarTyp)
                            {
                                case "EB_":
                                    break;
                                case "MST":
                                    // Only MW_phys and MW_skal are refreshed. MW_schalt exists
                                    // only for "160662" devices, which never reach this branch, so
                                    // it needs no case here.
                                    switch (dynVar.Name)
                                    {
                                        case "MW_phys":
                                            dynVar.SetAttribute("unitCode", devData.GetVariable("FbUnitSel", "FB", dynVarNum).ValueStr);
                                            dynVar.SetAttribute("unitStr", unitList.Unit(devData.GetVariable("FbUnitSel", "FB", dynVarNum).ValueInt));
                                            dynVar.SetAttribute("formatInfo", devData.GetVariable("FbAdjustFormat", "FB", dynVarNum).ValueStr);
                                            break;

                                        case "MW_skal":
                                            dynVar.SetAttribute("unitCode", devData.GetVariable("FbScalingUnitSel", "FB", dynVarNum).ValueStr);
                                            dynVar.SetAttribute("unitStr", unitList.Unit(devData.GetVariable("FbScalingUnitSel", "FB", dynVarNum).ValueInt));
                                            dynVar.SetAttribute("formatInfo", devData.GetVariable("FbScalingFormat", "FB", dynVarNum).ValueStr);
                                            break;
                                    }

                                    break;
                                case "AB_":
                                    break;
                                case "PB_":
                                    dynVar.SetAttribute("unitCode", devData.GetVariable("PbUnitSel", "PB", dynVarNum).ValueStr);
                                    dynVar.SetAttribute("unitStr", unitList.Unit(devData.GetVariable("PbUnitSel", "PB", dynVarNum).ValueInt));
                                    dynVar.SetAttribute("formatInfo", devData.GetVariable("PbDecimalPointWord", "PB", dynVarNum).ValueStr);
                                    break;
                                case "TB_":
                                    break;
							}
						}
                    }
                }
                else
                {
                    // An inactive block is disabled together with all its children, even ones that
                    // were enabled individually.
                    deviceElem.SetAttribute("enabled", "0");
                    foreach (XmlElement dynVar in deviceElem.SelectNodes("*"))
                    {
                        dynVar.SetAttribute("enabled", "0");
                    }
                }
            }

            // The document passed in is modified in place as well as serialized, so the caller's
            // XmlDocument reflects the update.
            return dynVarListDoc.InnerXml.ToString();
        }

		#region Static Methods

		/// <summary>
		/// Sets the device state information.
		/// </summary>
		/// <param name="dynVarList">Used dynVarList.</param>
		/// <param name="context">Actual Dtm Context.</param>
		/// <param name="dictionary">Holds the dictionary with all language dependend texts.</param>
		public static void SetDeviceStatus(XmlDocument dynVarList, DtmContext context, TextProvider dictionary)
		{
			// Both nodes must exist, as DynList creates them. The method does not return anything;
			// it only rewrites the valueStr and valueStrFm attributes of DeviceStatus/STATUS.
			XmlElement deviceStatusElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/DeviceStatus/STATUS");
			XmlElement sensorStatusElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/STATUS");
			// Until the sensor STATUS reports allDataLoaded, the device status is reset to "0" and
			// "---". Only after that is valueStr trusted to be numeric and passed to int.Parse.
			if (sensorStatusElem.GetAttribute("status") == "allDataLoaded")
			{
				int alarmValue = int.Parse(sensorStatusElem.GetAttribute("valueStr"));
				if (alarmValue == 0)
				{
					// Check if any installed device is in warning or maintance state.
					deviceStatusElem.SetAttribute("valueStrFm", dictionary.Text("5"));
					// The status starts as text "5" with value "0", and it is replaced only if a
					// function block reports a relevant state.
					deviceStatusElem.SetAttribute("valueStr", "0");
					// MST blocks are checked in document order, and the first one whose state is
					// neither "0" nor "29" wins. For example, with MST_001 "0", MST_002 "29" and
					// MST_003 "5", the result is value "5" and text "149", and MST_004 is not
					// checked.
					foreach (XmlNode mstXml in dynVarList.SelectNodes("DynValues/*/MstSTATUS"))
					{
						// The path matches MstSTATUS under any block, so blocks whose names do not
						// start with MST_ are skipped explicitly.
						if (mstXml.ParentNode.Name.StartsWith("MST_") == false)
						{
							continue;
						}

						string mstStateStr = mstXml.Attributes.GetNamedItem("valueStr").Value;
						if (mstStateStr == "0" || mstStateStr == "29")
						{
							continue;
						}

						deviceStatusElem.SetAttribute("valueStrFm", dictionary.Text("149"));
						deviceStatusElem.SetAttribute("valueStr", mstStateStr);
						break;
					}
				}
				else
				{
					string category = string.Empty;
					// A non-zero alarm is looked up among the device error codes loaded for this
					// context. When no entry matches, the category stays empty.
					DeviceErrorCodes errCodes = VariableHandling.LoadDeviceErrorCodes(context);
					DeviceErrorCode errCode = errCodes.Items.GetItemByErrorCode(alarmValue);
					if (errCode != null)
					{
						category = errCode.CategoryId;
					}

					deviceStatusElem.SetAttribute("valueStr", sensorStatusElem.GetAttribute("valueStr"));
					// The formatted text is the category followed by the alarm padded to three
					// digits. For example, category C with alarm 7 gives "C007", and no matching
					// entry gives "007".
					deviceStatusElem.SetAttribute("valueStrFm", category + alarmValue.ToString("000"));
				}
			}
			else
			{
				// Sensor data not loaded.
				deviceStatusElem.SetAttribute("valueStr", "0");
				// This branch ignores the MST states entirely, so the device status shows "---"
				// whenever sensor data is incomplete.
				deviceStatusElem.SetAttribute("valueStrFm", "---");
			}
		}

		#endregion
    }
}
