/*
 * Builds the tree of blocks and items that the DTM diagnosis window shows for one device. The
 * layout depends on the measuring type and bus type taken from the context's device type id.
 * DiagnosisWindowList always starts with a device status block and then branches on the measuring
 * type. The flex path adds interface, measured, output, bus, additional, peak, reliability,
 * temperature and optional dielectricity blocks. The puls and fmcw path adds a nested status list,
 * bus blocks, peak values, temperature and measurement safety. Helper checks on the same argument
 * (interface application, second current output, ER level visibility, user level and firmware
 * version) add or drop single items or whole blocks, and every caption comes from
 * arg.Dictionary.Text.
 */
using System;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class P3PulsFlexFunctions : P3Functions
	{
		/// <summary>
		/// Diagnosewerte die im DTM-Diagnosefenster angezeigt werden
		/// </summary>
		[DtmFunction("Diagnosewerte die im DTM-Diagnosefenster angezeigt werden")]
		[UsedVariables("")]
		[UsedFunctions("IsHart,CurrentOutput2Visible,IsInterfaceApp,ERLevelValueVisible")]
		public override MvItemInfoList DiagnosisWindowList(DtmMethodArgument arg)
		{
			// The device type id from the context is wrapped once here. Its bus type and measuring
			// type drive both levels of switching below, so every layout decision comes from these
			// two values plus the helper checks on arg.
			ZalvarenSubDeviceId ZalvarenType = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

			ZalvarenSubDeviceId.BusTypes BusType                = ZalvarenType.BusType;
			// No switch in this method has a default case. A measuring type other than flex, puls
			// or fmcw, or a bus type not listed in an inner switch, adds nothing at that point,
			// and the list is still returned.
			ZalvarenSubDeviceId.MeasuringTypes SensorMeasuringType   = ZalvarenType.MeasType;


			// A new list and a new Blocks collection are built on every call, so nothing is cached
			// between calls. Each call reflects the current context, user level and variable
			// values.
			MvItemInfoList TemplateDiagnosisWindowList = new MvItemInfoList();
			TemplateDiagnosisWindowList.Blocks = new MvItemInfoListCollection();

			//Device-Status
			MvItemInfo NewItemInfo;
			// The device status block is added first for every measuring type. In the flex path it
			// is the only entry given ContentType "Status"; in the puls and fmcw path the nested
			// list and the pb and ff entries carry that content type as well.
			NewItemInfo = new MvItemInfo("ZalvarenState",arg.Dictionary.Text("3606"));
			NewItemInfo.ContentType = "Status";
			TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);

			switch(SensorMeasuringType)
			{
			// For flex sensors the blocks come in this order: interface values (interface
			// application only), the bus-specific blocks, additional values, interface peaks,
			// level peaks, interface reliability peaks, level reliability peaks, temperature, and
			// ER peaks when visible.
			case ZalvarenSubDeviceId.MeasuringTypes.flex:

				// The interface block is added only in the interface application. It lists the
				// proportional, distance and height, reliability and layer thickness statuses, and
				// it is placed ahead of the bus-specific blocks.
				if(IsInterfaceApp(arg))
				{
					NewItemInfo = new MvItemInfo("InterfaceMeasValues", arg.Dictionary.Text("dana_sId_120313_123927"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);

					NewItemInfo.Items.Add(new MvItemInfo("Interface_ProportionalValueAndLinValues_Status1", arg.Dictionary.Text("dana_sId_120312_175433")));
					NewItemInfo.Items.Add(new MvItemInfo("Interface_ProportionalValueAndLinValues_Status2", arg.Dictionary.Text("dana_sId_120312_175718")));

					NewItemInfo.Items.Add(new MvItemInfo("Interface_PhysicalDistanceAndHeightValues_Status2", arg.Dictionary.Text("dana_sId_120312_175627")));
					NewItemInfo.Items.Add(new MvItemInfo("Interface_PhysicalDistanceAndHeightValues_Status1", arg.Dictionary.Text("dana_sId_120104_163446")));

					// The scaled interface status is added only when IsHart or IsModbus reports
					// true. Otherwise the block goes from the height statuses straight to
					// reliability.
					if(IsHart(arg) || IsModbus(arg))
						NewItemInfo.Items.Add(new MvItemInfo("Interface_ScaledValue_Status",arg.Dictionary.Text("dana_sId_120312_173130")));
					NewItemInfo.Items.Add(new MvItemInfo("Interface_ReliabilityValue_Status", arg.Dictionary.Text("dana_sId_120312_175828")));
					NewItemInfo.Items.Add(new MvItemInfo("LayerThicknessValue_Status", arg.Dictionary.Text("dana_sId_120312_175900")));
				}
				// Busspecific Items
				switch(BusType)
				{
				// The three hart bus variants share one layout: measured values, output values and
				// the HART device state block.
				case ZalvarenSubDeviceId.BusTypes.hart4L:
				case ZalvarenSubDeviceId.BusTypes.hart2L1:
				case ZalvarenSubDeviceId.BusTypes.hart2L2:
				{
					// Analog Values
					NewItemInfo = new MvItemInfo("MeasValues",arg.Dictionary.Text("dana_sId_120315_114418"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);

					// Proportional statuses are listed Status1 then Status2, but distance and
					// height statuses are listed Status2 then Status1. The interface, hart and
					// modbus lists all keep this order.
					NewItemInfo.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Status1", arg.Dictionary.Text("dana_sId_120313_080055")));
					NewItemInfo.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Status2", arg.Dictionary.Text("dana_sId_120313_080132")));

					NewItemInfo.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Status2", arg.Dictionary.Text("dana_sId_120313_080236")));
					NewItemInfo.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Status1", arg.Dictionary.Text("dana_sId_120105_151012")));

					NewItemInfo.Items.Add(new MvItemInfo("Level_ScaledValue_Status",arg.Dictionary.Text("dana_sId_120313_080202")));
					NewItemInfo.Items.Add(new MvItemInfo("Level_ReliabilityValue_Status", arg.Dictionary.Text("dana_sId_120312_175803")));

					// Ouput Measurement Values:
					NewItemInfo = new MvItemInfo("OutputMeasValues",arg.Dictionary.Text("dana_sId_120315_114545"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					// The main current status is always in the hart output block. The second
					// current status is added only when CurrentOutput2Visible is true.
					NewItemInfo.Items.Add(new MvItemInfo("MainCurrentValue_Status", arg.Dictionary.Text("3502")));

					if(CurrentOutput2Visible(arg))
						NewItemInfo.Items.Add(new MvItemInfo("SecondCurrent_Value_Status", arg.Dictionary.Text("dana_sId_111021_162327")));

					// HART-Device-Status
					NewItemInfo = new MvItemInfo("HartDeviceState",arg.Dictionary.Text("3623"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					// Eight state entries, HartDeviceState_0 through HartDeviceState_7, are
					// followed by one reset entry.
					NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_0", arg.Dictionary.Text("3625")));
					NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_1", arg.Dictionary.Text("3626")));
					NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_2", arg.Dictionary.Text("3627")));
					NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_3", arg.Dictionary.Text("3628")));
					NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_4", arg.Dictionary.Text("3629")));
					NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_5", arg.Dictionary.Text("3630")));
					NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_6", arg.Dictionary.Text("3631")));
					NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_7", arg.Dictionary.Text("3632")));
					// The reset entry uses the four-argument constructor with an empty second
					// argument and the button control type, so it is marked as a button rather
					// than a value item.
					NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_Reset","",arg.Dictionary.Text("Kim_sId_120418_085939"),MvItemInfo.ContolTypeSelection.button));
				}
					break;
				// The pb and ff layouts mirror each other: three TB1 statuses, two level statuses
				// and three output blocks. Only the variable name prefixes differ; the captions
				// use the same dictionary keys.
				case ZalvarenSubDeviceId.BusTypes.pb:
					NewItemInfo = new MvItemInfo("MeasValues",arg.Dictionary.Text("dana_sId_120315_114418"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					NewItemInfo.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue2_Status", arg.Dictionary.Text("dana_sId_130121_144033")));
					NewItemInfo.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue1_Status", arg.Dictionary.Text("dana_sId_130121_144114")));
					NewItemInfo.Items.Add(new MvItemInfo("PA_TB1_PrimaryValue_Status", arg.Dictionary.Text("dana_sId_130121_144216")));

					// Only the second distance and height status and the reliability status are
					// taken from the level set here. The proportional and scaled statuses used by
					// hart and modbus are not part of this layout.
					NewItemInfo.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Status2", arg.Dictionary.Text("dana_sId_120313_080236")));
					NewItemInfo.Items.Add(new MvItemInfo("Level_ReliabilityValue_Status", arg.Dictionary.Text("dana_sId_120312_175803")));

					// PA-Bus-Device-Status
					NewItemInfo = new MvItemInfo("PaOut1", arg.Dictionary.Text("dana_sId_429"));
					// PaOut1 to PaOut3 are added as blocks without child items, unlike the
					// measured value block before them.
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					NewItemInfo = new MvItemInfo("PaOut2", arg.Dictionary.Text("dana_sId_430"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					NewItemInfo = new MvItemInfo("PaOut3", arg.Dictionary.Text("dana_sId_431"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);


					break;
				// The ff case repeats the pb layout with FF_ variable names and FfOut output
				// blocks.
				case ZalvarenSubDeviceId.BusTypes.ff:
					NewItemInfo = new MvItemInfo("MeasValues",arg.Dictionary.Text("dana_sId_120315_114418"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					NewItemInfo.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue2_Status", arg.Dictionary.Text("dana_sId_130121_144033")));
					NewItemInfo.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue1_Status", arg.Dictionary.Text("dana_sId_130121_144114")));
					NewItemInfo.Items.Add(new MvItemInfo("FF_TB1_PrimaryValue_Status", arg.Dictionary.Text("dana_sId_130121_144216")));

					NewItemInfo.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Status2", arg.Dictionary.Text("dana_sId_120313_080236")));
					NewItemInfo.Items.Add(new MvItemInfo("Level_ReliabilityValue_Status", arg.Dictionary.Text("dana_sId_120312_175803")));

					// FF-Bus-Device-Status
					NewItemInfo = new MvItemInfo("FfOut1", arg.Dictionary.Text("dana_sId_429"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					NewItemInfo = new MvItemInfo("FfOut2", arg.Dictionary.Text("dana_sId_430"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					NewItemInfo = new MvItemInfo("FfOut3", arg.Dictionary.Text("dana_sId_431"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					break;
				// The modbus layout repeats the six level statuses of the hart case. Instead of
				// output and HART state blocks, it adds a statistics block and a register table
				// block, both without child items.
				case ZalvarenSubDeviceId.BusTypes.modbus:
					NewItemInfo = new MvItemInfo("MeasValues", arg.Dictionary.Text("dana_sId_120315_114418"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					NewItemInfo.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Status1", arg.Dictionary.Text("dana_sId_120313_080055")));
					NewItemInfo.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Status2", arg.Dictionary.Text("dana_sId_120313_080132")));

					NewItemInfo.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Status2", arg.Dictionary.Text("dana_sId_120313_080236")));
					NewItemInfo.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Status1", arg.Dictionary.Text("dana_sId_120105_151012")));

					NewItemInfo.Items.Add(new MvItemInfo("Level_ScaledValue_Status",arg.Dictionary.Text("dana_sId_120313_080202")));
					NewItemInfo.Items.Add(new MvItemInfo("Level_ReliabilityValue_Status", arg.Dictionary.Text("dana_sId_120312_175803")));
					// MODBUS Statistik
					NewItemInfo = new MvItemInfo("ModbusStatistics", arg.Dictionary.Text("dana_sId_904"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);

					// MODBUS Register
					NewItemInfo = new MvItemInfo("RegisterTable", arg.Dictionary.Text("dana_sId_902"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					break;
				}

				// Additional Measurement Values
				NewItemInfo = new MvItemInfo("AdditionalMeasValues",arg.Dictionary.Text("dana_sId_120315_114753"));
				// This block always holds the electronics temperature status. The dielectricity
				// status is added only outside the interface application.
				TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
				NewItemInfo.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Status", arg.Dictionary.Text("kim_sId_205")));
				if(!IsInterfaceApp(arg))
					NewItemInfo.Items.Add(new MvItemInfo("DielectricityValue_Status",arg.Dictionary.Text("dana_sId_120105_160052")));

				// Peak Values Interface
				if(IsInterfaceApp(arg))
				{
					// In the interface application, interface peaks show the current interface
					// distance, the user minimum and maximum with their times, and a reset button
					// for the user values.
					NewItemInfo = new MvItemInfo("PeakValuesInterface",arg.Dictionary.Text("dana_sId_120210_144454"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					NewItemInfo.Items.Add(new MvItemInfo("Interface_PhysicalDistanceAndHeightValues_Value1", arg.Dictionary.Text("dana_sId_120503_162800")));
					NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxInterfaceDistance_MinValue", arg.Dictionary.Text("dana_sId_120423_091530")));
					NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxInterfaceDistance_MinValueTime", arg.Dictionary.Text("kim_sId_282")));
					NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxInterfaceDistance_MaxValue", arg.Dictionary.Text("dana_sId_120423_091348")));
					NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxInterfaceDistance_MaxValueTime", arg.Dictionary.Text("kim_sId_281")));
					NewItemInfo.Items.Add(new MvItemInfo("ResetUserMinMaxInterfaceDistance","",arg.Dictionary.Text("dana_sId_120417_083742"),MvItemInfo.ContolTypeSelection.button));

					// Service entries are appended only when the DTM user equals
					// DtmUsers.ServiceEbene1. Other user levels see the user values and the reset
					// button but no label or service minimum and maximum. The same guard repeats
					// in every peak and temperature block of the flex path.
					if(arg.Context.DtmUser.Equals(DtmUsers.ServiceEbene1))
					{
						// The Label item uses the three-argument constructor with the label
						// control type. It sits between the user entries and the service entries
						// within the same block.
						NewItemInfo.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("dana_sId_120417_083503"),MvItemInfo.ContolTypeSelection.label));
						NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxInterfaceDistance_MinValue", arg.Dictionary.Text("dana_sId_120423_091530")));
						NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxInterfaceDistance_MinValueTime", arg.Dictionary.Text("kim_sId_282")));
						NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxInterfaceDistance_MaxValue", arg.Dictionary.Text("dana_sId_120423_091348")));
						NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxInterfaceDistance_MaxValueTime", arg.Dictionary.Text("kim_sId_281")));
					}
				}

				// Peak Values
				NewItemInfo = new MvItemInfo("PeakValues",arg.Dictionary.Text("dana_sId_120210_144441"));
				TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
				// The level peak block is added for every flex sensor, whether or not it is the
				// interface application. It follows the same pattern: current value, user minimum
				// and maximum with times, reset button and optional service entries.
				NewItemInfo.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg.Dictionary.Text("dana_sId_120503_161756")));
				NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxLevelDistance_MinValue", arg.Dictionary.Text("dana_sId_120423_091530")));
				NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxLevelDistance_MinValueTime", arg.Dictionary.Text("kim_sId_282")));
				NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxLevelDistance_MaxValue", arg.Dictionary.Text("dana_sId_120423_091348")));
				NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxLevelDistance_MaxValueTime", arg.Dictionary.Text("kim_sId_281")));
				NewItemInfo.Items.Add(new MvItemInfo("ResetUserMinMaxLevelDistance","",arg.Dictionary.Text("dana_sId_120417_083742"),MvItemInfo.ContolTypeSelection.button));

				if(arg.Context.DtmUser.Equals(DtmUsers.ServiceEbene1))
				{
					NewItemInfo.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("dana_sId_120417_083503"),MvItemInfo.ContolTypeSelection.label));
					NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxLevelDistance_MinValue", arg.Dictionary.Text("dana_sId_120423_091530")));
					NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxLevelDistance_MinValueTime", arg.Dictionary.Text("kim_sId_282")));
					NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxLevelDistance_MaxValue", arg.Dictionary.Text("dana_sId_120423_091348")));
					NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxLevelDistance_MaxValueTime", arg.Dictionary.Text("kim_sId_281")));
				}
				// IsInterfaceApp is called again here instead of being stored in a local. The flex
				// path calls it at four places, and each interface-only item or block depends on
				// its own call.
				if(IsInterfaceApp(arg))
				{
					// Peak Values Reliabilit DC585
					NewItemInfo = new MvItemInfo("PeakValuesRelInterface",arg.Dictionary.Text("dana_sId_120210_151849"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					NewItemInfo.Items.Add(new MvItemInfo("Interface_ReliabilityValue_Value", arg.Dictionary.Text("dana_sId_120503_161606")));
					NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxInterfaceReliability_MinValue", arg.Dictionary.Text("dana_sId_120417_081132")));
					NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxInterfaceReliability_MinValueTime", arg.Dictionary.Text("dana_sId_120417_081149")));
					NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxInterfaceReliability_MaxValue", arg.Dictionary.Text("dana_sId_120417_081205")));
					NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxInterfaceReliability_MaxValueTime", arg.Dictionary.Text("dana_sId_120417_081229")));
					NewItemInfo.Items.Add(new MvItemInfo("ResetUserMinMaxInterfaceReliability","", arg.Dictionary.Text("dana_sId_120417_083742"),MvItemInfo.ContolTypeSelection.button));

					if(arg.Context.DtmUser.Equals(DtmUsers.ServiceEbene1))
					{
						NewItemInfo.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("dana_sId_120417_083503"),MvItemInfo.ContolTypeSelection.label));
						NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxInterfaceReliability_MinValue", arg.Dictionary.Text("dana_sId_120417_081132")));
						NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxInterfaceReliability_MinValueTime", arg.Dictionary.Text("dana_sId_120417_081149")));
						NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxInterfaceReliability_MaxValue", arg.Dictionary.Text("dana_sId_120417_081205")));
						NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxInterfaceReliability_MaxValueTime", arg.Dictionary.Text("dana_sId_120417_081229")));
					}
				}
				// Peak Values Reliabilit
				NewItemInfo = new MvItemInfo("PeakValuesRelLevel",arg.Dictionary.Text("dana_sId_120210_151759"));
				// Level reliability peaks are present for every flex sensor. Their minimum,
				// maximum and time captions reuse the same dictionary keys as the interface
				// reliability block, so only the variable names tell the two apart.
				TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
				NewItemInfo.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg.Dictionary.Text("dana_sId_120503_161527")));
				NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxLevelReliability_MinValue", arg.Dictionary.Text("dana_sId_120417_081132")));
				NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxLevelReliability_MinValueTime", arg.Dictionary.Text("dana_sId_120417_081149")));
				NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxLevelReliability_MaxValue", arg.Dictionary.Text("dana_sId_120417_081205")));
				NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxLevelReliability_MaxValueTime", arg.Dictionary.Text("dana_sId_120417_081229")));
				NewItemInfo.Items.Add(new MvItemInfo("ResetUserMinMaxLevelReliability","", arg.Dictionary.Text("dana_sId_120417_083742"),MvItemInfo.ContolTypeSelection.button));

				if(arg.Context.DtmUser.Equals(DtmUsers.ServiceEbene1))
				{
					NewItemInfo.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("dana_sId_120417_083503"),MvItemInfo.ContolTypeSelection.label));
					NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxLevelReliability_MinValue", arg.Dictionary.Text("dana_sId_120417_081132")));
					NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxLevelReliability_MinValueTime", arg.Dictionary.Text("dana_sId_120417_081149")));
					NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxLevelReliability_MaxValue", arg.Dictionary.Text("dana_sId_120417_081205")));
					NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxLevelReliability_MaxValueTime", arg.Dictionary.Text("dana_sId_120417_081229")));

				}
				// Temperature
				NewItemInfo = new MvItemInfo("Temperature", arg.Dictionary.Text("kim_sId_372"));
				// The flex temperature block uses ElectronicTemperatureValue_Value and the
				// UserMinMaxElectronicTemperature variables. The puls and fmcw path uses Peak_
				// names for its temperature block instead.
				TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
				NewItemInfo.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg.Dictionary.Text("dana_sId_120503_161636")));
				NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MinValue", arg.Dictionary.Text("dana_sId_120423_092009")));
				NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MinValueTime", arg.Dictionary.Text("dana_sId_260")));
				NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MaxValue", arg.Dictionary.Text("dana_sId_120423_092027")));
				NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MaxValueTime", arg.Dictionary.Text("dana_sId_259")));
				NewItemInfo.Items.Add(new MvItemInfo("ResetUserMinMaxElectronicTemperature","", arg.Dictionary.Text("dana_sId_120417_083742"),MvItemInfo.ContolTypeSelection.button));

				if(arg.Context.DtmUser.Equals(DtmUsers.ServiceEbene1))
				{
					NewItemInfo.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("dana_sId_120417_083503"),MvItemInfo.ContolTypeSelection.label));
					NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MinValue", arg.Dictionary.Text("dana_sId_120423_092009")));
					NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MinValueTime", arg.Dictionary.Text("dana_sId_260")));
					NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MaxValue", arg.Dictionary.Text("dana_sId_120423_092027")));
					NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MaxValueTime", arg.Dictionary.Text("dana_sId_259")));
				}

				// The ER peak block holds the dielectricity value and its minimum and maximum. It
				// is added only when ERLevelValueVisible is true, and it is the last flex block.
				if(ERLevelValueVisible(arg))
				{
					// Peak Values ER
					NewItemInfo = new MvItemInfo("PeakValuesEr",arg.Dictionary.Text("dana_sId_120210_151628"));
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					NewItemInfo.Items.Add(new MvItemInfo("DielectricityValue_Value", arg.Dictionary.Text("dana_sId_120503_161712")));
					NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxDielectricity_MinValue", arg.Dictionary.Text("dana_sId_120417_080746")));
					NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxDielectricity_MinValueTime", arg.Dictionary.Text("dana_sId_120417_080831")));
					NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxDielectricity_MaxValue", arg.Dictionary.Text("dana_sId_120417_080859")));
					NewItemInfo.Items.Add(new MvItemInfo("UserMinMaxDielectricity_MaxValueTime", arg.Dictionary.Text("dana_sId_120417_080939")));
					NewItemInfo.Items.Add(new MvItemInfo("ResetUserMinMaxDielectricity","", arg.Dictionary.Text("dana_sId_120417_083742"),MvItemInfo.ContolTypeSelection.button));

					if(arg.Context.DtmUser.Equals(DtmUsers.ServiceEbene1))
					{
						NewItemInfo.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("dana_sId_120417_083503"),MvItemInfo.ContolTypeSelection.label));
						NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxDielectricity_MinValue", arg.Dictionary.Text("dana_sId_120417_080746")));
						NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxDielectricity_MinValueTime", arg.Dictionary.Text("dana_sId_120417_080831")));
						NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxDielectricity_MaxValue", arg.Dictionary.Text("dana_sId_120417_080859")));
						NewItemInfo.Items.Add(new MvItemInfo("ServiceMinMaxDielectricity_MaxValueTime", arg.Dictionary.Text("dana_sId_120417_080939")));
					}
				}

				break;
			// Puls and fmcw share one layout: a nested status list named MeasValues, the
			// bus-specific blocks, peak distance values, temperature and a measurement safety
			// block.
			case ZalvarenSubDeviceId.MeasuringTypes.puls:
			case ZalvarenSubDeviceId.MeasuringTypes.fmcw:
			{
				//Attributes used in the Parameter menu WLBIN and WL6x (flumeLight) sensors
				MvItemInfoList newMeasValues = new MvItemInfoList();
				// Unlike the flex path, the measured statuses here go into an MvItemInfoList with
				// its own Name, Label and ContentType. The list is added to Blocks before it is
				// filled. The bus switch below adds status items to it, but adds output and HART
				// state entries to Blocks directly.
				newMeasValues.Name = "MeasValues";
				newMeasValues.Label = arg.Dictionary.Text("kim_sId_360");
				newMeasValues.ContentType = "Status";
				TemplateDiagnosisWindowList.Blocks.Add(newMeasValues);

				// For modbus, or any bus type not listed, this switch adds nothing, so the nested
				// MeasValues list stays empty.
				switch(BusType)
				{
				case ZalvarenSubDeviceId.BusTypes.hart4L:
				case ZalvarenSubDeviceId.BusTypes.hart2L1:
				case ZalvarenSubDeviceId.BusTypes.hart2L2:
				{
					// Each hart status item gets ContentType "Status" before it is added to the
					// nested list, matching the list's own content type.
					NewItemInfo = new MvItemInfo("PhysicalDistanceStatus", arg.Dictionary.Text("8"));
					NewItemInfo.ContentType = "Status";
					newMeasValues.Items.Add(NewItemInfo);

					NewItemInfo = new MvItemInfo("CurrentOutputStatus", arg.Dictionary.Text("18"));
					NewItemInfo.ContentType = "Status";
					newMeasValues.Items.Add(NewItemInfo);

					NewItemInfo = new MvItemInfo("ProportionalValuePercentStatus", arg.Dictionary.Text("9"));
					NewItemInfo.ContentType = "Status";
					newMeasValues.Items.Add(NewItemInfo);

					NewItemInfo = new MvItemInfo("ProportionalValueLinPercentStatus", arg.Dictionary.Text("11"));
					NewItemInfo.ContentType = "Status";
					newMeasValues.Items.Add(NewItemInfo);

					NewItemInfo = new MvItemInfo("ScaledValueStatus", arg.Dictionary.Text("10"));
					NewItemInfo.ContentType = "Status";
					newMeasValues.Items.Add(NewItemInfo);

					// The HART device state block, with eight entries and a reset button, is added
					// only when IsNotWLS61 is true. Otherwise hart devices show the five nested
					// statuses alone.
					if(IsNotWLS61(arg))
					{
						// HART-Device-Status
						NewItemInfo = new MvItemInfo("HartDeviceState",arg.Dictionary.Text("3623"));
						TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
						NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_0", arg.Dictionary.Text("3625")));
						NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_1", arg.Dictionary.Text("3626")));
						NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_2", arg.Dictionary.Text("3627")));
						NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_3", arg.Dictionary.Text("3628")));
						NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_4", arg.Dictionary.Text("3629")));
						NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_5", arg.Dictionary.Text("3630")));
						NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_6", arg.Dictionary.Text("3631")));
						NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_7", arg.Dictionary.Text("3632")));
						NewItemInfo.Items.Add(new MvItemInfo("HartDeviceState_Reset","",arg.Dictionary.Text("Kim_sId_120418_085939"),MvItemInfo.ContolTypeSelection.button));
					}
				}
				break;
				// pb and ff each add three TB1 statuses to the nested list and three output blocks
				// to Blocks, all with ContentType "Status". The captions come from the same
				// dictionary keys for both buses.
				case ZalvarenSubDeviceId.BusTypes.pb:
					NewItemInfo = new MvItemInfo("PA_TB1_SecondaryValue2_Status", arg.Dictionary.Text("46"));
					NewItemInfo.ContentType = "Status";
					newMeasValues.Items.Add(NewItemInfo);

					NewItemInfo = new MvItemInfo("PA_TB1_SecondaryValue1_Status", arg.Dictionary.Text("47"));
					NewItemInfo.ContentType = "Status";
					newMeasValues.Items.Add(NewItemInfo);

					NewItemInfo = new MvItemInfo("PA_TB1_PrimaryValue_Status", arg.Dictionary.Text("48"));
					NewItemInfo.ContentType = "Status";
					newMeasValues.Items.Add(NewItemInfo);

					// These output blocks get no child items and follow the nested list in Blocks.
					NewItemInfo = new MvItemInfo("PaOut1", arg.Dictionary.Text("dana_sId_429"));
					NewItemInfo.ContentType = "Status";
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					NewItemInfo = new MvItemInfo("PaOut2", arg.Dictionary.Text("dana_sId_430"));
					NewItemInfo.ContentType = "Status";
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					NewItemInfo = new MvItemInfo("PaOut3", arg.Dictionary.Text("dana_sId_431"));
					NewItemInfo.ContentType = "Status";
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					break;
				case ZalvarenSubDeviceId.BusTypes.ff:
					// FF
					NewItemInfo = new MvItemInfo("FF_TB1_SecondaryValue2_Status", arg.Dictionary.Text("46"));
					NewItemInfo.ContentType = "Status";
					newMeasValues.Items.Add(NewItemInfo);

					NewItemInfo = new MvItemInfo("FF_TB1_SecondaryValue1_Status", arg.Dictionary.Text("47"));
					NewItemInfo.ContentType = "Status";
					newMeasValues.Items.Add(NewItemInfo);

					NewItemInfo = new MvItemInfo("FF_TB1_PrimaryValue_Status", arg.Dictionary.Text("48"));
					NewItemInfo.ContentType = "Status";
					newMeasValues.Items.Add(NewItemInfo);

					NewItemInfo = new MvItemInfo("FfOut1", arg.Dictionary.Text("dana_sId_429"));
					NewItemInfo.ContentType = "Status";
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					NewItemInfo = new MvItemInfo("FfOut2", arg.Dictionary.Text("dana_sId_430"));
					NewItemInfo.ContentType = "Status";
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					NewItemInfo = new MvItemInfo("FfOut3", arg.Dictionary.Text("dana_sId_431"));
					NewItemInfo.ContentType = "Status";
					TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
					break;
				}

				// Peak Values
				NewItemInfo = new MvItemInfo("PeakValues",arg.Dictionary.Text("dana_sId_140210_092723"));
				// Peak values here use the Peak_ variables and a reset button named
				// ResetUserMinMaxLevelDistance, the same name as in the flex level peak block.
				// This path adds no service-level entries.
				TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
				NewItemInfo.Items.Add(new MvItemInfo("Distance", arg.Dictionary.Text("kim_sId_293")));

				NewItemInfo.Items.Add(new MvItemInfo("Peak_MinPhysicalValue", arg.Dictionary.Text("4658")));
				NewItemInfo.Items.Add(new MvItemInfo("Peak_TimeMinPhysicalValue_s", arg.Dictionary.Text("kim_sId_282")));
				NewItemInfo.Items.Add(new MvItemInfo("Peak_MaxPhysicalValue", arg.Dictionary.Text("4659")));
				NewItemInfo.Items.Add(new MvItemInfo("Peak_TimeMaxPhysicalValue_s", arg.Dictionary.Text("kim_sId_281")));
				NewItemInfo.Items.Add(new MvItemInfo("ResetUserMinMaxLevelDistance","",arg.Dictionary.Text("dana_sId_120417_083742"),MvItemInfo.ContolTypeSelection.button));

				// Temperature
				NewItemInfo = new MvItemInfo("Temperature",arg.Dictionary.Text("kim_sId_372"));
				// Temperature lists the current electronics temperature, its minimum and maximum
				// with times, and a reset button named like the flex one.
				TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
				NewItemInfo.Items.Add(new MvItemInfo("ElectronicTemperature_Value",arg.Dictionary.Text("dana_sId_120503_161636")));

				NewItemInfo.Items.Add(new MvItemInfo("Peak_MinElectronicTemperature",arg.Dictionary.Text("dana_sId_120423_092009")));
				NewItemInfo.Items.Add(new MvItemInfo("Peak_TimeMinElectronicTemperature",arg.Dictionary.Text("dana_sId_260")));
				NewItemInfo.Items.Add(new MvItemInfo("Peak_MaxElectronicTemperature",arg.Dictionary.Text("dana_sId_120423_092027")));
				NewItemInfo.Items.Add(new MvItemInfo("Peak_TimeMaxElectronicTemperature",arg.Dictionary.Text("dana_sId_259")));
				NewItemInfo.Items.Add(new MvItemInfo("ResetUserMinMaxElectronicTemperature","",arg.Dictionary.Text("dana_sId_120417_083742"),MvItemInfo.ContolTypeSelection.button));

				// The measurement safety block starts with one echo information item. NewItemInfo
				// still refers to this block when the firmware check below runs, so the optional
				// noise item lands in the same block.
				NewItemInfo = new MvItemInfo("MeasurementSafety",arg.Dictionary.Text("4654"));   // [Level-Echo Info]
				TemplateDiagnosisWindowList.Blocks.Add(NewItemInfo);
				NewItemInfo.Items.Add(new MvItemInfo("LevelEchoInfo_MeasurementSafety", arg.Dictionary.Text("4654")));// Level-Echo Info - Measurement safety

				// FirmwareVersion is read from arg.Variables as a string and parsed into a
				// DeviceVersionInfo, and the check compares its Composite value. For example, a
				// Composite of 4009901 leaves the block with its single item, while 4009902 or
				// more adds the noise detection item as a second entry.
				DeviceVersionInfo SensorInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr, true);
				if(SensorInfo.Composite >= 4009902) // Noise detection
				{
					NewItemInfo.Items.Add(new MvItemInfo("NoiseDetectionInfo", arg.Dictionary.Text("dana_sId_416")));// Level-Echo Info - Noise detection active !!!
				}
			}
				break;
			}// end switch

			// The returned list always contains at least the device status block, whatever the
			// measuring and bus types.
			return TemplateDiagnosisWindowList;
		}
	}
}
