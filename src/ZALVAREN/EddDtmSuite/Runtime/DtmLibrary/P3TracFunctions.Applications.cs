/*
 * Answers questions that a device's configuration pages ask: whether a page, parameter or function
 * is shown, enabled or supported, and which choices a selection list holds. Most answers come from
 * instance variables read through arg.Variables, above all
 * Measurement_Application_ApplicationSelect. IsApplication is the shared test: it checks that
 * variable against a set of Applications values, and the single, combined and Multi-IO predicates
 * all build on it. Some overrides of P3Functions return fixed answers. Others build SelectionLists
 * of applications, radiation sources and units. No method keeps state of its own, so calls can
 * come in any order and each depends only on its arguments.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Kapselt alle dtmspezifischen Funktionen für den Trac.
    /// </summary>
    public partial class P3TracFunctions : P3Functions
    {
        #region Absorptionskoeffizient anzeigen bei Dichte

        /// <summary>
        /// True only for a density application whose SourceDecay_RadiationSource_Type is 1 or 2.
        /// For example, a density application with type 3 gives false, and a level application
        /// gives false whatever the type. The type variable is read twice, once for each
        /// comparison, and is not read at all when IsDensityApplication is false.
        /// </summary>
        [DtmFunction("Seite Absorptionskoeffizient sichtbar bei Anwendung Dichte u. 1-Punkt-Abgleich")]
        [UsedVariables("SourceDecay_RadiationSource_Type")]
        [UsedFunctions("IsDensityApplication")]
        public bool ProcessAbsorptionCoefficientVisible(DtmMethodArgument arg)
        {
            return ((IsDensityApplication(arg) && (arg.Variables.GetVariable("SourceDecay_RadiationSource_Type").ValueInt == 1 || arg.Variables.GetVariable("SourceDecay_RadiationSource_Type").ValueInt == 2)));
        }

        /// <summary>
        /// Narrows ProcessAbsorptionCoefficientVisible to source type 1, so it can be true only
        /// when the Co-60 variant below is false, since the type cannot be both 1 and 2.
        /// </summary>
        [DtmFunction("Absorptionskoeffizient Cs-137 auf Seite Messwerte - Abgleichergebnisse sichtbar")]
        [UsedVariables("SourceDecay_RadiationSource_Type")]
        [UsedFunctions("ProcessAbsorptionCoefficientVisible")]
        public bool ProcessAbsorptionCoefficientCs137Visible(DtmMethodArgument arg)
        {
            // The repeated type test is not redundant. The base check accepts 1 or 2, and this
            // line keeps only 1.
            return ((ProcessAbsorptionCoefficientVisible(arg)) && arg.Variables.GetVariable("SourceDecay_RadiationSource_Type").ValueInt == 1);
        }

        /// <summary>
        /// Narrows ProcessAbsorptionCoefficientVisible to source type 2, which is the mirror of the
        /// Cs-137 variant above.
        /// </summary>
        [DtmFunction("Absorptionskoeffizient Co-60 auf Seite Messwerte - Abgleichergebnisse sichtbar")]
        [UsedVariables("SourceDecay_RadiationSource_Type")]
        [UsedFunctions("ProcessAbsorptionCoefficientVisible")]
        public bool ProcessAbsorptionCoefficientCo60Visible(DtmMethodArgument arg)
        {
            return ((ProcessAbsorptionCoefficientVisible(arg)) && arg.Variables.GetVariable("SourceDecay_RadiationSource_Type").ValueInt == 2);
        }

        #endregion
        #region Zugriffschutz

        /// <summary>
        /// Override that always reports true and reads no device data. Base-class code that
        /// branches on IsAccesProtectionV2 therefore always takes its true path for this device
        /// family.
        /// </summary>
        [DtmFunction("Neuer Zugriffschutz ohne übertragen des Geräteentsperrcodes")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsAccesProtectionV2()
        {
            return true;
        }
        #endregion
        #region Multi I/O-Elektronik

        /// <summary>
        /// Gives the transistor output page exactly the answer of IsMultiIoElectronics, with no
        /// application or SIL condition added.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Seite Transistorausgang")]
        [UsedVariables("")]
        [UsedFunctions("IsMultiIoElectronics")]
        public bool IsTransistorOutputVisible(DtmMethodArgument arg)
        {
            return IsMultiIoElectronics(arg);
        }
        #endregion

        #region 2 Topf-Anzeige
        /// <summary>
        /// Shows the second display value only when DisplayConfig_PictureSelection holds exactly
        /// 0x2713. Any other value, including 0 or an unset variable's default, hides it.
        /// </summary>
        [DtmFunction("2. Displaywert anzeigen")]
        [UsedVariables("DisplayConfig_PictureSelection")]
        [UsedFunctions("")]
        public override bool DisplayValue2Visible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("DisplayConfig_PictureSelection").ValueInt == 0x2713);
        }

        #endregion
        #region Serviceaufzeichnung immer freigeben

        /// <summary>
        /// The override ignores subDeviceTypeId and returns true for every sub-device type.
        /// </summary>
        [DtmFunction("Serviceaufzeichnung für Trac immer freigeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool ServiceRecordingAvailable(string subDeviceTypeId)
        {
            return true;
        }

        #endregion

        #region Applikationsfunktionen

        /// <summary>
        /// Each single-application predicate below passes a one-element array to IsApplication. The
        /// test reduces to an equality check between ApplicationSelect and that enum member's
        /// integer value.
        /// </summary>
        [DtmFunction("Anwendung Füllstand")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsLevelApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[1] { Applications.level });
        }

        /// <summary>
        /// The Multi-IO variants join three tests with &amp;&amp;, evaluated left to right. If the
        /// application does not match, IsMultiIoElectronics and IsNotSIL are never called. The
        /// result is true only when the application matches, the electronics are Multi-IO and
        /// IsNotSIL is true.
        /// </summary>
        [DtmFunction("Anwendung Füllstand und Elektronik mit Multi-IO")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication,IsMultiIoElectronics,IsNotSIL")]
        public bool IsLevelMultiIOApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[1] { Applications.level }) && IsMultiIoElectronics(arg) && IsNotSIL(arg);
        }

        [DtmFunction("Anwendung Grenzstand")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsPointLevelApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[1] { Applications.pointLevel });
        }

        [DtmFunction("Anwendung Grenzstand und Elektronik mit Multi-IO")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication, IsMultiIoElectronics, IsNotSIL")]
        public bool IsPointLevelMultiIOApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[1] { Applications.pointLevel }) && IsMultiIoElectronics(arg) && IsNotSIL(arg);
        }

        /// <summary>
        /// Plain negation of IsPointLevelApplication. It returns true for every other
        /// ApplicationSelect value, including values that match no Applications member.
        /// </summary>
        [DtmFunction("Anwendung nicht Grenzstand")]
        [UsedVariables("")]
        [UsedFunctions("IsPointLevelApplication")]
        public bool IsNotPointLevelApplication(DtmMethodArgument arg)
        {
            return IsPointLevelApplication(arg) == false;
        }

        [DtmFunction("Anwendung Dichte")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsDensityApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[1] { Applications.density });
        }

        [DtmFunction("Anwendung Dichte und Elektronik mit Multi-IO")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication, IsMultiIoElectronics, IsNotSIL")]
        public bool IsDensityMultiIOApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[1] { Applications.density }) && IsMultiIoElectronics(arg) && IsNotSIL(arg);
        }

        [DtmFunction("Anwendung Massenstrom (Rohr)")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsMassFlowApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[1] { Applications.massFlow });
        }

        [DtmFunction("Anwendung Massenstrom (Rohr) und Elektronik mit Multi-IO")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication, IsMultiIoElectronics, IsNotSIL")]
        public bool IsMassFlowMultiIOApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[1] { Applications.massFlow }) && IsMultiIoElectronics(arg)&& IsNotSIL(arg);
        }

        [DtmFunction("Anwendung Massenstrom (Band)")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsWeighScaleApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[1] { Applications.weighScale });
        }

        [DtmFunction("Anwendung Massenstrom (Band) und Elektronik mit Multi-IO")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication, IsMultiIoElectronics, IsNotSIL")]
        public bool IsWeighScaleMultiIOApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[1] { Applications.weighScale }) && IsMultiIoElectronics(arg) && IsNotSIL(arg);
        }

        [DtmFunction("Anwendung Fremdstrahlungsalarm")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsXrayAlarmApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[1] { Applications.xRayAlarm });
        }

        [DtmFunction("Anwendung Fremdstrahlungsalarm und Elektronik mit Multi-IO")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication, IsMultiIoElectronics, IsNotSIL")]
        public bool IsXrayAlarmMultiIOApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[1] { Applications.xRayAlarm }) && IsMultiIoElectronics(arg) && IsNotSIL(arg);
        }

        /// <summary>
        /// Tests only Applications.secondaryMode, whatever its DtmFunction text says.
        /// </summary>
        [DtmFunction("Anwendung Massenstrom (Band)")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsSecondaryModeApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[1] { Applications.secondaryMode });
        }

        /// <summary>
        /// The combined predicates pass several members, and IsApplication returns true when any
        /// one matches. For example, with ApplicationSelect equal to the density member's value,
        /// the level comparison fails, the density comparison succeeds and the loop stops there.
        /// </summary>
        [DtmFunction("Anwendung Füllstand oder Dichte")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsLevelDensityApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[] { Applications.level, Applications.density });
        }

        [DtmFunction("Anwendung Massenstrom (Rohr) oder Massenstrom (Band)")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsMassFlowWeighScaleApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[] { Applications.massFlow, Applications.weighScale });
        }
        /// <summary>
        /// Matches either weighScale or secondaryMode. Both are checked within one IsApplication
        /// scan.
        /// </summary>
        [DtmFunction("Anwendung Massenstrom (Band)")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsWeighScaleSecModeApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[] { Applications.weighScale, Applications.secondaryMode });
        }

        [DtmFunction("Anwendung Füllstand oder Dichte oder Grenzstand")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsLevelDensityPointApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[] { Applications.level, Applications.density, Applications.pointLevel });
        }

        [DtmFunction("Anwendung Füllstand oder Dichte oder Massenstrom (Rohr)")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsLevelDensityMassFlowApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[] { Applications.level, Applications.density, Applications.massFlow });
        }

        /// <summary>
        /// Tests four members: level, density, massFlow and weighScale. It does not test
        /// pointLevel.
        /// </summary>
        [DtmFunction("Anwendung Füllstand oder Dichte oder Grenzstand")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsLevelDensityMassFlowWeighScaleApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[] { Applications.level, Applications.density, Applications.massFlow, Applications.weighScale });
        }

        [DtmFunction("Anwendung Dichte oder Massenstrom Rohr")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsDensityMassFlowApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[] { Applications.density, Applications.massFlow });
        }

        [DtmFunction("Anwendung Dichte, Massenstrom Rohr oder Massenstrom (Band)")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsDensityMassFlowWeighScaleApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[] { Applications.density, Applications.massFlow, Applications.weighScale });
        }

        [DtmFunction("Anwendung Grenzstand oder Fremdstrahlungsalarm")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool IsPointLevelXrayApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, new Applications[] { Applications.pointLevel, Applications.xRayAlarm });
        }

        /// <summary>
        /// Unlike the predicates above, the "except" predicates compare the raw ApplicationSelect
        /// integer with literals and do not go through IsApplication and the Applications enum.
        /// They agree with the enum-based checks only while the enum's integer values equal these
        /// literals.
        /// </summary>
        [DtmFunction("Alle Anwendungen außer Fremdstrahlungsalarm")]
        [UsedVariables("Measurement_Application_ApplicationSelect")]
        [UsedFunctions("")]
        public bool IsAllApplicationExceptXray(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt != 6;
        }

        /// <summary>
        /// True for every ApplicationSelect value except 7, including values that no list offers.
        /// </summary>
        [DtmFunction("Alle Anwendungen außer Secondary Mode")]
        [UsedVariables("Measurement_Application_ApplicationSelect")]
        [UsedFunctions("")]
        public bool IsAllApplicationExceptSecMode(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt != 7;
        }

        /// <summary>
        /// Both exclusions must hold. A value of 6 fails the first test and a value of 7 fails the
        /// second, so for example 2 gives true and 7 gives false.
        /// </summary>
        [DtmFunction("Alle Anwendungen außer Fremdstrahlungsalarm u. Secondary Mode")]
        [UsedVariables("Measurement_Application_ApplicationSelect")]
        [UsedFunctions("")]
        public bool IsAllApplicationExceptXraySecMode(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt != 6) &&
                (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt != 7);
        }

        /// <summary>
        /// Excludes three raw values, 3, 6 and 7. The &amp;&amp; chain stops at the first value
        /// that matches.
        /// </summary>
        [DtmFunction("Alle Anwendungen außer Fremdstrahlungsalarm u. Secondary Mode")]
        [UsedVariables("Measurement_Application_ApplicationSelect")]
        [UsedFunctions("")]
        public bool IsAllApplicationExceptPointXraySecMode(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt != 3) &&
                (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt != 6) &&
                (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt != 7);
        }

        /// <summary>
        /// Excludes 3 and 6 only. A value of 7 therefore gives true here, while it gives false in
        /// IsAllApplicationExceptPointXraySecMode.
        /// </summary>
        [DtmFunction("Alle Anwendungen außer Fremdstrahlungsalarm u. Secondary Mode")]
        [UsedVariables("Measurement_Application_ApplicationSelect")]
        [UsedFunctions("")]
        public bool IsAllApplicationExceptPointXray(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt != 3) && (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt != 6);
        }

        /// <summary>
        /// Excludes only the raw value 4.
        /// </summary>
        [DtmFunction("Alle Anwendungen außer Massenstrom Rohr")]
        [UsedVariables("Measurement_Application_ApplicationSelect")]
        [UsedFunctions("")]
        public bool IsAllApplicationExceptMassFlow(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt != 4;
        }

        /// <summary>
        /// Excludes only the raw value 5.
        /// </summary>
        [DtmFunction("Alle Anwendungen außer Massenstrom Rohr")]
        [UsedVariables("Measurement_Application_ApplicationSelect")]
        [UsedFunctions("")]
        public bool IsAllApplicationExceptWeighScale(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt != 5;
        }

        /// <summary>
        /// Excludes 5 and 3. The order of the two tests does not change the result.
        /// </summary>
        [DtmFunction("Alle Anwendungen außer Massenstrom Rohr")]
        [UsedVariables("Measurement_Application_ApplicationSelect")]
        [UsedFunctions("")]
        public bool IsAllApplicationExceptWeighScalePoint(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt != 5) &&
                (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt != 3);
        }

        /// <summary>
        /// Requires the point-level application and a PointLevel_AdjustmentRecalcMode_RecalcMode of
        /// 0. The recalculation mode is read only after the application check passes.
        /// </summary>
        [DtmFunction("Anwendung Grenzstand mit Einpunkt-Abgleich")]
        [UsedVariables("PointLevel_AdjustmentRecalcMode_RecalcMode")]
        [UsedFunctions("IsPointLevelApplication")]
        public bool IsPointLevelOnePointApplication(DtmMethodArgument arg)
        {
            return IsPointLevelApplication(arg) && arg.Variables.GetVariable("PointLevel_AdjustmentRecalcMode_RecalcMode").ValueInt == 0;
        }

        /// <summary>
        /// Same structure with RecalcMode 1. Any other RecalcMode value makes both this and the
        /// one-point predicate false.
        /// </summary>
        [DtmFunction("Anwendung Grenzstand mit Zweipunkt-Abgleich")]
        [UsedVariables("PointLevel_AdjustmentRecalcMode_RecalcMode")]
        [UsedFunctions("IsPointLevelApplication")]
        public bool IsPointLevelTwoPointApplication(DtmMethodArgument arg)
        {
            return IsPointLevelApplication(arg) && arg.Variables.GetVariable("PointLevel_AdjustmentRecalcMode_RecalcMode").ValueInt == 1;
        }

        #endregion
        #region MeasuredValueList-Funktion

        /// <summary>
        /// The override ignores parName, so it answers true for every parameter name it is asked
        /// about.
        /// </summary>
        [DtmFunction("Werte, die einen Wert aus der zugeordneten Liste erhalten sollen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMeasuredValueListFunction(string parName)
        {
            return true;
        }
        #endregion
        #region Bei Anwendung WeighScale IO-Multiport ist Band-Stopp-Signal ausgewählt

        /// <summary>
        /// True only when BeltScale_AdditionalInputOutput_Function is 3. This predicate and
        /// IsMultiPortProcessSpeed, which tests 2, can never both be true.
        /// </summary>
        [DtmFunction("Bei Anwendung WeighScale IO-Multiport ist Band-Stopp-Signal ausgewählt")]
        [UsedVariables("BeltScale_AdditionalInputOutput_Function")]
        [UsedFunctions("")]
        public bool IsMultiPortBandStopSignal(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("BeltScale_AdditionalInputOutput_Function").ValueInt == 3);
        }
        #endregion
        #region Bei Anwendung WeighScale IO-Multiport ist Prozessgeschwindigkeit ausgewählt

        /// <summary>
        /// True only when BeltScale_AdditionalInputOutput_Function is 2. The application is not
        /// checked, so the result depends on this variable alone.
        /// </summary>
        [DtmFunction("Bei Anwendung WeighScale IO-Multiport ist Prozessgeschwindigkeit ausgewählt")]
        [UsedVariables("BeltScale_AdditionalInputOutput_Function")]
        [UsedFunctions("")]
        public bool IsMultiPortProcessSpeed(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("BeltScale_AdditionalInputOutput_Function").ValueInt == 2);
        }
        #endregion

        #region SimulationMeasuredValueSelectionVisible

        /// <summary>
        /// Shows the selection only while GetActiveSimulationName returns null. Any non-null name,
        /// even an empty string, hides it.
        /// </summary>
        [DtmFunction("gibt an ob Simulation läuft")]
        [UsedVariables("")]
        [UsedFunctions("GetActiveSimulationName")]
        public override bool SimulationMeasuredValueSelectionVisible(DtmMethodArgument arg)
        {
            return (GetActiveSimulationName(arg) == null);
        }
        #endregion
        #region Parameter Gerätetest erstellen über Funktion sichtbar schalten
        /// <summary>
        /// Override that always returns false, so the device-test function is never offered for
        /// this device family, whatever the argument holds.
        /// </summary>
        [DtmFunction("Funktion: Gerätetest erstellen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DeviceTestFunctionAvailable(DtmMethodArgument arg)
        {
            return false;
        }
        #endregion
        #region Name der Konfigurationsseite

        /// <summary>
        /// Fixed page name returned for every context. Code that resolves the configuration page by
        /// this name gets the same string in every case.
        /// </summary>
        [DtmFunction("Name der Konfigurationsseite")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string ConfigPageName(DtmContext context)
        {
            return "ConfigurationTrac";
        }
        #endregion
        #region Konfigurationsseite existiert

        /// <summary>
        /// Always reports the page as existing. The ImplementationScope attribute limits the
        /// override to the Hart, PA and FF types.
        /// </summary>
        [DtmFunction("Konfigurationsseite existiert für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [ImplementationScope((ImplementationScope.Types.Hart | ImplementationScope.Types.PA | ImplementationScope.Types.FF))]
        public override bool ConfigPageVisible(DtmContext context)
        {
            return true;
        }
        #endregion
        #region Parameter auf Inbetriebnahmeseite zu Messwerten

        /// <summary>
        /// Case-sensitive exact match against four parameter names. Any other name falls to default
        /// and returns false, and a null ParName reaches default as well, because C# switch on a
        /// null string matches no case label.
        /// </summary>
        [DtmFunction("Parameter, der kein Messwertparameter ist, auf der Messwertseite anzeigen")]
        [UsedVariables("Density_AbsorptionCoefficientCS137_Value,Density_AbsorptionCoefficientCO60_Value,Density_Regression_R,PointLevel_CalculatedOperateTime_Value")]
        [UsedFunctions("")]
        public override bool ParameterInMwPage(string ParName)
        {
            switch (ParName)
            {
                case "Density_AbsorptionCoefficientCS137_Value":
                case "Density_AbsorptionCoefficientCO60_Value":
                case "Density_Regression_R":
                case "PointLevel_CalculatedOperateTime_Value":
                    return true;
                default:
                    return false;
            }
        }
        #endregion
        #region Prüfung ob Parameteränderungsspeicher unterstützt wird

        /// <summary>
        /// Override that always reports parameter change events as supported, without reading any
        /// variable.
        /// </summary>
        [DtmFunction("Prüft ob Parameteränderungsspeicher verfügbar ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool CheckParameterChangeEventsSupported(DtmMethodArgument arg)
        {
            return true;
        }
        
        #endregion

        #region Seite Linearisierung bei Anwendung Grenzstand nicht anzeigen
        
        /// <summary>
        /// Gives the same result as IsNotPointLevelApplication. The linearization page is hidden
        /// only when the application is point level.
        /// </summary>
        [DtmFunction("Seite Linearisierung bei Anwendung Grenzstand nicht anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("IsPointLevelApplication")]
        public bool AdjLinearizationTracVisible(DtmMethodArgument arg)
        {
            return !IsPointLevelApplication(arg);
        }        
        
        #endregion

        #region DeviceFunctionSilWhgTestFunctionAvailable

        /// <summary>
        /// CommunicationPossible is tested first, so the application is checked only when
        /// communication with the device is possible. The application must then be point level or
        /// level, and the level check is skipped when point level already matches.
        /// </summary>
        [DtmFunction("Funktion: Funktionsprüfung ausführen")]
        [UsedVariables("")]
        [UsedFunctions("IsSIL,IsWHG")]
        public override bool DeviceFunctionSilWhgTestFunctionAvailable(DtmMethodArgument arg)
        {
            return arg.Context.CommunicationPossible && (IsPointLevelApplication(arg)||IsLevelApplication(arg)) ;
        }
        #endregion

        #region ProofAssistApprovalModeSilVisible

        /// <summary>
        /// Always true. The listed ApprovalSil variable is not read here, so the result does not
        /// depend on the device's SIL approval.
        /// </summary>
        [DtmFunction("Gerät mit SIL-Qualifikation")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("")]
        public override bool ProofAssistApprovalModeSilVisible(DtmMethodArgument arg)
        {
            return true;
        }
        #endregion

        #region Strahlungsquelle und Konfiguration
        #region SourceDecayUserHalfTimeVisible

        /// <summary>
        /// Shows the user half-time input only for source type 3. It tests the same condition as
        /// SourceDecayRadiationSourceUserHalfTimeVisible below.
        /// </summary>
        [DtmFunction("Auswahl Isotop - Benutzerspezifisch")]
        [UsedVariables("SourceDecay_RadiationSource_Type")]
        [UsedFunctions("")]
        public bool SourceDecayUserHalfTimeVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("SourceDecay_RadiationSource_Type").ValueInt == 3;
        }

        #endregion
        #region ConfigurationEnabled

        /// <summary>
        /// The test uses the variable's Status and not its value, so the name text itself never
        /// matters. Any status other than allDataLoaded, including one that was never set, keeps
        /// the page editable.
        /// </summary>
        [DtmFunction("Seite Configuration nur editierbar, wenn noch nie Verbindung zum Gerät aufgenommen wurde")]
        [UsedVariables("DeviceName")]
        [UsedFunctions("")]
        public bool ConfigurationEnabled(DtmMethodArgument arg)
        {
            // This is editable only until DeviceName has been loaded from the device once.
            return arg.Variables.GetVariable("DeviceName").Status != InstanceDataStatusTypes.allDataLoaded;
        }

        #endregion

        /// <summary>
        /// Editable only when ApprovalSil is exactly 0. Any non-zero value, not just one particular
        /// code, disables the setting.
        /// </summary>
        [DtmFunction("Seite Diagnoseverhalten: Bei den Statussignalen darf die Einstellung 'Außerhalb der Spezifikation' bei SIL-Geräten nicht editierbar sein")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("")]
        public bool OutOfSpecificationEnable(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ApprovalSil").ValueInt == 0;
        }
        #endregion

        #region Anwendung prüfen
            
        /// <summary>
        /// The shared test used by all application predicates. It reads ApplicationSelect once and
        /// scans apps in order. An empty array returns false, and duplicate entries are harmless.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("Measurement_Application_ApplicationSelect")]
        [UsedFunctions("")]
        public bool IsApplication(DtmMethodArgument arg, Applications[] apps)
        {
            // The value is read once before the loop, so every comparison in the scan uses the
            // same value.
            int set = arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt;
            bool inList = false;

            for (int a = 0; a < apps.Length; a++)
            {
                // Compares the enum member's integer value with the stored integer. For example,
                // if the variable holds 4 and no listed member casts to 4, the loop runs to the
                // end and returns false.
                if (set == (int)apps[a])
                {
                    inList = true;
                    // Stops at the first match, since a later match cannot change the result.
                    break;
                }
            }
            return (inList);
        }
        #endregion


        /// <summary>
        /// True for PA or HART and false otherwise. IsHart is called only when IsPa is false.
        /// </summary>
        [DtmFunction("Nur bei HART u. PA anzeigen, bei FF wird stattdessen FF_RB_DeviceID_Text angezeigt wird")]
        [UsedVariables("")]
        [UsedFunctions("IsPa,IsHart")]
        public bool DeviceTypeIdVisible(DtmMethodArgument arg)
        {
            bool resbool = IsPa(arg) || IsHart(arg);
            return resbool;
        }

        /// <summary>
        /// Manual accuracy is shown only for DataCollect_Mode_Mode 0, and the auto variant below
        /// only for 1. Any other value hides both.
        /// </summary>
        [DtmFunction("Seite Betriebsart für Einlesezeit: Sichtbarkeit manuelle Genauigkeit")]
        [UsedVariables("DataCollect_Mode_Mode")]
        [UsedFunctions("")]
        public bool DataCollectModeManualVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("DataCollect_Mode_Mode").ValueInt == 0);
        }

        [DtmFunction("Seite Betriebsart für Einlesezeit: Sichtbarkeit automatische Genauigkeit")]
        [UsedVariables("DataCollect_Mode_Mode")]
        [UsedFunctions("")]
        public bool DataCollectModeAutoVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("DataCollect_Mode_Mode").ValueInt == 1);
        }

        /// <summary>
        /// Same test as SourceDecayUserHalfTimeVisible, a source type of 3, exposed under a second
        /// name.
        /// </summary>
        [DtmFunction("Seite Inbetriebnahme: Eingabe Halbwertszeit für Isotop")]
        [UsedVariables("SourceDecay_RadiationSource_Type")]
        [UsedFunctions("")]
        public bool SourceDecayRadiationSourceUserHalfTimeVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("SourceDecay_RadiationSource_Type").ValueInt == 3);
        }

        #region Auswahlliste Anwendung
        
        /// <summary>
        /// Instance entry point that returns the static list unchanged. The static form exists so
        /// that GetApplicationText can build the same list without an instance.
        /// </summary>
        [DtmFunction("Auswahlmöglichkeiten für die Anwendung")]
        [UsedVariables("")]
        [UsedFunctions("MeasurementApplicationListStatic")]
        [DDExportableList]
        public SelectionList MeasurementApplicationList(DtmMethodArgument arg)
        {
            return MeasurementApplicationListStatic(arg);
        }

        /// <summary>
        /// Builds the application choices from id strings paired with dictionary texts. Every item
        /// here is added unconditionally, so any narrowing comes only from FilterVisibleItems.
        /// </summary>
        [DtmFunction("Auswahlmöglichkeiten für die Anwendung")]
        [UsedVariables("")]
        [UsedFunctions("IsAllApplicationExceptWeighScale,ApplicationWeighScaleVisible,ApplicationMassFlowVisible,ApplicationXRayVisible,")]
        [DDExportableList]
        private static SelectionList MeasurementApplicationListStatic(DtmMethodArgument arg)
        {
            SelectionList appList = new SelectionList();

            // Items are added in the order 1, 3, 2, 5, 4, 6, so the ids are not in numeric order.
            appList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4331")));
            appList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("7604")));
            appList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("2914")));
            appList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("7608")));
            appList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("7605")));
            appList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("7603")));

            return appList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Resolves the label of the current application by rebuilding the full static list and
        /// indexing its items with the variable's string form (ValueStr), not its integer.
        /// </summary>
        public static string GetApplicationText(DtmMethodArgument arg)
        {
            string appVal = arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueStr;
            // The lookup matches only if the ApplicationSelect string equals one of the ids added
            // in MeasurementApplicationListStatic.
            string appText = MeasurementApplicationListStatic(arg).Items[appVal].Label;
            return appText;
        }

        /// <summary>
        /// Differs from the static list in its conditional items and ids. Ids 5 and 4 are added
        /// through AddExt with IsMultiIoElectronics as the condition, and the list ends with ids 7
        /// and 11 instead of 6.
        /// </summary>
        [DtmFunction("Auswahlmöglichkeiten für die Anwendung")]
        [UsedVariables("")]
        [UsedFunctions("IsMultiIoElectronics")]
        [DDExportableList]
        public SelectionList MeasurementApplicationLocalList(DtmMethodArgument arg)
        {
            SelectionList appList = new SelectionList();

            appList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4331")));
            appList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("7604")));
            appList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("2914")));
            // AddExt receives the predicate and arg together, so whether the item is included
            // depends on IsMultiIoElectronics for this same argument.
            appList.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("7608")), IsMultiIoElectronics, arg);
            appList.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("7605")), IsMultiIoElectronics, arg);
            appList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("7603")));
            appList.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("DevUser_sId_230315_150607")));

            return appList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        #endregion

        #region Auswahlliste Strahlungsquelle
 
        /// <summary>
        /// Entry 0 depends on IsotopeNoDecayCompVisible, while entries 1 to 3 are always added. Ids
        /// 1, 2 and 3 are the SourceDecay_RadiationSource_Type values that the visibility
        /// predicates above test.
        /// </summary>
        [DtmFunction("Auswahlmöglichkeiten für Strahlungsquelle")]
        [UsedVariables("")]
        [UsedFunctions("IsotopeNoDecayCompVisible")]
        [DDExportableList]
        public SelectionList RadiationSourceList(DtmMethodArgument arg)
        {
            SelectionList supplarynumber = new SelectionList();
            supplarynumber.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("DevUser_sId_230315_151401")), IsotopeNoDecayCompVisible, arg);
            // The two isotope labels are literal strings and are not looked up in arg.Dictionary,
            // so they appear the same in every language.
            supplarynumber.Items.Add(new SelctionListItem("1", "Cs-137"));
            supplarynumber.Items.Add(new SelctionListItem("2", "Co-60"));
            supplarynumber.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("DevUser_sId_230315_151530")));
            return supplarynumber.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        #endregion


        /// <summary>
        /// Builds the density unit list from a fixed array of unit codes. CheckSiLimited may
        /// replace the array, which is why its result is assigned back to units before the loop.
        /// </summary>
        [DDExportableUnitList]
        [DtmFunction("Einheitenliste für Dichteanwendung")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        public override SelectionList DensityUnitList(DtmMethodArgument arg)
        {
            SelectionList unitList = new SelectionList();
            unitList.Size = "2";
            int[] units = { 57, 92, 96, 91, 172, 95, 97, 94, 93, 98, 99, 101, 103, 102, 105, 106, 104, 90, 246, 249 };
            units = CheckSiLimited(units, arg);
            // The labels for each code come from UnitList, built for the current DeviceTypeId.
            UnitList list = new UnitList(2, arg.Context.DeviceTypeId);
            // Items keep the order of the array that CheckSiLimited returns. If it returns an
            // empty array, the list has no items.
            for (int i = 0; i < units.Length; i++)
            {
                unitList.Items.Add(new SelctionListItem(units[i], list.Unit(units[i])));
            }
            return unitList;
        }

        #region Füllstand - Einheitenliste festlegen
        /// <summary>
        /// Same steps as DensityUnitList with level unit codes: a fixed array, filtered through
        /// CheckSiLimited, then labels from UnitList.
        /// </summary>
        [DDExportableUnitList]
        [DtmFunction("Einheitenliste für Füllstandmessung")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        public SelectionList LevelUnitList(DtmMethodArgument arg)
        {
            SelectionList unitList = new SelectionList();
            unitList.Size = "2";
            int[] units = { 45, 49, 48, 47, 44, 57, 41, 236, 43, 113, 40, 112, 46 };
            units = CheckSiLimited(units, arg);
            UnitList list = new UnitList(2, arg.Context.DeviceTypeId);
            for (int i = 0; i < units.Length; i++)
            {
                unitList.Items.Add(new SelctionListItem(units[i], list.Unit(units[i])));
            }
            return unitList;
        }
       #endregion

        #region Massendurchfluss - Einheitenliste festlegen
        /// <summary>
        /// Same steps with mass-flow unit codes. The array order becomes the item order, unless
        /// CheckSiLimited returns a reordered array.
        /// </summary>
        [DDExportableUnitList]
        [DtmFunction("Einheitenliste für Massendurchfluss")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        public SelectionList MassFlowUnitList(DtmMethodArgument arg)
        {
            SelectionList unitList = new SelectionList();
            unitList.Size = "2";
            int[] units = { 248, 247, 70, 73, 74, 75, 76, 80, 81, 82, 83, 84, 85, 86, 87, 88, 77, 78, 79 };
            units = CheckSiLimited(units, arg);
            UnitList list = new UnitList(2, arg.Context.DeviceTypeId);
            for (int i = 0; i < units.Length; i++)
            {
                unitList.Items.Add(new SelctionListItem(units[i], list.Unit(units[i])));
            }
            return unitList;
        }
        #endregion
    }
}
