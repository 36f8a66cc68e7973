/*
 * Provides the device-specific functions that the DTM runtime looks up by their
 * DtmFunctionAttribute: visibility flags for pages and fields, unit codes and unit texts, and
 * fixed variable names, as overrides or additions to P3Functions. Each call reads the instance
 * variables it needs from arg.Variables by name, so the result always follows the parameter values
 * current at that moment. The methods shown keep no fields of their own, and they depend on each
 * other only through direct calls. The unit helpers branch on application or device-variable codes
 * and then read the matching configured unit variable, and TrendTriggerUnitCode and
 * DeviceApplicationUnit reuse ProcessValueUnitCode and ScalingUnit. ServiceCallback parses an XML
 * notification and passes a finished proof-assist job on to ProofAssistRestartDone. Most
 * visibility flags combine smaller checks with short-circuit &&, so later variable lookups run
 * only when the earlier checks are true.
 */
using System;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Methoden für VEGATRAC 02, VEGATRAC 03, VEGATRAC 04 + VEGATRAC 81 und VEGASON 80
    /// </summary>
    public partial class P3TracFunctions : P3Functions
    {
        /// <summary>
        /// Einheit No. für benutzerdefinierte Einheit
        /// </summary>
        public const int UserDefinedUnitNo = 245;


        /// <summary>
        /// Page for displaying failed proof status
        /// </summary>
        private const string FailedPageName = "ProofAssist_Common_ProofTestFalse";

        /// <summary>
        /// Constructor
        /// </summary>
        public P3TracFunctions()
            : base()
        {
        }


        #region Fehlerprotokoll
        #region WTI1549 98 Zusatz zu WTI1813 (nur Block GetTracTypeNo)

		/// <summary>
		/// VEGATRAC Typ-Nr ermitteln
		/// </summary>
		/// <param name="arg"></param>
		[DtmFunctionAttribute("VEGATRAC Typ-Nr")]
		[UsedVariables(Variables = new string[] { "tbd" })]
		[UsedFunctions(Functions = new string[] { "" })]
		public string GetTracTypeNo(DtmMethodArgument arg)
		{
			// Returns the fixed text "81" every time, without reading arg, so every caller gets
			// the same type number whatever the connected device reports.
			return "81";
		}

		#endregion



        /// <summary>
        /// Callback vom Dienst verarbeiten
        /// </summary>
        /// <param name="messageType">Art der Meldung</param>
        /// <param name="data">Inhalt der Meldung</param>
        /// <param name="arg">Kontext</param>
        public override void ServiceCallback(string messageType, string data, DtmMethodArgument arg)
        {
            // The string comparison is exact and case-sensitive; every other message type returns
            // at once, and its data is never parsed.
            if (messageType == "ServiceCallback")
            {
                // The message body must be a complete XML document with a root element, because
                // both job attributes are read from DocumentElement.
                XmlDocument doc = new XmlDocument();
                // Malformed or empty data makes LoadXml throw XmlException, and nothing in this
                // method catches it, so the exception reaches whoever delivered the callback.
                doc.LoadXml(data);

                // If the root element lacks JobType or JobState, the attribute indexer yields null
                // and the .Value access throws NullReferenceException before any job test runs.
                string jobType = doc.DocumentElement.Attributes["JobType"].Value;
                string jobState = doc.DocumentElement.Attributes["JobState"].Value;

                // Both conditions must hold: a job of type "proofAssistTracP3" in state "done"
                // continues the proof-assist flow, while any other type, or that type in any other
                // state, is dropped without a reaction.
                if (jobType == "proofAssistTracP3" && jobState == "done")
                    ProofAssistRestartDone(arg);
            }
        }
        #endregion



        #region Multi-IO Elektronik
        /// <summary>
        /// Multi-IO Elektronik
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("VEGATRAC Multi-Io Elektronik mit Eingängen")]
        [UsedVariables(Variables = new string[] { "HardwareConfigurationDataTrac80_PrintIdentification" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public bool IsMultiIoElectronics(DtmMethodArgument arg)
        {
            // Multi-IO electronics are recognised only by a print identification of exactly 2;
            // every other value, including 0, yields false, and the other Multi-IO checks in this
            // class start from this test.
            return arg.Variables.GetVariable("HardwareConfigurationDataTrac80_PrintIdentification").ValueInt == 2;
        }





        #region Sichtbarkeiten

        /// <summary>
        ///Wert Prüfung auf HW_TYPE=2 und Application=Dichte und Function=Temperaturkopensation.
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Multi-IO Elektronik mit ausgewähltem Eingang Temperaturkompensation")]
        [UsedVariables(Variables = new string[] { "Density_AdditionalInputOutput_Function" })]
        [UsedFunctions(Functions = new string[] { "IsMultiIoElectronics", "IsDensityApplication" })]
        public bool IsMultiIoElectronicsTemperature(DtmMethodArgument arg)
        {
            // Because && short-circuits, the function variable is read only after the Multi-IO and
            // density-application checks have passed. Example: identification 2, density
            // application, function 1 gives true; with function 0 the result is false.
            return IsMultiIoElectronics(arg) && IsDensityApplication(arg) && arg.Variables.GetVariable("Density_AdditionalInputOutput_Function").ValueInt == 1;
        }


        /// <summary>
        ///Wert Prüfung auf HW_TYPE=2 und Application=Durchfluss und Function=Durchfluss.
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Multi-IO Elektronik mit ausgewähltem Eingang Durchfluss")]
        [UsedVariables(Variables = new string[] { "Density_AdditionalInputOutput_Function" })]
        [UsedFunctions(Functions = new string[] { "IsMultiIoElectronics", "IsMassFlowApplication" })]
        public bool IsMultiIoElectronicsMassFlow(DtmMethodArgument arg)
        {
            // Same pattern for the mass-flow application, but the value read is
            // MassFlow_AdditionalInputOutput_Function, and only the value 4 selects the flow
            // input; a value of 1 here gives false.
            return IsMultiIoElectronics(arg) && IsMassFlowApplication(arg) && arg.Variables.GetVariable("MassFlow_AdditionalInputOutput_Function").ValueInt == 4;
        }


        /// <summary>
        ///Wert Prüfung auf HW_TYPE=2 und Application=Bandwaage und Function= Geschwindigkeit und Prozessgeschw.
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Multi-IO Elektronik mit ausgewähltem Eingang Prozessgeschwindigkeit")]
        [UsedVariables(Variables = new string[] { "Density_AdditionalInputOutput_Function" })]
        [UsedFunctions(Functions = new string[] { "IsMultiIoElectronics", "IsWeighScaleApplication" })]
        public bool IsMultiIoElectronicsBeltScale(DtmMethodArgument arg)
        {
            // Two function values qualify, 3 or 2, and the variable is looked up once for each
            // comparison. With function 2 the second lookup never runs, because the first
            // comparison is already true; with function 1 the result is false.
            return IsMultiIoElectronics(arg) && IsWeighScaleApplication(arg) && (arg.Variables.GetVariable("BeltScale_AdditionalInputOutput_Function").ValueInt == 3 ||
                arg.Variables.GetVariable("BeltScale_AdditionalInputOutput_Function").ValueInt == 2);
        }

        #endregion
        #endregion



        #region Einheit
        /// <summary>
        /// Einheit für Primary Value PV ermitteln
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Einheit für Primary Value PV ermitteln")]
        [UsedVariables(Variables = new string[] { "HartDynamicVariableChannel_DeviceVariableCodeForPV" })]
        [UsedFunctions(Functions = new string[] { "DeviceVariableCodeUnit" })]
        public override int DeviceVariableCodeForPVUnit(DtmMethodArgument arg)
        {
            // The PV device-variable code is passed as text (ValueStr) because
            // DeviceVariableCodeUnit switches on string ids. Example: a PV code of "4" returns the
            // value of Units_LevelUnit_Unit.
            return DeviceVariableCodeUnit(arg, arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").ValueStr);
        }



        /// <summary>
        /// Einheit für Secondary Value SV ermitteln
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Einheit für Secondary Value SV ermitteln")]
        [UsedVariables(Variables = new string[] { "HartDynamicVariableChannel_DeviceVariableCodeForSV" })]
        [UsedFunctions(Functions = new string[] { "DeviceVariableCodeUnit" })]
        public override int DeviceVariableCodeForSVUnit(DtmMethodArgument arg)
        {
            // Same path as the PV variant, using the SV code, so PV and SV always resolve their
            // units through one shared mapping.
            return DeviceVariableCodeUnit(arg, arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForSV").ValueStr);
        }

        /// <summary>
        /// Einheit für DeviceVariableCode ermitteln
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="id"></param>
        [DtmFunctionAttribute("")]
        [UsedVariables(Variables = new string[] { "Measurement_Scaling_ScalingUnit", "Units_LevelUnit_Unit",
            "TemperatureUnit_Unit","Units_DensityUnit_Unit","Units_VolumeFlowUnit_Unit","Units_MassFlowUnit_Unit",
            "Units_SpeedUnit_Unit"})]
        [UsedFunctions(Functions = new string[] { ""})]
        public override int DeviceVariableCodeUnit(DtmMethodArgument arg, string id)
        {
            // The unit list is fetched for every call, but only the voltage and counts-per-second
            // branches use it, to turn a unit text into its unit number.
            UnitList ul = GetUnitList(arg);
            // Any id that has no case, and the id "3", leave Result at 0, so callers get 0
            // whenever no unit is mapped.
            int Result = 0;
            switch (id)
            {
                // Id "3" breaks out at once and returns 0. DeviceApplicationUnit treats the
                // integer 3 differently and returns the scaling unit text, so the two mappings do
                // not agree for this code.
                case "3":
                    break;
                case "4":
                    // Level codes return the stored level unit number unchanged, so the result is
                    // a unit code, not display text.
                    Result = arg.Variables.GetVariable("Units_LevelUnit_Unit").ValueInt;
                    break;
                // Ids "14" and "35" share one case and both yield the configured temperature unit.
                case "14":
                case "35":
                    Result = arg.Variables.GetVariable("TemperatureUnit_Unit").ValueInt;
                    break;
                case "18":
                    // Id "18" yields the density unit code; DeviceApplicationUnit maps the integer
                    // 18 to the same variable, but returns text.
                    Result = arg.Variables.GetVariable("Units_DensityUnit_Unit").ValueInt;
                    break;
                case "19":
                    // Id "19" is mapped only here. DeviceApplicationUnit has no case for 19, so a
                    // digital output source of 19 shows an empty unit.
                    Result = arg.Variables.GetVariable("Units_VolumeFlowUnit_Unit").ValueInt;
                    break;
                case "25":
                case "36":
                    // No variable stores these units, so the number is found by looking up the
                    // unit text "V" in the device's unit list; the result therefore depends on
                    // that list's content.
                    Result = ul.UnitNo("V");
                    break;
                case "33":
                case "27":
                    // Ids "33" and "27" resolve through the list entry for "ct/s" in the same way
                    // as the voltage ids.
                    Result = ul.UnitNo("ct/s");
                    break;
                case "28":
                case "37":
                    // Ids "28" and "37" both use the mass-flow unit variable.
                    Result = arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt;
                    break;
                case "29":
                    // Id "29" is the only one that reads the speed unit; it has no counterpart in
                    // DeviceApplicationUnit.
                    Result = arg.Variables.GetVariable("Units_SpeedUnit_Unit").ValueInt;
                    break;
            }
            // The result is a plain unit number; this method performs no conversion to text.
            return Result;
        }


        /// <summary>
        /// Page Transistorausgang, Einheit für Schaltpunkte/Schaltverzögerungen
        /// </summary>
        [DtmFunctionAttribute("Seite Transistorausgang: Einheit für Schaltpunkte/Schaltverzögerungen ")]
        [UsedVariables(Variables = new string[] { "DigitalOut_ConfigurationSwitchOutput_Source" })]
        [UsedFunctions(Functions = new string[] { "DeviceApplicationUnit" })]
        public string DigitalOutSwitchPointUnit(DtmMethodArgument arg)
        {
            // The output's source selection is an integer device-variable code, numbered in the
            // same way as the cases in DeviceApplicationUnit; for example, source 18 makes the
            // switch points show the density unit text.
            int id = arg.Variables.GetVariable("DigitalOut_ConfigurationSwitchOutput_Source").ValueInt;

            // The unit shown for switch points and delays always follows the source currently
            // selected, so changing the source changes the unit on the next call.
            return DeviceApplicationUnit(arg, id);
        }



        /// <summary>
        /// Einheit für Gerätevariablen ermitteln
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="id"></param>
        [DtmFunctionAttribute("Seite Transistorausgang: Einheit für Schaltpunkte/Schaltverzögerungen ")]
        [UsedVariables(Variables = new string[] { "Units_LevelUnit_Unit", "Units_DensityUnit_Unit",
            "Units_MassFlowUnit_Unit","TemperatureUnit_Unit"})]
        [UsedFunctions(Functions = new string[] { "ScalingUnit" })]
        public string DeviceApplicationUnit(DtmMethodArgument arg, int id)
        {
            // The unit list turns stored unit numbers into display text through ul.Unit.
            UnitList ul = GetUnitList(arg);
            // Any source code without a case returns an empty string, so the page shows no unit
            // instead of failing.
            string Result = "";
            switch (id)
            {
                // Unlike DeviceVariableCodeUnit, the switch here is on int codes and returns unit
                // text.
                case 4:
                    Result = ul.Unit(arg.Variables.GetVariable("Units_LevelUnit_Unit").ValueInt);
                    break;
                // Density source returns the text for the stored density unit number.
                case 18:
                    Result = ul.Unit(arg.Variables.GetVariable("Units_DensityUnit_Unit").ValueInt);
                    break;
                // Only code 37 is mapped to the mass-flow unit here; code 28, which
                // DeviceVariableCodeUnit also maps to mass flow, falls through to an empty string.
                case 37:
                    Result = ul.Unit(arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt);
                    break;
                // Counts-per-second sources return the literal "ct/s" without looking it up in the
                // unit list.
                case 27:
                case 33:
                    Result = "ct/s";
                    break;
                // Codes 14 and 35 return the text of the configured temperature unit.
                case 14:
                case 35:
                    Result = ul.Unit(arg.Variables.GetVariable("TemperatureUnit_Unit").ValueInt);
                    break;
                // Voltage sources return the literal "V", again without a list lookup.
                case 25:
                case 36:
                    Result = "V";
                    break;
                case 3:
                    // Code 3 delegates to ScalingUnit, so a user-defined scaling unit shows its
                    // free-text name here.
                    Result = ScalingUnit(arg);
                    break;
            }
            return Result;
        }



        /// <summary>
        /// Einheit für Prozesswert anhand der ausgewählten Einheit ermitteln
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Einheit für Prozesswert anhand der ausgewählten Einheit ermitteln")]
        [UsedVariables(Variables = new string[] { "Measurement_Application_ApplicationSelect",
            "Units_LevelUnit_Unit", "Units_DensityUnit_Unit","Units_MassFlowUnit_Unit"})]
        [UsedFunctions(Functions = new string[] { "" })]
        public int ProcessValueUnitCode(DtmMethodArgument arg)
        {
            // Application values without a case (3 or any unknown value) return 0.
            int Result = 0;
            // The application selection decides which unit variable applies. Example: application
            // 2 returns Units_DensityUnit_Unit, and application 5 returns the mass-flow unit.
            switch (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt)
            {
                case 1:
                    Result = arg.Variables.GetVariable("Units_LevelUnit_Unit").ValueInt;
                    break;
                case 2:
                    Result = arg.Variables.GetVariable("Units_DensityUnit_Unit").ValueInt;
                    break;
                // Applications 4 and 5 share the mass-flow unit; the two cases stay separate but
                // read the same variable.
                case 4:
                    Result = arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt;
                    break;
                case 5:
                    Result = arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt;
                    break;
            }
            return Result;
        }





        #region Trend-Trigger
        /// <summary>
        /// Einheit für Ereignis-Code ermitteln
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("")]
        [UsedVariables(Variables = new string[] { "TrendTriggerUnit"})]
        [UsedFunctions(Functions = new string[] { "TrendTriggerUnitCode"})]
        public override void SetTrendTriggerUnitCode(DtmMethodArgument arg)
        {
            // The computed code is written into TrendTriggerUnit instead of being returned, so
            // that variable must exist and is overwritten on every call.
            arg.Variables.GetVariable("TrendTriggerUnit").ValueInt = TrendTriggerUnitCode(arg);
        }


        /// <summary>
        /// Unit Code für Trend-Trigger
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Unit Code für Trend-Trigger")]
        [UsedVariables(Variables = new string[] { "TrendBaseRecordSettings_TriggeredValue",
            "TemperatureUnit_Unit", "Measurement_Scaling_ScalingUnit"})]
        [UsedFunctions(Functions = new string[] { "ProcessValueUnitCode",
            "UnitList.GetUnitCodeFromHart"})]
        public override int TrendTriggerUnitCode(DtmMethodArgument arg)
        {
            // Triggered values outside 0 to 13 match no case and store 0.
            int Result = 0;

            InstanceVariable unit;

            ZalvarenSubDeviceId tunerDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = tunerDevice.BusType;

            // The trend trigger's selected value decides where its unit comes from: a process
            // value unit, a fixed HART unit, or a configured unit variable.
            switch (arg.Variables.GetVariable("TrendBaseRecordSettings_TriggeredValue").ValueInt)
            {
                case 0:
                case 1:
                case 2:
                    // Values 0, 1 and 2 follow the application-dependent process value unit, so
                    // they change along with the application selection.
                    Result = ProcessValueUnitCode(arg);
                    break;
                case 3:
                case 8:
                    // Fixed HART unit numbers are converted into this device's unit codes by
                    // UnitList.GetUnitCodeFromHart, using the device type's unit table selection.
                    // The result can differ between devices that use different tables.
                    Result = UnitList.GetUnitCodeFromHart(58,
                        arg.Context.TypeData.UnitTableSelection);
                    break;
                case 4:
                case 9:
                case 10:
                case 11:
                case 13:
                    // Five trigger values (4, 9, 10, 11, 13) share this one fixed HART unit.
                    Result = UnitList.GetUnitCodeFromHart(240,
                        arg.Context.TypeData.UnitTableSelection);
                    break;
                case 5:
                case 7:
                    // Unlike most lookups in this file, the result is checked for null, so a
                    // missing temperature variable leaves 0 instead of throwing.
                    unit = arg.Variables.GetVariable("TemperatureUnit_Unit");

                    if (unit != null)
                        Result = unit.ValueInt;
                    break;
                case 6:
                    Result = UnitList.GetUnitCodeFromHart(39,
                        arg.Context.TypeData.UnitTableSelection);
                    break;
                case 12:
                    // Value 12 uses the scaling unit number; if that number is UserDefinedUnitNo,
                    // the number itself is returned, not the user's unit name.
                    unit = arg.Variables.GetVariable("Measurement_Scaling_ScalingUnit");

                    if (unit != null)
                        Result = unit.ValueInt;
                    break;
            }
            // The result is a unit code; SetTrendTriggerUnitCode stores it, while other callers
            // get it directly.
            return Result;
        }
        #endregion
        #endregion



        #region Skalierung
        /// <summary>
        /// Skalierungs-Einheiten
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Einheit für Skalierung 0%/100% ermitteln")]
        [UsedVariables(Variables = new string[] { "Measurement_Scaling_ScalingUnit",
            "Measurement_UserDefinedUnitScaling_UnitName"})]
        [UsedFunctions(Functions = new string[] { })]
        public override string ScalingUnit(DtmMethodArgument arg)
        {
            //Benutzerdef. Einheit ausgewählt
            if (arg.Variables.GetVariable("Measurement_Scaling_ScalingUnit").ValueInt == UserDefinedUnitNo)
            {
                // When the scaling unit equals UserDefinedUnitNo (245), the user's free-text name
                // is returned exactly as stored, even if it is empty.
                return arg.Variables.GetVariable("Measurement_UserDefinedUnitScaling_UnitName").ValueStr;
            }
            else
            {
                // Every other unit number is translated into its display text by the device's unit
                // list.
                UnitList ul = GetUnitList(arg);
                // The same number is read a second time here; if the list has no entry for it, the
                // text comes from whatever ul.Unit returns in that case.
                return ul.Unit(arg.Variables.GetVariable("Measurement_Scaling_ScalingUnit").ValueInt);
            }
        }
        #endregion



        #region Linearisationstabelle
        /// <summary>
        /// Einheiten für die Linearisationstabelle
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("")]
        [UsedVariables(Variables = new string[] {"Measurement_Application_ApplicationSelect",
            "Units_DensityUnit_Unit","BeltScale_AdjustmentMode_Mode","Units_MassFlowUnit_Unit","Units_LoadUnit_Unit",
            "Units_MassUnit_Unit","Units_LevelUnit_Unit"})]
        [UsedFunctions(Functions = new string[] { "WeighAdjustUnitMassFlow","MassLayerUnit"})]
        public int GetLinTableUnit(DtmMethodArgument arg)
        {
            int Result = 251;
            // The integer is cast to Applications. A value that matches none of the listed members
            // does not throw but ends in the default branch.
            switch ((Applications)arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt)
            {
                // Density and mass-flow applications both tabulate against the density unit, not
                // the mass-flow unit.
                case Applications.density:
                case Applications.massFlow:
                    Result = arg.Variables.GetVariable("Units_DensityUnit_Unit").ValueInt;
                    break;
                case Applications.weighScale:
                    if (WeighAdjustUnitMassFlow(arg))
                    {
                        if (arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt ==
                            0)
                            Result = arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt;
                        else
                            Result = MassLayerUnit(arg.Variables.GetVariable("Units_MassUnit_Unit").ValueInt);
                    }
                    else
                    {
                        if (arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt ==
                            1)
                            Result = arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt;
                        else
                            Result = arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt;
                    }
                    Result = arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt;
                    break;
                default:
                    // Every application without a case, including level and unknown values, uses
                    // the level unit.
                    Result = arg.Variables.GetVariable("Units_LevelUnit_Unit").ValueInt;
                    break;
            }
            return Result;
        }



        /// <summary>
        /// liefert true, falls bei Massenstrom auf kg/s oder kg/min oder kg/Std. oder kg/Tag konvertiert werden soll
        /// false, falls auf t/s  oder t/min oder t/Std. oder  t/Tag umkonvertiert werden soll
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("")]
        [UsedVariables(Variables = new string[] {"Units_MassFlowUnit_Unit"})]
        [UsedFunctions(Functions = new string[] { })]
        public bool WeighAdjustUnitMassFlow(DtmMethodArgument arg)
        {
            // Returns false only for mass-flow unit codes 247 and 248; every other code, including
            // 0, yields true.
            bool Result = true;

            // Only the mass-flow unit variable is read; the outcome does not depend on the
            // application selection.
            switch (arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt)
            {
                case 247:
                case 248:
                    Result = false;
                    break;
                default:
                    Result = true;
                    break;
            }
            return Result;
        }



        /// <summary>
        /// liefert Einheit für MassLayer
        /// </summary>
        /// <param name="weightUnit"></param>
        [DtmFunctionAttribute("")]
        [UsedVariables(Variables = new string[] { })]
        [UsedFunctions(Functions = new string[] { })]
        public int MassLayerUnit(int weightUnit)
        {
            // A pure mapping of its argument: 63, 64 and 65 become 247, and every other value
            // becomes 248. Example: 64 gives 247, and 0 gives 248.
            int Result = 248;

            switch (weightUnit)
            {
                case 63:
                case 64:
                case 65:
                    Result = 247;
                    break;
                default:
                    Result = 248;
                    break;
            }
            return Result;
        }
        #endregion



        #region Verfall Faktor
        /// <summary>
        /// Gibt die Unit für die Halbwertszeit als String zurück
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Gibt die Unit für die Halbwertszeit zurück")]
        [UsedVariables(Variables = new string[] { })]
        [UsedFunctions(Functions = new string[] { })]
        public string SourceDecayUnit(DtmMethodArgument arg)
        {
            // The unit text comes from the language dictionary by a fixed key, so it follows the
            // user interface language and reads no device variable.
            return arg.Dictionary.Text("mira_vdsID_641");
        }

        #endregion



        #region PLICSCOM Anzeige
        /// <summary>
        /// PLICSCOM
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Anzeige des PLICSCOM nach Einstellungen")]
        [UsedVariables(Variables = new string[] { "DisplayConfig_PictureSelection" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public string GetDisplayViewTypeNo(DtmMethodArgument arg)
        {
            // Returns the picture selection as text (ValueStr), because the caller expects a type
            // number string rather than an int.
            return arg.Variables.GetVariable("DisplayConfig_PictureSelection").ValueStr;
        }
        #endregion



        #region Parameterreset
        /// <summary>
        /// Parametername für GlobalChangeCounter
        /// </summary>
        [DtmFunctionAttribute("Parametername für GlobalChangeCounter")]
        [UsedVariables(Variables = new string[] { "ParameterModificationInfo_GlobalChangeCounter" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNameGlobalChangeCounter()
        {
            // Returns only a variable name for lookups elsewhere; nothing here checks that the
            // variable exists, so the name must match the variable key exactly.
            return "ParameterModificationInfo_GlobalChangeCounter";
        }


        #region GlobalChange-Datum
        /// <summary>
        /// Parametername für GlobalChangeYear
        /// </summary>
        [DtmFunctionAttribute("Parametername für Änderungsdatum Jahr")]
        [UsedVariables(Variables = new string[] { "ParameterModificationInfo_GlobalChangeYear" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNameGlobalChangeYear()
        {
            // Like the other date-part getters, this returns a fixed name; the year, month, day,
            // hour, minute and second names differ only in their suffix.
            return "ParameterModificationInfo_GlobalChangeYear";
        }


        /// <summary>
        /// Parametername für GlobalChangeMonth
        /// </summary>
        [DtmFunctionAttribute("Parametername für Änderungsdatum Monat")]
        [UsedVariables(Variables = new string[] { "ParameterModificationInfo_GlobalChangeMonth" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNameGlobalChangeMonth()
        {
            // Fixed name for the month part of the change date.
            return "ParameterModificationInfo_GlobalChangeMonth";
        }


        /// <summary>
        /// Parametername für GlobalChangeDay
        /// </summary>
        [DtmFunctionAttribute("Parametername für Änderungsdatum Tag")]
        [UsedVariables(Variables = new string[] { "ParameterModificationInfo_GlobalChangeDay" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNameGlobalChangeDay()
        {
            // Fixed name for the day part.
            return "ParameterModificationInfo_GlobalChangeDay";
        }


        /// <summary>
        /// Parametername für GlobalChangeHour
        /// </summary>
        [DtmFunctionAttribute("Parametername für Änderungsdatum Stunde")]
        [UsedVariables(Variables = new string[] { "ParameterModificationInfo_GlobalChangeHour" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNameGlobalChangeHour()
        {
            // Fixed name for the hour part.
            return "ParameterModificationInfo_GlobalChangeHour";
        }


        /// <summary>
        /// Parametername für GlobalChangeMinute
        /// </summary>
        [DtmFunctionAttribute("Parametername für Änderungsdatum Minute")]
        [UsedVariables(Variables = new string[] { "ParameterModificationInfo_GlobalChangeMinute" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNameGlobalChangeMinute()
        {
            // Fixed name for the minute part.
            return "ParameterModificationInfo_GlobalChangeMinute";
        }


        /// <summary>
        /// Parametername für GlobalChangeSecond
        /// </summary>
        [DtmFunctionAttribute("Parametername für Änderungsdatum Sekunde")]
        [UsedVariables(Variables = new string[] { "ParameterModificationInfo_GlobalChangeSecond" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNameGlobalChangeSecond()
        {
            // Fixed name for the second part, completing the set of six date and time names.
            return "ParameterModificationInfo_GlobalChangeSecond";
        }
        #endregion



        #region Parameter-Reset
        /// <summary>
        /// Parametername für ResetType
        /// </summary>
        [DtmFunctionAttribute("Parametername für Parameterreset")]
        [UsedVariables(Variables = new string[] { "ParameterReset_ActiveResetType" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNameResetType()
        {
            // Fixed name of the variable that holds the reset type currently running.
            return "ParameterReset_ActiveResetType";
        }
        #endregion
        #endregion



        #region Applikations-Simulation
        /// <summary>
        /// Parametername für SimulationScaling
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Parametername für den Simulationswert Skalierung")]
        [UsedVariables(Variables = new string[] { "Level_SimulationScaling" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNameSimulationScaling(DtmMethodArgument arg)
        {
            // arg is not read; the name is the same for every application.
            return "Level_SimulationScaling";
        }



        /// <summary>
        /// Parametername für SimulationScaledValue
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Parametername für  Physical Value")]
        [UsedVariables(Variables = new string[] { "Measurement_ScaledValue_Value" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNameScaledValue(DtmMethodArgument arg)
        {
            // Fixed name of the scaled measured value, independent of arg.
            return "Measurement_ScaledValue_Value";
        }



        /// <summary>
        /// Parametername für SimulationScaledUnit
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Parametername für Simulation Scaled Value")]
        [UsedVariables(Variables = new string[] { "Measurement_ScaledValue_Unit" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNameSimulationScaledUnit(DtmMethodArgument arg)
        {
            // Fixed name of the unit that belongs to the scaled value.
            return "Measurement_ScaledValue_Unit";
        }



        /// <summary>
        /// Parametername für SimulationPhysicalUnit
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Parametername für  Physical Value zur Überprüfung für eine eingeschaltete Simulation")]
        [UsedVariables(Variables = new string[] { "Measurement_Application_ApplicationSelect",
            "Units_MassFlowUnit_Unit","Units_DensityUnit_Unit"})]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNameSimulationPhysicalUnit(DtmMethodArgument arg)
        {
            // The returned name depends on the application, and these cases match those in
            // GetParNamePhysicalValue so the value and unit names stay paired.
            switch (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt)
            {
                case 2: //Dichte
                    // Density application: the physical unit is the density unit.
                    return "Units_DensityUnit_Unit";
                case 4: //Massenstrom
                case 5: //Weighscale
                    // Mass flow and weigh scale share the mass-flow unit name.
                    return "Units_MassFlowUnit_Unit";
            }

            // Application 1, 3 or any unknown value falls back to the level unit name. Example:
            // application 3 returns "Units_LevelUnit_Unit".
            return "Units_LevelUnit_Unit";
        }


        /// <summary>
        /// Parametername für Min. Simulationswert Füllstand
        /// </summary>
        [DtmFunctionAttribute("Parametername für Min. Simulationswert Füllstand")]
        [UsedVariables(Variables = new string[] { "Simulation_LevelLimits_MinValue" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNameSimulationLevelMin()
        {
            // Fixed name of the lower simulation limit for level.
            return "Simulation_LevelLimits_MinValue";
        }


        /// <summary>
        /// Parametername für Max. Simulationswert Füllstand
        /// </summary>
        [DtmFunctionAttribute("Parametername für Max. Simulationswert Füllstand")]
        [UsedVariables(Variables = new string[] { "Simulation_LevelLimits_MaxValue" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNameSimulationLevelMax()
        {
            // Fixed name of the upper simulation limit for level.
            return "Simulation_LevelLimits_MaxValue";
        }
        #endregion



        #region PhysicalValue
        /// <summary>
        /// Parametername für PhysicalValue
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Parametername für  Physical Value")]
        [UsedVariables(Variables = new string[] { "Measurement_Application_ApplicationSelect",
            "MassFlow_FlowRateMass_Value","Density_TemperatureCompensated_Value"})]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string GetParNamePhysicalValue(DtmMethodArgument arg)
        {
            // Same application split as GetParNameSimulationPhysicalUnit, but this returns the
            // name of the measured value variable.
            switch (arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt)
            {
                case 2: //Dichte
                    // Density returns the temperature-compensated density value.
                    return "Density_TemperatureCompensated_Value";
                case 4: //Massenstrom
                case 5: //Weighscale
                    // Mass flow and weigh scale both point to the mass flow rate value.
                    return "MassFlow_FlowRateMass_Value";
            }

            // All other applications return the level value name.
            return "Level_Value_Value";
        }
        #endregion



        #region ParametermodifikationStorage
        /// <summary>
        /// Parametername für Status Parameteränderungsspeicher
        /// </summary>
        [DtmFunctionAttribute("Parametername für Status Parameteränderungsspeicher")]
        [UsedVariables(Variables = new string[] { "ParameterModificationStorageStatus1_CurrentParameterModificationId" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public override string ParamModifStorageStatus()
        {
            // Fixed name of the variable that holds the current modification id of the parameter
            // change storage.
            return "ParameterModificationStorageStatus1_CurrentParameterModificationId";
        }
        #endregion



        #region Sichtbarkeiten
        /// <summary>
        /// Nur anzeigen bei Geräten mit LinPercent Wert
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Nur anzeigen bei Geräten mit Lin.-Prozent Wert")]
        [UsedVariables(Variables = new string[] { })]
        [UsedFunctions(Functions = new string[] { })]
        public override bool IsMeasuredValueBarGraphVisible(DtmMethodArgument arg)
        {
            // Always false, so the measured value bar graph is hidden for every device this class
            // serves, whatever arg holds.
            return false;
        }


        #region HART
        /// <summary>
        /// Gerät mit HART
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Gerät mit HART")]
        [UsedVariables(Variables = new string[] { })]
        [UsedFunctions(Functions = new string[] { })]
        public override bool HartVisible(DtmMethodArgument arg)
        {
            // HART is visible only when the device type id equals the exact string "1021180";
            // every other id hides all HART pages and buttons built on this check.
            return arg.Context.DeviceTypeId == "1021180";
        }


        /// <summary>
        /// Seite u. Messwerte bei HART-Gerät nur mit eingeschaltetem HART
        /// </summary>
        /// <param name="arg"></param> 
        [DtmFunctionAttribute("Seite u. Messwerte bei HART-Gerät nur mit eingeschaltetem HART anzeigen")]
        [UsedVariables(Variables = new string[] { "BusTypeId" })]
        [UsedFunctions(Functions = new string[] { "HartVisible" })]
        public bool HartActiveVisible(DtmMethodArgument arg)
        {
            // Requires the HART device type and BusTypeId 1; with BusTypeId 0 the HART pages and
            // values stay hidden.
            return HartVisible(arg) && arg.Variables.GetVariable("BusTypeId").ValueInt == 1;
        }


        /// <summary>
        /// Button 'HART aktivieren' visibility
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Button 'HART aktivieren' sichtbar?")]
        [UsedVariables(Variables = new string[] { "BusTypeId" })]
        [UsedFunctions(Functions = new string[] { "HartVisible" })]
        public bool HartActivateVisible(DtmMethodArgument arg)
        {
            // The activate button appears only while BusTypeId is 0, so it never shows together
            // with the HART-active pages.
            return HartVisible(arg) && arg.Variables.GetVariable("BusTypeId").ValueInt == 0;
        }


        /// <summary>
        /// Button 'HART deaktivieren' visibility
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Button 'HART deaktivieren' sichtbar?")]
        [UsedVariables(Variables = new string[] { "BusTypeId" })]
        [UsedFunctions(Functions = new string[] { "HartVisible" })]
        public bool HartDeactivateVisible(DtmMethodArgument arg)
        {
            // Uses the same condition as HartActiveVisible, so the deactivate button appears
            // exactly when HART is active, and activate and deactivate are never visible together.
            return HartVisible(arg) && arg.Variables.GetVariable("BusTypeId").ValueInt == 1;
        }
        #endregion



        #region SerialnumberAsciiAvailable
        /// <summary>
        /// Gibt an ob eine Seriennummer als String vorhanden ist
        /// </summary>
        [DtmFunctionAttribute("Gibt an ob eine Seriennummer als String vorhanden ist")]
        [UsedVariables(Variables = new string[] { })]
        [UsedFunctions(Functions = new string[] { })]
        public override bool SerialnumberAsciiAvailable()
        {
            // Always true: the serial number is always handled as a string for these devices.
            return true;
        }
        #endregion



        #region Bluetooth

        /// <summary>
        /// Sonderfunktion für PluginBluetooth BluetoothPin
        /// Ist im Gerät Bluetooth aktiviert?
        /// </summary>
        [DtmFunctionAttribute("Ist im Gerät Bluetooth aktiviert?")]
        [UsedVariables(Variables = new string[] { })]
        [UsedFunctions(Functions = new string[] { })]
        public override bool BluetoothVisible(DtmMethodArgument arg)
        {
            // Always true, so the Bluetooth settings are shown without reading any device
            // variable.
            return true;

        }
        #endregion



        #region Linearisationstabelle
        /// <summary>
        /// Nur für die Einheiten %sol vol, %sol wt, PPA, KgA sind zusätzliche Eingaben notwendig
        /// Seite Linearisatinstabelle
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Nur für die Einheiten %sol vol, %sol wt, PPA, KgA sind zusätzliche Eingaben notwendig")]
        [UsedVariables(Variables = new string[] { "Measurement_Scaling_ScalingUnit",
            "Units_DensityUnit_Unit"})]
        [UsedFunctions(Functions = new string[] { "IsDensityApplication" })]
        public bool PercentSolidVisible(DtmMethodArgument arg)
        {
            // The negation resolves to: scaling unit 105 or 106, or density unit 246, or density
            // unit 249. Example: scaling 105 gives true; scaling 1 with density 249 gives true;
            // scaling 1 with density 1 gives false.
            if (!(arg.Variables.GetVariable("Measurement_Scaling_ScalingUnit").ValueInt != 105
                && arg.Variables.GetVariable("Measurement_Scaling_ScalingUnit").ValueInt != 106
                && arg.Variables.GetVariable("Units_DensityUnit_Unit").ValueInt != 246)
                || arg.Variables.GetVariable("Units_DensityUnit_Unit").ValueInt == 249
                )
                return true;
            else return false;

        }


        /// <summary>
        /// Benutzerdefinierte Einheit
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Benutzerdefinierte Einheit ausgewählt?")]
        [UsedVariables(Variables = new string[] { "Measurement_Scaling_ScalingUnit" })]
        [UsedFunctions(Functions = new string[] { "" })]
        public bool UserDefinedUnitSelected(DtmMethodArgument arg)
        {
            // Uses the same comparison against UserDefinedUnitNo as ScalingUnit, so the name field
            // is visible exactly when ScalingUnit returns that name.
            return (arg.Variables.GetVariable("Measurement_Scaling_ScalingUnit").ValueInt ==
                UserDefinedUnitNo);
        }
        #endregion



        #region Massenstrom
        /// <summary>
        /// Durchflusseingang - Auswahl Analogeingang: Sichtbarkeit Min. Strom/Max. Strom  bei Massenstrom(Rohr)
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Durchflusseingang - Auswahl Analogeingang: Sichtbarkeit Min. Strom/Max. Strom  bei Massenstrom(Rohr)")]
        [UsedVariables(Variables = new string[] { "MassFlow_FlowRateInputSelect_Select" })]
        [UsedFunctions(Functions = new string[] { })]
        public bool MassFlowFlowRateCurrentInputVisible(DtmMethodArgument arg)
        {
            // Input selection 1 shows the min and max current fields.
            return (arg.Variables.GetVariable("MassFlow_FlowRateInputSelect_Select").ValueInt == 1);
        }


        /// <summary>
        /// Durchflusseingang - Auswahl Analogeingang: Sichtbarkeit Min. Strom/Max. Strom  bei Massenstrom(Rohr)
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Durchflusseingang - Auswahl Analogeingang: Sichtbarkeit Min. Strom/Max. Strom  bei Massenstrom(Rohr)")]
        [UsedVariables(Variables = new string[] { "MassFlow_FlowRateInputSelect_Select" })]
        [UsedFunctions(Functions = new string[] { })]
        public bool MassFlowFlowRateDigitalInputVisible(DtmMethodArgument arg)
        {
            // Selection 2 shows the digital input fields instead; any other value, such as 0,
            // hides both groups.
            return (arg.Variables.GetVariable("MassFlow_FlowRateInputSelect_Select").ValueInt == 2);
        }
        #endregion



        #region Bandwaage
        /// <summary>
        /// Sichtbarkeit der min./max. Frequenz/Geschwindigkeit bei Digitaleingang u. Analogeingang
        /// (BeltScaleSpeedAdjustmentMinMaxForDIOnly, BeltScaleSpeedAdjustmentMinMaxForDIOnly1Decimal)
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Sichtbarkeit der min./max. Frequenz/Geschwindigkeit bei Digitaleingang u. Analogeingang")]
        [UsedVariables(Variables = new string[] { "BeltScale_Configuration_InputSelect" })]
        [UsedFunctions(Functions = new string[] { })]
        public bool SpeedAdjustDigitalInVisible(DtmMethodArgument arg)
        {
            // Input selection 2 shows the frequency limits for the digital input.
            return (arg.Variables.GetVariable("BeltScale_Configuration_InputSelect").ValueInt == 2);
        }


        /// <summary>
        /// Sichtbarkeit der min./max. Strom/Geschwindigkeit bei Analogeingang
        /// (BeltScaleSpeedAdjustmentMinMaxForAIOnly, BeltScaleSpeedAdjustmentMinMaxForAIOnly1Decimal)
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Sichtbarkeit der min./max. Strom/Geschwindigkeit bei Analogeingang")]
        [UsedVariables(Variables = new string[] { "BeltScale_Configuration_InputSelect" })]
        [UsedFunctions(Functions = new string[] { })]
        public bool SpeedAdjustAnalogInVisible(DtmMethodArgument arg)
        {
            // Selection 1 shows the current limits for the analog input; 1 and 2 never show at the
            // same time.
            return (arg.Variables.GetVariable("BeltScale_Configuration_InputSelect").ValueInt == 1);
        }


        /// <summary>
        /// Sichtbarkeit der Band-/Schneckengeschwindigkeit bei Analogeingang u. Digitaleingang
        /// ( BeltScaleSpeedAdjustmentBeltSpeedLimits, BeltScaleSpeedAdjustmentBeltSpeedLimits1Decimal )
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Sichtbarkeit der Band-/Schneckengeschwindigkeit bei Analogeingang u. Digitaleingang")]
        [UsedVariables(Variables = new string[] { "BeltScale_Configuration_InputSelect" })]
        [UsedFunctions(Functions = new string[] { })]
        public bool SpeedAdjustBeltSpeedLimitsVisible(DtmMethodArgument arg)
        {
            // Belt speed limits show for either input type (1 or 2), that is, whenever one of the
            // two limit groups above is visible.
            return (arg.Variables.GetVariable("BeltScale_Configuration_InputSelect").ValueInt == 1 ||
                    arg.Variables.GetVariable("BeltScale_Configuration_InputSelect").ValueInt == 2);
        }
        #endregion



        #region allgemein
        /// <summary>
        /// Anwendungssichtbarkeiten MAWE V2
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Sichtbarkeit der Anwendung Massenstrom (Rohr)")]
        [UsedVariables(Variables = new string[] { })]
        [UsedFunctions(Functions = new string[] { "IsMultiIoElectronics","IsAllApplicationExceptWeighScale", "IsNotSIL" })]
        public bool ApplicationMassFlowVisible(DtmMethodArgument arg)
        {
            // All three checks must pass: Multi-IO electronics, any application except weigh
            // scale, and no SIL approval.
            return IsMultiIoElectronics(arg) && IsAllApplicationExceptWeighScale(arg) && IsNotSIL(arg);
        }


        /// <summary>
        /// Anwendungssichtbarkeiten
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Sichtbarkeit der Anwendung Massenstrom (Rohr)")]
        [UsedVariables(Variables = new string[] { })]
        [UsedFunctions(Functions = new string[] { "IsMultiIoElectronics","IsAllApplicationExceptWeighScale", "IsNotSIL" })]
        public bool ApplicationWeighScaleVisible(DtmMethodArgument arg)
        {
            // Same as the mass-flow variant, but the middle check is
            // IsWeighScaleSecModeApplication.
            return IsMultiIoElectronics(arg) && IsWeighScaleSecModeApplication(arg) && IsNotSIL(arg);
        }


        /// <summary>
        /// Sichtbarkeit der Anwendung Fremdstrahlungsalarm
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Sichtbarkeit der Anwendung Fremdstrahlungsalarm")]
        [UsedVariables(Variables = new string[] { })]
        [UsedFunctions(Functions = new string[] { "IsAllApplicationExceptWeighScale", "IsNotSIL" })]
        public bool ApplicationXRayVisible(DtmMethodArgument arg)
        {
            // Needs no Multi-IO electronics, only a non-weigh-scale application and no SIL
            // approval.
            return IsAllApplicationExceptWeighScale(arg) && IsNotSIL(arg);
        }



        /// <summary>
        /// Sichtbarkeit Listeneintrag für Isotop
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Sichtbarkeit Listeneintrag für Isotop")]
        [UsedVariables(Variables = new string[] { })]
        [UsedFunctions(Functions = new string[] { "IsNotSIL" })]
        public bool IsotopeNoDecayCompVisible(DtmMethodArgument arg)
        {
            // The isotope entry depends only on the SIL check.
            return IsNotSIL(arg);
        }
        #endregion



        #region BeltScale Szenario
        /// <summary>
        /// Sichtbarkeit der Seite Istwertkorrektur für den BeltScale
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Sichtbarkeit der Seite Istwertkorrektur für den BeltScale")]
        [UsedVariables(Variables = new string[] { })]
        [UsedFunctions(Functions = new string[] { "ApplicationWeighScaleVisible", "IsNotSIL" })]
        public bool RealValueCorrectionBeltScaleVisible(DtmMethodArgument arg)
        {
            // ApplicationWeighScaleVisible already includes IsNotSIL, so the result always equals
            // ApplicationWeighScaleVisible(arg); the second check cannot change it.
            return ApplicationWeighScaleVisible(arg) && IsNotSIL(arg);
        }
        #endregion



        #region Geschwindigkeit
        /// <summary>
        /// Sichtbarkeit der Geschwindigkeitseingabe bei konstanter Geschwindigkeit
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Sichtbarkeit der Geschwindigkeitseingabe bei konstanter Geschwindigkeit")]
        [UsedVariables(Variables = new string[] { "BeltScale_Configuration_InputSelect" })]
        [UsedFunctions(Functions = new string[] { })]
        public bool SpeedAdjustConstantInVisible(DtmMethodArgument arg)
        {
            // Selection 0 shows constant speed entry, and it completes the split of 0 constant, 1
            // analog and 2 digital.
            return (arg.Variables.GetVariable("BeltScale_Configuration_InputSelect").ValueInt == 0);
        }
        #endregion
 

        #region Filter
        /// <summary>
        /// Page Dämpfung, Manuelle Integrationszeit
        /// </summary>
        /// <remarks>Sigproc-Rc-Filter Konstant</remarks>
        [DtmFunctionAttribute("Seite Dämpfung: Sichtbarkeit der manuellen Integrationszeit")]
        [UsedVariables(Variables = new string[] { "SigProc_FilterMode_Mode" })]
        [UsedFunctions(Functions = new string[] { })]
        public bool RcFilterConstantValueVisible(DtmMethodArgument arg)
        {
            // Filter mode 2 shows the manual integration time.
            return arg.Variables.GetVariable("SigProc_FilterMode_Mode").ValueInt == 2;
        }


        /// <summary>
        /// Page Dämpfung, Spezielle adaptive Einstellung
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Seite Dämpfung: Sichtbarkeit der manuellen Integrationszeit")]
        [UsedVariables(Variables = new string[] { "SigProc_FilterMode_Mode" })]
        [UsedFunctions(Functions = new string[] { })]
        public bool AdaptiveFilterVisible(DtmMethodArgument arg)
        {
            // Filter mode 1 shows the adaptive filter settings; modes 1 and 2 are mutually
            // exclusive.
            return arg.Variables.GetVariable("SigProc_FilterMode_Mode").ValueInt == 1;
        }


        /// <summary>
        /// Page Dämpfung, Spezielle adaptive Einstellung
        /// </summary>
        [DtmFunctionAttribute("Seite Dämpfung: Sichtbarkeit der Genauigkeit")]
        [UsedVariables(Variables = new string[] { "SigProc_FilterMode_Mode", "SigProc_AdaptiveFilter_Type_Type" })]
        [UsedFunctions(Functions = new string[] { })]
        public bool AdaptiveFilterAccuracyVisible(DtmMethodArgument arg)
        {
            // Accuracy needs adaptive mode 1 and adaptive type 0.
            return arg.Variables.GetVariable("SigProc_FilterMode_Mode").ValueInt == 1 &&
                arg.Variables.GetVariable("SigProc_AdaptiveFilter_Type_Type").ValueInt == 0;
        }


        /// <summary>
        /// Page Dämpfung, Spez. adaptive Einstellung/Zeit
        /// </summary>
        [DtmFunctionAttribute("Seite Dämpfung: Sichtbarkeit der Zeit")]
        [UsedVariables(Variables = new string[] { "SigProc_FilterMode_Mode", "SigProc_AdaptiveFilter_Type_Type" })]
        [UsedFunctions(Functions = new string[] { })]
        public bool AdaptiveFilterTimeVisible(DtmMethodArgument arg)
        {
            // Time needs mode 1 and type 1, so accuracy and time are never shown together.
            return arg.Variables.GetVariable("SigProc_FilterMode_Mode").ValueInt == 1 &&
                arg.Variables.GetVariable("SigProc_AdaptiveFilter_Type_Type").ValueInt == 1;
        }
        #endregion



        /// <summary>
        /// Page Stromausgang Ausgangswert, Elektroniktemperatur Sichtbarkeit
        /// </summary>
        [DtmFunctionAttribute("Seite Stromausgang Ausgangswert: Sichtbarkeit Elektroniktemperatur")]
        [UsedVariables(Variables = new string[] { "ApprovalSil" })]
        [UsedFunctions(Functions = new string[] { })]
        public bool DeviceVariableCodeETempVisible(DtmMethodArgument arg)
        {
            // Electronics temperature is offered as an output value only when ApprovalSil is 0;
            // any nonzero value hides it.
            return arg.Variables.GetVariable("ApprovalSil").ValueInt == 0;
        }


        /// <summary>
        /// Page Stromausgang Ausgangswert, Betriebsspannung Sichtbarkeit 
        /// </summary>
        [DtmFunctionAttribute("Seite Stromausgang Ausgangswert: Sichtbarkeit Betriebsspannung")]
        [UsedVariables(Variables = new string[] { "ApprovalSil" })]
        [UsedFunctions(Functions = new string[] { })]
        public bool DeviceVariableCodeSVoltageVisible(DtmMethodArgument arg)
        {
            // Operating voltage follows the same ApprovalSil rule as electronics temperature, so
            // the two appear and disappear together.
            return arg.Variables.GetVariable("ApprovalSil").ValueInt == 0;
        }



        /// <summary>
        /// Page Diagnoseverhalten  Fremdstrahlung, Sichtbarkeit modulierten Messstrom
        /// </summary>
        [DtmFunctionAttribute("Seite Diagnoseverhalten Fremdstrahlung: Sichtbarkeiten der Einstellungen für modulierten Messstrom  ")]
        [UsedVariables(Variables = new string[] { "Alarms_CurrentOutputDithering_Enabled" })]
        [UsedFunctions(Functions = new string[] { })]
        public bool CurrentOutputDitheringVisible(DtmMethodArgument arg)
        {
            // Dithering settings show only when the enable flag is exactly 1.
            return arg.Variables.GetVariable("Alarms_CurrentOutputDithering_Enabled").ValueInt == 1;
        }


        /// <summary>
        /// Seite Stromausgang 2
        /// </summary>
        [DtmFunctionAttribute("Seite Stromausgang2 nur sichtbar mit Zusatzelektronik")]
        [UsedVariables(Variables = new string[] { "DeviceConfig_General_AdditionalElectronicsType" })]
        [UsedFunctions(Functions = new string[] { })]
        public override bool CurrentOutput2Visible(DtmMethodArgument arg)
        {
            // The second current output page needs additional electronics type 3; every other type
            // hides it.
            return arg.Variables.GetVariable("DeviceConfig_General_AdditionalElectronicsType").ValueInt ==
                3;
        }


        /// <summary>
        /// Page CurrentOutput2, Hides if page is not visible
        /// </summary>
        [DtmFunctionAttribute("Kein 2.Stromausgang aktiviert")]
        [UsedVariables(Variables = new string[] { })]
        [UsedFunctions(Functions = new string[] { "CurrentOutput2Visible" })]
        public bool CurrentOutput2NotVisible(DtmMethodArgument arg)
        {
            // Defined as the exact negation, so for any electronics type exactly one of the two
            // flags is true.
            return !CurrentOutput2Visible(arg);
        }
        #endregion
    }
}
