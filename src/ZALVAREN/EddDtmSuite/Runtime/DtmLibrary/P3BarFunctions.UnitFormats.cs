/*
 * Builds the diagnosis window layout, the application text for the info header and the
 * decimal-place counts used to format device values, all read from DTM instance variables and from
 * the bus type decoded from the device type ID. DiagnosisWindowList, FormatInfoFlowUnit and
 * FormatInfoScaling each branch on the hart, pb and ff bus types, so a new bus type must be
 * handled in each of these switches. Most formatting methods only choose a unit variable and pass
 * it, with a base of three digits, to the shared FormatInfo. The flow unit has its own table with
 * a base of four digits. PostEditScalingUnitGroup and SetScalingUnitGroupSel keep
 * UnitGroup_ScalingUnitGroup and Scaling_ScalingUnit in step in both directions: a group change
 * picks that group's first unit, and the group is worked out back from the stored unit.
 */
using System.Collections.Generic;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Types and functions for the device type VEGABAR.
    /// </summary>
    public partial class P3BarFunctions : P3Functions
    {
        #region Diagnosewerte die im DTM-Diagnosefenster angezeigt werden

        /// <summary>
        /// Definiert was im Diagnosefenster angezeigt wird
        /// </summary>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
        /// <returns>Struktur mit allen anzuzeigenden Items</returns>
        [DtmFunction("Diagnosewerte die im DTM-Diagnosefenster angezeigt werden")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("HartVisible,IsElDif,IsFlowApplication,StaticPressureVisible,ChannelDiffPressureVisible,IsDensityVisible,CurrentOutput2Visible")]
        public override MvItemInfoList DiagnosisWindowList(DtmMethodArgument arg)
        {
            // The bus type decoded from the device type ID decides which measured-value items and
            // output blocks the switch below adds. A bus type that matches none of the cases gets
            // no measured-value block, only the status block and the common blocks after the
            // switch.
            ZalvarenSubDeviceId sub = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = sub.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = sub.MeasType;

            int application = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
            // Read once and reused below: it decides whether the HART device state block is added
            // and whether any min/max timestamp item is shown.
            bool hartVisible = this.HartVisible(arg);
            bool isElDifApplikation = IsElDif(arg);

            // Blocks are added in display order. mvi is reassigned to each new block, so every
            // Items.Add call attaches to whichever block mvi last received; moving a line across a
            // reassignment moves the item into a different block.
            MvItemInfoList mvIl = new MvItemInfoList();
            mvIl.Blocks = new MvItemInfoListCollection();

            // The status block comes first for every bus type and gets no items; its ContentType
            // is set to "Status" instead of listing values.
            MvItemInfo mvi = new MvItemInfo("ZalvarenState", arg.Dictionary.Text("3606"));
            mvi.ContentType = "Status";
            mvIl.Blocks.Add(mvi);

            switch (busType)
            {
                // The three HART variants share one layout. Each optional item is added only when
                // its visibility function returns true; for example, the flow value and both
                // totalizers depend on IsFlowApplication.
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:

                    // Items appear in the order they are added: the flow value first, then the
                    // physical pressure/height value, the optional pressure, density and static
                    // pressure values, the proportional, scaled and current values, and the
                    // totalizers last.
                    mvi = new MvItemInfo("MeasValues", arg.Dictionary.Text("torberio_sId_360"));
                    mvIl.Blocks.Add(mvi);
                    if (IsFlowApplication(arg))
                        mvi.Items.Add(new MvItemInfo("FlowValue_Status", arg));
                    mvi.Items.Add(new MvItemInfo("PhysicalPressureAndHeightValues_Status1", arg));
                    if (ChannelDiffPressureVisible(arg))
						mvi.Items.Add(new MvItemInfo("PressureValue_Status", arg));
                    if (IsDensityVisible(arg))
						mvi.Items.Add(new MvItemInfo("DensityValue_Status", arg));
                    if (StaticPressureVisible(arg))
                        mvi.Items.Add(new MvItemInfo("SensorStaticPressureValue_Status", arg));
                    mvi.Items.Add(new MvItemInfo("ProportionalValueAndLinValues_Status1", arg));
                    mvi.Items.Add(new MvItemInfo("ScaledValue_Status", arg));
                    mvi.Items.Add(new MvItemInfo("MainCurrentValue_Status", arg));
                    if (CurrentOutput2Visible(arg))
						mvi.Items.Add(new MvItemInfo("SecondCurrent_Value_Status", arg));
                    mvi.Items.Add(new MvItemInfo("ProportionalValueAndLinValues_Status2", arg));
                    if (IsFlowApplication(arg))
                    {
                        mvi.Items.Add(new MvItemInfo("Totalizer1Value_Status", arg));
                        mvi.Items.Add(new MvItemInfo("Totalizer2Value_Status", arg));
                    }

                    // Eight HART device state items with fixed dictionary labels, then a reset
                    // item of the button control type. The whole block is left out when
                    // HartVisible is false.
                    if (hartVisible == true)
                    {
                        mvi = new MvItemInfo("HartDeviceState", arg.Dictionary.Text("3623"));
                        mvIl.Blocks.Add(mvi);
                        mvi.Items.Add(new MvItemInfo("HartDeviceState_0", arg.Dictionary.Text("3625")));
                        mvi.Items.Add(new MvItemInfo("HartDeviceState_1", arg.Dictionary.Text("3626")));
                        mvi.Items.Add(new MvItemInfo("HartDeviceState_2", arg.Dictionary.Text("3627")));
                        mvi.Items.Add(new MvItemInfo("HartDeviceState_3", arg.Dictionary.Text("3628")));
                        mvi.Items.Add(new MvItemInfo("HartDeviceState_4", arg.Dictionary.Text("3629")));
                        mvi.Items.Add(new MvItemInfo("HartDeviceState_5", arg.Dictionary.Text("3630")));
                        mvi.Items.Add(new MvItemInfo("HartDeviceState_6", arg.Dictionary.Text("3631")));
                        mvi.Items.Add(new MvItemInfo("HartDeviceState_7", arg.Dictionary.Text("3632")));
                        mvi.Items.Add(new MvItemInfo("HartDeviceState_Reset", "", arg.Dictionary.Text("Torberio_sId_120418_085939"), MvItemInfo.ContolTypeSelection.button));
                    }
                    break;

                // The pb case lists the three PA transducer block values first, then the same
                // optional application values as the HART case, but it has no current-output or
                // scaled-value items.
                case ZalvarenSubDeviceId.BusTypes.pb:

                    mvi = new MvItemInfo("MeasValues", arg.Dictionary.Text("torberio_sId_360"));
                    mvIl.Blocks.Add(mvi);
                    mvi.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue1_Status", arg));
                    mvi.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue2_Status", arg));
                    mvi.Items.Add(new MvItemInfo("PA_TB1_PrimaryValue_Status", arg));
                    if (IsFlowApplication(arg))
                        mvi.Items.Add(new MvItemInfo("FlowValue_Status", arg));
                    if (ChannelDiffPressureVisible(arg))
						mvi.Items.Add(new MvItemInfo("PressureValue_Status", arg));
                    if (IsDensityVisible(arg))
						mvi.Items.Add(new MvItemInfo("DensityValue_Status", arg));
                    if (StaticPressureVisible(arg))
                        mvi.Items.Add(new MvItemInfo("SensorStaticPressureValue_Status", arg));
                    if (IsFlowApplication(arg))
                    {
                        mvi.Items.Add(new MvItemInfo("Totalizer1Value_Status", arg));
                        mvi.Items.Add(new MvItemInfo("Totalizer2Value_Status", arg));
                    }
                    // The three output blocks are added with no items and use the same three
                    // dictionary labels as the ff output blocks.
                    mvi = new MvItemInfo("PaOut1", arg.Dictionary.Text("welsalio_sId_429"));
                    mvIl.Blocks.Add(mvi);
                    mvi = new MvItemInfo("PaOut2", arg.Dictionary.Text("welsalio_sId_430"));
                    mvIl.Blocks.Add(mvi);
                    mvi = new MvItemInfo("PaOut3", arg.Dictionary.Text("welsalio_sId_431"));
                    mvIl.Blocks.Add(mvi);

                    break;

                // The ff case matches the pb case item for item, using the FF_ prefixed variables
                // and FfOut block names.
                case ZalvarenSubDeviceId.BusTypes.ff:

                    mvi = new MvItemInfo("MeasValues", arg.Dictionary.Text("torberio_sId_360"));
                    mvIl.Blocks.Add(mvi);
                    mvi.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue1_Status", arg));
                    mvi.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue2_Status", arg));
                    mvi.Items.Add(new MvItemInfo("FF_TB1_PrimaryValue_Status", arg));
                    if (IsFlowApplication(arg))
                        mvi.Items.Add(new MvItemInfo("FlowValue_Status", arg));
                    if (ChannelDiffPressureVisible(arg))
						mvi.Items.Add(new MvItemInfo("PressureValue_Status", arg));
                    if (IsDensityVisible(arg))
						mvi.Items.Add(new MvItemInfo("DensityValue_Status", arg));
                    if (StaticPressureVisible(arg))
                        mvi.Items.Add(new MvItemInfo("SensorStaticPressureValue_Status", arg));
                    if (IsFlowApplication(arg))
                    {
                        mvi.Items.Add(new MvItemInfo("Totalizer1Value_Status", arg));
                        mvi.Items.Add(new MvItemInfo("Totalizer2Value_Status", arg));
                    }
                    mvi = new MvItemInfo("FfOut1", arg.Dictionary.Text("welsalio_sId_429"));
                    mvIl.Blocks.Add(mvi);
                    mvi = new MvItemInfo("FfOut2", arg.Dictionary.Text("welsalio_sId_430"));
                    mvIl.Blocks.Add(mvi);
                    mvi = new MvItemInfo("FfOut3", arg.Dictionary.Text("welsalio_sId_431"));
                    mvIl.Blocks.Add(mvi);

                    break;
            }

            // From here on, the blocks are the same for every bus type.
            mvi = new MvItemInfo("AdditionalMeasValues", arg.Dictionary.Text("welsalio_sId_120315_114753"));
            mvIl.Blocks.Add(mvi);
            mvi.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Status", arg));
            mvi.Items.Add(new MvItemInfo("SensorTemperatureValue_Status", arg));

            // The block label, the first item's variable name and that item's label come from
            // SetLabelIdPeak, GetParNameMWPhysicalValue and SetLabelIdPeakActual instead of fixed
            // strings, so they can differ with the device configuration.
            mvi = new MvItemInfo("Pressure", arg.Dictionary.Text(SetLabelIdPeak(arg)));
            mvIl.Blocks.Add(mvi);
            mvi.Items.Add(new MvItemInfo( GetParNameMWPhysicalValue(arg), arg.Dictionary.Text(SetLabelIdPeakActual(arg))));
            // Each min/max block follows one pattern: user minimum, optional minimum timestamp,
            // user maximum, optional maximum timestamp, and a reset button. Timestamps appear only
            // when hartVisible is true.
            mvi.Items.Add(new MvItemInfo("UserMinMaxValuePhysical_MinValue", arg));
            if (hartVisible == true)
                mvi.Items.Add(new MvItemInfo("UserMinMaxValuePhysical_MinValueTime", arg));

            mvi.Items.Add(new MvItemInfo("UserMinMaxValuePhysical_MaxValue", arg));
            if (hartVisible == true)
                mvi.Items.Add(new MvItemInfo("UserMinMaxValuePhysical_MaxValueTime", arg));
            // This reset button uses the same dictionary text as the reset buttons in the static
            // pressure and both temperature blocks.
            mvi.Items.Add(new MvItemInfo("ResetUserMinMaxValuePhysical", "", arg.Dictionary.Text("welsalio_sId_120417_083742"), MvItemInfo.ContolTypeSelection.button));
            // Service min/max values, introduced by a label item, are added only for the
            // ServiceEbene1 user level. Other user levels see only the user min/max values and the
            // reset button.
            if (arg.Context.DtmUser == DtmUsers.ServiceEbene1)
            {
                mvi.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("welsalio_sId_120417_083503"), MvItemInfo.ContolTypeSelection.label));
                mvi.Items.Add(new MvItemInfo("ServiceMinMaxValuePhysical_MinValue", arg));
                if (hartVisible == true)
                    mvi.Items.Add(new MvItemInfo("ServiceMinMaxValuePhysical_MinValueTime", arg));
                mvi.Items.Add(new MvItemInfo("ServiceMinMaxValuePhysical_MaxValue", arg));
                if (hartVisible == true)
                    mvi.Items.Add(new MvItemInfo("ServiceMinMaxValuePhysical_MaxValueTime", arg));
            }

            // The static pressure block is added only when StaticPressureVisible is true. The same
            // condition adds SensorStaticPressureValue_Status to the measured values in every bus
            // case.
            if (StaticPressureVisible(arg))
            {
                mvi = new MvItemInfo("StaticPressure", arg.Dictionary.Text("welsalio_sId_130611_144323"));
                mvIl.Blocks.Add(mvi);
                mvi.Items.Add(new MvItemInfo("SensorStaticPressureValue_Value", arg.Dictionary.Text("welsalio_sId_130610_170240")));
                mvi.Items.Add(new MvItemInfo("UserMinMaxSensorStaticPressureValue_MinValue", arg));
                if (hartVisible == true)
                    mvi.Items.Add(new MvItemInfo("UserMinMaxSensorStaticPressureValue_MinValueTime", arg));
                mvi.Items.Add(new MvItemInfo("UserMinMaxSensorStaticPressureValue_MaxValue", arg));
                if (hartVisible == true)
                    mvi.Items.Add(new MvItemInfo("UserMinMaxSensorStaticPressureValue_MaxValueTime", arg));
                mvi.Items.Add(new MvItemInfo("ResetUserMinMaxStaticPressure", "", arg.Dictionary.Text("welsalio_sId_120417_083742"), MvItemInfo.ContolTypeSelection.button));
                if (arg.Context.DtmUser == DtmUsers.ServiceEbene1)
                {
                    mvi.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("welsalio_sId_120417_083503"), MvItemInfo.ContolTypeSelection.label));
                    mvi.Items.Add(new MvItemInfo("ServiceMinMaxSensorStaticPressureValue_MinValue", arg));
                    if (hartVisible == true)
                        mvi.Items.Add(new MvItemInfo("ServiceMinMaxSensorStaticPressureValue_MinValueTime", arg));
                    mvi.Items.Add(new MvItemInfo("ServiceMinMaxSensorStaticPressureValue_MaxValue", arg));
                    if (hartVisible == true)
                        mvi.Items.Add(new MvItemInfo("ServiceMinMaxSensorStaticPressureValue_MaxValueTime", arg));
                }
            }
            // The electronics temperature block is always added and uses the same min/max,
            // timestamp and service-level pattern as the pressure block.
            mvi = new MvItemInfo("Temperature", arg.Dictionary.Text("torberio_sId_372"));
            mvIl.Blocks.Add(mvi);
            mvi.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg.Dictionary.Text("welsalio_sId_120503_161636")));
            mvi.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MinValue", arg));
            if (hartVisible == true)
                mvi.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MinValueTime", arg));
            mvi.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MaxValue", arg));
            if (hartVisible == true)
                mvi.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MaxValueTime", arg));
            mvi.Items.Add(new MvItemInfo("ResetUserMinMaxElectronicTemperature", "", arg.Dictionary.Text("welsalio_sId_120417_083742"), MvItemInfo.ContolTypeSelection.button));
            if (arg.Context.DtmUser == DtmUsers.ServiceEbene1)
            {
                mvi.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("welsalio_sId_120417_083503"), MvItemInfo.ContolTypeSelection.label));
                mvi.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MinValue", arg));
                if (hartVisible == true)
                    mvi.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MinValueTime", arg));
                mvi.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MaxValue", arg));
                if (hartVisible == true)
                    mvi.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MaxValueTime", arg));
            }
            // The sensor temperature block repeats that layout with its own variables and reset
            // button.
            mvi = new MvItemInfo("SensorTemperature", arg.Dictionary.Text("welsalio_sId_130610_165617"));
            mvIl.Blocks.Add(mvi);
            mvi.Items.Add(new MvItemInfo("SensorTemperatureValue_Value", arg.Dictionary.Text("welsalio_sId_130610_113106")));
            mvi.Items.Add(new MvItemInfo("UserMinMaxSensorTemperatureValue_MinValue", arg));
            if (hartVisible == true)
                mvi.Items.Add(new MvItemInfo("UserMinMaxSensorTemperatureValue_MinValueTime", arg));
            mvi.Items.Add(new MvItemInfo("UserMinMaxSensorTemperatureValue_MaxValue", arg));
            if (hartVisible == true)
                mvi.Items.Add(new MvItemInfo("UserMinMaxSensorTemperatureValue_MaxValueTime", arg));
            mvi.Items.Add(new MvItemInfo("ResetUserMinMaxSensorTemperature", "", arg.Dictionary.Text("welsalio_sId_120417_083742"), MvItemInfo.ContolTypeSelection.button));
            if (arg.Context.DtmUser == DtmUsers.ServiceEbene1)
            {
                mvi.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("welsalio_sId_120417_083503"), MvItemInfo.ContolTypeSelection.label));
                mvi.Items.Add(new MvItemInfo("ServiceMinMaxSensorTemperatureValue_MinValue", arg));
                if (hartVisible == true)
                    mvi.Items.Add(new MvItemInfo("ServiceMinMaxSensorTemperatureValue_MinValueTime", arg));
                mvi.Items.Add(new MvItemInfo("ServiceMinMaxSensorTemperatureValue_MaxValue", arg));
                if (hartVisible == true)
                    mvi.Items.Add(new MvItemInfo("ServiceMinMaxSensorTemperatureValue_MaxValueTime", arg));
            }

            // The list always holds at least five blocks: status, additional measured values,
            // pressure, electronics temperature and sensor temperature.
            return mvIl;
        }

        #endregion

        #region Meldungstext für die 2. Spalte im Info-Bereich

        /// <summary>
        /// Text für die 2. Spalte im Info-Bereich
        /// </summary>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
        /// <returns>Text</returns>
        [DtmFunction("Text für die 2. Spalte im Info-Bereich")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public override string SgHeaderTextCol2(DtmMethodArgument arg)
        {
            // Joins a fixed dictionary label and the text for the active application with a colon.
            // An application value outside the known range shows as "---".
            return arg.Dictionary.Text("2224") + ": " + ApplicationText(arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt, arg);
        }


        /// <summary>
        /// Text für die Anwendung zur Anzeige im Info-Bereich
        /// </summary>
        /// <param name="app">ID-der_Anwendung</param>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
        /// <returns>Text</returns>
        [DtmFunction("Text für die Anwendung zur Anzeige im Info-Bereich")]
        [UsedVariables("")]
        [UsedFunctions("IsElDif")]
        public string ApplicationText(int app, DtmMethodArgument arg)
        {
            // The array index is the application value, so the order of these dictionary keys
            // decides which text each value gets. Seven entries cover the values 0 to 6.
            string[] labels = { "2913", "10139", "4331", "2914", "3517", "57", "Welsalio_sId_150317_105416" };
            string txt = "---";

            // A value below 0 or above 6 keeps the placeholder "---" and never gets the suffix.
            // For app = 2, the text is the dictionary entry for the third key, with a suffix in
            // parentheses added when IsElDif is true.
            if (app >= 0 && app < labels.Length)
            {
                txt = arg.Dictionary.Text(labels[app]);
                if (IsElDif(arg))
                    txt += " (" + arg.Dictionary.Text("welsalio_sId_130802_112018") + ")";
            }
            return txt;
        }

        #endregion 

        #region Formatierung - Geräteeinheit

        /// <summary>
        /// Formatierung für die eingestellte Geräteeinheit
        /// </summary>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
        /// <returns>Anzahl der Nachkommastellen</returns>
        [DtmFunction("Formatierung für die eingestellte Geräteeinheit")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public override int FormatInfoDeviceUnit(DtmMethodArgument arg)
        {
            // Reads the configured unit ID and passes it, with a base of three decimal places, to
            // the shared FormatInfo, whose result is returned unchanged. The FormatInfo wrappers
            // below follow the same pattern and differ only in where the unit ID comes from.
            int deviceUnitId = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            int dezPoints = 3;
            int ret = FormatInfo(arg, deviceUnitId, dezPoints);
            return ret;
        }

        /// <summary>
        /// Formatierung für eine Geräteeinheit
        /// </summary>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
        /// <returns>Anzahl der Nachkommastellen</returns>
        [DtmFunction("Formatierung für eine Geräteeinheit")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public int FormatInfoSelectedDeviceUnit(DtmMethodArgument arg, int deviceUnitId)
        {
            // Same as FormatInfoDeviceUnit, but the unit ID is supplied by the caller instead of
            // read from a variable.
            int dezPoints = 3;
            int ret = FormatInfo(arg, deviceUnitId, dezPoints);
            return ret;
        }


        /// <summary>
        /// Formatierung für die eingestellte Druckeinheit
        /// </summary>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
        /// <returns>Anzahl der Nachkommastellen</returns>
        [DtmFunction("Formatierung für die eingestellte Druckeinheit")]
        [UsedVariables("PressureValue_Unit")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public int FormatInfoPressureValueUnit(DtmMethodArgument arg)
        {
            // The pressure unit ID is taken from PressureValue_Unit.
            int deviceUnitId = arg.Variables.GetVariable("PressureValue_Unit").ValueInt;
            int dezPoints = 3;
            int ret = FormatInfo(arg, deviceUnitId, dezPoints);
            return ret;
        }

        /// <summary>
        /// Formatierung für die eingestellte Druckeinheit
        /// </summary>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
        /// <returns>Anzahl der Nachkommastellen</returns>
        [DtmFunction("Formatierung für die eingestellte Druckeinheit")]
        [UsedVariables("SensorStaticPressureValue_Unit")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public int FormatInfoStaticPressureValueUnit(DtmMethodArgument arg)
        {
            int deviceUnitId = arg.Variables.GetVariable("DeviceUnits_PressureUnit").ValueInt;
            int dezPoints = 3;
            int ret = FormatInfo(arg, deviceUnitId, dezPoints);
            return ret;
        }

        /// <summary>
        /// Formatierung für eine Druckeinheit
        /// </summary>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
        /// <returns>Anzahl der Nachkommastellen</returns>
        [DtmFunction("Formatierung für eine Druckeinheit")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public int FormatInfoSelectedPressureValueUnit(DtmMethodArgument arg, int preasureUnitId)
        {
            // The parameter is only copied under another name; the base of three digits and the
            // FormatInfo call match the other wrappers.
            int deviceUnitId = preasureUnitId;
            int dezPoints = 3;
            int ret = FormatInfo(arg, deviceUnitId, dezPoints);
            return ret;
        }

        /// <summary>
        /// Formatierung für den eingestellten PA_TB1_AdjustedValueUnit_UnitCode
        /// </summary>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
        /// <returns>Anzahl der Nachkommastellen</returns>
        [DtmFunction("Formatierung für den eingestellten PA_TB1_AdjustedValueUnit_UnitCode")]
        [UsedVariables("PA_TB1_SecondaryValue1Unit_UnitCode")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public int FormatInfoPaSecValue1Unit(DtmMethodArgument arg)
        {
            // Uses the unit code of the pb transducer block's first secondary value.
            int deviceUnitId = arg.Variables.GetVariable("PA_TB1_SecondaryValue1Unit_UnitCode").ValueInt;
            int dezPoints = 3;
            int ret = FormatInfo(arg, deviceUnitId, dezPoints);
            return ret;
        }

        /// <summary>
        /// Formatierung für den eingestellten FF_TB1_SecondaryValue1_Value
        /// </summary>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
        /// <returns>Anzahl der Nachkommastellen</returns>
        [DtmFunction("Formatierung für den eingestellten FF_TB1_SecondaryValue1_Value")]
        [UsedVariables("FF_TB1_SecondaryValue1Unit_UnitCode")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public int FormatInfoFfSecValue1Unit(DtmMethodArgument arg)
        {
            // Uses the unit code of the ff transducer block's first secondary value.
            int deviceUnitId = arg.Variables.GetVariable("FF_TB1_SecondaryValue1Unit_UnitCode").ValueInt;
            int dezPoints = 3;
            int ret = FormatInfo(arg, deviceUnitId, dezPoints);
            return ret;
        }

		/// <summary>
		/// Formatierung für die eingestellte Geräteeinheit
		/// </summary>
		/// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
		/// <returns>Anzahl der Nachkommastellen</returns>
		[DtmFunction("Formatierung für die eingestellte Geräteeinheit")]
		[UsedVariables("DeviceUnits_FlowUnit,UserDefinedUnitFlow_BaseFactor")]
		[UsedFunctions("UnitList.GetHartUnit")]
		public int FormatInfoFlowUnit(DtmMethodArgument arg)
		{
			// Starts from the stored flow unit ID. For bus types other than pb and ff, this ID is
			// used directly as the switch key.
			int deviceUnitId = arg.Variables.GetVariable("DeviceUnits_FlowUnit").ValueInt;

			ZalvarenSubDeviceId.BusTypes busType = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType;
			switch (busType)
			{
				case ZalvarenSubDeviceId.BusTypes.pb:
				case ZalvarenSubDeviceId.BusTypes.ff:
					// On pb and ff devices, the stored code is mapped through UnitList's PB_FF
					// table with GetHartUnit before the switch, so the case labels below are
					// matched against the mapped code, not the stored one.
					UnitList ul = new UnitList(UnitList.Table.PB_FF);
					deviceUnitId = ul.GetHartUnit(arg.Variables.GetVariable("DeviceUnits_FlowUnit").ValueInt);
					break;
			}

			// Flow values start from four decimal places. Each unit group below subtracts from
			// this base, so changing dezPoints shifts every group together.
			int dezPoints = 4;
			int decPlaces = 0;
			switch (deviceUnitId)
			{
				#region FormatInfoFlowUnitL()
				// L=0,1
                case 70:    // l/min
                case 71:    // l/h
                case 72:    // m³/min
					{
						decPlaces = dezPoints - 2;
					}
					break;

				// L=1
				case 15:    // inH2O [4°C]
                case 16:    // inH2O [60°F]
                case 17:    // mmH2O [4°C]
                case 18:    // mmH2O [68°F]
                case 22:    // gal/min(imp.)
                case 24:    // yd?/min
                case 26:    // mgal/d(imp.)
                case 27:    // lgal/d(imp.)
                case 30:    // ft?/d
                case 31:    // ft?/s
                case 73:    // gpm(UK)/Adj
                case 74:    // gpm(UK)/s
                case 75:    // gpm(UK)
                case 76:    // gpm(UK)/h
                case 80:    // yd?/d
                case 81:    // yd?/h
                case 82:    // yd?/s
                case 83:    // in?/s
                case 130:   // Imp/m
                case 132:   // Imp/h
                case 133:   // Imp/GPH
                case 134:   // Imp/yd
                case 135:   // Imp/yd²
                case 136:   // Imp/yd³
                case 137:   // Imp/ft
                case 138:   // Imp/ft²
                case 235:   // Unit_Msec_unit – reserve for future use
					{
						decPlaces = dezPoints - 1;
					}
					break;

				// L=2
                case 19:    // Pa
                case 23:    // hPa
                case 25:    // kPa
                case 28:    // Torr
                case 29:    // inHg
                case 77:    // cm?
                case 78:    // cm?/d
                case 79:    // cm?/h
                case 84:    // ft
                case 85:    // m
                case 86:    // inch
                case 87:    // cm
                case 88:    // mm
                case 131:   // MCF/min
					{
                        decPlaces = dezPoints;					
					}
					break;

				//UserInputUnitID 244; 0x F4
				//DefaultUnitID 240; 0x F0
				case 244:
					{
						// For the user-defined flow unit, the count depends on its base factor.
						// The checks run in order and the last true one wins. A factor of 250
						// passes >= 10 (giving 3) and >= 100 (giving 2) but not >= 1000, so it
						// ends at 2. Any factor below 10, including zero or negative, stays at 4,
						// and 10000 or more gives 0.
						double baseFactor = arg.Variables.GetVariable("UserDefinedUnitFlow_BaseFactor").ValueDbl;
						if (baseFactor < 10.0)
							decPlaces = dezPoints;
						if (baseFactor >= 10.0)
							decPlaces = dezPoints - 1;
						if (baseFactor >= 100.0)
							decPlaces = dezPoints - 2;
						if (baseFactor >= 1000.0)
							decPlaces = dezPoints - 3;
						if (baseFactor >= 10000.0)
							decPlaces = dezPoints - 4;
					}
					break;

				#endregion

				#region Sonstiges
				// Any unit ID not listed above gets the full four decimal places.
				default:
					{
						decPlaces = dezPoints;
					}
					break;
				#endregion
			}
			// Keeps the result at zero or above, so a caller never gets a negative decimal count.
			if (decPlaces < 0)
				decPlaces = 0;

			return decPlaces;
		}

        /// <summary>
        /// Formatierung für die eingestellte Geräteeinheit
        /// </summary>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
        /// <returns>Anzahl der Nachkommastellen</returns>
        [DtmFunction("Formatierung für die eingestellte Geräteeinheit")]
        [UsedVariables("DeviceUnits_DensityUnit")]
        [UsedFunctions("FormatInfo")]
        public int FormatInfoDensityValueUnit(DtmMethodArgument arg)
        {
            int deviceUnitId = arg.Variables.GetVariable("DeviceUnits_DensityUnit").ValueInt;
            int dezPoints = 3;
            int ret = FormatInfo(arg, deviceUnitId, dezPoints);
            return ret;
        }


        /// <summary>
        /// Formatierung für die angegebene Einheit
        /// </summary>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
        /// <returns>Anzahl der Nachkommastellen</returns>
        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables("Level_Scaling_DecimalPlacesDisplay")]
        [UsedFunctions("")]
        public override int FormatInfoScaling(DtmMethodArgument arg, int dzpStandard)
        {
            // Three decimal places is the fallback whenever the bus type or block number selects
            // no variable, and also when reading a variable throws.
            int decPlaces = 3;
			try
			{
				switch (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType)
				{
					case ZalvarenSubDeviceId.BusTypes.pb:
						// On pb devices, arg.BlockNo picks one of three function block scaling
						// variables. Any other block number keeps 3.
						switch (arg.BlockNo)
						{
							case 1: { decPlaces = arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").ValueInt; } break;
							case 2: { decPlaces = arg.Variables.GetVariable("PA_FB2_OutScale_DecPoint").ValueInt; } break;
							case 3: { decPlaces = arg.Variables.GetVariable("PA_FB3_OutScale_DecPoint").ValueInt; } break;
						}
						break;

					// ff devices always use the fallback of 3.
					case ZalvarenSubDeviceId.BusTypes.ff:
						break;

					// hart and any other bus type read the level scaling display decimal places.
					default:
						decPlaces = arg.Variables.GetVariable("Level_Scaling_DecimalPlacesDisplay").ValueInt;
						break;
				}
			}
			catch
			{ }
			// The assignment happens only after ValueInt has been read. So if reading a variable
			// throws, the exception is swallowed and decPlaces is returned still at 3.
			return decPlaces;
		}



        #endregion

        #region Druck-kundenspezifische Einheiten

        /// <summary>
        /// Aktualisiert die DeviceUnits_PressureUnit beim ändern der Einheitengruppe für Skalierung
        /// </summary>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
        [DtmFunction("")]
        [UsedVariables("UnitGroup_ScalingUnitGroup,Scaling_ScalingUnit")]
        [UsedFunctions("ScalingUnitsList")]
        public override void PostEditScalingUnitGroup(DtmMethodArgument arg)
        {
            // When the scaling unit group changes, the scaling unit is set to the first entry of
            // that group's unit list and marked as changed offline. This assumes ScalingUnitsList
            // returns at least one item for the selected group.
            SelectionList SL = ScalingUnitsList(arg, arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueInt);
            arg.Variables.GetVariable("Scaling_ScalingUnit").ValueInt = SL.Items[0].NumValue;
            arg.Variables.GetVariable("Scaling_ScalingUnit").SetOfflineChanged();
        }

        /// <summary>
        /// Setzt im Gerät die der Auswahl entsprechende Skalierungsgruppe ein
        /// </summary>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
		[DtmFunction("")]
        [UsedVariables("Scaling_ScalingUnit,UnitGroup_ScalingUnitGroup")]
        [UsedFunctions("ScalingUnitsList")]
        public override bool SetScalingUnitGroupSel(DtmMethodArgument arg)
        {
            // Works out the unit group from the stored scaling unit, the reverse of
            // PostEditScalingUnitGroup. If no group contains the unit, group 0 is stored.
            int action = 0;
            InstanceVariable VarScalingUnit = arg.Variables.GetVariable("Scaling_ScalingUnit");
            // Without a scaling unit variable there is nothing to work from, so the method returns
            // true and leaves the group unchanged.
            if (VarScalingUnit == null)
            {
                return true;
            }
            SelectionList Sl = new SelectionList();
            // Groups 0 to 9 are searched in full. If a unit appears in more than one group, the
            // highest matching group number is kept, because each later match overwrites action.
            for (int gr = 0; gr < 10; gr++)
            {
                Sl = ScalingUnitsList(arg, gr);
                for (int i = 0; i < Sl.Items.Count; i++)
                {
                    if (VarScalingUnit.ValueInt == Sl.Items[i].NumValue)
                        action = gr;
                }
            }
            // Unlike PostEditScalingUnitGroup, this does not call SetOfflineChanged. It sets the
            // status to validModified directly and resets Modified to 0.
            InstanceVariable Var = arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup");
            Var.ValueInt = action;
			Var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            Var.Modified = 0;
            // The method returns true on both of its return paths.
            return true;
        }

        #endregion

        #region Konfiguration Kennlinieneinstellung

        /// <summary>
        /// Prüft ob das Gerät die Begrenzung auf SI-Einheiten unterstützt
        /// </summary>
        /// <param name="arg">Arguments for function ( Instances: Variables, Communication, CustomValue, PvaDefinitions)</param>
        /// <returns></returns>
        [DtmFunction("Prüft ob das Gerät die Begrenzung auf SI-Einheiten unterstützt")]
        [UsedVariables("DeviceConfig_General_UnitLimitation")]
        [UsedFunctions("")]
        public override bool CheckSiUnit(DtmMethodArgument arg)
        {
            bool Show = false;
            // Limitation to SI units is reported only when the variable exists and holds 2. Any
            // other value, or a missing variable, gives false.
            InstanceVariable Var = arg.Variables.GetVariable("DeviceConfig_General_UnitLimitation");
            if (Var != null)
            {

                if (Var.ValueInt == 2)
                    Show = true;
            }
            return Show;
        }

        #region Elektronik

        /// <summary>
        /// Prüft ob ein zweiter Stromausgang möglich ist
        /// </summary>
        /// <param name="arg">Argument</param>
        /// <returns></returns>
        [DtmFunction("Prüft ob ein zweiter Stromausgang möglich ist")]
        [UsedVariables("DeviceConfig_AdditionalElectronicsType")]
        [UsedFunctions("")]
        public override bool ShowConfigurationOutput2(DtmMethodArgument arg)
        {
            bool Show = false;
            ZalvarenSubDeviceId sub = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // The second current output configuration is offered only for HART devices on which
            // the additional electronics type variable exists. The variable's value is not
            // checked, only that it exists.
            if (IsHart(arg))
            {
                InstanceVariable Var = arg.Variables.GetVariable("DeviceConfig_AdditionalElectronicsType");
                
                if (Var != null)
                    Show = true;
            }

            return Show;
        }
        #endregion
        #endregion
    }
}
