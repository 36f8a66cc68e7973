/*
 * Decides, for each device variant, which measured values the simulation page offers, which enable
 * flag marks a running simulation, which simulation fields are shown, and the limits for several
 * simulated values. Every method rebuilds a ZalvarenSubDeviceId from arg.Context.DeviceTypeId and
 * switches on its measuring type and bus type. GetParNameSimulationEnableValues names the enable
 * flags for a variant, and GetActiveSimulationName returns the first of them whose value is 1.
 * That result decides whether the selection is editable, seeds SimulationMeasuredValueSelection in
 * PreEditSimulationMeasuredValueSelection, and gates SimulationValueVisible.
 * SimulationValueVisible then compares the stored selection key with the field being checked,
 * while small predicates decide which list entries survive the final visibility filter.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

#pragma warning disable 1591

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class PlicsMethods : DtmMethodsBase
	{
	    #region "PLICS specific methods"

	    /// <summary>
	    /// Builds the measured-value choice list from key/text pairs. The keys ("Physical",
	    /// "Percent", "PaSecVal2" and so on) are the same strings that
	    /// PreEditSimulationMeasuredValueSelection writes and SimulationValueVisible compares, so
	    /// renaming one means renaming it in all three places. Items added with AddExt carry a
	    /// predicate plus arg, and the final FilterVisibleItems call works on that. Some keys are
	    /// added twice with different texts under complementary predicates, so one key keeps a
	    /// single entry whose text suits the current configuration.
	    /// </summary>
	    [DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables("")]
        [UsedFunctions("SimulationCurrentVisible,SimulationLevelInterfaceVisible,"
                      +"SimulationPhysicalCapVisible,SimulationPhysicalCapLevelVisible,"
                      +"SimulationLevelVisible,SimulationLevelNotVisible,"
                      +"SimulationFlowVisible,SimulationFlowNotVisible,"
                      +"SimulationBarDifQVisible,SimulationBarDifLinVisible")]
        [DDExportableList]
        public virtual SelectionList SimulationMeasuredValueList(DtmMethodArgument arg)
        {
            // Starts empty; a measuring type or bus type with no matching case below adds nothing
            // to it.
            SelectionList valueList = new SelectionList();

            // The device type id is decoded again on every call rather than cached. Bus type and
            // measuring type together pick the branch below.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDeviceId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = subDeviceId.MeasType;
            // The grouping here differs from GetParNameSimulationEnableValues and
            // SimulationValueVisible. The three radar-like types share one branch, capacitive has
            // its own, gauge and absolute pressure share one, and differential pressure has its
            // own.
            switch (measType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls: // Puls
                case ZalvarenSubDeviceId.MeasuringTypes.son: // SonicRadar
                case ZalvarenSubDeviceId.MeasuringTypes.flex: // Flexradar
                    // For the three HART bus types, the list holds the generic
                    // Physical/Percent/LinPercent values, with Current added only when
                    // SimulationCurrentVisible allows it. The pb and ff bus types instead get
                    // three keys with their own bus prefix.
                    switch (busType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:  // DevType 61-99 HART
                        case ZalvarenSubDeviceId.BusTypes.hart2L1: // DevType 43 HART
                        case ZalvarenSubDeviceId.BusTypes.hart2L2: // DevType 45,47 PA
                            valueList.Items.Add(new SelctionListItem("Physical", arg.Dictionary.Text("8")));
                            valueList.Items.Add(new SelctionListItem("Percent", arg.Dictionary.Text("9")));
                            valueList.Items.Add(new SelctionListItem("LinPercent", arg.Dictionary.Text("11")));
                            valueList.Items.AddExt(new SelctionListItem("Current", arg.Dictionary.Text("18")), SimulationCurrentVisible, arg);
                            break;
                        case ZalvarenSubDeviceId.BusTypes.pb: // DevType 47 PA
                            valueList.Items.Add(new SelctionListItem("PaSecVal2", arg.Dictionary.Text("46")));
                            valueList.Items.Add(new SelctionListItem("PaSecVal1", arg.Dictionary.Text("47")));
                            valueList.Items.Add(new SelctionListItem("PaFbChannelVal", arg.Dictionary.Text("3764")));
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff: // DevType 45 FF
                            valueList.Items.Add(new SelctionListItem("FfSecVal2", arg.Dictionary.Text("46")));
                            valueList.Items.Add(new SelctionListItem("FfSecVal1", arg.Dictionary.Text("47")));
                            valueList.Items.Add(new SelctionListItem("FfPrimVal", arg.Dictionary.Text("48")));
                            break;
                    }
                    // Placed after the inner switch, so it is added for every bus type of these
                    // three measuring types, including pb and ff. SimulationLevelInterfaceVisible
                    // keeps it only for flex devices whose DeviceTypeNo is "67".
                    valueList.Items.AddExt(new SelctionListItem("LevelInterface", arg.Dictionary.Text("2144")), SimulationLevelInterfaceVisible, arg);
                    break;

                // Matches the radar branch except that Physical is split by unit and no
                // LevelInterface entry follows the inner switch.
                case ZalvarenSubDeviceId.MeasuringTypes.cap: // Capacitive
                    switch (busType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:  // DevType 61-99 HART
                        case ZalvarenSubDeviceId.BusTypes.hart2L1: // DevType 43 HART
                        case ZalvarenSubDeviceId.BusTypes.hart2L2: // DevType 45,47 PA
                            // Two "Physical" entries with different texts.
                            // SimulationPhysicalCapLevelVisible is the negation of
                            // SimulationPhysicalCapVisible, so after filtering exactly one
                            // remains. Example: with DeviceUnit 153 the first text is kept; with
                            // any other unit the second is kept.
                            valueList.Items.AddExt(new SelctionListItem("Physical", arg.Dictionary.Text("176")), SimulationPhysicalCapVisible, arg);
                            valueList.Items.AddExt(new SelctionListItem("Physical", arg.Dictionary.Text("2003")), SimulationPhysicalCapLevelVisible, arg);
                            valueList.Items.Add(new SelctionListItem("Percent", arg.Dictionary.Text("9")));
                            valueList.Items.Add(new SelctionListItem("LinPercent", arg.Dictionary.Text("11")));
                            valueList.Items.AddExt(new SelctionListItem("Current", arg.Dictionary.Text("18")), SimulationCurrentVisible, arg);
                            break;
                        // The pb and ff entries are the same for capacitive, radar and
                        // gauge/absolute pressure devices.
                        case ZalvarenSubDeviceId.BusTypes.pb: // DevType 47 PA
                            valueList.Items.Add(new SelctionListItem("PaSecVal2", arg.Dictionary.Text("46")));
                            valueList.Items.Add(new SelctionListItem("PaSecVal1", arg.Dictionary.Text("47")));
                            valueList.Items.Add(new SelctionListItem("PaFbChannelVal", arg.Dictionary.Text("3764")));
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff: // DevType 45 FF
                            valueList.Items.Add(new SelctionListItem("FfSecVal2", arg.Dictionary.Text("46")));
                            valueList.Items.Add(new SelctionListItem("FfSecVal1", arg.Dictionary.Text("47")));
                            valueList.Items.Add(new SelctionListItem("FfPrimVal", arg.Dictionary.Text("48")));
                            break;
                    }
                    break;

                // The text for "Physical" depends on LevelValueVisible, reached through
                // SimulationLevelVisible and SimulationLevelNotVisible, which are mutual
                // negations. One entry survives either way.
                case ZalvarenSubDeviceId.MeasuringTypes.barRel: // Pressure Gauge
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs: // Pressure Absolut
                    switch (busType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:  // DevType 61-99 HART
                        case ZalvarenSubDeviceId.BusTypes.hart2L1: // DevType 43 HART
                        case ZalvarenSubDeviceId.BusTypes.hart2L2: // DevType 45,47 PA
                            valueList.Items.AddExt(new SelctionListItem("Physical", arg.Dictionary.Text("2003")), SimulationLevelVisible, arg);
                            valueList.Items.AddExt(new SelctionListItem("Physical", arg.Dictionary.Text("10144")), SimulationLevelNotVisible, arg);
                            valueList.Items.Add(new SelctionListItem("Percent", arg.Dictionary.Text("9")));
                            valueList.Items.Add(new SelctionListItem("LinPercent", arg.Dictionary.Text("11")));
                            valueList.Items.AddExt(new SelctionListItem("Current", arg.Dictionary.Text("18")), SimulationCurrentVisible, arg);
                            break;
                        case ZalvarenSubDeviceId.BusTypes.pb: // DevType 47 PA
                            valueList.Items.Add(new SelctionListItem("PaSecVal2", arg.Dictionary.Text("46")));
                            valueList.Items.Add(new SelctionListItem("PaSecVal1", arg.Dictionary.Text("47")));
                            valueList.Items.Add(new SelctionListItem("PaFbChannelVal", arg.Dictionary.Text("3764")));
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff: // DevType 45 FF
                            valueList.Items.Add(new SelctionListItem("FfSecVal2", arg.Dictionary.Text("46")));
                            valueList.Items.Add(new SelctionListItem("FfSecVal1", arg.Dictionary.Text("47")));
                            valueList.Items.Add(new SelctionListItem("FfPrimVal", arg.Dictionary.Text("48")));
                            break;
                    }
                    break;

                // For HART, differential pressure has three complementary pairs: Physical by
                // LevelValueVisible, Percent by SimulationFlowVisible, and LinPercent by
                // SimulationBarDifQVisible. Example: with ApplicationType 2 and
                // LinearisationTypeSel 10, the flow text for Percent and the Q text for LinPercent
                // are kept, while the plain texts drop out.
                case ZalvarenSubDeviceId.MeasuringTypes.barDif: // Pressure Differential
                    switch (busType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:  // DevType 61-99 HART
                        case ZalvarenSubDeviceId.BusTypes.hart2L1: // DevType 43 HART
                        case ZalvarenSubDeviceId.BusTypes.hart2L2: // DevType 45,47 PA
                            valueList.Items.AddExt(new SelctionListItem("Physical", arg.Dictionary.Text("2003")), SimulationLevelVisible, arg);
                            valueList.Items.AddExt(new SelctionListItem("Physical", arg.Dictionary.Text("10139")), SimulationLevelNotVisible, arg);
                            valueList.Items.AddExt(new SelctionListItem("Percent", arg.Dictionary.Text("textauthor2_sId_124")), SimulationFlowVisible, arg);
                            valueList.Items.AddExt(new SelctionListItem("Percent", arg.Dictionary.Text("9")), SimulationFlowNotVisible, arg);
                            valueList.Items.AddExt(new SelctionListItem("LinPercent", arg.Dictionary.Text("textauthor1_sId_52")), SimulationBarDifQVisible, arg);
                            valueList.Items.AddExt(new SelctionListItem("LinPercent", arg.Dictionary.Text("11")), SimulationBarDifLinVisible, arg);
                            valueList.Items.AddExt(new SelctionListItem("Current", arg.Dictionary.Text("18")), SimulationCurrentVisible, arg);
                            break;
                        // The pb branch for differential pressure uses its own text ids but adds
                        // no predicates, so all three entries stay.
                        case ZalvarenSubDeviceId.BusTypes.pb: // DevType 47 PA
                            valueList.Items.Add(new SelctionListItem("PaSecVal2", arg.Dictionary.Text("textauthor1_sId_130")));
                            valueList.Items.Add(new SelctionListItem("PaSecVal1", arg.Dictionary.Text("textauthor1_sId_129")));
                            valueList.Items.Add(new SelctionListItem("PaFbChannelVal", arg.Dictionary.Text("3764")));
                            break;
                        // In the ff branch, FfPrimVal appears twice, gated by
                        // SimulationBarDifQVisible and its negation SimulationBarDifLinVisible, so
                        // one FfPrimVal text remains.
                        case ZalvarenSubDeviceId.BusTypes.ff: // DevType 45 FF
                            valueList.Items.Add(new SelctionListItem("FfSecVal2", arg.Dictionary.Text("textauthor1_sId_130")));
                            valueList.Items.Add(new SelctionListItem("FfSecVal1", arg.Dictionary.Text("textauthor1_sId_129")));
                            valueList.Items.AddExt(new SelctionListItem("FfPrimVal", arg.Dictionary.Text("textauthor1_sId_114")), SimulationBarDifQVisible, arg);
                            valueList.Items.AddExt(new SelctionListItem("FfPrimVal", arg.Dictionary.Text("textauthor1_sId_128")), SimulationBarDifLinVisible, arg);
                            break;
                    }
                    break;
            } // switch measuring type

            // zur Laufzeit  nur sichtbare Elemente zuweisen
            return valueList.FilterVisibleItems(arg.GenerateMaxEnumList); // die Generierung orientiert sich am Goldstandard
        } // SimulationMeasuredValueList


		/// <summary>
		/// Seeds SimulationMeasuredValueSelection from the simulation that is already running, so
		/// the selection shows the value whose enable flag is set. When no flag is set, the
		/// variable is left untouched. Otherwise each enable-flag name maps to the list key used by
		/// SimulationMeasuredValueList.
		/// </summary>
		[DtmFunction("Messwertauswahl vorbelegen")]
	    [UsedVariables("SimulationMeasuredValueSelection")]
	    [UsedFunctions("GetActiveSimulationName")]
	    public virtual void PreEditSimulationMeasuredValueSelection(DtmMethodArgument arg)
        {
	        // Only busType is consulted below, to choose between the PA and FF key for the shared
	        // secondary-value flags.
	        ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
	        ZalvarenSubDeviceId.BusTypes busType = subDeviceId.BusType;
	        ZalvarenSubDeviceId.MeasuringTypes measType = subDeviceId.MeasType;

            // Returns the first enable flag with value 1, in the order given by
            // GetParNameSimulationEnableValues, or null when none is set.
            string s = GetActiveSimulationName(arg); // der alte Parametername für den Simulationswert wird ermittelt
	        if (s != null)
	        {
                // A flag name with no case below leaves this at its initial empty value, and that
                // value is then written into the selection variable.
                string sMvalName = "";
                switch(s)
	            {
	                case "SimulationPhysicalEnable":
	                    sMvalName = "Physical";
	                    break;
                    case "SimulationPercentEnable":
	                    sMvalName = "Percent";
	                    break;
                    case "SimulationLinPercentEnable":
	                    sMvalName = "LinPercent";
	                    break;
                    case "SimulationCurrentEnable":
	                    sMvalName = "Current";
	                    break;
                    case "SimulationLevelInterfaceEnable":
	                    sMvalName = "LevelInterface";
	                    break;
                    case "SimulationFlowEnable":
	                    sMvalName = "Flow";
	                    break;

                    // Any bus type other than pb takes the Ff key. Only the pb and ff enable lists
                    // contain this flag name, so in practice only those two bus types reach this
                    // case.
                    case "SimulationPaFfSecVal2Enable":
	                    if (busType == ZalvarenSubDeviceId.BusTypes.pb) // DevType 47 PA
	                        sMvalName = "PaSecVal2";
	                    else // DevType 45 FF
	                        sMvalName = "FfSecVal2";
	                    break;
                    // Same pb/ff split as the secondary value 2 flag. Example: an ff device with
                    // SimulationPaFfSecVal1Enable = 1 gets "FfSecVal1".
                    case "SimulationPaFfSecVal1Enable":
	                    if (busType == ZalvarenSubDeviceId.BusTypes.pb) // DevType 47 PA
	                        sMvalName = "PaSecVal1";
	                    else // DevType 45 FF
	                        sMvalName = "FfSecVal1";
	                    break;

                    // The channel-out flag appears only in the pb enable lists and maps to the
                    // same key that SimulationMeasuredValueList uses for the PA channel value.
                    case "SimulationChannelOutEnable":
	                    sMvalName = "PaFbChannelVal";
	                    break;
                    case "SimulationFfPrimValEnable":
	                    sMvalName = "FfPrimVal";
	                    break;
	            }
	            // Written only inside the null check. Running this with no active simulation
	            // therefore keeps whatever selection the user last had.
	            arg.Variables.GetVariable("SimulationMeasuredValueSelection").ValueStr = sMvalName;
	        } // if (s != null)
        } // PreEditSimulationMeasuredValueSelection



		/// <summary>
		/// Returns true exactly when GetActiveSimulationName finds no enable flag set to 1. That
		/// includes variants with an empty flag list, where the selection is therefore always
		/// editable.
		/// </summary>
		[DtmFunction("Gibt an ob Simulation läuft")]
        [UsedVariables("")]
        [UsedFunctions("GetActiveSimulationName")]
        public virtual Boolean SimulationMeasuredValueSelectionEnable(DtmMethodArgument arg)
        {
            return (GetActiveSimulationName(arg) == null);
        } // SimulationMeasuredValueSelectionEnable


        /// <summary>
        /// Walks the candidate flag names in array order and returns the first whose variable
        /// exists and holds ValueInt 1. A missing variable is skipped, and any value other than 1
        /// counts as inactive. If several flags are 1, the earlier name wins. Example: a HART radar
        /// device with both SimulationPercentEnable and SimulationCurrentEnable at 1 yields
        /// "SimulationPercentEnable".
        /// </summary>
        [DtmFunction("Gibt den Parameternamen der laufenden Simulation zurück")]
        [UsedVariables("")]
        [UsedFunctions("GetParNameSimulationEnableValues")]
        private string GetActiveSimulationName(DtmMethodArgument arg)
        {
            // For an unknown variant the array is empty, the loop does not run, and null is
            // returned.
            string[] pArray = GetParNameSimulationEnableValues(arg); // ermittle die möglichen ParNamen für Simulationswerte

            // schaue in alle Namen nach ob der Simulationswert freigegeben wurde
            foreach (string s in pArray)
            {
                // The null check matters because the flag list is fixed per variant. A name in it
                // may have no variable in this device's variable set.
                InstanceVariable knopf = arg.Variables.GetVariable(s);
                if (knopf != null)
                {
                    if (knopf.ValueInt == 1)
                    {
                        return s;
                    }
                } // if (knopf != null)
            } // foreach string
            return null;
        } // GetActiveSimulationName


        /// <summary>
        /// Lists the enable-flag variable names for a device variant. GetActiveSimulationName scans
        /// them in this order, so order decides which flag wins when more than one is set. Radar
        /// types add SimulationLevelInterfaceEnable for every bus, and differential pressure adds
        /// SimulationFlowEnable for every bus.
        /// </summary>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDeviceId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = subDeviceId.MeasType;
            switch (measType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:  // Puls
                case ZalvarenSubDeviceId.MeasuringTypes.son:  // Sonic
                case ZalvarenSubDeviceId.MeasuringTypes.flex:  // Flex
                    // An unmatched bus type breaks out of the inner switch and reaches the final
                    // empty-array return.
                    switch (busType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:  // DevType 61-99 HART
                        case ZalvarenSubDeviceId.BusTypes.hart2L1: // DevType 43 HART
                        case ZalvarenSubDeviceId.BusTypes.hart2L2: // DevType 45,47 PA
                            return new [] {"SimulationPhysicalEnable","SimulationPercentEnable","SimulationLinPercentEnable","SimulationCurrentEnable","SimulationLevelInterfaceEnable"};
                        case ZalvarenSubDeviceId.BusTypes.pb: // DevType 47 PA
                            return new[] { "SimulationPaFfSecVal2Enable", "SimulationPaFfSecVal1Enable", "SimulationChannelOutEnable", "SimulationLevelInterfaceEnable" };
                        case ZalvarenSubDeviceId.BusTypes.ff: // DevType 45 FF
                            return new[] { "SimulationPaFfSecVal2Enable", "SimulationPaFfSecVal1Enable", "SimulationFfPrimValEnable", "SimulationLevelInterfaceEnable" };
                    }
                    break;

                case ZalvarenSubDeviceId.MeasuringTypes.barRel: // Pressure Gauge
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs: // Pressure Absolut
                // Capacitive is grouped with gauge and absolute pressure here, unlike in
                // SimulationMeasuredValueList and SimulationValueVisible, because their flag sets
                // are identical.
                case ZalvarenSubDeviceId.MeasuringTypes.cap: // Capacitive
                    switch (busType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:  // DevType 61-99 HART
                        case ZalvarenSubDeviceId.BusTypes.hart2L1: // DevType 43 HART
                        case ZalvarenSubDeviceId.BusTypes.hart2L2: // DevType 45,47 PA
                            return new[] { "SimulationPhysicalEnable", "SimulationPercentEnable", "SimulationLinPercentEnable", "SimulationCurrentEnable" };
                        case ZalvarenSubDeviceId.BusTypes.pb: // DevType 47 PA
                            return new[] { "SimulationPaFfSecVal2Enable", "SimulationPaFfSecVal1Enable", "SimulationChannelOutEnable" };
                        case ZalvarenSubDeviceId.BusTypes.ff: // DevType 45 FF
                            return new[] { "SimulationPaFfSecVal2Enable", "SimulationPaFfSecVal1Enable", "SimulationFfPrimValEnable" };
                    }
                    break;

                case ZalvarenSubDeviceId.MeasuringTypes.barDif: // PGD Pressure Differential
                    switch (busType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:  // DevType 61-99 HART
                        case ZalvarenSubDeviceId.BusTypes.hart2L1: // DevType 43 HART
                        case ZalvarenSubDeviceId.BusTypes.hart2L2: // DevType 45,47 PA
                            return new[] { "SimulationPhysicalEnable", "SimulationPercentEnable", "SimulationLinPercentEnable", "SimulationCurrentEnable", "SimulationFlowEnable" };
                        case ZalvarenSubDeviceId.BusTypes.pb: // DevType 47 PA
                            return new[] { "SimulationPaFfSecVal2Enable", "SimulationPaFfSecVal1Enable", "SimulationChannelOutEnable", "SimulationFlowEnable" };
                        case ZalvarenSubDeviceId.BusTypes.ff: // DevType 45 FF
                            return new[] { "SimulationPaFfSecVal2Enable", "SimulationPaFfSecVal1Enable", "SimulationFfPrimValEnable", "SimulationFlowEnable" };
                    }
                    break;
            } // switch measType
            // keine Messstelle => leeres Array
            return new string [0];
        } // GetParNameSimulationEnableValues



        #region "Display new format"

        /// <summary>
        /// Keeps the Current list entry only when HartAddress holds 0 and the measuring type is not
        /// the one excluded in the condition. Example: HartAddress 3 returns false on any device,
        /// so FilterVisibleItems drops the Current item.
        /// </summary>
        [DtmFunction("Auswahl Simulation Strom")]
        [UsedVariables("HartAddress")]
        [UsedFunctions("")]
        public Boolean SimulationCurrentVisible(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes measType = subDeviceId.MeasType;
            // bei HART Bus kein ProTrac
            if ((arg.Variables.GetVariable("HartAddress").ValueInt == 0) && (!(measType == ZalvarenSubDeviceId.MeasuringTypes.proTrac))) return true;
            return false;
        } // SimulationCurrentVisible


        /// <summary>
        /// DeviceTypeNo is compared as a string, so only the exact text "67" together with the flex
        /// measuring type makes this true.
        /// </summary>
        [DtmFunction("Auswahl Simulation Gesamtfüllstand Distanz")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public Boolean SimulationLevelInterfaceVisible(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes measType = subDeviceId.MeasType;
            if ((measType == ZalvarenSubDeviceId.MeasuringTypes.flex) && (subDeviceId.DeviceTypeNo == "67")) return true;
            return false;
        } // SimulationLevelInterfaceVisible


        /// <summary>
        /// ApplicationType is read only for differential pressure devices. Every other measuring
        /// type returns false without touching the variable.
        /// </summary>
        [DtmFunction("Auswahl Simulation Durchfluss")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("")]
        public Boolean SimulationFlowVisible(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes measType = subDeviceId.MeasType;
            if (measType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                {
                    return true;
                }
            }
            return false;
        } // SimulationFlowVisible


        /// <summary>
        /// Negation of SimulationFlowVisible, so it is true for every measuring type except
        /// differential pressure with ApplicationType 2.
        /// </summary>
        [DtmFunction("Auswahl Simulation Durchfluss")]
        [UsedVariables("")]
        [UsedFunctions("SimulationFlowVisible")]
        public Boolean SimulationFlowNotVisible(DtmMethodArgument arg)
        {
            return !SimulationFlowVisible(arg);
        } // SimulationFlowNotVisible


        /// <summary>
        /// Does not check the measuring type. It is true only when ApplicationType is 2 and
        /// LinearisationTypeSel is 3 or 10. Example: ApplicationType 2 with LinearisationTypeSel 9
        /// returns false, so the Lin variant is the one kept.
        /// </summary>
        [DtmFunction("Auswahl Simulation Primary Value (Q%)")]
        [UsedVariables("ApplicationType,LinearisationTypeSel")]
        [UsedFunctions("")]
        public Boolean SimulationBarDifQVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
            { // Durchflussvermessung (Wirkdruck)
                int LinTypeSel = arg.Variables.GetVariable("LinearisationTypeSel").ValueInt;
                if ((LinTypeSel == 3) || (LinTypeSel == 10)) // Linear zum Durchfluss / Quadratisch zum Durchfluss
                {
                    return true; // Simuliere Durchfluss (Q%) 
                }
            }
            return false;
        } // SimulationBarDifQVisible


        /// <summary>
        /// Negation of SimulationBarDifQVisible, so of each Q/Lin pair in
        /// SimulationMeasuredValueList exactly one entry passes the filter.
        /// </summary>
        [DtmFunction("Auswahl Simulation Primary Value (lin%)")]
        [UsedVariables("")]
        [UsedFunctions("SimulationFfPrimValQVisible")]
        public Boolean SimulationBarDifLinVisible(DtmMethodArgument arg)
        {
            return !SimulationBarDifQVisible(arg);
        } // SimulationBarDifLinVisible



        /// <summary>
        /// Compares DeviceUnit with unit code 153. SimulationValueVisible uses the same code on the
        /// secondary value 2 unit variables.
        /// </summary>
        [DtmFunction("Auswahl Simulation Physikalischer Wert in Kapazität (VEGACAL)")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public Boolean SimulationPhysicalCapVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("DeviceUnit").ValueInt == 153;
        } // SimulationPhysicalCapVisible


        /// <summary>
        /// Complement of SimulationPhysicalCapVisible: true for every DeviceUnit value except 153.
        /// </summary>
        [DtmFunction("Auswahl Simulation Physikalischer Wert in Füllhöhe (VEGACAL)")]
        [UsedVariables("")]
        [UsedFunctions("SimulationPhysicalCapVisible")]
        public Boolean SimulationPhysicalCapLevelVisible(DtmMethodArgument arg)
        {
            return !SimulationPhysicalCapVisible(arg); // Sichtbarkeit von "SimulationPhysicalCapVisible" invertiert
        } // SimulationPhysicalCapLevelVisible


        /// <summary>
        /// Delegates to LevelValueVisible on the whole variable collection. The pressure branches
        /// of SimulationValueVisible use the same test for the secondary value 1 Level/Pressure
        /// split.
        /// </summary>
        [DtmFunction("Füllhöhe bei Drucksensoren nur anzeigen wenn Längeneinheit ausgewählt wurde")]
        [UsedVariables("")]
        [UsedFunctions("LevelValueVisible")]
        public Boolean SimulationLevelVisible(DtmMethodArgument arg)
        {
            return LevelValueVisible(arg.Variables); // nur anzeigen wenn Längeneinheit ausgewählt wurde
        } // SimulationLevelVisible


        /// <summary>
        /// Negation of LevelValueVisible, pairing with SimulationLevelVisible so that one of the
        /// two "Physical" texts remains.
        /// </summary>
        [DtmFunction("Differenzdruck bei Drucksensoren nur anzeigen wenn keine Längeneinheit ausgewählt wurde")]
        [UsedVariables("SimulationMeasuredValueSelection")]
        [UsedFunctions("LevelValueVisible")]
        public Boolean SimulationLevelNotVisible(DtmMethodArgument arg)
        {
            return !LevelValueVisible(arg.Variables);
        } // SimulationLevelNotVisible


        /// <summary>
        /// Decides whether the simulation field named in arg.ValueToCheck is shown. First, if no
        /// enable flag is active, the value fields of the variant are hidden while the enable
        /// fields stay. Next, the field is shown only if SimulationMeasuredValueSelection holds its
        /// key. Field names with no case, and measuring types with no branch, return true.
        /// </summary>
        [DtmFunction("steuert Sichtbarkeit von Simulationswerten")] //"Visible"
        [UsedVariables("SimulationMeasuredValueSelection,PaSecondaryValue2Unit,")]
        [UsedFunctions("GetActiveSimulationName,GetParNameSimulationEnableValues,LevelValueVisible")]
        public override Boolean SimulationValueVisible(DtmMethodArgument arg)
        {
            // gibt es eine Simulation?
            bool bSimRunning = (GetActiveSimulationName(arg) != null);
            // Grouping here: radar-like types, capacitive alone, and all three pressure types
            // together.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDeviceId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = subDeviceId.MeasType;
            switch (measType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls: // Puls
                case ZalvarenSubDeviceId.MeasuringTypes.son: // Sonic
                case ZalvarenSubDeviceId.MeasuringTypes.flex: // Flex
                    // Without a running simulation, value fields return false before the selection
                    // is read, and enable fields fall through to the selection test. Example: a
                    // radar device with no flag set and selection "Percent" hides
                    // SimulationPercentValue but shows SimulationPercentEnable.
                    if (!bSimRunning)
                    {
                        switch (arg.ValueToCheck)
                        {
                            case "SimulationPhysicalValue":
                            case "SimulationPercentValue":
                            case "SimulationLinPercentValue":
                            case "SimulationCurrentValue":
                            case "SimulationPaSecVal2Value":
                            case "SimulationFfSecVal2Value":
                            case "SimulationPaSecVal1Value":
                            case "SimulationFfSecVal1Value":
                            case "SimulationChannelOutValue":
                            case "SimulationFfPrimValValue":
                            case "SimulationLevelInterfaceValue":
                                return false;
                        }
                    }

                    // retVal and s are declared in this first section. A switch block forms one
                    // scope, so the capacitive and pressure sections below assign them without
                    // declaring them again.
                    bool retVal;
                    string s = arg.Variables.GetVariable("SimulationMeasuredValueSelection").ValueStr;
                    switch (arg.ValueToCheck)
                    {
                        // Each quantity's enable field and value field share a single key test, so
                        // both appear or disappear together once a simulation runs.
                        case "SimulationPhysicalEnable":
                        case "SimulationPhysicalValue":
                            retVal = (s == "Physical");
                            break;

                        case "SimulationPercentEnable":
                        case "SimulationPercentValue":
                            retVal = (s == "Percent");
                            break;

                        case "SimulationLinPercentEnable":
                        case "SimulationLinPercentValue":
                            retVal = (s == "LinPercent");
                            break;

                        case "SimulationCurrentEnable":
                        case "SimulationCurrentValue":
                            retVal = (s == "Current");
                            break;

                        // The combined PA/FF enable flag is shown for either bus prefix's key,
                        // while the value fields below are split by prefix.
                        case "SimulationPaFfSecVal2Enable":
                            retVal = (s == "PaSecVal2") || (s == "FfSecVal2");
                            break;

                        case "SimulationPaSecVal2Value":
                            retVal = (s == "PaSecVal2");
                            break;

                        case "SimulationFfSecVal2Value":
                            retVal = (s == "FfSecVal2");
                            break;

                        case "SimulationPaFfSecVal1Enable":
                            retVal = (s == "PaSecVal1") || (s == "FfSecVal1");
                            break;

                        case "SimulationPaSecVal1Value":
                            retVal = (s == "PaSecVal1");
                            break;

                        case "SimulationFfSecVal1Value":
                            retVal = (s == "FfSecVal1");
                            break;

                        case "SimulationChannelOutEnable":
                        case "SimulationChannelOutValue":
                            retVal = (s == "PaFbChannelVal");
                            break;

                        case "SimulationFfPrimValEnable":
                        case "SimulationFfPrimValValue":
                            retVal = (s == "FfPrimVal");
                            break;

                        case "SimulationLevelInterfaceEnable":
                        case "SimulationLevelInterfaceValue":
                            retVal = (s == "LevelInterface");
                            break;
                        // Any field name not listed, including names handled only in other
                        // branches such as SimulationFlowValue, is shown for these measuring
                        // types.
                        default:
                            retVal = true;
                            break;
                    }
                    return retVal;

                // Follows the radar pattern, but secondary value 2 is split into Cap and Level
                // value fields by its unit variable, and there is no LevelInterface field.
                case ZalvarenSubDeviceId.MeasuringTypes.cap: // Capacitive
                    if (!bSimRunning)
                    {
                        switch (arg.ValueToCheck)
                        {
                            case "SimulationPhysicalValue":
                            case "SimulationPercentValue":
                            case "SimulationLinPercentValue":
                            case "SimulationCurrentValue":
                            case "SimulationPaSecVal2CapValue":
                            case "SimulationPaSecVal2LevelValue":
                            case "SimulationFfSecVal2CapValue":
                            case "SimulationFfSecVal2LevelValue":
                            case "SimulationPaSecVal1Value":
                            case "SimulationFfSecVal1Value":
                            case "SimulationChannelOutValue":
                            case "SimulationFfPrimValValue":
                                return false;
                        }
                    }

                    s = arg.Variables.GetVariable("SimulationMeasuredValueSelection").ValueStr;
                    switch (arg.ValueToCheck)
                    {
                        case "SimulationPhysicalEnable":
                        case "SimulationPhysicalValue":
                            retVal = (s == "Physical");
                            break;

                        case "SimulationPercentEnable":
                        case "SimulationPercentValue":
                            retVal = (s == "Percent");
                            break;

                        case "SimulationLinPercentEnable":
                        case "SimulationLinPercentValue":
                            retVal = (s == "LinPercent");
                            break;

                        case "SimulationCurrentEnable":
                        case "SimulationCurrentValue":
                            retVal = (s == "Current");
                            break;

                        case "SimulationPaFfSecVal2Enable":
                            retVal = (s == "PaSecVal2") || (s == "FfSecVal2");
                            break;

                        case "SimulationPaSecVal2CapValue":
                            // Example: selection "PaSecVal2" with PaSecondaryValue2Unit 153 shows
                            // the Cap field and hides the Level field; any other unit code
                            // reverses that.
                            retVal = (s == "PaSecVal2") && (arg.Variables.GetVariable("PaSecondaryValue2Unit").ValueInt == 153);
                            break;

                        case "SimulationPaSecVal2LevelValue":
                            retVal = (s == "PaSecVal2") && (arg.Variables.GetVariable("PaSecondaryValue2Unit").ValueInt != 153);
                            break;

                        // The FF variant reads FfSecondaryValue2Unit and applies the same 153
                        // split as the PA variant above.
                        case "SimulationFfSecVal2CapValue":
                            retVal = (s == "FfSecVal2") && (arg.Variables.GetVariable("FfSecondaryValue2Unit").ValueInt == 153);
                            break;

                        case "SimulationFfSecVal2LevelValue":
                            retVal = (s == "FfSecVal2") && (arg.Variables.GetVariable("FfSecondaryValue2Unit").ValueInt != 153);
                            break;

                        case "SimulationPaFfSecVal1Enable":
                            retVal = (s == "PaSecVal1") || (s == "FfSecVal1");
                            break;

                        case "SimulationPaSecVal1Value":
                            retVal = (s == "PaSecVal1");
                            break;

                        case "SimulationFfSecVal1Value":
                            retVal = (s == "FfSecVal1");
                            break;

                        case "SimulationChannelOutEnable":
                        case "SimulationChannelOutValue":
                            retVal = (s == "PaFbChannelVal");
                            break;

                        case "SimulationFfPrimValEnable":
                        case "SimulationFfPrimValValue":
                            retVal = (s == "FfPrimVal");
                            break;

                        default:
                            retVal = true;
                            break;
                    }
                    return retVal;

                // Gauge, absolute and differential pressure share this branch. Secondary value 1
                // is split into Level and Pressure value fields by LevelValueVisible, and the Flow
                // fields are handled here.
                case ZalvarenSubDeviceId.MeasuringTypes.barRel: // Pressure Gauge
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs: // Pressure Absolut
                case ZalvarenSubDeviceId.MeasuringTypes.barDif: // Pressure Differential
                    if (!bSimRunning)
                    {
                        switch (arg.ValueToCheck)
                        {
                            case "SimulationPhysicalValue":
                            case "SimulationPercentValue":
                            case "SimulationLinPercentValue":
                            case "SimulationCurrentValue":
                            case "SimulationPaSecVal2Value":
                            case "SimulationFfSecVal2Value":
                            case "SimulationPaSecVal1LevelValue":
                            case "SimulationPaSecVal1PressureValue":
                            case "SimulationFfSecVal1LevelValue":
                            case "SimulationFfSecVal1PressureValue":
                            case "SimulationChannelOutValue":
                            case "SimulationFfPrimValValue":
                            case "SimulationFlowValue":
                                return false;
                        }
                    }

                    s = arg.Variables.GetVariable("SimulationMeasuredValueSelection").ValueStr;
                    switch (arg.ValueToCheck)
                    {
                        case "SimulationPhysicalEnable":
                        case "SimulationPhysicalValue":
                            retVal = (s == "Physical");
                            break;

                        case "SimulationPercentEnable":
                        case "SimulationPercentValue":
                            retVal = (s == "Percent");
                            break;

                        case "SimulationLinPercentEnable":
                        case "SimulationLinPercentValue":
                            retVal = (s == "LinPercent");
                            break;

                        case "SimulationCurrentEnable":
                        case "SimulationCurrentValue":
                            retVal = (s == "Current");
                            break;

                        case "SimulationPaFfSecVal2Enable":
                            retVal = (s == "PaSecVal2") || (s == "FfSecVal2");
                            break;

                        case "SimulationPaSecVal2Value":
                            retVal = (s == "PaSecVal2");
                            break;

                        case "SimulationFfSecVal2Value":
                            retVal = (s == "FfSecVal2");
                            break;

                        case "SimulationPaFfSecVal1Enable":
                            retVal = (s == "PaSecVal1") || (s == "FfSecVal1");
                            break;

                        // Example: selection "PaSecVal1" with LevelValueVisible true shows
                        // SimulationPaSecVal1LevelValue and hides
                        // SimulationPaSecVal1PressureValue.
                        case "SimulationPaSecVal1LevelValue":
                            retVal = (s == "PaSecVal1") && LevelValueVisible(arg.Variables);
                            break;

                        case "SimulationPaSecVal1PressureValue":
                            retVal = (s == "PaSecVal1") && !LevelValueVisible(arg.Variables);
                            break;

                        case "SimulationFfSecVal1LevelValue":
                            retVal = (s == "FfSecVal1") && LevelValueVisible(arg.Variables);
                            break;

                        case "SimulationFfSecVal1PressureValue":
                            retVal = (s == "FfSecVal1") && !LevelValueVisible(arg.Variables);
                            break;

                        case "SimulationChannelOutEnable":
                        case "SimulationChannelOutValue":
                            retVal = (s == "PaFbChannelVal");
                            break;

                        case "SimulationFfPrimValEnable":
                        case "SimulationFfPrimValValue":
                            retVal = (s == "FfPrimVal");
                            break;

                        // Matches the "Flow" key, which PreEditSimulationMeasuredValueSelection
                        // writes for SimulationFlowEnable.
                        case "SimulationFlowEnable":
                        case "SimulationFlowValue":
                            retVal = (s == "Flow");
                            break;
                        default:
                            retVal = true;
                            break;
                    }
                    return retVal;
            } // switch measType
            // Reached only for a measuring type outside all three branches. Every field is then
            // visible, whether or not a simulation is running.
            return true;
        }  // SimulationValueVisible 



        #endregion


        // Category: Variables - Rules
		[DtmFunction("Grenzwert Uword37")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("")]
        public string RangeMaxUword37(DtmMethodArgument arg) 
        {
	        // With ApprovalSil 1, both this and RangeMinUword37 return "60", which pins the value
	        // to 60. Any other ApprovalSil value gives the range 0 to 65535, the full span of an
	        // unsigned 16-bit value.
	        int iApprovalSIL = arg.Variables.GetVariable("ApprovalSil").ValueInt;
	        if (iApprovalSIL == 1) {
                return "60";
	        }   else {
                return "65535";
	        }
        }// RangeMaxUword37



        // Category: Variables - Rules
		[DtmFunction("Grenzwert Uword37")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("")]
        public string RangeMinUword37(DtmMethodArgument arg) 
        {
	        // Lower bound paired with RangeMaxUword37. It is "60" only when ApprovalSil is 1.
	        int iApprovalSIL = arg.Variables.GetVariable("ApprovalSil").ValueInt;
	        if (iApprovalSIL == 1) {
                return "60";
	        }   else {
                return "0";
	        }
        }// RangeMinUword37



		// Category: Variables - Rules
		// Parameter Simulation Messwert LinProzent
		[DtmFunction("Grenzwert Messwert LinProzent")]
        [UsedVariables("ApplicationType,LinearisationTypeSel")]
        [UsedFunctions("")]
        public string RangeMinLinPercent(DtmMethodArgument arg) 
        {
	        // The default lower bound is "-10". It changes only when ApplicationType is 2:
	        // LinearisationTypeSel 3 gives "0", 9 or 10 gives "-110", and any other value keeps
	        // "-10". Example: ApplicationType 1 with LinearisationTypeSel 10 still returns "-10".
	        string sRetMinLin = "-10";
	        if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
	        { // Durchflussvermessung (Wirkdruck)
                switch (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt) {
		        case 3: // Linear zum Durchfluss
			        sRetMinLin = "0";
			        break;
                case 9:
                case 10: // Quadratisch zum Durchfluss
                    sRetMinLin = "-110";
			        break;
		        default:
			        sRetMinLin = "-10";
			        break;
		        }
	         }
	        return sRetMinLin;
        }//RangeMinLinPercent



		// Category: Variables - Rules
		[DtmFunction("Grenzwert Min Messwert Druck")]
        [UsedVariables("AdjustMinPhysicalRangeMin")]
        [UsedFunctions("")]
        public string RangeMinPressure(DtmMethodArgument arg) 
        {
	        // The initial 0.0 is overwritten at once. double.ToString() uses the current culture,
	        // so the returned text can carry a comma decimal separator; for example, -1.5 can
	        // become "-1,5" under a German culture.
	        double sRetMinPres = 0.0;
	        sRetMinPres = arg.Variables.GetVariable("AdjustMinPhysicalRangeMin").ValueDbl;
	        return sRetMinPres.ToString();
        }// RangeMinPressure



		// Category: Variables - Rules
		// Grenzen Messwert Druck
		[DtmFunction("Grenzwert Max Messwert Druck")]
        [UsedVariables("AdjustMaxPhysicalRangeMax")]
        [UsedFunctions("")]
        public string RangeMaxPressure(DtmMethodArgument arg) 
        {
	        // Upper bound copied from AdjustMaxPhysicalRangeMax. It has the same culture-dependent
	        // formatting as RangeMinPressure.
	        double sRetMaxPres = 0.0;
	        sRetMaxPres = arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl;
	        return sRetMaxPres.ToString();
        } // RangeMaxPressure



		// Category: Variables - Rules
		// Parameter min Stromstärke
		[DtmFunction("Grenzwert Min Messwert Strom")]
        [UsedVariables("CurrentMinSel")]
        [UsedFunctions("")]
        public string RangeMinCurrent(DtmMethodArgument arg) 
        {
	        // CurrentMinSel 1 gives 3.8 and 2 gives 4.0; any other value leaves 0.0. The result is
	        // formatted with the current culture, so 4.0 becomes "4" and 3.8 becomes "3.8" or
	        // "3,8" depending on the decimal separator.
	        double MinCurrWL = 0.0;
	        switch (arg.Variables.GetVariable("CurrentMinSel").ValueInt) {
                case 1:
			        MinCurrWL = 3.8;
			        break;
		        case 2:
			        MinCurrWL = 4.0;
			        break;
	        }
	        return MinCurrWL.ToString();
        } // RangeMinCurrent

        #endregion

	} // class PlicsMethods

} // namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
