/*
 * Builds device data for a level device's DTM, reading and writing parameters only through
 * arg.Variables. It maps HART burst-mode commands and primary-variable codes to trigger classes
 * and units; the burst-mode lookup hands its device-variable code on to GetTriggerUnit. It also
 * copies a Profinet setting into a local checkbox value and builds a five-column view of the
 * linearization table with its column headers. An edit handler converts between percentages and
 * height or scaled values, using the same formulas as the table view so that edited values match
 * the displayed rows. Finally it packs the clock, time-zone and daylight-saving parameters into a
 * serialized record and splits daylight-saving start and end times into hour and minute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PulsP4Functions : P3FmcwFunctions
    {
        /// <summary>
        /// A static, non-readonly field, so one assignment anywhere changes the value for every
        /// instance in the process.
        /// </summary>
        public static int DefaultFlowUnit = 24;

        #region HART BurstmodeTriggerUnit

        /// <summary>
        /// Picks the source of the trigger unit from the burst command number configured for
        /// message msgNo. The variable name is built from msgNo, so msgNo must match one of the
        /// Msg0 to Msg2 variables listed below.
        /// </summary>
        [DtmFunction("Ermitteln der Trigger Unit")]
        [UsedVariables("HartBurstModeControl_Msg0_BurstCommandNumber,HartBurstModeControl_Msg1_BurstCommandNumber,HartBurstModeControl_Msg2_BurstCommandNumber," +
                       "HartDynamicVariableChannel_DeviceVariableCodeForPV," +
                       "HartBurstModeControl_Msg0_DevVarCodeSlot_0,HartBurstModeControl_Msg1_DevVarCodeSlot_0,HartBurstModeControl_Msg2_DevVarCodeSlot_0")]
        [UsedFunctions("GetTriggerUnit")]
        public override int GetHartBurstmodeTriggerUnit(DtmMethodArgument arg, int msgNo)
        {
            int retVal = 0;

            // Commands 1 and 3 use the PV's device variable code, command 2 is fixed, and commands
            // 9 and 33 use slot 0 of the same message; that code is then resolved by
            // GetTriggerUnit.
            switch (arg.Variables.GetVariable(String.Format("HartBurstModeControl_Msg{0}_BurstCommandNumber", msgNo)).ValueInt)
            {
                case 1:
                case 3:
                    retVal = GetTriggerUnit(arg, arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").ValueInt);
                    break;
                case 2:
                    //percent
                    retVal = 57;
                    break;
                case 9:
                case 33:
                    // For example, msgNo 1 with command 9 and
                    // HartBurstModeControl_Msg1_DevVarCodeSlot_0 = 25 gives GetTriggerUnit(arg,
                    // 25), which returns 58.
                    retVal = GetTriggerUnit(arg, arg.Variables.GetVariable(String.Format("HartBurstModeControl_Msg{0}_DevVarCodeSlot_0", msgNo)).ValueInt);
                    break;
                // Any command not listed above yields 0 instead of throwing.
                default:
                    retVal = 0;
                    break;
            }

            return retVal;
        }

        #endregion

        #region HART Trigger

        /// <summary>
        /// A pure lookup from a primary-variable code to a trigger class; it reads no variables.
        /// </summary>
        [DtmFunction("Ermitteln der Trigger Class")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override int GetTriggerClass(DtmMethodArgument arg, int primaryVariable)
        {
            int retVal = 0;

            // Only codes 0 and 4 (level) and 14 produce a nonzero class; every other code, listed
            // or not, returns 0.
            switch (primaryVariable)
            {
                case 0: // Level
                case 4: // Level linearized
                    retVal = 69;
                    break;
                case 1: // conductivity
                case 2: // temp %
                case 3: // scaled var
                case 5: // temp_elec
                case 24: // abs dist
                case 25: // distance
                    retVal = 0;
                    break;
                case 14: // percent range
                    retVal = 64;
                    break;
                default:
                    retVal = 0;
                    break;
            }

            return retVal;
        }

        #endregion

        #region HART Trigger Unit

        /// <summary>
        /// Resolves the unit for a primary-variable code. Codes 0, 4, 3 and 14 take the unit from a
        /// device parameter, while the other listed codes return fixed values.
        /// </summary>
        [DtmFunction("Ermitteln der Trigger Class")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit,Level_Scaling_ScalingUnit,DeviceUnits_TemperatureUnit")]
        [UsedFunctions("")]
        public override int GetTriggerUnit(DtmMethodArgument arg, int primaryVariable)
        {
            int retVal = 0;

            // There is no default branch, so an unlisted code leaves retVal at its initial 0.
            switch (primaryVariable)
            {
                case 0: // Level
                case 4: // Level linearized
                    retVal = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    break;
                case 1: // conductivity
                case 2: // temp %
                    // percent
                    retVal = 57;
                    break;
                case 3: // scaled var
                    retVal = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt;
                    break;
                case 5: // temp_elec
                    // degCF
                    retVal = 156;
                    break;
                case 24: // abs dist
                    // mm
                    retVal = 38;
                    break;
                case 25: // distance
                    // m
                    retVal = 58;
                    break;
                // Code 14 returns the current DeviceUnits_TemperatureUnit value, so its result
                // follows that parameter.
                case 14: // percent range
                    retVal = arg.Variables.GetVariable("DeviceUnits_TemperatureUnit").ValueInt;
                    break;
            }

            return retVal;
        }

        #endregion
		#region TableControl Pulse Linearisierung

        /// <summary>
        /// Converts the device parameter into the 0/1 form that a checkbox-bound local variable
        /// expects.
        /// </summary>
        [DtmFunction("Weitergabe Geräteparameter 'FENVAZA over Profinet' an lokalen Parameter (Grund: Benutzung einer Checkbox)")]
        [UsedVariables("PN_FENVAZA_VVO_Enable_VvoMapping_Local,PN_FENVAZA_VVO_Enable_VvoMapping")]
        [UsedFunctions("")]
        public void PostReadPnFenvazaVvoEnableVvoMapping(DtmMethodArgument arg)
        {
            // Only the device value 2 checks the box. Every other value, including 0 and 1, clears
            // it. The local copy is set as an online value.
            if(arg.Variables.GetVariable("PN_FENVAZA_VVO_Enable_VvoMapping").ValueInt == 2)
                arg.Variables.GetVariable("PN_FENVAZA_VVO_Enable_VvoMapping_Local").SetOnlineValue(1);
            else
                arg.Variables.GetVariable("PN_FENVAZA_VVO_Enable_VvoMapping_Local").SetOnlineValue(0);
        }

        /// <summary>
        /// Builds the grid for the linearization table. Column 0 holds the 1-based row number,
        /// column 1 the X percent, column 2 the Y percent, column 3 the height computed from X, and
        /// column 4 the scaled value computed from Y.
        /// </summary>
        [DtmFunction("Daten für Anzeige der Linearisierung im Tabellen-Control")]
		[UsedVariables("Level_Scaling_MaxScaledValue, Level_Scaling_MinScaledValue, Level_Scaling_DecimalPlacesDisplay," +
                       "Level_AdjustmentData_MinPhysicalValue,Level_AdjustmentData_MaxPhysicalValue")]
		[UsedFunctions("")]
		public TableValues GetLinTableGridValues(DtmMethodArgument arg)
		{
			// Both casts assume the variables are arrays. X and Y elements are paired by their
			// shared index.
			InstanceVariableArray xTable = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
			InstanceVariableArray yTable = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

            double minHmi;
			double maxHmi;
			int decPoints;

            // On PA devices, the scaled range and decimal places come from the PA function block
            // output scale instead of the level scaling parameters.
            if (IsPa(arg))
            {
                minHmi = arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueDbl;
                maxHmi = arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueDbl;
                decPoints = arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").ValueInt;
            }
            else
            {
                minHmi = arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueDbl;
                maxHmi = arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl;
                decPoints = arg.Variables.GetVariable("Level_Scaling_DecimalPlacesDisplay").ValueInt;
            }

			// The height range always comes from the adjustment data, whatever the device type.
			double min = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
			double max = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;

			double height;
			double scaled;
			// minMax is min minus max; PostEditGenericTableLinTableEdit uses the same difference,
			// so heights shown here and heights entered there agree.
			double minMax = (min - max);
			double minMaxHmi = (maxHmi - minHmi);

			// With decPoints 2 the format is "0.00". A negative count makes the string constructor
			// throw ArgumentOutOfRangeException.
			string format = "0." + new string('0', decPoints);
			// Height values use the decimal places from FormatInfoDeviceUnit rather than the
			// scaling decimals.
			string formatUnit = "0." + new string('0', FormatInfoDeviceUnit(arg));

			//count items
			int maxSpalten = 5;
			int nMax = 0;

			// Counts the rows to show: nMax ends as the 1-based position of the first X value at
			// or above 100, or the full array length if no value reaches 100. An empty array gives
			// zero rows.
			for (int i = 0; i < xTable.Variables.Count; i++)
			{
				double value = xTable.Variables["LinTabX" + i.ToString()].ValueDbl;
				nMax = i + 1;

				// The row that reaches 100 is still included. For example, X values 0, 40, 100, 0
				// give nMax 3, and rows after it are hidden.
				if (value >= 100)
				{
					break;
				}
			}

			// The table is sized from the count, so each index below nMax must exist in both the X
			// and the Y array.
			TableValues values = new TableValues(maxSpalten, nMax);

			for (int nIndex = 0; nIndex < nMax; nIndex++)
			{
				InstanceVariable varX = xTable.Variables["LinTabX" + nIndex.ToString()];
				// X is a percentage of the height range. With min 2 and max 0, an X of 50 gives 50
				// / 100 * 2 = 1.0.
				height = varX.ValueDbl / 100.0 * minMax;

				// The row number is the only cell without status flags, since it has no variable
				// behind it.
				values.TableCols[0].TableRows[nIndex] = new TableCell()
				{
					Text = string.Format("{0}", nIndex + 1)
				};
                // Each value cell is marked changed when Modified is nonzero, default when its
                // status is defaultData, and invalid only when its status is invalidModified.
                values.TableCols[1].TableRows[nIndex] = new TableCell()
                {
                    Text = string.Format("{0:0.00}", varX.ValueDbl),
                    IsChanged = varX.Modified != 0,
                    IsDefault = varX.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                    IsValid = (varX.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified)
                };

				InstanceVariable varY = yTable.Variables["LinTabY" + nIndex.ToString()];
		        values.TableCols[2].TableRows[nIndex] = new TableCell()
                {
                    Text = string.Format("{0:0.00}", varY.ValueDbl),
                    IsChanged = varY.Modified != 0,
                    IsDefault = varY.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                    IsValid = (varY.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified)
                };

				// Y is a percentage of the scaled range. With minHmi 0, maxHmi 200 and Y 25,
				// scaled is 0 + 200 * 25 / 100 = 50.
				scaled = minHmi + minMaxHmi * varY.ValueDbl / 100.0;
		        // Both derived columns take their changed, default and valid flags from the Y
		        // variable.
		        values.TableCols[3].TableRows[nIndex] = new TableCell()
                {
                    Text = height.ToString(formatUnit) ?? "",
                    IsChanged = varY.Modified != 0,
                    IsDefault = varY.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                    IsValid = (varY.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified)
                };
		        values.TableCols[4].TableRows[nIndex] = new TableCell()
                {
                    Text = scaled.ToString(format) ?? "",
                    IsChanged = varY.Modified != 0,
                    IsDefault = varY.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                    IsValid = (varY.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified)
                };
			}

			return values;
		}


        /// <summary>
        /// Header for the height column: dictionary text "2003" followed by the physical value unit
        /// in brackets.
        /// </summary>
        [DtmFunction("Linearisierung Spaltenüberschrift Füllhöhe")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("")]
		public string GetLinTableHeightHeader(DtmMethodArgument arg)
		{
			int unitCode = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

			// Unit names are looked up in the unit table chosen by the context's type data.
			UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);
			return arg.Dictionary.Text("2003") + " [" + units.Unit(unitCode) + "]";
		}

        /// <summary>
        /// Header for the scaled column. The unit code comes from the same source, PA output scale
        /// or level scaling, that GetLinTableGridValues uses for the scaled values.
        /// </summary>
        [DtmFunction("Linearisierung Spaltenüberschrift Skaliert")]
        [UsedVariables("Level_Scaling_ScalingUnit,PA_FB1_OutScale_UnitCode")]
        [UsedFunctions("")]
		public string GetLinTableScaledHeader(DtmMethodArgument arg)
		{
		    int unitCode;
            if (IsPa(arg))
            {
                unitCode = arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt;
            }
            else
            {
                unitCode = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt;
            }
			UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);

			return arg.Dictionary.Text("10") + " [" + units.Unit(unitCode) + "]";
		}

        [DtmFunction("Umrechnung Prozent <-> Skaliert")]
        [UsedVariables("GenericTableLinTableEditMode,GenericTableLtPercent,GenericTableLtLinPercent,"+
                       "Level_Scaling_MinScaledValue,Level_Scaling_MaxScaledValue,Level_AdjustmentData_MinPhysicalValue,Level_AdjustmentData_MaxPhysicalValue")]
        [UsedFunctions("")]
        public void PostEditGenericTableLinTableEdit(DtmMethodArgument arg)
        {
            // Mode 0 turns the two percentages into height and scaled values. Any other mode turns
            // height and scaled values back into percentages. Both modes take the scaling range
            // from the PA output scale on PA devices.
            if (arg.Variables.GetVariable("GenericTableLinTableEditMode").ValueInt == 0)
            {
                double percentHeight = arg.Variables.GetVariable("GenericTableLtPercent").ValueDbl;
                double percentScaled = arg.Variables.GetVariable("GenericTableLtLinPercent").ValueDbl;

                double minScaled = 0.0;
                double maxScaled = 1.0;
                if (IsPa(arg))
                {
                    minScaled = arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueDbl;
                    maxScaled = arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueDbl;
                }
                else
                {
                    minScaled = arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueDbl;
                    maxScaled = arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl;
                }
                double minHeight = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
                double maxHeight = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;

                // Same formula as the grid's height column. For example, min 2, max 0 and 50
                // percent give (2 - 0) * 50 / 100 = 1.0.
                arg.Variables.GetVariable("GenericTableLtHeight").ValueDbl = (minHeight - maxHeight) * percentHeight / 100.0;

                // Same formula as the grid's scaled column. For example, range 0 to 200 and 25
                // percent give 50.
                arg.Variables.GetVariable("GenericTableLtScaled").ValueDbl = minScaled + (maxScaled - minScaled) * percentScaled / 100.0;
            }
            else
            {
                // The reverse direction reads every value as float and computes in float
                // precision; the results are stored back as doubles.
                float percentHeight = arg.Variables.GetVariable("GenericTableLtPercent").ValueFloat;
                float percentScaled = arg.Variables.GetVariable("GenericTableLtLinPercent").ValueFloat;

                float minScaled = IsPa(arg) ? arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueFloat : arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueFloat;
                float maxScaled = IsPa(arg) ? arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueFloat : arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueFloat;
                float minHeight = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueFloat;
                float maxHeight = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueFloat;

                // Both divisions below need a positive span. If the scaled maximum does not exceed
                // the minimum, or the minimum height does not exceed the maximum height, the
                // percentages read above are written back unchanged.
                if ((maxScaled - minScaled) > 0 && (minHeight - maxHeight) > 0)
                {
                    float sc = arg.Variables.GetVariable("GenericTableLtHeight").ValueFloat;
                    float pSC = arg.Variables.GetVariable("GenericTableLtScaled").ValueFloat;

                    // The scaled percentage is clamped to the range -110 to 110. For example,
                    // range 0 to 200 with a scaled value of 300 gives 150, which is stored as 110.
                    percentScaled = Math.Max(-110f, Math.Min(110f, (pSC - minScaled) / (maxScaled - minScaled) * 100f));
                    // The height percentage is not clamped. With min 2, max 0 and height 1.0, it
                    // is 1.0 / 2 * 100 = 50.
                    percentHeight = (sc / (minHeight - maxHeight) * 100.0f);
                }

                // Both percentages are always written, so the percent fields are refreshed even
                // when the guard skipped the conversion.
                arg.Variables.GetVariable("GenericTableLtPercent").ValueDbl = percentHeight;
                arg.Variables.GetVariable("GenericTableLtLinPercent").ValueDbl = percentScaled;
            }
        }

		#endregion

        #region APL Uhrzeit

        /// <summary>
        /// Collects the protocol switches, SNTP server names, clock, time-zone and daylight-saving
        /// settings into a RealTimeClock object and returns its serialized form.
        /// </summary>
        [DtmFunction("Daten für die Übernahme der Echtzeituhr")]
        [UsedVariables("APL_Protocols_SNTP,APL_Protocols_DHCP,APL_Protocols_SNMP,APL_Protocols_ModbusTCP,APL_Protocols_HTTP,APL_Protocols_FTP," +
            "APL_Protocols_Profinet,APL_Protocols_OPCUA,APL_Protocols_WhoIsZALVAREN,APL_Protocols_VVO_TCP,APL_Protocols_EthernetIP,APL_Protocols_LLDP,APL_Protocols_ICMP,APL_Protocols_VVO_Websocket,"+
            "APL_SntpServer1Name_ServerName,APL_SntpServer2Name_ServerName,RealTimeClockDate,RealTimeClockTime,TimeFormat,TimeZoneList_Zone,TimeZone_Offset," +
            "DaylightSaving_Enabled,DaylightSaving_Offset,DaylightSavingStart_Month,DaylightSavingStart_WeekDayInMonth,DaylightSavingStart_WeekDay,DaylightSavingStartTime," +
            "DaylightSavingEnd_Month,DaylightSavingEnd_WeekDayInMonth,DaylightSavingEnd_WeekDay,DaylightSavingEndTime")]
        [UsedFunctions("")]
        public override string GetSpecificDataRealTimeClockApl(DtmMethodArgument arg)
        {
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.RealTimeClock data = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.RealTimeClock();

            data.ProtocolsSntp = arg.Variables.GetVariable("APL_Protocols_SNTP").ValueInt;
            data.ProtocolsDhcp = arg.Variables.GetVariable("APL_Protocols_DHCP").ValueInt;
            data.ProtocolsSnmp = arg.Variables.GetVariable("APL_Protocols_SNMP").ValueInt;
            data.ProtocolsModbusTcp = arg.Variables.GetVariable("APL_Protocols_ModbusTCP").ValueInt;
            data.ProtocolsHttp = arg.Variables.GetVariable("APL_Protocols_HTTP").ValueInt;
            data.ProtocolsFtp = arg.Variables.GetVariable("APL_Protocols_FTP").ValueInt;
            data.ProtocolsProfinet = arg.Variables.GetVariable("APL_Protocols_Profinet").ValueInt;
            data.ProtocolsOpcua = arg.Variables.GetVariable("APL_Protocols_OPCUA").ValueInt;
            data.ProtocolsWhoIsZalvaren = arg.Variables.GetVariable("APL_Protocols_WhoIsZALVAREN").ValueInt;
            data.ProtocolsVvoTcp = arg.Variables.GetVariable("APL_Protocols_VVO_TCP").ValueInt;
            data.ProtocolsEthernetIp = arg.Variables.GetVariable("APL_Protocols_EthernetIP").ValueInt;
            data.ProtocolsLldp = arg.Variables.GetVariable("APL_Protocols_LLDP").ValueInt;
            data.ProtocolsIcmp = arg.Variables.GetVariable("APL_Protocols_ICMP").ValueInt;
            data.ProtocolsVvoWebsocket = arg.Variables.GetVariable("APL_Protocols_VVO_Websocket").ValueInt;

            data.SntpServer1Name = arg.Variables.GetVariable("APL_SntpServer1Name_ServerName").ValueStr;
            data.SntpServer2Name = arg.Variables.GetVariable("APL_SntpServer2Name_ServerName").ValueStr;

            // The clock counts as changed when either the date or the time variable is not in the
            // allDataLoaded state.
            data.ActualTimeChangedFlag = arg.Variables.GetVariable("RealTimeClockDate").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded ||
                                         arg.Variables.GetVariable("RealTimeClockTime").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

            // Both variables hold seconds since 1970-01-01; the date is taken from the first and
            // the time of day from the second.
            DateTime dateOrigin = new DateTime(1970, 1, 1).AddSeconds(arg.Variables.GetVariable("RealTimeClockDate").ValueDbl);
            DateTime timeOrigin = new DateTime(1970, 1, 1).AddSeconds(arg.Variables.GetVariable("RealTimeClockTime").ValueDbl);
            // Combining them drops any fraction of a second, and no time zone is applied to the
            // result.
            DateTime timestampOrigin = new DateTime(dateOrigin.Year, dateOrigin.Month, dateOrigin.Day, timeOrigin.Hour, timeOrigin.Minute, timeOrigin.Second);
            // OADate values are in days, so multiplying by 24 * 3600 gives seconds. A device time
            // one hour ahead of the local clock gives +3600, and one behind gives a negative
            // value.
            data.ActualTimeDifference = (timestampOrigin.ToOADate() - DateTime.Now.ToOADate()) * 24.0 * 3600.0;

            data.TimeFormat = arg.Variables.GetVariable("TimeFormat").ValueInt;
            data.TimeZone = arg.Variables.GetVariable("TimeZoneList_Zone").ValueInt;
            data.TimeZoneOffset = arg.Variables.GetVariable("TimeZone_Offset").ValueInt;
            data.DaylightSavingEnabled = arg.Variables.GetVariable("DaylightSaving_Enabled").ValueInt;
            data.DaylightSavingOffset = arg.Variables.GetVariable("DaylightSaving_Offset").ValueInt;
            data.DaylightSavingStartMonth = arg.Variables.GetVariable("DaylightSavingStart_Month").ValueInt;
            data.DaylightSavingStartWeekDayInMonth = arg.Variables.GetVariable("DaylightSavingStart_WeekDayInMonth").ValueInt;
            data.DaylightSavingStartWeekDay = arg.Variables.GetVariable("DaylightSavingStart_WeekDay").ValueInt;
            // The start time is seconds after midnight and is split by integer division. For
            // example, 9000 gives hour 2, and (9000 - 7200) / 60 gives minute 30. Leftover seconds
            // are dropped.
            data.DaylightSavingStartTimeHour = arg.Variables.GetVariable("DaylightSavingStartTime").ValueInt / 3600;
            data.DaylightSavingStartTimeMinute = (arg.Variables.GetVariable("DaylightSavingStartTime").ValueInt - (data.DaylightSavingStartTimeHour * 3600)) / 60;
            data.DaylightSavingEndMonth = arg.Variables.GetVariable("DaylightSavingEnd_Month").ValueInt;
            data.DaylightSavingEndWeekDayInMonth = arg.Variables.GetVariable("DaylightSavingEnd_WeekDayInMonth").ValueInt;
            data.DaylightSavingEndWeekDay = arg.Variables.GetVariable("DaylightSavingEnd_WeekDay").ValueInt;
            data.DaylightSavingEndTimeHour = arg.Variables.GetVariable("DaylightSavingEndTime").ValueInt / 3600;
            data.DaylightSavingEndTimeMinute = (arg.Variables.GetVariable("DaylightSavingEndTime").ValueInt - (data.DaylightSavingEndTimeHour * 3600)) / 60;

            return data.Serialize();
        }

        /// <summary>
        /// Splits the daylight-saving start time into separate hour and minute variables, stored as
        /// offline values.
        /// </summary>
        [DtmFunction("Startzeit Sommerzeitbeginn")]
        [UsedVariables("DaylightSavingStartTime,DaylightSavingStart_Hour,DaylightSavingStart_Minute")]
        [UsedFunctions("")]
        public void PostEditDaylightSavingStartTime(DtmMethodArgument arg)
        {
            // Whole minutes since midnight: 9000 seconds gives 150 minutes, hence hour 2 and
            // minute 30.
            int minuteOfDay = arg.Variables.GetVariable("DaylightSavingStartTime").ValueInt / 60;

            arg.Variables.GetVariable("DaylightSavingStart_Hour").SetOfflineValue(minuteOfDay / 60);
            arg.Variables.GetVariable("DaylightSavingStart_Minute").SetOfflineValue(minuteOfDay % 60);
        }

        /// <summary>
        /// Same split as the start time, applied to the daylight-saving end time.
        /// </summary>
        [DtmFunction("Startzeit Sommerzeitende")]
        [UsedVariables("DaylightSavingEndTime,DaylightSavingEnd_Hour,DaylightSavingEnd_Minute")]
        [UsedFunctions("")]
        public void PostEditDaylightSavingEndTime(DtmMethodArgument arg)
        {
            int minuteOfDay = arg.Variables.GetVariable("DaylightSavingEndTime").ValueInt / 60;

            arg.Variables.GetVariable("DaylightSavingEnd_Hour").SetOfflineValue(minuteOfDay / 60);
            arg.Variables.GetVariable("DaylightSavingEnd_Minute").SetOfflineValue(minuteOfDay % 60);
        }

        #endregion

    }
}
