/*
 * Builds the linearisation table shown in the table control, its column headers, and the
 * conversion between percent, height and scaled values in the table editor. It also handles the
 * real-time clock: it stores the PC time and reports the sensor-to-PC time difference.
 * LinTableParameterNames supplies the variable names for the scaled and physical ranges, and
 * ScaledLinTabVisible checks that both scaled range variables exist. The table grid and the editor
 * both take a sign from IsDistanceAdjustment, so a height shown in the grid and one entered in the
 * editor follow the same rule.
 */
#region References
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;
#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PlicsMethods : DtmMethodsBase
    {
        /// <summary>
        /// Passes the fixed variable name "FfOut3State" to GetFbOutSubState and returns its string
        /// unchanged.
        /// </summary>
        [DtmFunction("SubStatus für FF-Ausgang 3 ermitteln")]
        [UsedVariables("FfOut3State")]
        [UsedFunctions("GetFbOutSubState")]
        public string FfFb3OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState(arg, "FfOut3State");
        }

        /// <summary>
        /// Returns one row per used linearisation point. The columns are: row number, LinTabX
        /// percent, LinTabY percent, height derived from the X percent, and scaled value derived
        /// from the Y percent.
        /// </summary>
        [DtmFunction("Daten für Anzeige der Linearisierung im Tabellen-Control")]
        [UsedVariables("MaxScaledValue, MinScaledValue,ScalingFormat,AdjustMaxPhysical,AdjustMinPhysical")]
        [UsedFunctions("")]
        public TableValues GetLinTableGridValues(DtmMethodArgument arg)
        {
            string scaledMinValueVariable, scaledMaxValueVariable, adjMaxPhysicalVariable,
                adjMinPhysicalVariable, formatVariable, sensorAdjUnitVariable;

            LinTableParameterNames(arg, out scaledMinValueVariable, out scaledMaxValueVariable,
                out adjMaxPhysicalVariable, out adjMinPhysicalVariable, out formatVariable, out sensorAdjUnitVariable);

            bool isDistance = IsDistanceAdjustment(arg);
            bool scaledTabVisible = ScaledLinTabVisible(arg);

            // Heights are the X percent of (adjMin - adjMax) times this sign. With adjMin 10 and
            // adjMax 2, a distance adjustment gives a factor of 8; otherwise the factor is -8.
            double sign = isDistance ? 1 : -1;
            // These defaults apply when the scaled range variables are missing. Then scaledFactor
            // is 1 and a Y of 25 % shows as 0.250.
            double scaledMin = 0, scaledMax = 1;
            int decimalDigits = 3;
            InstanceVariableArray linTabXArray = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            InstanceVariableArray linTabYArray = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

            if (scaledTabVisible)
            {
                scaledMin = arg.Variables.GetVariable(scaledMinValueVariable).ValueDbl;
                scaledMax = arg.Variables.GetVariable(scaledMaxValueVariable).ValueDbl;
                if (formatVariable != null && arg.Variables.Exists(formatVariable))
                {
                    // decimalDigits sets the number of zeros after the point in
                    // scaledFormatString. A negative value makes the new string(...) call below
                    // throw.
                    decimalDigits = arg.Variables.GetVariable(formatVariable).ValueInt;
                }
            }

            // adjMin reads the variable named adjMaxPhysicalVariable and adjMax reads
            // adjMinPhysicalVariable. PostEditGenericTableLinTableEdit pairs them the same way, so
            // grid and editor stay consistent.
            double adjMin = arg.Variables.GetVariable(adjMaxPhysicalVariable).ValueDbl;
            double adjMax = arg.Variables.GetVariable(adjMinPhysicalVariable).ValueDbl;

            //Rohdaten
            double heightFactor = (adjMin - adjMax) * sign;
            double scaledFactor = scaledMax - scaledMin;
            // With the default of 3 digits this gives "0.000". Heights always use three decimals,
            // whatever the format variable says.
            string scaledFormatString = "0." + new string('0', decimalDigits);
            string heightFormatString = "0." + new string('0', 3);

            //Laenge der LinTabX ermitteln
            int nAllLinTabXrows = 5;
            // The row count runs up to and including the first X value of 100 or more. For X = 0,
            // 30, 100, 0 the count is 3. If no entry reaches 100, every entry is counted; an empty
            // array gives 0 rows.
            int nEffectiveLinTabXrows = 0;
            for (var i = 0; i < linTabXArray.Variables.Count; i++)
            {
                //100% letzter Wert extra behandeln, weil er immer belegt ist
                double currentX = linTabXArray.Variables["LinTabX" + i].ValueDbl;
                nEffectiveLinTabXrows = i + 1;
                if (currentX >= 100)
                {
                    break;
                }
            }

            // The first argument is the fixed value 5. Columns 0 to 4 are filled below, each with
            // nEffectiveLinTabXrows rows.
            var tableValues = new TableValues(nAllLinTabXrows, nEffectiveLinTabXrows);    //number of rows per column, number of effective values

            for (var i = 0; i < nEffectiveLinTabXrows; i++)
            {
                InstanceVariable varPercent = linTabXArray.Variables["LinTabX" + i];
                // Example: X = 50 with heightFactor 8 gives a height of 4.
                double height = varPercent.ValueDbl / 100 * heightFactor;

                //% hat aber nur 2 Dezimalstellen (sonst knallt es im DTM)
                tableValues.TableCols[0].TableRows[i] = new TableCell
                {
                    Text = string.Format("{0}", i+1)
                };
                // The Modified, default and invalid-modified flags of each cell come from the
                // variable the cell text is taken from.
                tableValues.TableCols[1].TableRows[i] = new TableCell
                {
                    Text = string.Format("{0:0.00}", varPercent.ValueDbl),
                    IsChanged = varPercent.Modified != 0,
                    IsDefault = varPercent.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                    IsValid = varPercent.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified
                };

                // Y values are read by the same index as X, so LinTabY needs at least
                // nEffectiveLinTabXrows entries.
                InstanceVariable varPercentScaled = linTabYArray.Variables["LinTabY" + i];
                tableValues.TableCols[2].TableRows[i] = new TableCell
                {
                    Text = string.Format( "{0:0.00}", varPercentScaled.ValueDbl),
                    IsChanged = varPercentScaled.Modified != 0,
                    IsDefault = varPercentScaled.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                    IsValid = varPercentScaled.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified
                };

                double linTabHeight = height;

                // The Y percent is mapped into the scaled range. With scaledMin 0, scaledMax 1000
                // and Y = 25 this gives 250.
                double scaledValue = scaledMin + scaledFactor * varPercentScaled.ValueDbl / 100.0;

                // The height cell is computed from the X percent, but it takes its changed,
                // default and valid flags from the LinTabY entry, as the scaled cell does.
                tableValues.TableCols[3].TableRows[i] = new TableCell
                {
                    Text = linTabHeight.ToString(heightFormatString) ?? "",
                    IsChanged = varPercentScaled.Modified != 0,
                    IsDefault = varPercentScaled.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                    IsValid = varPercentScaled.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified
                };
                tableValues.TableCols[4].TableRows[i] = new TableCell
                {
                    Text = scaledValue.ToString(scaledFormatString) ?? "",
                    IsChanged = varPercentScaled.Modified != 0,
                    IsDefault = varPercentScaled.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                    IsValid = varPercentScaled.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified
                };
            }
            return tableValues;

        }

        /// <summary>
        /// Builds the height column header: dictionary text "2003" followed by the DeviceUnit code,
        /// resolved through the unit table for the current type data, in square brackets.
        /// </summary>
        [DtmFunction("Linearisierung Spaltenüberschrift Füllhöhe")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public string GetLinTableHeightHeader(DtmMethodArgument arg)
        {
            int linHeightUnit = arg.Variables.GetVariable("DeviceUnit").ValueInt;

            UnitList tc = new UnitList(arg.Context.TypeData.UnitTableSelection);

            return arg.Dictionary.Text("2003")+" ["+tc.Unit(linHeightUnit)+"]";
        }

        /// <summary>
        /// The unit variable is the sixth name from LinTableParameterNames. The header has the form
        /// "text [unit]", or just the bare dictionary text "10" when that variable does not exist.
        /// </summary>
        [DtmFunction("Linearisierung Spaltenüberschrift Skaliert")]
        [UsedVariables("ScalingUnitSel")]
        [UsedFunctions("")]
        public string GetLinTableScaledHeader(DtmMethodArgument arg)
        {
            string maxScaleName, dummy, dummy3, dummy4, dummy5, unitVariable;
            LinTableParameterNames(arg, out dummy, out maxScaleName, out dummy3, out dummy4, out dummy5, out unitVariable);

            if (!arg.Variables.Exists(unitVariable))
            {
                return arg.Dictionary.Text("10");
            }

            int scaledUnit = arg.Variables.GetVariable(unitVariable).ValueInt;

            UnitList tc = new UnitList(arg.Context.TypeData.UnitTableSelection);

            return (arg.Dictionary.Text("10") + " [" + tc.Unit(scaledUnit) + "]");
        }

        /// <summary>
        /// True only when both scaled range variables exist in the instance data. The grid and the
        /// editor fall back to a 0..1 range when it is false.
        /// </summary>
        public bool ScaledLinTabVisible(DtmMethodArgument arg)
        {
            string scaledMinValueVariable, scaledMaxValueVariable, adjMaxPhysicalVariable,
                adjMinPhysicalVariable, formatVariable, sensorAdjUnitVariable;

            LinTableParameterNames(arg, out scaledMinValueVariable, out scaledMaxValueVariable,
                out adjMaxPhysicalVariable, out adjMinPhysicalVariable, out formatVariable, out sensorAdjUnitVariable);

            return (arg.Variables.Exists(scaledMinValueVariable) && arg.Variables.Exists(scaledMaxValueVariable));
        }

        /// <summary>
        /// Edit mode 0 works forward: it writes GenericTableLtHeight from the percent and
        /// GenericTableLtScaled from the scaled percent. Any other mode works backward: it rebuilds
        /// both percents from the height and scaled values the user entered.
        /// </summary>
        [DtmFunction("Umrechnung Prozent <-> Skaliert")]
        [UsedVariables("GenericTableLinTableEditMode,GenericTableLtPercent,GenericTableLtLinPercent,MinScaledValue,MaxScaledValue,AdjustMinPhysical,AdjustMaxPhysical")]
        [UsedFunctions("")]
        public void PostEditGenericTableLinTableEdit(DtmMethodArgument arg)
        {
            string scaledMinValueVariableName, scaledMaxValueVariableName, adjMaxPhysicalVariable, adjMinPhysicalVariable;
            string dummy, dummy2;
            LinTableParameterNames(arg, out scaledMinValueVariableName, out scaledMaxValueVariableName, out adjMaxPhysicalVariable, out adjMinPhysicalVariable, out dummy, out dummy2);

            bool isDistance = IsDistanceAdjustment(arg);

            float sign = isDistance ? 1 : -1;
            bool scaledTabVisible = ScaledLinTabVisible(arg);
            float scaledMin = 0, scaledMax = 1;
            // In this branch the two percents are only read. The forward formulas match the grid's
            // height and scaled columns, using float instead of double.
            if (arg.Variables.GetVariable("GenericTableLinTableEditMode").ValueInt == 0)
            {
                //ändert scaled- und height-Spalte

                float percentValue = arg.Variables.GetVariable("GenericTableLtPercent").ValueFloat;
                float percentScaledValue = arg.Variables.GetVariable("GenericTableLtLinPercent").ValueFloat;

                if (scaledTabVisible)
                {
                    scaledMin = arg.Variables.GetVariable(scaledMinValueVariableName).ValueFloat;
                    scaledMax = arg.Variables.GetVariable(scaledMaxValueVariableName).ValueFloat;
                }

                float adjMin = arg.Variables.GetVariable(adjMaxPhysicalVariable).ValueFloat;
                float adjMax = arg.Variables.GetVariable(adjMinPhysicalVariable).ValueFloat;

                arg.Variables.GetVariable("GenericTableLtHeight").ValueFloat = (adjMin - adjMax) * sign *
                                                                        percentValue / 100.0f;
                arg.Variables.GetVariable("GenericTableLtScaled").ValueFloat = scaledMin + (scaledMax - scaledMin) * percentScaledValue / 100.0f;
            }
            else
            {
                //ändert height- und % skaliert-Spalte
                float percentValue = arg.Variables.GetVariable("GenericTableLtPercent").ValueFloat;
                float percentScaledValue = arg.Variables.GetVariable("GenericTableLtLinPercent").ValueFloat;

                if (scaledTabVisible)
                {
                    scaledMin = arg.Variables.GetVariable(scaledMinValueVariableName).ValueFloat;
                    scaledMax = arg.Variables.GetVariable(scaledMaxValueVariableName).ValueFloat;
                }

                float adjMin = arg.Variables.GetVariable(adjMaxPhysicalVariable).ValueFloat;
                float adjMax = arg.Variables.GetVariable(adjMinPhysicalVariable).ValueFloat;

                // The backward branches divide by the physical span, which is adjMin - adjMax for
                // a distance adjustment and adjMax - adjMin otherwise. This is the inverse of the
                // forward sign rule.
                if (isDistance)
                {
                    // Both spans must be positive, or the division is skipped. In that case the
                    // percents read above are written back unchanged.
                    if (scaledMax - scaledMin > 0 && adjMin - adjMax > 0)
                    {
                        float height = arg.Variables.GetVariable("GenericTableLtHeight").ValueFloat;
                        float scaled = arg.Variables.GetVariable("GenericTableLtScaled").ValueFloat;

                        //Prozent skaliert aus scaledValue
                        percentScaledValue =
                            (float)
                                Math.Max(-110, Math.Min(110, ((scaled - scaledMin) / (scaledMax - scaledMin)) * 100.0f));
                        //% aus Höhe
                        percentValue = height / (adjMin - adjMax) * 100.0f;
                    }
                }
                else
                {
                    // Example: adjMin 2, adjMax 10 and a height of 6 give 6 / 8 * 100 = 75 %.
                    if (scaledMax - scaledMin > 0 && adjMax - adjMin > 0)
                    {
                        float height = arg.Variables.GetVariable("GenericTableLtHeight").ValueFloat;
                        float scaled = arg.Variables.GetVariable("GenericTableLtScaled").ValueFloat;

                        //Prozent skaliert aus scaledValue
                        percentScaledValue =
                            (float)
                                Math.Max(-110, Math.Min(110, ((scaled - scaledMin) / (scaledMax - scaledMin)) * 100.0f));
                        //% aus Höhe
                        percentValue = height / (adjMax - adjMin) * 100.0f;
                    }
                }


                // The float results are stored through ValueDbl, so the next forward edit reads
                // them back via ValueFloat.
                arg.Variables.GetVariable("GenericTableLtPercent").ValueDbl = percentValue;
                arg.Variables.GetVariable("GenericTableLtLinPercent").ValueDbl = percentScaledValue;
            }

        }

        /// <summary>
        /// Stores the same whole-second count into both the date and the time variable as offline
        /// values. GetSpecificDataRealTimeClock later splits it into its date part and its
        /// time-of-day part.
        /// </summary>
        [DtmFunction("Die Uhrzeit und Infos zur Zeitzone u. Sommerzeit vom PC übernehmen")]
        [UsedVariables("RealTimeClockDate,RealTimeClockTime")]
        [UsedFunctions("")]
        public override bool RealTimeClockGetPcTime(DtmMethodArgument arg)
        {
            const string DATE_VARIABLE_NAME = "RealTimeClockDate";
            const string TIME_VARIABLE_NAME = "RealTimeClockTime";

            // DateTime.Now is the local PC time, so the seconds counted from 1970-01-01 follow the
            // local clock, and any fraction of a second is cut off by the cast to long.
            DateTime pcUtcTime = DateTime.Now;
            arg.Variables.GetVariable(DATE_VARIABLE_NAME).SetOfflineValue((long)(pcUtcTime.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            arg.Variables.GetVariable(TIME_VARIABLE_NAME).SetOfflineValue((long)(pcUtcTime.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            return true;
        }

        /// <summary>
        /// Builds a serialized RealTimeClock holding the sensor's offset from the PC clock and the
        /// time format taken from the TimeFormat variable.
        /// </summary>
        [DtmFunction("Daten für die Übernahme der Echtzeituhr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetSpecificDataRealTimeClock(DtmMethodArgument arg)
        {
            RealTimeClock realTimeClock = new RealTimeClock();

            const string DATE_VARIABLE_NAME = "RealTimeClockDate";
            const string TIME_VARIABLE_NAME = "RealTimeClockTime";

            //speicherung von sekunden im InstanceData, aber Datum und Zeit traennen
            DateTime sensorTime = new DateTime(1970, 1, 1).AddSeconds(arg.Variables.GetVariable(TIME_VARIABLE_NAME).ValueDbl);
            DateTime sensorDate = new DateTime(1970, 1, 1).AddSeconds(arg.Variables.GetVariable(DATE_VARIABLE_NAME).ValueDbl);

            // The date comes from the date variable and hours, minutes and seconds come from the
            // time variable. Any fraction of a second is dropped.
            DateTime sensor = new DateTime(sensorDate.Year,
                sensorDate.Month,
                sensorDate.Day,
                sensorTime.Hour,
                sensorTime.Minute,
                sensorTime.Second);


            //Date time in package (Ole Automation Date = Date time as double)
            var tempdt = sensor;
            var pcTime = DateTime.Now;
            // OA dates count days, so the difference times 86400 gives seconds. A sensor 30 s
            // ahead of the PC gives +30, one behind gives a negative value.
            realTimeClock.ActualTimeDifference = (tempdt.ToOADate() - pcTime.ToOADate()) * 24.0 * 3600.0;

            realTimeClock.TimeFormat = arg.Variables.GetVariable("TimeFormat").ValueInt;

            return realTimeClock.Serialize();
        }

        /// <summary>
        /// The members have explicit values 1 to 6. None is 0, so default(CalSensorTypes) matches
        /// no named member.
        /// </summary>
        public enum CalSensorTypes : int
        {
            STYP_BLANK_62 = 1,
            STYP_BLANK_HR = 2,
            STYP_ISO_63_64 = 3,
            STYP_ISO_HR = 4,
            STYP_BLANK_65 = 5,
            STYP_ISO_66 = 6
        }
    }
}
