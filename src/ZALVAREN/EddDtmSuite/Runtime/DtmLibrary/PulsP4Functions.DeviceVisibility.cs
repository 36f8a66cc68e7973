/*
 * Device-specific callbacks for the Puls P4 user interface and assistants. Each method answers
 * from the current values in arg.Variables, the device type id, or inherited helpers such as
 * IsHart, IsPa, IsSIL and GetActiveSimulationName, and keeps no fields of its own, so call order
 * does not change a result. ValidationNetworkCode is the one method that writes anything: it sets
 * the NetworkCodeTemp status, its Modified flag and a message in OutParameter. The two summary
 * methods either hand work to LinearizationDataStorageV2 or build an AssistantSummaryItem list.
 * The remaining methods are true/false predicates for visibility and availability, several reading
 * the changed-flags defined by SetupAssistantLevelParameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
using System.Text.RegularExpressions;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    #region class PulsP4Functions

    /// <summary>
    ///  class with all device specific user functions for Pulses
    /// </summary>
    /// 
    public partial class PulsP4Functions : P3FmcwFunctions
    {
        /// <summary>
        /// Werte der SetupAssist-Merker: 1 = geändert (siehe Wiederherstellung in PulsP4Functions.WorkInProgressData:
        /// gesetztes Bit 1, gelöschtes Bit 2, Grundwert 0)
        /// </summary>
        public static class SetupAssistantLevelParameters
        {
            /// <summary>
            /// Each enum has a single member equal to 1, cast to int and compared with a
            /// SetupAssist_* variable. Node is the one compared with SetupAssist_BlockDistance;
            /// only an exact 1 counts as changed in the function-test checks below.
            /// </summary>
            public enum Node { NodeChange = 1 }
            public enum EpsilonR { EpsilonRChange = 1 }
            public enum VesselTop { VesselTopChanged = 1 }
            /// <summary>
            /// Compared with SetupAssist_SpecialParamsChanged, not with a variable named after
            /// application type.
            /// </summary>
            public enum ApplicationTypeChanged { TypeChanged = 1 }
            public enum SensorPosition { PositionChanged = 1 }
            public enum AgitatorBlades { AgitatorBladesChanged = 1 }
            public enum Surface { surfacechanged = 1 }
            public enum Foam { foamDetectedChanged = 1 }
        }
        
        #region DTM functions

        #region EDDL units

        /// <summary>
        /// Validation of user defined variables NetworkCode
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool ValidationNetworkCode(DtmMethodArgument arg)
        {
            // Starts as valid; only the length check, the regex or an empty stored value turn it
            // false.
            bool value = true;


            // If NetworkCodeTemp does not exist, no check runs and the method returns true with no
            // status change and no message.
            if (arg.Variables.GetVariable("NetworkCodeTemp") != null)
            {

                // The candidate text in ValueToCheck is checked here, while the stored variable
                // value is checked further down.
                string unitName = arg.ValueToCheck;
                // Allowed length is 8 to 20 characters inclusive: "abc" (3) fails as too short, a
                // 25-character text fails as too long, and a 12-character text goes on to the
                // regex.
                if (unitName.Length < 8 || unitName.Length > 20)
                {
                    value = false;
                    if (unitName.Length < 8)
                    {
                        // Too-short text marks the variable invalidModified and returns the
                        // short-text message from the dictionary.
                        arg.Variables.GetVariable("NetworkCodeTemp").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                        arg.OutParameter = arg.Dictionary.Text("writerA_sId_240729_142942");
                    }
                    else if (unitName.Length > 20)
                    {
                        // Too-long text gets the same invalid status but a different message key.
                        arg.Variables.GetVariable("NetworkCodeTemp").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                        arg.OutParameter = arg.Dictionary.Text("writerA_sId_240729_143217");
                    }

                    // Returning here skips the regex and also skips setting Modified to 1 at the
                    // end.
                    return value;
                }
                // Any exception from building or running the regex is caught and treated as
                // invalid input, so the method never throws from here.
                try
                {
                    // Anchored with ^ and +$, so the whole text, at least one character, must come
                    // from the class: "Plant-01/A" matches, while "Plant 01" fails because a space
                    // is not in the class.
                    Regex regex = new Regex("^[A-Za-z0-9_?!%+\\-&#\\\\.\\\\,$@:;=/()//[{}/\\]\\\\]+$", RegexOptions.IgnoreCase);//includes a-z A-Z 0-9 _ ? % + - . , ; = ! / [ ] { } ( ) & # \ $ @ :
                    if (!regex.IsMatch(unitName))
                        value = false;
                }
                catch
                {
                    value = false;
                }

                // Information item must have a value.
                if (value == true && arg.Variables.GetVariable("NetworkCodeTemp").ValueStr != "")
                {
                    // Valid only if the candidate passed the regex and the variable's stored
                    // ValueStr is not empty; OutParameter is cleared so no message is shown.
                    arg.Variables.GetVariable("NetworkCodeTemp").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                    arg.OutParameter = "";
                }
                else
                {
                    // Reached both when the regex failed and when the stored value is empty; both
                    // cases get the same message key.
                    arg.Variables.GetVariable("NetworkCodeTemp").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                    arg.OutParameter = arg.Dictionary.Text("writerB_sId_528");
                }
                // Marks the variable as modified whenever the length check passed, whatever the
                // regex result.
                arg.Variables.GetVariable("NetworkCodeTemp").Modified = 1;
            }

            // True only if the length check and the regex passed; the stored-value check changes
            // the status but not this result.
            return value;
        }

        #endregion

        #region summaries

        /// <summary>
        /// Stellt den Inhalt der Zusammenfassung der Einbaupositionseinstellung der Regelseite im Assistenten für die Einstellung des P4 bereit.
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>Nie.</returns>
        [DtmFunction("Linearisierungsdaten speichern")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostPageLinearizationSummary(DtmMethodArgument arg)
        {
            // A new storage object is created for each call from the same method argument and is
            // dropped when the call returns.
            LinearizationDataStorageV2 linearizationDataStorageV2 = new LinearizationDataStorageV2(arg);
            // All the reading of variables and writing of the linearization documentation happens
            // inside this single call.
            linearizationDataStorageV2.ReadFromVariablesAndWriteToLinearizationDocu();
        }

        /// <summary>
        /// Stellt den Inhalt der Zusammenfassung des Linearisierungsassistenten bereit.
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>Zusammenfassungsliste.</returns>
        [DtmFunction("Einträge für die Zusammenfassung der Linearisierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public AssistantSummaryItem[] WizzardSummaryLinAssist(DtmMethodArgument arg)
        {
            // The unit table follows the device type data, so every unit text below comes from the
            // same table.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // Items are collected in an untyped list and turned into a typed array at the end.
            ArrayList summaryItemsA = new ArrayList();
            AssistantSummaryItem item = new AssistantSummaryItem();

            // The first group is a caption followed by the max and min adjustment values.
            item.ItemType = AssistantSummaryItem.SummaryType.Caption;
            item.Label = arg.Dictionary.Text("3501");//Abgleich
            summaryItemsA.Add(item);
            // Worked out once and used for both the max and the min value, so both show the same
            // number format.
            int formatInfo = FormatInfoDeviceUnitExtended(arg);
            // The same unit text is appended to both adjustment values.
            string unit = unitList.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
            item = new AssistantSummaryItem();
            item.ItemType = AssistantSummaryItem.SummaryType.Value;
            item.Label = arg.Dictionary.Text("e3");
            // The value text is the formatted number, a single space, then the unit text.
            item.Value = GetFormatedValue(arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl, formatInfo)  + " " + unit;
            summaryItemsA.Add(item);
            item = new AssistantSummaryItem();
            item.ItemType = AssistantSummaryItem.SummaryType.Value;
            item.Label = arg.Dictionary.Text("e4");
            item.Value = GetFormatedValue(arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl, formatInfo)  + " " + unit;
            summaryItemsA.Add(item);


            // The second group's caption always appears; which rows follow depends on the bus
            // branch below.
            item = new AssistantSummaryItem();
            item.ItemType = AssistantSummaryItem.SummaryType.Caption;
            item.Label = arg.Dictionary.Text("3904");//Skalierung(Füllstand)
            summaryItemsA.Add(item);



            // PA devices get seven rows from the PA_FB1 channel, PV scale and out scale; every
            // other device gets four rows from the Level_Scaling variables.
            if (IsPa(arg))
            {//profiBUS
                item = new AssistantSummaryItem();
                item.ItemType = AssistantSummaryItem.SummaryType.Value;
                item.Label = arg.Dictionary.Text("3903");//Wert
                // The parameter description is looked up by name and passed to the formatter
                // together with the variable name, context and block number.
                Parameter param = arg.ParameterList.Items.GetItemByName("PA_FB1_Channel_Channel");
                item.Value = DocumentationUtil.FormattedVariableValue("PA_FB1_Channel_Channel", arg.Context, arg.Variables, param, arg.Dictionary, arg.BlockNo);
                summaryItemsA.Add(item);
                item = new AssistantSummaryItem();
                item.ItemType = AssistantSummaryItem.SummaryType.Value;
                item.Label = arg.Dictionary.Text("2227");//Skala unten
                param = arg.ParameterList.Items.GetItemByName("PA_FB1_PVScale_LoScale");
                item.Value = DocumentationUtil.FormattedVariableValue("PA_FB1_PVScale_LoScale", arg.Context, arg.Variables, param, arg.Dictionary, arg.BlockNo);
                summaryItemsA.Add(item);
                item = new AssistantSummaryItem();
                item.ItemType = AssistantSummaryItem.SummaryType.Value;
                item.Label = arg.Dictionary.Text("2228");//Skala oben
                param = arg.ParameterList.Items.GetItemByName("PA_FB1_PVScale_HiScale");
                item.Value = DocumentationUtil.FormattedVariableValue("PA_FB1_PVScale_HiScale", arg.Context, arg.Variables, param, arg.Dictionary, arg.BlockNo);
                summaryItemsA.Add(item);
                item = new AssistantSummaryItem();
                item.ItemType = AssistantSummaryItem.SummaryType.Value;
                item.Label = arg.Dictionary.Text("writerB_sId_319");//Einheit
                // Unlike the other PA rows, the unit is a unit-list lookup on the numeric
                // UnitCode, not a FormattedVariableValue call.
                item.Value = unitList.Unit(arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt);
                summaryItemsA.Add(item);
                item = new AssistantSummaryItem();
                item.ItemType = AssistantSummaryItem.SummaryType.Value;
                item.Label = arg.Dictionary.Text("writerC_sId_490");//Dezimalstellen
                param = arg.ParameterList.Items.GetItemByName("PA_FB1_OutScale_DecPoint");
                item.Value = DocumentationUtil.FormattedVariableValue("PA_FB1_OutScale_DecPoint", arg.Context, arg.Variables, param, arg.Dictionary, arg.BlockNo);
                summaryItemsA.Add(item);
                item = new AssistantSummaryItem();
                item.ItemType = AssistantSummaryItem.SummaryType.Value;
                item.Label = arg.Dictionary.Text("2229");//Skala unten
                param = arg.ParameterList.Items.GetItemByName("PA_FB1_OutScale_LoScale");
                item.Value = DocumentationUtil.FormattedVariableValue("PA_FB1_OutScale_LoScale", arg.Context, arg.Variables, param, arg.Dictionary, arg.BlockNo);
                summaryItemsA.Add(item);
                item = new AssistantSummaryItem();
                item.ItemType = AssistantSummaryItem.SummaryType.Value;
                item.Label = arg.Dictionary.Text("2230");//Skala oben
                param = arg.ParameterList.Items.GetItemByName("PA_FB1_OutScale_HiScale");
                item.Value = DocumentationUtil.FormattedVariableValue("PA_FB1_OutScale_HiScale", arg.Context, arg.Variables, param, arg.Dictionary, arg.BlockNo);
                summaryItemsA.Add(item);
            }
            else
            {//hart
                // Non-PA branch: unit, decimal places, upper and lower scaled values, in that
                // order.
                item = new AssistantSummaryItem();
                item.ItemType = AssistantSummaryItem.SummaryType.Value;
                item.Label = arg.Dictionary.Text("2607");//EInheit
                item.Value = unitList.Unit(arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt);
                summaryItemsA.Add(item);
                item = new AssistantSummaryItem();
                item.ItemType = AssistantSummaryItem.SummaryType.Value;
                item.Label = arg.Dictionary.Text("4616");//Dezimal
                // Declared here because this branch does not share the PA branch's param variable.
                Parameter param = arg.ParameterList.Items.GetItemByName("Level_Scaling_DecimalPlacesDisplay");
                item.Value = DocumentationUtil.FormattedVariableValue("Level_Scaling_DecimalPlacesDisplay", arg.Context, arg.Variables, param, arg.Dictionary, arg.BlockNo);
                summaryItemsA.Add(item);
                item = new AssistantSummaryItem();
                item.ItemType = AssistantSummaryItem.SummaryType.Value;
                item.Label = arg.Dictionary.Text("2624");//Oben
                param = arg.ParameterList.Items.GetItemByName("Level_Scaling_MaxScaledValue");
                item.Value = DocumentationUtil.FormattedVariableValue("Level_Scaling_MaxScaledValue", arg.Context, arg.Variables, param, arg.Dictionary, arg.BlockNo);
                summaryItemsA.Add(item);
                item = new AssistantSummaryItem();
                item.ItemType = AssistantSummaryItem.SummaryType.Value;
                item.Label = arg.Dictionary.Text("2623");//Unten
                param = arg.ParameterList.Items.GetItemByName("Level_Scaling_MinScaledValue");
                item.Value = DocumentationUtil.FormattedVariableValue("Level_Scaling_MinScaledValue", arg.Context, arg.Variables, param, arg.Dictionary, arg.BlockNo);
                summaryItemsA.Add(item);
            }

            // The array size equals the collected count: 4 common items plus 7 for PA gives 11, or
            // plus 4 otherwise gives 8.
            AssistantSummaryItem[] summaryItems = new AssistantSummaryItem[summaryItemsA.Count];
            summaryItemsA.CopyTo(summaryItems);
            return summaryItems;
        }


        #endregion

        #region Version related functions


        /// <summary>
        /// Bestimmt, ob die Raddar-Version Puls 6x HART gleich oder größer als V1.01.00.10 ist.
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>true, wenn Device HART</returns>
        [DtmFunction("Erweiterung der Display-Sprachen für  Puls 6x HART ab Verion 1.01.00.10")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool IsDisplayLangRev2(DtmMethodArgument arg)
        {
            // The bus type is derived from the device type id, not from any variable.
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (subDevId.BusType)
            {
                // These four bus types return true without reading FirmwareVersion.
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                case ZalvarenSubDeviceId.BusTypes.modbus:
                case ZalvarenSubDeviceId.BusTypes.profinet:
                    return true;
                default:
                    {
                        // Every other bus type is true only if Composite is at least this
                        // threshold; the comparison is inclusive, so equality passes.
                        UInt32 devVer = 1010010;
                        // The FirmwareVersion integer is read only on this path.
                        DeviceVersionInfo version = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
                        return (version.Composite >= devVer);
                    }
            }
        }

        /// <summary>
        /// Bestimmt, ob die Raddar-Version Puls 6x HART gleich oder größer als V1.04.00.00 ist.
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>true, wenn Device HART</returns>
        [DtmFunction("Erweiterung der Display-Sprachen für Puls 6x HART ab Verion 1.04.00.00")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool IsDisplayLangRev3(DtmMethodArgument arg)
        {
            // Same structure as IsDisplayLangRev2; only the firmware threshold differs.
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (subDevId.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                case ZalvarenSubDeviceId.BusTypes.modbus:
                case ZalvarenSubDeviceId.BusTypes.profinet:
                    return true;
                default:
                    {
                        // A higher threshold than in IsDisplayLangRev2, so a firmware that passes
                        // this check also passes that one.
                        UInt32 devVer = 1040000;
                        DeviceVersionInfo version = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
                        return (version.Composite >= devVer);
                    }
            }
        }

        #endregion

        /// <summary>
        /// Returns the device specific config page name. Used as overload for DevicePageBase.ConfigPageName.
        /// </summary>
        /// <param name="context">the dtm context</param>
        /// <returns>name of device specific configuration page</returns>
        [DtmFunction("Name der Konfigurationsseite")]
        [UsedVariables("")]
        [UsedFunctions("GetActiveSimulationName")]
        public override string ConfigPageName(DtmContext context)
        {
            // A fixed page name whatever the context.
            return "ConfigurationPulsP4";
        }

        /// <summary>
        /// controls visibility of a simulation value
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>visibility of simulation value</returns>
        [DtmFunction("steuert Sichtbarkeit von Simulationswerten")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetActiveSimulationName")]
        public override bool SimulationValueVisible(DtmMethodArgument arg)
        {
            bool enabled;

            // True when GetActiveSimulationName returns any name, meaning a simulation is active.
            enabled = (GetActiveSimulationName(arg) != null);
            if (!enabled)
            {
                // With no simulation active, every listed value field is hidden at once; the
                // matching enable items are not listed and still go on to the selection check
                // below.
                string name = arg.ValueToCheck;
                switch (name)
                {
                    case "Level_SimulationPhysical_Value":
                    case "Level_SimulationHeight_Value":
                    case "Level_SimulationPercent_Value":
                    case "Level_SimulationLinPercent_Value":
                    case "Level_SimulationReliability_Value":
                    case "Simulation_Temperature_Value":
                    case "MainCurrentOutput_Simulation_Value":
                    case "SecondCurrentOutput_Simulation_Value":
                    case "PA_FB1_Simulate_Value":
                    case "PA_FB2_Simulate_Value":
                    case "PA_FB3_Simulate_Value":
                    case "FF_FB1_Simulate_SimulateValue":
                    case "FF_FB2_Simulate_SimulateValue":
                    case "FF_FB3_Simulate_SimulateValue":
                    case "Level_SimulationMeasurementRate_Value":
                    case "SensorInputVoltageSimulation_Value":
                    case "Level_SimulationScaling_Value":
                    case "Simulation_AplSignalNoiseRatio_Value":
                    case "PN_FB_Distance_Simulate_Value":
                    case "PN_FB_Level_Simulate_Value":
                    case "PN_FB_Volume_Simulate_Value":
                    case "PN_FB_Percent_Simulate_Value":
                    case "PN_FB_LinPercent_Simulate_Value":
                        return false;
                }
            }

            // The selection number decides which single enable/value pair is shown.
            int value = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
            switch (arg.ValueToCheck)
            {
                    // only one simulation is possible at a time
                case "Level_SimulationPhysical_Enable":
                // Each enable item and its value item share one selection number. For example,
                // with selection 6, Level_SimulationHeight_Enable is visible, and
                // Level_SimulationHeight_Value is visible only while a simulation is active.
                case "Level_SimulationPhysical_Value":
                    return value == 0;//in altem Code aus LOCK-Item-Liste konvertiert
                case "Level_SimulationHeight_Enable":
                case "Level_SimulationHeight_Value":
                    return value == 6;
                case "Level_SimulationPercent_Enable":
                case "Level_SimulationPercent_Value":
                    return value == 1;
                case "Level_SimulationLinPercent_Enable":
                case "Level_SimulationLinPercent_Value":
                    return value == 2;
                case "Level_SimulationReliability_Enable":
                case "Level_SimulationReliability_Value":
                    return value == 11;
                case "Simulation_Temperature_Enable":
                case "Simulation_Temperature_Value":
                    return value == 5;
                case "MainCurrentOutput_Simulation_Enable":
                case "MainCurrentOutput_Simulation_Value":
                    return value == 4;
                case "SecondCurrentOutput_Simulation_Enable":
                case "SecondCurrentOutput_Simulation_Value":
                    return value == 20;
                // The PA and FF function-block pairs use the same numbers 7, 8 and 9, so one
                // selection shows whichever of the two names the page asks about.
                case "PA_FB1_Simulate_Enabled":
                case "PA_FB1_Simulate_Value":
                    return value == 7;
                case "PA_FB2_Simulate_Enabled":
                case "PA_FB2_Simulate_Value":
                    return value == 8;
                case "PA_FB3_Simulate_Enabled":
                case "PA_FB3_Simulate_Value":
                    return value == 9;
                case "FF_FB1_Simulate_EnableDisable":
                case "FF_FB1_Simulate_SimulateValue":
                    return value == 7;
                case "FF_FB2_Simulate_EnableDisable":
                case "FF_FB2_Simulate_SimulateValue":
                    return value == 8;
                case "FF_FB3_Simulate_EnableDisable":
                case "FF_FB3_Simulate_SimulateValue":
                    return value == 9;
                case "Level_SimulationMeasurementRate_Enable":
                case "Level_SimulationMeasurementRate_Value":
                    return value == 24;
                case "SensorInputVoltageSimulation_Enable":
                case "SensorInputVoltageSimulation_Value":
                    return value == 30;
                case "Level_SimulationScaling_Enable":
                case "Level_SimulationScaling_Value":
                    return value == 3;
                // Listing Value before Enable here makes no difference; both labels fall through
                // to the same return.
                case "Simulation_AplSignalNoiseRatio_Value":
                case "Simulation_AplSignalNoiseRatio_Enable":
                    return value == 34;
                case "PN_FB_Distance_Simulate_Value":
                case "PN_FB_Distance_Simulate_Enable":
                    return value == 39;
                case "PN_FB_Level_Simulate_Value":
                case "PN_FB_Level_Simulate_Enable":
                    return value == 40;
                case "PN_FB_Volume_Simulate_Value":
                case "PN_FB_Volume_Simulate_Enable":
                    return value == 41;
                case "PN_FB_Percent_Simulate_Value":
                case "PN_FB_Percent_Simulate_Enable":
                    return value == 42;
                case "PN_FB_LinPercent_Simulate_Value":
                case "PN_FB_LinPercent_Simulate_Enable":
                    return value == 43;
                // Any name not listed leaves the switch and is hidden.
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// indicates if a simulation is running
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>visibility of simulation value</returns>
        [DtmFunction("gibt an ob Simulation läuft")]
        [UsedVariables("")]
        [UsedFunctions("GetActiveSimulationName")]
        public override bool SimulationMeasuredValueSelectionVisible(DtmMethodArgument arg)
        {
            // Visible only when no simulation is active, the opposite of the condition that
            // unhides value fields in SimulationValueVisible.
            return (GetActiveSimulationName(arg) == null);
        }

        #region Application

        /// <summary>
        /// prevents solids measurement if projectable
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns></returns>
        [DtmFunction("Flüssigkeitsmessung immer erlauben")]
        [UsedVariables("Application_MediumType")]
        [UsedFunctions("")]
        public override bool ApplicationSolidsVisible(DtmMethodArgument arg)
        {
            // Only an exact 1 returns true; every other medium type, including 0, returns false.
            if (arg.Variables.GetVariable("Application_MediumType").ValueInt == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// prevents solids measurement if projectable
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns></returns>
        [DtmFunction("Flüssigkeitsmessung nur bei Mediumtyp Flüssigkeit erlauben")]
        [UsedVariables("Application_MediumType")]
        [UsedFunctions("")]
        public override bool ApplicationLiquidsVisible(DtmMethodArgument arg)
        {
            // Only an exact 0 returns true, so for a given medium type this method and
            // ApplicationSolidsVisible are never both true.
            if (arg.Variables.GetVariable("Application_MediumType").ValueInt == 0)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// prevents Schüttgutmessung bedecken für alle Behälterdecken-Varianten
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>true if visible</returns>
        [DtmFunction("Bei Flüssigkeitsmessung die Anzeige der Listen Behälterdecke/Behälterboden nicht immer anzeigen")]
        [UsedVariables("Application_ApplicationTypeLiquids")]
        [UsedFunctions("ApplicationLiquidsVisible")]
        public override bool VesselLiquidsVisible(DtmMethodArgument arg)
        {
            bool vesselLiquidVisible = false;

            // If the liquids check fails, the result stays false without reading the application
            // type.
            if (ApplicationLiquidsVisible(arg))
            {
                switch (arg.Variables.GetVariable("Application_ApplicationTypeLiquids").ValueInt)
                {//FFAE-150502-01
                    // Application types 5 to 11 hide the lists: type 7 gives false, type 4 or 12
                    // gives true.
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                        {
                            vesselLiquidVisible = false;
                        }
                        break;
                    default:
                        // Any other type, negative ones included, makes the lists visible.
                        vesselLiquidVisible = true;
                        break;
                }
            }
            return vesselLiquidVisible;
        }

        #endregion Application

        /// <summary>
        /// indicates if Curve Wizard is available
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>availability</returns>
        [DtmFunction("gibt an ob Linearisierugsassistent ausgeführt werden kann")]
        [UsedVariables("LinarizationCurve_CurveType")]
        [UsedFunctions("")]
        public override bool LinearizationAssistentAvailable(DtmMethodArgument arg)
        {
            bool ret = false;

            // A null Context returns false before any variable is read.
            if (arg.Context != null)
            {
                // The boundary is inclusive: curve type 127 gives false, 128 gives true.
                if (arg.Variables.GetVariable("LinarizationCurve_CurveType").ValueInt >= 128)//pulsF
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// true: if device is capable of time upload
        /// </summary>
        /// <returns>true if device is capable of time upload</returns>
        [DtmFunction("Gerät mit Echtzeituhr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsTimeUploadSupported()
        {
            // Fixed true; no variable or device id is read.
            return true;
        }

        /// <summary>
        /// returns if current output config page is visible
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>true if visible</returns>
        [DtmFunction("Sichtbarkeit Seite Stromausgang")]
        [UsedVariables("")]
        [UsedFunctions("IsHart")]
        public override bool CurrentOutputVisible(DtmMethodArgument arg)
        {
            // The page follows IsHart alone.
            return IsHart(arg);
        }

        /// <summary>
        /// returns if current output config page is visible
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>true if visible</returns>
        [DtmFunction("Sichtbarkeit Seite Stromausgang")]
        [UsedVariables("DeviceConfig_General_AdditionalElectronicsType")]
        [UsedFunctions("CheckHartStandard")]
        public bool CurrentOutputHartStandardVisible(DtmMethodArgument arg)
        {
            // && stops early, so the electronics type is read only when CheckHartStandard is true;
            // type 2 hides the page, and every other type leaves it visible.
            return
                (
                CheckHartStandard(arg) &&
                arg.Variables.GetVariable("DeviceConfig_General_AdditionalElectronicsType").ValueInt != 2
                );
        }

        /// <summary>
        /// returns if page "current output 2" is visible
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>true if visible</returns>
        [DtmFunction("Seite Stromausgang 2 nur sichtbar mit Zusatzelektronik")]
        [UsedVariables("DeviceConfig_General_AdditionalElectronicsType")]
        [UsedFunctions("IsHart")]
        public override bool CurrentOutput2Visible(DtmMethodArgument arg)
        {
            // Needs both HART and electronics type exactly 3; with type 3 the page above can be
            // visible at the same time.
            return (IsHart(arg) && arg.Variables.GetVariable("DeviceConfig_General_AdditionalElectronicsType").ValueInt == 3);
        }



        /// <summary>
        /// True if Device with Modbus
        /// </summary>
        /// <returns>true if Device with Modbus</returns>
        [DtmFunction("Gerät mit Modbus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool ModbusVisible(DtmMethodArgument arg)
        {
            // The result depends only on the second character of DeviceTypeId; Substring(1, 1)
            // throws when the id is shorter than two characters.
            if (arg.Context.DeviceTypeId.Substring(1, 1) == "5") return true;
            return false;
        }

        /// <summary>
        /// returns if the item EchoLossDetectionMode is visible
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>bool</returns>
        [DtmFunction("Experteneinstellungen freischalten")]
        [UsedVariables("")]
        [UsedFunctions("IsNotWHG")]
        public bool EchoLossDetectionVisible(DtmMethodArgument arg)
        {
            // Same result as IsNotWHG.
            if (IsNotWHG(arg)) return true;
            return false;
        }

        /// <summary>
        /// returns if the item EchoLossExpectedTime is visible
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>bool</returns>
        [DtmFunction("Zeit bis Störmeldung sichtbar schalten")]
        [UsedVariables("EchoLossDetection_Mode")]
        [UsedFunctions("")]
        public bool EchoLossTimeVisible(DtmMethodArgument arg)
        {
            // Mode 1 or 2 shows the time; 0 and every other mode hide it.
            if (arg.Variables.GetVariable("EchoLossDetection_Mode").ValueInt == 1 ||
                arg.Variables.GetVariable("EchoLossDetection_Mode").ValueInt == 2)
                return true;
            return false;
        }

        /// <summary>
        /// Sichtbarkeit Knopf Funktionstest 'Behälter leer'
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>true if visible</returns>
        [DtmFunction("Ist die Funktionsprüfung bei leerem Tank durchführbar?")]
        [UsedVariables("SetupAssist_BlockDistance,SetupAssist_EpsilonR,SetupAssist_VesselTop,SetupAssist_SpecialParamsChanged,SetupAssist_SensorPosition,SetupAssist_AgitatorBlades,SetupAssist_Surface,SetupAssist_FoamDetection")]
        [UsedFunctions("")]
        public bool FunctionTestModeEmptyVisible(DtmMethodArgument arg)
        {
            // Any of the eight flags equal to exactly 1 hides the empty-vessel test; flags at 0 or
            // 2 do not hide it.
            if (arg.Variables.GetVariable("SetupAssist_BlockDistance").ValueInt == (int)SetupAssistantLevelParameters.Node.NodeChange ||
                arg.Variables.GetVariable("SetupAssist_EpsilonR").ValueInt == (int)SetupAssistantLevelParameters.EpsilonR.EpsilonRChange ||
                arg.Variables.GetVariable("SetupAssist_VesselTop").ValueInt == (int)SetupAssistantLevelParameters.VesselTop.VesselTopChanged ||
                arg.Variables.GetVariable("SetupAssist_SpecialParamsChanged").ValueInt == (int)SetupAssistantLevelParameters.ApplicationTypeChanged.TypeChanged ||
                arg.Variables.GetVariable("SetupAssist_SensorPosition").ValueInt == (int)SetupAssistantLevelParameters.SensorPosition.PositionChanged ||
                arg.Variables.GetVariable("SetupAssist_AgitatorBlades").ValueInt == (int)SetupAssistantLevelParameters.AgitatorBlades.AgitatorBladesChanged ||
                arg.Variables.GetVariable("SetupAssist_Surface").ValueInt == (int)SetupAssistantLevelParameters.Surface.surfacechanged ||
                arg.Variables.GetVariable("SetupAssist_FoamDetection").ValueInt == (int)SetupAssistantLevelParameters.Foam.foamDetectedChanged)
                return false;
            return true;
        }

        /// <summary>
        /// Sichtbarkeit Knopf Funktionstest 'Behälter gefüllt'
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>true if visible</returns>
        [DtmFunction("Ist die Funktionsprüfung ohne Veränderung des Füllstands durchführbar?")]
        [UsedVariables("SetupAssist_BlockDistance,SetupAssist_EpsilonR,SetupAssist_VesselTop,SetupAssist_SpecialParamsChanged,SetupAssist_SensorPosition")]
        [UsedFunctions("")]
        public bool FunctionTestModeFilledVisible(DtmMethodArgument arg)
        {
            // Checks only the first five flags of the empty-vessel test, so a change of agitator
            // blades, surface or foam alone hides the empty test but leaves this one visible.
            if (arg.Variables.GetVariable("SetupAssist_BlockDistance").ValueInt == (int)SetupAssistantLevelParameters.Node.NodeChange ||
                arg.Variables.GetVariable("SetupAssist_EpsilonR").ValueInt == (int)SetupAssistantLevelParameters.EpsilonR.EpsilonRChange ||
                arg.Variables.GetVariable("SetupAssist_VesselTop").ValueInt == (int)SetupAssistantLevelParameters.VesselTop.VesselTopChanged ||
                arg.Variables.GetVariable("SetupAssist_SpecialParamsChanged").ValueInt == (int)SetupAssistantLevelParameters.ApplicationTypeChanged.TypeChanged ||
                arg.Variables.GetVariable("SetupAssist_SensorPosition").ValueInt == (int)SetupAssistantLevelParameters.SensorPosition.PositionChanged)
                return false;
            return true;
        }

        /// <summary>
        /// Sichtbarkeit der benutzerdefinierte Einheit
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>true if visible</returns>
        [DtmFunction("Benutzerdefinierte Einheit ausgewählt?")]
        [UsedVariables("Level_Scaling_ScalingUnit")]
        [UsedFunctions("")]
        public bool UserDefinedUnitSelected(DtmMethodArgument arg)
        {
            //by PA the unit is to be read at once from PA PV UnitCode MVS-33991
            if (IsPa(arg))
            {
                // For PA the user-defined unit is never reported as selected, and
                // Level_Scaling_ScalingUnit is not read.
                return false;
            }
            // The inherited UserDefinedUnitNo is turned into this device's unit code through the
            // context before it is compared with the scaling unit.
            return (arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt == UnitList.GetUnitCodeFromHart(UserDefinedUnitNo, arg.Context));
        }

        /// <summary>
        /// controls visibility of AnalogChannel1AdjustmentConfig
        /// Sichtbarkeit Anfangswert/Endwert der Stromkennlinie für Stromausgang 1
        /// Anfangswert/Endwert bei % u. lin% ausgeblendet
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>bool</returns>
        [DtmFunction("Sichtbarkeit Anfangswert/Endwert der Stromkennlinie für Stromausgang 1 bei % u. lin% ausgeblendet")]
        [UsedVariables("HartDynamicVariableChannel_DeviceVariableCodeForPV")]
        [UsedFunctions("")]
        public bool AnalogChannel1AdjustmentConfigVisible(DtmMethodArgument arg)
        {
            // Codes 1 and 2 hide the start/end value fields; every other code shows them.
            if (arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").ValueInt == 1 ||      //Level (%)
                arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").ValueInt == 2)       //Level (lin. %)
                return false;
            return true;
        }

        /// <summary>
        /// controls visibility of AnalogChannel2AdjustmentConfig
        /// Sichtbarkeit Anfangswert/Endwert der Stromkennlinie für Stromausgang 2
        /// Anfangswert/Endwert bei % u. lin% ausgeblendet
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>bool</returns>
        [DtmFunction("Sichtbarkeit Anfangswert/Endwert der Stromkennlinie für Stromausgang 2 bei % u. lin% ausgeblendet")]
        [UsedVariables("HartDynamicVariableChannel_DeviceVariableCodeForSV")]
        [UsedFunctions("")]
        public bool AnalogChannel2AdjustmentConfigVisible(DtmMethodArgument arg)
        {
            // Same rule as for output 1, applied to the SV code instead of the PV code.
            if (arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForSV").ValueInt == 1 ||      //Level (%)
                arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForSV").ValueInt == 2)       //Level (lin. %)
                return false;
            return true;
        }

        /// <summary>
        /// controls visibility of PowerSupply
        /// Sichtbarkeit Betriebsspannung
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>bool</returns>
        [DtmFunction("Sichtbarkeit Betriebsspannung")]
        [UsedVariables("DeviceConfig_General_AdditionalElectronicsType")]
        [UsedFunctions("")]
        public bool PowerSupplyVisible(DtmMethodArgument arg)
        {
            // Electronics types 1 and 2 hide the power supply item; every other type shows it.
            if (arg.Variables.GetVariable("DeviceConfig_General_AdditionalElectronicsType").ValueInt == 1 ||
                arg.Variables.GetVariable("DeviceConfig_General_AdditionalElectronicsType").ValueInt == 2)
                return false;
            return true;
        }

        /// <summary>
        /// controls visibility of PowerSupply By using HART-Variable
        /// Sichtbarkeit Betriebsspannung bei Auswahl HART-Variable PV ausgeblendet
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>bool</returns>
        [DtmFunction("Sichtbarkeit Betriebsspannung bei Auswahl HART-Variable PV")]
        [UsedVariables("DeviceConfig_General_AdditionalElectronicsType")]
        [UsedFunctions("")]
        public bool PowerSupplyPvVisible(DtmMethodArgument arg)
        {
            // Adds IsSIL to the rule in PowerSupplyVisible; because || stops early, IsSIL runs
            // only when the electronics type is neither 1 nor 2.
            if (arg.Variables.GetVariable("DeviceConfig_General_AdditionalElectronicsType").ValueInt == 1 ||
                arg.Variables.GetVariable("DeviceConfig_General_AdditionalElectronicsType").ValueInt == 2 ||
                IsSIL(arg)/*FFAE-150410-01*/)
                return false;
            return true;
        }

        #region assistant

        /// <summary>
        /// controls visibility of SetupAssistSensorPosition
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>bool</returns>
        [DtmFunction("Sichtbarkeit der Option 'Ist der Sensor zentral im klöpperförmigen Tankdeckel montiert?'")]
        [UsedVariables("Application_VesselTopLiquids")]
        [UsedFunctions("")]
        public bool SetupAssistSensorPositionVisible(DtmMethodArgument arg)
        {
            // Visible only when the liquid vessel-top value is exactly 1.
            return (arg.Variables.GetVariable("Application_VesselTopLiquids").ValueInt == 1);
        }

        /// <summary>
        /// controls the visibility of SetupAssistFunctionTestCheckRunning
        /// Sichtbarkeit Label der Bewertung der Echokurvenqualität läuft... anzeigen
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>bool</returns>
        [DtmFunction("Sichtbarkeit Label der Bewertung der Echokurvenqualität läuft... anzeigen")]
        [UsedVariables("SetupAssist_FunctionTestResult")]
        [UsedFunctions("")]
        public bool SetupAssistFunctionTestCheckStartVisible(DtmMethodArgument arg)
        {
            // Result 0 shows the running label; this is the exact opposite of
            // SetupAssistFunctionTestCheckFinishedVisible.
            return arg.Variables.GetVariable("SetupAssist_FunctionTestResult").ValueInt == 0;
        }

        ///<summary>
        /// controls the visibility of SetupAssistFunctionTestCheckFinished
        /// Sichtbarkeit Label 'Ergebnis der Bewertung der Echokurvenqualität'  anzeigen
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>bool</returns>
        [DtmFunction("Sichtbarkeit Label 'Ergebnis der Bewertung der Echokurvenqualität'  anzeigen")]
        [UsedVariables("SetupAssist_FunctionTestResult")]
        [UsedFunctions("")]
        public bool SetupAssistFunctionTestCheckFinishedVisible(DtmMethodArgument arg)
        {
            // Any non-zero result, including negative values, shows the finished label.
            return arg.Variables.GetVariable("SetupAssist_FunctionTestResult").ValueInt != 0;
        }

        /// <summary>
        /// controls the visibility of SetupAssistFunctionTestCheckOk
        /// Sichtbarkeit Label der Bewertung der Echokurvenqualität läuft... anzeigen
        /// </summary>
        /// <param name="arg">the method arguments</param>
        /// <returns>bool</returns>
        [DtmFunction("Sichtbarkeit Label der Bewertung der Echokurvenqualität läuft... anzeigen")]
        [UsedVariables("SetupAssist_FunctionTestResult")]
        [UsedFunctions("")]
        public bool SetupAssistFunctionTestCheckOkVisible(DtmMethodArgument arg)
        {
            // Only result 1 shows the OK label, so it is visible only when the finished label is
            // too; result 2 shows the finished label without it.
            return (arg.Variables.GetVariable("SetupAssist_FunctionTestResult").ValueInt == 1);
        }



        #endregion

        #endregion // DTM functions
    }
    #endregion // class PulsP4Functions
}
