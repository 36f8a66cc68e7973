/*
 * Builds the option lists that a device configuration interface shows: relay modes and value
 * sources for output ("AB") blocks, pump monitoring levels, display languages, display values and
 * views, application types and physical units for function ("FB") blocks. Each public method reads
 * instance variables through arg.Variables by name, block type and block number, checks the device
 * type ID and firmware letters via IsCompatibleVersion, and adds SelctionListItem pairs whose
 * labels come from arg.Dictionary. Unit lists go through FbUnitListPhys, which picks unit codes
 * from the block's application and sensor type and filters them with CheckSiLimited; callers then
 * turn each code into an item through UnitList. Every list is created fresh per call, and item
 * order is the order of the Add calls.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{

	public partial class MetScanPrMethods : DtmMethodsBase
	{
		/// <summary>
		/// Builds the relay mode choices for output block arg.BlockNo from two approval values, the
		/// block's item number, assistant mode, device type and firmware letters. Item 1 is always
		/// present. With both approvals 0 the full set can appear. With ApprovalSil 1, only blocks
		/// 8 and 9 go past item 2. Example: AbApprovalWhg 1 and ApprovalSil 0 gives just item 1, or
		/// items 0 and 1 on the fault relay block outside assistant mode.
		/// </summary>
		[DtmFunctionAttribute("")]
		[UsedVariables("AbApprovalWhg,FirmwareVersion")]
		[UsedFunctions("")]
		public virtual SelectionList RelaisModeSelList(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();

			// visibility
			int nApprovalWhg = 0;
			// A missing variable leaves the approval at 0, and 0 counts as "no approval", which
			// opens the widest list.
			InstanceVariable ia = arg.Variables.GetVariable("AbApprovalWhg", "AB", arg.BlockNo);
			if (ia != null)
				nApprovalWhg = ia.ValueInt;
			int nApprovalSil = 0;
			// This lookup passes only the name, with no block type or number, unlike the
			// AbApprovalWhg lookup above.
			ia = arg.Variables.GetVariable("ApprovalSil");
			if (ia != null)
				nApprovalSil = ia.ValueInt;
			bool bSafetyFaultReporting = false;
			// The item number, not the block number, decides whether items 14 and 15 are offered
			// further down.
			int itemNo = ItemNoFromBlockNo(arg.BlockNo, "AB", arg.Context.DeviceTypeId);

			// Item 0 is tied to the single block that GetPossibleFaultRelaisAb returns for this
			// argument.
			if (arg.BlockNo == GetPossibleFaultRelaisAb(arg))
			{
				bSafetyFaultReporting = true;
			}

			// Added before item 1 so that, when present, it heads the list.
			if (bSafetyFaultReporting && !arg.AssistantMode)
				selList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6076")));
			selList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6077")));
			// Both approvals must be exactly 0. Any other WHG value with SIL 0 ends the list after
			// item 1.
			if ((nApprovalWhg == 0) && (nApprovalSil == 0))
			{
				selList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("6078")));
				selList.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("6079")));
				selList.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("6080")));
				// This check and the next use the same letter "C", so items 12, 13, 5 and 6 are
				// offered together or not at all.
				if (IsCompatibleVersion("C", arg.Variables))// Version 2.01 
				{
					selList.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("6335")));
					selList.Items.Add(new SelctionListItem(13, arg.Dictionary.Text("6339")));
				}
				if (IsCompatibleVersion("C", arg.Variables)) // SW-PVST 5.0
				{
					selList.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("6393")));
					selList.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("6392")));

					if (!arg.AssistantMode)
					{
						// Items 14 to 17 are limited to item numbers up to 4 and are never offered
						// in assistant mode.
						if (itemNo <= 4)
						{
							selList.Items.Add(new SelctionListItem(14, arg.Dictionary.Text("welsalio_sId_510", "1"))); //SoftwarePVST Version 5.1
							selList.Items.Add(new SelctionListItem(15, arg.Dictionary.Text("welsalio_sId_510", "2"))); //SoftwarePVST Version 5.1
						
							// Items 16 and 17 need one of these two device type IDs and version
							// letter "O" on top of every condition above.
							if ((arg.Context.DeviceTypeId == "160391") || (arg.Context.DeviceTypeId == "161391"))
							{
								if (IsCompatibleVersion("O", arg.Variables)) // SW-PVST 6.0
								{
									selList.Items.Add(new SelctionListItem(16, arg.Dictionary.Text("welsalio_sId_511", "3")));
									selList.Items.Add(new SelctionListItem(17, arg.Dictionary.Text("welsalio_sId_511", "4")));
								}
							}
						}
					}
				}
			}
			// This branch does not look at the WHG value, so SIL 1 with a nonzero WHG still
			// reaches here. A SIL value other than 0 or 1 skips both branches.
			if (nApprovalSil == 1)
			{
				selList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("6078")));
				// Other blocks stop at item 2. Blocks 8 and 9 get the same options that the
				// no-approval branch offers.
				if ((arg.BlockNo == 8) || (arg.BlockNo == 9))
				{
					selList.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("6079")));
					selList.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("6080")));
					if (IsCompatibleVersion("C", arg.Variables))// Version 2.01 
					{
						selList.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("6335")));
						selList.Items.Add(new SelctionListItem(13, arg.Dictionary.Text("6339")));
					}
					if (IsCompatibleVersion("C", arg.Variables)) // SW-PVST 5.0
					{
						selList.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("6393")));
						selList.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("6392")));

						if (!arg.AssistantMode)
						{
							if (itemNo <= 4)
							{
								selList.Items.Add(new SelctionListItem(14, arg.Dictionary.Text("welsalio_sId_510", "1"))); //SoftwarePVST Version 5.1
								selList.Items.Add(new SelctionListItem(15, arg.Dictionary.Text("welsalio_sId_510", "2"))); //SoftwarePVST Version 5.1
							
								if ((arg.Context.DeviceTypeId == "160391") || (arg.Context.DeviceTypeId == "161391"))
								{
									if (IsCompatibleVersion("O", arg.Variables)) // SW-PVST 6.0
									{
										selList.Items.Add(new SelctionListItem(16, arg.Dictionary.Text("welsalio_sId_511", "3")));
										selList.Items.Add(new SelctionListItem(17, arg.Dictionary.Text("welsalio_sId_511", "4")));
									}
								}
							}
						}
					}
				}
			}
			return selList;
		}

		/// <summary>
		/// Chooses which value sources an output block may report, based on its AbType. Value 1
		/// pairs with label key "9", 2 with "11" and 3 with "10", the same pairing
		/// DisplayValueSelection uses. Example: AbType 13 on a block where IsWhgAB is true and
		/// RelaisValueScaledVisible is true yields values 1 and 3.
		/// </summary>
		[DtmFunctionAttribute("")]
		[UsedVariables("AbType,AbApprovalWhg")]
		[UsedFunctions("")]
		public virtual SelectionList AbValueSelection(DtmMethodArgument arg)
		{
			SelectionList abType = new SelectionList();

			switch (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt)
			{
				// Types 8 and 10 offer only value 2, with no WHG check.
				case 8: // Min-Max-Limitkontakt
				case 10: // Relaisausgang Max
					abType.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("11")));
					break;
				case 1: // Analogscanstromausgang
				case 13: // Relaisausgang
					abType.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("9")));
					// Value 2 is withheld from blocks that IsWhgAB reports for this block number.
					if (!IsWhgAB(arg.BlockNo, arg.Variables))
					{
						abType.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("11")));
					}
					if (RelaisValueScaledVisible(arg)) //Wert skaliert Welsalio_sId_151111_142323
					{
						abType.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("10")));
					}
					break;
				// Every other AbType gets values 1 and 2 under the same WHG rule, but never value
				// 3.
				default:
					abType.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("9")));
					if (!IsWhgAB(arg.BlockNo, arg.Variables))
					{
						abType.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("11")));
					}
					break;
			}
			return abType;
		}

		/// <summary>
		/// Fixed two-entry list with values 0 and 1. It reads no variables and does not depend on
		/// the block.
		/// </summary>
		[DtmFunctionAttribute("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual SelectionList AbPumpMonitoringLevelList(DtmMethodArgument arg)
		{
			SelectionList levelList = new SelectionList();

			levelList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("torberio_sId_183")));
			levelList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("torberio_sId_182")));

			return levelList;
		}

		/// <summary>
		/// Fixed list whose first entry has value 255 and whose second has value 1, in that order.
		/// </summary>
		[DtmFunctionAttribute("Verschiedene Pumpensteuerungsbetriebsarten")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual SelectionList AbRelaisOperationModeList(DtmMethodArgument arg)
		{
			SelectionList operationModeList = new SelectionList();

			operationModeList.Items.Add(new SelctionListItem(255, arg.Dictionary.Text("Welsalio_sId_150615_162233")));
			operationModeList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("Welsalio_sId_150615_162250")));

			return operationModeList;
		}

		/// <summary>
		/// Item values here are strings, not integers as in most other lists. Only "39" depends on
		/// firmware letter "B"; it is inserted before "31" when present.
		/// </summary>
		[DtmFunctionAttribute("")]
		[UsedVariables("FirmwareVersion")]
		[UsedFunctions("")]
		public virtual SelectionList DisplayLanguage(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();

			selList.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("2617")));
			selList.Items.Add(new SelctionListItem("44", arg.Dictionary.Text("2618")));
			selList.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("2619")));
			selList.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("2620")));
			selList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2615")));

			// Easy Edit V2.01
			if (IsCompatibleVersion("B", arg.Variables))
			{
				selList.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("2621")));
			}
			selList.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("2622")));

			return selList;
		}

		/// <summary>
		/// Darstellung für die Displayeinstellungen - Messwertauswahl
		/// </summary>
		[DtmFunctionAttribute("")]
		[UsedVariables("FirmwareVersion,FbSensorType,FbType")]
		[UsedFunctions("")]
		public virtual SelectionList DisplayValueSelection(DtmMethodArgument arg)
		{
			// Values 10, 1, 2 and 3 are always offered in this order. Value 7 is appended only
			// under the version, block and sensor conditions below.
			SelectionList selList = new SelectionList();

			selList.Items.Add(new SelctionListItem(10, arg.Dictionary.Text("3804")));
			selList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("9")));
			selList.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("11")));
			selList.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("10")));

			//SW-PVST 5.1
			if (IsCompatibleVersion("B", arg.Variables))
			{
				//Create List
				if (arg.BlockNo != 3 || (arg.BlockNo == 3 && arg.Context.DeviceTypeId == "160693"))
				{
					// Get Data
					int nPhysicalBlockNo = arg.BlockNo;
					// Reads the FB block with the same number as the current block.
					int nSensorType = arg.Variables.GetVariable("FbSensorType", "FB", nPhysicalBlockNo).ValueInt; // Sensortyp

					// Sensor types 3, 4, 5 and 14 qualify. Other values, including 0, do not.
					if ((nSensorType >= 3 && nSensorType <= 5) || nSensorType == 14)
					{
						selList.Items.Add(new SelctionListItem(7, arg.Dictionary.Text("2003")));
					}
				}
			}

			return selList;
		}

		/// <summary>
		/// Darstellung für die Displayeinstellungen - Messwertauswahl für C62
		/// </summary>
		[DtmFunctionAttribute("Messwertauswahl Display für C62")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public SelectionList DisplayValueSelectionC62(DtmMethodArgument arg)
		{
			// Returns an empty list for any other device type, or when the mapped FB block number
			// is 13 or higher.
			SelectionList selList = new SelectionList();

			// C62-Speziell FB 13-15
			if (arg.Context.DeviceTypeId == "160662")
			{
				// Maps the output block to its item number and then to the FB block number of that
				// item, both for device type 160662.
				int itemNo = ItemNoFromBlockNo(arg.BlockNo, "AB", "160662");
				int blockNoFB = BlockNoFromItemNo(itemNo, "FB", "", "160662");
				if (blockNoFB < 13)
				{
					// Values are offsets from the FB block number, with labels matching
					// DisplayValueSelection's values 10, 1, 2 and 3. Example: FB block 4 gives
					// values 6, 5, 4 and 7.
					selList.Items.Add(new SelctionListItem((blockNoFB + 2), arg.Dictionary.Text("3804")));
					selList.Items.Add(new SelctionListItem((blockNoFB + 1), arg.Dictionary.Text("9")));
					selList.Items.Add(new SelctionListItem((blockNoFB + 0), arg.Dictionary.Text("11")));
					selList.Items.Add(new SelctionListItem((blockNoFB + 3), arg.Dictionary.Text("10")));
				}
			}
			return selList;
		}

		[DtmFunctionAttribute("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual SelectionList DisplayView(DtmMethodArgument arg)
		{
			// Builds the display view options from the device type ID alone. Each branch adds its
			// own values in the 10001 to 10020 range. IDs with empty cases, and IDs not listed,
			// return an empty list.
			SelectionList selList = new SelectionList();
			switch (arg.Context.DeviceTypeId)
			{
				case "160624": //C42
					selList.Items.Add(new SelctionListItem(10001, arg.Dictionary.Text("torberio_sId_194")));
					selList.Items.Add(new SelctionListItem(10005, arg.Dictionary.Text("torberio_sId_195")));
					break;
				case "160391": //C52
				case "161391": //C52
					{
						//FB-PV immer,
						selList.Items.Add(new SelctionListItem(10001, arg.Dictionary.Text("torberio_sId_194")));
						//FB-PV Tabelle groß immer,
						selList.Items.Add(new SelctionListItem(10005, arg.Dictionary.Text("torberio_sId_195")));
						// Reads FB block 1 regardless of arg.BlockNo, so the sum entries depend
						// only on the first function block.
						if (arg.Variables.GetVariable("FbType", "FB", 1).ValueInt == (int)BlockDefFB.FbApplications.Flow)
						{
							//Sum 1 if 'FbTotalizerEnabled'
							if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", 1).ValueInt == 1)
							{
								selList.Items.Add(new SelctionListItem(10015, arg.Dictionary.Text("torberio_sId_121")));
							}
							//Sum 2 if 'FbTotalizer2Enabled' Welsalio_sId_151001_153404
							if (IsCompatibleVersion("V", arg.Variables)) // >= 5.2
							{
								// Value 10017 also requires the first totalizer, so it never
								// appears without 10015.
								if ((arg.Variables.GetVariable("FbTotalizerEnabled", "FB", 1).ValueInt == 1)
									&& (arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", 1).ValueInt == 1))
								{
									selList.Items.Add(new SelctionListItem(10017, arg.Dictionary.Text("Welsalio_sId_151001_153404")));
								}
							}
						}

						// Grafische Punmpensteuerung welsalio_sId_120309_162755
						if (DisplayGraphPunpControlVisible(arg))
						{
							// Added last, after any sum entries, whenever
							// DisplayGraphPunpControlVisible returns true.
							selList.Items.Add(new SelctionListItem(10016, arg.Dictionary.Text("welsalio_sId_120309_162755")));
						}
					}
					break;
				case "160625": //C42 CTE
					{
						//Level, Wert
						selList.Items.Add(new SelctionListItem(10004, arg.Dictionary.Text("6207")));
						//FB 1 - 3, Windows
						selList.Items.Add(new SelctionListItem(10001, arg.Dictionary.Text("7142", "1")));
						selList.Items.Add(new SelctionListItem(10002, arg.Dictionary.Text("7142", "2")));
						selList.Items.Add(new SelctionListItem(10003, arg.Dictionary.Text("7142", "3")));
						selList.Items.Add(new SelctionListItem(10007, arg.Dictionary.Text("sId_45")));
					}
					break;
				case "160693": //C3-CTE
					{
						// All five entries share key "7142" and differ only in the second argument
						// passed to Text.
						selList.Items.Add(new SelctionListItem(10010, arg.Dictionary.Text("7142", "1...3")));
						selList.Items.Add(new SelctionListItem(10011, arg.Dictionary.Text("7142", "4...6")));
						selList.Items.Add(new SelctionListItem(10012, arg.Dictionary.Text("7142", "7...9")));
						selList.Items.Add(new SelctionListItem(10013, arg.Dictionary.Text("7142", "10...12")));
						selList.Items.Add(new SelctionListItem(10014, arg.Dictionary.Text("7142", "13...15")));
					}
					break;
				case "160662":
					{
						selList.Items.Add(new SelctionListItem(10001, arg.Dictionary.Text("7142", "1")));
						selList.Items.Add(new SelctionListItem(10002, arg.Dictionary.Text("7142", "2")));
						selList.Items.Add(new SelctionListItem(10003, arg.Dictionary.Text("7142", "3")));
						selList.Items.Add(new SelctionListItem(10004, arg.Dictionary.Text("7142", "1...3")));
						selList.Items.Add(new SelctionListItem(10020, arg.Dictionary.Text("7142", "4...6")));
					}
					break;
				case "170610": //C31
					break;
				case "170611": //C31
					break;

				case "170620": //C32
					break;

				case "170621": //C32
					break;
			}

			return selList;
		}

		/// <summary>
		/// Alle möglichen Einheiten des Applications audfiltern
		/// </summary>
		[DtmFunctionAttribute("")]
		[UsedVariables("FbSensorType,FbType")]
		[UsedFunctions("")]
		public virtual SelectionList FbUnitList(DtmMethodArgument arg)
		{
			// Lists the units a function block may use, keyed by unit code as a string. Difference
			// blocks choose by FbValueSel. All other applications go through FbUnitListPhys.
			SelectionList selList = new SelectionList();
			// Stays as the result when a Difference block has an FbValueSel outside 0, 1, 2, 3 and
			// 5, for example 4.
			int[] ArrUnitsFromApplications = { 251 }; // Einheiten der aktuellen Applikation

			// int.Parse throws FormatException if the stored string is not an integer.
			BlockDefFB.FbApplications specTo = (BlockDefFB.FbApplications)int.Parse(arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueStr);
			switch (specTo)
			{
				case BlockDefFB.FbApplications.Difference:
					// unitlist according to value selection
					switch (arg.Variables.GetVariable("FbValueSel", "FB", arg.BlockNo).ValueInt)
					{
						case 0:
							// Sonderfall (sonde mit Pluseingang) anstelle vom Pluseingang den Frequenzabgriff nehmen
							if (arg.Variables.GetVariable("ApplicationSel").ValueInt == 2) // Pluseingang
							{
								// Passes the literal 2 as the application type instead of block
								// 1's FbType, while still using block 1's sensor type.
								ArrUnitsFromApplications = FbUnitListPhys(arg, 2, arg.Variables.GetVariable("FbSensorType", "FB", 1).ValueInt);
							}
							// Nehme FB Typ von Block 1
							else
								ArrUnitsFromApplications = FbUnitListPhys(arg, arg.Variables.GetVariable("FbType", "FB", 1).ValueInt, arg.Variables.GetVariable("FbSensorType", "FB", 1).ValueInt);

							break;
						case 1:
							// Fixed single-unit lists here and in the cases below are not passed
							// through CheckSiLimited, unlike the FbUnitListPhys results.
							ArrUnitsFromApplications = new int[] { 57 };
							break;
						case 2:
							ArrUnitsFromApplications = new int[] { 106 };
							break;
						case 3:
							// The one offered unit is whatever scaling unit FB block 1 currently
							// has selected.
							ArrUnitsFromApplications = new int[] { arg.Variables.GetVariable("FbScalingUnitSel", "FB", 1).ValueInt };
							break;
						case 5:
							ArrUnitsFromApplications = new int[] { 32, 33, 35 };
							break;
					}
					break;
				default:
					ArrUnitsFromApplications = FbUnitListPhys(arg, arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt, arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt);
					break;
			}

			// Converts each code to its unit text for this device type. The item value is the
			// code's string form.
			UnitList GetUnits = new UnitList(2, arg.Context.DeviceTypeId);
			for (int i = 0; i < ArrUnitsFromApplications.Length; i++)
			{
				selList.Items.Add(new SelctionListItem(ArrUnitsFromApplications[i].ToString(), GetUnits.Unit(ArrUnitsFromApplications[i])));
			}

			return selList;
		}

		/// <summary>
		/// Alle möglichen Einheiten des Applications audfiltern
		/// </summary>
		protected int[] FbUnitListPhys(DtmMethodArgument arg, int fbType, int fbSensorType)
		{
			// Returned after CheckSiLimited when no case below matches, for example a Pressure
			// block whose sensor type is neither 0 to 2, HART nor Current.
			int[] ArrUnitsFromApplications = { 251 }; // Einheiten der aktuellen Applikation

			// Einheiten
			switch ((BlockDefFB.FbApplications)fbType)
			{
				case BlockDefFB.FbApplications.Level: // Level
				case BlockDefFB.FbApplications.Interface: // Interface
					switch ((BlockDefFB.SensorTypes)fbSensorType)
					{
						case BlockDefFB.SensorTypes.Son: // Ultraschall-Sonde  
						case BlockDefFB.SensorTypes.Puls: // Frequenzeingang 
						case BlockDefFB.SensorTypes.Flex: // Seilsonde 35 m 
						case BlockDefFB.SensorTypes.InterfaceFlex: // DistLevelFlex67 
							ArrUnitsFromApplications = new int[] { 45, 44 };
							break;
						case BlockDefFB.SensorTypes.Bar: // Analogeingang
							// The analog input list is the widest in this branch and ends with 45
							// and 44, the two codes the distance-type sensors get alone.
							ArrUnitsFromApplications = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2, 49, 48, 45, 44 };
							break;
						case BlockDefFB.SensorTypes.Cap: // Kapazitiv
							ArrUnitsFromApplications = new int[] { 153 };
							break;
						case BlockDefFB.SensorTypes.Undefined: // Undefined
						case BlockDefFB.SensorTypes.Dif: // DifferenzEingang
						case BlockDefFB.SensorTypes.HART: // HART-Device
							ArrUnitsFromApplications = new int[] { 45, 44 };
							break;
						case BlockDefFB.SensorTypes.Current: // Current
							ArrUnitsFromApplications = new int[] { 39 };
							break;
					}

					break;
				case BlockDefFB.FbApplications.Generic: // Generic
					switch ((BlockDefFB.SensorTypes)fbSensorType)
					{
						case BlockDefFB.SensorTypes.Undefined: // Undefined
						case BlockDefFB.SensorTypes.Bar: // Druck, 
						case BlockDefFB.SensorTypes.Dif: // DifferenzEingang
						case BlockDefFB.SensorTypes.Son: // Ultraschall-Sonde  
						case BlockDefFB.SensorTypes.Puls: // Frequenzeingang 
						case BlockDefFB.SensorTypes.Flex: // Seilsonde 35 m 
						case BlockDefFB.SensorTypes.Cap: // Kapazitiv
						case BlockDefFB.SensorTypes.HART: // HART-Device
						case BlockDefFB.SensorTypes.InterfaceFlex: // DistLevelFlex67
							// Easy Edit V2.01
							var xx = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
							if (xx.IsCompatibleVersion("S", arg.Variables))
								ArrUnitsFromApplications = new int[] { 49, 48, 45, 47, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13, 41, 236, 43, 113, 40, 112, 61, 62, 63, 24, 17, 138, 28, 131, 19, 73, 74, 75, 80, 81, 82, 22, 16, 136, 26, 15, 130, 92, 96, 91, 95, 97, 94, 93, 98, 99, 101, 103, 102, 105, 106, 104, 39, 57, 251, 240, 241, 153, 32, 33, 35 };
							else
								ArrUnitsFromApplications = new int[] { 49, 48, 45, 47, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13, 41, 236, 43, 113, 40, 112, 61, 62, 63, 24, 17, 138, 28, 131, 19, 73, 74, 75, 80, 81, 82, 22, 16, 136, 26, 15, 130, 39, 57, 251, 153, 32, 33, 35 };
							break;
						case BlockDefFB.SensorTypes.Current: // Current
							ArrUnitsFromApplications = new int[] { 39 };
							break;
					}
					break;
				case BlockDefFB.FbApplications.Pressure: // Pressure
					// Raw sensor numbers 0 to 2 are accepted by value, alongside the named HART
					// type. Current gets 39. Anything else keeps the default.
					if ((fbSensorType >= 0 && fbSensorType <= 2) || (BlockDefFB.SensorTypes)fbSensorType == BlockDefFB.SensorTypes.HART)
						ArrUnitsFromApplications = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
					else if ((BlockDefFB.SensorTypes)fbSensorType == BlockDefFB.SensorTypes.Current) // Current
						ArrUnitsFromApplications = new int[] { 39 };
					break;
				case BlockDefFB.FbApplications.Flow: // Flow
					switch ((BlockDefFB.SensorTypes)fbSensorType)
					{
						case BlockDefFB.SensorTypes.Son: // Ultraschall-Sonde 
						case BlockDefFB.SensorTypes.Puls: // Frequenzeingang 
						case BlockDefFB.SensorTypes.Flex: // Seilsonde 35 m 
						case BlockDefFB.SensorTypes.InterfaceFlex: // DistLevelFlex67
							ArrUnitsFromApplications = new int[] { 45, 44 };
							break;
						case BlockDefFB.SensorTypes.Bar: // Analogeingang
							// im Durchfluss geht nur ein Differenzdruck vo.. nicht absolut
							if (CheckIfDifDurchfluss(arg))
								ArrUnitsFromApplications = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
							else
								ArrUnitsFromApplications = new int[] { 49, 48, 45, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
							break;
						case BlockDefFB.SensorTypes.Cap: // Kapazitiv
							ArrUnitsFromApplications = new int[] { 153 };
							break;
						case BlockDefFB.SensorTypes.Undefined: // Undefined
						case BlockDefFB.SensorTypes.Dif: // DifferenzEingang
						case BlockDefFB.SensorTypes.HART: // HART-Device
							ArrUnitsFromApplications = new int[] { 49, 48, 45, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
							break;
						case BlockDefFB.SensorTypes.Current: // Current
							ArrUnitsFromApplications = new int[] { 39 };
							break;
					}
					break;
				// Every sensor type except Current gets 32, 33 and 35.
				case BlockDefFB.FbApplications.Temperature: // Temperature
					if ((BlockDefFB.SensorTypes)fbSensorType == BlockDefFB.SensorTypes.Current) // Current
						ArrUnitsFromApplications = new int[] { 39 };
					else
						ArrUnitsFromApplications = new int[] { 32, 33, 35 };
					break;
			}

			// S3-Einheiten checken
			ArrUnitsFromApplications = CheckSiLimited(ArrUnitsFromApplications, arg);

			return ArrUnitsFromApplications;
		}

		/// <summary>
		/// Messwertauswahl
		/// </summary>

		[DtmFunctionAttribute("")]
		[UsedVariables("FbType,FbApplication,FbOpenChannelType")]
		[UsedFunctions("")]
		public SelectionList SensorCharacteristicsUnitList(DtmMethodArgument arg, int application, int openChannelType)
		{
			// The application parameter, not a variable, selects the branch. Its values 0, 1 and 2
			// come from the caller, and any other value keeps the default 251.
			SelectionList selList = new SelectionList();
			int blockType = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt;
			int[] ArrUnitsFromApplications = { 251 };

			switch (application)
			{
				case 0: // Display, Level
					// Only Level, Pressure and Generic blocks get a list. Other FbType values keep
					// 251.
					switch ((BlockDefFB.FbApplications)blockType)
					{
						case BlockDefFB.FbApplications.Level: // Level
							ArrUnitsFromApplications = new int[] { 49, 48, 45, 47, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13, 39 };
							break;
						case BlockDefFB.FbApplications.Pressure: // Pressure
							ArrUnitsFromApplications = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13, 39 };
							break;
						case BlockDefFB.FbApplications.Generic: // Generic
							ArrUnitsFromApplications = new int[] { 49, 48, 45, 47, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13, 41, 236, 43, 113, 40, 112, 61, 62, 63, 24, 17, 138, 28, 131, 19, 73, 74, 75, 80, 81, 82, 22, 16, 136, 26, 15, 130, 39, 106, 57, 251, 153, 32, 33, 35 };
							break;
					}
					break;
				case 1: // Application, Zusatz-Einheit
					// Open channel type 9 gets only 45 and 44, dropping 49, 48 and 47.
					if (openChannelType == 9)
						ArrUnitsFromApplications = new int[] { 45, 44 };
					else
						ArrUnitsFromApplications = new int[] { 49, 48, 45, 47, 44 };
					break;
				case 2: // Application, Overpipe-Einheit
					ArrUnitsFromApplications = new int[] { 49, 48, 45, 47, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2, 13 };
					break;
			}
			ArrUnitsFromApplications = CheckSiLimited(ArrUnitsFromApplications, arg);

			// Unlike FbUnitList, this UnitList is built without a device type ID.
			UnitList GetUnits = new UnitList(2);
			for (int i = 0; i < ArrUnitsFromApplications.Length; i++)
			{
				selList.Items.Add(new SelctionListItem(ArrUnitsFromApplications[i].ToString(), GetUnits.Unit(ArrUnitsFromApplications[i])));
			}
			return selList;
		}

		/// <summary>
		/// ***Auflösung der Types
		/// </summary>
		[DtmFunctionAttribute("")]
		[UsedVariables("FbSourceBlock,EbValueSel")]
		[UsedFunctions("")]
		public virtual SelectionList FbTypeList(DtmMethodArgument arg)
		{
			// Offers the application types a function block may take, based on the value selection
			// of the EB block that feeds it and on this FB block's sensor type. Value selections
			// not handled in the switch return an empty list.
			SelectionList selList = new SelectionList();

			// The FB block's FbSourceBlock gives the EB block number, and that EB block's
			// EbValueSel is read next. Both strings go through int.Parse.
			int nSourceBlock = int.Parse(arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueStr);
			int nValueSelection = int.Parse(arg.Variables.GetVariable("EbValueSel", "EB", nSourceBlock).ValueStr);

			switch ((BlockDefEB.SensorValues)nValueSelection)
			{
				case BlockDefEB.SensorValues.Phys: //Physical Measurement
				case BlockDefEB.SensorValues.DistLevelFlex67:
					switch ((BlockDefFB.SensorTypes)int.Parse(arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueStr))
					{
						case BlockDefFB.SensorTypes.Son: // Ultraschall-Sonde  
						case BlockDefFB.SensorTypes.Puls: // Frequenzeingang 
						case BlockDefFB.SensorTypes.Flex: // Seilsonde 35 m 
							selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331"))); // Level
							if (FlowMeasurementAllowed(arg))
								selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Flow).ToString(), arg.Dictionary.Text("57")));// Flow
							break;
						case BlockDefFB.SensorTypes.InterfaceFlex: // DistLevelFlex67
							selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331"))); // Level
							if (InterfaceMeasurementAllowed(arg))
								selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Interface).ToString(), arg.Dictionary.Text("3517")));// Interface
							break;
						case BlockDefFB.SensorTypes.Bar: // Analogeingang
							// ApplicationSel 2 or 3 limits an analog input to Pressure. Any other
							// value adds Level and Pressure, then Flow if FlowMeasurementAllowed.
							if (arg.Variables.GetVariable("ApplicationSel").ValueInt == 2)
								selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Pressure).ToString(), arg.Dictionary.Text("2913"))); // Pressure
							else if (arg.Variables.GetVariable("ApplicationSel").ValueInt == 3)
								selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Pressure).ToString(), arg.Dictionary.Text("2913"))); // Pressure
							else
							{
								selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331"))); // Level
								selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Pressure).ToString(), arg.Dictionary.Text("2913"))); // Pressure
								if (FlowMeasurementAllowed(arg))
									selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Flow).ToString(), arg.Dictionary.Text("57")));// Flow
							}
							break;
						case BlockDefFB.SensorTypes.Cap: // Kapazitiv
							selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331"))); // Level
							if (FlowMeasurementAllowed(arg))
								selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Flow).ToString(), arg.Dictionary.Text("57")));// Flow
							break;
						case BlockDefFB.SensorTypes.Current: // Current
							// Compares the string form, so Generic is offered only when
							// ApprovalWhg's ValueStr is exactly "0".
							if (arg.Variables.GetVariable("ApprovalWhg").ValueStr == "0") // Generic-PL
								selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Generic).ToString(), arg.Dictionary.Text("6072"))); // Generic
							selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331"))); // Level
							selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Pressure).ToString(), arg.Dictionary.Text("2913"))); // Pressure
							if (FlowMeasurementAllowed(arg))
								selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Flow).ToString(), arg.Dictionary.Text("57")));// Flow
							break;
						default:
							// Sensor types without a case, such as Dif or HART, get only the
							// Undefined entry.
							selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Undefined).ToString(), arg.Dictionary.Text("4709"))); // Undefined
							break;
					}
					break;
				case BlockDefEB.SensorValues.Primary: // Primary Value
				case BlockDefEB.SensorValues.Secondary: // Secondary Value
				case BlockDefEB.SensorValues.Third:
				case BlockDefEB.SensorValues.Forth:
					// This branch passes the enum's integer as the item value, while the other
					// branches pass its string form.
					selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Generic), arg.Dictionary.Text("6072"))); // Generic
					if (FlowMeasurementAllowed(arg))
						selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Flow), arg.Dictionary.Text("57")));// Flow
					break;
				case BlockDefEB.SensorValues.Temp: // Temperature
					selList.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Temperature).ToString(), arg.Dictionary.Text("19"))); 	// Temperature
					break;
				// These value selections fall through to an empty list.
				case BlockDefEB.SensorValues.Mitte: // 'Mitte'wert function
				case BlockDefEB.SensorValues.Link: // 'Link' FB-Wert
				case BlockDefEB.SensorValues.Rechts: // 'Rechts' EB-Wert
				case BlockDefEB.SensorValues.MwDichte: // 'Mittelwert Dichte'
					break;
			}
			return selList;
		}


	}
}
