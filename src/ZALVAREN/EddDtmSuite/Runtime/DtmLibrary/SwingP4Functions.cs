/*
 * Implements the device functions that the runtime reaches through DtmFunction attributes for a
 * vibrating-fork point-level device: selection lists, visibility and enable checks, post-edit
 * handlers, reset and burst-mode XML, and page branching for the proof-test, setup and SIL-lock
 * assistants. Nearly every method reads instance variables by fixed name through arg.Variables.
 * Three settings drive most decisions: MinMaxSwitch_SwitchSetting,
 * ElectronicsInformation_ElectronicsVariant and ConfigurationOutputMode_Mode. After each call,
 * ProofAssistBranchAction stores the name of the page being left in ProofAssist_WizzardPageName,
 * and the label functions read it. Page names must therefore stay identical across the branching,
 * documentation-topic and label code.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class SwingP4Functions : P3Functions
	{
		/// <summary>
		/// Names the three values of MinMaxSwitch_SwitchSetting. Each member's integer equals the
		/// stored setting, so code such as (int)MinMaxSwitchMode.OverfillProtection compares
		/// directly with ValueInt. Renumbering or reordering the members would change every such
		/// comparison in this class, including the proof-test label and documentation choices.
		/// </summary>
		private enum MinMaxSwitchMode
		{
			DryRunProtection = 0,  //Id 0
			OverfillProtection = 1, //Id 1
			DensityMonitoring = 2, //Id 2
		}

		/// <summary>
		/// Maps the raw string value of MinMaxSwitch_SwitchSetting to a dictionary text id that
		/// arg.Dictionary.Text resolves later. It holds entries only for keys "0" and "1", the two
		/// limit-switch positions. The density position 2 has no entry here.
		/// </summary>
		private static readonly Dictionary<string, string> MinMaxSwitch_SwitchSettingTextIdOptions = new Dictionary<string, string>()
		{
			{"0", "EditorA_sId_250411_132227"},
			{"1", "EditorA_sId_250411_131820"}
		};


		/// <summary>
		/// Fixed density texts keyed by the string value of DensitySwitch_SwitchSetting. They carry
		/// the same g/cm³ texts as the first branch of DensitySwitchSettingList, so a wording
		/// change there has to be repeated here. This table never switches to the lbs/ft³ texts.
		/// </summary>
		private static readonly Dictionary<string, string> DensitySwitch_SwitchSettingTextOptions = new Dictionary<string, string>()
		{
			{"0", "≥ 0.7 g/cm³"},
			{"1", "≥ 0.47g/cm³"},
			{"2", "≥ 0,4 g/cm³/ ≥ 0,38 g/cm³ "}
		};

    /// <summary>
    /// Adds no state of its own and leaves all setup to P3Functions. The two lookup tables are
    /// static and readonly, so every instance shares them.
    /// </summary>
    public SwingP4Functions()
      : base()
    {
    }

    /// <summary>
    /// Shared by the operating-mode, text-label and proof-test branch functions so that they all
    /// classify the switch setting the same way. The setting is read again on every call and
    /// nothing is cached, so the result always follows the current variable value.
    /// </summary>
    private static MinMaxSwitchMode GetMinMaxSwitchMode(DtmMethodArgument arg)
    {
      // Any value other than 0 or 1, including an unexpected one, is treated as density
      // monitoring.
      int switchMode = arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt;

      switch (switchMode)
      {
        case 0:
          return MinMaxSwitchMode.DryRunProtection;
        case 1:
          return MinMaxSwitchMode.OverfillProtection;
        default:
          return MinMaxSwitchMode.DensityMonitoring;
      }
    }

    #region Funktionen

    /// <summary>
    /// Returns the enum member name rather than the numeric setting, so callers compare against
    /// names. The DensityMonitoring result also covers any unexpected setting value, because
    /// GetMinMaxSwitchMode falls back to it.
    /// </summary>
    [DtmFunction("Betriebsart 0-Trockenlaufschutz, 1-Überfüllsicherung, 2-Dichteüberwachung"), UsedVariables("MinMaxSwitch_SwitchSetting")]
    public static string GetOperatingMode(DtmMethodArgument arg)
    {
      // The returned name is one of DryRunProtection, OverfillProtection or DensityMonitoring.
      return GetMinMaxSwitchMode(arg).ToString();
    }

    /// <summary>
    /// Resolves the displayed text in two steps. The setting string selects a text id from
    /// MinMaxSwitch_SwitchSettingTextIdOptions, and arg.Dictionary.Text then turns that id into
    /// language-specific text.
    /// </summary>
    [DtmFunction("Aktueller Zustand als Text des Betriebsarten-Schalters: Trockenlaufschutz/Überfüllsicherung"), UsedVariables("MinMaxSwitch_SwitchSetting")]
    public static string GetMinMaxSwitch_SwitchSettingText(DtmMethodArgument arg)
    {
      // ValueStr is used because the lookup table is keyed by strings. The key must be exactly "0"
      // or "1" for the lookup to succeed.
      var key = arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueStr;

      // The key is the raw setting string. A value outside "0" and "1" throws
      // KeyNotFoundException.
      return arg.Dictionary.Text(MinMaxSwitch_SwitchSettingTextIdOptions[key]);
    }

    /// <summary>
    /// Unlike the min/max text, this returns literal text from
    /// DensitySwitch_SwitchSettingTextOptions with no dictionary translation. It always shows
    /// g/cm³, whatever DensityUnit_DensityUnit holds.
    /// </summary>
    [DtmFunction("Aktueller Zustand als Text des Dichte-Schalters: niedrige/hohe Dichte"), UsedVariables("DensitySwitch_SwitchSetting")]
    public static string GetDensitySwitch_SwitchSettingText(DtmMethodArgument arg)
    {
      var key = arg.Variables.GetVariable("DensitySwitch_SwitchSetting").ValueStr;

      // A value outside "0" to "2" throws KeyNotFoundException.
      return DensitySwitch_SwitchSettingTextOptions[key];
    }

    /// <summary>
    /// Key 0 is the first entry of the density lists. PointLevelGraph_GetConfiguration applies the
    /// same equals-zero test to DensitySwitch_SwitchSetting when it picks the low-density
    /// hysteresis frequencies, so the two stay consistent.
    /// </summary>
    [DtmFunction("Ist der Dichte-Schalter auf niedriger Dichte?"), UsedVariables("DensitySwitch_SwitchSetting")]
    public static bool IsLowDensityHysteresis(DtmMethodArgument arg)
    {
      var switchValue = arg.Variables.GetVariable("DensitySwitch_SwitchSetting").ValueInt;

      // Both 1 and 2 count as not low, so IsHighDensityHysteresis returns true for either.
      return switchValue == 0; // 0 = Low density.
    }

    /// <summary>
    /// Defined as the plain negation of IsLowDensityHysteresis, so exactly one of the two is true
    /// for any setting value, including unexpected ones.
    /// </summary>
    [DtmFunction("Ist der Dichte-Schalter auf hoher Dichte?"), UsedVariables("DensitySwitch_SwitchSetting")]
    public static bool IsHighDensityHysteresis(DtmMethodArgument arg)
    {
      return !IsLowDensityHysteresis(arg);
    }

    /// <summary>
    /// Treats every variant outside the switching-output set of IsElectronicsVariantRtcStatic as
    /// having a current output. This includes the NAMUR variant 75 and any variant number this
    /// class does not list. Simulation_MeasuredValueList uses this method as the visibility filter
    /// for its current entry.
    /// </summary>
    [DtmFunction("Hat das Geraet einen Stromausgang?"), UsedVariables("ElectronicsInformation_ElectronicsVariant")]
    public static bool HasCurrentOutput(DtmMethodArgument arg)
    {
      return !IsElectronicsVariantRtcStatic(arg);
    }

    /// <summary>
    /// Exact complement of HasCurrentOutput, so a device counts as having one kind of output or the
    /// other, never both and never neither.
    /// </summary>
    [DtmFunction("Hat das Geraet einen Schaltausgang?"), UsedVariables("ElectronicsInformation_ElectronicsVariant")]
    public static bool HasSwitchingOutput(DtmMethodArgument arg)
    {
      return IsElectronicsVariantRtcStatic(arg);
    }

		/// <summary>
		/// Reads the delayed coverage state and returns a fixed English keyword, not dictionary
		/// text. PointLevelGraph_GetCurrentState passes this keyword on unchanged as its
		/// StateAtSensor entry.
		/// </summary>
		[DtmFunction("Aktueller Zustand an Schwinggabel: Bedeckt/Unbedeckt"), UsedVariables("CoverageStateDelayed_CoverageState")]
    public static string GetStateAtSensor(DtmMethodArgument arg)
    {
			var coverageState = arg.Variables.GetVariable("CoverageStateDelayed_CoverageState").ValueInt;
			// Any non-zero coverage value is reported as covered.
			return (coverageState == 0) ? "Uncovered" : "Covered";
    }

		/// <summary>
		/// Returns one of three fixed keywords: Current, Closed or Opened. Callers can compare the
		/// result against these literals without translation.
		/// </summary>
		[DtmFunction("Aktueller Zustand des Schaltausgangs: geschlossen/geöffnet"), UsedVariables("SwitchingState_Value")]
		public static string GetStateOfSwitchOutput(DtmMethodArgument arg)
		{
			// Devices without a switching output report "Current" instead of an open or closed
			// state.
			if (!IsElectronicsVariantRtcStatic(arg))
			{
				// This return happens before SwitchingState_Value is read, so current-output
				// devices never access that variable here.
				return "Current";
			}
			var outputState = arg.Variables.GetVariable("SwitchingState_Value").ValueInt;
			// Only the value 1 counts as closed. Both 0 and any other value give Opened.
			return (1 == outputState) ? "Closed" : "Opened";
		}


    /// <summary>
    /// Builds the live values for the point-level graph as a string-keyed dictionary with three
    /// entries. SensorValue holds the frequency as a double, StateAtSensor holds the coverage
    /// keyword from GetStateAtSensor, and StateOfOutput holds an output keyword. The key names are
    /// what the graph reads, so they cannot be renamed on one side only.
    /// </summary>
    [DtmFunction("Gibt für den aktuellen Sensorwert, den Zustand am Sensor und den Zustand des Ausgangs als Dictionary zurück."), UsedVariables("SwitchingState_Value, FrequencyValue_Value, CoverageState_CoverageState")]
    public Dictionary<string, object> PointLevelGraph_GetCurrentState(DtmMethodArgument arg)
    {
      // Output state 1 maps to NormalState and every other value maps to SafeState. This is the
      // same test on 1 that GetStateOfSwitchOutput uses for Closed. Unlike that method, this one
      // does not check the electronics variant first.
      int outputState = arg.Variables.GetVariable("SwitchingState_Value").ValueInt;

      // create result dictionary
      var result = new Dictionary<string, object>
      {
        { "SensorValue", arg.Variables.GetVariable("FrequencyValue_Value").ValueDbl },
        { "StateAtSensor", GetStateAtSensor(arg) },
        { "StateOfOutput", 1==outputState ? "NormalState" : "SafeState" }
      };

      return result;
    }

    /// <summary>
    /// Produces the static graph setup: an InterpolationValues map of frequency points in Hz, a
    /// display format for values, and the labels for the two output states. The map holds the
    /// failure, maintenance and hysteresis points plus two margins derived from them.
    /// </summary>
    [DtmFunction("Gibt die Konfiguration für den PointLevelGraph zurück."), UsedVariables("StateTransitionsFailureHz_LowerLimit, StateTransitionsMaintenanceHz_LowerLimit, StateTransitionsMaintenanceHz_UpperLimit, StateTransitionsFailureHz_UpperLimit, StateTransitionsOperatingHz_CoveredLowDensity, StateTransitionsOperatingHz_UncoveredLowDensity, StateTransitionsOperatingHz_CoveredHighDensity, StateTransitionsOperatingHz_UncoveredHighDensity, FrequencyCalibration_CalibrationFrequency_Hz, ElectronicsInformation_ElectronicsVariant")]
    public Dictionary<string, object> PointLevelGraph_GetConfiguration(DtmMethodArgument arg)
    {
      // The four limits read from the device are collected first, because the two margins below
      // are derived from them and read them back by key.
      var interpolationValues = new Dictionary<string, double>
      {
        //based on the aspects of fab-p4-1429
        { "LowerFailure", arg.Variables.GetVariable("StateTransitionsFailureHz_LowerLimit").ValueDbl},
        { "LowerMaint", arg.Variables.GetVariable("StateTransitionsMaintenanceHz_LowerLimit").ValueDbl},
        { "UpperMaint", arg.Variables.GetVariable("StateTransitionsMaintenanceHz_UpperLimit").ValueDbl},
        { "UpperFailure", arg.Variables.GetVariable("StateTransitionsFailureHz_UpperLimit").ValueDbl},
      };
      // Mirrors the maintenance band below the lower failure limit. Example: LowerFailure 100 Hz
      // and LowerMaint 120 Hz give LowerMargin 80 Hz.
      interpolationValues["LowerMargin"] = interpolationValues["LowerFailure"] - (interpolationValues["LowerMaint"] - interpolationValues["LowerFailure"]);
      // The same mirroring above the upper limit. Example: UpperFailure 500 Hz and UpperMaint 480
      // Hz give UpperMargin 520 Hz.
      interpolationValues["UpperMargin"] = interpolationValues["UpperFailure"] + (interpolationValues["UpperFailure"] - interpolationValues["UpperMaint"]);

      // This reads DensitySwitch_SwitchSetting, which is not listed in UsedVariables. Value 0
      // takes the low-density hysteresis and every other value takes the high-density one.
      if ((arg.Variables.GetVariable("DensitySwitch_SwitchSetting").ValueInt == 0))
      {
        //Dichtepunkt klein
        interpolationValues["LowerHyst"] = arg.Variables.GetVariable("StateTransitionsOperatingHz_CoveredLowDensity").ValueDbl;
        // The covered frequency goes to LowerHyst and the uncovered frequency to UpperHyst, so the
        // graph places the covered switching point at the lower end of the hysteresis.
        interpolationValues["UpperHyst"] = arg.Variables.GetVariable("StateTransitionsOperatingHz_UncoveredLowDensity").ValueDbl;
      }
      else
      {
        //Dichtepunkt groß
        interpolationValues["LowerHyst"] = arg.Variables.GetVariable("StateTransitionsOperatingHz_CoveredHighDensity").ValueDbl;
        // The high-density pair follows the same assignment, covered to LowerHyst and uncovered to
        // UpperHyst.
        interpolationValues["UpperHyst"] = arg.Variables.GetVariable("StateTransitionsOperatingHz_UncoveredHighDensity").ValueDbl;
      }


      //Wechsel der Labels je nach Elektronikausführung
      string[] labels;
      // Element 0 is the safe-state label and element 1 the normal-state label. The order must
      // match the keys assigned below.
      if(IsElectronicsVariantRtc(arg))
      {
        // Switching-output variants label the two output states with plain 0 and 1.
        labels = new string[2] {"0", "1"};
      }
      else if(IsElectronicsVariantNamur(arg))
      {
        // The NAMUR variant labels the two states with the current ranges shown, safe state first.
        labels = new string[2] {"≤ 1,2 mA", "≥ 2,2 mA"};
      }
      else
      {
        //Stromausgänge
        labels = new string[2] {"16 mA", "8 mA"};
      }

      // The InterpolationValues entry holds the Dictionary<string, double> itself. The graph
      // therefore receives the eight keys LowerFailure, LowerMaint, UpperMaint, UpperFailure,
      // LowerMargin, UpperMargin, LowerHyst and UpperHyst. Values are formatted with one decimal
      // followed by Hz.
      var outputValues = new Dictionary<string, object>
      {
        { "InterpolationValues", interpolationValues},
        { "ValueDisplayFormat", "{0:0.0} Hz"},
        { "OutputSafeStateLabel", labels[0]},
        { "OutputNormalStateLabel", labels[1]}
      };

      return outputValues;
    }

    /// <summary>
    /// Serialises the burst-mode settings of the three HART burst messages into one XML string.
    /// Every value comes from variables named HartBurstModeControl_Msg{n}_..., so this method reads
    /// only instance data and performs no device access of its own.
    /// </summary>
    public string GetHartBurstModeInfo(DtmMethodArgument arg)
    {
      // A new document is created on every call, so the output never contains elements left over
      // from an earlier call.
      XmlDocument xDoc = new XmlDocument();
      // The empty root element is loaded from text so it can be selected and filled in below.
      xDoc.LoadXml("<HartBurstMode/>");
      // The cast to XmlElement succeeds because the only node in the loaded document is this root
      // element.
      XmlElement root = (XmlElement)xDoc.SelectSingleNode("HartBurstMode");
      // Exactly three burst messages, Msg0 to Msg2, are read. Each needs its full set of variables
      // to exist.
      for (int msg = 0; msg <= 2; ++msg)
      {
        // The element names Msg0, Msg1 and Msg2 follow the loop counter, matching the prefix of
        // the variable names read for that message.
        XmlElement msgNode = xDoc.CreateElement("Msg" + msg);
        // The device period is counted in 1/32 ms. Example: 250 ms becomes 8000.
        msgNode.SetAttribute("UpdatePeriod_1_32ms", (arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_UpdateTime_ms").ValueDbl * 32).ToString());
        // Uses the same factor of 32 as the update period. Because the product is a double
        // converted with ToString, a fractional millisecond value keeps its decimals in the
        // attribute.
        msgNode.SetAttribute("MaxUpdatePeriod_1_32ms", (arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_MaxUpdateTime_ms").ValueDbl * 32).ToString());
        // From here on, settings are copied as raw strings from ValueStr with no conversion or
        // validation.
        msgNode.SetAttribute("BurstTriggerMode", arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_BurstTriggerMode").ValueStr);
        msgNode.SetAttribute("DeviceVariableClassification", arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_DevVarClassForTriggerValue").ValueStr);
        msgNode.SetAttribute("UnitsCode", arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_UnitsCode").ValueStr);
        msgNode.SetAttribute("TriggerLevel", arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_TriggerValue").ValueStr);
        msgNode.SetAttribute("BurstModeCmdNumber", arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_BurstCommandNumber").ValueStr);
        msgNode.SetAttribute("BurstModeControlCode", arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_BurstModeControlCode").ValueStr);
        // Eight device-variable slots, numbered 0 to 7, are written as separate attributes for
        // every message.
        msgNode.SetAttribute("DevVarCodeSlot_0", arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_DevVarCodeSlot_0").ValueStr);
        msgNode.SetAttribute("DevVarCodeSlot_1", arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_DevVarCodeSlot_1").ValueStr);
        msgNode.SetAttribute("DevVarCodeSlot_2", arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_DevVarCodeSlot_2").ValueStr);
        msgNode.SetAttribute("DevVarCodeSlot_3", arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_DevVarCodeSlot_3").ValueStr);
        msgNode.SetAttribute("DevVarCodeSlot_4", arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_DevVarCodeSlot_4").ValueStr);
        msgNode.SetAttribute("DevVarCodeSlot_5", arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_DevVarCodeSlot_5").ValueStr);
        msgNode.SetAttribute("DevVarCodeSlot_6", arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_DevVarCodeSlot_6").ValueStr);
        msgNode.SetAttribute("DevVarCodeSlot_7", arg.Variables.GetVariable("HartBurstModeControl_Msg" + msg.ToString() + "_DevVarCodeSlot_7").ValueStr);
        // Each message element is attached to the root only after all its attributes are set, so
        // the children appear in the order Msg0, Msg1, Msg2.
        root.AppendChild(msgNode);
      }
      // The result is a single root element with one child per message and every setting stored as
      // an attribute.
      return xDoc.OuterXml;
    }

    /// <summary>
    /// Maps the burst command number of message msgNo to a unit code. Command 1 uses the output
    /// mode to decide, and commands 9 and 33 delegate to GetTriggerUnit. msgNo is formatted into
    /// the variable names, so it has to be a message number that exists, 0 to 2.
    /// </summary>
    [DtmFunction("Ermitteln der Trigger Unit"), UsedVariables(new string[7] { "HartBurstModeControl_Msg0_BurstCommandNumber","HartBurstModeControl_Msg1_BurstCommandNumber","HartBurstModeControl_Msg2_BurstCommandNumber", "ConfigurationOutputMode_Mode", "HartBurstModeControl_Msg0_DevVarCodeSlot_0","HartBurstModeControl_Msg1_DevVarCodeSlot_0","HartBurstModeControl_Msg2_DevVarCodeSlot_0"}), UsedFunctions("GetTriggerUnit")]
    public override int GetHartBurstmodeTriggerUnit(DtmMethodArgument arg, int msgNo)
    {
      // Starts at 0, which is both the result for command 48 and the result for any command
      // without a case.
      int unit = 0;
      // Unlisted command numbers leave the unit at 0.
      switch (arg.Variables.GetVariable(string.Format("HartBurstModeControl_Msg{0}_BurstCommandNumber", msgNo)).ValueInt)
      {
        case 1:
          // Output mode 2 reports the unit as current. Every other mode reports percent.
          if (arg.Variables.GetVariable("ConfigurationOutputMode_Mode").ValueInt == 2)
          {
            unit = 38; // A
          }
          else
          {
            unit = 39;// %
          }
          break;
        case 2:
          unit = 57; // Hz
          break;
        // Command 3 reports percent whatever the output mode, unlike command 1, which switches on
        // ConfigurationOutputMode_Mode.
        case 3:
          unit = 39; //%
          break;
        case 9:
        case 33:
          // Commands 9 and 33 take the unit of the device variable in slot 0 of that message.
          unit = GetTriggerUnit(arg, arg.Variables.GetVariable(string.Format("HartBurstModeControl_Msg{0}_DevVarCodeSlot_0", msgNo)).ValueInt);
          break;
        // Command 48 is listed explicitly, although it gives the same 0 as an unlisted command.
        case 48:
          unit = 0;
          break;
      }
      return unit;
    }

    /// <summary>
    /// Sorts a device-variable code into a trigger class. The four dynamic values share class 0 and
    /// the two temperatures share class 64. Because class 0 is also the NONE default, a result of 0
    /// cannot tell a dynamic value from an unknown code.
    /// </summary>
    [DtmFunction("Ermitteln der Burstmode Trigger Class"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override int GetTriggerClass(DtmMethodArgument arg, int primaryVariable)
    {
      int triggerClass = 0; // NONE
      // Codes outside 0 to 5 keep class 0.
      switch (primaryVariable)
      {
        case 0: //PRIMARY_VALUE - PV   
        case 1: //SECONDARY_VALUE - SV 
        case 2: //TERTIARY_VALUE - TV  
        case 5: //FOURTH_VALUE - QV    
          triggerClass = 0; // DRIVE_VALUE
          break;
        case 3: //ELECTRONICS_TEMPERATURE
        case 4: //SENSOR_TEMPERATURE
          triggerClass = 64; // ENVIRONMENTAL
          break;
      }
      return triggerClass;
    }

    /// <summary>
    /// Returns a unit code for a device-variable code. GetHartBurstmodeTriggerUnit calls it for
    /// commands 9 and 33 with the code from slot 0. Only the temperature codes read a variable;
    /// every other case returns a fixed number.
    /// </summary>
    [DtmFunction("Ermitteln der Trigger Class"), UsedVariables(new string[3] { "DeviceUnits_PhysicalValueUnit", "Level_Scaling_ScalingUnit", "DeviceUnits_TemperatureUnit" }), UsedFunctions(new string[0] { })]
    public override int GetTriggerUnit(DtmMethodArgument arg, int primaryVariable)
    {
      // An unknown code returns 0, the same as code 0.
      int triggerClass = 0; // NONE
      switch (primaryVariable)
      {
        case 0: //PRIMARY_VALUE - PV   
          // The primary value has no fixed unit here and returns 0, the same result as an unknown
          // code.
          triggerClass = 0;
          break;
        case 1: //SECONDARY_VALUE - SV 
          triggerClass = 38; // A
          break;
        case 2: //TERTIARY_VALUE - TV
          triggerClass = 57; // Hz
          break;
        case 3: //ELECTRONICS_TEMPERATURE
        case 4: //SENSOR_TEMPERATURE
          // Temperature variables use the device's configured temperature unit code as it stands.
          triggerClass = arg.Variables.GetVariable("DeviceUnits_TemperatureUnit").ValueInt;
          break;
        case 5: //FOURTH_VALUE - QV  
          triggerClass = 58;
          break;
      }
      return triggerClass;
    }

    /// <summary>
    /// Returns the name of the variable that holds the active reset type, so code working through
    /// the overridden member can find this device's variable.
    /// </summary>
    [DtmFunction("Parametername für Parameterreset"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override string GetParNameResetType()
    {
      return "ParameterReset_ActiveResetType";
    }

    /// <summary>
    /// Names the variable that carries the current output value. GetMeasuredValueVariable reads the
    /// same name for selection 4.
    /// </summary>
    [DtmFunction("Parametername für  Current Value"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override string GetParNameCurrentValue(DtmMethodArgument arg)
    {
      return "CurrentValue_Value";
    }

    /// <summary>
    /// Names the current-output simulation variable. The related value and enable variables are
    /// named SimulationCurrentOutput_Value and SimulationCurrentOutput_Enable.
    /// </summary>
    [DtmFunction("Parametername für Simulation Current Output"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override string GetParNameSimulationCurrentOutput(DtmMethodArgument arg)
    {
      return "SimulationCurrentOutput";
    }

    /// <summary>
    /// Lists five variants, 75 to 79, each keyed by its number as a string. Variants 89 to 92,
    /// which other checks in this class accept, have no entry in this list.
    /// </summary>
    [DtmFunction("Mögliche Elektronikausführungen"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { }), DDExportableList()]
    public override SelectionList ElectronicsVariantList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();
      // Size is a string property. This class sets it to "1" or "2" on some lists and leaves it
      // unset on others.
      list.Size = "2";


      // The keys are the integers that ElectronicsInformation_ElectronicsVariant holds, so a
      // chosen key compares directly with the numbers tested in IsElectronicsVariantRtcStatic and
      // IsElectronicsVariantNamur.
      list.Items.AddExt(new SelctionListItem("75", "75 (SWING-P4-N-SIL)"));
      list.Items.AddExt(new SelctionListItem("76", "76 (SWING-P4-Z-SIL)"));
      list.Items.AddExt(new SelctionListItem("77", "77 (SWING-P4-T-SIL)"));
      list.Items.AddExt(new SelctionListItem("78", "78 (SWING-P4-R-SIL)"));
      list.Items.AddExt(new SelctionListItem("79", "79 (SWING-P4-RDC-SIL)"));

    
      return list;
    }

    /// <summary>
    /// Offers keys 0 and 1 three times each, with variant-specific texts and a visibility function
    /// per entry. The three visibility functions test disjoint variant sets, so a device of one of
    /// those variants keeps exactly one text per key, and a device of any other variant keeps none.
    /// </summary>
    [DtmFunction("Liste der möglichen Betriebsarten für die Ausgänge"),
      UsedVariables(new string[0] { }),
      UsedFunctions(new string[1] { "MinMaxSwitchSettingV75Visible,MinMaxSwitchSettingV76Visible,MinMaxSwitchSettingV77Visible" }),
      DDExportableList()]
    public SelectionList MinMaxSwitchSettingList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      //0
      //V75
      list.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("EditorA_sId_250430_122306")), MinMaxSwitchSettingV75Visible, arg);
      //V76/90
      list.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("EditorA_sId_250430_122325")), MinMaxSwitchSettingV76Visible, arg);
      //V77/78/79
			list.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("EditorA_sId_250430_122343")), MinMaxSwitchSettingV77Visible, arg);

      //1
      //V75
      list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("EditorA_sId_250430_121648")), MinMaxSwitchSettingV75Visible, arg);
			//V76/90
			list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("EditorA_sId_250430_122046")), MinMaxSwitchSettingV76Visible, arg);
      //V77/78/79
			list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("EditorA_sId_250430_122101")), MinMaxSwitchSettingV77Visible, arg);

      // When the maximal enum list is generated, the filter is expected to keep all entries
      // regardless of visibility.
      return list.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

    /// <summary>
    /// Builds the choice of density units from HART codes 91 and 94. Items are added with Items.Add
    /// and the list is returned without FilterVisibleItems, so every unit that survives
    /// CheckSiLimited is shown.
    /// </summary>
    [DtmFunction("Liste der aktuellen Dichteeinheit"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { }), DDExportableList()]
    public SelectionList DensityUnitList(DtmMethodArgument arg)
    {
      // The unit table selection of the device type decides which table supplies the unit names
      // used below.
      UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

      SelectionList list = new SelectionList();
      list.Size = "2";

      // HART unit codes 91 and 94 are converted to the tool's unit codes before the SIL
      // restriction is applied.
      int[] oUnits = { UnitList.GetUnitCodeFromHart(91, arg.Context), UnitList.GetUnitCodeFromHart(94, arg.Context) };
      //Prüfung ob im Gerät nur SIL-konforme Einheiten zugelassen sind
      oUnits = CheckSiLimited(oUnits, arg);

      // Each remaining code becomes the key, as a decimal string, and unitList.Unit turns the same
      // code into the display name. If CheckSiLimited removes every code, the list is empty.
      for (int iLoop = 0; iLoop < oUnits.Length; iLoop++)
      {
        list.Items.Add(new SelctionListItem(oUnits[iLoop].ToString(), unitList.Unit(oUnits[iLoop])));
      }
      return list;
    }

    /// <summary>
    /// The keys 0 to 2 are the values of DensitySwitch_SwitchSetting. The g/cm³ branch carries the
    /// same texts as DensitySwitch_SwitchSettingTextOptions.
    /// </summary>
    [DtmFunction("Liste des aktuellen Dichtewerts"), UsedVariables(new string[1] { "DensityUnit_DensityUnit" }), UsedFunctions(new string[0] { }), DDExportableList()]
    public SelectionList DensitySwitchSettingList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      // Any unit other than 91 gets the lbs/ft³ texts. The keys 0 to 2 are the same in both
      // branches, so only the text changes with the unit.
      if (arg.Variables.GetVariable("DensityUnit_DensityUnit").ValueInt == 91)
      {
        //91 = g/cm³
        list.Items.AddExt(new SelctionListItem("0", "≥ 0.7 g/cm³"));
        list.Items.AddExt(new SelctionListItem("1", "≥ 0.47g/cm³"));
        list.Items.AddExt(new SelctionListItem("2", "≥ 0,4 g/cm³/ ≥ 0,38 g/cm³"));
      }
      else
      {
        //94 = lbs/ft³
        list.Items.AddExt(new SelctionListItem("0", "≥ 44 lbs/ft³"));
        list.Items.AddExt(new SelctionListItem("1", "≥ 29 lbs/ft³"));
        list.Items.AddExt(new SelctionListItem("2", "≥ 25 lbs/ft³/≥ 24 lbs/ft³"));
      }


      return list.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

    /// <summary>
    /// Lists the three signalisation styles with keys 1, 0 and 2, so the display order differs from
    /// the key order. Other functions here test key 0 for individual colours per state and key 2
    /// for frequency ranges.
    /// </summary>
    [DtmFunction("Geräte mit Leuchtring: Liste für Signalisierung"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { }), DDExportableList()]
    public override SelectionList SignalisationStyleList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Size = "1";

      //Sichtbarkeit wird individuell eingestellt )
      list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("EditorA_sId_180515_100956")));

      list.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("EditorA_sId_230323_143812")));
      list.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("EditorA_sId_250908_064336")));
      return list;
    }

    /// <summary>
    /// Keys 0 to 4 stand for one to five ranges, so the stored value is the range count minus one.
    /// SignalisationStyleFrequencyVisible and the DisplayArea functions compare against this
    /// zero-based key.
    /// </summary>
    [DtmFunction("Geräte mit Leuchtring: Liste für Signalisierung der Frequenzbereiche"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { }), DDExportableList()]
    public SelectionList SignalisationStyleNumRangesList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      list.Size = "1";

      //ComboList auf 1 und read-only setzen damit eine Liste entsteht
      //Eigentlich mit DownList, aber nicht auf Key-logik zurechtgekommen. 
      list.Items.AddExt(new SelctionListItem("0", "1"));
      list.Items.AddExt(new SelctionListItem("1", "2"));
      list.Items.AddExt(new SelctionListItem("2", "3"));
      list.Items.AddExt(new SelctionListItem("3", "4"));
			list.Items.AddExt(new SelctionListItem("4", "5"));
			return list;
    }

    [DtmFunction("Auswahlmöglichkeiten der verschiedenen möglichen Resets"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { }), DDExportableList()]
    public SelectionList ResetSelectionList(DtmMethodArgument arg)
    {
      // The shipping-state entry carries ResetShippingStateVisible in both branches. It is kept
      // only when ShippingStateAvailable_IsShippingStateAvailable is 1, subject to how
      // FilterVisibleItems treats the maximal enum list.
      SelectionList list = new SelectionList();

			// The published enum list uses key 4 and the runtime list uses 1004. The reset command
			// code takes 1004 apart as reset type 4.
			if (arg.GenerateMaxEnumList)
			{
				//Enumlist - publiziert
				list.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("EditorA_sId_210224_064753")), ResetShippingStateVisible, arg);
			}
			else 
      {
        //ChangeCounter
				list.Items.AddExt(new SelctionListItem(1004, arg.Dictionary.Text("EditorA_sId_210224_064753")),
				ResetShippingStateVisible, arg);
				// { ShippingState = reset customer parameters and change counters, sensor parameters and linearization tables - keep value pair correction}
        list.Items.AddExt(new SelctionListItem(5010, arg.Dictionary.Text("EditorC_sId_131001_090346")));
        //{ LT. Reset changecounter 5010 -> delete all linearization tables - keep value pair correction}
      }
      return list.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

    /// <summary>
    /// Returns a new list on each call with six measured values, each built from its variable name
    /// and the argument. MeasValueTrendList extends its own copy of this list.
    /// </summary>
    [DtmFunction("Liste der Messwerte die im DTM angezeigt werden"), UsedVariables(new string[3] { "CoverageState_CoverageState", "FrequencyValue_Value", "AmplitudeValuePercent_Value" }), UsedFunctions(new string[0] { })]
    public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
    {
      MvItemInfoList list = new MvItemInfoList();
      list.Items.Add(new MvItemInfo("CoverageState_CoverageState", arg));
      list.Items.Add(new MvItemInfo("FrequencyValue_Value", arg));
      list.Items.Add(new MvItemInfo("AmplitudeValuePercent_Value", arg));
      list.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));
      list.Items.Add(new MvItemInfo("SensorTemperatureValue_Value", arg));
      list.Items.Add(new MvItemInfo("SupplyVoltage_Value", arg));
      return list;
    }

    /// <summary>
    /// Starts from MeasValueList and appends three status rows with ContentType Status, so the
    /// trend list holds the six measured values followed by the three status rows.
    /// </summary>
    [DtmFunction("Liste der Messwerte die auf der Trend-Page angezeigt werden"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "MeasValueList" })]
    public override MvItemInfoList MeasValueTrendList(DtmMethodArgument arg)
    {
      ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
      ZalvarenSubDeviceId.BusTypes busType = subDevice.BusType;
      ZalvarenSubDeviceId.MeasuringTypes measType = subDevice.MeasType;

      // Builds a fresh list through MeasValueList, so appending the status rows never changes what
      // MeasValueList returns to other callers.
      MvItemInfoList measValueList = MeasValueList(arg);

      //Ergänze Status Überwachung, NAMURState, DetailedState
      MvItemInfo info2 = new MvItemInfo("ZalvarenState", arg.Dictionary.Text("3606"));
      info2.ContentType = "Status";
      measValueList.Items.Add(info2);

      info2 = new MvItemInfo("NamurState", "NAMUR");
      info2.ContentType = "Status";
      measValueList.Items.Add(info2);

      info2 = new MvItemInfo("DetailedState", "DETAILED");
      info2.ContentType = "Status";
      measValueList.Items.Add(info2);

      return measValueList;
    }

    /// <summary>
    /// The keys 36, 37, 38 and 4 are the selection ids that SimulationValueVisible and
    /// PostEditSimulationEnabled test. A new entry here needs matching cases in both of those
    /// methods.
    /// </summary>
    [DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { }), DDExportableList()]
    public SelectionList Simulation_MeasuredValueList(DtmMethodArgument arg)
    {
      SelectionList list = new SelectionList();

      // The bus type comes from the device type id, not from a device variable, so the choice of
      // entries is fixed for a given device type.
      ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

      ZalvarenSubDeviceId.BusTypes busType = subDevice.BusType;
      ZalvarenSubDeviceId.MeasuringTypes measType = subDevice.MeasType;

      switch (busType)
      {
        // Only the HART bus types offer simulation entries. Profibus, Foundation Fieldbus,
        // PROFINET and EtherNet/IP return an empty list.
        case ZalvarenSubDeviceId.BusTypes.hart4L:
        case ZalvarenSubDeviceId.BusTypes.hart2L1:
        case ZalvarenSubDeviceId.BusTypes.hart2L2:
          // The coverage-state entry (36) and the frequency entry (37) have no visibility
          // function, so every HART bus type offers them.
          list.Items.AddExt(new SelctionListItem("36", arg.Dictionary.Text("EditorA_sId_230327_145010"))); 
          list.Items.AddExt(new SelctionListItem("37", arg.Dictionary.Text("EditorA_sId_230327_145239")));
          // The amplitude entry appears only on HART variants with HART switched on. The current
          // entry appears only on variants with a current output.
          list.Items.AddExt(new SelctionListItem("38", arg.Dictionary.Text("EditorA_sId_230327_145504")), HartActiveVisible, arg);
          list.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("3502")), HasCurrentOutput, arg);
          break;
        //Profibus und Foundation
        case ZalvarenSubDeviceId.BusTypes.pb:
        case ZalvarenSubDeviceId.BusTypes.ff:
          break;
        //profinet
        case ZalvarenSubDeviceId.BusTypes.profinet:
          break;
        //ethernet ip
        case ZalvarenSubDeviceId.BusTypes.ethernet:
          break;
      }

      return list.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

		//1.0
		[DtmFunction("Einheitenliste für die Tempertureinheit des Gerätes"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "UnitList.GetUnitCodeFromHart,CheckSiLimited" }), DDExportableUnitList()]
		public override SelectionList TemperatureUnitList(DtmMethodArgument arg)
		{
			// Built the same way as DensityUnitList, from three HART temperature codes converted
			// and narrowed by CheckSiLimited. Unlike DensityUnitList, it adds the items with
			// AddExt.
			UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

			SelectionList list = new SelectionList();
			list.Size = "2";

			int[] oUnits = { UnitList.GetUnitCodeFromHart(32, arg.Context), UnitList.GetUnitCodeFromHart(33, arg.Context), UnitList.GetUnitCodeFromHart(35, arg.Context) };
			//Prüfung ob im Gerät nur SIL-konforme Einheiten zugelassen sind
			oUnits = CheckSiLimited(oUnits, arg);

			for (int iLoop = 0; iLoop < oUnits.Length; iLoop++)
			{
				list.Items.AddExt(new SelctionListItem(oUnits[iLoop].ToString(), unitList.Unit(oUnits[iLoop])));
			}


			return list;
		}

		//1.1
		[DtmFunction("Seite Diagnoseverhalten: Liste für Elektroniktemperatur"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { }), DDExportableList()]
		public SelectionList ElectronicsTemperatureLimitsFailureStateList(DtmMethodArgument arg)
		{
			// Two fixed keys, 0 and 1, each with a dictionary text. The list is returned with no
			// visibility filtering.
			SelectionList list = new SelectionList();
			list.Size = "1";
			list.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("EditorD_sId_23")));
			list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("EditorC_sId_451")));

			return list;
		}

		//1.2
		[DtmFunction(""), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "IsHartDevice" })]
    public override string GetChangeCounterList(DtmMethodArgument arg)
    {
      // Returns a comma-separated list of variable names. All three listed bus families share the
      // three change counters. Profibus and Foundation Fieldbus each add four block revision
      // counters.
      ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

      // Profibus is tested first. The HART test only runs for devices that are not Profibus.
      if (subDevice.BusType == ZalvarenSubDeviceId.BusTypes.pb)
      {
        return "ChangeCounterCustomerParameter,ChangeCounterLinTable,ChangeCounterLabParameter,PA_FB1_StRev_Data,PA_FB2_StRev_Data,PA_FB3_StRev_Data,PA_TB1_StRev_Data";
      }
      else if (subDevice.IsHartDevice())
      {
        return "ChangeCounterCustomerParameter,ChangeCounterLinTable,ChangeCounterLabParameter";
      }
      else if (subDevice.BusType == ZalvarenSubDeviceId.BusTypes.ff)
      {
        // Foundation Fieldbus uses the FF_ names in the same four positions as the PA_ names of
        // the Profibus branch.
        return "ChangeCounterCustomerParameter,ChangeCounterLinTable,ChangeCounterLabParameter,FF_FB1_StRev_Data,FF_FB2_StRev_Data,FF_FB3_StRev_Data,FF_TB1_StRev_Data";
      }


      // Other bus types have no change counters.
      return "";
    }

		//1.3
    [DtmFunction("Seite Inbetriebnahme: Liste für Betriebsart Stromausgang"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { }), DDExportableList()]
    public SelectionList ConfigurationOutputModeList(DtmMethodArgument arg)
    {
      // Modes 2 and 3 are the values that MinMaxSwitchVisible, OutputModeDensityVisible,
      // UpdateMinMaxSwitchInfo and PostEditConfigurationOutputMode test elsewhere.
      SelectionList list = new SelectionList();
      list.Size = "1";
      // Density mode (2) is offered only without SIL and WHG approval. Mode 3 is always offered.
      list.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("EditorA_sId_241216_153231")), ConfigurationOutputModeDensityVisible, arg);
      list.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("EditorA_sId_231120_132633")));
      return list.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

		//1.4
		[DtmFunction("Stromausgang: Verhalten bei Störung"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { }), DDExportableList()]
    public override SelectionList ErrorCurrentTypeList(DtmMethodArgument arg)
    {
      // The keys 0 and 4 are not consecutive. They are the stored values for the two fault-current
      // behaviours, and their texts are literals that are never translated.
      SelectionList list = new SelectionList();

      list.Items.AddExt(new SelctionListItem("0", "<= 3.6 mA"));
      list.Items.AddExt(new SelctionListItem("4", ">= 21 mA"));

      return list.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

		//1.5
    [DtmFunction("Auswahlmöglichkeit für die HART-Variablen"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { }), DDExportableList()]
    public override SelectionList DeviceVariableCodeList(DtmMethodArgument arg)
    {
      // Keys 0 to 5 are the device-variable codes that GetTriggerClass and GetTriggerUnit map to a
      // class and a unit. Keys 1 and 2 use the same text ids as the simulation entries 37 and 38.
      SelectionList list = new SelectionList();

      list.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("EditorA_sId_230327_144830")));
      list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("EditorA_sId_230327_145239")));
      list.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("EditorA_sId_230327_145504")));
      list.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("EditorD_sId_205")));
      list.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("7689")));
      list.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("EditorA_sId_210224_090549")));

      return list;
    }

		//1.6
		[DtmFunction("Auswahlmöglichkeit für die HART-Variable: Primary Value PV"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { }), DDExportableList()]
		public SelectionList DeviceVariableCodeListPv(DtmMethodArgument arg)
		{
			// Restricts the choice to code 0, with the same text as key 0 of
			// DeviceVariableCodeList, so the primary value cannot be mapped to any other device
			// variable.
			SelectionList list = new SelectionList();

			list.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("EditorA_sId_230327_144830")));

			return list;
		}

		//2.0
    [DtmFunction("Auswahlmöglichkeit für die möglichen Überprüfungen für Geräte mit SIL-Qualifikation"), UsedVariables(new string[1] { "ProofAssist_ApprovalMode" }), UsedFunctions(new string[0] { })]
    public override SelectionList ProofAssistModeList(DtmMethodArgument arg)
    {
      // The keys are the ProofAssist_Mode values that ProofAssistBranchAction and
      // GetProofTestAssistantDocumentationTopics switch on. A switching-output device can
      // therefore only pick modes 1 and 2.
      SelectionList list = new SelectionList();
      // The same keys carry different texts per electronics family. Only the NAMUR family and the
      // current-output family offer key 3.
      if (IsElectronicsVariantRtc(arg))
      {
        list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("EditorA_sId_250224_163803")));
        list.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("EditorA_sId_250221_135212")));
      }
      else if (IsElectronicsVariantNamur(arg))
      {
        list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("EditorA_sId_250224_163803")));
        list.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("EditorB_sId_250604_144517")));
				list.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("EditorA_sId_240909_081940")));
			}
			else
      {
				list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("EditorA_sId_240909_081818")));
				list.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("EditorA_sId_250224_163039")));
				list.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("EditorA_sId_240909_081940")));
			}
      return list;
    }

		/// <summary>
		/// Returns a single Verify topic with one item, the locking check box on the
		/// SetupAssist_VerifySafetyParams page. That is the page BranchActionSilVerifyAndLock
		/// branches from. The item sets ParameterList to Protected.
		/// </summary>
		public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetSilLockDocumentationTopics()
    {
      DeviceTestAssistantDocumentation.DocumentationTopic[] retVal = new DeviceTestAssistantDocumentation.DocumentationTopic[1]{
        new DeviceTestAssistantDocumentation.DocumentationTopic()
        {
          Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
          HeaderId = "EditorD_sId_266",
          Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "SetupAssist_CsrLocking",
            PageId = "SetupAssist_VerifySafetyParams",
            LabelId = "EditorA_sId_250722_151849",
						ParameterList = DeviceTestAssistantDocumentation.DocumentationItem.ParameterListPart.Protected
					}
          }
        }
      };
      return retVal;
    }

    /// <summary>
    /// Chooses the report sequence from three inputs in order: the electronics family (switching
    /// output, NAMUR or current output), ProofAssist_Mode, and whether the switch setting is
    /// exactly 1. The chosen builders use the same Max/Min and P1/P2/P3 scheme as the wizard page
    /// names, so each sequence lists the pages that the matching branch function allows.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics(DtmMethodArgument arg)
    {
      // Callers can iterate the result without a null check, because it starts as an empty array.
      DeviceTestAssistantDocumentation.DocumentationTopic[] retVal = new DeviceTestAssistantDocumentation.DocumentationTopic[0];

      // merken für den Ablauf.
      if (IsElectronicsVariantRtcStatic(arg))
      {
        // An unknown mode leaves the topic array empty instead of null.
        switch (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt)
        {
          case 1: // Prüfung1
            // Only switch setting 1 takes the Max sequence. Both 0 and 2 take the Min sequence.
            if (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 1) // Max
              retVal = GetProofTestAssistantDocumentationTopics_Max_P1_Rtc(arg);
            else
              retVal = GetProofTestAssistantDocumentationTopics_Min_P1_Rtc(arg);
            break;
          // Switching-output devices have no case 3, so mode 3 keeps the empty array here.
          case 2: // Prüfung2
            if (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 1) // Max
              retVal = GetProofTestAssistantDocumentationTopics_Max_P2_Rtc(arg);
            else
              retVal = GetProofTestAssistantDocumentationTopics_Min_P2_Rtc(arg);
            break;
        }
      }
      else if (IsElectronicsVariantNamur(arg))
      {
        switch (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt)
        {
          // The NAMUR family has its own P1 and P2 sequences without fault-current checks, but it
          // shares the P3 builders with the current-output family.
          case 1: // Prüfung1
            if (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 1) // Max
              retVal = GetProofTestAssistantDocumentationTopics_Max_P1_Namur(arg);
            else
              retVal = GetProofTestAssistantDocumentationTopics_Min_P1_Namur(arg);
            break;
          case 2: // Prüfung2
            if (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 1) // Max
              retVal = GetProofTestAssistantDocumentationTopics_Max_P2_Namur(arg);
            else
              retVal = GetProofTestAssistantDocumentationTopics_Min_P2_Namur(arg);
            break;
          case 3: // Prüfung3
            if (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 1) // Max
              retVal = GetProofTestAssistantDocumentationTopics_Max_P3(arg);
            else
              retVal = GetProofTestAssistantDocumentationTopics_Min_P3(arg);
            break;
        }
      }
      else
      {
        // The current-output family uses the general builders, which add the two fault-current
        // topics in P1 and P2.
        switch (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt)
        {
          case 1: // Prüfung1
            if (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 1) // Max
              retVal = GetProofTestAssistantDocumentationTopics_Max_P1(arg);
            else
              retVal = GetProofTestAssistantDocumentationTopics_Min_P1(arg);
            break;
          case 2: // Prüfung2
            if (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 1) // Max
              retVal = GetProofTestAssistantDocumentationTopics_Max_P2(arg);
            else
              retVal = GetProofTestAssistantDocumentationTopics_Min_P2(arg);
            break;
          case 3: // Prüfung3
            if (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 1) // Max
              retVal = GetProofTestAssistantDocumentationTopics_Max_P3(arg);
            else
              retVal = GetProofTestAssistantDocumentationTopics_Min_P3(arg);
            break;
        }
      }
      return retVal;
    }

    /// <summary>
    /// The Max sequence checks uncovered, then covered, then uncovered again. The Min sequence
    /// below runs the same checks in the opposite order.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics_Max_P1(DtmMethodArgument arg)
    {
      // The array order follows the Max_P1 pages of ProofAssistBranchActionMode1: fault current
      // max, fault current min, then uncovered, covered and uncovered again.
      return new DeviceTestAssistantDocumentation.DocumentationTopic[]{
        ProofTestAssistantVisualInspection(arg),
        ProofTestAssistantFaultCurrentMax(arg),
        ProofTestAssistantFaultCurrentMin(arg),
        ProofTestAssistantCurrentValueUncovered(arg),
        ProofTestAssistantCurrentValueCovered(arg),
        ProofTestAssistantCurrentValueUncovered2(arg)
      };
    }

    /// <summary>
    /// Follows the Min_P1 pages: fault current max and min, then covered, uncovered and covered
    /// again.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics_Min_P1(DtmMethodArgument arg)
    {
      return new DeviceTestAssistantDocumentation.DocumentationTopic[]{
        ProofTestAssistantVisualInspection(arg),
        ProofTestAssistantFaultCurrentMax(arg),
        ProofTestAssistantFaultCurrentMin(arg),
        ProofTestAssistantCurrentValueCovered(arg),
        ProofTestAssistantCurrentValueUncovered(arg),
        ProofTestAssistantCurrentValueCovered2(arg)
      };
    }

    /// <summary>
    /// NAMUR devices skip the fault-current pages. The sequence follows the Max_P1_Namur pages,
    /// which end at the tester decision page instead of the finish page.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics_Max_P1_Namur(DtmMethodArgument arg)
    {
      return new DeviceTestAssistantDocumentation.DocumentationTopic[]{
        ProofTestAssistantVisualInspection(arg),
        ProofTestAssistantCurrentValueUncovered(arg),
        ProofTestAssistantCurrentValueCovered(arg),
        ProofTestAssistantCurrentValueUncovered2(arg),
      };
    }

    /// <summary>
    /// Min counterpart of the NAMUR P1 sequence, with the coverage checks in reverse order.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics_Min_P1_Namur(DtmMethodArgument arg)
    {
      return new DeviceTestAssistantDocumentation.DocumentationTopic[]{
        ProofTestAssistantVisualInspection(arg),
        ProofTestAssistantCurrentValueCovered(arg),
        ProofTestAssistantCurrentValueUncovered(arg),
        ProofTestAssistantCurrentValueCovered2(arg),
      };
    }

    /// <summary>
    /// NAMUR P2 replaces the first two current checks with output-value checks, covered first for
    /// Max. The closing topic reuses the CurrentValueUncovered2 builder, matching the
    /// Max_P2_Namur_CurrentValueUncovered2 page.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics_Max_P2_Namur(DtmMethodArgument arg)
    {
      return new DeviceTestAssistantDocumentation.DocumentationTopic[]{
        ProofTestAssistantVisualInspection(arg),
        ProofTestAssistantOutputValueCovered(arg),
        ProofTestAssistantOutputValueUncovered(arg),
        ProofTestAssistantCurrentValueUncovered2(arg)
      };
    }

    /// <summary>
    /// The Min order starts with the uncovered output check, matching the Min_P2_Namur pages.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics_Min_P2_Namur(DtmMethodArgument arg)
    {
      return new DeviceTestAssistantDocumentation.DocumentationTopic[]{
        ProofTestAssistantVisualInspection(arg),
        ProofTestAssistantOutputValueUncovered(arg),
        ProofTestAssistantOutputValueCovered(arg),
        ProofTestAssistantCurrentValueCovered2(arg)
      };
    }

    /// <summary>
    /// Switching-output devices check switching states instead of currents. The Max order is
    /// uncovered, covered, then uncovered again.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics_Max_P1_Rtc(DtmMethodArgument arg)
    {
      return new DeviceTestAssistantDocumentation.DocumentationTopic[]{
        ProofTestAssistantVisualInspection(arg),
        ProofTestAssistantSwitchingStateUncovered(arg),
        ProofTestAssistantSwitchingStateCovered(arg),
        ProofTestAssistantSwitchingStateUncovered2(arg)
      };
    }

    /// <summary>
    /// Min order for switching outputs: covered, uncovered, then covered again.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics_Min_P1_Rtc(DtmMethodArgument arg)
    {
      return new DeviceTestAssistantDocumentation.DocumentationTopic[]{
        ProofTestAssistantVisualInspection(arg),
        ProofTestAssistantSwitchingStateCovered(arg),
        ProofTestAssistantSwitchingStateUncovered(arg),
        ProofTestAssistantSwitchingStateCovered2(arg)
      };
    }

    /// <summary>
    /// Current-output P2 keeps the fault-current checks and puts the covered output check in the
    /// middle, matching the Max_P2_OutputValueCovered page.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics_Max_P2(DtmMethodArgument arg)
    {
      return new DeviceTestAssistantDocumentation.DocumentationTopic[]{
        ProofTestAssistantVisualInspection(arg),
        ProofTestAssistantFaultCurrentMax(arg),
        ProofTestAssistantFaultCurrentMin(arg),
        ProofTestAssistantCurrentValueUncovered(arg),
        ProofTestAssistantOutputValueCovered(arg),
        ProofTestAssistantCurrentValueUncovered2(arg)
      };
    }

    /// <summary>
    /// Min counterpart, with the uncovered output check in the middle.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics_Min_P2(DtmMethodArgument arg)
    {
      return new DeviceTestAssistantDocumentation.DocumentationTopic[]{
        ProofTestAssistantVisualInspection(arg),
        ProofTestAssistantFaultCurrentMax(arg),
        ProofTestAssistantFaultCurrentMin(arg),
        ProofTestAssistantCurrentValueCovered(arg),
        ProofTestAssistantOutputValueUncovered(arg),
        ProofTestAssistantCurrentValueCovered2(arg)
      };
    }

    /// <summary>
    /// The middle step is the switching-value topic, matching the Max_P2_Rtc_SwitchingValueCovered
    /// page.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics_Max_P2_Rtc(DtmMethodArgument arg)
    {
      return new DeviceTestAssistantDocumentation.DocumentationTopic[]{
        ProofTestAssistantVisualInspection(arg),
        ProofTestAssistantSwitchingStateUncovered(arg),
        ProofTestAssistantSwitchingValueCovered(arg),
        ProofTestAssistantSwitchingStateUncovered2(arg)
      };
    }

    /// <summary>
    /// The middle step is the uncovered switching-value topic, matching the
    /// Min_P2_Rtc_SwitchingValueUncovered page.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics_Min_P2_Rtc(DtmMethodArgument arg)
    {
      return new DeviceTestAssistantDocumentation.DocumentationTopic[]{
        ProofTestAssistantVisualInspection(arg),
        ProofTestAssistantSwitchingStateCovered(arg),
        ProofTestAssistantSwitchingValueUncovered(arg),
        ProofTestAssistantSwitchingStateCovered2(arg)
      };
    }

    /// <summary>
    /// P3 places the Vegator check between the two current checks. The NAMUR family and the
    /// current-output family both use this builder.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics_Max_P3(DtmMethodArgument arg)
    {
      return new DeviceTestAssistantDocumentation.DocumentationTopic[]{
        ProofTestAssistantVisualInspection(arg),
        ProofTestAssistantCurrentValueUncovered(arg),
        ProofTestAssistantCheckVegator(arg),
        ProofTestAssistantCurrentValueUncovered2(arg)
      };
    }

    /// <summary>
    /// Min counterpart of P3, starting and ending with the covered current checks.
    /// </summary>
    public static DeviceTestAssistantDocumentation.DocumentationTopic[] GetProofTestAssistantDocumentationTopics_Min_P3(DtmMethodArgument arg)
    {
      return new DeviceTestAssistantDocumentation.DocumentationTopic[]{
        ProofTestAssistantVisualInspection(arg),
        ProofTestAssistantCurrentValueCovered(arg),
        ProofTestAssistantCheckVegator(arg),
        ProofTestAssistantCurrentValueCovered2(arg)
      };
    }

		//1.0
		private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantVisualInspection(DtmMethodArgument arg)
    {
      // Unlike the other topics, this one has two items: the check box of the visual-inspection
      // page and the remarks field. The remarks item has no PageId.
      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorE_sId_201210_161132",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[2]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_VisualInspectionCheck",
            PageId = "ProofAssist_VisualInspection",
            LabelId= "EditorA_sId_240905_140043"
          },
					new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_Remarks",
            LabelId= "EditorE_sId_201218_104439"
          }
        }
      };
      return retVal;
    }

    /// <summary>
    /// Builds the single-item topic for the Vegator page. Its check box ProofAssist_VegatorCheck is
    /// the variable the P3 branch function tests before moving on.
    /// </summary>
    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantCheckVegator(DtmMethodArgument arg)
    {
      // The value is computed but not used by the topic below.
      var invert = (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == (int)MinMaxSwitchMode.OverfillProtection);

      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorA_sId_241014_151843",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_VegatorCheck",
            PageId = "ProofAssist_CheckVegator",
            LabelId = "EditorA_sId_241022_090005"
          },
        }
      };
      return retVal;
    }

    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantCheckMagnet(DtmMethodArgument arg)
    {
      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorA_sId_250123_152128",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_MagnetCheck",
            PageId = "ProofAssist_CheckMagnet",
            LabelId = "EditorA_sId_250123_151913"
          },
        }
      };
      return retVal;
    }

    /// <summary>
    /// Single-item topic for the fault-current-max page. Its check variable is the one
    /// ProofAssistBranchActionMode1 and ProofAssistBranchActionMode2 test before allowing the
    /// fault-current-min page.
    /// </summary>
    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantFaultCurrentMax(DtmMethodArgument arg)
    {
      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorF_sId_211210_153603",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_FaultCurrentMaxCheck",
            PageId = "ProofAssist_FaultCurrentMax",
            LabelId= "EditorF_sId_211210_153630"
          },
        }
      };
      return retVal;
    }

    /// <summary>
    /// Uses the same label id as the fault-current-max topic, so both items show the same label.
    /// Only the header, parameter and page ids differ.
    /// </summary>
    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantFaultCurrentMin(DtmMethodArgument arg)
    {
      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorF_sId_211210_153757",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_FaultCurrentMinCheck",
            PageId = "ProofAssist_FaultCurrentMin",
            LabelId= "EditorF_sId_211210_153630"
          },
        }
      };
      return retVal;
    }

    /// <summary>
    /// ProofAssistCurrentUncoveredCheckLabelId picks the label when the topic is built, from the
    /// switch mode and the NAMUR variant. The topic therefore reflects the settings at the time the
    /// documentation is generated.
    /// </summary>
    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantCurrentValueUncovered(DtmMethodArgument arg)
    {
      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorA_sId_240919_111008",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_CurrentValueUncoveredCheck",
            PageId = "ProofAssist_CurrentValueUncovered",
            LabelId = ProofAssistCurrentUncoveredCheckLabelId(arg)
          },
        }
      };
      return retVal;
    }

    /// <summary>
    /// Covered counterpart, labelled through ProofAssistCurrentCoveredCheckLabelId.
    /// </summary>
    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantCurrentValueCovered(DtmMethodArgument arg)
    {
      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorA_sId_240919_111016",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_CurrentValueCoveredCheck",
            PageId = "ProofAssist_CurrentValueCovered",
            LabelId = ProofAssistCurrentCoveredCheckLabelId(arg)
          },
        }
      };
      return retVal;
    }

    /// <summary>
    /// Shares its header and label function with CurrentValueUncovered. Only the parameter and page
    /// ids point at the second uncovered check.
    /// </summary>
    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantCurrentValueUncovered2(DtmMethodArgument arg)
    {
      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorA_sId_240919_111008",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_CurrentValueUncovered2Check",
            PageId = "ProofAssist_CurrentValueUncovered2",
            LabelId = ProofAssistCurrentUncoveredCheckLabelId(arg)
          },
        }
      };
      return retVal;
    }

    /// <summary>
    /// Second covered check, sharing its header and label function with CurrentValueCovered.
    /// </summary>
    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantCurrentValueCovered2(DtmMethodArgument arg)
    {
      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorA_sId_240919_111016",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_CurrentValueCovered2Check",
            PageId = "ProofAssist_CurrentValueCovered2",
            LabelId = ProofAssistCurrentCoveredCheckLabelId(arg)

          },
        }
      };
      return retVal;
    }

    /// <summary>
    /// The output topics reuse the current-value label functions, so an output check shows the same
    /// label as the current check for the same coverage.
    /// </summary>
    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantOutputValueUncovered(DtmMethodArgument arg)
    {
      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorB_sId_250424_090714", 
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_OutputUncoveredCheck",
            PageId = "ProofAssist_OutputValueUncovered",
            LabelId = ProofAssistCurrentUncoveredCheckLabelId(arg)
          },
        }
      };
      return retVal;
    }

    /// <summary>
    /// Covered output check, labelled through ProofAssistCurrentCoveredCheckLabelId like the
    /// covered current checks.
    /// </summary>
    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantOutputValueCovered(DtmMethodArgument arg)
    {
      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorB_sId_250424_090514",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_OutputCoveredCheck",
            PageId = "ProofAssist_OutputValueCovered",
            LabelId = ProofAssistCurrentCoveredCheckLabelId(arg)
          },
        }
      };
      return retVal;
    }

    /// <summary>
    /// The label of the covered switching check depends on whether the switch is in the overfill
    /// position. The uncovered topic uses the same two ids with their roles swapped.
    /// </summary>
    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantSwitchingStateCovered(DtmMethodArgument arg)
    {
      // True when the switch is set to overfill protection, despite the variable name. In that
      // case the covered check shows the second label.
      var isMin = (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == (int)MinMaxSwitchMode.OverfillProtection);

      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorA_sId_250115_154041",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_SwitchingStateCoveredCheck",
            PageId = "ProofAssist_SwitchingStateCovered",
            LabelId = isMin ? "EditorA_sId_250224_145125" : "EditorA_sId_250224_130903"
          },
        }
      };
      return retVal;
    }

    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantSwitchingStateUncovered(DtmMethodArgument arg)
    {
      // Same overfill test as the covered topic, with the two label ids the other way round.
      var isMin = (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == (int)MinMaxSwitchMode.OverfillProtection);

      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorA_sId_250117_075506",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_SwitchingStateUncoveredCheck",
            PageId = "ProofAssist_SwitchingStateUncovered",
            LabelId = isMin ? "EditorA_sId_250224_130903" : "EditorA_sId_250224_145125"
          },
        }
      };
      return retVal;
    }

    /// <summary>
    /// The second covered switching check always shows one label id, whatever the switch setting,
    /// unlike SwitchingStateCovered.
    /// </summary>
    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantSwitchingStateCovered2(DtmMethodArgument arg)
    {
      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorA_sId_250115_154041",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_SwitchingStateCovered2Check",
            PageId = "ProofAssist_SwitchingStateCovered2",
            LabelId = "EditorA_sId_250224_130903"
          },
        }
      };
      return retVal;
    }

    /// <summary>
    /// Also fixed to a single label id, the same id that the second covered check uses.
    /// </summary>
    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantSwitchingStateUncovered2(DtmMethodArgument arg)
    {
      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorA_sId_250117_075506",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_SwitchingStateUncovered2Check",
            PageId = "ProofAssist_SwitchingStateUncovered2",
            LabelId = "EditorA_sId_250224_130903"
          },
        }
      };
      return retVal;
    }

    /// <summary>
    /// Both switching-value topics use one fixed label id, which is the id SwitchingStateCovered
    /// shows for overfill protection.
    /// </summary>
    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantSwitchingValueCovered(DtmMethodArgument arg)
    {
      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorB_sId_250424_090925",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_SwitchingValueCoveredChecked",
            PageId = "ProofAssist_SwitchingValueCovered",
            LabelId = "EditorA_sId_250224_145125"
          },
        }
      };
      return retVal;
    }

    /// <summary>
    /// Same fixed label id as the covered switching-value topic. Only the header, parameter and
    /// page ids differ.
    /// </summary>
    private static DeviceTestAssistantDocumentation.DocumentationTopic ProofTestAssistantSwitchingValueUncovered(DtmMethodArgument arg)
    {
      DeviceTestAssistantDocumentation.DocumentationTopic retVal = new DeviceTestAssistantDocumentation.DocumentationTopic()
      {
        Part = DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.Verify,
        HeaderId = "EditorB_sId_250424_090837",
        Items = new DeviceTestAssistantDocumentation.DocumentationItem[1]{
          new DeviceTestAssistantDocumentation.DocumentationItem()
          {
            ParameterId = "ProofAssist_SwitchingValueUncoveredChecked",
            PageId = "ProofAssist_SwitchingValueUncovered",
            LabelId = "EditorA_sId_250224_145125"
          },
        }
      };
      return retVal;
    }



    /// <summary>
    /// Compares the Status of DeviceName, not its value, so a loaded name disables editing whatever
    /// its text.
    /// </summary>
    [DtmFunction("Seite Configuration nur editierbar, wenn noch nie Verbindung zum Gerät aufgenommen wurde"), UsedVariables("DeviceName"), UsedFunctions(new string[0] { })]
    public bool ConfigurationEnabled(DtmMethodArgument arg)
    {
      // Editing stays possible until the device name has been received from the device once.
      return (arg.Variables.GetVariable("DeviceName").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded);
    }

    /// <summary>
    /// Only setting 0 picks the first id. Settings 1, 2 and unexpected values all take the second.
    /// ProofAssistSwitchUncoveredCheckLabelId returns the same two ids in swapped order.
    /// </summary>
    [DtmFunction("Unterschiedlicher Stromwerte bei Bedeckt/Unbedeckt für Min-Trockenlaufschutz/Max-Überfüllsicherung"), UsedVariables(new string[1] { "MinMaxSwitch_SwitchSetting" }), UsedFunctions(new string[0] { })]
    public static string ProofAssistSwitchCoveredCheckLabelId(DtmMethodArgument arg)
    {
      if (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 0)
        return "EditorA_sId_250224_130903"; // Uncovered
      else
        return "EditorA_sId_250224_145125"; // Covered
    }

    [DtmFunction("Unterschiedlicher Stromwerte bei Bedeckt/Unbedeckt für Min-Trockenlaufschutz/Max-Überfüllsicherung"), UsedVariables(new string[1] { "MinMaxSwitch_SwitchSetting" }), UsedFunctions(new string[0] { })]
    public static string ProofAssistSwitchUncoveredCheckLabelId(DtmMethodArgument arg)
    {
      if (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 0)
        return "EditorA_sId_250224_145125"; // Covered
      else
        return "EditorA_sId_250224_130903"; // Uncovered
    }

    /// <summary>
    /// Picks an explanatory text id from two inputs: whether the switch is in overfill protection,
    /// and the electronics variant. Variants 89, 90, 91 and 92 reuse the ids of 79, 76, 77 and 78
    /// respectively, in both branches.
    /// </summary>
    [DtmFunction("Zusatzinformationen für Betriebsart"), UsedVariables("ElectronicsInformation_ElectronicsVariant,ConfigurationOutputMode_Mode"), UsedFunctions(new string[0] { })]
    public string UpdateMinMaxSwitchInfo(DtmMethodArgument arg)
    {
      string sId = "";

      //nur wenn Betreibsar mit Ausgängen
      if (arg.Variables.GetVariable("ConfigurationOutputMode_Mode").ValueInt != 2)
      {
				// Reached only when the output mode is not 2. In density output mode the id stays
				// empty.
				int electronicsVariant = arg.Variables.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt;

				// Dry-run protection and density monitoring both take the else branch, because
				// GetMinMaxSwitchMode maps every setting other than 1 to one of those two.
				if (MinMaxSwitchMode.OverfillProtection == GetMinMaxSwitchMode(arg))
				{

					switch (electronicsVariant)
					{
						//Max Überfüllschutz
						case (75):
							sId = "EditorB_sId_250401_111405";
							break;

						case (76)://V2.2
							sId = "EditorB_sId_250319_154930";

							break;
						//V77 und aufwärts default MAX Überfüllsicherung
						case (77):
							sId = "EditorB_sId_250318_165142";

							break;
						case (78):
							sId = "EditorB_sId_250319_082614";
							break;
						case (79):
							sId = "EditorB_sId_250319_082742";
							break;
						case (89):
							sId = "EditorB_sId_250319_082742";
							break;
						case (90):
							sId = "EditorB_sId_250319_154930";
							break;
						case (91):
							sId = "EditorB_sId_250318_165142";
							break;
						case (92):
							sId = "EditorB_sId_250319_082614";
							break;
					}

				}
				else
				{
					// Same variant grouping as the overfill branch, using the second set of ids.
					switch (electronicsVariant)
					{
						case (75):
							sId = "EditorB_sId_250401_111743";
							break;

						case (76)://V2.2
							sId = "EditorB_sId_250319_155207";

							break;
						case (77):
							sId = "EditorB_sId_250318_160703";

							break;

						case (78):
							sId = "EditorB_sId_250319_083033";
							break;
						case (79):
							sId = "EditorB_sId_250319_083145";
							break;
						case (89):
							sId = "EditorB_sId_250319_083145";
							break;
						case (90):
							sId = "EditorB_sId_250319_155207";
							break;
						case (91):
							sId = "EditorB_sId_250318_160703";
							break;
						case (92):
							sId = "EditorB_sId_250319_083033";
							break;

					}
				}
      }

      // Text is also called with an empty id when no case matched.
      return arg.Dictionary.Text(sId);
    }

    /// <summary>
    /// Returns resolved text, not an id, because UpdateMinMaxSwitchInfo already passes the id
    /// through arg.Dictionary.Text.
    /// </summary>
    [DtmFunction("Unterschiedlicher Stromwerte bei Bedeckt/Unbedeckt für Min-Trockenlaufschutz/Max-Überfüllsicherung"), UsedVariables(new string[1] { "MinMaxSwitch_SwitchSetting" }), UsedFunctions(new string[0] { })]
    public string MinMaxSwitchSettingsTooltipId(DtmMethodArgument arg)
    {
      return UpdateMinMaxSwitchInfo(arg);
    }

    [DtmFunction("Unterschiedlicher Stromwerte bei Bedeckt/Unbedeckt für Min-Trockenlaufschutz/Max-Überfüllsicherung"), UsedVariables(new string[1] { "MinMaxSwitch_SwitchSetting" }), UsedFunctions(new string[0] { })]
    public static string ProofAssistCurrentCoveredCheckLabelId(DtmMethodArgument arg)
    {
      // The NAMUR test is made once and used by both branches. Density monitoring takes the else
      // branch together with overfill protection.
      var isNamur = IsElectronicsVariantNamur(arg);
      // The NAMUR and non-NAMUR ids are swapped between covered and uncovered. The uncovered
      // function below mirrors this one.
      if (GetMinMaxSwitchMode(arg) == MinMaxSwitchMode.DryRunProtection)
        return isNamur? "EditorB_sId_250327_121548" : "EditorA_sId_240911_065859";  // Covered
      else
        return isNamur? "EditorB_sId_250327_133649" : "EditorA_sId_240911_073050";  // Covered
    }

    [DtmFunction("Unterschiedlicher Stromwerte bei Bedeckt/Unbedeckt für Min-Trockenlaufschutz/Max-Überfüllsicherung"), UsedVariables(new string[1] { "MinMaxSwitch_SwitchSetting" }), UsedFunctions(new string[0] { })]
    public static string ProofAssistCurrentUncoveredCheckLabelId(DtmMethodArgument arg)
    {
      var isNamur = IsElectronicsVariantNamur(arg);
      // Example: dry-run protection on a non-NAMUR device returns the id that the covered function
      // returns for overfill protection, and the reverse also holds.
      if (GetMinMaxSwitchMode(arg) == MinMaxSwitchMode.DryRunProtection)
        return isNamur? "EditorB_sId_250327_133649" : "EditorA_sId_240911_073050";  // Covered
      else
        return isNamur? "EditorB_sId_250327_121548" : "EditorA_sId_240911_065859";  // Covered
    }

    [DtmFunction("Unterschiedlicher Schaltzustände bei Bedeckt/Unbedeckt für Min-Trockenlaufschutz/Max-Überfüllsicherung"), UsedVariables(new string[2] { "MinMaxSwitch_SwitchSetting", "ProofAssist_Mode" }), UsedFunctions(new string[0] { })]
    public static string ProofAssist_UncoveredLabelId(DtmMethodArgument arg)
    {
      // Only dry-run protection counts as Min here, so density monitoring behaves like overfill
      // protection.
      bool isMin = (GetMinMaxSwitchMode(arg) == MinMaxSwitchMode.DryRunProtection);

      // This reads ProofAssist_WizzardPageName, which ProofAssistBranchAction writes after each
      // branch evaluation. The value is the name of the page being left.
      string mode = arg.Variables.GetVariable("ProofAssist_WizzardPageName").ValueStr;

      // Only dry-run protection together with a page name containing "P1" takes the first label.
      bool isP1 = isMin && mode.Contains("P1");
      // Example: leaving ProofAssist_Min_P1_CurrentValueCovered with setting 0 gives the first id.
      // Leaving ProofAssist_Max_P1_FaultCurrentMin with setting 1 gives the second.
      if (isP1)
        return "EditorA_sId_240911_065424";  // Uncovered
      else
        return "EditorA_sId_241010_085009";  // Uncovered
    }

    [DtmFunction("Unterschiedlicher Schaltzustände bei Bedeckt/Unbedeckt für Min-Trockenlaufschutz/Max-Überfüllsicherung"), UsedVariables(new string[2] { "MinMaxSwitch_SwitchSetting", "ProofAssist_Mode" }), UsedFunctions(new string[0] { })]
    public static string ProofAssist_Uncovered2LabelId(DtmMethodArgument arg)
    {
      // Unlike ProofAssist_UncoveredLabelId, this ignores the switch setting. Any page name
      // containing P1, including the _Rtc_ and _Namur_ pages, selects the first id.
      string mode = arg.Variables.GetVariable("ProofAssist_WizzardPageName").ValueStr;

      bool isP1 = mode.Contains( "P1");
      if (isP1)
        return "EditorA_sId_240911_065424"; // Uncovered
      else
        return "EditorA_sId_241010_085009"; // Uncovered
    }

    [DtmFunction("Unterschiedlicher Schaltzustände bei Bedeckt/Unbedeckt für Min-Trockenlaufschutz/Max-Überfüllsicherung"), UsedVariables(new string[2] { "MinMaxSwitch_SwitchSetting", "ProofAssist_Mode" }), UsedFunctions(new string[0] { })]
    public static string ProofAssist_CoveredLabelId(DtmMethodArgument arg)
    {
      // isMax tests the raw setting 1, so density monitoring counts as not Max here.
      bool isMax = arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 1;
      string mode = arg.Variables.GetVariable("ProofAssist_WizzardPageName").ValueStr;
      // Exact page names are compared here, unlike the substring checks in the uncovered label
      // functions.
      bool isP1 = mode == "ProofAssist_Min_P1_Rtc_SwitchingStateUncovered" || mode == "ProofAssist_Min_P1_CurrentValueUncovered";

      // The single bar evaluates both operands. The result is the same as with ||.
      if (isMax | isP1)
        return "EditorA_sId_240911_072518"; // Covered
      else
        return "EditorA_sId_250120_081547"; // Covered
    }

    /// <summary>
    /// Writes with SetOfflineValue and runs after every edit of the output mode, so any earlier
    /// choice of the switch setting is overwritten.
    /// </summary>
    [DtmFunction("Seite Inbetriebnahme: Vorauswahl der Anwendung, wenn die Betriebsart verändert wurde"), UsedVariables(new string[2] { "ConfigurationOutputMode_Mode","MinMaxSwitch_SwitchSetting" }), UsedFunctions(new string[0] { })]
    public void PostEditConfigurationOutputMode(DtmMethodArgument arg)
    {
      // Mode 3 pre-selects dry-run protection (0). Every other mode pre-selects density monitoring
      // (2).
      if(arg.Variables.GetVariable("ConfigurationOutputMode_Mode").ValueInt == 3)
      {
        // Value 0 matches MinMaxSwitchMode.DryRunProtection.
        arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").SetOfflineValue(0);
      }
      else
			{
        // Value 2 matches MinMaxSwitchMode.DensityMonitoring, which FrequencyLimitsVisible uses to
        // show the frequency limits.
        arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").SetOfflineValue(2);
      }
    }

    /// <summary>
    /// Each of the five range wrappers checks that its colour variable exists. It then passes the
    /// range number and the raw colour string to PostEditLedColorSelectionFrequencyRange, which
    /// writes the RGB variables of that range.
    /// </summary>
    [DtmFunction("Post Edit für die Leuchtringfarbenauswahl für des Frequenzbereichs 1"), UsedVariables(new string[1] { "ColourSelectionFrequencyRange1" }), UsedFunctions(new string[1] { "PostEditLedColorSelectionFrequencyRange" })]
    public void PostEditLedColorSelectionFrequencyRange1(DtmMethodArgument arg)
    {
      // A device without this variable returns before any RGB variable is touched.
      if (!arg.Variables.Exists("ColourSelectionFrequencyRange1"))
        return;
      PostEditLedColorSelectionFrequencyRange(arg, 1, arg.Variables.GetVariable("ColourSelectionFrequencyRange1").ValueStr);
    }

    /// <summary>
    /// Range 2 wrapper, following the same pattern as range 1.
    /// </summary>
    [DtmFunction("Post Edit für die Leuchtringfarbenauswahl für des Frequenzbereichs 1"), UsedVariables(new string[1] { "ColourSelectionFrequencyRange2" }), UsedFunctions(new string[1] { "PostEditLedColorSelectionFrequencyRange" })]
    public void PostEditLedColorSelectionFrequencyRange2(DtmMethodArgument arg)
    {
      if (!arg.Variables.Exists("ColourSelectionFrequencyRange2"))
        return;
      PostEditLedColorSelectionFrequencyRange(arg, 2, arg.Variables.GetVariable("ColourSelectionFrequencyRange2").ValueStr);
    }

    /// <summary>
    /// Range 3 wrapper, following the same pattern as range 1.
    /// </summary>
    [DtmFunction("Post Edit für die Leuchtringfarbenauswahl für des Frequenzbereichs 3"), UsedVariables(new string[1] { "ColourSelectionFrequencyRange3" }), UsedFunctions(new string[1] { "PostEditLedColorSelectionFrequencyRange" })]
    public void PostEditLedColorSelectionFrequencyRange3(DtmMethodArgument arg)
    {
      if (!arg.Variables.Exists("ColourSelectionFrequencyRange3"))
        return;
      PostEditLedColorSelectionFrequencyRange(arg, 3, arg.Variables.GetVariable("ColourSelectionFrequencyRange3").ValueStr);
    }

    [DtmFunction("Post Edit für die Leuchtringfarbenauswahl für des Frequenzbereichs 4"), UsedVariables(new string[1] { "ColourSelectionFrequencyRange4" }), UsedFunctions(new string[1] { "PostEditLedColorSelectionFrequencyRange" })]
    public void PostEditLedColorSelectionFrequencyRange4(DtmMethodArgument arg)
    {
      if (!arg.Variables.Exists("ColourSelectionFrequencyRange4"))
        return;
      PostEditLedColorSelectionFrequencyRange(arg, 4, arg.Variables.GetVariable("ColourSelectionFrequencyRange4").ValueStr);
    }

    [DtmFunction("Post Edit für die Leuchtringfarbenauswahl für des Frequenzbereichs 5"), UsedVariables(new string[1] { "ColourSelectionFrequencyRange5" }), UsedFunctions(new string[1] { "PostEditLedColorSelectionFrequencyRange" })]
    public void PostEditLedColorSelectionFrequencyRange5(DtmMethodArgument arg)
    {
      if (!arg.Variables.Exists("ColourSelectionFrequencyRange5"))
        return;
      PostEditLedColorSelectionFrequencyRange(arg, 5, arg.Variables.GetVariable("ColourSelectionFrequencyRange5").ValueStr);
    }

    /// <summary>
    /// range is built into the variable names, so it has to be 1 to 5 to match the
    /// ColourRgbValueFrequencyRange variables.
    /// </summary>
    [DtmFunction("Post Edit für die Leuchtringfarbenauswahl für die Frequenzbereiche"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public void PostEditLedColorSelectionFrequencyRange(DtmMethodArgument arg, int range, string ColourRange)
    {
      // The value is expected as three colon-separated parts, such as "255:128:0". Any other count
      // leaves the RGB variables unchanged.
      string[] oVals = ColourRange.Split(':');
      if (oVals.Length == 3)
      {
        // The three parts are written as strings in red, green, blue order, with no range check on
        // the numbers.
        arg.Variables.GetVariable("ColourRgbValueFrequencyRange" + range.ToString() + "_Red").SetOfflineValue(oVals[0]);
        arg.Variables.GetVariable("ColourRgbValueFrequencyRange" + range.ToString() + "_Green").SetOfflineValue(oVals[1]);
        arg.Variables.GetVariable("ColourRgbValueFrequencyRange" + range.ToString() + "_Blue").SetOfflineValue(oVals[2]);
      }
    }

    /// <summary>
    /// Names the configuration page of this device type. ConfigPageVisible returns true, so the
    /// page is always offered.
    /// </summary>
    [DtmFunction("Name der Konfigurationsseite"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override string ConfigPageName(DtmContext context)
    {
      return "ConfigurationSwingP4";
    }

    [DtmFunction("Konfigurationsseite existiert für diesen Device-Type"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { }), ImplementationScope(0)]
    public override bool ConfigPageVisible(DtmContext context)
    {
      return true;
    }

    /// <summary>
    /// This variant set differs from MinMaxSwitchSettingV76Visible only in also accepting 75.
    /// </summary>
    [DtmFunction("Gerät mit HART"), UsedVariables(new string[1] { "ElectronicsInformation_ElectronicsVariant" }), UsedFunctions(new string[0] { })]
    public override bool HartVisible(DtmMethodArgument arg)
    {
      int o = arg.Variables.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt;
      // Only variants 75, 76 and 90 count as HART devices.
      return (o == 75 || o == 76 || o == 90);
    }

    /// <summary>
    /// Combines the variant check with BusTypeId. HartActivateVisible and HartDeactivateVisible
    /// test the same BusTypeId for 0 and 1.
    /// </summary>
    [DtmFunction("Seite u. Messwerte bei HART-Gerät nur mit eingeschaltetem HART anzeigen"), UsedVariables(new string[1] { "BusTypeId" }), UsedFunctions(new string[1] { "HartVisible" })]
    public bool HartActiveVisible(DtmMethodArgument arg)
    {
      // BusTypeId 1 means HART is active.
      return this.HartVisible(arg) && arg.Variables.GetVariable("BusTypeId").ValueInt == 1;  //HART-ACTIVE = 1
    }

    [DtmFunction("Gibt an ob eine Seriennummer als String vorhanden ist"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override bool SerialnumberAsciiAvailable()
    {
      return true;
    }

    /// <summary>
    /// Every variant except NAMUR variant 75 has the display page. DisplayPage_UpDownloadException
    /// turns this result into 0 or 1.
    /// </summary>
    [DtmFunction("Seite Display ist nicht bei allen Geräten sichtbar)"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public bool DisplayPageVisible(DtmMethodArgument arg)
    {
      return !IsElectronicsVariantNamur(arg);
    }

    /// <summary>
    /// Does not look at the signalisation style, unlike ColorAdjustmentStateVisible. A device
    /// without ColorAssignmentStatesV2_DeviceState returns false before the variable is read.
    /// </summary>
    [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Störung' für Seite mit Messwertbereichen"), UsedVariables(new string[2] { "ColorAssignmentStatesV2_DeviceState", "ColorAssignmentStatesV2_DeviceState" }), UsedFunctions(new string[0] { })]
    public override bool ColorAdjustmentStateAreaVisible(DtmMethodArgument arg)
    {
      if (!arg.Variables.Exists("ColorAssignmentStatesV2_DeviceState"))
      {
        return false;
      }

      return (arg.Variables.GetVariable("ColorAssignmentStatesV2_DeviceState").ValueInt == 0);

    }


    /// <summary>
    /// Visible only when the style is 0 and the switching-state colour selection is also 0. A
    /// device without the style variable returns false.
    /// </summary>
    [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Schaltausgang'"), UsedVariables(new string[2] { "GlobalSignalisationStyle_SignalisationStyle","ColorAssignmentStatesV2_SwitchingState" }), UsedFunctions(new string[0] { })]
    public override bool ColorAdjustmentSwitchingStateVisible(DtmMethodArgument arg)
    {
      if (!arg.Variables.Exists("GlobalSignalisationStyle_SignalisationStyle"))
      {
        return false;
      }

      bool visible = false;

      //Individuelle Signalisierung in Bereichen
      if (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 0)
      {
        if (arg.Variables.GetVariable("ColorAssignmentStatesV2_SwitchingState").ValueInt == 0)
          visible = true;
      }
      return visible;
    }

    /// <summary>
    /// Passes the zero-based index 0 for range 1. Ranges 2 to 5 pass 1 to 4.
    /// </summary>
    [DtmFunction("Anzeige der Farbauswahl für 'Frequenzbereich 1'"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "SignalisationStyleFrequencyVisible" })]
    public bool SignalisationStyleFrequency_1_Visible(DtmMethodArgument arg)
    {
      return SignalisationStyleFrequencyVisible(arg, 0);
    }

    [DtmFunction("Anzeige der Farbauswahl für 'Frequenzbereich 2'"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "SignalisationStyleFrequencyVisible" })]
    public bool SignalisationStyleFrequency_2_Visible(DtmMethodArgument arg)
    {
      return SignalisationStyleFrequencyVisible(arg, 1);
    }

    [DtmFunction("Anzeige der Farbauswahl für 'Frequenzbereich 3'"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "SignalisationStyleFrequencyVisible" })]
    public bool SignalisationStyleFrequency_3_Visible(DtmMethodArgument arg)
    {
      return SignalisationStyleFrequencyVisible(arg, 2);
    }

    [DtmFunction("Anzeige der Farbauswahl für 'Frequenzbereich 4'"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "SignalisationStyleFrequencyVisible" })]
    public bool SignalisationStyleFrequency_4_Visible(DtmMethodArgument arg)
    {
      return SignalisationStyleFrequencyVisible(arg, 3);
    }

    [DtmFunction("Anzeige der Farbauswahl für 'Frequenzbereich 5'"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "SignalisationStyleFrequencyVisible" })]
    public bool SignalisationStyleFrequency_5_Visible(DtmMethodArgument arg)
    {
      return SignalisationStyleFrequencyVisible(arg, 4);
    }

    [DtmFunction("Anzeige der Farbauswahl für 'Frequenzbereich 1-5'"), UsedVariables(new string[2] { "GlobalSignalisationStyle_SignalisationStyle", "GlobalSignalisationStyleNumRanges_SignalisationStyle" }), UsedFunctions(new string[0] { })]
    private bool SignalisationStyleFrequencyVisible(DtmMethodArgument arg, int rangeNo)
    {
      if (!arg.Variables.Exists("GlobalSignalisationStyle_SignalisationStyle"))
        return false;

      bool visible = false;
      //Individuelle Signalisierung in Bereichen
      if (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 2)
      {
        // rangeNo is zero-based and compared against the zero-based range count key. Example: key
        // 2, meaning three ranges, shows ranges 0 to 2.
        if (arg.Variables.GetVariable("GlobalSignalisationStyleNumRanges_SignalisationStyle").ValueInt >= rangeNo)
        {
          visible = true;
        }
      }
      return visible;
    }

    /// <summary>
    /// Adds the condition that range 1's colour selection is 0. That is the individual choice for
    /// which GetRangeColour reads the range's own RGB variables.
    /// </summary>
    [DtmFunction("Anzeige der individuellen Farbauswahl für 'Frequenzbereich 1'"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "SignalisationStyleFrequencyVisible" })]
    public bool SignalisationStyleFrequencyIndividual_1_Visible(DtmMethodArgument arg)
    {
      return SignalisationStyleFrequencyVisible(arg, 0) && (arg.Variables.GetVariable("ColourSelectionFrequencyRange1_ColourSelection").ValueInt == 0);
    }

    [DtmFunction("Anzeige der individuellen Farbauswahl für 'Frequenzbereich 2'"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "SignalisationStyleFrequencyVisible" })]
    public bool SignalisationStyleFrequencyIndividual_2_Visible(DtmMethodArgument arg)
    {
      return SignalisationStyleFrequencyVisible(arg, 1) && (arg.Variables.GetVariable("ColourSelectionFrequencyRange2_ColourSelection").ValueInt == 0);
    }

    [DtmFunction("Anzeige der individuellen Farbauswahl für 'Frequenzbereich 3'"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "SignalisationStyleFrequencyVisible" })]
    public bool SignalisationStyleFrequencyIndividual_3_Visible(DtmMethodArgument arg)
    {
      return SignalisationStyleFrequencyVisible(arg, 2) && (arg.Variables.GetVariable("ColourSelectionFrequencyRange3_ColourSelection").ValueInt == 0);
    }

    [DtmFunction("Anzeige der individuellen Farbauswahl für 'Frequenzbereich 4'"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "SignalisationStyleFrequencyVisible" })]
    public bool SignalisationStyleFrequencyIndividual_4_Visible(DtmMethodArgument arg)
    {
      return SignalisationStyleFrequencyVisible(arg, 3) && (arg.Variables.GetVariable("ColourSelectionFrequencyRange4_ColourSelection").ValueInt == 0);
    }

    [DtmFunction("Anzeige der individuellen Farbauswahl für 'Frequenzbereich 5'"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "SignalisationStyleFrequencyVisible" })]
    public bool SignalisationStyleFrequencyIndividual_5_Visible(DtmMethodArgument arg)
    {
      return SignalisationStyleFrequencyVisible(arg, 4) && (arg.Variables.GetVariable("ColourSelectionFrequencyRange5_ColourSelection").ValueInt == 0);
    }

    /// <summary>
    /// Same pattern as ColorAdjustmentSwitchingStateVisible, testing the operation-state selection
    /// under style 0.
    /// </summary>
    [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Betriebszustand'"), UsedVariables(new string[2] { "GlobalSignalisationStyle_SignalisationStyle","ColorAssignmentStatesV2_OperationState" }), UsedFunctions(new string[0] { })]
    public override bool ColorAdjustmentOperateVisible(DtmMethodArgument arg)
    {
      if (!arg.Variables.Exists("GlobalSignalisationStyle_SignalisationStyle"))
      {
        return false;
      }

      bool visible = false;

      //Individuelle Signalisierung in Bereichen
      if (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 0)
      {
        if (arg.Variables.GetVariable("ColorAssignmentStatesV2_OperationState").ValueInt == 0)
          visible = true;
      }
      return visible;

    }

    /// <summary>
    /// Relies on ColorAssignmentStates_DeviceState_Visible, which admits styles 0 and 2, so the
    /// device-state colour choice also shows in the range style.
    /// </summary>
    [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Störung'"), UsedVariables(new string[2] { "GlobalSignalisationStyle_SignalisationStyle", "ColorAssignmentStatesV2_DeviceState" }), UsedFunctions(new string[0] { })]
    public override bool ColorAdjustmentStateVisible(DtmMethodArgument arg)
    {
      bool visible = false;
      if (ColorAssignmentStates_DeviceState_Visible(arg))
      {
        if (arg.Variables.GetVariable("ColorAssignmentStatesV2_DeviceState").ValueInt == 0)
          visible = true;
      }

      return visible;

    }

    /// <summary>
    /// Value 7 of the device-state colour selection hides the blink option even when the style
    /// allows it.
    /// </summary>
    [DtmFunction("Anzeige Blinken für 'Signalisierung Störung'"), UsedVariables(new string[1] { "ColorAssignmentStatesV2_DeviceState" }), UsedFunctions(new string[1] { "ColorAssignmentStates_DeviceState_Visible" })]
    public bool LedDeviceStateBlinkVisible(DtmMethodArgument arg)
    {
      bool visible = ColorAssignmentStates_DeviceState_Visible(arg);
      InstanceVariable var = arg.Variables.GetVariable("ColorAssignmentStatesV2_DeviceState");
      // The null-conditional check makes a missing variable compare as not 7, so visibility stays
      // unchanged.
      if (var?.ValueInt == 7)
      {
        visible = false;
      }
      return visible;
    }

    /// <summary>
    /// Starts from ColorAssignmentVisible and hides the blink option when the operation-state
    /// selection is 7.
    /// </summary>
    [DtmFunction("Anzeige Blinken für 'Betriebszustand'"), UsedVariables(new string[1] { "ColorAssignmentStatesV2_OperationState" }), UsedFunctions(new string[1] { "ColorAssignmentVisible" })]
    public bool LedOperationStateBlinkVisible(DtmMethodArgument arg)
    {
      bool visible = ColorAssignmentVisible(arg);
      InstanceVariable var = arg.Variables.GetVariable("ColorAssignmentStatesV2_OperationState");
      if (var?.ValueInt == 7)
      {
        visible = false;
      }
      return visible;
    }

    [DtmFunction("Anzeige Blinken für 'Schaltausgang'"), UsedVariables(new string[1] { "ColorAssignmentStatesV2_SwitchingState" }), UsedFunctions(new string[1] { "ColorAssignmentVisible" })]
    public bool LedSwitchingStateBlinkVisible(DtmMethodArgument arg)
    {
      bool visible = ColorAssignmentVisible(arg);
      InstanceVariable var = arg.Variables.GetVariable("ColorAssignmentStatesV2_SwitchingState");
      if (var?.ValueInt == 7)
      {
        visible = false;
      }
      return visible;
    }


    /// <summary>
    /// Dispatches to the fixed per-range functions, so for x from 1 to 5 the result equals that of
    /// ColourSelectionRange{x}Visible.
    /// </summary>
    [DtmFunction("Farben nur anzeigen, wenn ColourSelection für Bereich X auf Individuell steht"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "ColourSelectionRange1Visible,ColourSelectionRange2Visible,ColourSelectionRange3Visible,ColourSelectionRange4Visible,ColourSelectionRange5Visible" })]
    public bool ColourSelectionRangeXVisible(DtmMethodArgument arg, int x)
    {
      // Any x other than 1 to 4 falls through to range 5.
      if (x == 1)
        return ColourSelectionRange1Visible(arg);
      else if (x == 2)
        return ColourSelectionRange2Visible(arg);
      else if (x == 3)
        return ColourSelectionRange3Visible(arg);
      else if (x == 4)
        return ColourSelectionRange4Visible(arg);
      else
        return ColourSelectionRange5Visible(arg);
    }

    /// <summary>
    /// Reads the frequency-range colour selection. Value 0 is the individual choice. This is the
    /// same test as SignalisationStyleFrequencyIndividual_1_Visible, without the style check.
    /// </summary>
    [DtmFunction("Farben nur anzeigen, wenn ColourSelection für Bereich 1 auf Individuell steht"), UsedVariables(new string[1] { "ColourSelectionCurrentOutputRange1_ColourSelection" }), UsedFunctions(new string[0] { })]
    public override bool ColourSelectionRange1Visible(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("ColourSelectionFrequencyRange1_ColourSelection").ValueInt == 0;
    }

    [DtmFunction("Farben nur anzeigen, wenn ColourSelection für Bereich 2 auf Individuell steht"), UsedVariables(new string[1] { "ColourSelectionCurrentOutputRange2_ColourSelection" }), UsedFunctions(new string[0] { })]
    public override bool ColourSelectionRange2Visible(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("ColourSelectionFrequencyRange2_ColourSelection").ValueInt == 0;
    }

    [DtmFunction("Farben nur anzeigen, wenn ColourSelection für Bereich 3 auf Individuell steht"), UsedVariables(new string[1] { "ColourSelectionCurrentOutputRange3_ColourSelection" }), UsedFunctions(new string[0] { })]
    public override bool ColourSelectionRange3Visible(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("ColourSelectionFrequencyRange3_ColourSelection").ValueInt == 0;
    }

    [DtmFunction("Farben nur anzeigen, wenn ColourSelection für Bereich 4 auf Individuell steht"), UsedVariables(new string[1] { "ColourSelectionCurrentOutputRange4_ColourSelection" }), UsedFunctions(new string[0] { })]
    public override bool ColourSelectionRange4Visible(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("ColourSelectionFrequencyRange4_ColourSelection").ValueInt == 0;
    }

    [DtmFunction("Farben nur anzeigen, wenn ColourSelection für Bereich 5 auf Individuell steht"), UsedVariables(new string[1] { "ColourSelectionCurrentOutputRange5_ColourSelection" }), UsedFunctions(new string[0] { })]
    public override bool ColourSelectionRange5Visible(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("ColourSelectionFrequencyRange5_ColourSelection").ValueInt == 0;
    }

		//1.0
		[DtmFunction("Geräte mit Leuchtring: Signalisierung via Bereiche sichtbar"), UsedVariables(new string[1] { "GlobalSignalisationStyle_SignalisationStyle" }), UsedFunctions(new string[0] { })]
		public override bool DisplayAreasSettingsVisible(DtmMethodArgument arg)
		{
			// Style 2 is the range style, the same value SignalisationStyleFrequencyVisible
			// requires.
			return (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 2);
		}

		//1.1
		[DtmFunction("Anzeige der Farbauswahl für 'Signalisierung Störung'"), UsedVariables(new string[3] { "GlobalSignalisationStyle_SignalisationStyle", "DisplayIllumination2L_Selection", "FirmwareVersion" }), UsedFunctions(new string[1] { "IsTwoWireVersion" })]
    public bool ColorAssignmentStates_DeviceState_Visible(DtmMethodArgument arg)
    {
      bool visible = false;

      // Styles 0 and 2 show the colour choice. Style 1 hides it.
      if ((arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 0) || (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 2))
      {
        visible = true;
      }
      return visible;
    }


    /// <summary>
    /// Fixed to false, consistent with IsTimeUploadSupported also returning false.
    /// </summary>
    [DtmFunction("gibt an ob eine Echtzeituhr vorhanden ist"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override bool RealTimeClockAvailable(DtmMethodArgument arg)
    {
      return false;
    }
    

    /// <summary>
    /// Tests the raw setting 2 directly rather than going through GetMinMaxSwitchMode. Unexpected
    /// values, which GetMinMaxSwitchMode counts as density monitoring, therefore hide the limits
    /// here.
    /// </summary>
    [DtmFunction("Sichtbarkeit Abgleich Frequenz nur bei Anwendung Dichteüberwachung"), UsedVariables(new string[1] { "MinMaxSwitch_SwitchSetting" }), UsedFunctions(new string[0] { })]
    public bool FrequencyLimitsVisible(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == (int)MinMaxSwitchMode.DensityMonitoring; //2
    }

    /// <summary>
    /// Exact complement of FrequencyLimitsVisible: the note shows for every setting except 2.
    /// </summary>
    [DtmFunction("Seite Inbetriebnahme Sichtbarkeit Note bei Anwendung Trockenlaufschutz/Überfüllsicherung"), UsedVariables(new string[1] { "MinMaxSwitch_SwitchSetting" }), UsedFunctions(new string[0] { })]
    public bool MinMaxSwitchNoteVisible(DtmMethodArgument arg)
    {
      return !(arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 2);
    }

    /// <summary>
    /// Returns true with no condition, so every device of this type uses the newer access
    /// protection.
    /// </summary>
    [DtmFunction("Neuer Zugriffschutz ohne übertragen des Geräteentsperrcodes"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override bool IsAccesProtectionV2()
    {
      return true;
    }

    /// <summary>
    /// The activate button shows only on HART bus types while BusTypeId is 0. HartDeactivateVisible
    /// needs 1, so at most one of the two buttons is visible.
    /// </summary>
    [DtmFunction("Button 'HART aktivieren' sichtbar?"), UsedVariables(new string[1] { "BusTypeId" }), UsedFunctions(new string[1] { "ExpertOptionHartVisible" })]
    public bool HartActivateVisible(DtmMethodArgument arg)
    {
      return this.ExpertOptionHartVisible(arg) && arg.Variables.GetVariable("BusTypeId").ValueInt == 0;

    }

    [DtmFunction("Button 'HART deaktivieren' sichtbar?"), UsedVariables(new string[1] { "BusTypeId" }), UsedFunctions(new string[1] { "ExpertOptionHartVisible" })]
    public bool HartDeactivateVisible(DtmMethodArgument arg)
    {
      return this.ExpertOptionHartVisible(arg) && arg.Variables.GetVariable("BusTypeId").ValueInt == 1;
    }

    /// <summary>
    /// Decides from the device type id alone, so no device variable changes the result. The three
    /// bus types are the ones for which Simulation_MeasuredValueList adds entries.
    /// </summary>
    [DtmFunction("HART-Einträge in Experteneinstellung sichtbar"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public bool ExpertOptionHartVisible(DtmMethodArgument arg)
    {
      ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
      if (subDevice.BusType == ZalvarenSubDeviceId.BusTypes.hart2L1 || subDevice.BusType == ZalvarenSubDeviceId.BusTypes.hart2L2 || subDevice.BusType == ZalvarenSubDeviceId.BusTypes.hart4L)
      {
        return true;
      }
      else
      {
        return false;
      }

    }

    /// <summary>
    /// Instance wrapper around IsElectronicsVariantRtcStatic, so instance code and static code
    /// classify variants the same way.
    /// </summary>
    [DtmFunction("Nur anzeigen bei Geräten bei Elektronikvarianten mit Ausgängen"), UsedVariables(new string[1] { "ElectronicsInformation_ElectronicsVariant" }), UsedFunctions(new string[0] { })]
    public bool IsElectronicsVariantRtc(DtmMethodArgument arg)
    {
      return IsElectronicsVariantRtcStatic(arg);
    }

    /// <summary>
    /// The same six variant numbers appear in MinMaxSwitchSettingV77Visible, so the two lists have
    /// to change together.
    /// </summary>
    [DtmFunction("Nur anzeigen bei Geräten bei Elektronikvarianten mit Ausgängen"), UsedVariables(new string[1] { "ElectronicsInformation_ElectronicsVariant" }), UsedFunctions(new string[0] { })]
    public static bool IsElectronicsVariantRtcStatic(DtmMethodArgument arg)
    {
      int variant = arg.Variables.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt;
      // These are the switching-output variants. Only 75 counts as NAMUR, and all other variants
      // are treated as current output.
      return (variant == 77 ||
        variant == 78 ||
        variant == 79 ||
        variant == 89 ||
        variant == 91 ||
        variant == 92);
    }

    /// <summary>
    /// Variant 75 alone. MinMaxSwitchSettingV75Visible and DisplayPageVisible single out the same
    /// number.
    /// </summary>
    [DtmFunction("Nur anzeigen bei Geräten bei NAMUR Elektronikvariante"), UsedVariables(new string[1] { "ElectronicsInformation_ElectronicsVariant" }), UsedFunctions(new string[0] { })]
    public static bool IsElectronicsVariantNamur(DtmMethodArgument arg)
    {
      int variant = arg.Variables.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt;
      return variant == 75;
    }

    [DtmFunction("Nur anzeigen bei Geräten mit Lin.-Prozent Wert"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override bool IsMeasuredValueBarGraphVisible(DtmMethodArgument arg)
    {
      return false;
    }

    [DtmFunction("Ist im Gerät Bluetooth aktiviert?"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override bool BluetoothVisible(DtmMethodArgument arg)
    {
      // Bei diesem Ingpärati darf der Login noch nicht gehen, deshalb muss das Bluetooth Modul immer aktiviert bleiben
      return true;
    }

    /// <summary>
    /// Used as the visibility function of the shipping-state reset entry in ResetSelectionList.
    /// Only the value 1 shows it.
    /// </summary>
    [DtmFunction("Reset auf Werkseinstellung nur anzeigen?"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public bool ResetShippingStateVisible(DtmMethodArgument arg)
    {
      return (arg.Variables.GetVariable("ShippingStateAvailable_IsShippingStateAvailable").ValueInt == 1);
    }


    [DtmFunction("Gerät mit Echtzeituhr"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override bool IsTimeUploadSupported()
    {
			return false;
		}


    /// <summary>
    /// alle Werte, die einen Wert aus der zugeordneten Liste erhalten sollen
    /// </summary>
    [DtmFunction("Werte, die einen Wert aus der zugeordneten Liste erhalten sollen"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override bool IsMeasuredValueListFunction(string parName)
    {
      // Ignores parName and answers true for every parameter name.
      return true;
    }

    /// <summary>
    /// A device that is not a SIL version always passes. For a SIL version, the SilDevice of the
    /// connected device has to equal ApprovalSil.
    /// </summary>
    [DtmFunction("Prüft ob Bedingung für Download erfüllt ist: SIL DTM == SIL Device"), UsedVariables("ApprovalSil"), UsedFunctions(new string[1] { "CheckSilVersion" })]
    public override bool CheckSilDownload(DtmMethodArgument arg)
    {
      bool retVal = true;
      if (CheckSilVersion(arg)) //nur für SIL-Geräte
      {
        // A mismatch between the SIL approval of the connected device and the project data blocks
        // the download.
        if (arg.Context.OnlineInfo.SilDevice != arg.Variables.GetVariable("ApprovalSil").ValueInt)
        {
          retVal = false; //SIL-Zulassung unterschiedlich -> Gerät ausserhalb der Spezifikation      
        }
      }
      return retVal;
    }

    /// <summary>
    /// The value 0 of LoopCurrentMode counts as the fixed-current mode. Non-HART device types
    /// return false without reading the variable.
    /// </summary>
    [DtmFunction("Prüft ob im Loopcurrentmode fest 4mA eingestellt ist"), UsedVariables(new string[1] { "LoopCurrentMode" }), UsedFunctions(new string[0] { })]
    public bool LoopCurrentModeFixVisible(DtmMethodArgument arg)
    {
      ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
      //nur für HART-Geräte
      if (subDevice.IsHartDevice())
      {
        return (arg.Variables.GetVariable("LoopCurrentMode").ValueInt == 0);
      }
      else
        //bei Nicht-HART-Geräten nicht anzeigen
        return false;
    }

    /// <summary>
    /// Depends only on whether communication is possible, not on any SIL or WHG approval value.
    /// </summary>
    [DtmFunction("Funktion: Funktionsprüfung ausführen"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "IsSIL,IsWHG" })]
    public override bool DeviceFunctionSilWhgTestFunctionAvailable(DtmMethodArgument arg)
    {
      // Assistentenkonzept -> alle Online-Geräte
      return arg.Context.CommunicationPossible;
    }

    /// <summary>
    /// msgNo is built into the variable names, as in GetHartBurstmodeTriggerUnit, so it has to be a
    /// message number from 0 to 2.
    /// </summary>
    [DtmFunction("Seiten Burst Message: Sichtbarkeit Trigger level"), UsedVariables(new string[3] { "HartBurstModeControl_Msg0_BurstTriggerMode", "HartBurstModeControl_Msg1_BurstTriggerMode", "HartBurstModeControl_Msg2_BurstTriggerMode" }), UsedFunctions(new string[0] { })]
    public override bool HartBurstMsgTriggerValueVisible(DtmMethodArgument arg, int msgNo)
    {
			// Trigger mode 0 (Continuous) and burst command 48 both hide the trigger level.
			return arg.Variables.GetVariable(string.Format("HartBurstModeControl_Msg{0}_BurstTriggerMode", msgNo)).ValueInt != 0 &&
        arg.Variables.GetVariable(string.Format("HartBurstModeControl_Msg{0}_BurstCommandNumber", msgNo)).ValueInt != 48; //Minimum Current Detected
    }

    /////////////////////////////////////////////////////////////////////////
    //Methoden für Parameter- und Security-Änderungsspeicher
    /////////////////////////////////////////////////////////////////////////
    [DtmFunction("Prüft ob Parameteränderungsspeicher verfügbar ist"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override bool CheckParameterChangeEventsSupported(DtmMethodArgument arg)
    {
      // Parameter change events are supported. CheckSecurityChangeEventsSupported returns false
      // for security change events.
      return true;
    }

    [DtmFunction("Prüft ob Security-Änderungsspeicher verfügbar ist"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override bool CheckSecurityChangeEventsSupported(DtmMethodArgument arg)
    {
      return false;
    }

    /// <summary>
    /// The three MinMaxSwitchSetting visibility functions split the variants into the disjoint
    /// groups {75}, {76, 90} and {77, 78, 79, 89, 91, 92}.
    /// </summary>
    [DtmFunction("Sichtbarkeit abhängig von Elektronikvarianten"), UsedVariables(new string[1] { "ElectronicsInformation_ElectronicsVariant" }), UsedFunctions(new string[0] { })]
    public bool MinMaxSwitchSettingV75Visible(DtmMethodArgument arg)
    {
      int electronicsVariant = arg.Variables.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt;
      return (electronicsVariant == 75);
    }

    [DtmFunction("Sichtbarkeit abhängig von Elektronikvarianten"), UsedVariables(new string[1] { "ElectronicsInformation_ElectronicsVariant" }), UsedFunctions(new string[0] { })]
    public bool MinMaxSwitchSettingV76Visible(DtmMethodArgument arg)
    {
      int electronicsVariant = arg.Variables.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt;
      return (electronicsVariant == 76 || electronicsVariant == 90);
    }

    [DtmFunction("Sichtbarkeit abhängig von Elektronikvarianten"), UsedVariables(new string[1] { "ElectronicsInformation_ElectronicsVariant" }), UsedFunctions(new string[0] { })]
    public bool MinMaxSwitchSettingV77Visible(DtmMethodArgument arg)
    {
      int electronicsVariant = arg.Variables.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt;
      return (electronicsVariant == 77 ||
        electronicsVariant == 78 ||
        electronicsVariant == 79 ||
        electronicsVariant == 89 ||
        electronicsVariant == 91 ||
        electronicsVariant == 92);
    }

    [DtmFunction("Gerät mit HART"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public bool DeviceTypeIdVisible(DtmMethodArgument arg)
    {
      // A single fixed device type id enables this check.
      return arg.Context.DeviceTypeId == "1011110";
    }

    /// <summary>
    /// Returns four variable names in a fixed order. GetParNameSimulationEnableValues returns the
    /// matching _Enable names in the same order, so the two arrays pair up by index.
    /// </summary>
    [DtmFunction("Auswahl des Parameternames für den Simulationswert"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override string[] GetParNameSimulationValues(DtmMethodArgument arg)
    {
      return new string[] { "SimulationSwitchingState","SimulationCoverageState", "SimulationFrequencyValue", "SimulationCurrentOutput" };
    }


    [DtmFunction("Auswahl des Parameternames für den Simulationswert"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
    {
      ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
      ZalvarenSubDeviceId.BusTypes busType = subDevice.BusType;


      return new string[] { "SimulationSwitchingState_Enable", "SimulationCoverageState_Enable", "SimulationFrequencyValue_Enable", "SimulationCurrentOutput_Enable" };
    }

    /// <summary>
    /// SimulationValueVisible uses the same null test, so the selection and the value fields change
    /// visibility together when a simulation starts or stops.
    /// </summary>
    [DtmFunction("gibt an ob Simulation läuft"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "GetActiveSimulationName" })]
    public override bool SimulationMeasuredValueSelectionVisible(DtmMethodArgument arg)
    {
      // Wenn Simulation läuft keine Messwerteauswahl anzeigen
      return (GetActiveSimulationName(arg) == null);
    }

    /// <summary>
    /// Two filters apply in order. While no simulation runs, the listed value fields are hidden.
    /// After that, value and enable fields show only for their own selection id, and any name the
    /// switch does not handle stays visible.
    /// </summary>
    [DtmFunction("steuert Sichtbarkeit von Simulationswerten"), UsedVariables(new string[1] { "Simulation_MeasuredValueSelection" }), UsedFunctions(new string[1] { "GetActiveSimulationName" })]
    public override bool SimulationValueVisible(DtmMethodArgument arg)
    {
      // Wenn Simulation nicht läuft nur variable Simulationsgroup anzeigen
      bool simActive = (GetActiveSimulationName(arg) != null);
      if (!simActive)
      {
        // While no simulation runs, these value fields stay hidden even if they match the
        // selection.
        if (arg.ValueToCheck == "SimulationSwitchingState_OutputState" ||
          arg.ValueToCheck == "SimulationCoverageState_CoverageState" ||
          arg.ValueToCheck == "SimulationFrequencyValue_Value" ||
        arg.ValueToCheck == "SimulationCurrentOutput_Value")
        { return false; }
      }

      // Simulationswert filtern
      int iValue = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
      switch (arg.ValueToCheck)
      {
        case "SimulationCoverageState_CoverageState":
        case "SimulationCoverageState_Enable":
          // Each pair of value and enable field is shown only for the selection key that also
          // appears in the simulation list.
          return iValue == 36;

        case "SimulationFrequencyValue_Value":
        case "SimulationFrequencyValue_Enable":
          return iValue == 37;

        // The amplitude value field is not in the hidden list above, so it can show with selection
        // 38 even while no simulation runs.
        case "SimulationAmplitude1ValuePercent_Value":
        case "SimulationAmplitude1ValuePercent_Enable":
          return iValue == 38;

        case "SimulationCurrentOutput_Value":
        case "SimulationCurrentOutput_Enable":
          return iValue == 4;
        // Any other field stays visible, including SimulationSwitchingState_OutputState once a
        // simulation runs.
        default:
          return true;
      }
    }

    /// <summary>
    /// Copies the current measured value into the simulation value of the selected quantity,
    /// pre-filling the field that the user edits.
    /// </summary>
    [DtmFunction("Post Edit für die Auswahl des Simulationswertes"), UsedVariables(new string[5] { "Simulation_MeasuredValueSelection", "SimulationCurrentOutput_Value", "SimulationSwitchingState_OutputState","SimulationCoverageState_CoverageState","SimulationFrequencyValue_Value" }), UsedFunctions(new string[1] { "GetMeasuredValueVariable" })]
    public void PostEditSimulationEnabled(DtmMethodArgument arg)
    {
      ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
      ZalvarenSubDeviceId.BusTypes busType = subDevice.BusType;

      // The selection id picks the source variable, through GetMeasuredValueVariable, and also the
      // target variable in the switch below. Both use the ids 4, 36, 37 and 38.
      int selectionId = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;

      InstanceVariable mv = GetMeasuredValueVariable(arg, selectionId, busType);

      if (mv != null)
      {
        // The value is only copied when the measured value has been received from the device.
        // Otherwise the simulation fields keep their old values.
        if (mv.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
        {
          // The value is read as a double for every case, the coverage state included.
          double value = mv.ValueDbl;
          // The id is converted to a string and compared with string labels. The cases match the
          // integer cases of GetMeasuredValueVariable.
          switch (selectionId.ToString())
          {
            case "4"://SelectionMeasValue_CurrentOutput:
              arg.Variables.GetVariable("SimulationCurrentOutput_Value").SetOfflineValue(value);
              break;

            case "36": //SelectionMeasValue_CoverageState:
              arg.Variables.GetVariable("SimulationCoverageState_CoverageState").SetOfflineValue(value);
              break;

            case "37": //SelectionMeasValue_FrequencyValue:
              arg.Variables.GetVariable("SimulationFrequencyValue_Value").SetOfflineValue(value);
              break;

            case "38": //SelectionMeasValue_Amplitude1ValuePercent:
              arg.Variables.GetVariable("SimulationAmplitude1ValuePercent_Value").SetOfflineValue(value);
              break;
          }
        }
      }
    }

    /// <summary>
    /// Maps a selection id to the variable whose value PostEditSimulationEnabled copies into the
    /// simulation field.
    /// </summary>
    private InstanceVariable GetMeasuredValueVariable(DtmMethodArgument arg, int selectionId, ZalvarenSubDeviceId.BusTypes busType)
    {
      switch (selectionId)
      {
        // Selection 4 reads CurrentValue_Value, the name that GetParNameCurrentValue also returns.
        case 4: // SelectionMeasValue_CurrentOutput
          return arg.Variables.GetVariable("CurrentValue_Value");

        case 36: // SelectionMeasValue_CoverageState
          return arg.Variables.GetVariable("SimulationSwitchingState_OutputState");

        case 37: // SelectionMeasValue_FrequencyValue
          return arg.Variables.GetVariable("SimulationFrequencyValue_Value");

        case 38: // SelectionMeasValue_Amplitude1ValuePercent
          return arg.Variables.GetVariable("SimulationAmplitude1ValuePercent_Value");
      }
      // An unknown selection returns null, which the caller skips.
      return null;
    }

    [DtmFunction("Berechnung des Kalibrierdatums aus Einzelwerten"), UsedVariables(new string[4] { "CalibrationDate_CalibrationYear", "CalibrationDate_CalibrationMonth", "CalibrationDate_CalibrationDay", "CalibrationDate" }), UsedFunctions(new string[0] { })]
    public override void PostReadCalibrationDate(DtmMethodArgument arg)
    {
      // These parses sit outside the try block, so a non-numeric year, month or day throws instead
      // of falling back to 0.0.
      int year = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationYear").ValueStr);
      int month = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationMonth").ValueStr);
      int day = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationDay").ValueStr);

      // A day that does not exist in that month, such as 31 April, makes the DateTime constructor
      // throw. The date then becomes 0.0.
      try
      {
        //fab-p4-1400
        //zusammengerechnetes Datum innerhalb von c# muss in OSes umgewandelt werden (Besonderheit bei der getrennten Eingabe 30.02, 31.02, 31.04, 31.06 muss unterstützt werden)
        DateTime calibrationDate = new DateTime(year, month, day);
        // OsSpecificMethods.ToOADate turns the date into a double, which is then stored through
        // ValueDbl.
        arg.Variables.GetVariable("CalibrationDate").ValueDbl = OsSpecificMethods.ToOADate(calibrationDate);
      }
      catch
      {
        arg.Variables.GetVariable("CalibrationDate").ValueDbl = 0.0;
      }
      // The status is set to Received even when the date fell back to 0.0.
      arg.Variables.GetVariable("CalibrationDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
    }

    [DtmFunction("XML Info für Reset-Job"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override string ResetInformationXml(string resetTypeStr, DtmContext context)
    {
      // The defaults of index 0, value 1 and upload 0 stay in place in any branch that does not
      // overwrite them, such as the min/max branch with an id that has no case.
      int vvo3Index = 0; //Index-Wert in VVO3
      int vvo3Value = 1; //Wert in VVO3
      // int.Parse throws on a non-numeric reset type string, and this method does not catch it.
      // Values of 1000 and below reach the final else and return an empty string with no XML.
      int resetValue = int.Parse(resetTypeStr);
      int vvo3UploadCode = 0; //Status of the VVO3 structure upload {0=No action is necessary, 1=Upload of static content is necessary, 2=Upload of dynamic content is necessary, 3=Upload of static and dynamic content is necessary}

      // The branches must stay in descending order because each one only tests a lower bound. For
      // example, 8018 would also pass the "> 3000" test if that test came first.
      if (resetValue > 8001 && resetValue != 8035)
      {
				//ResetSignalProcessing [8018] 
				vvo3Index = Vvo3IndexNo(Vvo3Struct.SignalProcessingReset, context.DeviceTypeId);
				// Example: reset id 8018 gives 8018 - 8001 = 17. Only ids above 8001 reach this
				// branch.
				vvo3Value = resetValue - 8001;   //8018-8001 = 17
			}
			else if (resetValue > 8000)
      {
        //HART_ResetConfigurationChanged [8035]
        vvo3Index = Vvo3IndexNo(Vvo3Struct.HART_ResetConfigurationChanged, context.DeviceTypeId);
        // Reached by 8001 and by 8035, which the first condition excludes. Both get value 1.
        vvo3Value = 1;
      }
      else if (resetValue > 7000)
      {
        //EventStor [7001]: only vvo-update 
        vvo3Index = Vvo3IndexNo(Vvo3Struct.EventStorageReset, context.DeviceTypeId);
        // Covers 7001 to 8000. The value is always 1 and no upload is requested.
        vvo3Value = 1;
      }
      else if (resetValue > 4000)
      {
        //Reset MinMaxLogging [5000] / [5005] / [5012] / [5013]
				switch(resetValue -1)
				{
					// The switch tests resetValue - 1, so the list ids 5001, 5006, 5013 and 5014
					// reach these four cases.
					case 5000:
						vvo3Index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxElectronicTemperature, context.DeviceTypeId);
						break;
					case 5005:
						vvo3Index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxSensorTemperatureValue, context.DeviceTypeId);
						break;
					case 5012:
						vvo3Index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxValuePairAmplitude, context.DeviceTypeId);
						break;
					case 5013:
						vvo3Index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxValuePairFrequency, context.DeviceTypeId);
						break;
        }
        vvo3Value = 1;
      }
      else if (resetValue > 3000)
      {
        //TrendReset [3001] - [3026]
        vvo3Index = Vvo3IndexNo(Vvo3Struct.TrendReset, context.DeviceTypeId);
        // Example: 3005 gives trend slot 5. The upload code 1 asks for the static content to be
        // re-read afterwards.
        vvo3Value = resetValue - 3000;
        vvo3UploadCode = 1;
      }
      else if (resetValue > 2000)
      {
        //ResetLinTable [2001] - [2026]
        vvo3Index = Vvo3IndexNo(Vvo3Struct.ResetLinearizationCurve, context.DeviceTypeId);
        // Example: 2003 gives linearisation table 3 with upload code 1, the same upload code as a
        // trend reset.
        vvo3Value = resetValue - 2000;
        vvo3UploadCode = 1;
      }
      else if (resetValue > 1000)
      {
        //ParamReset [1000] - [1026]
        vvo3Index = Vvo3IndexNo(Vvo3Struct.ParameterReset, context.DeviceTypeId);
        // Example: 1004 gives parameter reset type 4 with upload code 2.
        vvo3Value = resetValue - 1000;
        //"2" für Paramreset: auch PVC-Tabellen (statisch!) geschoben
        vvo3UploadCode = 2;
      }
      else return "";

      // Example output for 1004: reset index is the looked-up VVO3 index, value="4", id="1004",
      // upload="2".
      return string.Format("<reset index=\"{0}\" value=\"{1}\" id=\"{2}\" upload=\"{3}\"/>", vvo3Index, vvo3Value, resetValue, vvo3UploadCode);
    }

    /// <summary>
    /// Reads back the id attribute that ResetInformationXml writes, so resetInfo has to be an
    /// element of that form.
    /// </summary>
    [DtmFunction("Text für Sicherheitsabfrage vor Reset"), UsedVariables(new string[1] { "SubDeviceType" }), UsedFunctions(new string[0] { })]
    public override string ResetQuestionText(string resetInfo, InstanceVariables devData, Text.TextProvider dictionary, DtmContext context)
    {
      XmlDocument oResetDoc = new XmlDocument();
      oResetDoc.LoadXml(resetInfo);

      // This throws if the reset info has no numeric id attribute.
      int resetId = int.Parse(oResetDoc.DocumentElement.GetAttribute("id"));


      // This applies the same one-step shift as the min/max reset branch above. For example, the
      // list entry 5010 is looked up as 5009, and 1004 passes through unchanged to the default
      // text.
      if (resetId > 4000)
        resetId--;  //muss hier immer hier um 1 verschoben werden, ansonsten wird die falsche id zurückgegeben

      //interessant noch 5008 (Reset ShippingState)
      //5018 ResetToShip
      string msg = "";
      // After the shift, case 4000 is reached both by id 4000, which is not shifted, and by 4001.
      switch (resetId)
      {
        case 4000:
          //ParameterReset Gerät wird neu gestartet
          msg = dictionary.Text("EditorC_sId_130610_133213");
          break;
        // This group returns the same text id as case 4000.
        case 5000:
        case 5002:
        case 5005:
        case 5006:
        case 5010:
        case 5011:
        case 5018:
          //Fenster ändern Daten gehen verloren l
          msg = dictionary.Text("EditorC_sId_130610_133213");
          break;
        case 5009:
            msg = dictionary.Text("EditorC_sId_140206_094936");
            break;
        case 5019:
           msg = dictionary.Text("EditorA_sId_221208_090052");
          break;
        // Every id without a case gets the general text, for example parameter reset 1004 or any
        // trend reset from 3001 to 3026.
        default:
          msg = dictionary.Text("EditorD_sId_243");
          break;

      }

      return msg;
    }

    /// <summary>
    /// Picks the text id for the proof-test-false page from the name of the page that was left.
    /// ProofAssistBranchAction stores that name in ProofAssist_WizzardPageName. An unknown page
    /// name returns an empty id, as does ProofAssist_Pin.
    /// </summary>
    [DtmFunction("Auswahl für den Benutzer bei der Wiederholungsprüfung freigeben"), UsedVariables(new string[3] { "ProofAssist_WizzardPageName","CoverageState_CoverageState", "ProofAssist_FaultCurrentMinCheck" }), UsedFunctions(new string[0] { })]
    public string ProofAssistProofTestFalseLabelId(DtmMethodArgument arg)
    {
      string message = "";

      switch (arg.Variables.GetVariable("ProofAssist_WizzardPageName").ValueStr)
      {
        case "ProofAssist_DeviceIdentify":
          message =  "EditorA_sId_240905_100348";
          break;

				case "ProofAssist_VisualInspection":
					message = "EditorA_sId_240905_135236";
					break;

				case "ProofAssist_Mode":
          message = "EditorA_sId_240909_154821";
          break;

        case "ProofAssist_Pin":
          message = "";
          break;

        // Only P1 and P2 are listed here, the only modes that have fault-current pages.
        case "ProofAssist_Max_P1_FaultCurrentMax":
        case "ProofAssist_Max_P2_FaultCurrentMax":
        case "ProofAssist_Min_P1_FaultCurrentMax":
        case "ProofAssist_Min_P2_FaultCurrentMax":
          message = "EditorA_sId_240910_140148";
          break;

        case "ProofAssist_Max_P1_FaultCurrentMin":
        case "ProofAssist_Max_P2_FaultCurrentMin":
        case "ProofAssist_Min_P1_FaultCurrentMin":
        case "ProofAssist_Min_P2_FaultCurrentMin":
          message = "EditorA_sId_240910_140433";
          break;

        // The Max covered pages and the Min uncovered pages share one id, matching the reversed
        // order of the Min sequences.
        case "ProofAssist_Max_P1_CurrentValueCovered":
        case "ProofAssist_Max_P2_OutputValueCovered":
        case "ProofAssist_Min_P1_CurrentValueUncovered":
        case "ProofAssist_Min_P2_OutputValueUncovered":
          message = "EditorA_sId_240910_152626";
          break;

        case "ProofAssist_Max_P1_CurrentValueUncovered":
        case "ProofAssist_Max_P1_CurrentValueUncovered2":
        case "ProofAssist_Max_P2_CurrentValueUncovered":
        case "ProofAssist_Max_P2_CurrentValueUncovered2":
        case "ProofAssist_Max_P3_CurrentValueUncovered":
        case "ProofAssist_Max_P3_CurrentValueUncovered2":
        case "ProofAssist_Min_P1_CurrentValueCovered":
        case "ProofAssist_Min_P1_CurrentValueCovered2":
        case "ProofAssist_Min_P2_CurrentValueCovered":
        case "ProofAssist_Min_P2_CurrentValueCovered2":
        case "ProofAssist_Min_P3_CurrentValueCovered":
        case "ProofAssist_Min_P3_CurrentValueCovered2":
          message =  "EditorA_sId_240910_142858";
          break;

        case "ProofAssist_Max_P1_Rtc_CurrentValueUncovered":
          message =  "EditorA_sId_240909_154821"; //entspricht Rechteck up
          break;

        case "ProofAssist_Max_P1_Rtc_CurrentValueCovered":
          message =  "EditorA_sId_240910_152351"; //entspricht Rechteck down
          break;

				// The unprefixed switching-state page names return the same id for covered and for
				// uncovered.
				case "ProofAssist_SwitchingStateCovered":
					message = "EditorA_sId_250120_085238"; // Rchteck down
					break;

				case "ProofAssist_SwitchingStateUncovered":
					message = "EditorA_sId_250120_085238"; // entspricht Rchteck up
					break;

				// The plain and the NAMUR P3 Vegator pages map to a single id.
				case "ProofAssist_Max_P3_CheckVegator":
        case "ProofAssist_Min_P3_CheckVegator":
        case "ProofAssist_Max_P3_Namur_CheckVegator":
        case "ProofAssist_Min_P3_Namur_CheckVegator":
          message =  "EditorA_sId_241022_113824";
          break;

				// Page names are compared exactly, so any new Rtc page needs its own case here, or
				// it falls back to the empty id.
				case "ProofAssist_Min_P1_Rtc_SwitchingStateCovered":
				case "ProofAssist_Min_P1_Rtc_SwitchingStateCovered2":
				case "ProofAssist_Max_P1_Rtc_SwitchingStateUncovered":
				case "ProofAssist_Max_P1_Rtc_SwitchingStateUncovered2":
				case "ProofAssist_Min_P2_Rtc_SwitchingStateCovered":
				case "ProofAssist_Min_P2_Rtc_SwitchingStateCovered2":
				case "ProofAssist_Max_P2_Rtc_SwitchingStateUncovered":
				case "ProofAssist_Max_P2_Rtc_SwitchingStateUncovered2":
					message = "EditorA_sId_250226_111351"; //entspricht Rechteck up
					break;

				case "ProofAssist_Min_P1_Rtc_SwitchingStateUncovered":
				case "ProofAssist_Min_P2_Rtc_SwitchingValueUncovered":
				case "ProofAssist_Max_P1_Rtc_SwitchingStateCovered":
				case "ProofAssist_Max_P2_Rtc_SwitchingValueCovered":
					message = "EditorA_sId_250226_111841"; //entspricht Rechteck down
					break;

				// NAMUR pages use ids separate from those of the non-NAMUR current pages.
				case "ProofAssist_Max_P1_Namur_CurrentValueCovered":
        case "ProofAssist_Max_P2_Namur_OutputValueCovered":
        case "ProofAssist_Min_P1_Namur_CurrentValueUncovered":
        case "ProofAssist_Min_P2_Namur_OutputValueUncovered":
          message = "EditorB_sId_250401_114155";
          break;

        case "ProofAssist_Max_P1_Namur_CurrentValueUncovered":
        case "ProofAssist_Max_P2_Namur_OutputValueUncovered":
        case "ProofAssist_Max_P1_Namur_CurrentValueUncovered2":
        case "ProofAssist_Max_P2_Namur_CurrentValueUncovered2":
        case "ProofAssist_Max_P3_Namur_CurrentValueUncovered":
        case "ProofAssist_Max_P3_Namur_CurrentValueUncovered2":
        case "ProofAssist_Min_P1_Namur_CurrentValueCovered":
        case "ProofAssist_Min_P2_Namur_OutputValueCovered":
        case "ProofAssist_Min_P1_Namur_CurrentValueCovered2":
        case "ProofAssist_Min_P2_Namur_CurrentValueCovered2":
        case "ProofAssist_Min_P3_Namur_CurrentValueCovered":
        case "ProofAssist_Min_P3_Namur_CurrentValueCovered2":
          message =  "EditorB_sId_250401_114027";
          break;
      }
      return message;
    }

    /// <summary>
    /// Enabled once blinking has been started. ProofAssistChangeBlinking sets
    /// ProofAssist_BlinkingStartedCheck on the first start, and ProofAssistVariablesSetToDefault
    /// clears it.
    /// </summary>
    [DtmFunction("Auswahl für den Benutzer bei der Wiederholungsprüfung freigeben"), UsedVariables(new string[1] { "ProofAssist_BlinkingStartedCheck" }), UsedFunctions(new string[0] { })]
    public bool ProofAssistBlinkingCheckEnabled(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("ProofAssist_BlinkingStartedCheck").ValueInt != 0;
    }

    /// <summary>
    /// The covered output check box is enabled only while
    /// ProofAssist_OutputCoveredSimulationChecked is non-zero.
    /// </summary>
    [DtmFunction("Auswahl für den Benutzer bei der Wiederholungsprüfung freigeben"), UsedVariables(new string[1] { "ProofAssist_OutputCoveredSimulationChecked" }), UsedFunctions(new string[0] { })]
    public bool ProofAssist_OutputCoveredCheck_Enabled(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("ProofAssist_OutputCoveredSimulationChecked").ValueInt != 0;
    }

    /// <summary>
    /// The uncovered counterpart, gated by ProofAssist_OutputUncoveredSimulationChecked.
    /// </summary>
    [DtmFunction("Auswahl für den Benutzer bei der Wiederholungsprüfung freigeben"), UsedVariables(new string[1] { "ProofAssist_OutputUncoveredSimulationChecked" }), UsedFunctions(new string[0] { })]
    public bool ProofAssist_OutputUncoveredCheck_Enabled(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("ProofAssist_OutputUncoveredSimulationChecked").ValueInt != 0;
    }

    /// <summary>
    /// Returns true for every device, whatever ApprovalSil holds.
    /// </summary>
    [DtmFunction("Gerät mit SIL-Qualifikation"), UsedVariables(new string[1] { "ApprovalSil" }), UsedFunctions(new string[0] { })]
    public override bool ProofAssistApprovalModeSilVisible(DtmMethodArgument arg)
    {
      // fab-p3-710: Ansicht auf Seite 4 soll angepasst werden: 
      // anstatt “ProofAssist_ApprovalSil_Theoretical ” soll jetzt  “ProofAssist_ApprovalSil_Theoretical_RELAY_PNP” angezeigt werden
      // anstatt “ProofAssist_ApprovalSil_Observed " soll jetzt  “ProofAssist_ApprovalSil_Observed_RELAY_PNP” angezeigt werden
      return true;
    }

    /// <summary>
    /// Together with SwitchMinLabelVisible, at most one label is shown. Density monitoring, setting
    /// 2, shows neither.
    /// </summary>
    [DtmFunction("Label für Max-Position des Betriebsschalters sichtbar"), UsedVariables(new string[1] { "MinMaxSwitch_SwitchSetting" }), UsedFunctions(new string[0] { })]
    public bool SwitchMaxLabelVisible(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == (int)MinMaxSwitchMode.OverfillProtection;
    }

    [DtmFunction("Label für Min-Position des Betriebsschalters sichtbar"), UsedVariables(new string[1] { "MinMaxSwitch_SwitchSetting" }), UsedFunctions(new string[0] { })]
    public bool SwitchMinLabelVisible(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == (int)MinMaxSwitchMode.DryRunProtection;
    }

    /// <summary>
    /// Both approvals have to be 0. Any non-zero ApprovalSil or ApprovalWhg hides density mode 2 in
    /// ConfigurationOutputModeList.
    /// </summary>
    [DtmFunction("Betriebsart Dichteüberwachung nur ohne SIL und ohne WHG möglich"), UsedVariables(new string[2] { "ApprovalSil", "ApprovalWhg" }), UsedFunctions(new string[0] { })]
    public bool ConfigurationOutputModeDensityVisible(DtmMethodArgument arg)
    {
      return (arg.Variables.GetVariable("ApprovalSil").ValueInt == 0 && arg.Variables.GetVariable("ApprovalWhg").ValueInt == 0);
    }

    /// <summary>
    /// MinMaxSwitchVisible and OutputModeMinMaxVisible return the same result, and
    /// OutputModeDensityVisible is their complement.
    /// </summary>
    [DtmFunction("Keine Anwendung anzeigen, wenn Betriebsart Dichteüberwachungeingeschaltet ist"), UsedVariables(new string[1] { "ConfigurationOutputMode_Mode" }), UsedFunctions(new string[0] { })]
    public bool MinMaxSwitchVisible(DtmMethodArgument arg)
    {
      return !(arg.Variables.GetVariable("ConfigurationOutputMode_Mode").ValueInt == 2);
    }

    [DtmFunction("Betriebsart Dichteüberwachung"), UsedVariables(new string[1] { "ConfigurationOutputMode_Mode" }), UsedFunctions(new string[0] { })]
    public bool OutputModeDensityVisible(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("ConfigurationOutputMode_Mode").ValueInt == 2;
    }

    [DtmFunction("Betriebsart Grenzschalterbetrieb"), UsedVariables(new string[1] { "ConfigurationOutputMode_Mode" }), UsedFunctions(new string[0] { })]
    public bool OutputModeMinMaxVisible(DtmMethodArgument arg)
    {
      return !(arg.Variables.GetVariable("ConfigurationOutputMode_Mode").ValueInt == 2);
    }

    [DtmFunction("Blinken des LED-Rings zur Identifikation in der Funktionsprüfung wird ein/ausgeschaltet"), UsedVariables(new string[2] { "ProofAssist_BlinkingValue","ProofAssist_BlinkingStartedCheck" }), UsedFunctions(new string[0] { })]
    public void ProofAssistChangeBlinking(DtmMethodArgument arg)
    {
      // This toggles the blinking. The started flag is set on the first start and is not cleared
      // when blinking is switched off.
      if (arg.Variables.GetVariable("ProofAssist_BlinkingValue").ValueInt == 0)
      {
        // Writes with SetOnlineValue, unlike the post-edit handlers in this class, which use
        // SetOfflineValue.
        arg.Variables.GetVariable("ProofAssist_BlinkingValue").SetOnlineValue(1);
	  	arg.Variables.GetVariable("ProofAssist_BlinkingStartedCheck").SetOnlineValue(1);
      }
      else
		arg.Variables.GetVariable("ProofAssist_BlinkingValue").SetOnlineValue(0);
    }

		/// <summary>
		/// ValueToCheck names a candidate next page. The result says whether that page may follow
		/// the current one.
		/// </summary>
		[DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite betreten wird."), UsedVariables(new string[10] { "ProofAssist_BlinkingCheck",
			"ProofAssist_VisualInspectionCheck",
			"ProofAssist_Mode",
			"CoverageState_CoverageState",
			"ProofAssist_FaultCurrentMaxCheck",
			"ProofAssist_FaultCurrentMinCheck",
			"ProofAssist_CurrentValueUncoveredCheck",
			"ProofAssist_CurrentValueCoveredCheck",
			"ProofAssist_CurrentValueUncovered2Check",
			"ProofAssist_WizzardPageName"}), UsedFunctions(new string[1] { "SilDeviceLocked,DeviceLockedForVerify,DeviceLockedNonSil" })]
    public bool ProofAssistBranchAction(DtmMethodArgument arg)
    {
      // false is the default for every page and candidate not handled below, so an unhandled
      // target is refused.
      bool result = false;
      // Without wizard data nothing is decided, and the page name is not stored either.
      if (arg.WizardData != null)
      {
        switch (arg.WizardData.Name)
        {
          // Every candidate is allowed from the device-info page.
          case "ProofAssist_DeviceInfo":
            result = true;
            break;
          case "ProofAssist_DeviceIdentify":
						// The identify page leads to visual inspection when blinking was confirmed
						// with 1, and to the false page otherwise. The two targets exclude each
						// other.
						if (("ProofAssist_VisualInspection") == arg.ValueToCheck)
							result = arg.Variables.GetVariable("ProofAssist_BlinkingCheck").ValueInt == 1;

						if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
							result = arg.Variables.GetVariable("ProofAssist_BlinkingCheck").ValueInt != 1;
						break;
					case "ProofAssist_VisualInspection":
            if (("ProofAssist_Remarks") == arg.ValueToCheck)
              result = arg.Variables.GetVariable("ProofAssist_VisualInspectionCheck").ValueInt == 1;

            if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
              result = arg.Variables.GetVariable("ProofAssist_VisualInspectionCheck").ValueInt != 1;
            break;
          case "ProofAssist_Mode":
          // Mode page and any unlisted page are dispatched by test mode. Mode 3 has no
          // switching-output variant.
          default:
            // Mode values other than 1 to 3 leave result false, so no page may follow.
            switch (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt)
            {
              case 1:
                if (IsElectronicsVariantRtc(arg))
                  result = ProofAssistBranchActionMode1_Rtc(arg);
                else
                  result = ProofAssistBranchActionMode1(arg);
                break;
              case 2:
                if (IsElectronicsVariantRtc(arg))
                  result = ProofAssistBranchActionMode2_Rtc(arg);
                else
                  result = ProofAssistBranchActionMode2(arg);
                break;
              case 3:
                // Mode 3 has a single branch function for all families. Switching-output devices
                // cannot choose mode 3 in ProofAssistModeList.
                result = ProofAssistBranchActionMode3(arg);
                break;
            }
            break;

        }
        //allgemein
        arg.Variables.GetVariable("ProofAssist_WizzardPageName").ValueStr = arg.WizardData.Name;
      }
      return result;
    }

		//1.0
		[DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite für Prüfung 1 betreten wird.")]
    private bool ProofAssistBranchActionMode1(DtmMethodArgument arg)
    {
      // Each case handles one current page. To move forward, the matching check box has to be 1;
      // any other value allows only the false page.
      bool b = false;
      switch (arg.WizardData.Name)
      {
        case "ProofAssist_Mode":
          // isNamur and mode are computed only in the mode-page case. The other pages decide from
          // their own check variables.
          bool isNamur = IsElectronicsVariantNamur(arg);
          SwingP4Functions.MinMaxSwitchMode mode = GetMinMaxSwitchMode(arg);
          // The PIN page is entered only if the device is locked in one of the three ways.
          if (("ProofAssist_Pin") == arg.ValueToCheck)
            b = (SilDeviceLocked(arg) || DeviceLockedForVerify(arg)) || DeviceLockedNonSil(arg);
          // The four first pages exclude each other. NAMUR or non-NAMUR and overfill or dry-run
          // each pick one, and density monitoring allows none of them.
          if (("ProofAssist_Max_P1_FaultCurrentMax") == arg.ValueToCheck)
            b = (!isNamur && (SwingP4Functions.MinMaxSwitchMode.OverfillProtection == mode));
          if (("ProofAssist_Min_P1_FaultCurrentMax") == arg.ValueToCheck)
            b = (!isNamur && (mode == SwingP4Functions.MinMaxSwitchMode.DryRunProtection));
          if ("ProofAssist_Max_P1_Namur_CurrentValueUncovered" == arg.ValueToCheck)
            b = (isNamur && (SwingP4Functions.MinMaxSwitchMode.OverfillProtection == mode));
          if (("ProofAssist_Min_P1_Namur_CurrentValueCovered") == arg.ValueToCheck)
            b = (isNamur && (mode == SwingP4Functions.MinMaxSwitchMode.DryRunProtection));
          // The false page is always allowed as a target from the mode page.
          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = true;

          break;
        case "ProofAssist_Pin":
          // After the PIN page, the raw setting is tested instead of GetMinMaxSwitchMode, and only
          // the non-NAMUR fault-current pages are offered.
          if (("ProofAssist_Max_P1_FaultCurrentMax") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 1;
          if (("ProofAssist_Min_P1_FaultCurrentMax") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 0;
          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = true;
          break;
        case "ProofAssist_Max_P1_FaultCurrentMax":
          if (("ProofAssist_Max_P1_FaultCurrentMin") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt != 1;
          break;
        case "ProofAssist_Max_P1_FaultCurrentMin":
          // Moving from fault current min to the uncovered page also requires setting 1. The Min
          // path does not repeat this test.
          if (("ProofAssist_Max_P1_CurrentValueUncovered") == arg.ValueToCheck)
            b = ((arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt == 1) && (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 1));

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt != 1);
          break;
        case "ProofAssist_Max_P1_CurrentValueUncovered":
          if (("ProofAssist_Max_P1_CurrentValueCovered") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Max_P1_CurrentValueCovered":
          if (("ProofAssist_Max_P1_CurrentValueUncovered2") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Max_P1_CurrentValueUncovered2":
          // The non-NAMUR P1 sequences end at the finish page. The NAMUR ones below end at the
          // tester decision page.
          if (("ProofAssist_FinishInfo") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt != 1);
          break;
        case "ProofAssist_Min_P1_FaultCurrentMax":
          if (("ProofAssist_Min_P1_FaultCurrentMin") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P1_FaultCurrentMin":
          if (("ProofAssist_Min_P1_CurrentValueCovered") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt == 1);

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P1_CurrentValueCovered":
          if (("ProofAssist_Min_P1_CurrentValueUncovered") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P1_CurrentValueUncovered":
          if (("ProofAssist_Min_P1_CurrentValueCovered2") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P1_CurrentValueCovered2":
          if (("ProofAssist_FinishInfo") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueCovered2Check").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueCovered2Check").ValueInt != 1;
          break;
        // The NAMUR P1 pages follow the same check-box rules under their own page names.
        case "ProofAssist_Max_P1_Namur_CurrentValueUncovered":
          if (("ProofAssist_Max_P1_Namur_CurrentValueCovered") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Max_P1_Namur_CurrentValueCovered":
          if (("ProofAssist_Max_P1_Namur_CurrentValueUncovered2") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Max_P1_Namur_CurrentValueUncovered2":
          if (("ProofAssist_TesterDecision") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt != 1);
          break;
        case "ProofAssist_Min_P1_Namur_CurrentValueCovered":
          if (("ProofAssist_Min_P1_Namur_CurrentValueUncovered") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P1_Namur_CurrentValueUncovered":
          if (("ProofAssist_Min_P1_Namur_CurrentValueCovered2") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P1_Namur_CurrentValueCovered2":
          if (("ProofAssist_TesterDecision") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueCovered2Check").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCovered2Check").ValueInt != 1);
          break;

      }
      return b;
    }

		//1.1
		[DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite für Prüfung 1 betreten wird.")]
		private bool ProofAssistBranchActionMode1_Rtc(DtmMethodArgument arg)
		{
			// Switching-output P1 offers no PIN page and tests the raw switch setting to choose
			// the first page.
			bool b = false;
			switch (arg.WizardData.Name)
			{
				case "ProofAssist_Mode":
					if (("ProofAssist_Max_P1_Rtc_SwitchingStateUncovered") == arg.ValueToCheck)
						b = arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 1;
					if (("ProofAssist_Min_P1_Rtc_SwitchingStateCovered") == arg.ValueToCheck)
						b = arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 0;
					if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
						b = true;

					break;
				case "ProofAssist_Max_P1_Rtc_SwitchingStateUncovered":// Rechteck
					if (("ProofAssist_Max_P1_Rtc_SwitchingStateCovered") == arg.ValueToCheck)
						b = arg.Variables.GetVariable("ProofAssist_SwitchingStateUncoveredCheck").ValueInt == 1;

					if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
						b = (arg.Variables.GetVariable("ProofAssist_SwitchingStateUncoveredCheck").ValueInt != 1);
					break;
				case "ProofAssist_Max_P1_Rtc_SwitchingStateCovered": // Dreieck
					if (("ProofAssist_Max_P1_Rtc_SwitchingStateUncovered2") == arg.ValueToCheck)
						b = arg.Variables.GetVariable("ProofAssist_SwitchingStateCoveredCheck").ValueInt == 1;

					if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
						b = (arg.Variables.GetVariable("ProofAssist_SwitchingStateCoveredCheck").ValueInt != 1);
					break;
				case "ProofAssist_Max_P1_Rtc_SwitchingStateUncovered2":// rechteck
					if (("ProofAssist_FinishInfo") == arg.ValueToCheck)
						b = arg.Variables.GetVariable("ProofAssist_SwitchingStateUncovered2Check").ValueInt == 1;

					if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
						b = (arg.Variables.GetVariable("ProofAssist_SwitchingStateUncovered2Check").ValueInt != 1);
					break;

				case "ProofAssist_Min_P1_Rtc_SwitchingStateCovered":
					if (("ProofAssist_Min_P1_Rtc_SwitchingStateUncovered") == arg.ValueToCheck)
						b = arg.Variables.GetVariable("ProofAssist_SwitchingStateCoveredCheck").ValueInt == 1;

					if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
						b = (arg.Variables.GetVariable("ProofAssist_SwitchingStateCoveredCheck").ValueInt != 1);
					break;
				case "ProofAssist_Min_P1_Rtc_SwitchingStateUncovered":
					if (("ProofAssist_Min_P1_Rtc_SwitchingStateCovered2") == arg.ValueToCheck)
						b = arg.Variables.GetVariable("ProofAssist_SwitchingStateUncoveredCheck").ValueInt == 1;

					if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
						b = (arg.Variables.GetVariable("ProofAssist_SwitchingStateUncoveredCheck").ValueInt != 1);
					break;
				case "ProofAssist_Min_P1_Rtc_SwitchingStateCovered2":
					if (("ProofAssist_FinishInfo") == arg.ValueToCheck)
						b = arg.Variables.GetVariable("ProofAssist_SwitchingStateCovered2Check").ValueInt == 1;

					if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
						b = arg.Variables.GetVariable("ProofAssist_SwitchingStateCovered2Check").ValueInt != 1;
					break;
			}
			return b;
		}


		//1.2
		[DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite für Prüfung 3 betreten wird.")]
    private bool ProofAssistBranchActionMode3(DtmMethodArgument arg)
    {
      // P3 has no PIN page and no fault-current pages. It goes straight from the mode page to the
      // first current page.
      bool b = false;
      switch (arg.WizardData.Name)
      {
        case "ProofAssist_Mode":
          bool isNamur = IsElectronicsVariantNamur(arg);
          SwingP4Functions.MinMaxSwitchMode mode = GetMinMaxSwitchMode(arg);
          if (("ProofAssist_Max_P3_CurrentValueUncovered") == arg.ValueToCheck)
            b = (!isNamur && (SwingP4Functions.MinMaxSwitchMode.OverfillProtection == mode));
          if (("ProofAssist_Min_P3_CurrentValueCovered") == arg.ValueToCheck)
            b = (!isNamur && (mode == SwingP4Functions.MinMaxSwitchMode.DryRunProtection));

          if ("ProofAssist_Max_P3_Namur_CurrentValueUncovered" == arg.ValueToCheck)
            b = (isNamur && (SwingP4Functions.MinMaxSwitchMode.OverfillProtection == mode));
          if (("ProofAssist_Min_P3_Namur_CurrentValueCovered") == arg.ValueToCheck)
            b = (isNamur && (mode == SwingP4Functions.MinMaxSwitchMode.DryRunProtection));
          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = true;
          break;
        case "ProofAssist_Max_P3_CurrentValueUncovered":
          // The Vegator page sits between the two current checks and is guarded by
          // ProofAssist_VegatorCheck.
          if (("ProofAssist_Max_P3_CheckVegator") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Max_P3_CheckVegator":
          if (("ProofAssist_Max_P3_CurrentValueUncovered2") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_VegatorCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_VegatorCheck").ValueInt != 1);
          break;
        case "ProofAssist_Max_P3_CurrentValueUncovered2":
          // Every P3 sequence, NAMUR or not, ends at the tester decision page.
          if (("ProofAssist_TesterDecision") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt != 1);
          break;
        case "ProofAssist_Min_P3_CurrentValueCovered":
          if (("ProofAssist_Min_P3_CheckVegator") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P3_CheckVegator":
          if (("ProofAssist_Min_P3_CurrentValueCovered2") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_VegatorCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_VegatorCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P3_CurrentValueCovered2":
          if (("ProofAssist_TesterDecision") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueCovered2Check").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCovered2Check").ValueInt != 1);
          break;

        case "ProofAssist_Max_P3_Namur_CurrentValueUncovered":
          if (("ProofAssist_Max_P3_Namur_CheckVegator") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Max_P3_Namur_CheckVegator":
          if (("ProofAssist_Max_P3_Namur_CurrentValueUncovered2") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_VegatorCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_VegatorCheck").ValueInt != 1);
          break;
        case "ProofAssist_Max_P3_Namur_CurrentValueUncovered2":
          if (("ProofAssist_TesterDecision") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt != 1);
          break;
        case "ProofAssist_Min_P3_Namur_CurrentValueCovered":
          if (("ProofAssist_Min_P3_Namur_CheckVegator") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P3_Namur_CheckVegator":
          if (("ProofAssist_Min_P3_Namur_CurrentValueCovered2") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_VegatorCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_VegatorCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P3_Namur_CurrentValueCovered2":
          if (("ProofAssist_TesterDecision") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_CurrentValueCovered2Check").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCovered2Check").ValueInt != 1);
          break;

      }
      return b;
    }
    //Prüfung 2 mit Schaltausgang
    [DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite für Prüfung 2 betreten wird.")]
    private bool ProofAssistBranchActionMode2_Rtc(DtmMethodArgument arg)
    {
      // The PIN page is offered from the mode page, as in P1. The PIN page then repeats the
      // first-page choice on the raw switch setting.
      bool b = false;

      switch (arg.WizardData.Name)
      {
        case "ProofAssist_Mode":
          if (("ProofAssist_Pin") == arg.ValueToCheck)
            b = (SilDeviceLocked(arg) || DeviceLockedForVerify(arg)) || DeviceLockedNonSil(arg);
          if (("ProofAssist_Max_P2_Rtc_SwitchingStateUncovered") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 1;

          if (("ProofAssist_Min_P2_Rtc_SwitchingStateCovered") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 0;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = true;
          break;
        case "ProofAssist_Pin":
          if (("ProofAssist_Max_P2_Rtc_SwitchingStateUncovered") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 1;

          if (("ProofAssist_Min_P2_Rtc_SwitchingStateCovered") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt == 0;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = true;
          break;
        case "ProofAssist_Max_P2_Rtc_SwitchingStateUncovered":
          // The middle page is a switching-value page with its own Checked variable.
          if (("ProofAssist_Max_P2_Rtc_SwitchingValueCovered") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_SwitchingStateUncoveredCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_SwitchingStateUncoveredCheck").ValueInt != 1);
          break;

        case "ProofAssist_Max_P2_Rtc_SwitchingValueCovered":
          if (("ProofAssist_Max_P2_Rtc_SwitchingStateUncovered2") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_SwitchingValueCoveredChecked").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_SwitchingValueCoveredChecked").ValueInt != 1);
          break;
        case "ProofAssist_Max_P2_Rtc_SwitchingStateUncovered2":
          if (("ProofAssist_FinishInfo") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_SwitchingStateUncovered2Check").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_SwitchingStateUncovered2Check").ValueInt != 1);
          break;

        case "ProofAssist_Min_P2_Rtc_SwitchingStateCovered":
          if (("ProofAssist_Min_P2_Rtc_SwitchingValueUncovered") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_SwitchingStateCoveredCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_SwitchingStateCoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P2_Rtc_SwitchingValueUncovered":
          if (("ProofAssist_Min_P2_Rtc_SwitchingStateCovered2") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_SwitchingValueUncoveredChecked").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_SwitchingValueUncoveredChecked").ValueInt != 1);
          break;
        case "ProofAssist_Min_P2_Rtc_SwitchingStateCovered2":
          if (("ProofAssist_FinishInfo") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_SwitchingStateCovered2Check").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_SwitchingStateCovered2Check").ValueInt != 1);
          break;
      }
      return b;
    }
    //Prüfung 2 mit und ohne Namur
    [DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite für Prüfung 3 betreten wird.")]
    private bool ProofAssistBranchActionMode2(DtmMethodArgument arg)
    {
      bool b = false;
      // Unlike the other branch functions, the family and mode are read once before the switch,
      // because both the mode page and the PIN page need them.
      bool isNamur = IsElectronicsVariantNamur(arg);
      SwingP4Functions.MinMaxSwitchMode mode = GetMinMaxSwitchMode(arg);

      switch (arg.WizardData.Name)
      {
        case "ProofAssist_Mode":
          if (("ProofAssist_Pin") == arg.ValueToCheck)
            b = (SilDeviceLocked(arg) || DeviceLockedForVerify(arg)) || DeviceLockedNonSil(arg);
          if (("ProofAssist_Max_P2_FaultCurrentMax") == arg.ValueToCheck)
            b = (!isNamur && (SwingP4Functions.MinMaxSwitchMode.OverfillProtection == mode));
          if (("ProofAssist_Min_P2_FaultCurrentMax") == arg.ValueToCheck)
            b = (!isNamur && (mode == SwingP4Functions.MinMaxSwitchMode.DryRunProtection));
          if (("ProofAssist_Max_P2_Namur_OutputValueCovered") == arg.ValueToCheck)
            b = (isNamur && (SwingP4Functions.MinMaxSwitchMode.OverfillProtection == mode));
          if (("ProofAssist_Min_P2_Namur_OutputValueUncovered") == arg.ValueToCheck)
            b = (isNamur && (mode == SwingP4Functions.MinMaxSwitchMode.DryRunProtection));
          // Here the false page is allowed only while the fork reports covered, unlike in the
          // other modes.
          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("CoverageState_CoverageState").ValueInt == 1); //Covered
          break;
        case "ProofAssist_Pin":
          // The PIN page offers the same four first pages as the mode page, NAMUR pages included.
          if (("ProofAssist_Max_P2_FaultCurrentMax") == arg.ValueToCheck)
            b = (!isNamur && (SwingP4Functions.MinMaxSwitchMode.OverfillProtection == mode));
          if (("ProofAssist_Min_P2_FaultCurrentMax") == arg.ValueToCheck)
            b = (!isNamur && (mode == SwingP4Functions.MinMaxSwitchMode.DryRunProtection));
          if (("ProofAssist_Max_P2_Namur_OutputValueCovered") == arg.ValueToCheck)
            b = (isNamur && (SwingP4Functions.MinMaxSwitchMode.OverfillProtection == mode));
          if (("ProofAssist_Min_P2_Namur_OutputValueUncovered") == arg.ValueToCheck)
            b = (isNamur && (mode == SwingP4Functions.MinMaxSwitchMode.DryRunProtection));

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = true;
          break;
        case "ProofAssist_Max_P2_FaultCurrentMax":
          if (("ProofAssist_Max_P2_FaultCurrentMin") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt != 1);
          break;
        case "ProofAssist_Max_P2_FaultCurrentMin":
          if (("ProofAssist_Max_P2_CurrentValueUncovered") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt == 1);

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt != 1;
          break;
        case "ProofAssist_Max_P2_CurrentValueUncovered":
          if (("ProofAssist_Max_P2_OutputValueCovered") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt == 1);

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt != 1);

          break;
        case "ProofAssist_Max_P2_OutputValueCovered":
          if (("ProofAssist_Max_P2_CurrentValueUncovered2") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_OutputCoveredCheck").ValueInt == 1);

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_OutputCoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Max_P2_CurrentValueUncovered2":
          // Both the non-NAMUR and the NAMUR P2 sequences end at the finish page, unlike P3.
          if (("ProofAssist_FinishInfo") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt == 1);

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt != 1);
          break;

        case "ProofAssist_Min_P2_FaultCurrentMax":
          if (("ProofAssist_Min_P2_FaultCurrentMin") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt == 1;

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P2_FaultCurrentMin":
          if (("ProofAssist_Min_P2_CurrentValueCovered") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt == 1);

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt != 1;
          break;
        case "ProofAssist_Min_P2_CurrentValueCovered":
          if (("ProofAssist_Min_P2_OutputValueUncovered") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt == 1);

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P2_OutputValueUncovered":
          if (("ProofAssist_Min_P2_CurrentValueCovered2") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_OutputUncoveredCheck").ValueInt == 1);

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_OutputUncoveredCheck").ValueInt != 1);
          break;

        case "ProofAssist_Min_P2_CurrentValueCovered2":
          if (("ProofAssist_FinishInfo") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCovered2Check").ValueInt == 1);

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCovered2Check").ValueInt != 1);
          break;

        // In the NAMUR Max sequence the two output checks come first, followed by the second
        // current check.
        case "ProofAssist_Max_P2_Namur_OutputValueCovered":
          if (("ProofAssist_Max_P2_Namur_OutputValueUncovered") == arg.ValueToCheck)
            b = arg.Variables.GetVariable("ProofAssist_OutputCoveredCheck").ValueInt == 1;
          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_OutputCoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Max_P2_Namur_OutputValueUncovered":
          if (("ProofAssist_Max_P2_Namur_CurrentValueUncovered2") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_OutputUncoveredCheck").ValueInt == 1);

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_OutputUncoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Max_P2_Namur_CurrentValueUncovered2":
          if (("ProofAssist_FinishInfo") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt == 1);

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt != 1);
          break;
        case "ProofAssist_Min_P2_Namur_OutputValueUncovered":
          if (("ProofAssist_Min_P2_Namur_OutputValueCovered") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_OutputUncoveredCheck").ValueInt == 1);

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_OutputUncoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P2_Namur_OutputValueCovered":
          if (("ProofAssist_Min_P2_Namur_CurrentValueCovered2") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_OutputCoveredCheck").ValueInt == 1);

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_OutputCoveredCheck").ValueInt != 1);
          break;
        case "ProofAssist_Min_P2_Namur_CurrentValueCovered2":
          if (("ProofAssist_FinishInfo") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCovered2Check").ValueInt == 1);

          if (("ProofAssist_ProofTestFalse") == arg.ValueToCheck)
            b = (arg.Variables.GetVariable("ProofAssist_CurrentValueCovered2Check").ValueInt != 1);
          break;

      }
      return b;
    }
    /// <summary>
    /// Each next-button function enables Next once its check variable is non-zero. The branch
    /// functions then need the value 1 to continue and send any other non-zero value to the false
    /// page.
    /// </summary>
    [DtmFunction("Next-Button im Assistenten für die Seite 'Zulassungen des Geräts bestätigen' freigeben"), UsedVariables(new string[1] { "ProofAssist_ApprovalMode" }), UsedFunctions(new string[0] { })]
    public bool AssistantNextButtonEnabled_ProofAssistApprovalMode(DtmMethodArgument arg)
    {
      return (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt != 0);
    }

    /// <summary>
    /// Gates the identify page on ProofAssist_BlinkingCheck, the same variable
    /// ProofAssistBranchAction tests for 1 when it leaves that page.
    /// </summary>
    [DtmFunction("Next-Button im Assistenten für die Seite 'Identifikation des verbundenen Sensors' freigeben"), UsedVariables(new string[1] { "ProofAssist_BlinkingCheck" }), UsedFunctions(new string[0] { })]
    public bool AssistantNextButtonEnabled_ProofAssistDeviceIdentify(DtmMethodArgument arg)
    {
      return (arg.Variables.GetVariable("ProofAssist_BlinkingCheck").ValueInt != 0);
    }

    [DtmFunction("Next-Button im Assistenten auf Seite 'ProofAssist_CheckVegator' freigeben"), UsedVariables(new string[1] { "ProofAssist_VegatorCheck" }), UsedFunctions(new string[0] { })]
    public bool AssistantNextButtonEnabled_ProofAssistCheckVegator(DtmMethodArgument arg)
    {
      return (arg.Variables.GetVariable("ProofAssist_VegatorCheck").ValueInt != 0);
    }

    [DtmFunction("Next-Button im Assistenten auf Seite 'ProofAssist_CurrentValueCovered' freigeben"), UsedVariables(new string[1] { "ProofAssist_CurrentValueCoveredCheck" }), UsedFunctions(new string[0] { })]
    public bool AssistantNextButtonEnabled_ProofAssistCurrentValueCovered(DtmMethodArgument arg)
    {
      return (arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt != 0);
    }

    [DtmFunction("Next-Button im Assistenten auf Seite 'ProofAssist_CurrentValueCovered' freigeben"), UsedVariables(new string[1] { "ProofAssist_CurrentValueCovered2Check" }), UsedFunctions(new string[0] { })]
    public bool AssistantNextButtonEnabled_ProofAssistCurrentValueCovered2(DtmMethodArgument arg)
    {
      return (arg.Variables.GetVariable("ProofAssist_CurrentValueCovered2Check").ValueInt != 0);
    }

    [DtmFunction("Next-Button im Assistenten auf Seite 'ProofAssist_CurrentValueUncovered' freigeben"), UsedVariables(new string[1] { "ProofAssist_CurrentValueUncovered2Check" }), UsedFunctions(new string[0] { })]
    public bool AssistantNextButtonEnabled_ProofAssistCurrentValueUncovered2(DtmMethodArgument arg)
    {
      return (arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt != 0);
    }

    [DtmFunction("Next-Button im Assistenten auf Seite 'ProofAssist_OutputValueUncovered' freigeben"), UsedVariables(new string[1] { "ProofAssist_OutputUncoveredCheck" }), UsedFunctions(new string[0] { })]
    public bool AssistantNextButtonEnabled_ProofAssistOutputValueUncovered(DtmMethodArgument arg)
    {
      return (arg.Variables.GetVariable("ProofAssist_OutputUncoveredCheck").ValueInt != 0);
    }

    [DtmFunction("Next-Button im Assistenten auf Seite 'ProofAssist_OutputValueCovered' freigeben"), UsedVariables(new string[1] { "ProofAssist_OutputCoveredCheck" }), UsedFunctions(new string[0] { })]
    public bool AssistantNextButtonEnabled_ProofAssistOutputValueCovered(DtmMethodArgument arg)
    {
      return (arg.Variables.GetVariable("ProofAssist_OutputCoveredCheck").ValueInt != 0);
    }

		[DtmFunction("Next-Button im Assistenten auf Seite 'ProofAssistSwitchingStateCovered' freigeben"), UsedVariables(new string[1] { "ProofAssist_SwitchingStateCoveredCheck" }), UsedFunctions(new string[0] { })]
		public bool AssistantNextButtonEnabled_ProofAssistSwitchingStateCovered(DtmMethodArgument arg)
		{
			return (arg.Variables.GetVariable("ProofAssist_SwitchingStateCoveredCheck").ValueInt != 0);
		}

		[DtmFunction("Next-Button im Assistenten auf Seite 'ProofAssistSwitchingStateUncovered' freigeben"), UsedVariables(new string[1] { "ProofAssist_SwitchingStateUncoveredCheck" }), UsedFunctions(new string[0] { })]
		public bool AssistantNextButtonEnabled_ProofAssistSwitchingStateUncovered(DtmMethodArgument arg)
		{
			return (arg.Variables.GetVariable("ProofAssist_SwitchingStateUncoveredCheck").ValueInt != 0);
		}

		[DtmFunction("Next-Button im Assistenten auf Seite 'ProofAssistSwitchingValueCovered' freigeben"), UsedVariables(new string[1] { "ProofAssist_SwitchingValueCoveredChecked" }), UsedFunctions(new string[0] { })]
		public bool AssistantNextButtonEnabled_ProofAssistSwitchingValueCovered(DtmMethodArgument arg)
		{
			return (arg.Variables.GetVariable("ProofAssist_SwitchingValueCoveredChecked").ValueInt != 0);
		}

		[DtmFunction("Next-Button im Assistenten auf Seite 'ProofAssistSwitchingValueUncovered' freigeben"), UsedVariables(new string[1] { "ProofAssist_SwitchingValueUncoveredChecked" }), UsedFunctions(new string[0] { })]
		public bool AssistantNextButtonEnabled_ProofAssistSwitchingValueUncovered(DtmMethodArgument arg)
		{
			return (arg.Variables.GetVariable("ProofAssist_SwitchingValueUncoveredChecked").ValueInt != 0);
		}

		[DtmFunction("Next-Button im Assistenten auf Seite zur Überprüfung der Sicherheitsfunktion mit dem Magneten freigeben"), UsedVariables(new string[1] { "ProofAssist_MagnetCheck" }), UsedFunctions(new string[0] { })]
    public bool AssistantNextButtonEnabled_ProofAssistCheckMagnet(DtmMethodArgument arg)
    {
      return (arg.Variables.GetVariable("ProofAssist_MagnetCheck").ValueInt != 0);
    }

    /// <summary>
    /// Ignores proofAssistData and resets the assistant variables, so no earlier run is resumed.
    /// </summary>
    [DtmFunction("Gespeicherte Informationen für den Wiederholungstest auslesen"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "ProofAssistVariablesSetToDefault" })]
    public override void ProofAssistReadWorkInProgressData(DtmMethodArgument arg, string proofAssistData)
    {
      //nichts von DEVCDI lesen
      ProofAssistVariablesSetToDefault(arg);
    }

    [DtmFunction("Parametername für Status Parameteränderungsspeicher"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override string ParamModifStorageStatus()
    {
      return "ParameterModificationStorageStatus1_CurrentParameterModificationId";
    }


    /// <summary>
    /// Clears the check boxes and text fields of the proof-test pages with direct ValueInt and
    /// ValueStr assignments.
    /// </summary>
    private void ProofAssistVariablesSetToDefault(DtmMethodArgument arg)
    {
      arg.Variables.GetVariable("ProofAssist_BlinkingCheck").ValueInt = 0;
      arg.Variables.GetVariable("ProofAssist_BlinkingStartedCheck").ValueInt = 0;
			// The blinking value is reset as well, so a new run does not begin with the LED ring
			// still blinking.
			arg.Variables.GetVariable("ProofAssist_BlinkingValue").ValueInt = 0; //muss auch wieder auf 0 Blinken
      arg.Variables.GetVariable("ProofAssist_VisualInspectionCheck").ValueInt = 0;
      arg.Variables.GetVariable("ProofAssist_Pin").ValueStr = "";

      // The current, fault-current and output check variables are set to 0, which disables the
      // next button on their pages.
      arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt = 0;
      arg.Variables.GetVariable("ProofAssist_CurrentValueCovered2Check").ValueInt = 0;
      arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt = 0;
      arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxSimulationChecked").ValueInt = 0;
		   arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt = 0;
      arg.Variables.GetVariable("ProofAssist_FaultCurrentMinSimulationChecked").ValueInt = 0;
      arg.Variables.GetVariable("ProofAssist_OutputCoveredCheck").ValueInt = 0;
      arg.Variables.GetVariable("ProofAssist_OutputCoveredSimulationChecked").ValueInt = 0;
      arg.Variables.GetVariable("ProofAssist_OutputUncoveredCheck").ValueInt = 0;
      arg.Variables.GetVariable("ProofAssist_OutputUncoveredSimulationChecked").ValueInt = 0;
      arg.Variables.GetVariable("ProofAssist_TesterDecisionCheck").ValueInt = 0;

      arg.Variables.GetVariable("ProofAssist_Note").ValueStr = "";
      arg.Variables.GetVariable("ProofAssist_Remarks").ValueStr = "";

    }

    #region SIL Funktionen
    /// <summary>
    /// Walks three pages in order: string identity, serial-number identity and safety parameters.
    /// Each page moves on when its check is 1 and otherwise allows only the function-test-false
    /// page.
    /// </summary>
    [DtmFunction("Verzweigung SIL Verify&Lock"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override bool BranchActionSilVerifyAndLock(DtmMethodArgument arg)
    {
      bool result = false;
      if (arg.WizardData != null)
      {
        switch (arg.WizardData.Name)
        {
          case "SetupAssist_StringIdentical":
            if (("SetupAssist_SnrIdentical") == arg.ValueToCheck)
              result = (arg.Variables.GetVariable("SetupAssist_StringCheck").ValueInt == 1);
            if (("SetupAssist_FunctionTestFalse") == arg.ValueToCheck)
              result = (arg.Variables.GetVariable("SetupAssist_StringCheck").ValueInt != 1);
            break;
          case "SetupAssist_SnrIdentical":
            if (("SetupAssist_VerifySafetyParams") == arg.ValueToCheck)
              result = (arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt == 1);
            if (("SetupAssist_FunctionTestFalse") == arg.ValueToCheck)
              result = (arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt != 1);
            break;

          case "SetupAssist_VerifySafetyParams":
            if (("SilLock_Finish") == arg.ValueToCheck)
              result = (arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt == 1);
            if (("SetupAssist_FunctionTestFalse") == arg.ValueToCheck)
              result = (arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt != 1);
            break;
        }
      }
      return result;
    }

    [DtmFunction("Text für die Meldung beim Abbrechen des Assistenten"), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public string SetupAssistCancelPageLabel(DtmMethodArgument arg)
    {
      return "EditorA_sId_210916_162008";
    }

    /// <summary>
    /// Formats the dictionary text with the service record path from the start options, passed to
    /// Text as a second argument.
    /// </summary>
    [DtmFunction(""), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public string SetupAssistDocumentationNoteLabel(DtmMethodArgument arg)
    {
      string retVal = string.Empty;

      string defaultPath = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
      retVal = arg.Dictionary.Text("EditorA_sId_210331_110253", defaultPath);

      return retVal;
    }

    [DtmFunction(""), UsedVariables(new string[0] { }), UsedFunctions(new string[0] { })]
    public override void SetupAssistVariablesSetToDefault(DtmMethodArgument arg, bool startAssist)
    {
      // The check boxes are only cleared when the assistant starts. The text fields are cleared on
      // every call.
      if (startAssist)
      {
        arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt = 0;
        arg.Variables.GetVariable("SetupAssist_StringCheck").ValueInt = 0;
        arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt = 0;
        arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt = 0;
      }
      arg.Variables.GetVariable("SetupAssist_PictureInfo").ValueStr = "";
      arg.Variables.GetVariable("SetupAssist_Note").ValueStr = "";
      arg.Variables.GetVariable("SetupAssist_Location").ValueStr = "";
    }

    /// <summary>
    /// Handles the setup assistant's branches: device identification, the application choice by
    /// output mode, and the optional start of the SIL lock for approved devices.
    /// </summary>
    [DtmFunction("Ablauf des Inbetriebnahmeassistenten"), UsedVariables(new string[3] { "ProofAssist_BlinkingCheck", "ConfigurationOutputMode_Mode", "ApprovalSil" }), UsedFunctions(new string[0] { })]
    public bool BranchActionSetupAssistent(DtmMethodArgument arg)
    {
      bool result = false;
      if (arg.WizardData != null)
      {
        switch (arg.WizardData.Name)
        {
          case "SetupAssist_DeviceIdentify":
            // The unlock page is offered when the device is locked in any of the three ways,
            // independent of the blinking check.
            if (("SetupAssist_Unlock") == arg.ValueToCheck)
              result = (SilDeviceLocked(arg) || DeviceLockedForVerify(arg)) || DeviceLockedNonSil(arg);

            if (("SetupAssist_MeasLoop") == arg.ValueToCheck)
              result = (arg.Variables.GetVariable("ProofAssist_BlinkingCheck").ValueInt == 1);

            if (("SetupAssist_FunctionTestFalse") == arg.ValueToCheck)
              result = (arg.Variables.GetVariable("ProofAssist_BlinkingCheck").ValueInt != 1);

            break;
          case "SetupAssist_Application":
            // Mode 3 leads to the operation-mode page and mode 2 to the frequency adjustment page.
            // Other modes offer neither.
            if (("SetupAssist_OperationMode") == arg.ValueToCheck)
              result = (arg.Variables.GetVariable("ConfigurationOutputMode_Mode").ValueInt == 3); //Min/MaxSwitch
            if (("SetupAssist_AdjustmentFrequency") == arg.ValueToCheck)
              result = (arg.Variables.GetVariable("ConfigurationOutputMode_Mode").ValueInt == 2); //Density
            break;

          case "SetupAssist_AdjustmentFrequency":
            // The lock sequence is offered only for SIL-approved devices. Finishing is always
            // allowed.
            if (("SilLockStart") == arg.ValueToCheck)
              result = arg.Variables.GetVariable("ApprovalSil").ValueInt != 0;
            if (("SetupAssist_Finish") == arg.ValueToCheck)
              result = true;
            break;
          case "SetupAssist_DensityMode":
            if (("SilLockStart") == arg.ValueToCheck)
              result = arg.Variables.GetVariable("ApprovalSil").ValueInt != 0;
            if (("SetupAssist_Finish") == arg.ValueToCheck)
              result = true;
            break;
          // From the lock target page, only finishing is allowed.
          case "SilLockTarget":
            if (("SetupAssist_Finish") == arg.ValueToCheck)
              result = true;
            break;
        }
      }
      return result;
    }

    /// <summary>
    /// Resets the blinking variables of the identify page before the setup assistant starts. The
    /// two check variables are written with SetOnlineValue and the blink value by direct
    /// assignment.
    /// </summary>
    [DtmFunction("Vorbelegung der Parameter für die Inbetriebnahme"), UsedVariables(new string[2] { "ProofAssist_BlinkingStartedCheck", "ProofAssist_BlinkingCheck" }), UsedFunctions(new string[0] { })]
    public void PrePageStartSetupP4Assistent(DtmMethodArgument arg)
    {
      //Probeassistent Initialisieren
      arg.Variables.GetVariable("ProofAssist_BlinkingStartedCheck").SetOnlineValue(0); //noch nicht aktiv
      arg.Variables.GetVariable("ProofAssist_BlinkingCheck").SetOnlineValue(0); //noch nicht gestartett
      arg.Variables.GetVariable("ProofAssist_BlinkingValue").ValueInt = 0; //noch nicht gestartett
    }
    #endregion

    /// <summary>
    /// range is built into the variable names, so it has to be 1 to 5. Example: selection 0 with
    /// red 255, green 128 and blue 0 returns 128 for rgbColour "green".
    /// </summary>
    [DtmFunction("Farbe für die Anzeige zurückgeben"), UsedVariables(new string[20]
    {
      "ColourSelectionFrequencyRange1_ColourSelection", "ColourSelectionFrequencyRange2_ColourSelection", "ColourSelectionFrequencyRange3_ColourSelection", "ColourSelectionFrequencyRange4_ColourSelection", "ColourSelectionFrequencyRange5_ColourSelection",
      "ColourRgbValueFrequencyRange1_Red", "ColourRgbValueFrequencyRange1_Green", "ColourRgbValueFrequencyRange1_Blue",
      "ColourRgbValueFrequencyRange2_Red", "ColourRgbValueFrequencyRange2_Green", "ColourRgbValueFrequencyRange2_Blue",
      "ColourRgbValueFrequencyRange3_Red", "ColourRgbValueFrequencyRange3_Green", "ColourRgbValueFrequencyRange3_Blue",
      "ColourRgbValueFrequencyRange4_Red", "ColourRgbValueFrequencyRange4_Green", "ColourRgbValueFrequencyRange4_Blue",
      "ColourRgbValueFrequencyRange5_Red", "ColourRgbValueFrequencyRange5_Green", "ColourRgbValueFrequencyRange5_Blue",
    }), UsedFunctions(new string[0] { })]
    public override int GetRangeColour(DtmMethodArgument arg, int range, string rgbColour)
    {
      // An unknown colour selection returns white, 255 per channel.
      int red = 255;
      int green = 255;
      int blue = 255;
      int iPercentColor = arg.Variables.GetVariable("ColourSelectionFrequencyRange" + range + "_ColourSelection").ValueInt;
      //bitte einlesen der Funktion LedColorSelectionLightingType(int iPercentColor)
      switch (iPercentColor)
      {
        // Selection 0 uses the user's own RGB values. Selections 1 to 7 come from the shared
        // colour table.
        case 0:
          //Benutzer kann Farben selber definieren
          red = arg.Variables.GetVariable("ColourRgbValueFrequencyRange" + range + "_Red").ValueInt;
          green = arg.Variables.GetVariable("ColourRgbValueFrequencyRange" + range + "_Green").ValueInt;
          blue = arg.Variables.GetVariable("ColourRgbValueFrequencyRange" + range + "_Blue").ValueInt;
          break;
        case 1:
        case 3:
        case 4:
        case 5:
        case 6:
        case 7:
        case 2:
          red = GetColourSelectionListColour(iPercentColor, "red");
          green = GetColourSelectionListColour(iPercentColor, "green");
          blue = GetColourSelectionListColour(iPercentColor, "blue");
          break;
      }
      switch (rgbColour)
      {
        case "red":
          return red;
        case "green":
          return green;
        case "blue":
          return blue;
        default:
          // Any other channel name returns red.
          return red;
      }
    }

    [DtmFunction("Seite Bereich nur anzeigen, wenn mindestens 1 Bereich ausgewählt ist"), UsedVariables(new string[1] { "GlobalSignalisationStyleCurrentOutput_SignalisationStyle" }), UsedFunctions(new string[0] { })]
    public override bool DisplayArea1Visible(DtmMethodArgument arg)
    {
      // The count key is zero-based, so area 1 shows for every non-negative key and area 5 only
      // for key 4.
      return arg.Variables.GetVariable("GlobalSignalisationStyleNumRanges_SignalisationStyle").ValueInt >= 0;
    }

    [DtmFunction("Seite Bereich nur anzeigen, wenn mindestens 2 Bereiche ausgewählt ist"), UsedVariables(new string[1] { "GlobalSignalisationStyleCurrentOutput_SignalisationStyle" }), UsedFunctions(new string[0] { })]
    public override bool DisplayArea2Visible(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("GlobalSignalisationStyleNumRanges_SignalisationStyle").ValueInt >= 1;
    }

    [DtmFunction("Seite Bereich nur anzeigen, wenn mindestens 3 Bereiche ausgewählt ist"), UsedVariables(new string[1] { "GlobalSignalisationStyleCurrentOutput_SignalisationStyle" }), UsedFunctions(new string[0] { })]
    public override bool DisplayArea3Visible(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("GlobalSignalisationStyleNumRanges_SignalisationStyle").ValueInt >= 2;
    }

    [DtmFunction("Seite Bereich nur anzeigen, wenn mindestens 4 Bereiche ausgewählt ist"), UsedVariables(new string[1] { "GlobalSignalisationStyleCurrentOutput_SignalisationStyle" }), UsedFunctions(new string[0] { })]
    public override bool DisplayArea4Visible(DtmMethodArgument arg)
    {
      return arg.Variables.GetVariable("GlobalSignalisationStyleNumRanges_SignalisationStyle").ValueInt >= 3;
    }

    [DtmFunction("Seite Bereich nur anzeigen, wenn mindestens 5 Bereiche ausgewählt ist"), UsedVariables(new string[1] { "GlobalSignalisationStyleCurrentOutput_SignalisationStyle" }), UsedFunctions(new string[0] { })]
    public override bool DisplayArea5Visible(DtmMethodArgument arg)
    {
      // Area 5 uses == 4 where the others use >=. The two are equivalent while the key stays
      // within the 0 to 4 of SignalisationStyleNumRangesList.
      return arg.Variables.GetVariable("GlobalSignalisationStyleNumRanges_SignalisationStyle").ValueInt == 4;
    }

    [DtmFunction("Anwendungseinstellung nur bei HART"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "MinMaxSwitchSettingV76Visible" })]
    public int ConfigurationOutputMode_Mode_UpDownloadException(DtmMethodArgument arg)
    {
      // This returns 0 for variants 76 and 90 and 1 for every other variant.
      return MinMaxSwitchSettingV76Visible(arg) ? 0 : 1;
    }

    [DtmFunction("Anwendungseinstellung nur bei HART"), UsedVariables(new string[0] { }), UsedFunctions(new string[1] { "MinMaxSwitchSettingV76Visible" })]
    public int DisplayPage_UpDownloadException(DtmMethodArgument arg)
    {
      // NAMUR variant 75 has no display page and returns 1. All other variants return 0.
      return DisplayPageVisible(arg) ? 0 : 1;
    }
    #endregion
  }
}
