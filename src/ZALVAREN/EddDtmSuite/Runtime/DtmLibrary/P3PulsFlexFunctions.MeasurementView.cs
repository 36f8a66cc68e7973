/*
 * Builds the blocks of values for a device's measurement window from the bus type and measuring
 * type decoded out of the context's device type id. MeasValueWindowList creates an empty result
 * and switches on measuring type, then on bus type. It appends named blocks of MvItemInfo entries,
 * each pairing a value id with a label fetched through arg.Dictionary.Text. Helper checks such as
 * IsInterfaceApp, IsHart, IsModbus, CurrentOutput2Visible and ERLevelValueVisible add or drop
 * single blocks or items. The order of the Blocks.Add and Items.Add calls is the order of the
 * returned lists.
 */
using System.Collections.Generic;

using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class P3PulsFlexFunctions : P3Functions
	{
		#region "Measurement view" + "Additional measurement view"
		/// <summary>
		/// The attribute strings declare the description and the helpers this function depends on.
		/// The body calls IsModbus as well, which the UsedFunctions list does not name.
		/// </summary>
		[
			DtmFunctionAttribute("Messwerte die im DTM-Messwertfenster angezeigt werden"),
			UsedVariables(""),
			UsedFunctions("IsInterfaceApp,IsHart,CurrentOutput2Visible,ERLevelValueVisible")
		]
		public override MvItemInfoList MeasValueWindowList(DtmMethodArgument arg)
		{
			// Bus type and measuring type both come from this one decoded id, so the whole result
			// depends only on arg.Context.DeviceTypeId plus the answers of the helper checks
			// called below.
			ZalvarenSubDeviceId deviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

			ZalvarenSubDeviceId.BusTypes busType = deviceTypeId.BusType;
			ZalvarenSubDeviceId.MeasuringTypes measTyp = deviceTypeId.MeasType;

			// The result always has a non-null Blocks collection. For measuring types that add
			// nothing (the three bar types, or any value the switch does not list), the caller
			// gets this object back with zero blocks rather than null.
			MvItemInfoList returnValue = new MvItemInfoList();
			returnValue.Blocks = new MvItemInfoListCollection();

			// Only flex, puls and son produce blocks. There is no default case, so any other
			// measuring type falls through to the return with an empty Blocks collection.
			switch (measTyp)
			{
				// barRel, barAbs and barDif deliberately break at once, which leaves the window
				// list empty for these measuring types.
				case ZalvarenSubDeviceId.MeasuringTypes.barRel: { break; }
				case ZalvarenSubDeviceId.MeasuringTypes.barAbs: { break; }
				case ZalvarenSubDeviceId.MeasuringTypes.barDif: { break; }
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
					{
						// Both locals are reassigned before any use on every path through the flex
						// case, so these first instances never reach the result.
						MvItemInfoList mvItemInfoList = new MvItemInfoList();
						MvItemInfo mvItemInfo = new MvItemInfo();

						#region InterfaceApp values
						// The interface block is added only for an interface application and comes
						// first in Blocks, ahead of MeasValues. With IsInterfaceApp false, a flex
						// device starts directly with the bus-specific blocks.
						if (IsInterfaceApp(arg))
						{
							// Each block is added to returnValue.Blocks right after its name,
							// label and content type are set, and is filled afterwards through the
							// same local. Reassigning mvItemInfoList later starts a new block and
							// leaves this one as it is.
							mvItemInfoList = new MvItemInfoList();
							mvItemInfoList.Name = "InterfaceMeasValues";
							mvItemInfoList.Label = arg.Dictionary.Text("3517");
							mvItemInfoList.ContentType = "Mw";
							returnValue.Blocks.Add(mvItemInfoList);

							#region Mess-Wert 1
							// Every flex entry follows the same three steps: construct with value
							// id and translated label, set ContentType to "Mw", then add to the
							// current block. Skipping the ContentType step would leave that entry
							// without the content type its siblings carry.
							mvItemInfo = new MvItemInfo("Interface_ProportionalValueAndLinValues_Value1", arg.Dictionary.Text("dev1_sId_120312_175433"));
							mvItemInfo.ContentType = "Mw";
							mvItemInfoList.Items.Add(mvItemInfo);
							#endregion

							#region Mess-Wert 2
							mvItemInfo = new MvItemInfo("Interface_ProportionalValueAndLinValues_Value2", arg.Dictionary.Text("dev1_sId_120312_175718"));
							mvItemInfo.ContentType = "Mw";
							mvItemInfoList.Items.Add(mvItemInfo);
							#endregion

							#region Distanz
							mvItemInfo = new MvItemInfo("Interface_PhysicalDistanceAndHeightValues_Value2", arg.Dictionary.Text("dev1_sId_120312_175627"));
							mvItemInfo.ContentType = "Mw";
							mvItemInfoList.Items.Add(mvItemInfo);
							#endregion

							#region Füllstand
							mvItemInfo = new MvItemInfo("Interface_PhysicalDistanceAndHeightValues_Value1", arg.Dictionary.Text("dev1_sId_120104_163446"));
							mvItemInfo.ContentType = "Mw";
							mvItemInfoList.Items.Add(mvItemInfo);
							#endregion

							// The scaled value is included in the interface block only for HART or
							// Modbus devices. For example, a flex Profibus interface device gets
							// six interface entries, while a HART one gets seven, provided IsHart
							// returns true for it.
							if (IsHart(arg) || IsModbus(arg))
							{
								#region Scaled-Wert
								mvItemInfo = new MvItemInfo("Interface_ScaledValue_Value", arg.Dictionary.Text("dev1_sId_120312_173130"));
								mvItemInfo.ContentType = "Mw";
								mvItemInfoList.Items.Add(mvItemInfo);
								#endregion
							}

							#region Zuverlässigkeit
							mvItemInfo = new MvItemInfo("Interface_ReliabilityValue_Value", arg.Dictionary.Text("dev1_sId_120312_175828"));
							mvItemInfo.ContentType = "Mw";
							mvItemInfoList.Items.Add(mvItemInfo);
							#endregion

							#region Schichtdicke
							mvItemInfo = new MvItemInfo("LayerThicknessValue_Value", arg.Dictionary.Text("dev1_sId_120312_175900"));
							mvItemInfo.ContentType = "Mw";
							mvItemInfoList.Items.Add(mvItemInfo);
							#endregion
						}
						#endregion


						// The bus switch adds a MeasValues block and an OutputValues block for the
						// four listed bus families. An unlisted bus type adds neither, and the
						// flex case then continues straight to AdditionalValues.
						switch (busType)
						{
							#region "AMF2"
							// The three HART bus variants share one branch, so they produce
							// identical blocks. MeasValues gets six entries and OutputValues gets
							// five or six, depending on CurrentOutput2Visible.
							case ZalvarenSubDeviceId.BusTypes.hart4L:
							case ZalvarenSubDeviceId.BusTypes.hart2L1:
							case ZalvarenSubDeviceId.BusTypes.hart2L2:
								{
									mvItemInfoList = new MvItemInfoList();
									mvItemInfoList.Name = "MeasValues";
									mvItemInfoList.Label = arg.Dictionary.Text("4331");
									mvItemInfoList.ContentType = "Mw";
									returnValue.Blocks.Add(mvItemInfoList);

									#region Mess-Wert 1 
									mvItemInfo = new MvItemInfo("Level_ProportionalValueAndLinValues_Value1", arg.Dictionary.Text("dev1_sId_120313_080055"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Mess-Wert 2
									mvItemInfo = new MvItemInfo("Level_ProportionalValueAndLinValues_Value2", arg.Dictionary.Text("dev1_sId_120313_080132"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Distanz
									mvItemInfo = new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg.Dictionary.Text("dev1_sId_120313_080236"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Füllstand
									mvItemInfo = new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg.Dictionary.Text("dev1_sId_120105_151012"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Scaled-Wert
									mvItemInfo = new MvItemInfo("Level_ScaledValue_Value", arg.Dictionary.Text("dev1_sId_120313_080202"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Zuverlässigkeit
									mvItemInfo = new MvItemInfo("Level_ReliabilityValue_Value", arg.Dictionary.Text("dev1_sId_120312_175803"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									// A new list object starts the output block. The measurement
									// block built above is already in Blocks, so it keeps its six
									// entries.
									mvItemInfoList = new MvItemInfoList();
									mvItemInfoList.Name = "OutputValues";
									mvItemInfoList.Label = arg.Dictionary.Text("4345");
									mvItemInfoList.ContentType = "Mw";
									returnValue.Blocks.Add(mvItemInfoList);
									#region Strom
									mvItemInfo = new MvItemInfo("MainCurrentValue_Value", arg.Dictionary.Text("3502"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Strom 2
									// The second current entry sits between the main current and
									// the HART dynamic variables. With CurrentOutput2Visible true,
									// OutputValues holds six entries: main current, second
									// current, PV, SV, TV and QV. Otherwise it holds five.
									if (CurrentOutput2Visible(arg))
									{
										mvItemInfo = new MvItemInfo("SecondCurrent_Value_Value", arg.Dictionary.Text("dev1_sId_111021_162327"));
										mvItemInfo.ContentType = "Mw";
										mvItemInfoList.Items.Add(mvItemInfo);
									}
									#endregion

									#region PV = Primary variable = HART Typ, Wert, Einheit u. Status
									// The four dynamic-variable entries (PV, SV, TV, QV) are
									// always added for HART, regardless of the second current
									// output.
									mvItemInfo = new MvItemInfo("HART_ReadDynVariablesAndLoopCurrent_PV_Variable", arg.Dictionary.Text("6112"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region SV = SecondaryVariable = HART Typ, Wert, Einheit u. Status
									mvItemInfo = new MvItemInfo("HART_ReadDynVariablesAndLoopCurrent_SV_Variable", arg.Dictionary.Text("6113"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region TV = TertiaryVariable = HART Typ, Wert, Einheit u. Status
									mvItemInfo = new MvItemInfo("HART_ReadDynVariablesAndLoopCurrent_TV_Variable", arg.Dictionary.Text("6114"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region QV = QuarterVariable = HART Typ, Wert, Einheit u. Status
									mvItemInfo = new MvItemInfo("HART_ReadDynVariablesAndLoopCurrent_QV_Variable", arg.Dictionary.Text("6115"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									break;
								}
							#endregion

							#region "AMP"
							// The Profibus branch uses the PA_-prefixed transducer and
							// function-block ids. It has no scaled value and no proportional
							// values, giving six measurement entries and three output entries.
							case ZalvarenSubDeviceId.BusTypes.pb:
								{
									mvItemInfoList = new MvItemInfoList();
									mvItemInfoList.Name = "MeasValues";
									mvItemInfoList.Label = arg.Dictionary.Text("4331");
									mvItemInfoList.ContentType = "Mw";
									returnValue.Blocks.Add(mvItemInfoList);

									#region Füllstand
									// In this branch, level comes first, then the secondary values
									// in the order 2 then 1, then the primary value, distance and
									// reliability. Reordering these calls reorders the displayed
									// list.
									mvItemInfo = new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg.Dictionary.Text("dev1_sId_120105_151012"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region 2. Variable
									mvItemInfo = new MvItemInfo("PA_TB1_SecondaryValue2_Value", arg.Dictionary.Text("dev1_sId_130121_144033"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region 1. Variable
									mvItemInfo = new MvItemInfo("PA_TB1_SecondaryValue1_Value", arg.Dictionary.Text("dev1_sId_130121_144114"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Primärvariable
									mvItemInfo = new MvItemInfo("PA_TB1_PrimaryValue_Value", arg.Dictionary.Text("dev1_sId_130121_144216"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion


									#region Distanz
									mvItemInfo = new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg.Dictionary.Text("dev1_sId_120313_080236"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Zuverlässigkeit
									mvItemInfo = new MvItemInfo("Level_ReliabilityValue_Value", arg.Dictionary.Text("dev1_sId_120312_175803"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									// The Profibus output block lists exactly three function-block
									// outputs, with no current entries.
									mvItemInfoList = new MvItemInfoList();
									mvItemInfoList.Name = "OutputValues";
									mvItemInfoList.Label = arg.Dictionary.Text("4345");
									mvItemInfoList.ContentType = "Mw";
									returnValue.Blocks.Add(mvItemInfoList);
									#region Funktionsblock-Ausgang 1
									mvItemInfo = new MvItemInfo("PA_FB1_Out_Value", arg.Dictionary.Text("dev1_sId_429"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Funktionsblock-Ausgang 2
									mvItemInfo = new MvItemInfo("PA_FB2_Out_Value", arg.Dictionary.Text("dev1_sId_430"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Funktionsblock-Ausgang 3
									mvItemInfo = new MvItemInfo("PA_FB3_Out_Value", arg.Dictionary.Text("dev1_sId_431"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									break;
								}
							#endregion

							#region "FF"
							// The Foundation Fieldbus branch mirrors the Profibus one entry for
							// entry, with FF_ ids in place of PA_ ids. It reuses the same
							// dictionary keys for the labels.
							case ZalvarenSubDeviceId.BusTypes.ff:
								{
									mvItemInfoList = new MvItemInfoList();
									mvItemInfoList.Name = "MeasValues";
									mvItemInfoList.Label = arg.Dictionary.Text("4331");
									mvItemInfoList.ContentType = "Mw";
									returnValue.Blocks.Add(mvItemInfoList);

									#region Füllstand
									mvItemInfo = new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg.Dictionary.Text("dev1_sId_120105_151012"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region 2. Variable
									mvItemInfo = new MvItemInfo("FF_TB1_SecondaryValue2_Value", arg.Dictionary.Text("dev1_sId_130121_144033"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region 1. Variable
									mvItemInfo = new MvItemInfo("FF_TB1_SecondaryValue1_Value", arg.Dictionary.Text("dev1_sId_130121_144114"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Primärvariable
									mvItemInfo = new MvItemInfo("FF_TB1_PrimaryValue_Value", arg.Dictionary.Text("dev1_sId_130121_144216"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion


									#region Distanz
									mvItemInfo = new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg.Dictionary.Text("dev1_sId_120313_080236"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Zuverlässigkeit
									mvItemInfo = new MvItemInfo("Level_ReliabilityValue_Value", arg.Dictionary.Text("dev1_sId_120312_175803"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									mvItemInfoList = new MvItemInfoList();
									mvItemInfoList.Name = "OutputValues";
									mvItemInfoList.Label = arg.Dictionary.Text("4345");
									mvItemInfoList.ContentType = "Mw";
									returnValue.Blocks.Add(mvItemInfoList);
									#region Funktionsblock-Ausgang 1
									mvItemInfo = new MvItemInfo("FF_FB1_Out_Value", arg.Dictionary.Text("dev1_sId_429"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Funktionsblock-Ausgang 2
									mvItemInfo = new MvItemInfo("FF_FB2_Out_Value", arg.Dictionary.Text("dev1_sId_430"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Funktionsblock-Ausgang 3
									mvItemInfo = new MvItemInfo("FF_FB3_Out_Value", arg.Dictionary.Text("dev1_sId_431"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									break;
								}
							#endregion

							#region "MODBUS"
							// The Modbus measurement entries match the HART ones: proportional
							// values 1 and 2, distance, level, scaled value and reliability. Only
							// the output block differs.
							case ZalvarenSubDeviceId.BusTypes.modbus:
								{
									mvItemInfoList = new MvItemInfoList();
									mvItemInfoList.Name = "MeasValues";
									mvItemInfoList.Label = arg.Dictionary.Text("4331");
									mvItemInfoList.ContentType = "Mw";
									returnValue.Blocks.Add(mvItemInfoList);

									#region Mess-Wert 1 
									mvItemInfo = new MvItemInfo("Level_ProportionalValueAndLinValues_Value1", arg.Dictionary.Text("dev1_sId_120313_080055"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Mess-Wert 2
									mvItemInfo = new MvItemInfo("Level_ProportionalValueAndLinValues_Value2", arg.Dictionary.Text("dev1_sId_120313_080132"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Distanz
									mvItemInfo = new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg.Dictionary.Text("dev1_sId_120313_080236"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Füllstand
									mvItemInfo = new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg.Dictionary.Text("dev1_sId_120105_151012"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Scaled-Wert
									mvItemInfo = new MvItemInfo("Level_ScaledValue_Value", arg.Dictionary.Text("dev1_sId_120313_080202"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Zuverlässigkeit
									mvItemInfo = new MvItemInfo("Level_ReliabilityValue_Value", arg.Dictionary.Text("dev1_sId_120312_175803"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion


									#region Output Values Menu (MODBUS)
									// The Modbus output block holds the four device variables Pv,
									// Sv, Tv and Qv. Their labels are looked up with keys that
									// start with "Dev1_", spelled as written here.
									mvItemInfoList = new MvItemInfoList();
									mvItemInfoList.Name = "OutputValues";
									mvItemInfoList.Label = arg.Dictionary.Text("4345");
									mvItemInfoList.ContentType = "Mw";
									returnValue.Blocks.Add(mvItemInfoList);
									#region Modbus Input Register 1
									mvItemInfo = new MvItemInfo("ModbusDeviceVariablesWithStatusAndUnit_Pv", arg.Dictionary.Text("Dev1_sId_150721_082328"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Modbus Input Register 2
									mvItemInfo = new MvItemInfo("ModbusDeviceVariablesWithStatusAndUnit_Sv", arg.Dictionary.Text("Dev1_sId_150721_082411"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Modbus Input Register 3
									mvItemInfo = new MvItemInfo("ModbusDeviceVariablesWithStatusAndUnit_Tv", arg.Dictionary.Text("Dev1_sId_150721_082515"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion

									#region Modbus Input Register 4
									mvItemInfo = new MvItemInfo("ModbusDeviceVariablesWithStatusAndUnit_Qv", arg.Dictionary.Text("Dev1_sId_150721_082556"));
									mvItemInfo.ContentType = "Mw";
									mvItemInfoList.Items.Add(mvItemInfo);
									#endregion
									#endregion

									break;
								}
							#endregion
						}

						#region Additional Values Menu
						// Every flex device gets this block last, whatever its bus type and
						// whether it is an interface application. Even an unlisted bus type ends
						// up with at least this block.
						mvItemInfoList = new MvItemInfoList();
						mvItemInfoList.Name = "AdditionalValues";
						mvItemInfoList.Label = arg.Dictionary.Text("dev1_sId_120315_161020");	//Zusatzwerte
						mvItemInfoList.ContentType = "Mw";
						returnValue.Blocks.Add(mvItemInfoList);

						// Elektroniktemperatur
						mvItemInfo = new MvItemInfo("ElectronicTemperatureValue_Value", arg.Dictionary.Text("dev2_sId_205"));
						// The electronics temperature entry is unconditional, so AdditionalValues
						// is never empty for flex.
						mvItemInfo.ContentType = "Mw";
						mvItemInfoList.Items.Add(mvItemInfo);

						// Dielektrizitätszahl
						if (ERLevelValueVisible(arg))
						{
							// The dielectric value is appended only when ERLevelValueVisible
							// returns true, which gives the block either one entry or two.
							mvItemInfo = new MvItemInfo("DielectricityValue_Value", arg.Dictionary.Text("dev1_sId_120105_160052"));
							mvItemInfo.ContentType = "Mw";
							mvItemInfoList.Items.Add(mvItemInfo);
						}
						#endregion
						break;
					}
				// puls and son share one branch and build their blocks in a different way from
				// flex. They make no interface check and add no ContentType to individual entries;
				// only the block lists carry "Mw".
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
				case ZalvarenSubDeviceId.MeasuringTypes.son:
					{
						// Unlike the flex branch, MeasValues is added before the bus switch, so it
						// is always present. For a bus type this branch does not list, such as
						// modbus, it stays empty.
						MvItemInfoList mvItemInfoList = new MvItemInfoList();
						mvItemInfoList.Name = "MeasValues";
						mvItemInfoList.Label = arg.Dictionary.Text("4331");
						mvItemInfoList.ContentType = "Mw";
						returnValue.Blocks.Add(mvItemInfoList);

						// HART gives five measurement entries and Profibus or Fieldbus give four
						// each. Any other bus type leaves MeasValues with zero entries.
						switch (busType)
						{
							#region HART
							case ZalvarenSubDeviceId.BusTypes.hart4L:
							case ZalvarenSubDeviceId.BusTypes.hart2L1:
							case ZalvarenSubDeviceId.BusTypes.hart2L2:
								{
									// Entries are constructed inline with short ids such as
									// "Level" and "Distance", which differ from the flex value ids
									// for similar quantities.
									mvItemInfoList.Items.Add(new MvItemInfo("Level", arg.Dictionary.Text("2003")));
									mvItemInfoList.Items.Add(new MvItemInfo("Distance", arg.Dictionary.Text("8")));
									mvItemInfoList.Items.Add(new MvItemInfo("Percent", arg.Dictionary.Text("9")));
									mvItemInfoList.Items.Add(new MvItemInfo("LinPercent", arg.Dictionary.Text("11")));
									mvItemInfoList.Items.Add(new MvItemInfo("Scaled", arg.Dictionary.Text("10")));
									break;
								}
							#endregion

							#region Profibus
							// The Profibus measurement entries use the PA_TB1 ids shared with the
							// flex branch. Their labels come from different dictionary keys than
							// the flex entries use.
							case ZalvarenSubDeviceId.BusTypes.pb:
								{
									mvItemInfoList.Items.Add(new MvItemInfo("Distance", arg.Dictionary.Text("8")));
									mvItemInfoList.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue2_Value", arg.Dictionary.Text("46")));
									mvItemInfoList.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue1_Value", arg.Dictionary.Text("47")));
									mvItemInfoList.Items.Add(new MvItemInfo("PA_TB1_PrimaryValue_Value", arg.Dictionary.Text("48")));
									break;
								}
							#endregion

							#region Fieldbus
							case ZalvarenSubDeviceId.BusTypes.ff:
								{
									mvItemInfoList.Items.Add(new MvItemInfo("Distance", arg.Dictionary.Text("8")));
									mvItemInfoList.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue2_Value", arg.Dictionary.Text("46")));
									mvItemInfoList.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue1_Value", arg.Dictionary.Text("47")));
									mvItemInfoList.Items.Add(new MvItemInfo("FF_TB1_PrimaryValue_Value", arg.Dictionary.Text("48")));
									break;
								}
							#endregion
						}

						// Output Menu
						mvItemInfoList = new MvItemInfoList();
						// OutputValues is also added unconditionally, before its bus switch runs,
						// so a puls or son device on an unlisted bus gets an empty output block.
						mvItemInfoList.Name = "OutputValues";
						mvItemInfoList.Label = arg.Dictionary.Text("4345");
						mvItemInfoList.ContentType = "Mw";
						returnValue.Blocks.Add(mvItemInfoList);

						// HART gets a single current entry, and Profibus and Fieldbus get three
						// function-block outputs each. For example, puls on pb ends with
						// MeasValues 4, OutputValues 3 and AdditionalValues 1.
						switch (busType)
						{
							#region HART
							case ZalvarenSubDeviceId.BusTypes.hart4L:
							case ZalvarenSubDeviceId.BusTypes.hart2L1:
							case ZalvarenSubDeviceId.BusTypes.hart2L2:
								{
									// This branch has one current entry and no second current or
									// dynamic variables, unlike the flex HART branch.
									mvItemInfoList.Items.Add(new MvItemInfo("Current", arg.Dictionary.Text("18")));
									break;
								}
							#endregion

							#region Profibus
							// These function-block output entries use the same ids and label keys
							// as the flex Profibus branch.
							case ZalvarenSubDeviceId.BusTypes.pb:
								{
									mvItemInfoList.Items.Add(new MvItemInfo("PA_FB1_Out_Value", arg.Dictionary.Text("dev1_sId_429")));
									mvItemInfoList.Items.Add(new MvItemInfo("PA_FB2_Out_Value", arg.Dictionary.Text("dev1_sId_430")));
									mvItemInfoList.Items.Add(new MvItemInfo("PA_FB3_Out_Value", arg.Dictionary.Text("dev1_sId_431")));
									break;
								}
							#endregion

							#region Fieldbus
							case ZalvarenSubDeviceId.BusTypes.ff:
								{
									mvItemInfoList.Items.Add(new MvItemInfo("FF_FB1_Out_Value", arg.Dictionary.Text("dev1_sId_429")));
									mvItemInfoList.Items.Add(new MvItemInfo("FF_FB2_Out_Value", arg.Dictionary.Text("dev1_sId_430")));
									mvItemInfoList.Items.Add(new MvItemInfo("FF_FB3_Out_Value", arg.Dictionary.Text("dev1_sId_431")));
									break;
								}
							#endregion


						}

						// Additional Values menu
						mvItemInfoList = new MvItemInfoList();
						// The label key matches the flex AdditionalValues block. Its only entry,
						// though, uses the id "ElectronicTemperature_Value", not the flex branch's
						// "ElectronicTemperatureValue_Value".
						mvItemInfoList.Name = "AdditionalValues";
						mvItemInfoList.Label = arg.Dictionary.Text("dev1_sId_120315_161020");
						mvItemInfoList.ContentType = "Mw";
						returnValue.Blocks.Add(mvItemInfoList);

						// This is the only entry in the puls/son additional block; there is no
						// dielectric value here.
						mvItemInfoList.Items.Add(new MvItemInfo("ElectronicTemperature_Value", arg.Dictionary.Text("dev2_sId_205")));

						break;
					}
			}

			// The result holds blocks in insertion order. For example, flex on hart4L as an
			// interface app, with both helper checks true, returns InterfaceMeasValues,
			// MeasValues, OutputValues and AdditionalValues, with the last two holding six and two
			// entries.
			return returnValue;
		}
		#endregion		
	}
}
