/*
 * Supplies the device-specific runtime functions that the DTM calls for an FMCW level device.
 * These cover the measured-value display list, selection lists for trend and echo-curve storage,
 * unit codes for the trigger value, assembly of the calibration date, a SIL download check and the
 * XML request for false-signal actions. Most methods build a ZalvarenSubDeviceId from
 * arg.Context.DeviceTypeId to branch on the bus type, and read or write instance variables by name
 * through arg.Variables. The trigger functions work as a pair: the integer stored as the triggered
 * value is the NumValue of an entry from TrendTriggeredValueList or
 * TrendTriggeredValueListForEchoStorage. TrendTriggerUnitCode or
 * TrendTriggerUnitCodeForEchoStorage turns that integer into a unit code, and the Set... methods
 * write the result back into a variable.
 */
#region Using-Direktiven

using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using InstanceDataStatusTypes = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Gemeinsame Festlegungen der Gerätefunktionen
    /// </summary>
    public static class AbstractFunctions
    {
        /// <summary>
        /// Masken der Messwertspeicher-Messgrößen (Bit n von TrendBaseRecordSettings_RecordedValues
        /// ist der Triggerwert n, siehe checkIfTriggerValueInRecordedValues)
        /// </summary>
        public static class RecordedSampleStateBit
        {
            /// <summary>
            /// Each constant is a single bit, and its position n matches trigger value n in
            /// TrendTriggeredValueList. For example, Distance is bit 0 (value 1) for trigger 0, FB1
            /// is bit 6 (value 64) for trigger 6, and ElectronicTemperature is bit 29 for trigger
            /// 29. Bits 4, 5 and 9 to 28 have no named constant here.
            /// </summary>
            public const uint Distance = 1u << 0;
            public const uint ProportionalValue = 1u << 1;
            public const uint Level1 = 1u << 2;
            public const uint Level2 = 1u << 3;
            public const uint FB1 = 1u << 6;
            public const uint FB2 = 1u << 7;
            public const uint FB3 = 1u << 8;
            public const uint ElectronicTemperature = 1u << 29;
        }
    }

    public partial class P3FmcwFunctions : P3Functions
    {
        #region DtmMethodes

        #region MeasValueList Funktionen

        /// <summary>
        /// Returns the measured values shown in the DTM as an ordered list of variable names, and
        /// the order of the Add calls is the order of the list. Bus types other than hart4L,
        /// hart2L1, hart2L2, pb and ff match no case, so they get an empty list rather than an
        /// error.
        /// </summary>
        [UsedVariables("")]
        [UsedFunctions("CurrentOutput2Visible")]
        [DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId typeData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bus = typeData.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measFunc = typeData.MeasType;
            MvItemInfoList mvItemList = new MvItemInfoList();

            switch (bus)
            {
                // The three HART bus variants share one list. It has seven fixed names, an
                // optional second current value and the electronic temperature, so it holds eight
                // or nine entries.
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    mvItemList.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));
                    mvItemList.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg));
                    mvItemList.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value1", arg));
                    mvItemList.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value2", arg));
                    mvItemList.Items.Add(new MvItemInfo("Level_ScaledValue_Value", arg));
                    mvItemList.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg));
                    mvItemList.Items.Add(new MvItemInfo("MainCurrentValue_Value", arg));
                    // The second current value is added only when CurrentOutput2Visible returns
                    // true for the same argument, so the visibility rule lives in that function
                    // and not here.
                    if (CurrentOutput2Visible(arg))
                    {
                        mvItemList.Items.Add(new MvItemInfo("SecondCurrent_Value_Value", arg));
                    }
                    mvItemList.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));
                    break;

                // The PROFIBUS and FF branches add six entries each in the same order. They differ
                // only in the PA_TB1_ or FF_TB1_ prefix of the transducer block variables.
                case ZalvarenSubDeviceId.BusTypes.pb:
                    mvItemList.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue1_Value", arg));
                    mvItemList.Items.Add(new MvItemInfo("PA_TB1_PrimaryValue_Value", arg));
                    mvItemList.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));
                    mvItemList.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue2_Value", arg));
                    mvItemList.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg));
                    mvItemList.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));
                    break;

                case ZalvarenSubDeviceId.BusTypes.ff:
                    mvItemList.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue1_Value", arg));
                    mvItemList.Items.Add(new MvItemInfo("FF_TB1_PrimaryValue_Value", arg));
                    mvItemList.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));
                    mvItemList.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue2_Value", arg));
                    mvItemList.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg));
                    mvItemList.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));
                    break;
            }
            return mvItemList;
        }

        #endregion

        #region DD Checks

        [UsedVariables("")]
        [UsedFunctions("")]
        [DtmFunction("Gerät ohne HART")]
        public override bool HartVisible(DtmMethodArgument arg)
        {
            // Returns true for every device type and bus, so this check never hides HART content
            // for this device family.
            return true;
        }

        #endregion

        #region Funktionen zur Triggerung (Echokurve, Behälterfüllstand) am Gerät

        /// <summary>
        /// Maps the integer in TrendBaseRecordSettings_TriggeredValue to a unit code. Some cases
        /// copy the ValueInt of a unit variable from the instance data. Others convert a fixed HART
        /// unit code with UnitList.GetUnitCodeFromHart, using the table selection from
        /// arg.Context.TypeData. The result stays 0 when a looked-up unit variable is missing.
        /// </summary>
        [UsedVariables(
            "TrendBaseRecordSettings_TriggeredValue,DeviceUnits_PhysicalValueUnit,Level_Scaling_ScalingUnit,PA_FB1_OutScale_UnitCode,PA_FB2_OutScale_UnitCode,PA_FB3_OutScale_UnitCode,DeviceUnits_TemperatureUnit")]
        [UsedFunctions("UnitList.GetUnitCodeFromHart")]
        [DtmFunction("Unit Code für Trend-Trigger")]
        public override int TrendTriggerUnitCode(DtmMethodArgument arg)
        {
            int unit = 0;
            InstanceVariable variable;
            ZalvarenSubDeviceId typeData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bus = typeData.BusType;

            // Values 11 to 18 fall into an empty case and any unlisted value, such as 29, matches
            // nothing. In both situations the method returns the initial 0.
            switch (arg.Variables.GetVariable("TrendBaseRecordSettings_TriggeredValue").ValueInt)
            {
                // Abstand/Höhe ohne Linearisierung 
                case 0:
                case 1:
                    variable = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit");
                    if (variable != null) unit = variable.ValueInt;
                    break;
                // Proportionalwert und Level 1 ohne Linearisierung 
                case 2:
                case 3:
                    // Trigger values 2 and 3 share one conversion of HART code 57. Both therefore
                    // return the same unit code for a given unit table selection.
                    unit = UnitList.GetUnitCodeFromHart(57, arg.Context.TypeData.UnitTableSelection);
                    break;
                // Skalierter Wert 
                case 4:
                    variable = arg.Variables.GetVariable("Level_Scaling_ScalingUnit");
                    if (variable != null) unit = variable.ValueInt;
                    break;
                // Geschwindigkeit (Gleichanteil, HART Unit Code 39) 
                case 5:
                // Trigger value 19 goes through the same conversion of HART code 39 as value 5.
                case 19:
                    unit = UnitList.GetUnitCodeFromHart(39, arg.Context.TypeData.UnitTableSelection);
                    break;
                // Ausgangswert FB1 (Gleichanteil) 
                case 6:
                    // Only the pb bus reads the PA_ variable. Every other bus, FF and also HART,
                    // reads the FF_ variable, and a missing variable leaves the unit at 0. The
                    // same split applies to FB2 and FB3 below.
                    if (bus == ZalvarenSubDeviceId.BusTypes.pb)
                        variable = arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode");
                    else
                        variable = arg.Variables.GetVariable("FF_FB1_OutScale_UnitCode");
                    if (variable != null) unit = variable.ValueInt;
                    break;
                // Ausgangswert FB2 (Gleichanteil) 
                case 7:
                    if (bus == ZalvarenSubDeviceId.BusTypes.pb)
                        variable = arg.Variables.GetVariable("PA_FB2_OutScale_UnitCode");
                    else
                        variable = arg.Variables.GetVariable("FF_FB2_OutScale_UnitCode");
                    if (variable != null) unit = variable.ValueInt;
                    break;
                // Ausgangswert FB3 (Gleichanteil) 
                case 8:
                    if (bus == ZalvarenSubDeviceId.BusTypes.pb)
                        variable = arg.Variables.GetVariable("PA_FB3_OutScale_UnitCode");
                    else
                        variable = arg.Variables.GetVariable("FF_FB3_OutScale_UnitCode");
                    if (variable != null) unit = variable.ValueInt;
                    break;
                // Frequenz hf (Gleichanteil, HART Unit Code 156) 
                case 9:
                    unit = UnitList.GetUnitCodeFromHart(156, arg.Context.TypeData.UnitTableSelection);
                    break;
                // Temperatur 
                case 10:
                    variable = arg.Variables.GetVariable("DeviceUnits_TemperatureUnit");
                    if (variable != null) unit = variable.ValueInt;
                    break;
                // Turnover (HART Unit Code 58) 
                case 28:
                    unit = UnitList.GetUnitCodeFromHart(58, arg.Context.TypeData.UnitTableSelection);
                    break;

                // Level 2 (Media) oder Scaled Value 2 (Interface) 
                case 11:
                // Level 3 (Media) oder Scaled Value 3 (Interface) 
                case 12:
                // Level 4 
                case 13:
                // Level 5 
                case 14:
                // Level 6 
                case 15:
                // F1 Hüllkurve 
                case 16:
                // F1 gefilterte Hüllkurve 
                case 17:
                // F2 Hüllkurvenspeicher 
                case 18:
                    break;
            }
            return unit;
        }

        #region Überarbeitung

        // 13.05.2013 Überarbeitet -> Mantis #0042141

        /// <summary>
        /// Liste der Namen der ausgewählten Messwerte, erstellt aus TrendRecordedValuesList
        /// </summary>
        /// <param name="selection">Selektion</param>
        /// <param name="linebreaks">mit Zeilenumbrüchen?</param>
        /// <param name="arg">Methodenparameter</param>
        /// <returns>String mit den Elementen, per Komma voneinander getrennt: "Gleichanteil, zweiter Messwert, ..."</returns>
        [UsedVariables("")]
        [UsedFunctions("TrendRecordedValuesList")]
        [DtmFunction("Liste der Namen der ausgewählten Messwerte")]
        public override string GetTrendRecordedValuesNames(int selection, bool linebreaks, DtmMethodArgument arg)
        {
            // Treats selection as a bit mask and ANDs it with each item's NumValue, so an item
            // counts when it shares any bit with the mask, not only on an exact match. Matching
            // labels are joined in list order. For example, items with NumValue 1, 2 and 4 and
            // labels A, B and C, with selection 5, give "A, C", or "A, \nC" when linebreaks is
            // true. A selection of 0, or a mask that matches nothing, returns an empty string.
            SelectionList trendRecordedValuesList = TrendRecordedValuesList(arg);

            string result = "";

            for (int i = 0; i < trendRecordedValuesList.Items.Count; i++)
            {
                if ((trendRecordedValuesList.Items[i].NumValue & selection) != 0)
                {
                    // A non-empty result means a label has already been added. The separator, and
                    // the optional newline after it, therefore go only between names, never before
                    // the first one.
                    if (result != "")
                    {
                        result += ", ";
                        if (linebreaks) result += "\n";
                    }
                    result += trendRecordedValuesList.Items[i].Label;
                }
            }
            return result;
        }

        /// <summary>
        /// Gibt den Unitcode des auf den Echokurvenspeicher triggernden Wertes (TrendTriggerUnitCode) an
        /// </summary>
        /// <param name="arg">Methodenargumente</param>
        /// <returns>Unitcode</returns>
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("UnitList.GetUnitCodeFromHart,GetParNameEchoStorageTriggeredValue")]
        [DtmFunction("Unit Code für Trend-Trigger")]
        public override int TrendTriggerUnitCodeForEchoStorage(DtmMethodArgument arg)
        {
            // The unit stays 0 for any other triggered value, or when
            // DeviceUnits_PhysicalValueUnit is missing. Which variable holds the triggered value
            // is decided by GetParNameEchoStorageTriggeredValue, not by a fixed name here.
            int unit = 0;

            // Values 0 to 2 of TrendTriggeredValueListForEchoStorage get a unit. Index 2,
            // level 1, shares the percent unit of the proportional value.
            switch (arg.Variables.GetVariable(GetParNameEchoStorageTriggeredValue()).ValueInt)
            {
                // Abstand/Höhe ohne Linearisierung 
                case 0:
                {
                    InstanceVariable variable = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit");
                    if (variable != null) unit = variable.ValueInt;
                    break;
                }
                // Proportionalwert und Level 1 ohne Linearisierung 
                case 1:
                case 2:
                {
                    // Trigger values 1 and 2 share the conversion of HART code 57, the same one
                    // TrendTriggerUnitCode uses for its values 2 and 3.
                    unit = UnitList.GetUnitCodeFromHart(57, arg.Context.TypeData.UnitTableSelection);
                    break;
                }
            }
            return unit;
        }

        /// <summary>
        /// Schreibt den aktuen UnitCode fuer die Einheit fuer den EC-Trigger in die zutreffende Variable
        /// </summary>
        [UsedVariables("EchoStorage_TriggerUnit")]
        [UsedFunctions("TrendTriggerUnitCodeForEchoStorage")]
        [DtmFunction("")]
        public override void SetEchoStorageTriggerUnitCode(DtmMethodArgument arg)
        {
            // Computes the unit at call time from the current echo-storage triggered value.
            // EchoStorage_TriggerUnit only reflects a later change of that value once this method
            // runs again.
            arg.Variables.GetVariable("EchoStorage_TriggerUnit").ValueInt =
                TrendTriggerUnitCodeForEchoStorage(arg);
        }

        /// <summary>
        /// Schreibt den aktuen UnitCode fuer die Einheit fuer den Trend-Trigger in die zutreffende Variable
        /// </summary>
        [UsedVariables("TrendTriggerUnit")]
        [UsedFunctions("TrendTriggerUnitCode")]
        [DtmFunction("")]
        public override void SetTrendTriggerUnitCode(DtmMethodArgument arg)
        {
            // Writes the result of TrendTriggerUnitCode, so TrendTriggerUnit holds 0 whenever that
            // method finds no unit for the current triggered value.
            arg.Variables.GetVariable("TrendTriggerUnit").ValueInt = TrendTriggerUnitCode(arg);
        }

        /// <summary>
        /// Liste der Auswahl fuer den Eintrag in die Ereignisliste
        /// </summary>
        [UsedVariables("")]
        [UsedFunctions("")]
        [DtmFunction(
            "Einstellung Echokurvenspeicher: Wird für die Anzeige in der Ereignisliste benötigt "
            )]
        [DDExportableList]
        public SelectionList TrendTriggeredEventList(DtmMethodArgument arg)
        {
            // Three fixed entries with values 0, 1 and 2. Their labels are looked up in
            // arg.Dictionary, so the text follows the active dictionary while the numeric values
            // stay the same.
            SelectionList items = new SelectionList();
            items.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("editorA_sId_467"))); // Trigger-Event 
            items.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("editorA_sId_468"))); // Trigger-Event-Ende 
            items.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("EditorB_sId_141107_131858"))); // Trigger-Event-Echo 
            return items;
        }

        #endregion

        #endregion

        #region Funktionen zur Echokurvenspeicherung

        #region Überarbeitung

        // 13.05.2013 Überarbeitet -> Mantis #0042141

        /// <summary>
        /// Liste der Speicher-Zeitbasen für den angeschlossenen Echokurven-Speicher
        /// </summary>
        [UsedVariables("")]
        [UsedFunctions("")]
        [DtmFunction("")]
        [DDExportableList]
        public override SelectionList TrendSampleTimeListForEchoStorage(DtmMethodArgument arg)
        {
            // Each value is a string holding seconds and matches its label: "600" is 10 min, or
            // 600 s, and "43200" is 12 h, or 12 × 3600 s.
            SelectionList items = new SelectionList();
            items.Size = "2";

            items.Items.Add(new SelctionListItem("10", "10 s"));
            items.Items.Add(new SelctionListItem("30", "30 s"));
            items.Items.Add(new SelctionListItem("60", "1 min"));
            items.Items.Add(new SelctionListItem("180", "3 min"));
            items.Items.Add(new SelctionListItem("600", "10 min"));
            items.Items.Add(new SelctionListItem("3600", "1 h"));
            items.Items.Add(new SelctionListItem("21600", "6 h"));
            items.Items.Add(new SelctionListItem("43200", "12 h"));
            return items;
        }

        /// <summary>
        /// Liste der Speicher-Zeitbasen
        /// </summary>
        [UsedVariables("")]
        [UsedFunctions("")]
        [DtmFunction("")]
        [DDExportableList]
        public override SelectionList TrendSampleTimeList(DtmMethodArgument arg)
        {
            // Here the values are milliseconds, unlike the echo-storage list: "1000" is labelled 1
            // s, and "43200000" is 12 h, or 43,200 s × 1000.
            SelectionList items = new SelectionList();
            items.Size = "3";

            items.Items.Add(new SelctionListItem("1000", "1 s"));
            items.Items.Add(new SelctionListItem("10000", "10 s"));
            items.Items.Add(new SelctionListItem("30000", "30 s"));
            items.Items.Add(new SelctionListItem("60000", "1 min"));
            items.Items.Add(new SelctionListItem("180000", "3 min"));
            items.Items.Add(new SelctionListItem("600000", "10 min"));
            items.Items.Add(new SelctionListItem("900000", "15 min"));
            items.Items.Add(new SelctionListItem("3600000", "1 h"));
            items.Items.Add(new SelctionListItem("21600000", "6 h"));
            items.Items.Add(new SelctionListItem("43200000", "12 h"));
            return items;
        }

        /// <summary>
        /// Liste der Auswahl des auf den Echokurvenspeicher triggernden Wertes
        /// </summary>
        [UsedVariables("TrendBaseRecordSettings_RecordedValues")]
        [UsedFunctions("checkIfTriggerValueInRecordedValues,ZalvarenSubDeviceId.IsHartDevice")]
        [DtmFunction("")]
        [DDExportableList]
        public override SelectionList TrendTriggeredValueList(DtmMethodArgument arg)
        {
            // When arg.GenerateMaxEnumList is set, the device variable is not read and the fixed
            // mask 0x0FFFFFFF, with bits 0 to 27 set, is used instead. Otherwise the current
            // TrendBaseRecordSettings_RecordedValues decides which entries
            // checkIfTriggerValueInRecordedValues lets through.
            int recordedValues = 0x0FFFFFFF;
            if (!arg.GenerateMaxEnumList)
            {
                recordedValues = arg.Variables.GetVariable("TrendBaseRecordSettings_RecordedValues").ValueInt;
            }

            ZalvarenSubDeviceId typeData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bus = typeData.BusType;
            SelectionList items = new SelectionList();

            // Entries 0 to 3 are offered on every bus, subject only to the recorded-values check.
            // Their labels come from TrendRecordedValuesTextId, using the RecordedSampleStateBit
            // mask whose bit position equals the entry value.
            if (checkIfTriggerValueInRecordedValues(0, recordedValues))
                items.Items.Add(new SelctionListItem(0, arg.Dictionary.Text(TrendRecordedValuesTextId(AbstractFunctions.RecordedSampleStateBit.Distance, arg)))); // Abstand/Höhe ohne Linearisierung
            if (checkIfTriggerValueInRecordedValues(1, recordedValues))
                items.Items.Add(new SelctionListItem(1, arg.Dictionary.Text(TrendRecordedValuesTextId(AbstractFunctions.RecordedSampleStateBit.ProportionalValue, arg)))); // Proportionalwert ohne Linearisierung
            if (checkIfTriggerValueInRecordedValues(2, recordedValues))
                items.Items.Add(new SelctionListItem(2, arg.Dictionary.Text(TrendRecordedValuesTextId(AbstractFunctions.RecordedSampleStateBit.Level1, arg)))); // Level 1 ohne Linearisierung
            if (checkIfTriggerValueInRecordedValues(3, recordedValues))
                items.Items.Add(new SelctionListItem(3, arg.Dictionary.Text(TrendRecordedValuesTextId(AbstractFunctions.RecordedSampleStateBit.Level2, arg)))); // Level 2 (Media) oder Scaled Value 2 (Interface)

            // The scaled value (4) and entry 5 appear only for HART devices. Other buses never get
            // them, whatever recordedValues holds.
            if (typeData.IsHartDevice())
            {
                if (checkIfTriggerValueInRecordedValues(4, recordedValues))
                    items.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("10"))); // Skalierter Wert
                if (checkIfTriggerValueInRecordedValues(5, recordedValues))
                    items.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("3502"))); // Geschwindigkeit (Gleichanteil, HART Unit Code 39)
            }

            // The function block outputs 6 to 8 are offered only on pb and ff. This matches the FB
            // cases of TrendTriggerUnitCode, which choose between the PA_ and FF_ unit variables.
            if (bus == ZalvarenSubDeviceId.BusTypes.pb || bus == ZalvarenSubDeviceId.BusTypes.ff)
            {
                if (checkIfTriggerValueInRecordedValues(6, recordedValues))
                    items.Items.Add(new SelctionListItem("6", arg.Dictionary.Text(TrendRecordedValuesTextId(AbstractFunctions.RecordedSampleStateBit.FB1, arg)))); // Ausgangswert FB1 (Gleichanteil)
                if (checkIfTriggerValueInRecordedValues(7, recordedValues))
                    items.Items.Add(new SelctionListItem("7", arg.Dictionary.Text(TrendRecordedValuesTextId(AbstractFunctions.RecordedSampleStateBit.FB2, arg)))); // Ausgangswert FB2 (Gleichanteil)
                if (checkIfTriggerValueInRecordedValues(8, recordedValues))
                    items.Items.Add(new SelctionListItem("8", arg.Dictionary.Text(TrendRecordedValuesTextId(AbstractFunctions.RecordedSampleStateBit.FB3, arg)))); // Ausgangswert FB3 (Gleichanteil)
            }

            // Entries 9, 10, 28 and 29 are offered on every bus. TrendTriggerUnitCode has no case
            // for 29, so that trigger yields unit code 0.
            if (checkIfTriggerValueInRecordedValues(9, recordedValues))
                items.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("4654"))); // Frequenz hf (Gleichanteil, HART Unit Code 156)
            if (checkIfTriggerValueInRecordedValues(10, recordedValues))
                items.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("editorA_sId_205"))); // Temperatur
            if (checkIfTriggerValueInRecordedValues(28, recordedValues))
                items.Items.Add(new SelctionListItem("28", arg.Dictionary.Text("EditorC_sId_180320_103307"))); // Lageabweichung
            if (checkIfTriggerValueInRecordedValues(29, recordedValues))
                items.Items.Add(new SelctionListItem("29", arg.Dictionary.Text(TrendRecordedValuesTextId(AbstractFunctions.RecordedSampleStateBit.ElectronicTemperature, arg)))); // Elektroniktemperatur

            // Entry 19 is appended last for HART devices, so it follows 29 in the list rather than
            // sitting in numeric order.
            if (typeData.IsHartDevice())
            {
                if (checkIfTriggerValueInRecordedValues(19, recordedValues)) // End-of-Scale
                {
                    items.Items.Add(new SelctionListItem("19", arg.Dictionary.Text("editorB_sId_111021_162327"))); // Stromgrenze erreicht
                }
            }
            return items;
        }

        /// <summary>
        /// Liste der Auswahl des auf den Echokurvenspeicher triggernden Wertes  für den externen Echokurvenspeicher
        /// </summary>
        [UsedVariables("")]
        [UsedFunctions("")]
        [DtmFunction("")]
        [DDExportableList]
        public override SelectionList TrendTriggeredValueListForEchoStorage(DtmMethodArgument arg)
        {
            // Three fixed entries, filtered neither by recorded values nor by bus type. They line
            // up with the values 0 to 2 that TrendTriggerUnitCodeForEchoStorage turns into a unit.
            SelectionList items = new SelectionList();
            items.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("8"))); // Abstand/Höhe ohne Linearisierung
            items.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("3113"))); // Proportionalwert ohne Linearisierung
            items.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("editorA_sId_265"))); // Level 1 ohne Linearisierung
            return items;
        }

        #endregion

        #endregion

        #region Anzap-HMI 05.01.07 Funktion für Eintrag "Kalibrierdatum"

        #region Überarbeitung

        // 13.05.2013 Überarbeitet -> Mantis #0042141

        /// <summary>
        /// Berechnung des Kalibrierdatums aus Einzelwerten
        /// </summary>
        [UsedVariables("CalibrationDate_CalibrationDateYear,CalibrationDate_CalibrationDateMonth,CalibrationDate_CalibrationDateDay,CalibrationDate")]
        [UsedFunctions("")]
        [DtmFunction("Berechnung des Kalibrierdatums aus Einzelwerten")]
        public override void PostReadCalibrationDate(DtmMethodArgument arg)
        {
            int        cY = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationYear").ValueStr);
            int cM = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationMonth").ValueStr);
            int cD = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationDay").ValueStr);

            // The DateTime constructor throws for an impossible combination, such as 2013, 2, 30
            // or a month of 0 or 13. The catch then stores 0 in place of a converted date.
            try
            {
                DateTime dat = new DateTime(cY, cM, cD);
                // Stores the double returned by OsSpecificMethods.ToOADate for the assembled date
                // in the CalibrationDate variable.
                arg.Variables.GetVariable("CalibrationDate").ValueDbl = OsSpecificMethods.ToOADate(dat);
            }
            catch
            {
                arg.Variables.GetVariable("CalibrationDate").ValueDbl = 0;
            }
            // The status is set after either branch. A date that fell back to 0 is therefore also
            // marked validModified.
            arg.Variables.GetVariable("CalibrationDate").Status =
                InstanceDataStatusTypes.validModified;
        }

        #endregion

        #endregion

        #region SIL - Prüfungen

        #region Überarbeitung

        // 13.05.2013 Überarbeitet -> Mantis #0042141

        // 01.03.2012 erstellt zu Mantis 40799: SIL 
        /// <summary>
        /// Prüft ob Bedingung für Download erfüllt ist: SIL DTM == SIL Device
        /// </summary>
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("CheckSilVersion")]
        [DtmFunction("Prüft ob Bedingung für Download erfüllt ist: SIL DTM == SIL Device")]
        public override bool CheckSilDownload(DtmMethodArgument arg)
        {
            // The result starts as true, so the download is allowed whenever CheckSilVersion
            // returns false. Only when it returns true are the device's online SIL value and
            // ApprovalSil compared. For example, SilDevice 2 against ApprovalSil 3 returns false,
            // and equal values return true.
            bool result = true;

            if (CheckSilVersion(arg))
            {
                if (arg.Context.OnlineInfo.SilDevice != arg.Variables.GetVariable("ApprovalSil").ValueInt)
                {
                    result = false;
                }
            }

            return result;
        }

        #endregion

        #endregion

        #region Funktionen  Ausblendweite, ...

        #region Überarbeitung

        // 13.05.2013 Überarbeitet -> Mantis #0042141

        /// <summary>
        /// xml-String für die Action-Function: FalseSignalActionFmcwP3 aufbauen.
        /// </summary>
        [UsedVariables("FalseSignalFunctionSel,FalseSignalManualEntriesAction_Beginning,FalseSignalManualEntriesAction_Ending,FalseSignalManualAction_Distance,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("")]
        [DtmFunction("xml-String für die Action-Function: FalseSignalActionFmcwP3 aufbauen")]
        public string FalseSignalActionFmcwP3(InstanceVariables devData)
        {
            // Copies the selected false-signal action, its range start and end, the distance and
            // the physical unit code into a request with FalseSignal set to true. The request is
            // then serialized to XML.
            RequestEchoCurvesP3 echoRequest = new RequestEchoCurvesP3();

            echoRequest.FalseSignal = true;
            echoRequest.FalseSignalAction = devData.GetVariable("FalseSignalFunctionSel").ValueInt;
            echoRequest.FalseSignalFunctionRangeFrom = devData.GetVariable("FalseSignalManualEntriesAction_Beginning").ValueDbl;
            echoRequest.FalseSignalFunctionRangeTo = devData.GetVariable("FalseSignalManualEntriesAction_Ending").ValueDbl;
            echoRequest.FalseSignalFunctionDistance = devData.GetVariable("FalseSignalManualAction_Distance").ValueDbl;
            echoRequest.UnitCode = devData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

            // The modified flags are cleared only after the values have been copied into the
            // request, and only on the four action inputs. DeviceUnits_PhysicalValueUnit is read
            // but keeps its flag.
            devData.GetVariable("FalseSignalFunctionSel").ResetModified();
            devData.GetVariable("FalseSignalManualEntriesAction_Beginning").ResetModified();
            devData.GetVariable("FalseSignalManualEntriesAction_Ending").ResetModified();
            devData.GetVariable("FalseSignalManualAction_Distance").ResetModified();

            // The returned string is the XML form of the filled request as produced by
            // SerializeXml. Nothing is written to the device here.
            return echoRequest.SerializeXml();
        }

        #endregion

        #endregion

        #region Funktion: Gerätetest vorhanden

        #region Überarbeitung

        // 13.05.2013 Überarbeitet -> Mantis #0042141

        /// <summary>
        /// Funktion: Gerätetest erstellen
        /// </summary>
        [UsedVariables("")]
        [UsedFunctions("")]
        [DtmFunction("Funktion: Gerätetest erstellen")]
        public override bool DeviceTestFunctionAvailable(DtmMethodArgument arg)
        {
            // The device test is reported as available exactly when IsOnline returns true for this
            // argument, so offline projects never offer it.
            return IsOnline(arg);
        }

        #endregion

        #endregion

        #endregion

        /// <summary>
        /// Each member has an explicit integer from 0 to 5, so the stored numbers stay fixed even
        /// if members are reordered or new ones are inserted.
        /// </summary>
        public enum AppTypesSolids : int
        {
            Silo = 0,
            BunkerBig = 1,
            BunkerFastFilling = 2,
            ProfileRegistrationHeap = 3,
            BreakerMill = 4,
            DemonstrationTest = 5,
        }
    }
}
