/*
 * Builds display strings for the settings of the measured-value (trend) storage and the echo curve
 * storage, and copies the PC clock and time-zone data into device variables. Every string method
 * except the XML one follows the same path. It fetches the P3Functions object for
 * arg.Context.FunctionNameSpace, asks it for device-specific parameter names, reads those
 * variables from arg.Variables, and combines dictionary texts, unit names and formatted numbers.
 * The trigger texts share one step: a one-bit mask made from the triggered-value index goes to
 * TrendRecordedValuesFormatInfo, and its result sets the number format. The bool methods write
 * variables and return true, and the last method returns a Modbus register XML document marked for
 * reading.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3Functions : DtmMethodsBase
    {
        #region TrendRecordedValuesFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Aufzeichnungszeitraum der Messwertspeicher-Einstellungen")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameTrendRecordFirstTimeS", "GetParNameTrendRecordLastTimeS" })]
        public string DeviceTrendDateValueFunction(DtmMethodArgument arg)
        {
            // The explicit cast throws InvalidCastException if the object found for this function
            // namespace is not a P3Functions. The parameter-name getters are called on that object
            // rather than on this instance, so a namespace can resolve to its own parameter names.
            P3Functions This = (P3Functions)GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // "---" is only a starting value, because both branches below overwrite it.
            string Value = "---";
            long first_time = 0;
            long last_time = 0;

            // get parameter names
            string FirstRecordName = This.GetParNameTrendRecordFirstTimeS();
            string LastRecordName = This.GetParNameTrendRecordLastTimeS();

            // get variables
            first_time = arg.Variables.GetVariable(FirstRecordName).ValueLong;
            // Both timestamps are read as longs, and their difference is taken as a number of
            // seconds.
            last_time = arg.Variables.GetVariable(LastRecordName).ValueLong;

            // The 64-bit difference is cast to int before the check below, because the TimeSpan
            // constructor used next takes its seconds as an int.
            int diff = (int)(last_time - first_time);
            
            // A zero or negative span, for example when both timestamps are equal, yields an empty
            // string rather than "0d 0h 0min 0sec ".
            if (diff > 0)
            {
                // TimeSpan normalises the seconds into days, hours, minutes and seconds. For
                // example, diff = 90061 gives 1 day, 1 hour, 1 minute and 1 second.
                var ts = new TimeSpan(0, 0, 0, diff, 0);

                // The text keeps a trailing space. With the 90061 example it reads "1d 1h 1min
                // 1sec ".
                Value = ts.Days.ToString() + "d " + ts.Hours.ToString() + "h " + ts.Minutes.ToString() + "min " + ts.Seconds.ToString() + "sec ";
            }
            else
            {
                Value = "";
            }

            return Value;
        }

        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Auflistung der aufgezeichneten Messwerte für den Messwertspeicher")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameTrendRecordedValues", "GetTrendRecordedValuesNames" })]
        public string TrendRecordedValuesFunction(DtmMethodArgument arg)
        {
            // The stored value is read as an int and passed on. Turning it into text is left
            // wholly to GetTrendRecordedValuesNames.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // get parameter names
            string TrendRecordedValuesName = This.GetParNameTrendRecordedValues();
            // get variables
            int TrendRecordedValues = arg.Variables.GetVariable(TrendRecordedValuesName).ValueInt;

            // The second argument is false, and arg is passed so that the helper can reach the
            // same variables and dictionary.
            string result = This.GetTrendRecordedValuesNames(TrendRecordedValues, false, arg);

            return result;
        }

        #endregion

        #region TrendRecordedTriggerValueFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Aufzeichnungsmodus für den Messwertspeicher")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameTrendTriggeredValue" })]
        public string TrendRecordedTriggerValueValueFunction(DtmMethodArgument arg)
        {
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // get parameter names
            string TrendRecordedMeasurementName = This.GetParNameTrendTriggeredValue();

            // The value is formatted by the shared documentation helper, so this text follows
            // whatever formatting that helper gives the variable.
            string result = DocumentationUtil.FormattedVariableValue(TrendRecordedMeasurementName, arg);

            return result;
        }
        #endregion

        #region TrendRecordedSampleTimeValuesFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Aufzeichnungsraster für den Messwertspeicher")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameTrendRecordMode", "GetParNameTrendSampleTimeMs" })]
        public string TrendRecordedSampleTimeValuesFunction(DtmMethodArgument arg)
        {
            // The dictionary text "2245" set below is the default. It is kept for any record mode
            // other than 0, 1 or 2.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // get parameter names
            string TrendRecordModeName = This.GetParNameTrendRecordMode();
            string TrendRecordSampleTimeName = This.GetParNameTrendSampleTimeMs();
            // get variables

            string result = arg.Dictionary.Text("2245");

            // Record modes 0 and 2 show the sample time, and mode 1 shows the default text. Modes
            // 0 and 2 share identical code.
            switch (arg.Variables.GetVariable(TrendRecordModeName).ValueInt)
            {
                case 0:
                    // If the documentation helper gives no text for the sample time, the raw value
                    // is shown instead, divided by 1000. For example, 2500 becomes "2.5 s".
                    result = DocumentationUtil.FormattedVariableValue(TrendRecordSampleTimeName, arg);
                    // ToString("0.0") rounds to one decimal and uses the current culture's decimal
                    // separator, so a German culture prints "2,5 s".
                    if (result == "") result = (arg.Variables.GetVariable(TrendRecordSampleTimeName).ValueDbl / 1000.0).ToString("0.0") + " s";
                    break;
                case 1:
                    result = arg.Dictionary.Text("2245");
                    break;
                case 2:
                    result = DocumentationUtil.FormattedVariableValue(TrendRecordSampleTimeName, arg);
                    // This is the same fallback as in mode 0: an empty formatted value is replaced
                    // by the raw value divided by 1000, with one decimal.
                    if (result == "") result = (arg.Variables.GetVariable(TrendRecordSampleTimeName).ValueDbl / 1000.0).ToString("0.0") + " s";
                    break;
            }

            return result;
        }
        #endregion

        #region TrendRecordedValueDifferenceValuesFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Bei Messwertdifferenz für den Messwertspeicher")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameTrendRecordMode", "GetParNameTrendTriggeredValue", "GetParNameTrendValueDifference", "TrendRecordedValuesFormatInfo" })]
        public string TrendRecordedValueDifferenceValuesFunction(DtmMethodArgument arg)
        {
            // The start value is the dictionary text "2245". It is replaced only when the record
            // mode read below is 1 or 2.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // get parameter names
            string TrendRecordModeName = This.GetParNameTrendRecordMode();
            string TrendTriggerName = This.GetParNameTrendTriggeredValue();
            // The trigger unit is read from the fixed variable name "TrendTriggerUnit", not
            // through a getter like the other three names.
            string TrendTriggerValueName = This.GetParNameTrendValueDifference();

            // get variables
            string TrendUnitName = "TrendTriggerUnit";

            string result = arg.Dictionary.Text("2245");

            // The unit table chosen for this device type maps the unit code stored in the variable
            // to its display text.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

            string unit = unitList.Unit(arg.Variables.GetVariable(TrendUnitName).ValueInt);

            // Exactly one bit is set, at the position given by the triggered-value index. For
            // example, index 3 gives 0x08. C# masks a uint shift count to its low five bits, so
            // index 33 gives 0x02.
            uint flag = ((uint)0x01) << arg.Variables.GetVariable(TrendTriggerName).ValueInt;
            // The returned int is passed to GetFormatedValue as the decimal-point rule for the
            // difference value. It is computed before the mode check, so it is computed even when
            // the default text is returned.
            int lDecimalPointRole = This.TrendRecordedValuesFormatInfo(arg, flag, arg.Variables.GetVariable(TrendUnitName).ValueInt);

            // Only positive record modes replace the default text. Because of this guard, zero and
            // negative modes keep "2245".
            if (arg.Variables.GetVariable(TrendRecordModeName).ValueInt > 0)
            {
                switch (arg.Variables.GetVariable(TrendRecordModeName).ValueInt)
                {
                    case 0:
                        result = arg.Dictionary.Text("2245");
                        break;

                    case 1:
                        // The difference value is formatted with the decimal rule derived above,
                        // then a space and the unit text are appended.
                        result = This.GetFormatedValue(arg.Variables.GetVariable(TrendTriggerValueName).ValueDbl, lDecimalPointRole) + " " + unit;
                        break;
                    case 2:
                        // Mode 2 builds the same value-and-unit text as mode 1.
                        result = This.GetFormatedValue(arg.Variables.GetVariable(TrendTriggerValueName).ValueDbl, lDecimalPointRole) + " " + unit;
                        break;
                }

            }

            return result;
        }
        #endregion

        #region TrendRecordedStartTriggerValueFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Startbedingungen für den Messwertspeicher")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameTrendStartTrigger", "GetParNameTrendStartTriggerCondition", "GetParNameTrendStartTriggerValue", "GetParNameTrendTriggeredValue", "TrendRecordedValuesFormatInfo" })]
        public string TrendRecordedStartTriggerValueFunction(DtmMethodArgument arg)
        {
            // The start condition text comes from three device parameters (trigger, condition,
            // value) plus the measured value they refer to.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            string TrendStartName = This.GetParNameTrendStartTrigger();
            string TrendStartFilterName = This.GetParNameTrendStartTriggerCondition();
            string TrendStartTriggerName = This.GetParNameTrendStartTriggerValue();
            string TrendMeasurementName = This.GetParNameTrendTriggeredValue();

            // get variables
            string TrendUnitName = "TrendTriggerUnit";

            // The triggered measurement is formatted once as text for the condition helper. Its
            // raw int is used again below to build the bit mask.
            string TrendMeasurementValue = DocumentationUtil.FormattedVariableValue(TrendMeasurementName, arg);
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = unitList.Unit(arg.Variables.GetVariable(TrendUnitName).ValueInt);

            // This is the same one-bit mask as in the value-difference text: bit n is set for
            // triggered-value index n.
            uint flag = ((uint)0x01) << arg.Variables.GetVariable(TrendMeasurementName).ValueInt;
            int lDecimalPointRole = This.TrendRecordedValuesFormatInfo(arg, flag, arg.Variables.GetVariable(TrendUnitName).ValueInt);

            // The condition helper receives the three parameter names, the unit, the formatted
            // measurement and the decimal rule, and builds the final text on its own.
            string result = This.TriggerCondition_ParameterName_Value_Unit(arg, TrendStartName, TrendStartFilterName, TrendStartTriggerName, unit, TrendMeasurementValue, lDecimalPointRole);

            return result;
        }

        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Stoppbedingungen für den Messwertspeicher")]
        [UsedVariables(new string[] { "TrendTriggerUnit" })]
        [UsedFunctions(new string[] { "GetParNameTrendStopTrigger", "GetParNameTrendStopTriggerCondition", "GetParNameTrendStopTriggerValue", "GetParNameTrendTriggeredValue", "TrendRecordedValuesFormatInfo", "TriggerCondition_ParameterName_Value_Unit" })]
        public string TrendRecordedStopTriggerValueFunction(DtmMethodArgument arg)
        {
            // This mirrors the start-condition method step for step, using the stop trigger, stop
            // condition and stop value parameters instead.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            string TrendStopName = This.GetParNameTrendStopTrigger();
            string TrendStopFilterName = This.GetParNameTrendStopTriggerCondition();
            string TrendStopTriggerName = This.GetParNameTrendStopTriggerValue();
            string TrendMeasurementName = This.GetParNameTrendTriggeredValue();

            // get variables
            string TrendUnitName = "TrendTriggerUnit";

            // The measurement is shown as formatted text, and the unit and decimal rule are taken
            // from the same "TrendTriggerUnit" variable as for the start condition.
            string TrendMeasurementValue = DocumentationUtil.FormattedVariableValue(TrendMeasurementName, arg);
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = unitList.Unit(arg.Variables.GetVariable(TrendUnitName).ValueInt);

            // The triggered-value index selects one bit of the mask, as in the start-condition
            // text.
            uint flag = ((uint)0x01) << arg.Variables.GetVariable(TrendMeasurementName).ValueInt;
            int lDecimalPointRole = This.TrendRecordedValuesFormatInfo(arg, flag, arg.Variables.GetVariable(TrendUnitName).ValueInt);

            // The helper gets the stop parameter names in the same argument order as the start
            // method passes its start names.
            string result = This.TriggerCondition_ParameterName_Value_Unit(arg, TrendStopName, TrendStopFilterName, TrendStopTriggerName, unit, TrendMeasurementValue, lDecimalPointRole);

            return result;
        }

        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Aufzeichnung stoppen für den Messwertspeicher")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameTrendStopMemoryFull" })]
        public string TrendRecordedStopMemoryFullValueFunction(DtmMethodArgument arg)
        {
            // The memory-full stop flag is read as an int and mapped to one of two dictionary
            // texts.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            string TrendMeasurementName = This.GetParNameTrendStopMemoryFull();

            string result = "";

            // Only the value 1 selects text "5253". Every other value, including 0 and
            // out-of-range codes, shows "2245".
            result = arg.Variables.GetVariable(TrendMeasurementName).ValueInt == 1 ? arg.Dictionary.Text("5253") : arg.Dictionary.Text("2245");

            return result;
        }
        #endregion

        #region PostEditBurstMode
        /// <summary>
        /// This Function evaluates if one or more burst messages are activated
        /// </summary>
        [DtmFunction("Ist min. eine Burst Message eingeschaltet?")]
        [UsedVariables(new string[] { "HartBurst_ModeState", "HartBurstModeControl_Msg0_BurstModeControlCode",
                                     "HartBurstModeControl_Msg1_BurstModeControlCode",
                                     "HartBurstModeControl_Msg2_BurstModeControlCode"})]
        [UsedFunctions(new string[] { })]
        public bool PostEditBurstModeState(DtmMethodArgument arg)
        {
            // Only the first message's control code is checked for existence. The other two are
            // then read without a null check.
            if (arg.Variables.GetVariable("HartBurstModeControl_Msg0_BurstModeControlCode") != null)
            {
                // The mode state is set to 1 if any of the three burst control codes equals 1, and
                // to 0 otherwise. The result is written with SetOnlineValue, not SetOfflineValue.
                arg.Variables.GetVariable("HartBurst_ModeState").SetOnlineValue((arg.Variables.GetVariable("HartBurstModeControl_Msg0_BurstModeControlCode").ValueInt == 1) ||
                    (arg.Variables.GetVariable("HartBurstModeControl_Msg1_BurstModeControlCode").ValueInt == 1) ||
                    (arg.Variables.GetVariable("HartBurstModeControl_Msg2_BurstModeControlCode").ValueInt == 1) ? 1 : 0);
            }
            // True is returned even when the first control code variable is missing and nothing
            // was written.
            return true;
        }
        #endregion

        #region EchoStorageStatusValueFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Aktueller Status der Echokurvenspeicher-Einstellungen")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameEchoStorageActivationStatus", "GetParNameEchoStorageNumberRecordedEchoCurve", "GetParNameEchoStorageStartTrigger" })]
        public string EchoStorageStatusValueFunction(DtmMethodArgument arg)
        {
            // The status text depends on the activation state, on how many echo curves are
            // recorded, and on the start trigger.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // get parameter names
            string EchoStorageActivationStatusName = This.GetParNameEchoStorageActivationStatus();
            string EchoStorageNumberRecordedEchoCurveName = This.GetParNameEchoStorageNumberRecordedEchoCurve();
            string EchoStorageStartTriggerName = This.GetParNameEchoStorageStartTrigger();
            // get variables
            string result = "---";

            int activation_state = 0;
            int used_storage = 0;

            activation_state = arg.Variables.GetVariable(EchoStorageActivationStatusName).ValueInt;
            used_storage = arg.Variables.GetVariable(EchoStorageNumberRecordedEchoCurveName).ValueInt;

            // State 0 maps to text "sId_63". State 1 maps to text "2838", and text "3878" is
            // appended only when no curve is recorded yet and the start trigger equals 1.
            switch (activation_state)
            {
                case 0:
                    result = arg.Dictionary.Text("sId_63");
                    break;
                case 1:
                    // For example, activation 1 with 0 stored curves and start trigger 1 gives the
                    // two texts joined by a space. With 2 stored curves, only "2838" is shown.
                    if (used_storage == 0 && arg.Variables.GetVariable(EchoStorageStartTriggerName).ValueInt == 1)
                        result = arg.Dictionary.Text("2838") + " " + arg.Dictionary.Text("3878");
                    else
                        result = arg.Dictionary.Text("2838");
                    break;
            }

            return result;
        }
        #endregion

        #region EchoStorageUsageValueFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Aktuelle Speichernutzung der Echokurvenspeicher-Einstellungen")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameEchoStorageNumberRecordedEchoCurve" })]
        public string EchoStorageUsageValueFunction(DtmMethodArgument arg)
        {
            // The usage is always shown against a fixed capacity, because the storage size is not
            // read from the device.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // get parameter names
            string EchoStorageNumberRecordedEchoCurveName = This.GetParNameEchoStorageNumberRecordedEchoCurve();
            // get variables
            string result = "---";

            int used_storage = 0;
            // The capacity used for display is fixed at 10 curves.
            long storage_size = 10; // assumption for eco curve number

            used_storage = arg.Variables.GetVariable(EchoStorageNumberRecordedEchoCurveName).ValueInt;

            // For example, 4 recorded curves give "4 / 10". Values above 10 or below 0 are printed
            // as they are, with no clamping.
            result = used_storage.ToString() + " / " + storage_size.ToString();

            return result;
        }

        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Speichernutzung (Progress) für den Echokurvenspeicher")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameEchoStorageNumberRecordedEchoCurve" })]
        public string EchoStorageProgressValueFunction(DtmMethodArgument arg)
        {
            // The same count as in the usage text is turned into a whole percentage for a progress
            // display.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // get parameter names
            string EchoStorageNumberRecordedEchoCurveName = This.GetParNameEchoStorageNumberRecordedEchoCurve();
            // get variables
            int progress = 0;
            int used_storage = 0;
            long storage_size = 0;

            used_storage = arg.Variables.GetVariable(EchoStorageNumberRecordedEchoCurveName).ValueInt;
            // The capacity is again fixed at 10, so the guard below is always true in this code.
            storage_size = 10; // assumption for eco curve number

            if (storage_size > 0)
                progress = (int)Math.Ceiling(used_storage / (double)storage_size * 100);
            // The percentage is clamped to 0..100. For example, 11 curves would give 110 and are
            // shown as 100, and a negative count is shown as 0.
            if (progress > 100)
                progress = 100;
            if (progress < 0)
                progress = 0;

            return progress.ToString();
        }
        #endregion

        #region EchoStorageMaxPeriodValueFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Maximale Aufzeichnungsdauer der Echokurvenspeicher-Einstellungen")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameEchoStorageSampleTimes", "GetParNameEchoStorageNumberRecordedEchoCurve", "GetParNameEchoStorageRecordMode" })]
        public string EchoStorageMaxPeriodValueFunction(DtmMethodArgument arg)
        {
            // The maximum recording time is estimated from the sample interval and the fixed
            // capacity of 10 curves.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // get parameter names
            string EchoStorageSampleTimeName = This.GetParNameEchoStorageSampleTimes();
            string EchoStorageRecordModeName = This.GetParNameEchoStorageRecordMode();
            // get variables
            string result = "---";

            long sample_time = 0;
            long storage_size = 10; // assumption for eco curve number

            // The sample time is read as a whole number, and the TimeSpan below treats it as
            // seconds.
            sample_time = arg.Variables.GetVariable(EchoStorageSampleTimeName).ValueLong;

            // The capacity minus one, so 9, multiplies the sample time. For example, 60 gives 540
            // seconds, which is "0d 0h 9min 0sec ".
            int period = (int)(sample_time * (storage_size - 1));

            // A non-positive period, or record mode 1, gives an empty string instead of a
            // duration.
            if ((period > 0) && (arg.Variables.GetVariable(EchoStorageRecordModeName).ValueInt != 1))
            {
                // The TimeSpan splits the period into day, hour, minute and second fields for the
                // text below.
                var ts = new TimeSpan(0, 0, 0, period, 0);

                result = ts.Days.ToString() + "d " + ts.Hours.ToString() + "h " + ts.Minutes.ToString() + "min " + ts.Seconds.ToString() + "sec ";
            }
            else
            {
                result = "";
            }


            return result;
        }
        #endregion

        #region EchoStorageDateValueFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Aufzeichnungszeitraum der Echokurvenspeicher-Einstellungen")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameEchoStorageFirstEchoCurveTimes", "GetParNameEchoStorageLastEchoCurveTimes" })]
        public string EchoStorageDateValueFunction(DtmMethodArgument arg)
        {
            // This works like the trend recording period text, but uses the timestamps of the
            // first and last echo curves.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            string Value = "---";
            long first_time = 0;
            long last_time = 0;

            // get parameter names
            string FirstRecordName = This.GetParNameEchoStorageFirstEchoCurveTimes();
            string LastRecordName = This.GetParNameEchoStorageLastEchoCurveTimes();

            // get variables
            first_time = arg.Variables.GetVariable(FirstRecordName).ValueLong;
            last_time = arg.Variables.GetVariable(LastRecordName).ValueLong;

            // The 64-bit difference is cast to int in seconds before the check below, because the
            // TimeSpan constructor takes an int.
            int diff = (int)(last_time - first_time);

            // A zero or negative span gives an empty string. A positive span is split into days,
            // hours, minutes and seconds, as in the trend version.
            if (diff > 0)
            {
                var ts = new TimeSpan(0, 0, 0, diff, 0);

                Value = ts.Days.ToString() + "d " + ts.Hours.ToString() + "h " + ts.Minutes.ToString() + "min " + ts.Seconds.ToString() + "sec ";
            }
            else
            {
                Value = "";
            }

            return Value;
        }
        #endregion

        #region EchoStorageTriggerValueValueFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Aufzeichnungsmodus für den Echokurvenspeicher")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameEchoStorageTriggeredValue" })]
        public string EchoStorageTriggerValueValueFunction(DtmMethodArgument arg)
        {
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // get parameter names
            string EchoStorageTriggerValueName = This.GetParNameEchoStorageTriggeredValue();

            // The triggered-value parameter is shown exactly as the documentation helper formats
            // it, with no further mapping.
            string result = DocumentationUtil.FormattedVariableValue(EchoStorageTriggerValueName, arg);

            return result;
        }
        #endregion

        #region EchoStorageSampleTimeValuesFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Aufzeichnungsraster für den Echokurvenspeicher")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameEchoStorageRecordMode", "GetParNameEchoStorageSampleTimes" })]
        public string EchoStorageSampleTimeValuesFunction(DtmMethodArgument arg)
        {
            // This follows the trend sample-time method with the echo parameters. The one
            // difference is the fallback below.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // get parameter names
            string EchoStorageRecordModeName = This.GetParNameEchoStorageRecordMode();
            string EchoStorageRecordTimeName = This.GetParNameEchoStorageSampleTimes();
            // get variables

            string result = arg.Dictionary.Text("2245");

            // Modes 0 and 2 show the sample time, mode 1 and any other value keep dictionary text
            // "2245".
            switch (arg.Variables.GetVariable(EchoStorageRecordModeName).ValueInt)
            {
                case 0:
                    result = DocumentationUtil.FormattedVariableValue(EchoStorageRecordTimeName, arg);
                    // The fallback shows the raw value without dividing by 1000, unlike the trend
                    // version. For example, 2.5 gives "2.5 s" in the current culture's format.
                    if (result == "") result = (arg.Variables.GetVariable(EchoStorageRecordTimeName).ValueDbl).ToString("0.0") + " s";
                    break;
                case 1:
                    result = arg.Dictionary.Text("2245");
                    break;
                case 2:
                    result = DocumentationUtil.FormattedVariableValue(EchoStorageRecordTimeName, arg);
                    // This is the same fallback as in mode 0.
                    if (result == "") result = (arg.Variables.GetVariable(EchoStorageRecordTimeName).ValueDbl).ToString("0.0") + " s";
                    break;
            }

            return result;
        }
        #endregion

        #region EchoStorageValueDifferenceValuesFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Bei Messwertdifferenz für den Echokurvenspeicher")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameEchoStorageRecordMode", "GetParNameEchoStorageTriggeredValue", "GetParNameEchoStorageValueDifference", "TrendRecordedValuesFormatInfo" })]
        public string EchoStorageValueDifferenceValuesFunction(DtmMethodArgument arg)
        {
            // This follows the trend value-difference text, with one more rule: triggered value 2
            // suppresses the number.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // get parameter names
            string EchoStorageRecordModeName = This.GetParNameEchoStorageRecordMode();
            string EchoStorageTriggerName = This.GetParNameEchoStorageTriggeredValue();
            string EchoStorageTriggerValueName = This.GetParNameEchoStorageValueDifference();

            // get variables
            string EchoStorageUnitName = "EchoStorage_TriggerUnit";

            string result = arg.Dictionary.Text("2245");

            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

            string unit = unitList.Unit(arg.Variables.GetVariable(EchoStorageUnitName).ValueInt);

            // Bit n of the mask is set for triggered-value index n, and the mask is passed on to
            // the shared trend format helper.
            uint flag = ((uint)0x01) << arg.Variables.GetVariable(EchoStorageTriggerName).ValueInt;
            int lDecimalPointRole = This.TrendRecordedValuesFormatInfo(arg, flag, arg.Variables.GetVariable(EchoStorageUnitName).ValueInt);

            // Only positive record modes can replace the default dictionary text.
            if (arg.Variables.GetVariable(EchoStorageRecordModeName).ValueInt > 0)
            {
                switch (arg.Variables.GetVariable(EchoStorageRecordModeName).ValueInt)
                {
                    case 0:
                        result = arg.Dictionary.Text("2245");
                        break;
                    case 1:
                        // When triggered value 2 is selected, the default text is kept even in
                        // mode 1. Any other trigger shows the formatted difference with its unit.
                        if (arg.Variables.GetVariable(EchoStorageTriggerName).ValueInt == 2)
                            result = arg.Dictionary.Text("2245");
                        else
                            result = This.GetFormatedValue(arg.Variables.GetVariable(EchoStorageTriggerValueName).ValueDbl, lDecimalPointRole) + " " + unit;
                        break;
                    case 2:
                        // Mode 2 applies the same triggered-value-2 rule as mode 1.
                        if (arg.Variables.GetVariable(EchoStorageTriggerName).ValueInt == 2)
                            result = arg.Dictionary.Text("2245");
                        else
                            result = This.GetFormatedValue(arg.Variables.GetVariable(EchoStorageTriggerValueName).ValueDbl, lDecimalPointRole) + " " + unit;
                        break;
                }

            }

            return result;
        }
        #endregion

        #region EchoStorageStatusMessageFailureValuesFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Basierend auf Ereignisse: Statusmeldung Ausfall für den Echokurvenspeicher")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameEchoStorageEventTrigger", "GetParNameEchoStorageTriggeredValue" })]
        public string EchoStorageStatusMessageFailureValuesFunction(DtmMethodArgument arg)
        {
            // The failure status text is shown only for event-based recording, which is triggered
            // value 2 here.
            P3Functions DtmFunctions = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            string ParNameEventTrigger = DtmFunctions.GetParNameEchoStorageEventTrigger();
            string ParNameTrendTriggeredValue = DtmFunctions.GetParNameEchoStorageTriggeredValue();

            string result = arg.Dictionary.Text("2245");

            // Any other triggered value leaves dictionary text "2245".
            if (arg.Variables.GetVariable(ParNameTrendTriggeredValue).ValueInt == 2)
            {
                // Event trigger codes 0 and 2 select text "6312", and the maintenance method uses
                // 1 and 2, so code 2 marks both texts.
                switch (arg.Variables.GetVariable(ParNameEventTrigger).ValueInt)
                {
                    case 0:
                    case 2:
                        result = arg.Dictionary.Text("6312");
                        break;
                }
            }

            return result;
        }
        #endregion

        #region EchoStorageStatusMessageMaintenanceValuesFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Basierend auf Ereignisse: Statusmeldung Wartungsbedarf für den Echokurvenspeicher")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameEchoStorageEventTrigger", "GetParNameEchoStorageTriggeredValue" })]
        public string EchoStorageStatusMessageMaintenanceValuesFunction(DtmMethodArgument arg)
        {
            // This mirrors the failure text, but event trigger codes 1 and 2 select text "6312".
            P3Functions DtmFunctions = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            string ParNameEventTrigger = DtmFunctions.GetParNameEchoStorageEventTrigger();
            string ParNameTrendTriggeredValue = DtmFunctions.GetParNameEchoStorageTriggeredValue();

            string result = arg.Dictionary.Text("2245");

            // As in the failure text, only triggered value 2 leads to checking the event trigger.
            if (arg.Variables.GetVariable(ParNameTrendTriggeredValue).ValueInt == 2)
            {
                switch (arg.Variables.GetVariable(ParNameEventTrigger).ValueInt)
                {
                    case 1:
                    case 2:
                        result = arg.Dictionary.Text("6312");
                        break;
                }
            }

            return result;
        }
        #endregion

        #region EchoStorageStartTriggerValueFunction
        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Startbedingungen für den Echokurvenspeicher")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameEchoStorageStartTrigger", "GetParNameEchoStorageStartTriggerCondition", "GetParNameEchoStorageStartTriggerValue", "GetParNameEchoStorageTriggeredValue", "TrendRecordedValuesFormatInfo" })]
        public string EchoStorageStartTriggerValueFunction(DtmMethodArgument arg)
        {
            // This mirrors the trend start-condition text, using the echo start trigger, condition
            // and value parameters.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            string EchoStorageStartName = This.GetParNameEchoStorageStartTrigger();
            string EchoStorageStartFilterName = This.GetParNameEchoStorageStartTriggerCondition();
            string EchoStorageStartTriggerName = This.GetParNameEchoStorageStartTriggerValue();
            string EchoStorageMeasurementName = This.GetParNameEchoStorageTriggeredValue();

            // get variables
            string EchoStorageUnitName = "EchoStorage_TriggerUnit";

            string EchoStorageMeasurementValue = DocumentationUtil.FormattedVariableValue(EchoStorageMeasurementName, arg);
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = unitList.Unit(arg.Variables.GetVariable(EchoStorageUnitName).ValueInt);

            // Bit n is set for triggered-value index n. The resulting decimal rule and the unit
            // are passed on to the shared condition helper.
            uint flag = ((uint)0x01) << arg.Variables.GetVariable(EchoStorageMeasurementName).ValueInt;
            int lDecimalPointRole = This.TrendRecordedValuesFormatInfo(arg, flag, arg.Variables.GetVariable(EchoStorageUnitName).ValueInt);

            // The helper builds the whole condition text from the parameter names, the unit, the
            // formatted measurement and the decimal rule.
            string result = This.TriggerCondition_ParameterName_Value_Unit(arg, EchoStorageStartName, EchoStorageStartFilterName, EchoStorageStartTriggerName, unit, EchoStorageMeasurementValue, lDecimalPointRole);

            return result;
        }

        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Stoppbedingungen für den Echokurvenspeicher")]
        [UsedVariables(new string[] { "TrendTriggerUnit" })]
        [UsedFunctions(new string[] { "GetParNameEchoStorageStopTrigger", "GetParNameEchoStorageStopTriggerCondition", "GetParNameEchoStorageStopTriggerValue", "GetParNameEchoStorageTriggeredValue", "TrendRecordedValuesFormatInfo", "TriggerCondition_ParameterName_Value_Unit" })]
        public string EchoStorageStopTriggerValueFunction(DtmMethodArgument arg)
        {
            // This mirrors the echo start-condition method, using the echo stop parameters.
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            string EchoStorageStopName = This.GetParNameEchoStorageStopTrigger();
            string EchoStorageStopFilterName = This.GetParNameEchoStorageStopTriggerCondition();
            string EchoStorageStopTriggerName = This.GetParNameEchoStorageStopTriggerValue();
            string EchoStorageMeasurementName = This.GetParNameEchoStorageTriggeredValue();

            // get variables
            string EchoStorageUnitName = "EchoStorage_TriggerUnit";

            string EchoStorageMeasurementValue = DocumentationUtil.FormattedVariableValue(EchoStorageMeasurementName, arg);
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // The unit comes from "EchoStorage_TriggerUnit", so start and stop texts use the same
            // unit.
            string unit = unitList.Unit(arg.Variables.GetVariable(EchoStorageUnitName).ValueInt);

            uint flag = ((uint)0x01) << arg.Variables.GetVariable(EchoStorageMeasurementName).ValueInt;
            int lDecimalPointRole = This.TrendRecordedValuesFormatInfo(arg, flag, arg.Variables.GetVariable(EchoStorageUnitName).ValueInt);

            // The stop names are passed in the same argument order as the start names.
            string result = This.TriggerCondition_ParameterName_Value_Unit(arg, EchoStorageStopName, EchoStorageStopFilterName, EchoStorageStopTriggerName, unit, EchoStorageMeasurementValue, lDecimalPointRole);

            return result;
        }

        /// <summary>
        /// Function to generate the Text of the Value
        /// </summary>
        [DtmFunction("Aufzeichnung stoppen für den Echokurvenspeicher")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { "GetParNameEchoStorageStopMemoryFull" })]
        public string EchoStorageStopMemoryFullValueFunction(DtmMethodArgument arg)
        {
            P3Functions This = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            string EchoStorgeName = This.GetParNameEchoStorageStopMemoryFull();

            string result = "";

            // A value of 1 selects text "5253". Any other value selects "2245".
            result = arg.Variables.GetVariable(EchoStorgeName).ValueInt == 1 ? arg.Dictionary.Text("5253") : arg.Dictionary.Text("2245");

            return result;
        }
        #endregion

        #region RealTimeClockGetPcTime
        /// <summary>
        /// This function gets the PC time
        /// </summary>
        [DtmFunction("Die Uhrzeit und Infos zur Zeitzone u. Sommerzeit vom PC übernehmen")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { })]
        public override bool RealTimeClockGetPcTime(DtmMethodArgument arg)
        {
            // DateTime.Now is local wall-clock time. Subtracting a DateTime for 1970-01-01 with
            // unspecified kind gives local seconds, not UTC seconds. For example, one day after
            // that point in local time gives 86400.
            DateTime currentDate = DateTime.Now;           
            // The cast to long drops the fractional seconds. The same value goes to both
            // RealTimeClockDate and RealTimeClockTime.
            arg.Variables.GetVariable("RealTimeClockDate").SetOfflineValue((long)currentDate.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
            arg.Variables.GetVariable("RealTimeClockTime").SetOfflineValue((long)currentDate.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
            // Only these device types also get a weekday. It is computed by the P3AuraFunctions
            // object for this namespace, and the cast throws if that object has another type.
            if (IsAura(arg.Context.DeviceTypeId) || IsAirG2(arg.Context.DeviceTypeId) )
            {
                P3AuraFunctions This = (P3AuraFunctions)P3AuraFunctions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                // The weekday comes from the same currentDate snapshot, so it matches the date and
                // time written above.
                arg.Variables.GetVariable ("Time_WeekDay").SetOfflineValue( This.GetCurrentWeekDay(currentDate));
            }
            return true; 
        }

        /// <summary>
        /// This function gets the PC time
        /// </summary>
        [DtmFunction("Die Uhrzeit und Infos zur Zeitzone u. Sommerzeit vom PC übernehmen")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { })]
        public bool RealTimeClockGetPcTimeApl(DtmMethodArgument arg)
        {
            // Like the override above, this writes the local date and time, and it also writes the
            // PC's time-zone and daylight-saving settings.
            DateTime currentDate = DateTime.Now;

            arg.Variables.GetVariable("RealTimeClockDate").SetOfflineValue((long)currentDate.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
            arg.Variables.GetVariable("RealTimeClockTime").SetOfflineValue((long)currentDate.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);

            TimeZoneInfo localTimeZone = TimeZoneInfo.Local;
            // BaseUtcOffset ignores daylight saving. For example, UTC+1 gives 60 minutes, and this
            // value is passed to GetTimeZone and also stored directly.
            arg.Variables.GetVariable("TimeZoneList_Zone").SetOfflineValue(GetTimeZone((int)localTimeZone.BaseUtcOffset.TotalMinutes));
            arg.Variables.GetVariable("TimeZone_Offset").SetOfflineValue((int)localTimeZone.BaseUtcOffset.TotalMinutes);
            // The enable flag is 1 or 0. If it is 0, the daylight-saving variables below are left
            // unchanged.
            arg.Variables.GetVariable("DaylightSaving_Enabled").SetOfflineValue(localTimeZone.SupportsDaylightSavingTime ? 1 : 0);

            if (localTimeZone.SupportsDaylightSavingTime)
            {
                TimeZoneInfo.AdjustmentRule[] adjustmentRules = localTimeZone.GetAdjustmentRules();
                // Only the first adjustment rule whose end lies after the current time is used.
                // The break at the end stops the loop there.
                foreach (TimeZoneInfo.AdjustmentRule adjustRule in adjustmentRules)
                {
                    if (adjustRule.DateEnd > DateTime.Now)
                    {
                        // DaylightDelta is stored in minutes. For example, a one-hour shift gives
                        // 60.
                        arg.Variables.GetVariable("DaylightSaving_Offset").SetOfflineValue((int)adjustRule.DaylightDelta.TotalMinutes);

                        arg.Variables.GetVariable("DaylightSavingStart_Month").SetOfflineValue(adjustRule.DaylightTransitionStart.Month);
                        // TransitionTime.Week is the week within the month, and a value of 5 means
                        // the last such weekday.
                        arg.Variables.GetVariable("DaylightSavingStart_WeekDayInMonth").SetOfflineValue(adjustRule.DaylightTransitionStart.Week);
                        // This stores the weekday of the transition, taken from
                        // TransitionTime.DayOfWeek.
                        arg.Variables.GetVariable("DaylightSavingStart_WeekDay").SetOfflineValue((int)adjustRule.DaylightTransitionStart.DayOfWeek);
                        arg.Variables.GetVariable("DaylightSavingStart_Hour").SetOfflineValue(adjustRule.DaylightTransitionStart.TimeOfDay.Hour);
                        arg.Variables.GetVariable("DaylightSavingStart_Minute").SetOfflineValue(adjustRule.DaylightTransitionStart.TimeOfDay.Minute);
                        // The start time of day is also stored as seconds since midnight. For
                        // example, 02:00 gives 2 * 3600 + 0 * 60 = 7200.
                        arg.Variables.GetVariable("DaylightSavingStartTime").SetOfflineValue(adjustRule.DaylightTransitionStart.TimeOfDay.Hour * 3600 + adjustRule.DaylightTransitionStart.TimeOfDay.Minute * 60);

                        arg.Variables.GetVariable("DaylightSavingEnd_Month").SetOfflineValue(adjustRule.DaylightTransitionEnd.Month);
                        // The end transition is stored in the same fields and format as the start
                        // transition.
                        arg.Variables.GetVariable("DaylightSavingEnd_WeekDayInMonth").SetOfflineValue(adjustRule.DaylightTransitionEnd.Week);
                        arg.Variables.GetVariable("DaylightSavingEnd_WeekDay").SetOfflineValue((int)adjustRule.DaylightTransitionEnd.DayOfWeek);
                        arg.Variables.GetVariable("DaylightSavingEnd_Hour").SetOfflineValue(adjustRule.DaylightTransitionEnd.TimeOfDay.Hour);
                        arg.Variables.GetVariable("DaylightSavingEnd_Minute").SetOfflineValue(adjustRule.DaylightTransitionEnd.TimeOfDay.Minute);
                        // The end time of day is stored as seconds since midnight. For example,
                        // 03:00 gives 10800.
                        arg.Variables.GetVariable("DaylightSavingEndTime").SetOfflineValue(adjustRule.DaylightTransitionEnd.TimeOfDay.Hour * 3600 + adjustRule.DaylightTransitionEnd.TimeOfDay.Minute * 60);
                        break;
                    }
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Function to call the POP Up for Showing the Modbus Register CRUD functionalities
        /// </summary>
        [DtmFunction("Anfrage für die Anzeige der Registeranzeige")]
        [UsedVariables(new string[] { })]
        [UsedFunctions(new string[] { })]
        public  string GetReadModbusRegisterTableXml(DtmMethodArgument arg)
        {            
            XmlDocument doc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities referenced by the
            // file.
            doc.XmlResolver = null;
            // The file is looked for in an "xml" folder under the DTM installation path. The
            // separator is a backslash.
            string filePath= System.IO.Path.Combine(arg.Context.DtmPath, "xml\\ModbusRegister.xml");
            System.IO.FileInfo file = new System.IO.FileInfo(filePath);
            // If the file does not exist, the document stays empty and an empty string is
            // returned.
            if (file.Exists)
            {
                doc.Load(filePath);
                // The root must be a ModbusRegister element. Otherwise Node is null and
                // SetAttribute throws NullReferenceException.
                XmlElement Node = (doc.SelectSingleNode("/ModbusRegister") as XmlElement);
                // The action attribute is set to "read" on the root element, and any existing
                // value is replaced.
                Node.SetAttribute("action", "read");
            }            
            // The whole document, including the changed attribute, is returned as one XML string.
            return doc.InnerXml.ToString();
        }
    }
}
