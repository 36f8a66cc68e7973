/*
 * Builds the selection lists, measured-value lists and small lookup strings used for this device
 * family, overriding several members of P3FmcwFunctions. Each list method creates a fresh
 * SelectionList and adds value/text pairs whose texts come from arg.Dictionary. Most of them
 * attach a visibility function, such as ApplicationLiquidsVisible or IsNotSIL, to some entries
 * before calling FilterVisibleItems with arg.GenerateMaxEnumList. The bus type decoded from
 * arg.Context.DeviceTypeId decides which measured values, trend bits and change-counter names
 * apply. The setup-assistant helpers read device variables through arg.Variables and return them,
 * or a picture number derived from them, as strings. None of the methods writes to a field; each
 * builds its result from arg, plus messgroesse for the unit list.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

// DeviceFunctions
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// PULS Systems 4; IRT, IRT Neu, radar-liquid, radar-liquid neu
	/// </summary>
	public partial class PulsP4Functions : P3FmcwFunctions
	{
		#region "Definitionen"

		/// <summary>
		/// Anwendungsarten Flüssigkeit
		/// </summary>
		[DtmFunction("Auswahlmöglichkeiten für die möglichen Anwendungen bei Flüssigkeit")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public override SelectionList ApplicationTypeLiquids(DtmMethodArgument arg)
		{
			// Builds the liquid application choices from fixed integer values, added in the order
			// 0, 1, 4, 5, 6, 2, 7, 8, 9, 10, 13, 11, 12 rather than sorted by value.
			SelectionList list = new SelectionList();

			list.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("4516")));
			list.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("4519")));
			list.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("editorB_sId_379")));
			// Only these two entries are passed ApplicationPipesSupported together with arg. In
			// this list they alone depend on that function; every other entry is added without
			// one.
			list.Items.AddExt(new SelctionListItem(5, arg.Dictionary.Text("4517")), ApplicationPipesSupported, arg);
			list.Items.AddExt(new SelctionListItem(6, arg.Dictionary.Text("editorB_sId_380")), ApplicationPipesSupported, arg);
			list.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("EditorA_sId_170619_144531")));
			list.Items.AddExt(new SelctionListItem(7, arg.Dictionary.Text("editorB_sId_381")));
			list.Items.AddExt(new SelctionListItem(8, arg.Dictionary.Text("EditorA_sId_170622_102200")));
			list.Items.AddExt(new SelctionListItem(9, arg.Dictionary.Text("EditorA_sId_170622_102227")));
			list.Items.AddExt(new SelctionListItem(10, arg.Dictionary.Text("EditorA_sId_170622_102245")));
			list.Items.AddExt(new SelctionListItem(13, arg.Dictionary.Text("EditorA_sId_170619_144359")));
			list.Items.AddExt(new SelctionListItem(11, arg.Dictionary.Text("EditorA_sId_170619_144445")));
			list.Items.AddExt(new SelctionListItem(12, arg.Dictionary.Text("editorB_sId_386")));
			// list is reassigned to the object FilterVisibleItems returns, so only that result
			// reaches the caller; arg.GenerateMaxEnumList is passed through unchanged.
			list = list.FilterVisibleItems(arg.GenerateMaxEnumList);

			return list;
		}


		/// <summary>
		/// Anwendungsarten Schüttgut
		/// </summary>
		[DtmFunction("Auswahlmöglichkeiten für die möglichen Anwendungen bei Schüttgut")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public override SelectionList ApplicationTypeSolids(DtmMethodArgument arg)
		{
			// Solid application choices are five fixed integer entries, none of which is given a
			// visibility function.
			SelectionList list = new SelectionList();

			list.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("4521")));
			list.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("4522")));
			list.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("editorB_sId_389")));
			list.Items.AddExt(new SelctionListItem(3, arg.Dictionary.Text("editorB_sId_388")));
			list.Items.AddExt(new SelctionListItem(5, arg.Dictionary.Text("editorB_sId_386")));


			// No FilterVisibleItems call comes before this return, so all five entries come back
			// as added, whatever arg.GenerateMaxEnumList holds.
			return list;
		}


		/// <summary>
		/// Anwendungsarten Medium Flüssigkeit: Wasser, Salzsole, Methanol
		/// </summary>
		[DtmFunction("Auswahlmöglichkeit für das verwendete Medium bei Flüssigkeit")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public override SelectionList MediumLiquids(DtmMethodArgument arg)
		{
			// Medium choices use the string form of the item value, "0" to "2". No visibility
			// function or filter is applied, so all three entries are always returned.
			SelectionList list = new SelectionList();

			list.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("EditorC_sId_210713_081953")));
			list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("EditorC_sId_210713_082342")));
			list.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("EditorC_sId_210713_082417")));

			return list;
		}



		/// <summary>
		/// Auswahlmöglichkeiten des Linearisierungstyps
		/// </summary>
		[DtmFunction("Auswahlmöglichkeiten des Linearisierungstyps")]
		[UsedVariables("")]
		[UsedFunctions("ApplicationLiquidsVisible,ApplicationSolidsVisible")]
		[DDExportableList]
		public override SelectionList Linearisierung(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			// Entries "0" and "128" are added unconditionally. Entries "1", "2", "5", "6" and "8"
			// depend on ApplicationLiquidsVisible, and "12", "11" and "13" on
			// ApplicationSolidsVisible, the two functions named in UsedFunctions.
			list.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("3003")));
			list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("3004")), ApplicationLiquidsVisible, arg);
			list.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("1039")), ApplicationLiquidsVisible, arg);
			list.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("11072")), ApplicationLiquidsVisible, arg);
			list.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("11062")), ApplicationLiquidsVisible, arg);
			list.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text("3014")), ApplicationLiquidsVisible, arg);
			list.Items.AddExt(new SelctionListItem("12", arg.Dictionary.Text("editorA_sId_140122_114009")), ApplicationSolidsVisible, arg); // "Auf Messwert"
			list.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("editorA_sId_140122_114023")), ApplicationSolidsVisible, arg); // "Multipoint-Schaltung"
			list.Items.AddExt(new SelctionListItem("13", arg.Dictionary.Text("editorA_sId_243")), ApplicationSolidsVisible, arg);
			list.Items.AddExt(new SelctionListItem("128", arg.Dictionary.Text("3007")));
			// Filtering runs once, after all ten entries have been added, and the filtered list
			// replaces the original.
			list = list.FilterVisibleItems(arg.GenerateMaxEnumList);

			return list;
		}


		/// <summary>
		/// Auswahlmöglichkeit für die HART-Variable: Primary Value PV
		/// </summary>
		[DtmFunction("Auswahlmöglichkeit für die HART-Variable: Primary Value PV")]
		[UsedVariables("")]
		[UsedFunctions("IsNotSIL")]
		[DDExportableList]
		public SelectionList DeviceVariableCodeListPv(DtmMethodArgument arg)
		{
			// Offers the same nine codes as DeviceVariableCodeList, but here codes 5, 14 and 24
			// depend on IsNotSIL, and code 25 on PowerSupplyPvVisible instead of
			// PowerSupplyVisible.
			SelectionList list = new SelectionList();

			// Codes 0 to 4 are added in the order 1, 2, 4, 0, 3, not sorted by value.
			list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9"))); //"Füllstand");
			list.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11"))); //"Distanz");
			list.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("2003"))); //"Abstand");
			list.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8"))); //"skaliert");
			list.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("10"))); //"prozentual");
			list.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("4654")), IsNotSIL, arg); //"Solids Level");
			list.Items.AddExt(new SelctionListItem("14", arg.Dictionary.Text("editorB_sId_205")), IsNotSIL, arg); //"Solids Distance");
			list.Items.AddExt(new SelctionListItem("24", arg.Dictionary.Text("EditorC_sId_180320_102912")), IsNotSIL, arg); //"Process temperature");
			list.Items.AddExt(new SelctionListItem("25", arg.Dictionary.Text("EditorC_sId_180320_103307")), PowerSupplyPvVisible, arg); //"Radar power");
			list = list.FilterVisibleItems(arg.GenerateMaxEnumList);

			return list;
		}
		

		/// <summary>
		/// Auswahlmöglichkeit für die HART-Variablen
		/// </summary>
		[DtmFunction("Auswahlmöglichkeit für die HART-Variablen")]
		[UsedVariables("")]
		[UsedFunctions("PowerSupplyVisible")]
		[DDExportableList]
		public override SelectionList DeviceVariableCodeList(DtmMethodArgument arg)
		{
			// Of the nine codes only 25 is given a visibility function, PowerSupplyVisible; the
			// other eight are added without one.
			SelectionList list = new SelectionList();

			list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9"))); //"Füllstand");
			list.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11"))); //"Distanz");
			list.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("2003"))); //"Abstand");
			list.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8"))); //"skaliert");
			list.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("10"))); //"prozentual");
			list.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("4654"))); //"Solids Level");
			list.Items.AddExt(new SelctionListItem("14", arg.Dictionary.Text("editorB_sId_205"))); //"Solids Distance");
			list.Items.AddExt(new SelctionListItem("24", arg.Dictionary.Text("EditorC_sId_180320_102912"))); //"Process temperature");
			list.Items.AddExt(new SelctionListItem("25", arg.Dictionary.Text("EditorC_sId_180320_103307")), PowerSupplyVisible, arg); //"Radar power");
			
			list = list.FilterVisibleItems(arg.GenerateMaxEnumList);

			return list;
		}


		/// <summary>
		/// Linearisierungstyp
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("LinarizationCurve_CurveType")]
		[UsedFunctions("")]
		public string GetLinearizationTypeNo(DtmMethodArgument arg)
		{	
			// The curve type is read as a string and returned unchanged, except when it is "0" and
			// Application_MediumType equals 1.
			string val = arg.Variables.GetVariable("LinarizationCurve_CurveType").ValueStr;

			if (val == "0")
			{
				// Linearize_Curve_CurveType = Standard
				// check whether Medium is Solid (Schüttgut)
				if (arg.Variables.GetVariable("Application_MediumType").ValueInt == 1)
				{
					// For example, curve type "0" with medium type 1 gives "100". Curve type "0"
					// with medium type 0, or any other curve type such as "5", returns the value
					// that was read.
					val = "100"; // special solid standard curve
				}
			}

			return val;
		}		
		
		/// <summary>
		/// Bewertung der Echokurvenqualität Inbetriebnahmeassistent
		/// Bild-Nummer
		/// </summary>
		[DtmFunction("Bild für die Seite 'Bewertung der Echokurvenqualität' im Inbetriebnahmeassistenten")]
		[UsedVariables("SetupAssist_FunctionTestMode")]
		[UsedFunctions("")]
		public string GetSetupAssistTestInfo(DtmMethodArgument arg)
		{	
			// The variable's string value is returned as is, so the picture number is simply
			// SetupAssist_FunctionTestMode.
			return arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueStr;
			
		}
		

		/// <summary>
		/// Bewertung der Echokurvenqualität Inbetriebnahmeassistent
		/// Bild-Nummer
		/// </summary>
		[DtmFunction("Bild für die Seite 'Bewertung der Echokurvenqualität' im Inbetriebnahmeassistenten")]
		[UsedVariables("SetupAssist_FunctionTestMode")]
		[UsedFunctions("")]
		public string GetSetupAssistTestCheck(DtmMethodArgument arg)
		{	
			// Reads the same variable as GetSetupAssistTestInfo and therefore returns an identical
			// string.
			return arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueStr;
			
		}
		


		/// <summary>
		/// Bewertung der Echokurvenqualität Inbetriebnahmeassistent 2
		/// Bild-Nummer
		/// </summary>
		[DtmFunction("Bild für die Seite 'Schaltpunkt unterhalb/oberhalb anfahren' im Inbetriebnahmeassistenten")]
		[UsedVariables("SetupAssist_ChangeValueSelection")]
		[UsedFunctions("")]
		public string GetSetupAssistChangeValueSelection(DtmMethodArgument arg)
		{	
			// Returns the raw string of SetupAssist_ChangeValueSelection without any mapping.
			return arg.Variables.GetVariable("SetupAssist_ChangeValueSelection").ValueStr;
			
		}
		
		/// <summary>
		/// Echokurve Speichern
		/// </summary>
		[DtmFunction("Echokurve speichern nach angefahrenem Füllstand")]
		[UsedVariables("SetupAssist_RangeSelection,SetupAssist_AboveRangeCheck,SetupAssist_InRangeUpperCheck,SetupAssist_InRangeMiddleCheck,SetupAssist_InRangeLowerCheck,SetupAssist_BelowRangeCheck")]
		[UsedFunctions("")]
		public string GetSetupAssistRangeValueCurveNo(DtmMethodArgument arg)
		{	
			// The result stays empty when the selected range has not been confirmed, or when the
			// selection lies outside 1 to 5.
			string val = "";
			
			// Range selection 1 to 5 maps to picture number "2" to "6", that is, selection plus
			// one, but only if that range's own check variable equals 1. Example: selection 3 with
			// SetupAssist_InRangeMiddleCheck = 1 gives "4"; with the check at 0 the result stays
			// empty.
			switch (arg.Variables.GetVariable("SetupAssist_RangeSelection").ValueInt)
			{
				case 1: // oberhalb Messbereich
					if (arg.Variables.GetVariable("SetupAssist_AboveRangeCheck").ValueInt == 1)
						val = "2";
					break;
					
				case 2: // messbereich, oberer Drittel
					if (arg.Variables.GetVariable("SetupAssist_InRangeUpperCheck").ValueInt == 1)
						val = "3";
					break;
					
				case 3: // messbereich, mittleres Drittel
					if (arg.Variables.GetVariable("SetupAssist_InRangeMiddleCheck").ValueInt == 1)
						val = "4";
					break;
					
				case 4: // messbereich, unteres Drittel
					if (arg.Variables.GetVariable("SetupAssist_InRangeLowerCheck").ValueInt == 1)
						val = "5";
					break;
					
				case 5: // unterhalb Messbereich
					if (arg.Variables.GetVariable("SetupAssist_BelowRangeCheck").ValueInt == 1)
						val = "6";
					break;
			}
			
			return val;
			
		}
		
		/// <summary>
		/// Echokurve Speichern
		/// </summary>
		[DtmFunction("Echokurve speichern nach angefahrenem Schaltpunkt")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public string GetSetupAssistSwitchPointCurveNo(DtmMethodArgument arg)
		{	
			// Follows the same pattern with two choices. Selection 1 gives "2" and selection 2
			// gives "3", each only when its check variable equals 1; anything else leaves the
			// empty string.
			string val = "";
			
			switch (arg.Variables.GetVariable("SetupAssist_SwitchPointSelection").ValueInt)
			{
				case 1: // unterhalb Schaltpunkt
					if (arg.Variables.GetVariable("SetupAssist_SwitchPointBelowCheck").ValueInt == 1)
						val = "2";
					break;
					
				case 2: // oberhalb Schaltpunkt
					if (arg.Variables.GetVariable("SetupAssist_SwitchPointAboveCheck").ValueInt == 1)
						val = "3";
					break;
					
			}
			
			return val;
			
		}		
		
		
		/// <summary>
		/// Auswahlmöglichkeiten der verschiedenen möglichen Resets.
		/// Die Zahlen-Werte entsprechen dabei den Action-Codes nach DD
		/// Tabelle C.41, C.44 oder C.45 und werden im DTM so umgerechnet,
		/// dass jede Reset-Option einen eindeutigen Wert (zwischen 0 und 63) dfuer hat
		/// </summary>
		[DtmFunction("Auswahlmöglichkeiten der verschiedenen möglichen Resets")]
		[UsedVariables("ShippingStateAvailable_IsShippingStateAvailable")]
		[UsedFunctions("")]
		[DDExportableList]
		public override SelectionList ResetSelectionList(DtmMethodArgument arg)
		{
			// The entries depend on arg.GenerateMaxEnumList. When it is set, a single entry with
			// value 4 is produced. Otherwise two entries, 1004 and 5010, are produced, and 1004
			// uses the same text resource as the value-4 entry.
			SelectionList list = new SelectionList();
			if (arg.GenerateMaxEnumList)
			{
				list.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("EditorC_sId_210224_064753"))); // Werkseitigen Zustand erstellen				
			}
			else
			{
				list.Items.AddExt(new SelctionListItem(1004, arg.Dictionary.Text("EditorC_sId_210224_064753"))); // Werkseitigen Zustand erstellen
				list.Items.AddExt(new SelctionListItem(5010, arg.Dictionary.Text("editorA_sId_131001_090346"))); // Temperaturspitzen anzeigen
			}
			// Neither branch calls FilterVisibleItems, so the result is exactly the entries added
			// above.
			return list;
		}

		/// <summary>
		/// Skalierungseinheit - Auswahliste
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("CheckSiLimited,UnitList.GetUnitCodeFromHart")]
		public override SelectionList ScalingUnitsList(DtmMethodArgument arg, int messgroesse)
		{
			// messgroesse picks a list of HART unit codes, which then pass through
			// HartUnitCodeArrayToFieldbusUnitCodeArray and CheckSiLimited. Each code that remains
			// becomes one entry whose value is the code as a decimal string.
			SelectionList list = new SelectionList();
			int[] UnitCodes = new int[1];
			var devType = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

			// Cases 0 to 5 each have their own code array; case 0 also carries UserDefinedUnitNo,
			// and case 5 holds 29 codes. Any other messgroesse yields an array holding a single 0.
			switch(messgroesse)
			{
				case 0:
					UnitCodes = new int[]{251, 39, 57, UserDefinedUnitNo};
					break;
				case 1:
					UnitCodes = new int[]{61, 62, 63, 60, 64, 65};
					break;
				case 2:
					UnitCodes = new int[]{41, 236, 43, 113, 40, 112, 46};
					break;
				case 3:
					UnitCodes = new int[]{49, 48, 45, 47, 44}; 
					break;
				case 4:
					UnitCodes = new int[]{8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13};
					break;
				case 5:
					UnitCodes = new int[]{24, 17, 138, 25, 73, 28, 131, 19, 29, 80, 81, 82, 22, 16, 136, 235, 23, 26, 15, 130, 27, 132, 133, 134, 135, 137, 18, 30, 31};
					break;
				default:
					UnitCodes = new int[1];
					break;
			}

			/*convert the hart codes to fieldbus codes*/
			var abc = HartUnitCodeArrayToFieldbusUnitCodeArray(UnitCodes, arg);

			/*check if the selected codes are dispayable under Si and get an array*/
			UnitCodes = CheckSiLimited(abc, arg);
		
			// UnitCodes now holds whatever CheckSiLimited returned, so the loop below sees
			// converted, SI-checked codes rather than the arrays chosen in the switch. The
			// UnitList built from arg.Context.TypeData.UnitTableSelection supplies the display
			// text.
			UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);
			for(int i = 0; i < UnitCodes.Length; i++)
			{
				// UserDefinedUnitNo is compared after conversion and checking. On a match the text
				// comes from the dictionary instead of UnitList, while the value is still that
				// number as a string.
				if(UnitCodes[i] == UserDefinedUnitNo)
				{
					list.Items.AddExt(new SelctionListItem(UnitCodes[i].ToString(), arg.Dictionary.Text("6359")));
				}
				else
				{
					list.Items.AddExt(new SelctionListItem(UnitCodes[i].ToString(), units.Unit(UnitCodes[i])));
				}
			}

			return list;
		}




		/// <summary>
		/// Liste der verwendeten Messwerte, auf die arg.MeasValues.GetMeasValue()  zugreift
		/// </summary>
		[DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
		[UsedVariables("")]
		[UsedFunctions("CurrentOutput2Visible")]
		public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
		{
			// The measured values chosen depend on the bus type decoded from
			// arg.Context.DeviceTypeId. A bus type not named in the switch gets an empty
			// MvItemInfoList.
			var devData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			var busType = devData.BusType;
			var measType = devData.MeasType;
			var ret = new MvItemInfoList();

			switch(busType)
			{
				// The three HART variants share one list: eight fixed values, followed by sensor
				// voltage, main current and second current, each added only when its visibility
				// function returns true. Current-output values appear in this branch only.
				case ZalvarenSubDeviceId.BusTypes.hart4L:		case ZalvarenSubDeviceId.BusTypes.hart2L1:		case ZalvarenSubDeviceId.BusTypes.hart2L2:
				{
					ret.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));
					ret.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg));
					ret.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value1", arg));
					ret.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value2", arg));
					ret.Items.Add(new MvItemInfo("Level_ScaledValue_Value", arg));
					ret.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg));
					ret.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));	
					ret.Items.Add(new MvItemInfo("MeasurementRateValue_Value", arg));
					if (PowerSupplyVisible(arg))
						ret.Items.Add(new MvItemInfo("SensorInputVoltage_Value", arg));
					if (CurrentOutputVisible(arg))
						ret.Items.Add(new MvItemInfo("MainCurrentValue_Value", arg));
					if (CurrentOutput2Visible(arg))
						ret.Items.Add(new MvItemInfo("SecondCurrent_Value_Value", arg));
				} break;
					

				// PROFIBUS starts with the PA_TB1 secondary and primary values instead of the
				// level values, and adds sensor voltage only if PowerSupplyVisible returns true.
				case ZalvarenSubDeviceId.BusTypes.pb:
				{
					ret.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue1_Value", arg));
					ret.Items.Add(new MvItemInfo("PA_TB1_PrimaryValue_Value", arg));
					ret.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));
					ret.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue2_Value", arg));
					ret.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg));
					ret.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));	
					ret.Items.Add(new MvItemInfo("MeasurementRateValue_Value", arg));
					if (PowerSupplyVisible(arg))
						ret.Items.Add(new MvItemInfo("SensorInputVoltage_Value", arg));
				} break;

				// The FF branch mirrors the PROFIBUS one with FF_TB1 names, but adds
				// SensorInputVoltage_Value without a PowerSupplyVisible check.
				case ZalvarenSubDeviceId.BusTypes.ff:
				{
					ret.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue1_Value", arg));
					ret.Items.Add(new MvItemInfo("FF_TB1_PrimaryValue_Value", arg));
					ret.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));
					ret.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue2_Value", arg));
					ret.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg));
					ret.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));	
					ret.Items.Add(new MvItemInfo("MeasurementRateValue_Value", arg));
					ret.Items.Add(new MvItemInfo("SensorInputVoltage_Value", arg));
				} break;

				// PROFINET and Ethernet use the HART level values without current outputs, and
				// append APL_SignalNoiseRatioValue_Value, which no other branch adds.
				case ZalvarenSubDeviceId.BusTypes.profinet:		case ZalvarenSubDeviceId.BusTypes.ethernet:
				{
					ret.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));
					ret.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg));
					ret.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value1", arg));
					ret.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value2", arg));
					ret.Items.Add(new MvItemInfo("Level_ScaledValue_Value", arg));
					ret.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg));
					ret.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));	
					ret.Items.Add(new MvItemInfo("MeasurementRateValue_Value", arg));
					if (PowerSupplyVisible(arg))
						ret.Items.Add(new MvItemInfo("SensorInputVoltage_Value", arg));
					ret.Items.Add(new MvItemInfo("APL_SignalNoiseRatioValue_Value", arg));
				} break;
			}

			return ret;
		}


		/// <summary>
		/// Anzeigewerte die vom Messwertspeicher aufgezeichnet werden können
		/// </summary>
		[DtmFunction("Messwertspeicher: Auswahl Messwerte")]
		[UsedVariables("")]
		[UsedFunctions("IsHartDevice,TrendRecordedValuesTextId,CurrentOutput2Visible")]
		[DDExportableList]
		public override SelectionList TrendRecordedValuesList(DtmMethodArgument arg)
		{
			// Each item value is a single bit: 1, 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024, 524288
			// (2^19), 268435456 (2^28) and 536870912 (2^29). No two entries overlap when combined
			// as a bit set, and BitEnum is set to true for this list.
			var devData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			var busType = devData.BusType;
			SelectionList list = new SelectionList();

			list.BitEnum = true;
			list.Size = "2";
			// Each label comes from TrendRecordedValuesTextId, called with the same number as the
			// item's value string but as an unsigned literal; arg.Dictionary then resolves the
			// returned text id.
			list.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text(TrendRecordedValuesTextId(4u, arg))));															//"Abstand/Bereinigt"); 
			list.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text(TrendRecordedValuesTextId(8u, arg))));																		//"Füllstand skaliert"); 
			list.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text(TrendRecordedValuesTextId(2u, arg))));															//"Füllstand skaliert/Bereinigt"); 
			list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text(TrendRecordedValuesTextId(1u, arg))));																//"Füllstand in Abstandswerten");
			list.Items.AddExt(new SelctionListItem("16", arg.Dictionary.Text(TrendRecordedValuesTextId(16u, arg))), ScalingValueVisible, arg);	//"Messwert (general purpose)");
			list.Items.AddExt(new SelctionListItem("512", arg.Dictionary.Text(TrendRecordedValuesTextId(512u, arg))));														//"Amplitude der Echos");
			list.Items.AddExt(new SelctionListItem("1024", arg.Dictionary.Text(TrendRecordedValuesTextId(1024u, arg))));													//"Signal-Unsicherheit");
			list.Items.AddExt(new SelctionListItem("268435456", arg.Dictionary.Text(TrendRecordedValuesTextId(268435456u, arg))), PowerSupplyVisible, arg);				//"Sensorspannung");
			// Bits 64, 128 and 256 are added only for PROFIBUS and FF devices, and then without a
			// visibility function.
			if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
			{
				list.Items.AddExt(new SelctionListItem("64", arg.Dictionary.Text(TrendRecordedValuesTextId(64u, arg))));
				list.Items.AddExt(new SelctionListItem("128", arg.Dictionary.Text(TrendRecordedValuesTextId(128u, arg))));
				list.Items.AddExt(new SelctionListItem("256", arg.Dictionary.Text(TrendRecordedValuesTextId(256u, arg))));	
				
			}
			// Current-output bits 32 and 524288 and the PROFINET bit 536870912 depend on
			// CurrentOutputVisible, CurrentOutput2Visible and ProfinetVisible respectively.
			list.Items.AddExt(new SelctionListItem("32", arg.Dictionary.Text(TrendRecordedValuesTextId(32u, arg))), CurrentOutputVisible, arg);			//"Stromwert Ausgang 1
			list.Items.AddExt(new SelctionListItem("524288", arg.Dictionary.Text(TrendRecordedValuesTextId(524288u, arg))), CurrentOutput2Visible, arg);		//"Stromwert Ausgang 2
			list.Items.AddExt(new SelctionListItem("536870912", arg.Dictionary.Text(TrendRecordedValuesTextId(536870912u, arg))), ProfinetVisible, arg);					//PROFINET-Werte aufzeichnen

			// Filtering happens once, after every conditional entry is added, so the result is
			// shaped by both the bus-type branch above and the visibility functions.
			list = list.FilterVisibleItems(arg.GenerateMaxEnumList);
			return list;
		}

		
		
		
		#endregion

		#region "private Funktionen (zugleich Beispiele)"
	

		/// <summary>
		/// Zusammengesetzte Parameter Change-Counter 
		/// wird für PB und Profibus sowie für alle anderen Gekapselt gemacht
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("IsHartDevice")]
		public override string GetChangeCounterList(DtmMethodArgument arg)
		{

			// The checks run in order: PROFIBUS, then IsHartDevice, then FF, then
			// PROFINET/Ethernet, and the first match decides. Every non-empty result is one
			// comma-separated string: the four shared ChangeCounter names, optional block revision
			// entries, and the name from GetParNameEchoStorageComparisonEchoCurveTime_s at the
			// end.
			ZalvarenSubDeviceId devData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			if (devData.BusType == ZalvarenSubDeviceId.BusTypes.pb)
			{
				// PROFIBUS adds the four PA_ StRev entries between the shared names and the echo
				// curve time name.
				return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator,ChangeCounterLinTable,ChangeCounterLabParameter,PA_FB1_StRev_Data,PA_FB2_StRev_Data,PA_FB3_StRev_Data,PA_TB1_StRev_Data," +
					   GetParNameEchoStorageComparisonEchoCurveTime_s();
			}
			else if(devData.IsHartDevice())
			{
				// HART devices get no block revision entries, and PROFINET/Ethernet return this
				// same string.
				return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator,ChangeCounterLinTable,ChangeCounterLabParameter," +
					   GetParNameEchoStorageComparisonEchoCurveTime_s();
			}

			else if(devData.BusType == ZalvarenSubDeviceId.BusTypes.ff)
			{
				// FF adds the FF_ counterparts of the PROFIBUS StRev entries.
				return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator,ChangeCounterLinTable,ChangeCounterLabParameter,FF_FB1_StRev_Data,FF_FB2_StRev_Data,FF_FB3_StRev_Data,FF_TB1_StRev_Data," +
					GetParNameEchoStorageComparisonEchoCurveTime_s();
			}
			else if(devData.BusType == ZalvarenSubDeviceId.BusTypes.profinet || devData.BusType == ZalvarenSubDeviceId.BusTypes.ethernet)
			{
				return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator,ChangeCounterLinTable,ChangeCounterLabParameter," +
				GetParNameEchoStorageComparisonEchoCurveTime_s();
			}
			// Any device that is not a HART device and matches none of the listed bus types gets
			// an empty string, so no change counters.
			return "";

		}
		#endregion
		
	}
}
