/*
 * Builds the choice lists that parameter pages offer for the puls and flex measuring variants:
 * unit lists, current-output modes, error-current behaviour, linearisation, device variable codes,
 * display modes, fieldbus channels and the values shown on the trend page. Most methods decode
 * arg.Context.DeviceTypeId with ZalvarenSubDeviceId and switch on the measuring type; a type with
 * no matching case gets an empty list. Unit lists turn HART codes into the context's codes with
 * UnitList.GetUnitCodeFromHart, pass them through CheckSiLimited and label each code with
 * UnitList.Unit. Enabled flags often follow arg.AssistantMode, and arg.GenerateMaxEnumList makes
 * several methods add items they would otherwise leave out.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
	public partial class P3PulsFlexFunctions : P3Functions {

		#region Variable functions ...

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("UnitList.GetUnitCodeFromHart,IsFlexRevision2,CheckSiLimited")]
		[DDExportableUnitList]
		public SelectionList PhysicalUnitList(DtmMethodArgument arg) {						
			UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
			SelectionList result = new SelectionList();
			result.Size = "2";
			// Starting from an empty array means that son, or any measuring type without a case,
			// reaches the loop with no codes and returns an empty list.
			int[] unitCodes = new int[0];
			ZalvarenSubDeviceId sdid = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.MeasuringTypes measType = sdid.MeasType;
			switch (measType) {
				case ZalvarenSubDeviceId.MeasuringTypes.puls:	
					// Puls offers two units, built from HART codes 45 and 44. The lookup goes
					// through the context, so the stored item value is the context's own code and
					// not necessarily the HART number.
					unitCodes = new int[] { UnitList.GetUnitCodeFromHart(45, arg.Context), UnitList.GetUnitCodeFromHart(44, arg.Context) };
					break;
				case ZalvarenSubDeviceId.MeasuringTypes.flex:						
					// Flex revision 2, or building the maximal list, inserts HART 47 after 49,
					// giving four units (49, 47, 45, 44). Any other flex revision gets three (49,
					// 45, 44).
					if (IsFlexRevision2(arg) ||  arg.GenerateMaxEnumList) {
						unitCodes = new int[] { UnitList.GetUnitCodeFromHart(49, arg.Context), UnitList.GetUnitCodeFromHart(47, arg.Context), UnitList.GetUnitCodeFromHart(45, arg.Context),
							UnitList.GetUnitCodeFromHart(44, arg.Context) };
					} else {
						unitCodes = new int[] { UnitList.GetUnitCodeFromHart(49, arg.Context), UnitList.GetUnitCodeFromHart(45, arg.Context), UnitList.GetUnitCodeFromHart(44, arg.Context) };
					}
					break;
				case ZalvarenSubDeviceId.MeasuringTypes.son :
					break;
			}

			// The array returned by CheckSiLimited replaces the one chosen above. Items are then
			// added in that array's order, so the order of codes in the literals is the order
			// users see.
			unitCodes = CheckSiLimited(unitCodes, arg);
			for (int i = 0; i < unitCodes.Length; i++) {
				// The item value is the decimal string of the converted code. The text comes from
				// the unit table selected in the context.
				result.Items.Add(new SelctionListItem(unitCodes[i].ToString(), ul.Unit(unitCodes[i])));
			}
				
			return result;
		}
		#endregion List populating methods ...


		#region PropBlockFunctions dependent methods ...
		[DtmFunction("Einheitenliste für Temperaturmessstelle")]
		[UsedVariables("")]
		[UsedFunctions("UnitList.GetUnitCodeFromHart,CheckSiLimited")]
		[DDExportableUnitList]
		public override SelectionList TemperatureUnitList(DtmMethodArgument arg) {
			UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);

			SelectionList result = new SelectionList();
			result.Size = "2";

			// The temperature choices do not depend on the measuring type: HART codes 32, 33 and
			// 35 are converted, passed through CheckSiLimited and listed in that order.
			int[] unitCodes = new int[] { UnitList.GetUnitCodeFromHart(32, arg.Context), UnitList.GetUnitCodeFromHart(33, arg.Context), UnitList.GetUnitCodeFromHart(35, arg.Context) };
			unitCodes = CheckSiLimited(unitCodes, arg);
			
			for (int i = 0; i < unitCodes.Length; i++) {
				result.Items.Add(new SelctionListItem(unitCodes[i].ToString(), ul.Unit(unitCodes[i])));
			}
			return result;
		}

		#endregion Prop block functions ...

		#region PulsFlex only

		[DtmFunction("Stromausgang: Ausgangskennlinie")]
		[UsedVariables("ApprovalWhg")]
		[UsedFunctions("")]
		[DDExportableList]
		public override SelectionList CurrentModeList(DtmMethodArgument arg) {
			ZalvarenSubDeviceId sdid = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			SelectionList result = new SelectionList();

			bool whg = false;
			// whg stays false when the variable does not exist. Only the exact string "1" counts
			// as approved.
			InstanceVariable iv = arg.Variables.GetVariable("ApprovalWhg");
			if (iv != null) whg = iv.ValueStr == "1";

			switch (sdid.MeasType) {
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
					result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("7059")));
					// For puls, mode "1" is left out under WHG approval, unless the maximal
					// enumeration is being generated. Flex always gets both modes, and neither
					// depends on whg.
					if (!whg || arg.GenerateMaxEnumList) result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3570")));
					break;
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
					result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("alex_sId_120418_115803")));
					result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_120418_134308")));
					break;
			}

			return result;
		}

		[DtmFunction("Stromausgang: Verhalten bei Störung")]
		[UsedVariables("")]
		[UsedFunctions("IsNotSilOrWhg,IsNotSIL,IsNotWHG")]
		[DDExportableList]
		public override SelectionList ErrorCurrentTypeList(DtmMethodArgument arg) {
			ZalvarenSubDeviceId sdid = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			SelectionList result = new SelectionList();

			switch (sdid.MeasType) {
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
					result.Items.Add(new SelctionListItem("2", "22 mA"));
					// Items added with AddExt carry a BoolFunction condition together with arg,
					// while plain Add items carry none. The finished list goes through
					// FilterVisibleItems with GenerateMaxEnumList. The values run 2, 3, 1, 0
					// rather than in numeric order, and the list order is what is shown.
					result.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("3572")), new BoolFunction(IsNotSilOrWhg), arg);
					result.Items.AddExt(new SelctionListItem("1", "20.5 mA"), new BoolFunction(IsNotSIL), arg);
					result.Items.AddExt(new SelctionListItem("0", "< 3.6 mA"), new BoolFunction(IsNotWHG), arg);
					break;
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
					// Flex uses value 4 for the high current and has no 20.5 mA entry. Only item
					// "3" carries a condition here.
					result.Items.Add(new SelctionListItem("4", ">= 21 mA"));
					result.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("alex_sId_120109_100222")), new BoolFunction(IsNotSilOrWhg), arg);
					result.Items.Add(new SelctionListItem("0", "<= 3.6 mA"));
					break;
			}
			return result.FilterVisibleItems(arg.GenerateMaxEnumList);
		}

		[DtmFunction("Nur für den 2.Stromausgang: Auswahlliste für Verhalten bei Störung")]
		[UsedVariables("")]
		[UsedFunctions("IsNotWHG")]
		[DDExportableList]
		public override SelectionList ErrorCurrent2TypeList(DtmMethodArgument arg) {
			ZalvarenSubDeviceId sdid = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			SelectionList result = new SelectionList();

			switch (sdid.MeasType) {
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
					result.Items.Add(new SelctionListItem("2", "22 mA"));
					// Unlike the first output, item "3" of the second output is conditioned on
					// IsNotWHG alone, not on IsNotSilOrWhg.
					result.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("alex_sId_120109_100222")), new BoolFunction(IsNotWHG), arg);
					// This item goes through AddExt with a null function and null arg, so no
					// condition is attached to it.
					result.Items.AddExt(new SelctionListItem("1", "20.5 mA"), null, null);
					result.Items.AddExt(new SelctionListItem("0", "<= 3.6 mA"), new BoolFunction(IsNotWHG), arg);
					break;
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
					result.Items.Add(new SelctionListItem("4", ">= 21 mA"));
					result.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("alex_sId_120109_100222")), new BoolFunction(IsNotWHG), arg);
					result.Items.Add(new SelctionListItem("0", "<= 3.6 mA"));
					break;
			}
			return result.FilterVisibleItems(arg.GenerateMaxEnumList);
		}

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public override SelectionList Linearisierung(DtmMethodArgument arg) {
			// The first three items use the constructor without an enabled flag. The codes 5, 6, 8
			// and 128 are given enableAllItems, which is false in assistant mode.
			bool enableAllItems = !arg.AssistantMode;
			SelectionList result = new SelectionList();
			result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3003")));
			result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3004")));
			result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1039")));
			result.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072"), enableAllItems));
			result.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062"), enableAllItems));
			result.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3014"), enableAllItems));
			result.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("3007"), enableAllItems));
			return result;
		}

		[DtmFunction("")]
		[UsedVariables("ApprovalSil")]
		[UsedFunctions("DeviceVariableCodeList,IsInterfaceApp")]
		public SelectionList DeviceVariableCodeListPV(DtmMethodArgument arg) {
			SelectionList result = new SelectionList();
			ZalvarenSubDeviceId sdid = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.BusTypes busType = sdid.BusType;
			ZalvarenSubDeviceId.MeasuringTypes measType = sdid.MeasType;

			switch (sdid.MeasType) {
				case ZalvarenSubDeviceId.MeasuringTypes.puls:			// DVC is used from FlexInterface
					// Puls returns DeviceVariableCodeList exactly as built there; the enabled
					// rewrite below runs only for flex.
					result = DeviceVariableCodeList(arg);
					break;
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
					// For flex with SIL approval ("1"), the list is built here and holds only code
					// 2, plus code 8 when IsInterfaceApp is true. Without SIL, the full
					// DeviceVariableCodeList is reused.
					bool sil = arg.Variables.GetVariable("ApprovalSil").ValueStr == "1";
					if (sil) {
						result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("alex_sId_120313_080132")));
						if (IsInterfaceApp(arg)) result.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("alex_sId_120312_175718")));
					} else {
						result = DeviceVariableCodeList(arg);
					}
					// Every enabled flag, including those set by DeviceVariableCodeList, is
					// overwritten. Codes 2 and 8 always end up enabled, and all others are enabled
					// only outside assistant mode. Example: in assistant mode with no SIL, code 13
					// ends up disabled.
					foreach (SelctionListItem currItem in result.Items) {
						if (currItem.NumValue == 2 || currItem.NumValue == 8) currItem.Enabled = true;
						else currItem.Enabled = !arg.AssistantMode;
					}
					break;
			}
			return result;
		}

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("IsInterfaceApp")]
		[DDExportableList]
		public override SelectionList DeviceVariableCodeList(DtmMethodArgument arg) {
			SelectionList result = new SelectionList();
			ZalvarenSubDeviceId sdid = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.BusTypes busType = sdid.BusType;
			ZalvarenSubDeviceId.MeasuringTypes measType = sdid.MeasType;
			
			switch (sdid.MeasType) {		// DVC is used from FlexInterface
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
					// Puls offers the five fixed codes 0 to 4.
					result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
					result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
					result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
					result.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
					result.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("2003")));
					break;
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
					// Inside the assistant branch just below, enableAllItems is always false,
					// because AssistantMode is true there. Only the items built without the flag
					// (8 and 2) differ from the rest.
					bool enableAllItems = !arg.AssistantMode;
					if (arg.AssistantMode) {
						if (IsInterfaceApp(arg)) {
							// The assistant list for an interface app puts interface codes 7, 8,
							// 10, 6, 9, 11 and 12 first, then the shared codes 1, 2, 4, 0, 3, 5
							// and 14, and it never includes 13.
							result.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("alex_sId_120312_175433"), enableAllItems));
							result.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("alex_sId_120312_175718")));
							result.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("alex_sId_120312_175627"), enableAllItems));
							result.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("alex_sId_120104_163446"), enableAllItems));
							result.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("alex_sId_120312_173130"), enableAllItems));
							result.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("alex_sId_120312_175828"), enableAllItems));
							result.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("alex_sId_120312_175900"), enableAllItems));
							result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_120313_080055"), enableAllItems));
							result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("alex_sId_120313_080132")));
							result.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("alex_sId_120313_080236"), enableAllItems));
							result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("alex_sId_120105_151012"), enableAllItems));
							result.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("alex_sId_120313_080202"), enableAllItems));
							result.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("alex_sId_120312_175803"), enableAllItems));
							result.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("chris_sId_205"), enableAllItems));
						} else {
							// The assistant list without an interface app passes no enabled flags
							// and ends with code 13 after the shared codes.
							result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_120313_080055")));
							result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("alex_sId_120313_080132")));
							result.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("alex_sId_120313_080236")));
							result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("alex_sId_120105_151012")));
							result.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("alex_sId_120313_080202")));
							result.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("alex_sId_120312_175803")));
							result.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("chris_sId_205")));
							result.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("alex_sId_120105_160052")));
						}
					} else {
						// Outside assistant mode, the interface-app codes come first and then the
						// seven shared codes follow unconditionally.
						if (IsInterfaceApp(arg)) {
							result.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("alex_sId_120312_175433")));
							result.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("alex_sId_120312_175718")));
							result.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("alex_sId_120312_175627")));
							result.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("alex_sId_120104_163446")));
							result.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("alex_sId_120312_173130")));
							result.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("alex_sId_120312_175828")));
							result.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("alex_sId_120312_175900")));
						}
							result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_120313_080055")));
							result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("alex_sId_120313_080132")));
							result.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("alex_sId_120313_080236")));
							result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("alex_sId_120105_151012")));
							result.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("alex_sId_120313_080202")));
							result.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("alex_sId_120312_175803")));
							result.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("chris_sId_205")));
						// Code 13 is added only when IsInterfaceApp is false, so code 13 and the
						// interface-specific codes never appear together.
						if (!IsInterfaceApp(arg))result.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("alex_sId_120105_160052")));
					}
					break;
			}
			return result;
		}

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList EchoCombinationModeList(DtmMethodArgument arg) {
			SelectionList result = new SelectionList();

			// These items use the overload that takes an integer value instead of a string. The
			// list is the same for every device type.
			result.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("30041")));
			result.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("chris_sId_335")));
			result.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("chris_sId_352")));

			return result;
		}

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList MeasurementAveragingModeList(DtmMethodArgument arg) {
			SelectionList result = new SelectionList();

			result.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("1543")));
			result.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("31164")));
			result.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("chris_sId_333")));
			result.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("chris_sId_334")));

			return result;
		}

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("UnitList.GetUnitCodeFromHart")]
		[DDExportableUnitList]
		public SelectionList VelocityUnitList(DtmMethodArgument arg) {
			SelectionList result = new SelectionList();
			result.Size = "2";

			// The table is fixed to HART here, not taken from the context as in PhysicalUnitList.
			// The text is looked up with the raw HART code (120, 1004), while the value is the
			// converted code.
			UnitList ul = new UnitList(UnitList.Table.HART);
			result.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(120, arg.Context), ul.Unit(120)));
			result.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(1004, arg.Context), ul.Unit(1004)));

			return result;
		}

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("UnitList.GetUnitCodeFromHart")]
		[DDExportableUnitList]
		public SelectionList DampingUnitList(DtmMethodArgument arg) {
			SelectionList result = new SelectionList();
			result.Size = "2";

			UnitList ul = new UnitList(UnitList.Table.HART);
			// The same pattern applies here: HART codes 1007 and 1008 give the labels, and their
			// converted codes give the values. Neither passes through CheckSiLimited.
			result.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(1007, arg.Context), ul.Unit(1007)));
			result.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(1008, arg.Context), ul.Unit(1008)));

			return result;
		}


		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("IsFlex")]
		[DDExportableList]
		public override SelectionList DisplayDarstellung(DtmMethodArgument arg) {
			SelectionList result = new SelectionList();
			result.Size = "2";

			result.Items.Add(new SelctionListItem("10001", arg.Dictionary.Text("38")));
			result.Items.Add(new SelctionListItem("10002", arg.Dictionary.Text("alex_sId_131128_132405")));
			// The third display mode, 10003, is offered only when IsFlex returns true for the
			// device type id. Other devices see two entries.
			if (IsFlex(arg.Context.DeviceTypeId)) result.Items.Add(new SelctionListItem("10003", arg.Dictionary.Text("alex_sId_131128_132538")));
			

			return result;
		}

		[DtmFunction("Liste der Messwerte die auf der Trend-Page angezeigt werden (momentan nur für MET und PLICS gültig!)")]
		[UsedVariables("")]
		[UsedFunctions("MeasValueList,IsFlex")]
		public override MvItemInfoList MeasValueTrendList(DtmMethodArgument arg) {
			ZalvarenSubDeviceId sdid = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.BusTypes busType = sdid.BusType;
			ZalvarenSubDeviceId.MeasuringTypes measType = sdid.MeasType;

			// The trend list starts from whatever MeasValueList returns for this device and only
			// appends to it.
			MvItemInfoList result = MeasValueList(arg);

			if (IsPuls(arg.Context.DeviceTypeId)) {
				// Puls devices get one extra trend value for measurement safety.
				MvItemInfo item = new MvItemInfo("LevelEchoInfo_MeasurementSafety", arg.Dictionary.Text("4654"));
				result.Items.Add(item);
			}
			if (IsFlex(arg.Context.DeviceTypeId)) {
				// FieldbusInfo
				if (busType == ZalvarenSubDeviceId.BusTypes.pb) {
					MvItemInfo item = new MvItemInfo("PA_FB1_Out_Value", arg.Dictionary.Text("alex_sId_429"));
					result.Items.Add(item);
					item = new MvItemInfo("PA_FB2_Out_Value", arg.Dictionary.Text("alex_sId_430"));
					result.Items.Add(item);
					item = new MvItemInfo("PA_FB3_Out_Value", arg.Dictionary.Text("alex_sId_431"));
					result.Items.Add(item);
				}
				if (busType == ZalvarenSubDeviceId.BusTypes.ff) {
					MvItemInfo item = new MvItemInfo("FF_FB1_Out_Value", arg.Dictionary.Text("alex_sId_429"));
					result.Items.Add(item);
					item = new MvItemInfo("FF_FB2_Out_Value", arg.Dictionary.Text("alex_sId_430"));
					result.Items.Add(item);
					item = new MvItemInfo("FF_FB3_Out_Value", arg.Dictionary.Text("alex_sId_431"));
					result.Items.Add(item);
				}
			}

			// All devices end with three status entries, marked with ContentType "Status". The
			// last two use the literal texts NAMUR and DETAILED rather than dictionary texts.
			MvItemInfo newItem = new MvItemInfo("ZalvarenState", arg.Dictionary.Text("3606"));
			newItem.ContentType = "Status";
			result.Items.Add(newItem);

			newItem = new MvItemInfo("NamurState", "NAMUR");
			newItem.ContentType = "Status";
			result.Items.Add(newItem);

			newItem = new MvItemInfo("DetailedState", "DETAILED");
			newItem.ContentType = "Status";
			result.Items.Add(newItem);
			return result;
		}

		[DtmFunction("Liste für Quelle für Skalierung")]
		[UsedVariables("")]
		[UsedFunctions("IsInterfaceApp")]
		[DDExportableList]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.Foundation)]
		public override SelectionList ChannelList(DtmMethodArgument arg) {
			ZalvarenSubDeviceId sdid = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.MeasuringTypes measType = sdid.MeasType;

			SelectionList result = new SelectionList();
			result.Size = "2";
			switch (measType) {
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
					// Puls offers four fixed channels: 264, 270, 272 and 318.
					result.Items.Add(new SelctionListItem("264", arg.Dictionary.Text("3674")));
					result.Items.Add(new SelctionListItem("270", arg.Dictionary.Text("2938")));
					result.Items.Add(new SelctionListItem("272", arg.Dictionary.Text("2939")));
					result.Items.Add(new SelctionListItem("318", arg.Dictionary.Text("2003")));
					break;
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
					bool isInterfaceApp = false;
					bool enableAllItems = !arg.AssistantMode;
					
					if (IsInterfaceApp(arg)) isInterfaceApp = true;
					// The interface channels (526, 520, 574, 528, 570, 566) are added for an
					// interface app or when building the maximal list.
					if (isInterfaceApp || arg.GenerateMaxEnumList) {
						result.Items.Add(new SelctionListItem("526", arg.Dictionary.Text("alex_sId_120312_175433"), enableAllItems));
						result.Items.Add(new SelctionListItem("520", arg.Dictionary.Text("alex_sId_120312_175718")));
						result.Items.Add(new SelctionListItem("574", arg.Dictionary.Text("alex_sId_120312_175627"), enableAllItems));
						result.Items.Add(new SelctionListItem("528", arg.Dictionary.Text("alex_sId_120104_163446"), enableAllItems));
						result.Items.Add(new SelctionListItem("570", arg.Dictionary.Text("alex_sId_120312_175828"), enableAllItems));
						result.Items.Add(new SelctionListItem("566", arg.Dictionary.Text("alex_sId_120312_175900"), enableAllItems));
					}
					// The level channels follow for every flex device. Channels 520 and 264 are
					// built without an enabled flag, and every other flex channel is disabled in
					// assistant mode.
					result.Items.Add(new SelctionListItem("270", arg.Dictionary.Text("alex_sId_130121_144114"), enableAllItems));
					result.Items.Add(new SelctionListItem("264", arg.Dictionary.Text("alex_sId_130121_144216")));
					result.Items.Add(new SelctionListItem("318", arg.Dictionary.Text("alex_sId_120313_080236"), enableAllItems));
					result.Items.Add(new SelctionListItem("272", arg.Dictionary.Text("alex_sId_130121_144033"), enableAllItems));
					result.Items.Add(new SelctionListItem("314", arg.Dictionary.Text("alex_sId_120312_175803"), enableAllItems));
					result.Items.Add(new SelctionListItem("316", arg.Dictionary.Text("chris_sId_205"), enableAllItems));
					// Channel 312 is added when there is no interface app or when building the
					// maximal list. The maximal list therefore holds both 312 and the interface
					// channels.
					if (!isInterfaceApp || arg.GenerateMaxEnumList) result.Items.Add(new SelctionListItem("312", arg.Dictionary.Text("alex_sId_120105_160052"), enableAllItems));
					break;
			}
			return result;
		}

		[DtmFunction("Liste der Einheiten für Out Scale Unit")]
		[UsedVariables("")]
		[UsedFunctions("CheckSiLimited")]
		[DDExportableUnitList]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.Foundation)]
		public override SelectionList PaOutscaleUnitList(DtmMethodArgument arg) {
			ZalvarenSubDeviceId sdid = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			UnitList ul = new UnitList(UnitList.Table.PB_FF);
			
			SelectionList result = new SelectionList();
			result.Size = "2";
			
			int[] unitCodes;
			// Flex on a pb bus gets the longer list: the same codes as the other case, with 1000,
			// 1001 and 1002 in front and 1243 at the end. Every other measuring and bus type
			// combination gets the shorter array.
			if (sdid.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex && sdid.BusType == ZalvarenSubDeviceId.BusTypes.pb) {
				unitCodes = new int[] {1000,1001,1002,1013,1012,1010,1019,1018,1138,1137,1130,1133,1132,1141,1149,1157,1146,1155,1038,1041,1034,1042,1048,1043,1051,1088,1092,1094,1351,1352,1353,1347,1348,1349,1330,1362,1363,1364,1356,1357,1358,1322,1211,1342,1997,1243,};
			} else unitCodes = new int[] { 1013, 1012, 1010, 1019, 1018, 1138, 1137, 1130, 1133, 1132, 1141, 1149, 1157, 1146, 1155, 1038, 1041, 1034, 1042, 1048, 1043, 1051, 1088, 1092, 1094, 1351, 1352, 1353, 1347, 1348, 1349, 1330, 1362, 1363, 1364, 1356, 1357, 1358, 1322, 1211, 1342, 1997, };

			// These codes are already PB_FF table codes, so no HART conversion happens. Only
			// CheckSiLimited can drop entries.
			unitCodes = CheckSiLimited(unitCodes, arg);
			for (int i = 0; i < unitCodes.Length; i++) {
				// The value and the label both come from the same code. For example, 1013 becomes
				// value "1013" with the text for 1013 from the PB_FF table.
				result.Items.Add(new SelctionListItem(unitCodes[i].ToString(), ul.Unit(unitCodes[i])));
			}

			return result;
		}
		#endregion

	}
}
