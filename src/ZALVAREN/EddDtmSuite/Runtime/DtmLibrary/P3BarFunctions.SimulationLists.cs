/*
 * Builds the lists behind the device's simulation page: the array of simulatable measured values,
 * and the selection lists for the simulated value, the static pressure source and the measuring
 * cell temperature source. The first two methods decode the bus type from arg.Context.DeviceTypeId
 * and branch on it, so HART, PROFIBUS PA and FOUNDATION Fieldbus devices get different entries,
 * names and labels. Optional entries depend on visibility predicates such as IsFlowApplication or
 * StaticPressureVisible, evaluated against the same arg. SimulationValuesList applies them
 * directly while adding items. The selection lists attach them to each item through AddExt and
 * then filter with FilterVisibleItems.
 */
using System;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using System.Collections;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// DeviceFunctions for P3BAR
	/// </summary>
	public partial class P3BarFunctions : P3Functions
	{

		/// <summary>
		/// Liste aller simulierbaren Messwerte
		/// </summary>
		/// <param name="arg">The variable container and more.</param>
		/// <returns></returns>
		[DtmFunction("simulierbare werte")]
		[UsedVariables("ApplicationConfigPressure_ActiveApplication,PhysicalPressureAndHeightValues_Value2,FlowValue_Value,PhysicalPressureAndHeightValues_Value1,SensorStaticPressureValue_Value,ProportionalValueAndLinValues_Value1,MainCurrentValue_Value,SecondCurrent_Value_Value,ProportionalValueAndLinValues_Value2,SensorTemperatureValue_Value,ElectronicTemperatureValue_Value")]
		[UsedFunctions("IsFlowApplication,SetLabelValuePhys,ChannelDiffPressureVisible,IsDensityVisible,StaticPressureVisible,CurrentOutput2Visible,SetLabelValuePercent,SetLabelValueLinPercent,GetPaFbOutSimulationRange,GetFfFbOutSimulationRange")]

		public override SimulationItem[] SimulationValuesList(DtmMethodArgument arg)
		{
			// The bus type decoded here picks the switch branch below.
			// Simulation_MeasuredValueList decodes it the same way, so a change to one method's
			// bus branches should be mirrored in the other to keep the two lists consistent.
			ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.BusTypes busType = zalvarenSubDeviceId.BusType;
			ZalvarenSubDeviceId.MeasuringTypes measType = zalvarenSubDeviceId.MeasType;

			int ActiveAppMode = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;

			// Items are appended in a fixed order and copied out unchanged. The order of the Add
			// calls is therefore the order of the returned array.
			ArrayList L = new ArrayList();

			// There is no default case. A bus type other than the five listed leaves L empty, and
			// the method returns a zero-length array rather than null.
			switch (busType)
			{
				// The three HART variants share one branch and yield identical lists.
				case ZalvarenSubDeviceId.BusTypes.hart4L:
				case ZalvarenSubDeviceId.BusTypes.hart2L1:
				case ZalvarenSubDeviceId.BusTypes.hart2L2: {
					// The flow entry is only present for a flow application and, when present,
					// always comes first.
					if (IsFlowApplication(arg)) {
						L.Add(new SimulationItem("FlowValue_Value","57",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationFlow,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationFlowLimits,arg.Context.DeviceTypeId)));
					}
					// The physical value is always added. Unlike most entries, its label comes
					// from SetLabelValuePhys instead of a fixed text key, so it follows the
					// current configuration.
					L.Add(new SimulationItem("PhysicalPressureAndHeightValues_Value1",SetLabelValuePhys(arg),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPhysical,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits,arg.Context.DeviceTypeId)));
					// Differential pressure, density and static pressure each appear only when
					// their visibility predicate returns true. With all three false, the physical
					// value is followed directly by the percent value.
					if (ChannelDiffPressureVisible(arg)) {
						L.Add(new SimulationItem("PressureValue_Value","10139",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationDifferentialPressure,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationDifferntialPressureLimits,arg.Context.DeviceTypeId)));
					}
					if (IsDensityVisible(arg)) {
						L.Add(new SimulationItem("DensityValue_Value","2914",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationDensityValue,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorDensityValueLimits,arg.Context.DeviceTypeId)));
					}
					if (StaticPressureVisible(arg)) {
						L.Add(new SimulationItem("SensorStaticPressureValue_Value","alex_sId_130522_135259",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorStaticPressureValue,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorStaticPressureValueLimits,arg.Context.DeviceTypeId)));
					}
					// In the HART branch the percent and linearised percent values use fixed text
					// keys. PA and FF instead use the transducer block variables and labels from
					// SetLabelValuePercent and SetLabelValueLinPercent.
					L.Add(new SimulationItem("ProportionalValueAndLinValues_Value1","9",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPercent,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits,arg.Context.DeviceTypeId)));
					// The main current output is always listed for HART. The PA and FF branches
					// have no current output entries at all.
					L.Add(new SimulationItem("MainCurrentValue_Value","3502",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutput,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutputLimits,arg.Context.DeviceTypeId)));
					// The second current output is added only when CurrentOutput2Visible is true.
					// It is placed between the percent and linearised percent entries, so the
					// positions of all later entries shift by one.
					if (CurrentOutput2Visible(arg)) {
						L.Add(new SimulationItem("SecondCurrent_Value_Value","alex_sId_111021_162327",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSecondCurrentOutput,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutputLimits,arg.Context.DeviceTypeId)));
					}
					L.Add(new SimulationItem("ProportionalValueAndLinValues_Value2","11",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationLinPercent,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits,arg.Context.DeviceTypeId)));
					L.Add(new SimulationItem("SensorTemperatureValue_Value","alex_sId_130522_134418",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorTemperatureValue,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits,arg.Context.DeviceTypeId)));
					L.Add(new SimulationItem("ElectronicTemperatureValue_Value","chris_sId_205",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationTemperature,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits,arg.Context.DeviceTypeId)));
					// The sensor pressure entry is added only for the ServiceEbene2 user level and
					// is appended after the temperatures. Any other user level gets a list that is
					// one item shorter.
					if (arg.Context.DtmUser == DtmUsers.ServiceEbene2) {
						L.Add(new SimulationItem("SimulationSensorPressureValue_Value","alex_sId_131115_132905",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorPressureValue,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorPressureValueLimits,arg.Context.DeviceTypeId)));
					}
					break; // simulation values for HART are specified
				}
				// PA repeats the HART front part: flow, physical value, differential pressure,
				// density and static pressure. It then adds its transducer block values and the
				// temperatures, and ends with three function block outputs.
				case ZalvarenSubDeviceId.BusTypes.pb: {
					if (IsFlowApplication(arg)) {
						L.Add(new SimulationItem("FlowValue_Value","57",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationFlow,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationFlowLimits,arg.Context.DeviceTypeId)));
					}
					L.Add(new SimulationItem("PhysicalPressureAndHeightValues_Value1",SetLabelValuePhys(arg),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPhysical,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits,arg.Context.DeviceTypeId)));
					if (ChannelDiffPressureVisible(arg)) {
						L.Add(new SimulationItem("PressureValue_Value","10139",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationDifferentialPressure,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationDifferntialPressureLimits,arg.Context.DeviceTypeId)));
					}
					if (IsDensityVisible(arg)) {
						L.Add(new SimulationItem("DensityValue_Value","2914",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationDensityValue,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorDensityValueLimits,arg.Context.DeviceTypeId)));
					}
					if (StaticPressureVisible(arg)) {
						L.Add(new SimulationItem("SensorStaticPressureValue_Value","alex_sId_130522_135259",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorStaticPressureValue,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorStaticPressureValueLimits,arg.Context.DeviceTypeId)));
					}
					// Same Vvo3Struct indices as the HART percent entries, but a different
					// variable name and a computed label.
					L.Add(new SimulationItem("PA_TB1_AdjustedValue_Value",SetLabelValuePercent(arg),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPercent,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits,arg.Context.DeviceTypeId)));
					L.Add(new SimulationItem("PA_TB1_PrimaryValue_Value",SetLabelValueLinPercent(arg),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationLinPercent,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits,arg.Context.DeviceTypeId)));
					L.Add(new SimulationItem("SensorTemperatureValue_Value","alex_sId_130522_134418",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorTemperatureValue,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits,arg.Context.DeviceTypeId)));
					L.Add(new SimulationItem("ElectronicTemperatureValue_Value","chris_sId_205",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationTemperature,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits,arg.Context.DeviceTypeId)));
					if (arg.Context.DtmUser == DtmUsers.ServiceEbene2) {
						L.Add(new SimulationItem("SimulationSensorPressureValue_Value","alex_sId_131115_132905",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorPressureValue,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorPressureValueLimits,arg.Context.DeviceTypeId)));
					}
					// The function block outputs take their limits from GetPaFbOutSimulationRange
					// with block numbers 1, 2 and 3, not from a Vvo3IndexNo call. The index for
					// block n is paired with range n.
					L.Add(new SimulationItem("PA_FB1_Out_Value","alex_sId_512",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPaFb1,arg.Context.DeviceTypeId),GetPaFbOutSimulationRange(arg,1)));
					L.Add(new SimulationItem("PA_FB2_Out_Value","alex_sId_513",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPaFb2,arg.Context.DeviceTypeId),GetPaFbOutSimulationRange(arg,2)));
					L.Add(new SimulationItem("PA_FB3_Out_Value","alex_sId_514",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPaFb3,arg.Context.DeviceTypeId),GetPaFbOutSimulationRange(arg,3)));
					break; // simulation values for PA are specified
				}
				// FF mirrors the PA branch entry for entry, differing only in the FF_ variable
				// names, the SimulationFfFb indices and GetFfFbOutSimulationRange.
				case ZalvarenSubDeviceId.BusTypes.ff: {
					if (IsFlowApplication(arg)) {
						L.Add(new SimulationItem("FlowValue_Value","57",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationFlow,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationFlowLimits,arg.Context.DeviceTypeId)));
					}
					L.Add(new SimulationItem("PhysicalPressureAndHeightValues_Value1",SetLabelValuePhys(arg),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPhysical,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits,arg.Context.DeviceTypeId)));
					if (ChannelDiffPressureVisible(arg)) {
						L.Add(new SimulationItem("PressureValue_Value","10139",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationDifferentialPressure,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationDifferntialPressureLimits,arg.Context.DeviceTypeId)));
					}
					if (IsDensityVisible(arg)) {
						L.Add(new SimulationItem("DensityValue_Value","2914",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationDensityValue,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorDensityValueLimits,arg.Context.DeviceTypeId)));
					}
					if (StaticPressureVisible(arg)) {
						L.Add(new SimulationItem("SensorStaticPressureValue_Value","alex_sId_130522_135259",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorStaticPressureValue,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorStaticPressureValueLimits,arg.Context.DeviceTypeId)));
					}
					L.Add(new SimulationItem("FF_TB1_AdjustedValue_Value",SetLabelValuePercent(arg),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPercent,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits,arg.Context.DeviceTypeId)));
					L.Add(new SimulationItem("FF_TB1_PrimaryValue_Value",SetLabelValueLinPercent(arg),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationLinPercent,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits,arg.Context.DeviceTypeId)));
					L.Add(new SimulationItem("SensorTemperatureValue_Value","alex_sId_130522_134418",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorTemperatureValue,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits,arg.Context.DeviceTypeId)));
					L.Add(new SimulationItem("ElectronicTemperatureValue_Value","chris_sId_205",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationTemperature,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits,arg.Context.DeviceTypeId)));
					if (arg.Context.DtmUser == DtmUsers.ServiceEbene2) {
						L.Add(new SimulationItem("SimulationSensorPressureValue_Value","alex_sId_131115_132905",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorPressureValue,arg.Context.DeviceTypeId),P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSensorPressureValueLimits,arg.Context.DeviceTypeId)));
					}
					// These text keys are the same ones used for the PA outputs and for codes 7 to
					// 9 in Simulation_MeasuredValueList.
					L.Add(new SimulationItem("FF_FB1_Out_Value","alex_sId_512",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationFfFb1, arg.Context.DeviceTypeId), GetFfFbOutSimulationRange(arg, 1)));
					L.Add(new SimulationItem("FF_FB2_Out_Value","alex_sId_513",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationFfFb2, arg.Context.DeviceTypeId), GetFfFbOutSimulationRange(arg, 2)));
					L.Add(new SimulationItem("FF_FB3_Out_Value","alex_sId_514",P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationFfFb3, arg.Context.DeviceTypeId), GetFfFbOutSimulationRange(arg, 3)));
					break; // simulation values for FF are specified
				}
			}
			// The untyped ArrayList is copied into a typed array of exactly L.Count elements. For
			// an unmatched bus type that count is 0.
			SimulationItem[] simValues = new SimulationItem[L.Count];
			// Every element added above is a SimulationItem, so the copy into the typed array
			// succeeds.
			L.CopyTo(simValues);

			return simValues;
		}

		/// <summary>
		/// Text-list for simulation values
		/// </summary>
		[DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation")]
		[UsedVariables("ApplicationConfigPressure_ActiveApplication")]
		[UsedFunctions("IsFlowApplication,ListItemPhysicalValueProcessPressureVisible,ListItemPhysicalValuePressureVisible,ListItemPhysicalValueDiffPressureVisible,ListItemPhysicalValueDensityVisible,ListItemPhysicalValueInterfaceVisible,ListItemPhysicalValueHeightVisible,ListItemPhysicalValueDensityCompHeightVisible,ChannelDiffPressureVisible,IsDensityVisible,StaticPressureVisible,CheckHartStandard,CurrentOutput2Visible")]
		[DDExportableList]
		public SelectionList Simulation_MeasuredValueList(DtmMethodArgument arg)
		{
			// Each item pairs a value code with a translated label. AddExt additionally attaches a
			// visibility predicate and its argument, or null for an entry without a check.
			SelectionList L = new SelectionList();

			ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.BusTypes busType = zalvarenSubDeviceId.BusType;
			ZalvarenSubDeviceId.MeasuringTypes measType = zalvarenSubDeviceId.MeasType;

			// There is no default case here either, so an unlisted bus type yields an empty list
			// after filtering.
			switch (busType)
			{
				case ZalvarenSubDeviceId.BusTypes.hart4L:
				case ZalvarenSubDeviceId.BusTypes.hart2L1:
				case ZalvarenSubDeviceId.BusTypes.hart2L2:
					{
						// The value codes shared with the PA/FF branch (22, 27, 25, 21, 26, 5)
						// mean the same entry on both bus types.
						L.Items.AddExt(new SelctionListItem("22", arg.Dictionary.Text("57")),new BoolFunction(IsFlowApplication),arg);
						// Seven entries share value code 0 and differ only in label and predicate,
						// so the predicates decide which label is shown for code 0. Example: if
						// only ListItemPhysicalValueHeightVisible returns true, code 0 keeps the
						// label from text key 2003. If two predicates return true, two entries
						// with code 0 remain.
						L.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("2913")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("10144")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("10139")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("2914")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
						L.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("131")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
						// The height and density compensated height entries use the same label.
						// They differ only in their predicate.
						L.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("2003")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
						L.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("2003")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);
						L.Items.AddExt(new SelctionListItem("27", arg.Dictionary.Text("10139")), new BoolFunction(ChannelDiffPressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("25", arg.Dictionary.Text("2914")), new BoolFunction(IsDensityVisible), arg);
						L.Items.AddExt(new SelctionListItem("21", arg.Dictionary.Text("alex_sId_130522_135259")), new BoolFunction(StaticPressureVisible), arg);
						// Percent (code 1) and linearised percent (code 2) are always present for
						// HART, as are both temperatures below.
						L.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9")),null,null);
						// This entry's predicate is SimulationCurrentOutputVisible, whereas
						// SimulationValuesList adds the current output unconditionally.
						L.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("3502")),new BoolFunction(SimulationCurrentOutputVisible),arg);
						L.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")),null,null);
						L.Items.AddExt(new SelctionListItem("26", arg.Dictionary.Text("alex_sId_130522_134418")),null,null);
						L.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("chris_sId_205")),null,null);
						// Code 20 is the second current output and is shown only when
						// CurrentOutput2Visible is true.
						L.Items.AddExt(new SelctionListItem("20", arg.Dictionary.Text("alex_sId_111021_162327")), new BoolFunction(CurrentOutput2Visible),arg);
						break;
					}
				// PA and FF share one list. Codes 0, 1 and 2 each appear seven times, once per
				// ListItemPhysicalValue predicate. In this branch codes 1 and 2 carry different
				// labels than the HART percent entries with the same codes.
				case ZalvarenSubDeviceId.BusTypes.pb:
				case ZalvarenSubDeviceId.BusTypes.ff:
					{
						// First group, code 0. The process pressure and pressure entries share a
						// label, as do the height and density compensated height entries, so only
						// the predicate tells them apart.
						L.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("alex_sId_131030_134730")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("alex_sId_131030_140649")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
						L.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("alex_sId_131030_134730")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("alex_sId_131030_141205")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("alex_sId_131030_141706")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
						L.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("alex_sId_131030_142123")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
						L.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("alex_sId_131030_140649")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);
						// Second group, code 1, using the same predicate sequence as the code 0
						// group with its own labels.
						L.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_131030_140254")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_131030_140916")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
						L.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_131030_140254")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_131030_141341")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_140123_081823")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
						L.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_140123_081702")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
						L.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_131030_140916")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);
						// Third group, code 2, again using the same predicate sequence.
						L.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("alex_sId_131030_140349")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("alex_sId_131030_141023")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
						L.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("alex_sId_131030_140349")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("alex_sId_131030_141517")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("alex_sId_131030_142039")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
						L.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("alex_sId_140123_081626")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
						L.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("alex_sId_131030_141023")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);
						// These entries carry the same codes, labels and predicates as in the HART
						// branch.
						L.Items.AddExt(new SelctionListItem("22", arg.Dictionary.Text("57")), new BoolFunction(IsFlowApplication), arg);
						L.Items.AddExt(new SelctionListItem("27", arg.Dictionary.Text("10139")), new BoolFunction(ChannelDiffPressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("25", arg.Dictionary.Text("2914")), new BoolFunction(IsDensityVisible), arg);
						L.Items.AddExt(new SelctionListItem("21", arg.Dictionary.Text("alex_sId_130522_135259")), new BoolFunction(StaticPressureVisible), arg);
						L.Items.AddExt(new SelctionListItem("26", arg.Dictionary.Text("alex_sId_130522_134418")),null,null);
						L.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("chris_sId_205")),null,null);
						// Codes 7, 8 and 9 are the three function block outputs. They have no
						// predicate, so they are always offered for PA and FF.
						L.Items.AddExt(new SelctionListItem("7", arg.Dictionary.Text("alex_sId_512")),null,null);
						L.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text("alex_sId_513")),null,null);
						L.Items.AddExt(new SelctionListItem("9", arg.Dictionary.Text("alex_sId_514")),null,null);
						break;
					}
			}
			// Entries whose predicate returns false are removed here. arg.GenerateMaxEnumList is
			// passed through unchanged to the filter.
			return L.FilterVisibleItems(arg.GenerateMaxEnumList);
		}

		/// <summary>
		///  Liste für die statischen Druckquellen
		/// </summary>
		/// <param name="arg">The variable container and more.</param>
		/// <returns>Die Text-Liste Quellen für den statischen Druck</returns>
		[DtmFunction("Quelle für den statischen Druck")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public virtual SelectionList StaticPressureChannelList(DtmMethodArgument arg)
		{
			// Both entries are unconditional, so the list is returned without a FilterVisibleItems
			// call. Because the method is virtual, a derived class may supply a different set.
			SelectionList Lst = new SelectionList();

			// The two value codes, 3 and 4, are the only ones offered.
			Lst.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("alex_sId_130617_092708")), null, null);
			Lst.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("alex_sId_130617_092748")), null, null);

			return Lst;
		}



		/// <summary>
		///  Liste für die Messzellentemperatur
		/// </summary>
		/// <param name="arg">The variable container and more.</param>
		/// <returns>Die Text-Liste Quellen für die Messzellentemperatur</returns>
		[DtmFunction("Quelle für die Messzellentemperatur")]
		[UsedVariables("")]
		[UsedFunctions("TempChannelListMasterVisible")]
		[DDExportableList]
		public SelectionList TemperatureChannelList(DtmMethodArgument arg)
		{
			SelectionList Lst = new SelectionList();

			// Code 1 has no predicate and is always offered. Codes 2 and 3 depend on
			// TempChannelListMasterVisible, and codes 4 and 5 on TempChannelListSlaveVisible.
			Lst.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_130830_113659")), null, null);
			Lst.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("alex_sId_130830_114022")), new BoolFunction(TempChannelListMasterVisible), arg);
			Lst.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("alex_sId_130830_114053")), new BoolFunction(TempChannelListMasterVisible), arg);
			Lst.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("alex_sId_130830_114122")), new BoolFunction(TempChannelListSlaveVisible), arg);
			Lst.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("alex_sId_130830_114155")), new BoolFunction(TempChannelListSlaveVisible), arg);

			// If both predicates return false, only code 1 remains after filtering.
			return Lst.FilterVisibleItems(arg.GenerateMaxEnumList);
		}
	}
}
