/*
 * Converts instance data exported by an older DTM into the current instance variable model.
 * OpenImportFileV1 or SetXmlData must succeed first: they keep the inner parameter document in
 * oldData and read the device type id and DTM version from it, reporting failures through
 * LastError. ImportXmlV1 then maps each current variable to an old element through a per-family
 * conversion table and rebuilds function blocks from the numbered BT groups. It also imports
 * linearisation tables and order texts, and finally converts lengths, pressures and trend values
 * into the units selected in the device. convertStat translates the old status code of each
 * imported value.
 */
using System;
using System.Xml;
using System.Collections.Specialized;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;

using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Import from PC-Soft 2.0 DTM
	/// </summary>
	public class ImportInstanceDataV1
	{
		/// <summary>
		/// Holds the parsed inner document, rooted at VVODeviceParameter once SetXmlData succeeds;
		/// ImportXmlV1 reads its DocumentElement directly, so a successful SetXmlData is a
		/// precondition for the import.
		/// </summary>
		private XmlDocument oldData = null;
		/// <summary>
		/// Message from the latest failed open or set call; a later success does not clear it.
		/// </summary>
		private string lastError = null;
		/// <summary>
		/// Starts empty and is set from the val attribute of device_type_id; ImportXmlV1 passes it
		/// to LoadParameterData to get the parameter descriptions.
		/// </summary>
		private string deviceTypeId = null;
		/// <summary>
		/// Stays null when neither dtm_version location exists in the old data.
		/// </summary>
		private string sDtmVersion = null;

		/// <summary>
		/// Initialize some components
		/// </summary>
		public ImportInstanceDataV1()
			: base()
		{
			this.deviceTypeId = "";
			this.lastError = "";
			this.oldData = new XmlDocument();
			// With no resolver, loading does not fetch external DTDs or entities referenced by the
			// imported data.
			this.oldData.XmlResolver = null;
		}

		public string LastError
		{
			get { return this.lastError; }
			set { this.lastError = value; }
		}

		/// <summary>
		/// Loads an export file whose root must be vvoexport and hands only the root's inner XML to
		/// SetXmlData, so the wrapper element is dropped; returns false with lastError set on a
		/// parse error or a wrong root.
		/// </summary>
		public bool OpenImportFileV1(string filePath)
		{
			XmlDocument xml = new XmlDocument();
			xml.XmlResolver = null;
			System.IO.TextReader textReader = new System.IO.StreamReader(filePath);
			try
			{
				// Parse errors end up here and become a false result carrying the parser message.
				xml.Load(textReader);
			}
			catch (System.Exception ex)
			{
				this.lastError = "Invalid Instance Data " + ex.Message;
				return false;
			}
			if (xml.DocumentElement == null)
			{
				this.lastError = "Invalid Instance Data";
				return false;
			}

			if (xml.DocumentElement.Name != "vvoexport")
			{
				this.lastError = "Invalid Instance Data";
				return false;
			}

			return SetXmlData(xml.DocumentElement.InnerXml);
		}

		/// <summary>
		/// Parses the inner parameter XML into oldData and requires a VVODeviceParameter root plus
		/// a device_type_id element, while dtm_version is optional. Each element is looked up
		/// directly under the root first and then under a BTN child, so both layouts are accepted.
		/// </summary>
		public bool SetXmlData(string oldDataXml)
		{
			this.oldData.LoadXml(oldDataXml);
			if (this.oldData.DocumentElement == null)
			{
				this.lastError = "Invalid Instance Data";
				return false;
			}

			if (this.oldData.DocumentElement.Name != "VVODeviceParameter")
			{
				this.lastError = "Invalid Instance Data";
				return false;
			}

			XmlElement element;
			element = (oldData.SelectSingleNode("VVODeviceParameter/dtm_version") as XmlElement);
			if (element == null)
			{
				element = (oldData.SelectSingleNode("VVODeviceParameter/BTN/dtm_version") as XmlElement);
			}
			if (element != null)
			{
				// GetAttribute gives an empty string when val is missing, so a present element
				// without val yields "" rather than null.
				this.sDtmVersion = element.GetAttribute("val");
			}

			element = (oldData.SelectSingleNode("VVODeviceParameter/device_type_id") as XmlElement);
			if (element == null)
			{
				element = (oldData.SelectSingleNode("VVODeviceParameter/BTN/device_type_id") as XmlElement);
			}
			if (element != null)
			{
				this.deviceTypeId = element.GetAttribute("val");
			}
			else
			{
				// Without a device type id the parameter data for the import cannot be loaded, so
				// the data is rejected.
				this.lastError = "Invalid Instance Data";
				return false;
			}


			return true;
		}

		/// <summary>
		/// get new device type
		/// </summary>
		public string DeviceTypeId
		{
			get { return this.deviceTypeId; }
		}

		public string DtmVersion
		{
			get { return this.sDtmVersion; }
		}

		/// <summary>
		/// Each name's ordinal is the number of the old BT group it is read from, and the name is
		/// the key of the new block group; for example MB has ordinal 6 and is filled from BT06.
		/// count ends the block loop.
		/// </summary>
		public enum OldBtBlockNoToNewBlockId
		{
			SB,
			EB,
			FB,
			AB,
			LT,
			PB,
			MB,
			TB,
			count
		};

		/// <summary>
		/// Fills deviceData in place from oldData; it returns false only when the conversion table
		/// cannot be loaded, and unmatched or unused parameters go to debug output only. The steps
		/// run in a fixed order: plain variables, blocks, linearisation, remapped selections, order
		/// texts, and unit conversions last, because those read values imported earlier.
		/// </summary>
		public bool ImportXmlV1(ref InstanceVariables deviceData, DtmContext context)
		{
			string unknownOld = "";
			string unknownNew = "";
			string oldDeviceEtid = "";

			// load conversion table from Device V1.x.x to V2.0
			System.Xml.XmlDocument xmlConv = this.loadConversion(context);
			// A missing or unreadable conversion table is the only failure reported through the
			// return value.
			if (xmlConv == null) return false;

			// crate and load device device parameters, profile
			DeviceDescription.Parameters parameters = VariableHandling.LoadParameterData(this.deviceTypeId, context);

			// Exports whose root has version 300 keep their parameters under BTN, all others
			// directly under the root; the block groups are read from the root in both cases.
			string startPath = "VVODeviceParameter/";
			if (oldData.DocumentElement.GetAttribute("version") == "300")
			{
				startPath = "VVODeviceParameter/BTN/";
			}


			// *** Find lintab elements
			bool linTabElements = false;

			XmlNode xn = null;
			XmlElement xe = null;
			try
			{
				// Collects every direct child element of the root as a "- name" entry; each one
				// consumed by the import is removed, and what remains is reported as unused at the
				// end. The walk stops at the first child that is not an element.
				xn = oldData.SelectSingleNode("VVODeviceParameter");
				xe = xn.FirstChild as XmlElement;
			}
			catch (System.Exception oldImportDeviceDataXml)
			{
				string error = oldImportDeviceDataXml.Message;
			}
			StringCollection oldels = new StringCollection();
			while (xe != null)
			{
				oldels.Add("- " + xe.Name);
				xe = xe.NextSibling as XmlElement;
			}

			// The conversion table maps a new variable ID to an old element name: an entry
			// parameter name="x" newName="Y" makes variable Y read the val and stat attributes of
			// startPath + x.
			foreach (InstanceVariable devData in deviceData.Variables)
			{
				string DDID = devData.ID;
				string oldID = "";
				switch (DDID)
				{
					// Linearisation tables are skipped here and filled later by importLintab.
					case "LinTabX":
					case "LinTabY":
						linTabElements = true;
						break;
					default:
						XmlElement nameEl = xmlConv.SelectSingleNode("VVOMSTE/DeviceData/parameter[@newName=\"" + DDID + "\"]") as XmlElement;
						if (nameEl != null)
						{
							oldID = nameEl.GetAttribute("name");
							XmlElement el = oldData.SelectSingleNode(startPath + oldID) as XmlElement;
							if (el != null)
							{
								// Remembers the old device type id so the sub-device id built from
								// it can select the unit conversions below.
								if (oldID == "device_type_id") oldDeviceEtid = el.GetAttribute("val");
								// The value is only taken when the new ID has a parameter
								// description; otherwise the old element stays in oldels and is
								// reported as unused.
								DeviceDescription.Parameter parameter = parameters.Items.GetItemByName(DDID);
								if (parameter != null)
								{
									// For BinHex parameters the dots are stripped, so "01.A2.FF"
									// becomes "01A2FF".
									if (parameter.DtmDataType != InstanceVariables.InstanceDataTypes.BinHex)
									{
										devData.ValueStr = el.GetAttribute("val");
									}
									else
									{
										devData.ValueStr = el.GetAttribute("val").Replace(".", "");
									}
									devData.Status = convertStat(el.GetAttribute("stat"));
									oldels.Remove("- " + oldID);
								}
							}
							else
							{
								// unknownOld collects variables whose mapped old element is
								// absent; unknownNew collects variables the table does not map at
								// all.
								unknownOld = unknownOld + DDID + " \r\n";
							}
						}
						else
						{
							unknownNew = unknownNew + DDID + " \r\n";
						}
						break;
				}
			}

			// *** Import B-Blocks
			try
			{
				BlockBuilder blBu = new BlockBuilder(deviceData, parameters);

				string blNo = "";
				XmlElement el = null;
				// The loop starts at EB, so SB (BT00) is never read as blocks, and ends with TB
				// (BT07). For g = 2 the group key is "FB" and the path is VVODeviceParameter/BT02.
				for (int g = (int)OldBtBlockNoToNewBlockId.EB; g < (int)OldBtBlockNoToNewBlockId.count; g++)
				{
					BlockGroup bg = deviceData.Groups[((OldBtBlockNoToNewBlockId)g).ToString()];

					blNo = "VVODeviceParameter/BT" + g.ToString("00");
					el = oldData.SelectSingleNode(blNo) as XmlElement;
					if (el != null)
					{
						XmlNodeList nl = el.ChildNodes;
						foreach (XmlElement oldBlock in nl)
						{
							// looking for B-Blocks
							int index = DtmMethodsBase.IntParse(oldBlock.Name.Remove(0, 1));
							// Only children named B plus exactly three digits count: B005 gives
							// index 5, and the round trip through the "000" format rejects names
							// such as B5 or B0005.
							if (oldBlock.Name.StartsWith("B") && oldBlock.Name.Remove(0, 1) == index.ToString("000"))
							{
								int typ = -1;
								int baust = -1;
								int abaust = 0;
								// The type and source elements carry the group's block type in
								// lower case, for example fb_typ for the FB group.
								XmlElement blocktype = oldBlock.SelectSingleNode(bg.BlockType.ToLower() + "_typ") as XmlElement;
								XmlElement sourceblock = oldBlock.SelectSingleNode(bg.BlockType.ToLower() + "_quellbaustein") as XmlElement;
								XmlElement el1 = null;

								if (blocktype != null) if (blocktype.GetAttribute("val") != "") typ = DtmMethodsBase.IntParse(blocktype.GetAttribute("val"));
								if (sourceblock != null) if (sourceblock.GetAttribute("val") != "") baust = DtmMethodsBase.IntParse(sourceblock.GetAttribute("val"));


								// A block with neither a type nor a source is skipped, except in
								// the TB group, where blocks are always created with the fixed
								// value "0".
								if (typ < 0 && baust < 0 && bg.BlockType != "TB")
								{
									System.Diagnostics.Debug.WriteLine("No \"" + bg.BlockType.ToLower() + "_typ\" and \"" + bg.BlockType.ToLower() + "_quellbaustein\" is defined for Block " + bg.BlockType + " " + index.ToString(), "ImportXmlV1");
									continue;
								}


								// Each block type has its own factory; AB uses the method set
								// registered for the context's function namespace, the others
								// static methods. AB and MB also read an extra value that defaults
								// to 0 when absent.
								switch (bg.BlockType)
								{
									case "AB":
										el1 = oldBlock.SelectSingleNode("ab_ausgang_ba") as XmlElement;
										if (el1 != null) abaust = DtmMethodsBase.IntParse(el1.GetAttribute("val"));
										MetScanPrMethods met = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
										blBu.CreateBlock(index, met.GetNewAbBlock(typ, abaust, baust, context));
										break;
									case "EB":
										blBu.CreateBlock(index, MetScanPrMethods.GetNewEbBlock(typ));
										break;
									case "FB":
										string tag = "";
										XmlElement tagName = oldBlock.SelectSingleNode("mb_tag") as XmlElement;
										// The FB tag comes from mb_tag and stays empty when that
										// element is missing.
										if (tagName != null) tag = tagName.GetAttribute("val");
										blBu.CreateBlock(index, MetScanPrMethods.GetNewFbBlock(typ, baust, tag));
										break;
									case "MB":
										el1 = oldBlock.SelectSingleNode("mb_ba") as XmlElement;
										if (el1 != null) abaust = DtmMethodsBase.IntParse(el1.GetAttribute("val"));
										blBu.CreateBlock(index, MetScanPrMethods.GetNewMbBlock(typ, abaust));
										break;
									case "PB":
										blBu.CreateBlock(index, MetScanPrMethods.GetNewPbBlock(baust));
										break;
									case "TB":
										blBu.CreateBlock(index, MetScanPrMethods.GetNewTbBlock("0"));
										break;
								}
								// The block is looked up by its index after creation; if nothing
								// was created under that index, its variables are skipped.
								Block block = bg.Blocks[index.ToString()];
								if (block == null)
								{
									System.Diagnostics.Debug.WriteLine("Block " + bg.BlockType + " " + index.ToString() + " is NULL", "ImportXmlV1");
									continue;
								}
								// Block variables use the same table, but the old element is
								// searched inside the old block rather than under startPath, and
								// values are taken without a parameter description check or dot
								// stripping.
								foreach (InstanceVariable ee in block.Variables)
								{
									string xco = ee.ID;
									string xold = "";
									XmlElement nameEl = xmlConv.SelectSingleNode("VVOMSTE/DeviceData/parameter[@newName=\"" + xco + "\"]") as XmlElement;
									if (nameEl != null)
									{
										xold = nameEl.GetAttribute("name");
										el = oldBlock.SelectSingleNode(xold) as XmlElement;
										if (el != null)
										{
											ee.ValueStr = el.GetAttribute("val");
											ee.Status = convertStat(el.GetAttribute("stat"));
											oldels.Remove("- " + xold);
										}
										else
										{
											unknownOld = unknownOld + bg.BlockType + "\\" + block.BlockNo + "\\" + xco + " \r\n";
										}
									}
									else
									{
										unknownNew = unknownNew + bg.BlockType + "\\" + block.BlockNo + "\\" + xco + " \r\n";
									}
								}
							}
						}
					}
				}
			}
			catch (System.Exception e)
			{
				// An exception ends the block stage only; blocks created so far remain and the
				// import goes on with the steps below.
				System.Diagnostics.Debug.WriteLine(e.Message);
			}

			if (unknownOld.Length > 0) System.Diagnostics.Debug.WriteLine("import Parameter nicht gefunden: " + unknownOld);
			if (unknownNew.Length > 0) System.Diagnostics.Debug.WriteLine("Parameter ist nicht in der Liste: " + unknownNew);
			// Order texts, linearisation curves and the ppp user name are left out of the report
			// because the steps below read them directly.
			if (oldels.Count > 0)
			{
				string txt = "";
				foreach (string xs in oldels)
				{
					// don't show elements which are lost anyway
					if (xs.StartsWith("- bestelltext_"))
					{
						continue;
					}
					else if (xs.StartsWith("- linearisierungskurve_"))
					{
						continue;
					}
					else if (xs.StartsWith("- ppp_username"))
					{
						continue;
					}

					txt = txt + xs + " \r\n";
				}
				System.Diagnostics.Debug.WriteLine("nicht verwendete alte Parameter: " + txt);
			}

			// oldDeviceEtid stays empty when no mapped variable read device_type_id.
			ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(oldDeviceEtid);
			PlicsMethods plics = new PlicsMethods();
			// With top-level tables only curve 128 is imported, as table 0, followed by
			// PostReadLinTable when LinearisationType exists; otherwise curves 128 to 143 each
			// fill the LT block of the same number.
			if (linTabElements)
			{
				XmlElement el = oldData.SelectSingleNode(startPath + "linearisierungskurve_128") as XmlElement;
				if (el != null)
				{
					this.importLintab(0, el.GetAttribute("val"), el.GetAttribute("stat"), deviceData);
					if (deviceData.GetVariable("LinearisationType") != null) plics.PostReadLinTable(new DtmMethodArgument(deviceData, context));
				}
			}
			else
			{
				for (int i = 128; i < 144; i++)
				{
					XmlElement el = oldData.SelectSingleNode(startPath + "linearisierungskurve_" + i) as XmlElement;
					if (el != null)
					{
						this.importLintab(i, el.GetAttribute("val"), el.GetAttribute("stat"), deviceData);
					}
				}
			}

			InstanceVariable iv;
			iv = deviceData.GetVariable("CommunicationHardwareSel");
			if (iv != null)
			{
				// Old selection codes are remapped 0 to 8, 1 to 9 and 4 to 12; any other value is
				// kept.
				switch (iv.ValueInt)
				{
					case 0: iv.ValueInt = 8; break; // Hart
					case 1: iv.ValueInt = 9; break; // PROFIBUS
					case 4: iv.ValueInt = 12; break; // WirelessHart
					default: break;
				}
			}


			iv = deviceData.GetVariable("PppUserNameIn");
			if (iv != null)
			{
				XmlElement el = oldData.SelectSingleNode(startPath + "ppp_username") as XmlElement;
				if (el != null)
				{
					iv.ValueStr = el.GetAttribute("val");
					iv.Status = convertStat(el.GetAttribute("stat"));
				}
			}



			// Order texts bestelltext_00 to bestelltext_19 fill row i of both column arrays; rows
			// without an old element are left as they are.
			for (int i = 0; i < 20; i++)
			{
				XmlElement el = oldData.SelectSingleNode(startPath + "bestelltext_" + i.ToString("00")) as XmlElement;
				if (el != null)
				{
					// An order text holds column A and column B separated by '~'; any other number
					// of parts leaves both columns empty, and the values are marked as loaded.
					string[] strData = el.GetAttribute("val").Split('~');
					string strA = "";
					string strB = "";
					if (strData.Length == 2)
					{
						strA = strData[0];
						strB = strData[1];
					}
					iv = deviceData.GetVariable("DeviceDetailsColA", "", 0, i);
					if (iv != null)
					{
						iv.ValueStr = strA;
						iv.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
					}
					iv = deviceData.GetVariable("DeviceDetailsColB", "", 0, i);
					if (iv != null)
					{
						iv.ValueStr = strB;
						iv.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
					}


				}
			}
			// Runs the scaling unit group setup only when the model has that variable.
			iv = deviceData.GetVariable("ScalingUnitGroupSel");
			if (iv != null)
			{
				plics.SetScalingUnitGroupSel(new DtmMethodArgument(deviceData, context));
			}

			// **** redo device units which must be converted at last, because they are in device unit!
			bool pressureMeasurement = subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs
				|| subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel;
			// Level types are son, flex and puls; cap belongs to neither group but joins the
			// pressure types for PostReadDeviceUnit below.
			bool levelMeasurement = subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son
				|| subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex
				|| subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls;
			// Stays 1 when the Density variable is missing, which leaves the density argument of
			// the pressure conversions neutral.
			double density = 1;

			if (pressureMeasurement)
			{ // prozessor
				// DensityUnitSel = 96. physical
				// convert density into gr/cm3
				iv = deviceData.GetVariable("Density");
				if (iv != null)
				{
					// The density is captured before the variable is converted in place, so the
					// pressure conversions below use the imported value, not the converted one.
					density = iv.ValueDbl;

					iv = deviceData.GetVariable("DensityUnitSel");
					if (iv != null) if (iv.ValueInt != 96)
							deviceData.GetVariable("Density").ValueDbl = UnitConversionTable.ConvertUnit(density, 96, iv.ValueInt);

				}
			}

			InstanceVariable deviceUnit = deviceData.GetVariable("DeviceUnit");
			InstanceVariable ivX;
			if (deviceUnit != null)
			{
				// Pressure adjustments are converted from unit code 7 into DeviceUnit using the
				// density; level adjustments are converted from unit code 45.
				if (pressureMeasurement)
				{
					// Sensor is set to gr.per.cm3
					ivX = deviceData.GetVariable("AdjustMaxPhysical");
					if (ivX != null)
					{
						ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 7, deviceUnit.ValueInt, density);
					}
					ivX = deviceData.GetVariable("AdjustMinPhysical");
					if (ivX != null)
					{
						ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 7, deviceUnit.ValueInt, density);
					}
					ivX = deviceData.GetVariable("AdjustZeroPhysical");
					if (ivX != null)
					{
						ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 7, deviceUnit.ValueInt, density);
					}
					ivX = deviceData.GetVariable("AdjustSpanPhysical");
					if (ivX != null)
					{
						ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 7, deviceUnit.ValueInt, density);
					}
				}
				if (levelMeasurement)
				{
					ivX = deviceData.GetVariable("AdjustMaxPhysical");
					if (ivX != null)
					{
						ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, deviceUnit.ValueInt);
					}
					ivX = deviceData.GetVariable("AdjustMinPhysical");
					if (ivX != null)
					{
						ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, deviceUnit.ValueInt);
					}
				}
			}

			ivX = deviceData.GetVariable("Offset");
			if (ivX != null && pressureMeasurement)
			{
				// OffsetDeviceVal is set to the same converted value as Offset.
				ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 7, deviceUnit.ValueInt, density);
				if (deviceData.GetVariable("OffsetDeviceVal") != null) deviceData.GetVariable("OffsetDeviceVal").ValueDbl = ivX.ValueDbl;
			}

			if (levelMeasurement)
			{
				ivX = deviceData.GetVariable("MeasValueOffset");
				if (ivX != null)
				{
					ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, deviceUnit.ValueInt);
				}
				ivX = deviceData.GetVariable("CalibrationOffset");
				if (ivX != null)
				{
					ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, deviceUnit.ValueInt);
				}
			}

			if (levelMeasurement)
			{
				ivX = deviceData.GetVariable("MeasRangeMax");
				if (ivX != null)
				{
					ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, deviceUnit.ValueInt);
				}
				ivX = deviceData.GetVariable("MeasRangeMin");
				if (ivX != null)
				{
					ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, deviceUnit.ValueInt);
				}
			}

			// CableLength is converted for every measuring type, not only level.
			iv = deviceData.GetVariable("CableLength");
			if (iv != null)
			{
				iv.ValueDbl = UnitConversionTable.ConvertUnit(iv.ValueDbl, 45, deviceUnit.ValueInt);
			}

			if (levelMeasurement)
			{
				ivX = deviceData.GetVariable("PeakMeasValMax");
				if (ivX != null)
				{
					ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, deviceUnit.ValueInt);
				}
				ivX = deviceData.GetVariable("PeakMeasValMin");
				if (ivX != null)
				{
					ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, deviceUnit.ValueInt);
				}
				ivX = deviceData.GetVariable("PeakMeasValMax2");
				if (ivX != null)
				{
					ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, deviceUnit.ValueInt);
				}
				ivX = deviceData.GetVariable("PeakMeasValMin2");
				if (ivX != null)
				{
					ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, deviceUnit.ValueInt);
				}
			}

			if (levelMeasurement)
			{
				ivX = deviceData.GetVariable("OperationRangeMax");
				if (ivX != null)
				{
					ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, deviceUnit.ValueInt);
				}
				ivX = deviceData.GetVariable("OperationRangeMin");
				if (ivX != null)
				{
					ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, deviceUnit.ValueInt);
				}
			}

			// Trend values are converted into TrendValueUnit rather than DeviceUnit, but only when
			// DeviceUnit exists.
			iv = deviceData.GetVariable("TrendValueUnit");
			if (deviceUnit != null)
			{
				ivX = deviceData.GetVariable("TrendTriggerDifference");
				if (ivX != null)
				{
					if (pressureMeasurement)
						ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 7, iv.ValueInt, density);
					else
						ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, iv.ValueInt);
				}
				ivX = deviceData.GetVariable("TrendStartConditionThreshold");
				if (ivX != null)
				{
					if (pressureMeasurement)
						ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 7, iv.ValueInt, density);
					else
						ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, iv.ValueInt);
				}
				ivX = deviceData.GetVariable("TrendStopConditionThreshold");
				if (ivX != null)
				{
					if (pressureMeasurement)
						ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 7, iv.ValueInt, density);
					else
						ivX.ValueDbl = UnitConversionTable.ConvertUnit(ivX.ValueDbl, 45, iv.ValueInt);
				}
			}



			// PostReadDeviceUnit runs after all conversions so it sees the final values.
			if (pressureMeasurement
				|| subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.cap)
			{
				PlicsMethods plx = new PlicsMethods();
				plx.PostReadDeviceUnit(new DtmMethodArgument(deviceData, context));
			}

			iv = deviceData.GetVariable("TubeDiameter");
			if (iv != null)
			{
				// The diameter is converted from unit code 45 into the unit that TubeDiameterUnit
				// returns, and that unit is stored in TubeDiameterUnit.
				int unit = plics.TubeDiameterUnit(new DtmMethodArgument(deviceData, context));
				iv.ValueDbl = UnitConversionTable.ConvertUnit(iv.ValueDbl, 45, unit);
				iv = deviceData.GetVariable("TubeDiameterUnit");
				if (iv != null)
				{
					iv.ValueInt = unit;
				}
			}

			string[] oldListTags;
			string[] oldListProtected;
			// Old channel tag names depend on the measuring type: six for son and the bar types,
			// four for flex, puls and cap, one otherwise. Entry ii of ChannelTag takes
			// oldListTags[ii], and array entries past the list are left untouched.
			switch (subId.MeasType)
			{
				case ZalvarenSubDeviceId.MeasuringTypes.son:
				case ZalvarenSubDeviceId.MeasuringTypes.barRel:
				case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
					oldListTags = new string[] { "tag_chn_pv", "tag_chn_pv_status", "tag_chn_temp", "tag_chn_temp_status", "tag_chn_addv", "tag_chn_addv_status" };
					oldListProtected = new string[] { "pr_by_chn_asg_pv", "pr_by_chn_asg_pv_status", "pr_by_chn_asg_ptemp", "pr_by_chn_asg_ptemp_status", "pr_by_chn_asg_addv", "pr_by_chn_asg_addv_status" };
					break;
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
				case ZalvarenSubDeviceId.MeasuringTypes.cap:
					oldListTags = new string[] { "tag_chn_pv", "tag_chn_pv_status", "tag_chn_addv", "tag_chn_addv_status" };
					oldListProtected = new string[] { "pr_by_chn_asg_pv", "pr_by_chn_asg_pv_status", "pr_by_chn_asg_addv", "pr_by_chn_asg_addv_status" };
					break;
				default:
					oldListTags = new string[] { "chn_tag" };
					oldListProtected = new string[] { "chn_protected" };
					break;
			}

			InstanceVariableArray ivar;

			ivar = deviceData.GetVariable("ChannelTag") as InstanceVariableArray;
			if (ivar != null)
			{
				for (int ii = 0; ii < ivar.Variables.Count; ii++)
				{
					if (ii >= oldListTags.Length)
					{
						break;
					}

					XmlElement el = oldData.SelectSingleNode(startPath + oldListTags[ii]) as XmlElement;
					if (el != null)
					{
						deviceData.GetVariable("ChannelTag", "", 0, ii).ValueStr = el.GetAttribute("val");
					}
				}
			}
			// Filled the same way from oldListProtected, which has one entry per name in
			// oldListTags.
			ivar = deviceData.GetVariable("ProtectedByChannelAssignement") as InstanceVariableArray;
			if (ivar != null)
			{
				for (int ii = 0; ii < ivar.Variables.Count; ii++)
				{
					if (ii >= oldListTags.Length)
					{
						break;
					}

					XmlElement el = oldData.SelectSingleNode(startPath + oldListProtected[ii]) as XmlElement;
					if (el != null)
					{
						deviceData.GetVariable("ProtectedByChannelAssignement", "", 0, ii).ValueStr = el.GetAttribute("val");
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Number 0 fills the top-level LinTabX/LinTabY; a positive number fills the LT block of
		/// that number, created with two 33-point arrays if missing. The old value alternates X and
		/// Y separated by ';', each divided by 100, and missing items become 0: "100;250;200;500"
		/// gives X0=1, Y0=2.5, X1=2, Y1=5 and zeros after that.
		/// </summary>
		private void importLintab(int no, string old, string status, InstanceVariables deviceData)
		{
			InstanceVariableArray VarX, VarY;
			InstanceVariables.InstanceDataStatusTypes stat = this.convertStat(status);
			if (no > 0)
			{
				Block block = deviceData.Groups.GetItemByType("LT").Blocks.GetItemByName(no.ToString());
				if (block == null)
				{
					deviceData.Groups.GetItemByType("LT").Blocks.Add(new Block(no));
					block = deviceData.Groups.GetItemByType("LT").Blocks.GetItemByName(no.ToString());
					VarX = new InstanceVariableArray("LinTabX", InstanceVariables.InstanceDataTypes.Real, 33);
					block.Variables.Add(VarX);

					VarY = new InstanceVariableArray("LinTabY", InstanceVariables.InstanceDataTypes.Real, 33);
					block.Variables.Add(VarY);
				}

				VarX = deviceData.GetVariable("LinTabX", "LT", no) as InstanceVariableArray;
				VarY = deviceData.GetVariable("LinTabY", "LT", no) as InstanceVariableArray;
			}
			else
			{
				VarX = deviceData.GetVariable("LinTabX") as InstanceVariableArray;
				VarY = deviceData.GetVariable("LinTabY") as InstanceVariableArray;
			}

			VarX.Status = stat;
			VarY.Status = stat;

			string[] oldItems = old.Split(';');
			// Always writes all 33 points, 0 to 32, so points past the end of the old list are
			// reset to 0.
			for (int z = 0; z <= 32; z++)
			{
				double val = 0;
				if (z * 2 < oldItems.Length)
				{
					val = DtmMethodsBase.DoubleParse(oldItems[z * 2]);
				}
				InstanceVariable iVar = VarX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(VarX.ID, z));
				iVar.ValueDbl = val / 100;
				iVar.Status = stat;

				val = 0;
				if (z * 2 + 1 < oldItems.Length)
				{
					val = DtmMethodsBase.DoubleParse(oldItems[z * 2 + 1]);
				}
				iVar = VarY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(VarY.ID, z));
				iVar.ValueDbl = val / 100;
				iVar.Status = stat;

			}
		}

		/// <summary>
		/// "0", "1", an empty string and any unknown code all map to defaultData.
		/// </summary>
		private InstanceVariables.InstanceDataStatusTypes convertStat(string old)
		{
			switch (old)
			{
				case "0":
				case "1":
					return InstanceVariables.InstanceDataStatusTypes.defaultData;
				case "2":
					return InstanceVariables.InstanceDataStatusTypes.validModified;
				case "3":
					return InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
				case "4":
					return InstanceVariables.InstanceDataStatusTypes.invalidModified;
			}
			return InstanceVariables.InstanceDataStatusTypes.defaultData;
		}

		#region separate methods
		/// <summary>
		/// Loads XML/Conversion_&lt;family&gt;.xml below DtmPath, dropping one trailing "3" from
		/// the family, so family "ABC3" uses Conversion_ABC.xml; returns null when the file cannot
		/// be loaded.
		/// </summary>
		private XmlDocument loadConversion(DtmContext context)
		{
			string deviceFamily = context.DtmFamily;
			if (deviceFamily.EndsWith("3")) deviceFamily = deviceFamily.Remove(deviceFamily.Length - 1, 1);
			XmlDocument xml = new XmlDocument();
			try
			{
				xml.Load(Path.Combine(context.DtmPath, Path.Combine("XML", "Conversion_" + deviceFamily + ".xml")));
			}
			catch (Exception e)
			{
				System.Diagnostics.Debug.WriteLine("DtmBo ImportXmlV1 File:" + e.Message);
				return null;
			}
			return xml;
		}

		#endregion separate methods
	}
}
