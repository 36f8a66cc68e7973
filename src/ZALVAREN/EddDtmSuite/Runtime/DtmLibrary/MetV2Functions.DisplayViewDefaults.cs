/*
 * Fills in display-view presets and keeps output-block settings consistent after an edit, reading
 * and writing device variables by name through arg.Variables, optionally scoped to an "FB" or "AB"
 * block number. SetDefaultDisplayView chooses a preset from the DeviceType value, the function
 * block's FbApplicationType and the block number. The two value-selection handlers copy a value
 * between the shared AbValueSelLocal variable and per-block AbValueSel entries, then refresh units
 * through ChangeAbUnitValue. The pump handlers treat relays as one group when their
 * AbRelaisModeSel values are equal, and copy weather and operation-mode settings across that
 * group. Writes either go through SetOfflineValue, or assign ValueInt and then call
 * SetOfflineChanged.
 */
#pragma warning disable 649
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class MetV2Functions : MetScanPrMethods
	{
		/// <summary>
		/// Writes the default slot layout of display view 1 (Ab18–Ab20) or display view 2
		/// (Ab21–Ab23) for the function block in arg.BlockNo. It does nothing beyond the
		/// DisplayViews adjustment unless DeviceType is one of the twelve codes listed below. Each
		/// slot gets a SourceType, a ValueSelection, MeasuredVariables and a format of 255.
		/// MeasCount and BarGraph are set per view.
		/// </summary>
		[DtmFunction("Parameter für die Anzeige vorbelegen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public void SetDefaultDisplayView(DtmMethodArgument arg)
		{
			// The application type is read from the FB block being edited. It drives every inner
			// switch, including the cases that are not tied to block 1 or 2.
			int fbAppType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;
			int block = arg.BlockNo;

			// Raises DisplayViews to at least the block number, and only for blocks 1 and 2. Block
			// 2 with DisplayViews at 1 becomes 2. A value of 2 or more is left as it is, and any
			// other block number never changes it.
			if (block == 1 && arg.Variables.GetVariable("DisplayViews").ValueInt < 1)
				arg.Variables.GetVariable("DisplayViews").SetOfflineValue(1);
			if (block == 2 && arg.Variables.GetVariable("DisplayViews").ValueInt < 2)
				arg.Variables.GetVariable("DisplayViews").SetOfflineValue(2);

			// Device codes that match neither group fall through with no case, so the display
			// variables keep their current values.
			switch (arg.Variables.GetVariable("DeviceType").ValueInt)
			{
				// In this first group every application type writes view-1 slots, whatever the
				// block number.
				case 2141: //V2
				case 2161: //V2
				case 2341: //V2
				case 2361: //V2
				case 2841: //V2
				case 2861: //V2
					switch (fbAppType)
					{
						// M1/M2 preset: one value in slot Ab18 with a bar graph, and the other two
						// slots given source 0. It differs from the U/HM group below only in
						// MeasuredVariables (2 here, 3 there).
						case 1: //M1
						case 2: //M2
							arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayView1BarGraph").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariables").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariableFormat").SetOfflineValue(255);
							break;
						case 3: //U
						case 5: //HM
						case 9: //Slow Sensor
						case 10: //Soil Moisture
							arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayView1BarGraph").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariables").SetOfflineValue(3);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariableFormat").SetOfflineValue(255);
							break;
						// MT preset: two values in Ab18 and Ab19 with no bar graph. The
						// unconditional writes set Ab20 to source 0 and MeasCount to 2 first, so
						// the totalizer branch below must stay after them to overwrite those two
						// values.
						case 8: //MT
							arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayView1BarGraph").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariables").SetOfflineValue(3);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariableFormat").SetOfflineValue(255);
							arg.Variables.GetVariable("DisplayViewAb19ValueSelection").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayViewAb19MeasuredVariables").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19MeasuredVariableFormat").SetOfflineValue(255);
							// With the totalizer enabled for this FB block, slot Ab20 is switched
							// on with MeasuredVariables 19 and MeasCount goes from 2 to 3. When it
							// is disabled, only Ab20SourceType is written, and Ab20's selection,
							// variables and format keep their earlier values.
							if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", block).ValueInt == 1)
							{
								arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(3);
								arg.Variables.GetVariable("DisplayViewAb20ValueSelection").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayViewAb20MeasuredVariables").SetOfflineValue(19);
								arg.Variables.GetVariable("DisplayViewAb20MeasuredVariableFormat").SetOfflineValue(255);
							}
							break;
						// Same values as the M1/M2 case, written in a different order.
						default:
							arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariables").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariableFormat").SetOfflineValue(255);
							arg.Variables.GetVariable("DisplayView1BarGraph").SetOfflineValue(1);
							break;
					}
					break;
				// In this second group the M, U and MT families pick the view by block number:
				// block 1 writes view 1 and every other block number writes view 2. The filter,
				// MTCERT and default cases always write view 1.
				case 2142: //V2
				case 2162: //V2
				case 2342: //V2
				case 2362: //V2
				case 2842: //V2
				case 2862: //V2
					switch (fbAppType)
					{
						case 1: //M1
						case 2: //M2
							if (block == 1)
							{
								arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(0);
								arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(0);
								arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayView1BarGraph").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayViewAb18MeasuredVariables").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb18MeasuredVariableFormat").SetOfflineValue(255);
							}
							else
							{
								// View-2 counterpart of the block-1 preset above. The slot numbers
								// are shifted by three and ValueSelection is 2 instead of 1.
								arg.Variables.GetVariable("DisplayViewAb21SourceType").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb22SourceType").SetOfflineValue(0);
								arg.Variables.GetVariable("DisplayViewAb23SourceType").SetOfflineValue(0);
								arg.Variables.GetVariable("DisplayView2MeasCount").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayView2BarGraph").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayViewAb21ValueSelection").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb21MeasuredVariables").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb21MeasuredVariableFormat").SetOfflineValue(255);
							}
							break;
						case 3: //U
						case 5: //HM
						case 9: //Slow Sensor
						case 10: //Soil Moisture
							if (block == 1)
							{
								arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(0);
								arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(0);
								arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayView1BarGraph").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayViewAb18MeasuredVariables").SetOfflineValue(3);
								arg.Variables.GetVariable("DisplayViewAb18MeasuredVariableFormat").SetOfflineValue(255);
							}
							else
							{
								arg.Variables.GetVariable("DisplayViewAb21SourceType").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb22SourceType").SetOfflineValue(0);
								arg.Variables.GetVariable("DisplayViewAb23SourceType").SetOfflineValue(0);
								arg.Variables.GetVariable("DisplayView2MeasCount").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayView2BarGraph").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayViewAb21ValueSelection").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb21MeasuredVariables").SetOfflineValue(3);
								arg.Variables.GetVariable("DisplayViewAb21MeasuredVariableFormat").SetOfflineValue(255);
							}
							break;
						// MT follows the same two-value and optional totalizer pattern in both
						// views. The totalizer check in each view is placed after the
						// unconditional writes so that it can raise MeasCount to 3.
						case 8: //MT
							if (block == 1)
							{
								arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(0);
								arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayView1BarGraph").SetOfflineValue(0);
								arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayViewAb18MeasuredVariables").SetOfflineValue(3);
								arg.Variables.GetVariable("DisplayViewAb18MeasuredVariableFormat").SetOfflineValue(255);
								arg.Variables.GetVariable("DisplayViewAb19ValueSelection").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayViewAb19MeasuredVariables").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb19MeasuredVariableFormat").SetOfflineValue(255);
								if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", block).ValueInt == 1)
								{
									arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(2);
									arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(3);
									arg.Variables.GetVariable("DisplayViewAb20ValueSelection").SetOfflineValue(1);
									arg.Variables.GetVariable("DisplayViewAb20MeasuredVariables").SetOfflineValue(19);
									arg.Variables.GetVariable("DisplayViewAb20MeasuredVariableFormat").SetOfflineValue(255);
								}
							}
							else
							{
								arg.Variables.GetVariable("DisplayViewAb21SourceType").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb22SourceType").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb23SourceType").SetOfflineValue(0);
								arg.Variables.GetVariable("DisplayView2MeasCount").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayView2BarGraph").SetOfflineValue(0);
								arg.Variables.GetVariable("DisplayViewAb21ValueSelection").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb21MeasuredVariables").SetOfflineValue(3);
								arg.Variables.GetVariable("DisplayViewAb21MeasuredVariableFormat").SetOfflineValue(255);
								arg.Variables.GetVariable("DisplayViewAb22ValueSelection").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb22MeasuredVariables").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb22MeasuredVariableFormat").SetOfflineValue(255);
								// Same overwrite as in view 1: Ab23 source 0 and View2MeasCount 2
								// are replaced with 2 and 3 when the totalizer is enabled.
								if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", block).ValueInt == 1)
								{
									arg.Variables.GetVariable("DisplayViewAb23SourceType").SetOfflineValue(2);
									arg.Variables.GetVariable("DisplayView2MeasCount").SetOfflineValue(3);
									arg.Variables.GetVariable("DisplayViewAb23ValueSelection").SetOfflineValue(2);
									arg.Variables.GetVariable("DisplayViewAb23MeasuredVariables").SetOfflineValue(19);
									arg.Variables.GetVariable("DisplayViewAb23MeasuredVariableFormat").SetOfflineValue(255);
								}
							}
							break;
						// Filter codes 129–132 use all three view-1 slots with ValueSelection 1, 2
						// and 3. Each slot has MeasuredVariables 3, and no bar graph is shown.
						case 129: // Filter
						case 130: // Filter
						case 131: // Filter
						case 132: // Filter
							arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(3);
							arg.Variables.GetVariable("DisplayView1BarGraph").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariables").SetOfflineValue(3);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariableFormat").SetOfflineValue(255);
							arg.Variables.GetVariable("DisplayViewAb19ValueSelection").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19MeasuredVariables").SetOfflineValue(3);
							arg.Variables.GetVariable("DisplayViewAb19MeasuredVariableFormat").SetOfflineValue(255);
							arg.Variables.GetVariable("DisplayViewAb20ValueSelection").SetOfflineValue(3);
							arg.Variables.GetVariable("DisplayViewAb20MeasuredVariables").SetOfflineValue(3);
							arg.Variables.GetVariable("DisplayViewAb20MeasuredVariableFormat").SetOfflineValue(255);
							break;
						// Code 128 differs from 129–132 only in that slots Ab18 and Ab19 get
						// MeasuredVariables 0.
						case 128: //Filter
							arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(3);
							arg.Variables.GetVariable("DisplayView1BarGraph").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariables").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariableFormat").SetOfflineValue(255);
							arg.Variables.GetVariable("DisplayViewAb19ValueSelection").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19MeasuredVariables").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayViewAb19MeasuredVariableFormat").SetOfflineValue(255);
							arg.Variables.GetVariable("DisplayViewAb20ValueSelection").SetOfflineValue(3);
							arg.Variables.GetVariable("DisplayViewAb20MeasuredVariables").SetOfflineValue(3);
							arg.Variables.GetVariable("DisplayViewAb20MeasuredVariableFormat").SetOfflineValue(255);
							break;
						// MTCERT is laid out like MT, but slot Ab19 and the optional Ab20 use
						// ValueSelection 2.
						case 136: //MTCERT
							arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayView1BarGraph").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariables").SetOfflineValue(3);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariableFormat").SetOfflineValue(255);
							arg.Variables.GetVariable("DisplayViewAb19ValueSelection").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19MeasuredVariables").SetOfflineValue(3);
							arg.Variables.GetVariable("DisplayViewAb19MeasuredVariableFormat").SetOfflineValue(255);
							// The totalizer flag is read from FB block 2 here, not from
							// arg.BlockNo as in the MT cases.
							if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", 2).ValueInt == 1)
							{
								arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(3);
								arg.Variables.GetVariable("DisplayViewAb20ValueSelection").SetOfflineValue(2);
								arg.Variables.GetVariable("DisplayViewAb20MeasuredVariables").SetOfflineValue(19);
								arg.Variables.GetVariable("DisplayViewAb20MeasuredVariableFormat").SetOfflineValue(255);
							}
							break;
						// Code 133 shows a single slot with ValueSelection 3 and no bar graph.
						case 133: // Filter Partikel
							arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayView1BarGraph").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(3);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariables").SetOfflineValue(3);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariableFormat").SetOfflineValue(255);
							break;
						// Any other application type gets a two-slot view-1 layout with
						// MeasuredVariables 2 in both slots and ValueSelection 1 and 2.
						default:
							arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayView1BarGraph").SetOfflineValue(0);
							arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariables").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb18MeasuredVariableFormat").SetOfflineValue(255);
							arg.Variables.GetVariable("DisplayViewAb19ValueSelection").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19MeasuredVariables").SetOfflineValue(2);
							arg.Variables.GetVariable("DisplayViewAb19MeasuredVariableFormat").SetOfflineValue(255);
							// For application type 0 the Ab19 values written just above are
							// replaced with selection 1 and variables 1. Slot Ab21 also gets
							// values, while Ab21SourceType and View2MeasCount are not touched.
							if (fbAppType == 0) //keine Anwendung
							{
								arg.Variables.GetVariable("DisplayViewAb21ValueSelection").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayViewAb21MeasuredVariables").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayViewAb21MeasuredVariableFormat").SetOfflineValue(255);
								arg.Variables.GetVariable("DisplayViewAb19ValueSelection").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayViewAb19MeasuredVariables").SetOfflineValue(1);
								arg.Variables.GetVariable("DisplayViewAb19MeasuredVariableFormat").SetOfflineValue(255);
							}
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Copies the shared AbValueSelLocal value into per-block AbValueSel entries: into AB
		/// blocks 8–11 when either visibility check for the matching relay returns true, and then
		/// always into the current block. If the current block is one of 8–11, it simply receives
		/// the same value twice.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public void PostEditAbValueSelLocal(DtmMethodArgument arg)
		{
			//Alle Grenzwerte auf den jeweils gleichen Wert setzen, also Zusammenstellung AbValueSel und AbValueSelLocal
			if (Relay1SwitchingPointVisible1(arg) || Relay1SwitchingPointVisible2(arg)) arg.Variables.GetVariable("AbValueSel", "AB", 8).ValueInt = arg.Variables.GetVariable("AbValueSelLocal").ValueInt;
			// Same pattern as relay 1, for relay 2 and AB block 9.
			if (Relay2SwitchingPointVisible1(arg) || Relay2SwitchingPointVisible2(arg)) arg.Variables.GetVariable("AbValueSel", "AB", 9).ValueInt = arg.Variables.GetVariable("AbValueSelLocal").ValueInt;
			// Same pattern for relay 3 and AB block 10.
			if (Relay3SwitchingPointVisible1(arg) || Relay3SwitchingPointVisible2(arg)) arg.Variables.GetVariable("AbValueSel", "AB", 10).ValueInt = arg.Variables.GetVariable("AbValueSelLocal").ValueInt;
			// Same pattern for relay 4 and AB block 11.
			if (Relay4SwitchingPointVisible1(arg) || Relay4SwitchingPointVisible2(arg)) arg.Variables.GetVariable("AbValueSel", "AB", 11).ValueInt = arg.Variables.GetVariable("AbValueSelLocal").ValueInt;

			arg.Variables.GetVariable("AbValueSel", "AB", arg.BlockNo).ValueInt = arg.Variables.GetVariable("AbValueSelLocal").ValueInt;
			//Auswahl der Einheit von Relaisschaltwerten			

			var unitSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
			// Called last, after every AbValueSel write above, with the source block of the block
			// being edited.
			ChangeAbUnitValue(arg, unitSourceBlock);
		}

		/// <summary>
		/// Reverse direction of PostEditAbValueSelLocal: the edited block's AbValueSel becomes the
		/// shared AbValueSelLocal, which is then pushed to every pump relay block.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override void PostEditAbValueSel(DtmMethodArgument arg)
		{
			// This must run before the loop, because the loop reads AbValueSelLocal as its source
			// value.
			arg.Variables.GetVariable("AbValueSelLocal").ValueInt = arg.Variables.GetVariable("AbValueSel", "AB", arg.BlockNo).ValueInt;
			// If the list is empty, the loop does nothing and only the local copy and the unit
			// refresh take effect.
			var pumpRelayBlocks = MetAssistentFunctions.PumpRelaisAbList(arg);

			for (int i = 0; i < pumpRelayBlocks.Length; i++)
			{
				// Only blocks whose mode is 15 or 17 receive the value. A pump block in the list
				// with any other mode keeps its own AbValueSel.
				if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", pumpRelayBlocks[i]).ValueInt == 15 || //max Pumpe
				    arg.Variables.GetVariable("AbRelaisModeSel", "AB", pumpRelayBlocks[i]).ValueInt == 17)		
				{
					// The source is read as ValueDbl here, while the local copy above was written
					// as ValueInt.
					arg.Variables.GetVariable("AbValueSel", "AB", pumpRelayBlocks[i]).SetOfflineValue(arg.Variables.GetVariable("AbValueSelLocal").ValueDbl);
				}
			}

			//Auswahl der Einheit von Relaisschaltwerten
			var unitSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
			ChangeAbUnitValue(arg, unitSourceBlock);
		}

		/// <summary>
		/// Converts OverpressureMax from the unit it had before the edit to the newly selected
		/// unit. This keeps the same physical quantity under the new unit.
		/// </summary>
		[DtmFunction("Assistent Druckbeaufschlagter Behälter: Ändern der Einheit für Überdruck")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public void PostEditOverpressureUnit(DtmMethodArgument arg)
		{
			//Assistent 2xPumpe2F mit gemeinsamem Überdruck
			UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
			// PostEditOldValue must hold an integer string. Int32.Parse throws on null, on text
			// that is not a number, and on values outside the int range.
			int previousUnit = Int32.Parse(arg.PostEditOldValue);
			int currentUnit = arg.Variables.GetVariable("OverpressureUnit").ValueInt;
			// The conversion uses the unit table chosen for this device type. The result replaces
			// the stored maximum directly.
			double value = unitList.ConvertUnit(arg.Variables.GetVariable("OverpressureMax").ValueDbl, previousUnit, currentUnit, 1);
			arg.Variables.GetVariable("OverpressureMax").ValueDbl = value;
		}

		/// <summary>
		/// Assigns a default monitoring input to the edited block when pump monitoring is active,
		/// outside the assistant only.
		/// </summary>
		[DtmFunction("nach Pumpenumschaltfunktion aktivieren -> Eingang setzen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override void PostEditPumpMonitoring(DtmMethodArgument arg)
		{
			if (PumpMonitoringActive(arg))
			{
				//render Aufruf tut nichts im Assistenten, Ziel ist es nur während Edit, also offline, die Eingangsbeschaltung zu setzen, nicht online auszuführen
				if (arg.AssistantMode)
				{
					//in Assistent geht das hier nicht, da die B2B-Eingänge bereits mit Pumpen beschaltet werden müssten, das geht erst woanders
				}
				else
				{
					// The input number is derived from the block number: block 5 gets input 8.
					// SetOfflineChanged follows so the assignment is flagged as an offline change.
					arg.Variables.GetVariable("AbPumpMonitoringInput", "AB", arg.BlockNo).ValueInt = arg.BlockNo + 3;
					arg.Variables.GetVariable("AbPumpMonitoringInput", "AB", arg.BlockNo).SetOfflineChanged();
				}
			}
		}

		/// <summary>
		/// Keeps at most one relay in a pump group marked as weather pump. A group is the set of
		/// relays whose AbRelaisModeSel is 15 or 17 and equal to this block's mode. If this block's
		/// mode is neither 15 nor 17, no relay can match and nothing is written.
		/// </summary>
		[DtmFunction("nur eine Pumpe kann die Schönwetterpumpe sein")]
		[UsedVariables("AbPumpWeatherActive")]
		[UsedFunctions("")]
		public override void PostEditPumpWeatherActive(DtmMethodArgument arg)
		{
			if (PumpWeatherAllowed(arg))
			{
				// MaxRelaisCount bounds the scan. With a value of 0 or less the loop does not run.
				var devicetype = arg.Context.DeviceTypeId;
				var thisRelayMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt;
				var maxRelaisCount = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;

				for (int i = 1; i <= maxRelaisCount; i++)
				{
					// Item numbers 1..MaxRelaisCount are mapped to their AB block numbers for this
					// device type.
					var relBlock = BlockNoFromItemNo(i, "AB", "relais", devicetype);
					var othRelaisVar = arg.Variables.GetVariable("AbRelaisModeSel", "AB", relBlock);
					//ist es eine Pumpe?
					if (othRelaisVar != null)
					{
						if (othRelaisVar.ValueInt == 15 || othRelaisVar.ValueInt == 17) //max Pumpe || min Pumpe
						{
							//In der selben Pumpengruppe?
							if (othRelaisVar.ValueInt == thisRelayMode)
							{
								// The assistant path records the chosen relay in
								// AbPumpWeatherRelay instead of clearing the other relays' flags.
								if (arg.AssistantMode)
								{
									if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo).ValueInt == 0)
										arg.Variables.GetVariable("AbPumpWeatherRelay").ValueInt = 0;
									else
									{
										//im Assistent wird der Wettermodutwert ignoriert, deshalb müssen wir das von Hand setzen
										arg.Variables.GetVariable("AbPumpWeatherRelay").ValueInt = i;
										// These writes run for each relay in the group, and
										// AbPumpWeatherRelay is overwritten in ascending item
										// order. With relays 1 and 3 in the group, it ends at 3
										// and both relays get their switching-force values zeroed.
										arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", relBlock).SetOfflineValue(0);
										arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", relBlock).SetOfflineValue(0);
									}
								}
								else
								{
									// Outside the assistant, turning the flag on clears it on
									// every other group member. Turning it off writes 0 to every
									// member, the edited block included.
									if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo).ValueInt == 1)
									{
										// The edited block is skipped so that the flag just set to
										// 1 is kept.
										if (relBlock != arg.BlockNo)
										{
											arg.Variables.GetVariable("AbPumpWeatherActive", "AB", relBlock).ValueInt = 0;
											arg.Variables.GetVariable("AbPumpWeatherActive", "AB", relBlock).SetOfflineChanged();
										}

										// When the group check passes, every member, including the
										// edited block, has its forced switching zeroed and its
										// operation mode set to 1.
										if (IsAbPumpWeatherGroup(arg))
										{
											arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", relBlock).SetOfflineValue(0);
											arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", relBlock).SetOfflineValue(0);
											arg.Variables.GetVariable("AbRelaisOperationMode", "AB", relBlock).ValueInt = 1; //Staffelbetrieb
											arg.Variables.GetVariable("AbRelaisOperationMode", "AB", relBlock).SetOfflineChanged();
										}
									}
									else
									{
										//ausschalten darf und soll die Schönwetterfunktion nicht ausschalten
										arg.Variables.GetVariable("AbPumpWeatherActive", "AB", relBlock).ValueInt = 0;
										// SetOfflineChanged marks each cleared flag as changed
										// offline.
										arg.Variables.GetVariable("AbPumpWeatherActive", "AB", relBlock).SetOfflineChanged();
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies the edited block's AbRelaisOperationMode to every relay block with the same
		/// AbRelaisModeSel. The modes are not limited to 15 and 17, so any shared mode value forms
		/// a group.
		/// </summary>
		[DtmFunction("Alle Pumpen einer Pumpengruppe werden auf den gleichen OperationMode (Wechsel-/Staffelbetrieb) gesetzt")]
		[UsedVariables("AbRelaisModeSel,AbRelaisOperationMode")]
		[UsedFunctions("")]
		public override void PostEditAbRelaisOperationMode(DtmMethodArgument arg)
		{
			// The scan is fixed to item numbers 1–4, while PostEditPumpWeatherActive uses
			// MaxRelaisCount instead.
			const int maxRelaisCount = 4;
			var thisRelayMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt;
			var thisRelayOpMode = arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).ValueInt;
			for (int i = 1; i <= maxRelaisCount; i++)
			{
				var relBlock = BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
				//ist es ein Relais?
				var type = arg.Variables.GetVariable("AbType", "AB", relBlock);
				// Only AB blocks whose AbType is 1 are treated as relays. Other output types in
				// the same item range are skipped.
				if (type.ValueInt == 1)
				{
					//In der selben Pumpengruppe?
					if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", relBlock).ValueInt == thisRelayMode)
					{
						// The edited block matches its own mode too, so it is rewritten with its
						// own value and marked changed as well.
						arg.Variables.GetVariable("AbRelaisOperationMode", "AB", relBlock).ValueInt = thisRelayOpMode;
						arg.Variables.GetVariable("AbRelaisOperationMode", "AB", relBlock).SetOfflineChanged();
					}
				}
			}
		}
	}
}
