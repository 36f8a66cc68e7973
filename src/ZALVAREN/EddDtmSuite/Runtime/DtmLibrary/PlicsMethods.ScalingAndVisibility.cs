/*
 * Supplies the condition, list and post-edit functions that the DTM runtime calls by name for
 * these devices. Most take a DtmMethodArgument, read device identity from arg.Context.DeviceTypeId
 * through ZalvarenSubDeviceId and read values through arg.Variables, then return a visibility or
 * enable flag, a text or label id, a unit, or a SelectionList. The post-edit handlers write
 * results back into instance variables and set their status or modified marks. Some functions are
 * built on others: the trend-selection lookup inverts the parameter mapping, the read-only check
 * negates the visibility check, and the flow-unit functions share FlowUnitGroupSel. The attributes
 * on each function declare which variables and functions it depends on.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    ///   Contains all DTM Functions for plics Devices (DtmSupportNewLib)
    /// </summary>
    public partial class PlicsMethods : DtmMethodsBase
    {
        #region ################################# generic Functions ##################################

        /// <summary>
        /// Decides whether the medium-type setting is shown. A null argument counts as visible.
        /// Device type number "67" always hides it. Device type number "66" hides it only when an
        /// AntennaType variable exists and holds 5. Every other device is visible.
        /// </summary>
        [DtmFunctionAttribute("Anwendung Füllguttyp bei FLEX")]
        [UsedVariables("AntennaType")]
        [UsedFunctions("")]
        public bool AnwFlexMediumTypeVisible(DtmMethodArgument arg)
        {
            if (arg == null) return true;
            // The device type number is compared as a string, so "67" and "066" are different
            // values.
            ZalvarenSubDeviceId gevDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            if (gevDevice.DeviceTypeNo == "67") // VEGASWING 67
            {
                return false;
            }

            if (gevDevice.DeviceTypeNo == "66") // VEGACAL 66
            {
                // If AntennaType is missing, GetVariable gives null and the check below is
                // skipped, so the setting stays visible on a "66" device.
                InstanceVariable instVarAntennaType = arg.Variables.GetVariable("AntennaType");

                if (instVarAntennaType != null)
                {
                    if (instVarAntennaType.ValueInt == 5)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the exact inverse of AnwFlexMediumTypeVisible, so the setting is editable
        /// exactly where it is visible. A null argument therefore gives false, meaning not
        /// read-only.
        /// </summary>
        [DtmFunctionAttribute("Anwendung Füllguttyp bei FLEX")]
        [UsedVariables("")]
        [UsedFunctions("AnwFlexMediumTypeVisible")]
        public bool AnwFlexMediumTypeReadOnly(DtmMethodArgument arg)
        {
            return !AnwFlexMediumTypeVisible(arg);
        }


        /// <summary>
        /// Shows the Bluetooth warning note only while the PIN value is 0; any other value hides
        /// it. The lookup uses the name "Pin" as written in the call.
        /// </summary>
        [DtmFunctionAttribute("Sichtbarkeit der Notiz für Bluetooth-Warnung")]
        [UsedVariables("PIN")]
        [UsedFunctions("")]
        public bool BluetoothWarningVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("Pin").ValueInt == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Allows the backlight setting when the power-supply hardware value is 1 or more, and also
        /// when the variable does not exist. A value of 0 or a negative value blocks it.
        /// </summary>
        [DtmFunctionAttribute("Hintergrundbeleuchtung zur Bedienung freigeben")]
        [UsedVariables("PowerSupplyHw")]
        [UsedFunctions("")]
        public bool EnableBacklightSel(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("PowerSupplyHw") == null) return true;

            // ValueStr is parsed with int.Parse, so a non-numeric or empty string throws
            // FormatException instead of returning false. For example, "2" parses to 2 and enables
            // the setting.
            int pwsupply = int.Parse(arg.Variables.GetVariable("PowerSupplyHw").ValueStr);
            if (pwsupply >= 1) return true;

            return false;
        }

        /// <summary>
        /// Trend mode "0" and "2" enable the time-grid settings. Together with
        /// GTrendModusMesswertdifferenz, "2" enables both groups, "0" only the time grid, "1" only
        /// the value difference, and any other string neither.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("TrendModeSel")]
        [UsedFunctions("")]
        public bool GTrendModusZeitraster(DtmMethodArgument arg)
        {
            string nTimeMeasValModeSel = arg.Variables.GetVariable("TrendModeSel").ValueStr;
            // The match is on exact strings, so a value such as " 0" or "00" does not enable
            // anything.
            return nTimeMeasValModeSel == "0" || nTimeMeasValModeSel == "2";
        }

        /// <summary>
        /// Mirror of GTrendModusZeitraster: trend mode "1" or "2" enables the value-difference
        /// settings.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("TrendModeSel")]
        [UsedFunctions("")]
        public bool GTrendModusMesswertdifferenz(DtmMethodArgument arg)
        {
            string nTimeMeasValModeSel = arg.Variables.GetVariable("TrendModeSel").ValueStr;
            return nTimeMeasValModeSel == "1" || nTimeMeasValModeSel == "2";
        }


        /// <summary>
        /// Maps one trend selection index to three device parameters. The parameters are passed by
        /// reference and are written only for the listed indices. An unlisted index (10, 15, 16, 18
        /// and up), or a bus-dependent index on a non-matching bus, leaves all three exactly as the
        /// caller passed them, so callers must initialise them first.
        /// </summary>
        [DtmFunctionAttribute("Ermittelt die 3 Parameter für die Messwertauswahl des Gerätetrends")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void GetDeviceTrendModeParameterForSelection(int selection, ref int trendMeasValNr,
            ref int trendMeasValSelect, ref int trendValueSel, DtmContext context )
        {
            switch (selection)
            {
                // Each case writes trendValueSel, trendMeasValNr and trendMeasValSelect. For
                // example, selection 3 gives (3, 18, 3) and selection 0 gives (0, 1, 2).
                case 0: // Füllstand, Ablage absolut, PV
                    trendValueSel     = 0;
                    trendMeasValNr    = 1;
                    trendMeasValSelect= 2;
                    break;
                case 1: // Sicherheitsabstand, Ablage absolut, PV
                    trendValueSel = 1;
                    trendMeasValNr = 1;
                    trendMeasValSelect = 2;
                    break;
                case 2: // Messrate (MeasRateOutput), Ablage absolut, PV
                    trendValueSel = 2;
                    trendMeasValNr = 1;
                    trendMeasValSelect = 2;
                    break;
                case 3: // ELSO, Ablage absolut, SV1
                    trendValueSel = 3;
                    trendMeasValNr = 18;
                    trendMeasValSelect = 3;
                    break;
                // Cases 6, 8 and 9 only write values on a bus of type ff, and case 12 only on pb.
                // These cases are also the only places besides case 11 where context is
                // dereferenced, so a null context throws only for selections 6, 8, 9, 11 and 12.
                case 6: // Druck, Ablage absolut, PV (nur bei FF verfügbar)
                    // A new ZalvarenSubDeviceId is built from the context on every call in these
                    // cases; the decoded device id is not kept between calls.
                    if (new ZalvarenSubDeviceId(context.DeviceTypeId).BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    {    
                        trendValueSel = 3;
                        trendMeasValNr = 1;
                        trendMeasValSelect = 2;
                    }
                    break;
                case 12: // Druck, Ablage absolut, PV (nur bei ProfiBus verfügbar)
                    if (new ZalvarenSubDeviceId(context.DeviceTypeId).BusType == ZalvarenSubDeviceId.BusTypes.pb)
                    {
                        trendValueSel = 3;
                        trendMeasValNr = 1;
                        trendMeasValSelect = 2;
                    }
                    break;
                case 8: // Elektroniktemperatur, Ablage absolut, PV (nur bei FF verfügbar)
                    if (new ZalvarenSubDeviceId(context.DeviceTypeId).BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        trendValueSel = 3;
                        trendMeasValNr = 2;
                        trendMeasValSelect = 2;
                    }
                    break;
                case 9: // Hochfrequenzkapazität, Ablage absolut, PV (nur bei FF verfügbar)
                    if (new ZalvarenSubDeviceId(context.DeviceTypeId).BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        trendValueSel = 3;
                        trendMeasValNr = 3;
                        trendMeasValSelect = 2;
                    }
                    break;
                // Case 11 always sets trendValueSel to 3. Only trendMeasValNr depends on the
                // measuring type: son and the three bar types get 3, while cap and every other
                // type get 2. trendMeasValSelect is 2 in all branches.
                case 11: // Temperatur, Ablage absolut, PV
                    trendValueSel = 3;

                    switch (new ZalvarenSubDeviceId(context.DeviceTypeId).MeasType)
                    {
                        case ZalvarenSubDeviceId.MeasuringTypes.son:    // prosonic M produkt-temp
                        case ZalvarenSubDeviceId.MeasuringTypes.barRel: // prosonic M produkt-temp
                        case ZalvarenSubDeviceId.MeasuringTypes.barAbs: // prosonic M produkt-temp
                        case ZalvarenSubDeviceId.MeasuringTypes.barDif: // prosonic M produkt-temp
                            trendMeasValNr = 3;
                            trendMeasValSelect = 2;
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.cap: // vegacap sensor-temp
                            trendMeasValNr = 2;
                            trendMeasValSelect = 2;
                            break;
                        // The cap branch and the default branch write identical values.
                        default: // andere Geräte:  sensor-temp
                            trendMeasValNr = 2;
                            trendMeasValSelect = 2;
                            break;
                    }
                    break;
                case 7:
                    trendValueSel = 4; // Stufe: Zeitraster
                    trendMeasValNr = 1;
                    trendMeasValSelect = 2;
                    break;
                case 13:
                    trendValueSel = 0; // Stufe: Zeitraster
                    trendMeasValNr = 3;
                    trendMeasValSelect = 2;
                    break;
                case 14:
                    trendValueSel = 4; // Stufe: Zeitraster
                    trendMeasValNr = 3;
                    trendMeasValSelect = 2;
                    break;
                case 4:
                    trendValueSel = 0;
                    trendMeasValNr = 2; //P19 OutParam_SCM
                    trendMeasValSelect = 3;
                    break;
                case 5:
                    trendValueSel = 0;
                    trendMeasValNr = 2; //P19 OutParam_TCM
                    trendMeasValSelect = 2;
                    break;
                // Selection 17 is the only case where trendValueSel takes a value other than 0 to
                // 4.
                case 17:
                    trendValueSel = 17;
                    trendMeasValNr = 1; //P19 OutParam_SCM
                    trendMeasValSelect = 2;
                    break;

            }
        }


        /// <summary>
        /// Finds the selection index whose mapping produces the given triple by trying indices 0 to
        /// 254 in order and stopping at the first match. Example: (trendMeasValNr 18,
        /// trendMeasValSelect 3, trendValueSel 3) fails for i = 0 to 2 and matches at i = 3, so 3
        /// is returned.
        /// </summary>
        [DtmFunctionAttribute("Ermittelt Messwertauswahl des Gerätetrends ensprechend den 3 Parametern (Umkehrfunktion von GetDeviceTrendModeParameterForSelection)")]
        [UsedVariables("")]
        [UsedFunctions("GetDeviceTrendModeParameterForSelection")]
        public int GetDeviceTrendModeSelectionForParameter(int trendMeasValNr, int trendMeasValSelect, int trendValueSel, DtmContext context )
        {
            // 0 is returned both when selection 0 matches and when nothing matches, so a caller
            // cannot tell the two apart from the result.
            int selection = 0;
            // The temporaries are not reset between iterations. An index the mapping skips keeps
            // the previous index's values, but those values were already tested one step earlier,
            // so carried-over values never create a new, later match.
            int temp1 = 0, temp2 = 0, temp3 = 0;

            for (int i=0; i<255; i++)
            {
                // The ref order matches the callee's parameter order: temp1 receives
                // trendMeasValNr, temp2 trendMeasValSelect and temp3 trendValueSel.
                GetDeviceTrendModeParameterForSelection(i, ref temp1, ref temp2, ref temp3,context);

                // When two indices produce the same triple, the lower index wins. For example, on
                // a bus of type ff, selection 11 on a default device gives (2, 2, 3), the same as
                // selection 8, so it reads back as 8.
                if (temp1 == trendMeasValNr &&
                    temp2 == trendMeasValSelect &&
                    temp3 == trendValueSel)
                {
                    selection = i;
                    break;
                }
            }

            return selection;
        }

        /// <summary>
        /// The device trend is visible for everything except a relative or absolute bar device with
        /// device type number "150" whose firmware composite version is below 1010000.
        /// </summary>
        [DtmFunctionAttribute("Gerätetrend bei Well5x erst ab Version 1.10 freigeben")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool GTrendVisible(DtmMethodArgument arg)
        {
            bool isVisible = true;

            ZalvarenSubDeviceId gevDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes gevMeasType = gevDevice.MeasType;

            switch( gevMeasType )
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barRel: 
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs: 
                    // The firmware check runs only inside this branch, so FirmwareVersion is read
                    // only for this one device type. A missing variable would make GetVariable
                    // return null before ValueStr is accessed.
                    if (gevDevice.DeviceTypeNo == "150") // VEGAWELL 150
                    {
                        // Firmtware Version ablesen
                        DeviceVersionInfo versionInfo = new DeviceVersionInfo( arg.Variables.GetVariable("FirmwareVersion").ValueStr );
                        // DeviceVersionInfo turns the version string into a single number,
                        // Composite. The trend is shown only when that number is 1010000 or more.
                        isVisible = ( versionInfo.Composite >= 1010000 );      
                    }
                break;
            }           

            return isVisible;
        }

        /// <summary>
        /// Selections "0" and "1" show the distance field and "2" shows the range fields;
        /// StoersignalRangeVisible covers "2". Selection "3" shows neither, although the action is
        /// still enabled for it.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("FalseSignalFunctionSel")]
        [UsedFunctions("")]
        public virtual bool StoersignalDistanceVisible(DtmMethodArgument arg)
        {
            string nFalseSignalFunctionSel = arg.Variables.GetVariable("FalseSignalFunctionSel").ValueStr;
            return (nFalseSignalFunctionSel == "0" || nFalseSignalFunctionSel == "1");
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("FalseSignalFunctionSel")]
        [UsedFunctions("")]
        public virtual bool StoersignalRangeVisible(DtmMethodArgument arg)
        {
            string nFalseSignalFunctionSel = arg.Variables.GetVariable("FalseSignalFunctionSel").ValueStr;
            return nFalseSignalFunctionSel == "2";
        }

        /// <summary>
        /// Enables the false-signal action for selections "0" to "3". These are the same four
        /// values FalseSignalQuestionText maps to texts.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("FalseSignalFunctionSel")]
        [UsedFunctions("")]
        public virtual bool StoerAusblendungActionEnabled(DtmMethodArgument arg)
        {
            string gbPhysikDev = arg.Variables.GetVariable("FalseSignalFunctionSel").ValueStr;
            return (gbPhysikDev == "0" || gbPhysikDev == "1" || gbPhysikDev == "2" || gbPhysikDev == "3");
        }

        /// <summary>
        /// Picks the confirmation text for the chosen false-signal action from the dictionary.
        /// Unlike the other methods here, it receives the variables and dictionary directly instead
        /// of a DtmMethodArgument. Values outside 0 to 3 return an empty string.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("FalseSignalFunctionSel")]
        [UsedFunctions("")]
        public string FalseSignalQuestionText(InstanceVariables devData, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
        {
            string locQuestionText = "";

            switch (devData.GetVariable("FalseSignalFunctionSel").ValueInt)
            {
                case 0: // Store action: Test false signal
                    locQuestionText = dictionary.Text("jdoe_sId_268"); // Always do 'new test for its presence'
                    break;
                case 1: // Store action: Delete n.th False Wave
                    locQuestionText = dictionary.Text("jdoe_sId_267"); // Delete only this false signal
                    break;
                case 2: // Store action: Delete range
                    locQuestionText = dictionary.Text("jdoe_sId_266"); // Delete all false signals in this range
                    break;
                case 3: // Store action: get False Wave Curve
                    locQuestionText = dictionary.Text("jdoe_sId_265"); // Measure false signal curve
                    break;
                default:
                    break;
            }

            return locQuestionText;
        }


        /// <summary>
        /// Builds an echo-curve request in false-signal mode from the current selection and
        /// distances and returns it as serialized XML. Both distance values are converted from the
        /// DeviceUnit unit to unit code 45.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("FalseSignalFunctionSel,FalseSignalFunctionRangeFrom,FalseSignalFunctionRangeTo,FalseSignalFunctionDistance")]
        [UsedFunctions("")]
        public string FalseSignalActionStr(InstanceVariables devData)
        {
            RequestEchoCurves jobRequest = new RequestEchoCurves();

            jobRequest.FalseSignal = true;
            // The mode is taken from the selection unchanged, so values 0 to 3 flow into the
            // request as they are.
            jobRequest.FalseSignalMode = devData.GetVariable("FalseSignalFunctionSel").ValueInt;

            // Achtung: In der SortC-Routine ist einiges hartcodiert, deshalb auch hier:
            // Einheit: 45

            jobRequest.FalseSignalStart = UnitConversionTable.ConvertUnit(devData.GetVariable("FalseSignalFunctionRangeFrom").ValueDbl, devData.GetVariable("DeviceUnit").ValueInt, 45 );

            // Only mode 2 uses RangeTo as the end value. Every other mode uses the single Distance
            // value as the end. FalseSignalStart comes from RangeFrom in every mode.
            if (jobRequest.FalseSignalMode == 2)
                jobRequest.FalseSignalEnd = UnitConversionTable.ConvertUnit(devData.GetVariable("FalseSignalFunctionRangeTo").ValueDbl, devData.GetVariable("DeviceUnit").ValueInt, 45 );
            else
                jobRequest.FalseSignalEnd = UnitConversionTable.ConvertUnit(devData.GetVariable("FalseSignalFunctionDistance").ValueDbl, devData.GetVariable("DeviceUnit").ValueInt, 45 );

            // The modified state of the four false-signal inputs is reset only after their values
            // are in the request. DeviceUnit is read but its state is left alone.
            devData.GetVariable("FalseSignalFunctionSel").ResetModified();
            devData.GetVariable("FalseSignalFunctionRangeFrom").ResetModified();
            devData.GetVariable("FalseSignalFunctionRangeTo").ResetModified();
            devData.GetVariable("FalseSignalFunctionDistance").ResetModified();

            return jobRequest.SerializeXml();
        }

        [DtmFunctionAttribute("nach Umschalten der Abgleicheinheit müssen div. Werte neu berechnet werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool ChangeMainUnit(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Chooses the label id for the minimum-percent field. The default is "e2". A bus of type
        /// pb with a measuring type of puls, son, cap or barDif switches it to "e23". Flex and the
        /// other bar types keep the default even on pb.
        /// </summary>
        [DtmFunctionAttribute("Label für Min-Prozent ändern")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetLabelIdForMinPercent(DtmMethodArgument arg)
        {
            string labelId = "e2";  //4..20mA
            ZalvarenSubDeviceId gevDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes gevBusType = gevDevice.BusType;          
            ZalvarenSubDeviceId.MeasuringTypes gevMeasType = gevDevice.MeasType;

            switch ( gevMeasType )
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.cap:    // VEGACAP 6x               
                case ZalvarenSubDeviceId.MeasuringTypes.barDif: // VEGABAR 8x 
                    if (gevBusType == ZalvarenSubDeviceId.BusTypes.pb)
                        labelId = "e23"; // -> 10..100%
                    break;
                default:
                    break;
            }

            return (labelId);
        }

        /// <summary>
        /// Same selection as GetLabelIdForMinPercent for the maximum field: "e1" by default and
        /// "e24" for pb with puls, son, cap or barDif.
        /// </summary>
        [DtmFunctionAttribute("Label für Max-Prozent ändern")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetLabelIdForMaxPercent(DtmMethodArgument arg)
        {
            string labelId = "e1"; // 4..20mA
            ZalvarenSubDeviceId gevDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes gevBusType = gevDevice.BusType;          
            ZalvarenSubDeviceId.MeasuringTypes gevMeasType = gevDevice.MeasType;

             switch ( gevMeasType )
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.cap:    // VEGACAP 6x               
                case ZalvarenSubDeviceId.MeasuringTypes.barDif: // VEGABAR 8x 
                    if (gevBusType == ZalvarenSubDeviceId.BusTypes.pb)
                        labelId = "e24"; // -> 90..1000%
                    break;
                default:
                    break;
            }

            return (labelId);
        }


        /// <summary>
        /// Chooses the tooltip text id for the maximum-percent field by measuring type and bus.
        /// Puls, son and flex form one group, while bar and cap form another, each with a pb and a
        /// non-pb id. Any other measuring type returns an empty id.
        /// </summary>
        [DtmFunctionAttribute("Tooltip für Max-Prozent ändern")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetToolTipForMaxPercent(DtmMethodArgument arg)
        {
            string toolTipId = "";
            ZalvarenSubDeviceId gevDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes gevBusType = gevDevice.BusType;
            ZalvarenSubDeviceId.MeasuringTypes gevMeasType = gevDevice.MeasType;

            switch( gevMeasType )
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    if (gevBusType == ZalvarenSubDeviceId.BusTypes.pb)
                        toolTipId = "jdoe_sId_119"; 
                    else
                        toolTipId = "sId_41"; 
                    break;
                // In this method cap and barDif are grouped with the relative and absolute bar
                // types, which is a different grouping from the label methods above.
                case ZalvarenSubDeviceId.MeasuringTypes.barRel: 
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs: 
                case ZalvarenSubDeviceId.MeasuringTypes.cap: 
                case ZalvarenSubDeviceId.MeasuringTypes.barDif: 
                    if (gevBusType == ZalvarenSubDeviceId.BusTypes.pb) 
                        toolTipId = "Jdoe_sId_150624_082440"; // -> Hartcodierte Werte siehe PLICS Config Dtm
                    else
                        toolTipId = "jdoe_sId_102"; // -> ohne Einheit
                    break;
                default:
                    break;
            }

            return (toolTipId);
        }

        /// <summary>
        /// Minimum-field counterpart of GetToolTipForMaxPercent, with the same grouping and its own
        /// text ids; other measuring types return an empty id.
        /// </summary>
        [DtmFunctionAttribute("Tooltip für Min-Prozent ändern")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetToolTipForMinPercent(DtmMethodArgument arg)
        {
            string toolTipId = "";
            ZalvarenSubDeviceId gevDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes gevBusType = gevDevice.BusType;
            ZalvarenSubDeviceId.MeasuringTypes gevMeasType = gevDevice.MeasType;

            switch( gevMeasType )
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    if (gevBusType == ZalvarenSubDeviceId.BusTypes.pb)
                        toolTipId = "jdoe_sId_126"; 
                    else
                        toolTipId = "sId_42"; 
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barRel: 
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs: 
                case ZalvarenSubDeviceId.MeasuringTypes.cap: 
                case ZalvarenSubDeviceId.MeasuringTypes.barDif: 
                    if (gevBusType == ZalvarenSubDeviceId.BusTypes.pb) 
                        toolTipId = "Jdoe_sId_150624_082520"; // -> Hartcodierte Werte siehe PLICS Config Dtm
                    else
                        toolTipId = "jdoe_sId_101"; // -> ohne Einheit
                    break;
                default:
                     break;
            }

            return (toolTipId);
        }

        /// <summary>
        /// Chooses the tooltip id for the physical maximum. Every device gets the default id except
        /// cap devices, which get one of two ids depending on whether DeviceUnit equals 153. The
        /// bus type is not used in the decision.
        /// </summary>
        [DtmFunctionAttribute("Tooltip für Max-Prozent ändern")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public string GetToolTipForMaxPhysical(DtmMethodArgument arg)
        {
            string toolTipId = "sId_41";
            ZalvarenSubDeviceId gevDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes gevBusType = gevDevice.BusType;          
            ZalvarenSubDeviceId.MeasuringTypes gevMeasType = gevDevice.MeasType;

            switch( gevMeasType )
            {
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    // DeviceUnit is only read for cap devices, so other devices work even without
                    // that variable.
                    if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
                        toolTipId = "jdoe_sId_124"; // (Dk) // (10% ↔ 90% Dielektrikum) [1,5 ... 100]
                    else
                        toolTipId = "jdoe_sId_122"; // [pF] // (10% ↔ 90% Kapazität) [1,5 ... 100000]
                    break;
                default:
                    break;
            }

            return (toolTipId);
        }

        /// <summary>
        /// Minimum counterpart of GetToolTipForMaxPhysical, with the same cap and DeviceUnit 153
        /// split.
        /// </summary>
        [DtmFunctionAttribute("Tooltip für Min-Prozent ändern")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public string GetToolTipForMinPhysical(DtmMethodArgument arg)
        {
            string toolTipId = "sId_42";
            ZalvarenSubDeviceId gevDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes gevBusType = gevDevice.BusType;          
            ZalvarenSubDeviceId.MeasuringTypes gevMeasType = gevDevice.MeasType;

            switch( gevMeasType )
            {
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
                        toolTipId = "jdoe_sId_125"; // (Dk) // (10% ↔ 90% Dielektrikum) [1,5 ... 100]
                    else
                        toolTipId = "jdoe_sId_123"; // [pF] // (10% ↔ 90% Kapazität) [1,5 ... 100000]
                    break;
                default:
                    break;
            }

            return (toolTipId);
        }

        [DtmFunctionAttribute("nach Umschalten der Skalierungseinheit müssen div. Werte neu berechnet werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool ChangeSkalUnit(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Scaling settings are shown only when DisplayValueSel exists and holds exactly "4". A
        /// missing variable hides them rather than throwing.
        /// </summary>
        [DtmFunctionAttribute("Skalierung erst freigeben wenn Display-Messgroesse = Skaliert")]
        [UsedVariables("DisplayValueSel")]
        [UsedFunctions("")]
        public virtual bool ScalingVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.Exists("DisplayValueSel"))
            {
                string displayValueSel = arg.Variables.GetVariable("DisplayValueSel").ValueStr;
                return (displayValueSel == "4"); // 4 = scaled
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the list of sources for scaling. For barDif devices it holds three entries with
        /// their own texts, and the text for value "0" comes from GetDIFLabelIdPrimaryValue. Other
        /// devices get three generic entries plus a fourth entry "4" when IsInterfaceFlex is true.
        /// Entries are added in the order 2, 1, 0, which is the order the list holds them.
        /// </summary>
        [DtmFunctionAttribute("Liste für Quelle für Skalierung")]
        [UsedVariables("")]
        [UsedFunctions("GetDIFLabelIdPrimaryValue,IsInterfaceFlex")]
        public virtual SelectionList ChannelList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId gevDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes gevMeasType = gevDevice.MeasType;
            SelectionList trendChannelItems = new SelectionList();

            if (gevMeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                trendChannelItems.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("jdoe_sId_130"))); // Zusätzlicher PV
                trendChannelItems.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("jdoe_sId_129"))); // Druck (unabgeglichen)
                trendChannelItems.Items.Add(new SelctionListItem("0", arg.Dictionary.Text(GetDIFLabelIdPrimaryValue(arg)))); // Prozessdruck bzw. unskalierter Messwert                
            }
            else
            {
                trendChannelItems.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("46"))); // Zusätzlicher PV
                trendChannelItems.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47"))); // Sekundärer PV
                trendChannelItems.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("48"))); // primärer Messgrößenwert                
                // Value "4" is offered only outside barDif and only when the interface check
                // passes, so a stored 4 has no entry on other devices.
                if (IsInterfaceFlex(arg))
                    trendChannelItems.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("jdoe_sId_825"))); // Kapazität
            }

            return trendChannelItems;
        }

        /// <summary>
        /// Returns a one-entry list whose only selectable value is "3".
        /// </summary>
        [DtmFunctionAttribute("Liste Fb2 für Quelle für Skalierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ChannelFb2List(DtmMethodArgument arg)
        {
            SelectionList trendChannelItems = new SelectionList();
            trendChannelItems.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("19"))); // Zusätzlicher PV

            return trendChannelItems;
        }


        /// <summary>
        /// Returns the unit text for the value chosen by PaFbChannel. Channel 0 and any unlisted
        /// channel use PaPrimaryValueUnit, channel 1 uses PaSecondaryValue1Unit, and channel 2 uses
        /// PaSecondaryValue2Unit. Example: channel "1" with PaSecondaryValue1Unit "7" looks up unit
        /// code 7.
        /// </summary>
        [DtmFunctionAttribute("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("PaFbChannel,PaPrimaryValueUnit,PaSecondaryValue1Unit,PaSecondaryValue2Unit")]
        [UsedFunctions("")]
        public string PvScaleUnit(DtmMethodArgument arg)
        {
            string result = "0";
            // int.Parse throws on a non-numeric channel string; only numbers outside 0 to 2 fall
            // to the default branch.
            int selValue = int.Parse(arg.Variables.GetVariable("PaFbChannel").ValueStr);

            switch (selValue)
            {
                case 0: // primärem Messwert zugeordnet
                    result = arg.Variables.GetVariable("PaPrimaryValueUnit").ValueStr;
                    break;
                case 1: // sekundärem Messwert zugeordnet
                    result = arg.Variables.GetVariable("PaSecondaryValue1Unit").ValueStr;
                    break;
                case 2: // sekundärem Messwert 2 zugeordnet
                    result = arg.Variables.GetVariable("PaSecondaryValue2Unit").ValueStr;
                    break;
                default:
                    result = arg.Variables.GetVariable("PaPrimaryValueUnit").ValueStr;
                    break;
            }

            // The unit code string is parsed again here, so a non-numeric unit value throws before
            // any lookup. The text comes from a UnitList built with argument 2.
            UnitList newList = new UnitList(2);

            return newList.Unit(int.Parse(result));

        }

        /// <summary>
        /// After the temperature unit changes, asks the user whether the output-scale unit should
        /// follow. Only a Yes answer copies PaFb2Unit into PaFb2OutScaleUnit; No leaves the old
        /// value.
        /// </summary>
        [DtmFunctionAttribute("Umrechnung diverser Parameter nach Ändern der Temperatur-Einheit")]
        [UsedVariables("PaFb2Unit,PaFb2OutScaleUnit")]
        [UsedFunctions("")]
        public void PostEditPaTemperatureUnit(DtmMethodArgument arg)
        {
            // The cause is set to CHANGEVALUE before the question and before ChangeVariable runs,
            // and it stays set on the argument whatever the user answers.
            arg.Cause = DtmMethodArgument.MethodCause.CHANGEVALUE;

            if (arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("2949"), VvoMessageBoxButtons.YesNo) == VvoDialogResult.Yes)
            {
                ChangeVariable("PaFb2OutScaleUnit", arg.Variables.GetVariable("PaFb2Unit").ValueStr, arg, arg.ParameterList);
            }
        }

        /// <summary>
        /// Finds the unit group that holds the selected scaling unit and stores it in
        /// ScalingUnitGroupSel. Groups 0 to 9 of the "scaled" lists are searched. Always returns
        /// true.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("ScalingUnitSel,ScalingUnitGroupSel")]
        [UsedFunctions("SkalierungsMehListe")]
        public virtual bool SetScalingUnitGroupSel(DtmMethodArgument arg)
        {
            int ieh = 0;
            int group = 0;

            ieh = arg.Variables.GetVariable("ScalingUnitSel").ValueInt;
            SelectionList newList = new SelectionList();

            // Check ueber alle Listen nach der Selektierten Einheit
            for (int gCount = 0; gCount < 10; gCount++)
            {
                // gesamte Liste holen und pruefen ob die selektierte Einheit enthalten ist
                newList = SkalierungsMehListe(arg, gCount, "scaled");
                // The whole scan runs with no early exit. If the unit appears in several groups,
                // the highest group number wins. If it appears in none, the group stays 0.
                for (int i = 0; i < newList.Items.Count; i++)
                {
                    if (ieh == newList.Items[i].NumValue)
                        group = gCount;
                }
            }

            InstanceVariable instVar = arg.Variables.GetVariable("ScalingUnitGroupSel");
            instVar.ValueInt = group;
            instVar.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            // The group is written as loaded and unmodified, so this derived value is not marked
            // as a user change.
            instVar.Modified = 0;
            return true;
        }

        /// <summary>
        /// Same search as SetScalingUnitGroupSel over the "flow" lists for FlowUnitSel, with the
        /// highest matching group winning and 0 when none matches. Only the value and status of
        /// FlowUnitGroupSel are written here.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("FlowUnitSel,FlowUnitGroupSel")]
        [UsedFunctions("SkalierungsMehListe")]
        public virtual bool SetFlowUnitGroupSel(DtmMethodArgument arg)
        {
            int ieh = 0;
            int group = 0;

            ieh = arg.Variables.GetVariable("FlowUnitSel").ValueInt;
            SelectionList newList = new SelectionList();

            // Check ueber alle Listen nach der Selektierten Einheit
            for (int gCount = 0; gCount < 10; gCount++)
            {
                // gesamte Liste holen und pruefen ob die selektierte Einheit enthalten ist
                newList = SkalierungsMehListe(arg, gCount, "flow");
                for (int i = 0; i < newList.Items.Count; i++)
                {
                    if (ieh == newList.Items[i].NumValue)
                        group = gCount;
                }
            }

            InstanceVariable instVar = arg.Variables.GetVariable("FlowUnitGroupSel");
            instVar.ValueInt = group;
            instVar.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

            return true;
        }

        /// <summary>
        /// Returns the flow units of the group currently stored in FlowUnitGroupSel.
        /// SetFlowUnitGroupSel and PostEditFlowUnitGroup depend on this list matching that group.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("FlowUnitGroupSel")]
        [UsedFunctions("SkalierungsMehListe")]
        public virtual SelectionList FlowUnitList(DtmMethodArgument arg)
        {
            int group = arg.Variables.GetVariable("FlowUnitGroupSel").ValueInt;

            SelectionList newList = SkalierungsMehListe(arg, group, "flow");
            return newList;
        }

        /// <summary>
        /// Runs after the flow-unit group changes. FlowUnitGroupSel must already hold the new
        /// group, because FlowUnitList reads it to pick the first unit of that group. Groups 8, 9
        /// and 0 also set both totalizer units to one fixed code per group.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("FlowUnitSel,FlowUnitGroupSel,TotalizerCompleteUnit,TotalizerPartUnit,FlowUnitGroupSel")]
        [UsedFunctions("FlowUnitList")]
        public void PostEditFlowUnitGroup(DtmMethodArgument arg)
        {
            SelectionList newList = FlowUnitList(arg);
            // Item 0 is taken without a count check, so the group's list must contain at least one
            // entry.
            arg.Variables.GetVariable("FlowUnitSel").ValueInt = newList.Items[0].NumValue;
            // Must be set manually due to design constraint with update task priority:
            // All FENVAZA variables are updated with task type is 'Offline_To_Device'.
            // When changing values in a method the 'write values' task is first call and after that the method.
            arg.Variables.GetVariable("FlowUnitSel").SetOfflineChanged();

            // Groups other than 8, 9 and 0 leave the totalizer units at their current values, but
            // both are still marked offline-changed below.
            if (arg.Variables.GetVariable("FlowUnitGroupSel").ValueInt == 8)
            {
                arg.Variables.GetVariable("TotalizerCompleteUnit").ValueStr = "60";
                arg.Variables.GetVariable("TotalizerPartUnit").ValueStr = "60";
            }
            if (arg.Variables.GetVariable("FlowUnitGroupSel").ValueInt == 9)
            {
                arg.Variables.GetVariable("TotalizerCompleteUnit").ValueStr = "112";
                arg.Variables.GetVariable("TotalizerPartUnit").ValueStr = "112";
            }
            if (arg.Variables.GetVariable("FlowUnitGroupSel").ValueInt == 0)
            {
                arg.Variables.GetVariable("TotalizerCompleteUnit").ValueStr = "251";
                arg.Variables.GetVariable("TotalizerPartUnit").ValueStr = "251";
            }
            arg.Variables.GetVariable("TotalizerCompleteUnit").SetOfflineChanged();
            arg.Variables.GetVariable("TotalizerPartUnit").SetOfflineChanged();
        }

        /// <summary>
        /// WHG-restricted elements stay editable only while ApprovalWhg is exactly "0"; any other
        /// string locks them.
        /// </summary>
        [DtmFunctionAttribute("Elemente bei WHG nicht änderbar")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("")]
        public bool EnabledWHGCheck(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ApprovalWhg").ValueStr == "0");
        }

        /// <summary>
        /// Revalidates ScalingMin and ScalingMax through their validation functions and updates
        /// each variable's status. A failing value becomes invalidModified with Modified set to 1.
        /// A passing value only leaves invalidModified, by returning to allDataLoaded. The method
        /// returns true whatever the outcome.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("ScalingMin,ScalingMax")]
        [UsedFunctions("ScalingMinValidation,ScalingMaxValidation")]
        public virtual bool PostEditCheckScaling(DtmMethodArgument arg)
        {
            // Inittialisierung fuer Checkroutinen
            // ====================================
            InstanceVariable instVar = arg.Variables.GetVariable("ScalingMin");
            // The validators read the value from arg.ValueToCheck, so it must be set before each
            // call. The second assignment below replaces the first, so the checks must run in this
            // order.
            arg.ValueToCheck = instVar.ValueStr;

            if (ScalingMinValidation(arg))
            {
                // A passing value only clears a previous invalidModified status back to allDataLoaded; other
                // statuses are kept.
                if (instVar.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    instVar.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            else
            {
                // Modified is set to 1 on failure, while the pass branch does not reset it.
                instVar.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                instVar.Modified = 1;
            }

            instVar = arg.Variables.GetVariable("ScalingMax");
            arg.ValueToCheck = instVar.ValueStr;
            // ScalingMax is checked on its own and is not compared with ScalingMin here.
            if (ScalingMaxValidation(arg))
            {
                if (instVar.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    instVar.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            else
            {
                instVar.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                instVar.Modified = 1;
            }
            return true;
        }

        /// <summary>
        /// Returns the numeric unit code for the value chosen by PaAddValueSelect. Selections 0 and
        /// unlisted values use the primary unit, 1 uses secondary value 1, and 2 and 4 use
        /// secondary value 2. Unlike PvScaleUnit, it returns the code, not the unit text.
        /// </summary>
        [DtmFunctionAttribute("Einheit PV-Sale nach auswahl des Channels freigeben")]
        [UsedVariables("PaAddValueSelect,PaPrimaryValueUnit,PaSecondaryValue1Unit,PaSecondaryValue2Unit")]
        [UsedFunctions("")]
        public int PaAddValueUnit(DtmMethodArgument arg)
        {
            int selectedUnit = 0;
            // Both this parse and the unit parses use int.Parse, so a non-numeric string in any of
            // them throws FormatException.
            int selValue = int.Parse(arg.Variables.GetVariable("PaAddValueSelect").ValueStr);

            switch (selValue)
            {
                case 0: // primärem Messwert zugeordnet
                    selectedUnit = int.Parse(arg.Variables.GetVariable("PaPrimaryValueUnit").ValueStr);
                    break;
                case 1: // sekundärem Messwert zugeordnet
                    selectedUnit = int.Parse(arg.Variables.GetVariable("PaSecondaryValue1Unit").ValueStr);
                    break;
                case 2: // sekundärem Messwert 2 zugeordnet
                case 4: // sekundärem Messwert 2 zugeordnet
                    selectedUnit = int.Parse(arg.Variables.GetVariable("PaSecondaryValue2Unit").ValueStr);
                    break;
                default:
                    selectedUnit = int.Parse(arg.Variables.GetVariable("PaPrimaryValueUnit").ValueStr);
                    break;
            }
            return selectedUnit;
        }

        /// <summary>
        /// Builds a fixed two-entry list: value "1" shows dictionary text "2" and value "2" shows
        /// dictionary text "1".
        /// </summary>
        [DtmFunctionAttribute("Liste anzeigen für Parameter 'LabParamUbyte36'")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList LabParamUbyte36List(DtmMethodArgument arg)
        {
            SelectionList marksList = new SelectionList();
            marksList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2"))); // AD-Wert
            marksList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1"))); // Histogramm (HM) mit Hüllkurve
            return marksList;
        }

        /// <summary>
        /// The measured-value list for the DTM is the one MeasValueWindowList builds from the same
        /// argument; this override adds nothing to it.
        /// </summary>
        [DtmFunctionAttribute("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("MeasValueWindowList")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            return MeasValueWindowList(arg);
        }


        #endregion
    }
}
