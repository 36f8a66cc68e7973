/*
 * Turns device variables into display text for documentation output. The FormattedVariableValue
 * overloads narrow step by step: the id and argument form finds the Parameter definition, the next
 * resolves block type and variable, and the last formats either through a selection list or by the
 * parameter's data type. EvaluateDynamicVariableValue builds on them: it either calls a named
 * external function, or formats the variable and then, depending on platform P2 or P3 and any
 * StatusReference, swaps in status text or "---" and fills the unit text. FormattedValue and
 * FormatTimeSpan do the plain number and duration formatting used along the way.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Utility functions for DTM Documentation.
    /// </summary>
    public class DocumentationUtil
    {
        /// <summary>
        /// Formatted value for dp decimal places.
        /// </summary>
        /// <param name="v">The v.</param>
        /// <param name="dp">The dp.</param>
        /// <returns>System.String.</returns>
        public static string FormattedValue(double v, int dp)
        {
            // Infinities become arrow markers before any format string is built, so they never
            // reach ToString.
            if (Double.IsPositiveInfinity(v))
                return ">>>";
            if (Double.IsNegativeInfinity(v))
                return "<<<";
            if (dp < 0)
                dp = 0;
            // The custom format has dp zeros after the point: v = 3.14159 with dp = 2 gives "0.00"
            // and "3.14"; above 1E9 in magnitude the scientific form applies, so 2.5E10 gives
            // "2.5E+10". The separator follows the current culture.
            string numStr = "0." + new String('0', dp);
            if (Math.Abs(v) > 1E9)
                numStr = "0.######E+00";
            return v.ToString(numStr);
        }

        /// <summary>
        /// Formatted value for int.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <param name="digits">The digits.</param>
        /// <returns>System.String.</returns>
        public static string FormattedValue(int i, string digits)
        {
            // digits is a .NET numeric format string; "0" gives the plain integer, "000" pads 7 to
            // "007".
            return i.ToString(digits);
        }

        /// <summary>
        /// Formatted variable value.
        /// </summary>
        /// <param name="varId">The variable id.</param>
        /// <param name="arg">The executing context.</param>
        /// <returns>System.String.</returns>
        public static string FormattedVariableValue(string varId, DtmMethodArgument arg)
        {
            // The Parameter definition is looked up by varId in the argument's parameter list;
            // when none exists the next overload returns "---".
            return FormattedVariableValue(varId, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(varId), arg.Dictionary, arg.BlockNo);
        }

        /// <summary>
        /// Formatted variable value. with given parameter
        /// </summary>
        /// <param name="varId">The variable id.</param>
        /// <param name="context">The context.</param>
        /// <param name="devData">The dev data.</param>
        /// <param name="parameterDef">The parameter definition.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="blockNo">The block no.</param>
        /// <returns>System.String.</returns>
        public static string FormattedVariableValue(string varId, DtmContext context, InstanceVariables devData, Parameter parameterDef, TextProvider dictionary, int blockNo)
        {
            if (parameterDef == null)
                return "---";
            // The BlockType property, defaulting to "none", is converted to a block type, and its
            // string form is used both for the variable lookup and for evaluating the parameter's
            // properties.
            var type = InstanceVariables.StringToBlockTypes(parameterDef.GetPropertyValue("BlockType", null, null, null, "", 0, "none") as string);
            var var = devData.GetVariable(varId, type.ToString(), blockNo);
            return FormattedVariableValue(var, context, devData, parameterDef, dictionary, blockNo, type.ToString());
        }

        /// <summary>
        /// Formatted variable value direct with given data
        /// </summary>
        /// <param name="var">The variable.</param>
        /// <param name="context">The context.</param>
        /// <param name="devData">The dev data.</param>
        /// <param name="parameterDef">The parameter definition.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="blockNo">The block no.</param>
        /// <param name="blockType">Block type as String.</param>
        /// <returns>System.String.</returns>
        public static string FormattedVariableValue(InstanceVariable var, DtmContext context, InstanceVariables devData, Parameter parameterDef, TextProvider dictionary, int blockNo, string blockType)
        {
            StringBuilder sb = new StringBuilder();
            ElementProperty propertyDef;
            // With a ListFunction property the variable's string value is used as an item name in
            // the evaluated selection list, and that item's Label is the output; a null variable,
            // list or item leaves the result empty.
            if ((propertyDef = parameterDef.PropertyList.GetItemByName("ListFunction")) != null)
            { // if parameter has a ListFunction property...
                var selectionList = (propertyDef.GetValue(context, devData, dictionary, blockType, blockNo, null) as SelectionList);
                if (var != null)
                {
                    var index = var.ValueStr;
                    if (selectionList != null)
                    {
                        var item = selectionList.Items.GetItemByName(index);
                        if (item != null)
                        {
                            sb.Append(item.Label);
                        }
                    }
                }
            }
            else
            {
                // Without a ListFunction the output depends on DtmDataType; a null variable or a
                // type not handled below gives an empty string.
                int udpFormat = 0;
                ElementPropertyConst propSfDef;
                if (var != null)
                {
                    switch (parameterDef.DtmDataType)
                    {
                        case InstanceVariables.InstanceDataTypes.IpAddress:
                        case InstanceVariables.InstanceDataTypes.Special:
                        case InstanceVariables.InstanceDataTypes.BinHex:
                        case InstanceVariables.InstanceDataTypes.Ascii:
                            sb.Append(var.ValueStr); // Dict-String
                            break;
                        case InstanceVariables.InstanceDataTypes.Int:
                            udpFormat = (int) parameterDef.GetPropertyValue("Format", context, devData, dictionary, blockType, blockNo, 0);
                            // Format codes on Int parameters: 6 is a zero-padded four-digit
                            // integer, 7 is masked, 11 is Unix seconds, 15 is a weekday bit mask.
                            // Any other code falls back to FormatInfo and ScalingFactor.
                            if (udpFormat == 6) // #6
                                sb.Append(string.Format("{0:0000}", var.ValueInt));
                            else if (udpFormat == 7) // #7
                                sb.Append("****");
                            else if (udpFormat == 11) // #11
                            {
                                // The value counts seconds from 1970-01-01; ToLocalTime treats
                                // that unspecified-kind date as UTC and converts it. Zero or
                                // negative values give "---".
                                if (var.ValueInt > 0)
                                {
                                    var dt = new DateTime(1970, 1, 1);
                                    dt = dt.AddSeconds(var.ValueInt);
                                    sb.Append(OsSpecificMethods.ToShortDateTimeString(dt.ToLocalTime())); //#11
                                }
                                else
                                    sb.Append("---");
                            }
                            else if (udpFormat == 15)  // #15
                            {
                                var val = var.ValueInt;
                                // 0x7F has all seven low bits set and shows a single dictionary
                                // text; otherwise each set bit k of 1, 2, 4 up to 64 adds its
                                // weekday text and a comma, so 5 adds the texts for bits 1 and 4,
                                // each followed by a comma.
                                if (val == 0x7F)
                                    sb.Append(dictionary.Text("6327", "#"));
                                else
                                {
                                    int k = 1;
                                    for (int i = 1; i <= 7; i++)
                                    {
                                        if ((val & k) == k)
                                            sb.Append(DtmMethodsBase.GetWeekdayText(k, true, dictionary) + ",");
                                        k = k * 2;
                                    }
                                }
                            }
                            else
                            {
                                // For other Int formats FormatInfo gives the decimal places,
                                // default 0; with a ScalingFactor constant the double value is
                                // scaled, so 250 with factor "0.1" and FormatInfo 1 gives "25.0",
                                // and without one the integer is printed plainly.
                                udpFormat = (int) parameterDef.GetPropertyValue("FormatInfo", context, devData, dictionary, blockType, blockNo, 0);
                                propSfDef = parameterDef.PropertyList.GetItemByName("ScalingFactor") as ElementPropertyConst;
                                if (propSfDef != null)
                                {
                                    var value = var.ValueDbl * DtmMethodsBase.DoubleParse(propSfDef.ConstValue);
                                    sb.Append(FormattedValue(value, udpFormat));
                                }
                                else
                                    sb.Append(FormattedValue(var.ValueInt, "0")); // #0 Unsigned 8 ... #9 Duration
                            }
                            break;
                        case InstanceVariables.InstanceDataTypes.Real:
                            // Real values default to 3 decimals; a ScalingFactor is applied first,
                            // and FormatInfo -1 without one prints the value as a float with its
                            // default ToString.
                            udpFormat = (int)parameterDef.GetPropertyValue("FormatInfo", context, devData, dictionary, blockType, blockNo, 3);
                            propSfDef = parameterDef.PropertyList.GetItemByName("ScalingFactor") as ElementPropertyConst;
                            if (propSfDef != null)
                            {
                                var value = var.ValueDbl * DtmMethodsBase.DoubleParse(propSfDef.ConstValue);
                                sb.Append(FormattedValue(value, udpFormat));
                            }
                            else if (udpFormat == -1)
                                sb.Append(((float)var.ValueDbl).ToString());
                            else
                                sb.Append(FormattedValue(var.ValueDbl, udpFormat)); //#F
                            break;
                        case InstanceVariables.InstanceDataTypes.Version:
                            // The integer version is decoded by DeviceVersionInfo, with a flag
                            // that is true only on platform P3.
                            DeviceVersionInfo v = new DeviceVersionInfo(var.ValueInt, context.Plattform == "P3");
                            sb.Append(v.ToString());
                            break;
                        case InstanceVariables.InstanceDataTypes.DateTime:
                            // DateTime values are OLE Automation dates, and 0 means unset;
                            // UTC-Time converts to local time, and Format 11 or 4 shows date and
                            // time while any other code shows the date only.
                            double dValue = var.ValueDbl;
                            if (dValue == 0)
                            {
                                sb.Append("---");
                            }
                            else
                            {
                                var dt = OsSpecificMethods.FromOADate(dValue);
                                if ((bool) parameterDef.GetPropertyValue("UTC-Time", context, devData, dictionary, blockType, blockNo, false))
                                {
                                    dt = dt.ToLocalTime();
                                }
                                udpFormat = (int) parameterDef.GetPropertyValue("Format", context, devData, dictionary, blockType, blockNo, 11);
                                if (udpFormat == 11 || udpFormat == 4) // #11
                                    sb.Append(OsSpecificMethods.ToShortDateTimeString(dt));
                                else // #3
                                    sb.Append(OsSpecificMethods.ToShortDateString(dt));
                            }
                            break;
                        case InstanceVariables.InstanceDataTypes.Bool:
                            // Zero shows the dictionary text "31164" and any other value the text
                            // "31310".
                            if (var.ValueInt == 0)
                                sb.Append(dictionary.Text("31164")); // "Nein" "No"
                            else
                                sb.Append(dictionary.Text("31310")); // "Ja"  "Yes"
                            break;
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Shows the day, hour and minute components, each followed by a dictionary unit label;
        /// seconds are dropped and hours are the component, not the total, so 1 day 2 hours 3
        /// minutes gives "1 d 2 h 3 m" with the looked-up labels.
        /// </summary>
        public static string FormatTimeSpan(TimeSpan ts, TextProvider dictionary) {
            string txt = ts.Days.ToString() + " " + dictionary.Text("stefan_sId_13");  // "d"
            txt += " " + ts.Hours.ToString() + " " + dictionary.Text("6434");  // "h"
            txt += " " + ts.Minutes.ToString() + " " + dictionary.Text("30116");  // "m"
            return txt;
        }

        /// <summary>
        /// Evaluates the dynamic variable value.
        /// </summary>
        /// <param name="arg">The DTM method argument.</param>
        /// <param name="id">The variable id.</param>
        /// <param name="variable">The variable value instance.</param>
        /// <param name="parameterDef">The parameter definition. (Parameter or Record or VariableGroup)</param>
        /// <param name="valueText">Formatted value..</param>
        /// <param name="unitText">Unit text value.</param>
        /// <param name="valueFunction">Optional external check.</param>
        public static void EvaluateDynamicVariableValue(DtmMethodArgument arg, string id, InstanceVariable variable, Parameter parameterDef, ref string valueText, ref string unitText, string valueFunction)
        {
            // Two modes: with no valueFunction the variable is formatted here and unitText is set;
            // otherwise the external function alone decides valueText and unitText is left
            // untouched.
            if (string.IsNullOrEmpty(valueFunction))
            {
                if (variable == null || parameterDef == null)
                {
                    valueText = "?";
                }
                else
                {
                    // Only variables whose status is allDataLoaded are formatted; any other status
                    // shows "---".
                    if (variable.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    {
                        valueText = "---";
                    }
                    else
                    {
                        // Formatting goes through the id-based overload, which reads the value
                        // from arg.Variables again; the variable argument is used only for the
                        // status checks and overrides below.
                        var formattedVarValue = DocumentationUtil.FormattedVariableValue(id, arg);
                        var ReferencePropertyDef = parameterDef.PropertyList.GetItemByName("StatusReference") as ElementPropertyReference; //#288
                        if (arg.Context.Plattform == "P2")
                        {
                            // On P2, ids ending in "_Status" show a status code instead: 0 gives
                            // "OK", other values below 128 give "E" and three digits (5 gives
                            // "E005"), and 128 or more gives "---".
                            if (id.EndsWith("_Status"))
                            { // if do not use the StatusReference, the Status text should be wrong. (OK or Exx ... )
                                if (variable.ValueInt == 0)
                                {
                                    formattedVarValue = "OK";
                                }
                                else if (variable.ValueInt < 128)
                                {
                                    formattedVarValue = "E" + variable.ValueInt.ToString("000");
                                }
                                else
                                {
                                    formattedVarValue = "---";
                                }
                            }
                            else
                            {
                                // For other P2 ids a StatusReference names a status variable that
                                // decides whether the value stays shown; nothing changes when the
                                // property or the variable is missing.
                                if (ReferencePropertyDef != null)
                                {
                                    var statusVariable = arg.Variables.GetVariable(ReferencePropertyDef.VariableReference);
                                    if (statusVariable != null)
                                    {
                                        if (arg.Context.FunctionNameSpace == "protrac")
                                        {
                                            var funs = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                                            string tmp = statusVariable.ValueStr;
                                            // Outputs named PaOut1 to PaOut3 and FfOut1 to FfOut3
                                            // have their status converted first; the value is then
                                            // hidden when bit 0 is set and bit 4 is clear, so
                                            // status 1 hides it and 17 keeps it.
                                            if (id == "PaOut1" || id == "PaOut2" || id == "PaOut3") tmp = funs.PaOutStatusToVvoStatus(tmp);
                                            if (id == "FfOut1" || id == "FfOut2" || id == "FfOut3") tmp = funs.FfOutStatusToVvoStatus(tmp);
                                            int LimitStatus = DtmMethodsBase.IntParse(tmp);
                                            if (((LimitStatus & 1) == 1) && ((LimitStatus & 16) == 0)) {
                                                formattedVarValue = "---";
                                            }
                                        }
                                        else {
                                            int testVal = statusVariable.ValueInt;
                                            // Outside that namespace the value stays only for
                                            // status 0, 27, 28 or 29, or for id "Current" with a
                                            // status below 128; every other status hides it.
                                            if (testVal == 0 || testVal == 29 || testVal == 28 || testVal == 27 || (id == "Current" && testVal < 128))
                                            {
                                            }
                                            else
                                            {
                                                formattedVarValue = "---";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // P3 overrides come after the P2 ones, and this branch always uses a new
                        // P3Functions instance instead of the set chosen by namespace.
                        if (arg.Context.Plattform == "P3")
                        {
                            bool usesMvalStatus = false;
                            var propTestDef = parameterDef.PropertyList.GetItemByName("ListFunction") as ElementPropertyMethod;
                            if (propTestDef != null)
                            {
                                // A ListFunction of EnumMeasuredValuesStatus means the value is a
                                // measured-value status, and its text from GetMvalStatusText
                                // replaces the formatted value.
                                usesMvalStatus = propTestDef.Function == "EnumMeasuredValuesStatus";
                            }
                            var fxRef = new P3Functions();
                            var vnFormat = (int)parameterDef.GetPropertyValue("Format", 0);
                            if (usesMvalStatus)
                            {
                                formattedVarValue = fxRef.GetMvalStatusText(arg, variable.ValueStr);
                            }
                            else if (vnFormat == 11)
                            { // #11
                                // Format 11 on P3 reads seconds since 1970 from ValueDbl; 0 shows
                                // "---", and UTC-Time converts the result to local time.
                                if (variable.ValueDbl == 0)
                                {
                                    formattedVarValue = "---";
                                }
                                else
                                {
                                    var dt = new DateTime(1970, 1, 1);
                                    dt = dt.AddSeconds(variable.ValueDbl);
                                    if ((bool)parameterDef.GetPropertyValue("UTC-Time", false, "", arg))
                                    {
                                        dt = dt.ToLocalTime();
                                    }
                                    formattedVarValue = OsSpecificMethods.ToShortDateTimeString(dt);
                                }
                            }
                            if (ReferencePropertyDef != null)
                            {
                                var statusVariable = arg.Variables.GetVariable(ReferencePropertyDef.VariableReference);
                                if (statusVariable != null)
                                {
                                    // Limitierungsinformation nur anzeigen, wenn die beiden Datenquellen so brauchen:
                                    string pnDevice = "";
                                    // Each check overrides the one before, so HART support wins
                                    // over FF and FF over PA; a missing property counts as true
                                    // through its default, so an absent HARTdeviceSupport leaves
                                    // pnDevice empty and the raw status is used.
                                    if ((bool)parameterDef.GetPropertyValue("PAdeviceSupport", true)) pnDevice = "PA";
                                    if ((bool)parameterDef.GetPropertyValue("FFdeviceSupport", true)) pnDevice = "FF";
                                    if ((bool)parameterDef.GetPropertyValue("HARTdeviceSupport", true)) pnDevice = "";
                                    string tmpStatus = statusVariable.ValueStr;
                                    if (pnDevice == "PA") tmpStatus = fxRef.PaOutStatusToVvoStatus(tmpStatus);
                                    if (pnDevice == "PN") tmpStatus = fxRef.PnOutStatusToVvoStatus(tmpStatus);
                                    if (pnDevice == "FF") tmpStatus = fxRef.FfOutStatusToVvoStatus(tmpStatus);
                                    int LimitStatus = DtmMethodsBase.IntParse(tmpStatus);
                                    // The same rule as on P2: bit 0 set with bit 4 clear hides the
                                    // value.
                                    if (((LimitStatus & 1) == 1) && ((LimitStatus & 16) == 0))
                                    {
                                        formattedVarValue = "---";
                                    }
                                }
                            }
                        }
                        valueText = formattedVarValue; // Wert formatieren (Unit-Code)
                        unitText = "";
                        if (parameterDef != null)
                        {
                            // A UnitCode above 0 is looked up in the namespace's unit list;
                            // otherwise the Unit property is used, which can yield null.
                            var unitCode = (int)parameterDef.GetPropertyValue("UnitCode", 0, "", arg);
                            if (unitCode > 0)
                            {
                                // Einheitcode: Einheiterinfof
                                var fxRef = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                                var ul = fxRef.GetUnitList(arg);
                                unitText = ul.Unit(unitCode);
                            }
                            else
                            {
                                unitText = (parameterDef.GetPropertyValue("Unit", null, "", arg) as string);
                            }
                        }
                    }
                }
            }
            else
            {
                // The external function receives the argument and "---" as its default; a string
                // result is shown as is.
                var result = arg.Context.FunctionCall.InvokeFunction(valueFunction, arg, "---");
                if (result is string)
                {
                    valueText = result as string;
                }
                else if (result is List<string>)
                {
                    // For a list result each entry is tried as a dictionary text id and kept raw
                    // when no text exists; the lines are joined by newlines and trimmed. Any other
                    // result type leaves valueText unchanged.
                    var sb = new StringBuilder();
                    foreach (var t in result as List<string>)
                    {
                        var line = arg.Dictionary.GetTextCollection.GetText(t);
                        if (line == null)
                        {
                            sb.AppendLine(t);
                        }
                        else
                        {
                            sb.AppendLine(line);
                        }
                    }
                    valueText = sb.ToString().Trim();
                }
            }
        }
    }
}
