/*
 * Supplies trend-recorder, configuration-page, SIL, application-visibility and
 * adjustment-validation callbacks for the Puls and Flex device families. Most methods parse device
 * type data from the argument's context and read configuration values from its variable set. The
 * trend part builds bit-flag selection lists of recordable measured values and of sample times,
 * maps one selected bit to a decimal-place count, and turns a bit selection back into a label
 * string by rebuilding the same list, so that list's items and order drive both. Trigger unit
 * codes are derived from a triggered-value selector and written into a variable by the setter
 * methods. The adjustment validators choose variable names by device family and hand them to a
 * shared check that parses the entered value, runs range checks, and sets the variable's status
 * and an output message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Funktionsklasse für die Fähigkeiten der Geräte Puls und Flex
    /// </summary>
    public partial class P3PulsFlexFunctions : P3Functions
    {

        #region Trend

        /// <summary>
        /// Nachkommastellen für Messwertspeicher-Messgrößen
        /// </summary>
        /// <param name="arg">Das Aufrufagument</param>
        /// <param name="mask">Bitmaske, die angibt, welche Messwert abgefragt wurde</param>
        /// <param name="UnitId">Die aktuelle Einheit des Cursors</param>
        /// <returns></returns>
        [DtmFunction("Nachkommastellen für Messwertspeicher-Messgrößen")]
        [UsedVariables("")]
        [UsedFunctions("FormatInfoSelectedDeviceUnit,FormatInfoScaling")]
        public override int TrendRecordedValuesFormatInfo(DtmMethodArgument arg, uint mask, int UnitId)
        {
            // Stays 3 whenever no case matches. The switch tests the whole mask for equality, so a
            // combined mask such as 0x03 (level and distance) falls through to 3, as do bits from
            // the list method like 0x800 or 0x2000.
            int dec = 3;    // Default ist 3 Nachkommastellen
            switch (mask)
            {
                // Level and distance take their precision from the unit currently selected at the
                // cursor, passed in as UnitId, rather than from a fixed count.
                case 0x01:  // Level
                case 0x02:  // Distance
                    dec = FormatInfoSelectedDeviceUnit(arg, UnitId);
                    break;
                case 0x04:  // Percent
                case 0x08:  // Scaled
                    dec = 2;    // 2 Stellen
                    break;
                case 0x20:  // Terminaltemperature
                    dec = 3;    // 3 Stellen
                    break;
                case 0x200:  // Volume
                    dec = 2;    // 2 Stellen
                    break;
                case 0x400:  // Massflow
                    dec = 1;    // 1 Stelle
                    break;
                // The first linearised scaled value hands the argument over unchanged. The next
                // three build copies that differ only in the fourth constructor value.
                case 0x10:  // %lin1 Scaled
                    dec = FormatInfoScaling(arg);
                    break;
                case 0x40:  // %lin2 Scaled
                    // Same fields as arg except the fourth constructor value, which is 1 here, 2
                    // for 0x80 and 3 for 0x100, so FormatInfoScaling works on the matching
                    // scaling.
                    dec = FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 1, arg.ParameterList));
                    break;
                case 0x80:  // %lin3 Scaled
                    dec = FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 2, arg.ParameterList));
                    break;
                case 0x100:  // %lin4 Scaled
                    dec = FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 3, arg.ParameterList));
                    break;
            }
            return dec;
        }

        /// <summary>
        /// Liste der aufzuzeichnenden Messwerte für Messwertspeicher
        /// </summary>
        /// <param name="arg">Das Aufrufagument</param>
        /// <returns>Die SelectionList</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsFlex,IsInterfaceApp,TrendRecordedValuesTextId,ZalvarenSubDeviceId.IsHartDevice,IsHartDevice,CurrentOutput2Visible")]
        [DDExportableList()]
        public override SelectionList TrendRecordedValuesList(DtmMethodArgument arg)
        {
            // The device type id is parsed once here. The same parsed data feeds the IsFlex and
            // IsHartDevice checks below, and its bus type decides the Profibus and Foundation
            // Fieldbus blocks.
            ZalvarenSubDeviceId typeData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes actBusType = typeData.BusType;

            // Übergabeschnittstelle
            SelectionList result = new SelectionList();
            // Every item value is a single bit, so a selection can combine several measured
            // values. Each value string is the decimal form of the mask passed to
            // TrendRecordedValuesTextId (for example "8192" is 0x2000), and the two must be kept
            // in step when items are added.
            result.BitEnum = true;
            result.Size = "2";  // 2 Zeilen

            // Flex devices in an interface application get six extra entries at the front of the
            // list. Item order matters because GetTrendRecordedValuesNames emits labels in list
            // order.
            if (P3Functions.IsFlex(typeData))
            {
                // Trend-Messwerte
                if (IsInterfaceApp(arg))
                {
                    // Übergabeschnittstelle
                    result.Items.Add(new SelctionListItem("8192", arg.Dictionary.Text(TrendRecordedValuesTextId(0x2000, arg))));
                    result.Items.Add(new SelctionListItem("16384", arg.Dictionary.Text(TrendRecordedValuesTextId(0x4000, arg))));
                    result.Items.Add(new SelctionListItem("4096", arg.Dictionary.Text(TrendRecordedValuesTextId(0x1000, arg))));
                    result.Items.Add(new SelctionListItem("2048", arg.Dictionary.Text(TrendRecordedValuesTextId(0x800, arg))));
                    result.Items.Add(new SelctionListItem("65536", arg.Dictionary.Text(TrendRecordedValuesTextId(0x10000, arg))));
                    result.Items.Add(new SelctionListItem("131072", arg.Dictionary.Text(TrendRecordedValuesTextId(0x20000, arg))));
                }
            }

            // Percent, scaled, distance and level, followed further down by volume (512) and mass
            // flow (1024), are added for every device type.
            result.Items.Add(new SelctionListItem("4", arg.Dictionary.Text(TrendRecordedValuesTextId(0x04, arg))));
            result.Items.Add(new SelctionListItem("8", arg.Dictionary.Text(TrendRecordedValuesTextId(0x08, arg))));
            result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text(TrendRecordedValuesTextId(0x02, arg))));
            result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text(TrendRecordedValuesTextId(0x01, arg))));

            if (typeData.IsHartDevice() || IsModbus(arg))   // IsHartDevice gilt auch für Modbus Geräte HartUnitList soll eingelesen werden für Pulsmikrowelle 766x Mod
                result.Items.Add(new SelctionListItem("16", arg.Dictionary.Text(TrendRecordedValuesTextId(0x10, arg))));

            result.Items.Add(new SelctionListItem("512", arg.Dictionary.Text(TrendRecordedValuesTextId(0x200, arg))));
            result.Items.Add(new SelctionListItem("1024", arg.Dictionary.Text(TrendRecordedValuesTextId(0x400, arg))));

            // Entry 262144 is the complement of the first block: it is added only for Flex devices
            // that are not in an interface application.
            if (P3Functions.IsFlex(typeData))
            {
                if (!IsInterfaceApp(arg))
                    result.Items.Add(new SelctionListItem("262144", arg.Dictionary.Text(TrendRecordedValuesTextId(0x40000, arg))));
            }

            // Nur für Profibus
            if (actBusType == ZalvarenSubDeviceId.BusTypes.pb)
            {
                // BusType holds a single value, so at most one of the Profibus and Foundation
                // Fieldbus blocks runs, and entries 64, 128 and 256 appear at most once.
                result.Items.Add(new SelctionListItem("64", arg.Dictionary.Text(TrendRecordedValuesTextId(0x40, arg))));
                result.Items.Add(new SelctionListItem("128", arg.Dictionary.Text(TrendRecordedValuesTextId(0x80, arg))));
                result.Items.Add(new SelctionListItem("256", arg.Dictionary.Text(TrendRecordedValuesTextId(0x100, arg))));
            }

            // Nur für Foundation Fieldbus
            if (actBusType == ZalvarenSubDeviceId.BusTypes.ff)
            {
                result.Items.Add(new SelctionListItem("64", arg.Dictionary.Text(TrendRecordedValuesTextId(0x40, arg))));
                result.Items.Add(new SelctionListItem("128", arg.Dictionary.Text(TrendRecordedValuesTextId(0x80, arg))));
                result.Items.Add(new SelctionListItem("256", arg.Dictionary.Text(TrendRecordedValuesTextId(0x100, arg))));
            }

            // Unlike entry 16, which also appears for Modbus, entry 32 is added only for HART
            // devices.
            if (typeData.IsHartDevice())
                result.Items.Add(new SelctionListItem("32", arg.Dictionary.Text(TrendRecordedValuesTextId(0x20, arg))));

            if (P3Functions.IsFlex(typeData) && typeData.IsHartDevice())
            {
                // Entry 524288 needs three conditions together: a Flex device, HART, and
                // CurrentOutput2Visible returning true.
                if (CurrentOutput2Visible(arg))
                    result.Items.Add(new SelctionListItem("524288", arg.Dictionary.Text(TrendRecordedValuesTextId(0x80000, arg))));
            }
            
            return result;
        }

        /// <summary>
        /// Gibt die Liste der Namen der ausgewählten Messwerte
        /// </summary>
        /// <param name="selection">Aktuell gewählte Messwerte</param>
        /// <param name="linebreaks">Mit Zeilenumbrüchen (wird in der Hilfe benutzt)</param>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>Name der gewählten Messwerte</returns>
        [DtmFunction("Liste der Namen der ausgewählten Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("TrendRecordedValuesList")]
        public override string GetTrendRecordedValuesNames(int selection, Boolean linebreaks, DtmMethodArgument arg)
        {
            // The list is rebuilt with the same argument, so the device-dependent filtering
            // matches what the selection offers. A selected bit whose item is not in the current
            // list contributes nothing.
            SelectionList list = TrendRecordedValuesList(arg);
            string names = "";
            for (int i = 0; i < list.Items.Count; i++)
            {
                // Each item is tested against the selection bits. For example, selection 5 (bits 4
                // and 1) matches item "4" first and item "1" later, giving "<percent label>,
                // <level label>". The output follows list order, not bit order, and selection 0
                // yields an empty string.
                if ((list.Items[i].NumValue & selection) != 0)
                {
                    // The separator goes only between names, never before the first. With
                    // linebreaks the separator becomes ", " followed by a newline.
                    if (names != "")
                    {
                        names += ", ";
                        if (linebreaks)
                            names += "\n";
                    }
                    names += list.Items[i].Label;
                }
            }
            return names;
        }

        /// <summary>
        /// Liste der Abtastraten für die Aufzeichnung der Trends
        /// </summary>
        /// <param name="arg">Das Aufrufagument</param>
        /// <returns>Die SelectionList</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public override SelectionList TrendSampleTimeList(DtmMethodArgument arg)
        {
            // Size limits the box to three rows visible without scrolling. Item values are sample
            // intervals in milliseconds.
            SelectionList result = new SelectionList();

            // Scrollbar für Listbox
            result.Size = "3";  // Es sind 3 Elemente ohne Scroller sichtbar

            // Nur für Pulsgeräte
            if (P3Functions.IsPuls(arg.Context.DeviceTypeId))
                result.Items.Add(new SelctionListItem("500", "500 ms"));

            // The 500 ms option above is offered only to Puls devices. From here on the list is
            // the same for every device, for example 21600000 ms = 6 × 3600 × 1000 for "6 h".
            result.Items.Add(new SelctionListItem("1000", "1 s"));
            result.Items.Add(new SelctionListItem("10000", "10 s"));
            result.Items.Add(new SelctionListItem("30000", "30 s"));
            result.Items.Add(new SelctionListItem("60000", "1 min"));
            result.Items.Add(new SelctionListItem("180000", "3 min"));
            result.Items.Add(new SelctionListItem("600000", "10 min"));
            result.Items.Add(new SelctionListItem("900000", "15 min"));
            result.Items.Add(new SelctionListItem("3600000", "1 h"));
            result.Items.Add(new SelctionListItem("21600000", "6 h"));
            result.Items.Add(new SelctionListItem("43200000", "12 h"));
            
            return result;
        }
        /// <summary>
        /// Liste der Abtastraten für die Aufzeichnung der Trends bei Echo-Kurven Speicher
        /// </summary>
        /// <param name="arg">Das Aufrufagument</param>
        /// <returns>Die SelectionList</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public override SelectionList TrendSampleTimeListForEchoStorage(DtmMethodArgument arg)
        {
            // This list holds the same kind of choices as TrendSampleTimeList but uses seconds,
            // not milliseconds, and has no sub-10-second entries.
            SelectionList result = new SelectionList();

            result.Size = "2";  // Es sind 2 Elemente ohne Scroller sichtbar

            // Values are seconds, for example 43200 s = 12 × 3600 for "12 h". Anything consuming
            // both lists must account for the different units.
            result.Items.Add(new SelctionListItem("10", "10 s"));
            result.Items.Add(new SelctionListItem("30", "30 s"));
            result.Items.Add(new SelctionListItem("60", "1 min"));
            result.Items.Add(new SelctionListItem("180", "3 min"));
            result.Items.Add(new SelctionListItem("600", "10 min"));
            result.Items.Add(new SelctionListItem("3600", "1 h"));
            result.Items.Add(new SelctionListItem("21600", "6 h"));
            result.Items.Add(new SelctionListItem("43200", "12 h"));

            return result;
        }

        /// <summary>
        /// Unit ode für Trend-Trigger
        /// </summary>
        /// <param name="arg">Das Aufrufagument</param>
        /// <returns>Einheitencode</returns>
        [DtmFunction("Unit Code für Trend-Trigger")]
        [UsedVariables("Trend_TriggeredValue,DeviceUnit,ScalingUnitSel,PA_FB1_OutScale_UnitCode,PA_FB2_OutScale_UnitCode,PA_FB3_OutScale_UnitCode,TemperatureUnit")]
        [UsedFunctions("UnitList.GetUnitCodeFromHart")]
        public override int TrendTriggerUnitCode(DtmMethodArgument arg)
        {
            // Result 0 is returned when the selector matches none of the values 0 to 10, or when
            // the variable the chosen case looks up does not exist.
            int result = 0;

            InstanceVariable iv;

            ZalvarenSubDeviceId subDeviceTypeData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes actBusType = subDeviceTypeData.BusType;
            // The triggered-value selector chooses where the unit comes from. Some cases copy a
            // unit variable of the device, while others translate a fixed HART unit code.
            switch (arg.Variables.GetVariable("Trend_TriggeredValue").ValueInt)
            {
                case 0: // Level
                case 1: // Distanz
                    iv = arg.Variables.GetVariable("DeviceUnit");
                    if (iv != null)
                        result = iv.ValueInt;
                    break;
                case 2: // Strom 1 Primärwert
                case 3: // Strom 2 Primärwert
                    // Fixed HART unit codes are passed through UnitList.GetUnitCodeFromHart
                    // together with the device type's unit table selection. Both current selectors
                    // yield the same code, and cases 5 and 9 work the same way with their own
                    // codes.
                    result = UnitList.GetUnitCodeFromHart(57, arg.Context.TypeData.UnitTableSelection);
                    break;
                case 4: // %lin
                    // Flex devices keep the scaling unit in a different variable than other
                    // devices, so the variable name is chosen by device family.
                    if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
                        iv = arg.Variables.GetVariable("Level_Scaling_ScalingUnit");
                    else
                        iv = arg.Variables.GetVariable("ScalingUnitSel");
                    if (iv != null)
                        result = iv.ValueInt;
                    break;
                case 5: // Percent
                    result = UnitList.GetUnitCodeFromHart(39, arg.Context.TypeData.UnitTableSelection);
                    break;
                case 6: // Profibus/Fieldbus Scaled1
                    // Only Profibus selects the PA_ variable. Any other bus type, including HART
                    // or Modbus, selects the FF_ variant. Cases 7 and 8 repeat this pattern for
                    // the second and third function blocks.
                    if (actBusType == ZalvarenSubDeviceId.BusTypes.pb)
                        iv = arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode");
                    else
                        iv = arg.Variables.GetVariable("FF_FB1_OutScale_UnitCode");
                    if (iv != null)
                        result = iv.ValueInt;
                    break;
                case 7: // Profibus/Fieldbus Scaled2
                    if (actBusType == ZalvarenSubDeviceId.BusTypes.pb)
                        iv = arg.Variables.GetVariable("PA_FB2_OutScale_UnitCode");
                    else
                        iv = arg.Variables.GetVariable("FF_FB2_OutScale_UnitCode");
                    if (iv != null)
                        result = iv.ValueInt;
                    break;
                case 8: // Profibus/Fieldbus Scaled3
                    if (actBusType == ZalvarenSubDeviceId.BusTypes.pb)
                        iv = arg.Variables.GetVariable("PA_FB3_OutScale_UnitCode");
                    else
                        iv = arg.Variables.GetVariable("FF_FB3_OutScale_UnitCode");
                    if (iv != null)
                        result = iv.ValueInt;
                    break;
                case 9: // Volumen
                    result = UnitList.GetUnitCodeFromHart(0x9c, arg.Context.TypeData.UnitTableSelection);
                    break;
                case 10:    // Elektroniktemperatur
                    // The electronics temperature uses the device's temperature unit variable
                    // directly.
                    iv = arg.Variables.GetVariable("TemperatureUnit");
                    if (iv != null)
                        result = iv.ValueInt;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Unit- Code für Trend-Trigger bei Echo-Kurvenspeicher
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>Einheitencode</returns>
        [DtmFunction("Unit Code für Trend-Trigger")]
        [UsedVariables("EchoStorage_TriggeredValue,DeviceUnit")]
        [UsedFunctions("UnitList.GetUnitCodeFromHart")]
        public override int TrendTriggerUnitCodeForEchoStorage(DtmMethodArgument arg)
        {
            // Only selector values 0 (level unit from DeviceUnit) and 1 (fixed HART code) produce
            // a unit. Any other value leaves 0.
            int result = 0;

            switch (arg.Variables.GetVariable("EchoStorage_TriggeredValue").ValueInt)
            {
                case 0: // Level
                    InstanceVariable iv = arg.Variables.GetVariable("DeviceUnit");
                    if (iv != null)
                        result = iv.ValueInt;
                    break;
                case 1: // Strom 1 Primärwert
                    result = UnitList.GetUnitCodeFromHart(57, arg.Context.TypeData.UnitTableSelection);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Setzt den UnitCode des Triggers für Echo-Kurvenspeicher
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        [DtmFunction("")]
        [UsedVariables("EchoStorage_TriggerUnit")]
        [UsedFunctions("TrendTriggerUnitCodeForEchoStorage")]
        public override void SetEchoStorageTriggerUnitCode(DtmMethodArgument arg)
        {
            // The trigger unit is stored in a variable, so it stays only as current as the last
            // call of this setter after the triggered value changed.
            arg.Variables.GetVariable("EchoStorage_TriggerUnit").ValueInt = TrendTriggerUnitCodeForEchoStorage(arg);
        }

        /// <summary>
        /// Setzt den UnitCode des Trend Triggers 
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        [DtmFunction("")]
        [UsedVariables("TrendTriggerUnit")]
        [UsedFunctions("TrendTriggerUnitCode")]
        public override void SetTrendTriggerUnitCode(DtmMethodArgument arg)
        {
            // Writes the code computed by TrendTriggerUnitCode into TrendTriggerUnit, which
            // therefore reflects the selector value at the time of this call.
            arg.Variables.GetVariable("TrendTriggerUnit").ValueInt = TrendTriggerUnitCode(arg);
        }

        /// <summary>
        /// Größer / Kleiner als für Trigger Werte
        /// </summary>
        /// <param name="iCondition">Testbedingung des Triggers(0: Fallende Flanke, 1: Steigende Flanke)</param>
        /// <returns></returns>
        [DtmFunction("Größer / Kleiner als für Trigger Werte")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string TriggerCondition(int iCondition)
        {
            // Only 0 maps to "<". Every other value, including negative ones, maps to ">".
            if (iCondition == 0)
                return "<";
            else
                return ">";
        }

        #endregion

        #region Konfigurationsseite

        /// <summary>
        /// Konfigurationsseite existiert für diesen Device-Type
        /// </summary>
        /// <param name="context">Der aktuelle Kontext</param>
        /// <returns>false wenn Konfigurationsseite nicht vorhanden ist</returns>
        [DtmFunction("Konfigurationsseite existiert für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("IsSR68,IsWL61,IsWLS61")]
        public override bool ConfigPageVisible(DtmContext context)
        {
            // Starts as visible, so measuring types other than Puls and Flex, and Flex bus types
            // not listed below, keep the configuration page.
            bool bResult = true;

            ZalvarenSubDeviceId subDeviceTypeData = new ZalvarenSubDeviceId(context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes actBusType = subDeviceTypeData.BusType;

            switch (subDeviceTypeData.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    // For Puls devices only these three subtypes hide the page. Every other Puls
                    // subtype keeps it.
                    if (IsSR68(context.DeviceTypeId) ||  // SR68
                        IsWL61(context.DeviceTypeId) || IsWLS61(context.DeviceTypeId))    // WL61 alle Typen
                    {
                        bResult = false;
                    }
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    switch (actBusType)
                    {
                        // The three HART variants set true explicitly, which matches the starting
                        // value.
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            bResult = true;
                            break;
                        // Profibus, Foundation Fieldbus and Modbus Flex devices have no
                        // configuration page.
                        case ZalvarenSubDeviceId.BusTypes.pb:
                        case ZalvarenSubDeviceId.BusTypes.ff:
                        case ZalvarenSubDeviceId.BusTypes.modbus:
                            bResult = false;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            return bResult;
        }

        #endregion

        #region Allgemeines

        /// <summary>
        /// Zur Kontrolle der SIL-Zulässigkeit bei  ParameterDownload müssen die OnlineParameter für 'FirmwareVersion,FirmwareVersionBoot' benutzt werden.
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        [DtmFunction("Zur Kontrolle der SIL-Zulässigkeit bei  ParameterDownload müssen die OnlineParameter für 'FirmwareVersion,FirmwareVersionBoot' benutzt werden.")]
        [UsedVariables("SubDeviceType")]
        [UsedFunctions(@"IsHartDevice")]
        public override bool CheckSilVersion(DtmMethodArgument arg)
        {
            // The subtype is parsed from the SubDeviceType variable rather than from the context's
            // device type id, so the result follows the configured subtype value.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            bool bIsSil21 = false;
            // Returns true only when three conditions all hold: the device type carries a SIL
            // approval, the subtype is HART, and it is the single Flex subtype tested below. Every
            // other measuring type leaves false.
            if (arg.Context.TypeData.ApprovalSil)
            {
                if (subDeviceId.IsHartDevice())
                {
                    switch (subDeviceId.MeasType)
                    {
                        case ZalvarenSubDeviceId.MeasuringTypes.puls:
                            bIsSil21 = false;
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.son:
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.flex:
                            // This is an exact string comparison against the variable's raw value,
                            // so a differently formatted subtype string does not match.
                            if (arg.Variables.GetVariable("SubDeviceType").ValueStr == "31181")
                                bIsSil21 = true;    // Nur bei Flex BA 6 4-20mA/HART Sil2/3
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                        case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.cap:
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.proTrac:
                            break;
                        default:
                            break;
                    }
                }
            }
            // The result drives CheckSilDownload. False means the SIL comparison there is skipped
            // and the download check passes.
            return bIsSil21;
        }

        /// <summary>
        /// Prüft ob das Gerät die Begrenzung auf SI-Einheiten unterstützt
        /// </summary>
        /// <param name="arg">Das Aufrufagument</param>
        /// <returns>true wenn SI-Einheiten unterstützt werden</returns>
        [DtmFunction("Prüft ob das Gerät die Begrenzung auf SI-Einheiten unterstützt")]
        [UsedVariables("UnitLimitation,FirmwareVersion")]
        [UsedFunctions("IsPuls")]
        public override bool CheckSiUnit(DtmMethodArgument arg)
        {
            bool bRet = false;
            // A missing UnitLimitation variable, or any value other than 2, returns false without
            // reading the firmware version.
            InstanceVariable iv = arg.Variables.GetVariable("UnitLimitation");
            if (iv != null)
            {
                if (iv.ValueInt == 2) // Nur SI-Einheiten
                {
                    DeviceVersionInfo fwV = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr, true);
                    // Puls devices additionally need their firmware version, parsed from the
                    // FirmwareVersion variable, to reach the composite threshold. Other device
                    // families pass on the limitation value alone.
                    if (P3Functions.IsPuls(arg.Context.DeviceTypeId))
                    {
                        if (fwV.Composite >= 4050000) // ab Firmware V4.5
                            bRet = true;
                    }
                    else    // Flex-Geräte können unabhängig von der Version SI-Einheiten darstellen
                        bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Prüft ob Bedingung für Download erfüllt ist: SIL DTM == SIL Device
        /// </summary>
        /// <param name="arg">Das AUfrufargument</param>
        /// <returns>true wenn SIL OK</returns>
        [DtmFunction("Prüft ob Bedingung für Download erfüllt ist: SIL DTM == SIL Device")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("CheckSilVersion")]
        public override bool CheckSilDownload(DtmMethodArgument arg)
        {
            // Passes by default. It fails only when CheckSilVersion reports a SIL-relevant subtype
            // and the device's online SIL value differs from ApprovalSil, for example online 1
            // against a configured 0.
            bool bRet = true;

            if (CheckSilVersion(arg) == true)
            {
                if (arg.Context.OnlineInfo.SilDevice != arg.Variables.GetVariable("ApprovalSil").ValueInt)
                {
                    bRet = false;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Texte die für die SIL2 Prüfung (SilCheck) benutzt werden
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>Die Texte die vom DTM für die SIL2 Prüfung benutzt werden</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VerifyTexte GetSilText(DtmMethodArgument arg)
        {
            // The label file is located under the DTM's install path in an "xml" folder, read as
            // UTF-8 and cast to VerifyTexte. Each call reads and deserializes the file again.
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VerifyTexte texte = (ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VerifyTexte)ZALVAREN.EddDtmSuite.GenericSerialization.ReadObjectFromXml(
                            System.IO.Path.Combine(
                            arg.Context.DtmPath,
                            System.IO.Path.Combine("xml", "SilLabels_FlexG3.xml")),
                            System.Text.Encoding.UTF8,
                            typeof(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VerifyTexte));

            return texte;
        }

        #endregion

        #region Anwendungsparameter

        /// <summary>
        /// Anwendungsparameter sperren wenn ServiceFlag gesetzt ist
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>true wenn nicht gesperrt</returns>
        [DtmFunction("Anwendungsparameter sperren wenn ServiceFlag gesetzt ist")]
        [UsedVariables("ApplicationLocked")]
        [UsedFunctions("")]
        public bool ApplicationNotLocked(ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument arg)
        {
            // Only the value 0 counts as unlocked. Any nonzero ApplicationLocked value locks the
            // application parameters.
            return (arg.Variables.GetVariable("ApplicationLocked").ValueInt == 0);
        }

        #endregion

        #region Anwendung

        /// <summary>
        /// Ob Messstoffart sichtbar ist, das ist in bei Grenzflächenanwendung nicht der Fall 
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>true wenn sichtbar</returns>
        [DtmFunction("")]
        [UsedVariables("ProbetypePulsRadar")]
        [UsedFunctions("")]
        public bool MediumTypeVisible(ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument arg)
        {
            // Probe type value 3 hides the medium type. Every other probe type shows it.
            bool bRet = arg.Variables.GetVariable("ProbetypePulsRadar").ValueInt != 3;
            return bRet;
        }

        /// <summary>
        /// Sichtbarkeit des Gefäßtyps
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>true wenn sichtbar</returns>
        [DtmFunction("")]
        [UsedVariables("ProbetypePulsRadar,MediumType")]
        [UsedFunctions("")]
        public bool ApplicationTypeLiquidsVisible(DtmMethodArgument arg)
        {
            bool bRet = false;
            // Both conditions must hold: the probe type is not 3, and MediumType is 0 (liquid).
            // This method alone does not check the device family.
            if (arg.Variables.GetVariable("ProbetypePulsRadar").ValueInt != 3) // Kein Trennschicht
            {
                bRet = arg.Variables.GetVariable("MediumType").ValueInt == 0;
            }
            return bRet;
        }

        /// <summary>
        /// Sichtbarkeit des Gefäßtyps Flüssiggefäße bei FLEX
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>true wenn sichtbar</returns>
        [DtmFunction("")]
        [UsedVariables("MediumType")]
        [UsedFunctions("")]
        public bool ApplicationTypeLiquidsFlexVisible(DtmMethodArgument arg)
        {
            // Shown only for MediumType 0. The solids counterpart below uses MediumType 1, so at
            // most one of the two is visible at a time.
            return (arg.Variables.GetVariable("MediumType").ValueInt == 0);
        }

        /// <summary>
        /// Gefäßtyp Schüttgefäße bei FLEX
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>true wenn sichtbar</returns>
        [DtmFunction("")]
        [UsedVariables("MediumType")]
        [UsedFunctions("")]
        public bool ApplicationTypeSolidsFlexVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("MediumType").ValueInt == 1);
        }

        /// <summary>
        /// Sichtbarkeit der Eigenschaften für Flüssigkeiten
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>true wenn sichtbar</returns>
        [DtmFunction("Sichtbarkeit der Eigenschaften Medium (nicht bei Trennschicht)")]
        [UsedVariables("MediumType,ApplicationTypeLiquids")]
        [UsedFunctions("IsInterfaceApp")]
        public bool MediumLiquid(DtmMethodArgument arg)
        {
            bool bRet = false;
            // Flex devices apply extra conditions: no interface application, liquid medium, and an
            // application type other than 4. Other devices only need MediumType 0.
            if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
            {
                if (!IsInterfaceApp(arg))
                {
                    if (arg.Variables.GetVariable("MediumType").ValueInt == 0)
                    {
                        if (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt != 4)
                            bRet = true;
                    }
                }
            }
            else
            {
                // For non-Flex devices neither the interface application nor
                // ApplicationTypeLiquids is consulted.
                if (arg.Variables.GetVariable("MediumType").ValueInt == 0)
                    bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Auswahl des Schüttguts
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>true wenn sichtbar</returns>
        [DtmFunction("Auswahl des Schüttguts")]
        [UsedVariables("MediumType,ApplicationTypeSolids")]
        [UsedFunctions("IsInterfaceApp")]
        public bool MediumSolid(DtmMethodArgument arg)
        {
            bool bRet = false;
            if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
            {
                // Mirrors MediumLiquid for solids. On Flex devices it requires no interface
                // application, MediumType 1, and ApplicationTypeSolids other than 2.
                if (!IsInterfaceApp(arg))
                {
                    if (arg.Variables.GetVariable("MediumType").ValueInt == 1)
                    {
                        if (arg.Variables.GetVariable("ApplicationTypeSolids").ValueInt != 2)
                            bRet = true;
                    }
                }
            }
            else
            {
                // For non-Flex devices, MediumType 1 alone is enough.
                if (arg.Variables.GetVariable("MediumType").ValueInt == 1)
                    bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Sichtbarkeit von Oberem Bezugspunkt für Flüssigkeiten
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>true wenn sichtbar</returns>
        [DtmFunction("")]
        [UsedVariables("ApplicationTypeLiquids,ProbetypePulsRadar")]
        [UsedFunctions("MediumLiquid")]
        public bool VesselTopLiquidsVisible(DtmMethodArgument arg)
        {
            // Visibility starts from MediumLiquid and can only be cleared afterwards. For example,
            // a liquid medium with application type 6 ends as false.
            bool bRet = MediumLiquid(arg);
            switch (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt)
            {
                case 5: // Speicherbehälter
                case 6: // Offenes Gewässer
                case 7: // Abwasserteich/Rechenanlage
                case 8: // Messstelle
                case 9: // Mischbecken
                case 10: // Pumpstation
                case 11:
                    bRet = false;
                    break;
                default:
                    break;
            }

            // Probe type 3 hides the upper reference point regardless of medium or application
            // type.
            if (arg.Variables.GetVariable("ProbetypePulsRadar").ValueInt == 3)
                bRet = false;

            return bRet;
        }

        /// <summary>
        /// Sichtbarkeit von Unterem Bezugspunkt für Schüttgüter
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>true wenn sichtbar</returns>
        [DtmFunction("")]
        [UsedVariables("ApplicationTypeSolids")]
        [UsedFunctions("MediumSolid")]
        public bool VesselBottomSolidsVisible(DtmMethodArgument arg)
        {
            // Starts from MediumSolid and is cleared only for solids application type 3. Every
            // other type keeps MediumSolid's result.
            bool bRet = MediumSolid(arg);
            switch (arg.Variables.GetVariable("ApplicationTypeSolids").ValueInt)
            {
                case 3: // Silo/Bunker
                    bRet = false;
                    break;
                default:
                    break;
            }
            return bRet;
        }

        /// <summary>
        /// Sichtbarkeit des unteren Messpunkts im Beruhigungsrohr
        /// </summary>
        /// <param name="arg">Das Aufrufragument</param>
        /// <returns>true wenn sichtbar</returns>
        [DtmFunction("")]
        [UsedVariables("ProbetypePulsRadar")]
        [UsedFunctions("")]
        public bool VesselHeightMeasureEndVisible(DtmMethodArgument arg)
        {
            bool bRet = true;
            // This is the exact inverse of SensorlengthVisible: probe type 3 shows the sensor
            // length and hides this point, and any other probe type does the reverse.
            if (arg.Variables.GetVariable("ProbetypePulsRadar").ValueInt == 3)
            {
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Sichtbarkeit der Sensorlänge
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>true wenn sichtbar</returns>
        [DtmFunction("")]
        [UsedVariables("ProbetypePulsRadar")]
        [UsedFunctions("")]
        public bool SensorlengthVisible(DtmMethodArgument arg)
        {
            // True only for probe type value 3.
            bool bRet = arg.Variables.GetVariable("ProbetypePulsRadar").ValueInt == 3;
            return bRet;
        }

        #endregion

        #region Abgleich

        /// <summary>
        /// Überprüfung auf Grenzwerte für Max.- Abgleich 
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>true wenn das Element gültig ist</returns>
        [DtmFunction("Überprüfung auf Grenzwerte für Max.- Abgleich")]
        [UsedVariables("AdjustMaxPhysical,AdjustMinPhysical,Level_AdjustmentData_MaxPhysicalValue,Level_AdjustmentData_MinPhysicalValue,ApprovalWhg,SubDeviceType,DeviceUnit")]
        [UsedFunctions("IsPuls,IsFlex")]
        public bool ValidationCheckAdjustMaxRange(DtmMethodArgument arg)
        {
            // In der Routine geht's schon los mit der Verarbeitung
            // Dazu muss erst geprüft werden auf welchem Gerät wird angesprochen
            if (P3Functions.IsPuls(arg.Context.DeviceTypeId))
                return ValidationCheckAdjustMaxRange(arg, "AdjustMaxPhysical", "AdjustMinPhysical");

            else if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
                return ValidationCheckAdjustMaxRange(arg, "Level_AdjustmentData_MaxPhysicalValue", "Level_AdjustmentData_MinPhysicalValue");

            // Devices that are neither Puls nor Flex are accepted without any range check. The two
            // families differ only in the variable names handed to the shared check.
            return true;
        }

        /// <summary>
        /// Überprüfung auf Grenzen für den Max.-Abgleich, bei Interface-Applikation
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>true wenn das Element gültig ist</returns>
        [DtmFunction("Überprüfung auf Grenzwerte für Max.- Abgleich")]
        [UsedVariables("Interface_AdjustmentData_MinPhysicalValue,Interface_AdjustmentData_MaxPhysicalValue")]
        [UsedFunctions("IsFlex,ValidationCheckAdjustMaxRange")]
        public bool ValidationCheckAdjustMaxRangeInterface(DtmMethodArgument arg)
        {
            // In der Routine geht's schon los mit der Verarbeitung
            // Dazu muss erst geprüft werden auf welchem Gerät wird angesprochen
            if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
                return ValidationCheckAdjustMaxRange(arg, "Interface_AdjustmentData_MaxPhysicalValue", "Interface_AdjustmentData_MinPhysicalValue");

            // Only Flex devices run the interface adjustment check. Any other device passes
            // unchecked.
            return true;
        }

        /// <summary>
        /// Überprüfung auf Grenzen für den Max.-Abgleich
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>true wenn das Element gültig ist</returns>
        [DtmFunction("Überprüfung auf Grenzwerte für Max.- Abgleich")]
        [UsedVariables("DeviceUnit,ApprovalWhg,SubDeviceType")]
        [UsedFunctions("RangeChecker.CheckRanges")]
        private bool ValidationCheckAdjustMaxRange(DtmMethodArgument arg, string varName_AdjustMaxPhysical, string varName_AdjustMinPhysical)
        {
            // The value in the min variable is the comparison value. The max name identifies the
            // parameter definition for the range check and the variable whose status is set. The
            // entered value itself comes from arg.ValueToCheck.
            double CompareToValue = arg.Variables.GetVariable(varName_AdjustMinPhysical).ValueDbl;
            double checkValueCm = 0;
            // da der zu testende Wert immer in Geräteeinheit ist, muss auch hier in Gerätheinheit geprüft werden
            UnitList un = new UnitList(arg.Context.TypeData.UnitTableSelection);

            bool result = true;
            try
            {
                // An unparsable entry sets result to false. The range check and the WHG check are
                // then skipped, and the method ends in the failure branch, which marks the
                // variable validModified.
                checkValueCm = DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                result = false;
            }

            if (result == true)
            {
                ZALVAREN.EddDtmSuite.Runtime.RangeChecker check = new ZALVAREN.EddDtmSuite.Runtime.RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                // The range check runs against the parameter definition of the max variable. The
                // parsed number is passed back as a string via ToString.
                result = check.CheckRanges(arg.ParameterList.Items.GetItemByName(varName_AdjustMaxPhysical), checkValueCm.ToString());
                // An entry equal to the min value is rejected with text 3608 even if the range
                // check passed. This return happens before any status is set, so the variable's
                // status stays as it was.
                if (CompareToValue == checkValueCm)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608");
                    return false;
                }
            }

            // 2046:Wert für Max.-Abgleich muss größer als Min.-Abgleich sein!
            if (result == true && arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                // This extra check runs only for WHG approval value 1 and only after the earlier
                // checks passed. The subtype is parsed from the SubDeviceType variable.
                ZalvarenSubDeviceId subDeviceTypeData = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
                switch (subDeviceTypeData.MeasType)
                {
                    // Only the Puls measuring type compares the entry with the min value here and
                    // may reject it with text 2046. Flex and all other types pass through
                    // unchanged.
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                        // Prüfung soll nur bei PULS WHG (SiL Geräte) gemacht werden
                        if (checkValueCm >= CompareToValue)
                        {
                            arg.OutParameter = arg.Dictionary.Text("2046");
                            return false;
                        }
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        break;
                    default:
                        break;
                }
            }

            if (result == true)
            {
                // A fully accepted entry marks the max variable allDataLoaded.
                arg.Variables.GetVariable(varName_AdjustMaxPhysical).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                return (true);
            }
            else
            {
                // Any failure, whether a parse error or a failed range check, marks the max
                // variable validModified before the method returns false.
                arg.Variables.GetVariable(varName_AdjustMaxPhysical).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                // Abgleichbereich MAX anzeigen
                // (Max- und Min-Ausgabe verändert sich)
                ZalvarenSubDeviceId subDeviceTypeData = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                // This branch parses the device type id from the context, not from the
                // SubDeviceType variable used above. A range message is built only for the three
                // pressure measuring types, and other types return false with no message set here.
                switch (subDeviceTypeData.MeasType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        {
                            double Max = 0;
                            double Min = 0;

                            Parameter prm = arg.ParameterList.Items.GetItemByName(varName_AdjustMaxPhysical);
                            // The bounds are read as strings from the RangeMin and RangeMax
                            // properties of the max parameter's definition, then parsed to
                            // doubles.
                            Max = DoubleParse((string)prm.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
                            Min = DoubleParse((string)prm.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "100.0"));

                            int newHartUnit = un.GetHartUnit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
                            // Both bounds are converted from HART unit code 45 to the HART unit
                            // matching the DeviceUnit variable, looked up through the unit list
                            // built for the device type's unit table.
                            Max = UnitConversionTable.ConvertUnit(Max, 45, newHartUnit);
                            Min = UnitConversionTable.ConvertUnit(Min, 45, newHartUnit);
                            // Each bound is formatted with at most three decimals and the two are
                            // joined with "...". For example, 1.5 and 2.34567 become
                            // "1.5...2.346", inserted into text author_sId_31.
                            arg.OutParameter = arg.Dictionary.Text("author_sId_31", string.Format("{0:0.###}", Max) + "..." + string.Format("{0:0.###}", Min));
                        }
                        break;
                    default:
                        break;
                }

                return (false);
            }

        }

        /// <summary>
        /// Überprüfung auf Grenzwerte für Min.- Abgleich 
        /// </summary>
        /// <param name="arg">Das Aufrufargument</param>
        /// <returns>true wenn das Element gültig ist</returns>
        [DtmFunction("Überprüfung auf Grenzwerte für Min.- Abgleich")]
        [UsedVariables("AdjustMaxPhysical,AdjustMinPhysical,Level_AdjustmentData_MinPhysicalValue,Level_AdjustmentData_MaxPhysicalValue,ApprovalWhg,SubDeviceType,DeviceUnit")]
        [UsedFunctions("IsPuls,IsFlex")]
        public bool ValidationCheckAdjustMinRange(DtmMethodArgument arg)
        {
            // In der Routine geht's schon los mit der Verarbeitung
            // Dazu muss erst geprüft werden auf welchem Gerät wird angesprochen
            if (P3Functions.IsPuls(arg.Context.DeviceTypeId))
                return ValidationCheckAdjustMinRange(arg, "AdjustMaxPhysical", "AdjustMinPhysical");

            else if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
                return ValidationCheckAdjustMinRange(arg, "Level_AdjustmentData_MaxPhysicalValue", "Level_AdjustmentData_MinPhysicalValue");

            // Devices that are neither Puls nor Flex pass without checking. For both families, the
            // variable names are handed over max first and min second, the same order as in the
            // max check.
            return true;
        }

        #endregion

    }
}
