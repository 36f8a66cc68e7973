/*
 * Backs the device pages for the real-time clock, the trend and echo-curve recording actions, and
 * measured-value simulation, all through variables read and written via `arg.Variables`. The clock
 * methods fill page variables and turn them back into serialized `RealTimeClock` data. The
 * recording methods build small XML command strings and copy an `activationState` attribute out of
 * reply messages. For simulation, `GetSimulationState` parses a `Simulation` message and marks the
 * first active child as active. It then calls `GetSimulationMeasuredValueSelection`, which turns
 * the active parameter name into a numeric selection. Next it calls
 * `PostEditSimulationMeasuredValueSelection`, which derives `Simulation_Unit` from that selection,
 * so the selection must be stored before the unit is derived. The visibility predicates read
 * `Simulation_Active` and `Simulation_MeasuredValueSelection`, so adding a selection index means
 * revisiting each switch over that index.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    using System.Xml;

    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

    public partial class P3Functions : DtmMethodsBase
    {
        #region P3Functions methodes

        /// <summary>
        /// Prefills the APL clock page. The same seconds string is written to both
        /// `RealTimeClockDate` and `RealTimeClockTime`, and each daylight-saving switch time is
        /// turned from hour and minute parts into seconds after midnight. The last SNTP sync is
        /// formatted as readable text. The method returns `true` on every path that does not throw,
        /// so callers cannot use the result to detect a failure.
        /// </summary>
        [DtmFunction("Vorbelegung der Parameter für Seite Datum/Uhrzeit für APL-Sensor")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool SetPageRealTimeClockApl(DtmMethodArgument arg, string systemDtTotalSeconds)
        {
            arg.Variables.GetVariable("RealTimeClockDate").SetOnlineValue(systemDtTotalSeconds);
            arg.Variables.GetVariable("RealTimeClockTime").SetOnlineValue(systemDtTotalSeconds);

            // Seconds after midnight = hour * 3600 + minute * 60; for example 02:30 gives 2 * 3600
            // + 30 * 60 = 9000. The product is computed from `ValueInt` whether or not the parts
            // have been read from the device yet.
            int tmpDaylightSavingStartTime = arg.Variables.GetVariable("DaylightSavingStart_Hour").ValueInt * 3600 + arg.Variables.GetVariable("DaylightSavingStart_Minute").ValueInt * 60;
            // When both parts are fully loaded, the result is stored as an online value; otherwise
            // it is stored as an offline value, so values not yet read from the device are not
            // shown as device data.
            if (arg.Variables.GetVariable("DaylightSavingStart_Hour").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded && arg.Variables.GetVariable("DaylightSavingStart_Minute").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                arg.Variables.GetVariable("DaylightSavingStartTime").SetOnlineValue(tmpDaylightSavingStartTime);
            else
                arg.Variables.GetVariable("DaylightSavingStartTime").SetOfflineValue(tmpDaylightSavingStartTime);

            // Same conversion for the end of daylight saving time; for example 03:00 gives 3 *
            // 3600 + 0 * 60 = 10800.
            int tmpDaylightSavingEndTime = arg.Variables.GetVariable("DaylightSavingEnd_Hour").ValueInt * 3600 + arg.Variables.GetVariable("DaylightSavingEnd_Minute").ValueInt * 60;
            if (arg.Variables.GetVariable("DaylightSavingStart_Hour").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded && arg.Variables.GetVariable("DaylightSavingStart_Minute").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                arg.Variables.GetVariable("DaylightSavingEndTime").SetOnlineValue(tmpDaylightSavingEndTime);
            else
                arg.Variables.GetVariable("DaylightSavingEndTime").SetOfflineValue(tmpDaylightSavingEndTime);

            //Letzter Sync
            if ((arg.Variables.GetVariable("LastSntpSyncTime_Year").ValueInt != 0 && arg.Variables.GetVariable("LastSntpSyncTime_Month").ValueInt != 0) && arg.Variables.GetVariable("LastSntpSyncTime_Day").ValueInt != 0)
            {
                // Reached only when year, month and day are all non-zero; hour, minute and second
                // may be zero. The `DateTime` constructor throws `ArgumentOutOfRangeException` for
                // values outside its ranges, such as month 13 or second 60, and nothing here
                // catches it.
                DateTime lastSyncTime = new DateTime(
                arg.Variables.GetVariable("LastSntpSyncTime_Year").ValueInt,
                arg.Variables.GetVariable("LastSntpSyncTime_Month").ValueInt,
                arg.Variables.GetVariable("LastSntpSyncTime_Day").ValueInt,
                arg.Variables.GetVariable("LastSntpSyncTime_Hour").ValueInt,
                arg.Variables.GetVariable("LastSntpSyncTime_Minute").ValueInt,
                arg.Variables.GetVariable("LastSntpSyncTime_Second").ValueInt
                );
                // `DateTime.ToString()` without arguments uses the current culture's date and time
                // pattern, so the shown text depends on the machine's regional settings.
                arg.Variables.GetVariable("LastSntpSyncTimeAscii").SetOnlineValue(lastSyncTime.ToString());
            }
            else
                arg.Variables.GetVariable("LastSntpSyncTimeAscii").SetOnlineValue("---");

            return true;
        }

        /// <summary>
        /// Maps a UTC offset given in total minutes to a 1-based selection index for the time-zone
        /// list, from 1 for -12:00 up to 38 for +14:00 in ascending offset order. Any offset not
        /// listed, including offsets with odd minutes such as +7:30 (450), returns 0.
        /// </summary>
        [DtmFunction("Auswahlmöglichkeiten für die Zeitzone")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public int GetTimeZone(int TotalMinutes)
        {
            int TimeZoneSelection = 0;

            // Only exact matches count; there is no rounding, so an offset of 331 minutes returns
            // 0 rather than the index for +5:30.
            switch (TotalMinutes)
            {
                // Each label is written as hours * 60 plus or minus the minutes; for example -12 *
                // 60 = -720 gives 1.
                case -12 * 60:
                    TimeZoneSelection = 1;
                    break;
                case -11 * 60:
                    TimeZoneSelection = 2;
                    break;
                // For negative offsets the minutes carry the same sign as the hours: -9 * 60 - 30
                // = -570 minutes (-9:30) gives 3.
                case -9 * 60 - 30:
                    TimeZoneSelection = 3;
                    break;
                case -9 * 60:
                    TimeZoneSelection = 4;
                    break;
                case -8 * 60:
                    TimeZoneSelection = 5;
                    break;
                case -7 * 60:
                    TimeZoneSelection = 6;
                    break;
                case -6 * 60:
                    TimeZoneSelection = 7;
                    break;
                case -5 * 60:
                    TimeZoneSelection = 8;
                    break;
                case -4 * 60:
                    TimeZoneSelection = 9;
                    break;
                // -3:30 is -210 minutes, which gives 10.
                case -3 * 60 - 30:
                    TimeZoneSelection = 10;
                    break;
                case -3 * 60:
                    TimeZoneSelection = 11;
                    break;
                case -2 * 60 - 30:
                    TimeZoneSelection = 12;
                    break;
                case -2 * 60:
                    TimeZoneSelection = 13;
                    break;
                case -1 * 60:
                    TimeZoneSelection = 14;
                    break;
                // UTC itself (0 minutes) gives 15, the midpoint of the ascending list.
                case 0 * 60:
                    TimeZoneSelection = 15;
                    break;
                case 1 * 60:
                    TimeZoneSelection = 16;
                    break;
                case 2 * 60:
                    TimeZoneSelection = 17;
                    break;
                case 3 * 60:
                    TimeZoneSelection = 18;
                    break;
                case 3 * 60 + 30:
                    TimeZoneSelection = 19;
                    break;
                case 4 * 60:
                    TimeZoneSelection = 20;
                    break;
                case 4 * 60 + 30:
                    TimeZoneSelection = 21;
                    break;
                case 5 * 60:
                    TimeZoneSelection = 22;
                    break;
                // +5:30 is 330 minutes, which gives 23.
                case 5 * 60 + 30:
                    TimeZoneSelection = 23;
                    break;
                // +5:45 is 345 minutes, which gives 24; quarter-hour offsets are matched only
                // where a case lists them.
                case 5 * 60 + 45:
                    TimeZoneSelection = 24;
                    break;
                case 6 * 60:
                    TimeZoneSelection = 25;
                    break;
                case 6 * 60 + 30:
                    TimeZoneSelection = 26;
                    break;
                case 7 * 60:
                    TimeZoneSelection = 27;
                    break;
                case 8 * 60:
                    TimeZoneSelection = 28;
                    break;
                case 8 * 60 + 45:
                    TimeZoneSelection = 29;
                    break;
                case 9 * 60:
                    TimeZoneSelection = 30;
                    break;
                case 9 * 60 + 30:
                    TimeZoneSelection = 31;
                    break;
                case 10 * 60:
                    TimeZoneSelection = 32;
                    break;
                case 10 * 60 + 30:
                    TimeZoneSelection = 33;
                    break;
                case 11 * 60:
                    TimeZoneSelection = 34;
                    break;
                case 12 * 60:
                    TimeZoneSelection = 35;
                    break;
                // +12:45 is 765 minutes, which gives 36.
                case 12 * 60 + 45:
                    TimeZoneSelection = 36;
                    break;
                case 13 * 60:
                    TimeZoneSelection = 37;
                    break;
                case 14 * 60:
                    TimeZoneSelection = 38;
                    break;
                // 0 is the result for every offset outside the list and is also the variable's
                // initial value.
                default:
                    TimeZoneSelection = 0;
                    break;
            }

            return TimeZoneSelection;
        }

        /// <summary>
        /// Builds the command that stops device trend recording. The resulting XML is
        /// `&lt;TBAction&gt;&lt;TB_000 enabled="1"&gt;&lt;STATUS enabled="1" valueStr="0"
        /// valueStrFm="" status=""/&gt;&lt;/TB_000&gt;&lt;/TBAction&gt;`. `arg` is not read.
        /// </summary>
        [DtmFunction("Daten für das Stoppen der Trendaufzeichnung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetSpecificDataStopDeviceTrendAssistent(DtmMethodArgument arg)
        {
            XmlElement element, parent;
            XmlDocument xmldoc = new XmlDocument();
            // The string passed to `LoadXml` has no XML declaration, so `OuterXml` at the end
            // returns the bare element markup.
            xmldoc.LoadXml("<TBAction/>");

            element = xmldoc.CreateElement("TB_000");
            element.SetAttribute("enabled", "1");
            xmldoc.DocumentElement.AppendChild(element);

            // The XPath `TBAction/TB_000` is evaluated from the document node and finds the
            // `TB_000` element appended just above, which then becomes the parent of `STATUS`.
            parent = (XmlElement)xmldoc.SelectSingleNode("TBAction/TB_000");

            element = xmldoc.CreateElement("STATUS");
            element.SetAttribute("enabled", "1");
            // `valueStr` is set to "0" and the other attributes are left empty; these literals are
            // the whole payload.
            element.SetAttribute("valueStr", "0");
            element.SetAttribute("valueStrFm", "");
            element.SetAttribute("status", "");
            parent.AppendChild(element);

            return xmldoc.OuterXml;
        }

        /// <summary>
        /// Returns `&lt;EchoCurveStorage selection="StopRecording"/&gt;`; `arg` is not read.
        /// </summary>
        [DtmFunction("Daten für das Stoppen der Echokurvenaufzeichnung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetSpecificDataStopEchoStorageAssistent(DtmMethodArgument arg)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml("<EchoCurveStorage/>");
            xmldoc.DocumentElement.SetAttribute("selection", "StopRecording");
            return xmldoc.OuterXml;
        }

        /// <summary>
        /// Returns `&lt;EchoCurveStorage selection="StoreCurve"/&gt;`, which differs from the stop
        /// command only in the `selection` attribute; `arg` is not read.
        /// </summary>
        [DtmFunction("Daten für das Stoppen der Echokurvenaufzeichnung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetSpecificDataStoreEchoStorageAssistent(DtmMethodArgument arg)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml("<EchoCurveStorage/>");
            xmldoc.DocumentElement.SetAttribute("selection", "StoreCurve");
            return xmldoc.OuterXml;
        }

        /// <summary>
        /// Converts the clock page back into `RealTimeClock` data. It combines the date from one
        /// variable with the time of day from the other and stores the difference from the PC clock
        /// in seconds, together with the time format and, for some device types, the weekday.
        /// </summary>
        [DtmFunction("Daten für die Übernahme der Echtzeituhr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetSpecificDataRealTimeClock(DtmMethodArgument arg)
        {
            RealTimeClock rtc = new RealTimeClock();

            // Both variables hold seconds since 1970-01-01. The base `DateTime` has an unspecified
            // kind, so no UTC-to-local conversion is applied here.
            DateTime tmpDate = new DateTime(1970, 1, 1).AddSeconds(arg.Variables.GetVariable("RealTimeClockDate").ValueDbl);
            DateTime tmpTime = new DateTime(1970, 1, 1).AddSeconds(arg.Variables.GetVariable("RealTimeClockTime").ValueDbl);

            // Only the year, month and day of `tmpDate` and the hour, minute and second of
            // `tmpTime` are used, so each variable contributes just its own part, and fractions of
            // a second are dropped.
            DateTime tmpDt = new DateTime(tmpDate.Year, tmpDate.Month, tmpDate.Day, tmpTime.Hour, tmpTime.Minute, tmpTime.Second);

            // OLE Automation dates count days, so the difference in days * 24 * 3600 gives
            // seconds. For example, a device time one hour after `DateTime.Now` gives about
            // 0.0416667 days, which is 3600 seconds. A negative result means the entered time is
            // earlier than the PC's local time.
            rtc.ActualTimeDifference = ((tmpDt.ToOADate() - DateTime.Now.ToOADate()) * 24.0 * 3600.0);
            rtc.TimeFormat = arg.Variables.GetVariable("TimeFormat").ValueInt;
            // `WeekDay` is set only for device types accepted by `IsAura` or `IsAirG2`; for other
            // types it keeps whatever `RealTimeClock` starts with.
            if (IsAura(arg.Context.DeviceTypeId) || IsAirG2(arg.Context.DeviceTypeId))
                rtc.WeekDay = arg.Variables.GetVariable("Time_WeekDay").ValueInt;

            return rtc.Serialize();
        }

        /// <summary>
        /// Serializes a new `RealTimeClock` with none of its properties assigned here and without
        /// reading `arg`. The method is virtual, so derived function classes can supply device data
        /// instead.
        /// </summary>
        [DtmFunction("Daten für die Übernahme der Echtzeituhr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetSpecificDataRealTimeClockApl(DtmMethodArgument arg)
        {
            RealTimeClock rtc = new RealTimeClock();
            
            return rtc.Serialize();
        }

        /// <summary>
        /// Copies the `activationState` attribute of the reply's root element into the variable
        /// whose name is passed in the `activationState` parameter. The parameter is a variable
        /// name, not the attribute value.
        /// </summary>
        [DtmFunction("Daten für die Trendaufzeichnung an das UI übergeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void GetTrendRecordedState(DtmMethodArgument arg, string activationState, string messageString)
        {
            XmlDocument xmldoc = new XmlDocument();
            // `LoadXml` throws `XmlException` for malformed text. If the root has no
            // `activationState` attribute, `GetAttribute` returns an empty string, and that empty
            // string is what gets written.
            xmldoc.LoadXml(messageString);
            arg.Variables.GetVariable(activationState).SetOnlineValue(xmldoc.DocumentElement.GetAttribute("activationState"));
        }

        /// <summary>
        /// Works like `GetTrendRecordedState`, but for echo-curve storage replies: the root's
        /// `activationState` attribute goes into the variable named by the parameter.
        /// </summary>
        [DtmFunction("Daten für die Echospeicheraufzeichnung an das UI übergeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void GetEchoStorageRecordedState(DtmMethodArgument arg, string activationState, string messageString)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(messageString);
            arg.Variables.GetVariable(activationState).SetOnlineValue(xmldoc.DocumentElement.GetAttribute("activationState"));
        }

        /// <summary>
        /// Applies a simulation status message to the simulation page. The message is expected to
        /// have a `Simulation` root whose children carry `simuActive`, `simuName` and `simuValue`
        /// attributes. Only the first child with `simuActive` equal to "1" is used; any later
        /// active child is ignored.
        /// </summary>
        [DtmFunction("Daten für die Simulation an das UI übergeben")]
        [UsedVariables("Simulation_Active,Simulation_Value")]
        [UsedFunctions("")]
        public void GetSimulationState(DtmMethodArgument arg, string messageString)
        {
            // The selection variable is marked as loaded before parsing, so it counts as loaded
            // even when the message has no `Simulation` root.
            arg.Variables.GetVariable("Simulation_MeasuredValueSelection").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(messageString);
            // `SelectSingleNode("Simulation")` is evaluated from the document node, so it matches
            // only a root element named `Simulation`; for any other root the variables are left
            // untouched.
            if ((xmldoc.SelectSingleNode("Simulation") as XmlElement) != null)
            {
                // Active flag and value are reset first, so a message with no active child leaves
                // the page showing an inactive simulation with value 0.0.
                arg.Variables.GetVariable("Simulation_Active").SetOnlineValue(0);
                arg.Variables.GetVariable("Simulation_Value").SetOnlineValue(0.0);
                XmlElement simu = (XmlElement)xmldoc.SelectSingleNode("Simulation");
                // The loop casts every child node to `XmlElement`. Comments or other non-element
                // children inside `Simulation` would therefore throw `InvalidCastException`.
                foreach (XmlElement child in simu.ChildNodes)
                {
                    if (child.GetAttribute("simuActive") == "1")
                    {
                        // The function object is looked up through the context's function
                        // namespace and cast to `P3Functions`. This lets a derived class's
                        // overrides of the virtual selection method take part; the cast throws if
                        // the namespace resolves to a different class.
                        P3Functions func = (P3Functions)GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

                        // The selection must be set before
                        // `PostEditSimulationMeasuredValueSelection` runs, because that method
                        // reads `Simulation_MeasuredValueSelection` to pick the unit.
                        func.GetSimulationMeasuredValueSelection(arg);     
                        // At this point `Simulation_Active` is still 0 from the reset above, so
                        // the value that `PostEditSimulationMeasuredValueSelection` copies in
                        // through `GetSimulationMeasuredValue` is 0.0. The parsed `simuValue`
                        // below then replaces it.
                        func.PostEditSimulationMeasuredValueSelection(arg);

                        // `int.Parse` of the attribute always yields 1 here, because the branch is
                        // entered only when the attribute text is exactly "1".
                        arg.Variables.GetVariable("Simulation_Active").SetOnlineValue(int.Parse(child.GetAttribute("simuActive")));

                        // Switching-state and coverage simulations keep their value in the list
                        // variable; every other `simuName` writes to the numeric value.
                        // `double.Parse` uses the current culture and throws `FormatException`
                        // when `simuValue` is empty or not numeric in that culture.
                        switch (child.GetAttribute("simuName"))
                        {
                            case "SimulationSwitchingState1":
                            case "SimulationSwitchingState2":
                            case "SimulationCoverageState":
                            case "SimulationSwitchingState":
                                arg.Variables.GetVariable("Simulation_ValueList").SetOnlineValue(double.Parse(child.GetAttribute("simuValue")));
                                break;
                            default:
                                arg.Variables.GetVariable("Simulation_Value").SetOnlineValue(double.Parse(child.GetAttribute("simuValue")));
                                break;
                        }

                        // Leaves the loop after the first active child.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the display format for the simulation value. It passes the numeric unit code
        /// from `Simulation_Unit` and the fixed argument 3 to `FormatInfo`.
        /// </summary>
        [DtmFunction("Simulation: Formatierung des Simulationswertes")]
        [UsedVariables("Simulation_Unit")]
        [UsedFunctions("formatInfo")]
        public int SimulationFormat(DtmMethodArgument arg)
        {
            return this.FormatInfo(arg, arg.Variables.GetVariable("Simulation_Unit").ValueInt, 3);
        }

        /// <summary>
        /// Lists the four level-simulation enable parameters. `GetSimulationMeasuredValueSelection`
        /// maps them to selections 0, 6, 1 and 2 in the order given. The method is virtual, so
        /// device-specific classes can return other names.
        /// </summary>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId virtualSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = virtualSubDevice.BusType;
            
            return new string[] { 
                "Level_SimulationPhysical_Enable", 
                "Level_SimulationHeight_Enable", 
                "Level_SimulationPercent_Enable", 
                "Level_SimulationLinPercent_Enable" 
            };
        }

        /// <summary>
        /// Virtual list of simulation value parameter names. The base version returns a
        /// single-element array and does not use the bus type it computes.
        /// </summary>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string[] GetParNameSimulationValues(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId virtualSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = virtualSubDevice.BusType;
            
            return new string[] { 
                "" 
            };
        }

        /// <summary>
        /// Maps the name of the active simulation enable parameter to the numeric
        /// `Simulation_MeasuredValueSelection`. This index drives the unit choice and the
        /// visibility predicates. Names that stand for the same measured value in different
        /// variants (for example PA and FF function blocks) share one index.
        /// </summary>
        [DtmFunction("Messwertauswahl vorbelegen")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetActiveSimulationName")]
        public virtual void GetSimulationMeasuredValueSelection(DtmMethodArgument arg)
        {
            // When `GetActiveSimulationName` returns null, the selection variable is left
            // unchanged rather than reset.
            string simulationName = GetActiveSimulationName(arg);

            if (simulationName != null)
            {
                // Unknown names fall through to the default branch and keep 0, the same index as
                // `Level_SimulationPhysical_Enable`. An unmapped name is therefore shown as the
                // physical value.
                int selection = 0;
                switch (simulationName)
                {
                    case "Level_SimulationPhysical_Enable":
                        selection = 0;
                        break;

                    case "Level_SimulationPercent_Enable":
                    case "SimulationPercent_Enable":
                        selection = 1;
                        break;

                    case "Level_SimulationLinPercent_Enable":
                    case "SimulationLinPercent_Enable":
                        selection = 2;
                        break;

                    case "Level_SimulationScaling_Enable":
                        selection = 3;
                        break;

                    case "MainCurrentOutput_Simulation_Enable":
                    case "SimulationCurrentOutput_Enable":
                    case "SimulationCurrent_Enable":
                        selection = 4;
                        break;

                    case "Simulation_Temperature_Enable":
                    case "Simulation_ElectronicTemperature_Enable":
                        selection = 5;
                        break;

                    case "Level_SimulationHeight_Enable":
                    case "Simulation_Level_Enable":
                        selection = 6;
                        break;

                    // Function-block names map by block number: FB1 gives 7, FB2 gives 8 and FB3
                    // gives 9. For example, `FF_FB2_Simulate_EnableDisable` gives 8.
                    case "PA_FB1_Simulate_Enabled":
                    case "FF_FB1_Simulate_EnableDisable":
                        selection = 7;
                        break;

                    case "PA_FB2_Simulate_Enabled":
                    case "FF_FB2_Simulate_EnableDisable":
                        selection = 8;
                        break;

                    case "PA_FB3_Simulate_Enabled":
                    case "FF_FB3_Simulate_EnableDisable":
                        selection = 9;
                        break;

                    // The numbering has gaps. Indices 10 and 13 to 19 are never produced here,
                    // although the unit and visibility switches do handle some of them.
                    case "Level_SimulationReliability_Enable":
                        selection = 11;
                        break;

                    case "Simulation_Dielectricity_Enable":
                        selection = 12;
                        break;

                    case "SecondCurrentOutput_Simulation_Enable":
                        selection = 20;
                        break;

                    case "Level_SimulationMeasurementRate_Enable":
                        selection = 24;
                        break;

                    case "SimulationDensityValue_Enable":
                        selection = 25;
                        break;

                    case "SimulationSensorTemperatureValue_Enable":
                        selection = 26;
                        break;

                    case "SimulationDifferentialPressure_Enable":
                        selection = 27;
                        break;

                    case "SimulationSwitchingState1_Enable":
                        selection = 28;
                        break;

                    case "SimulationSwitchingState2_Enable":
                        selection = 29;
                        break;

                    case "SensorInputVoltageSimulation_Enable":
                        selection = 30;
                        break;

                    case "Simulation_PmtCounts_Enable":
                        selection = 31;
                        break;

                    case "Simulation_ProcessValue_Enable":
                        selection = 32;
                        break;

                    case "Simulation_AplSignalNoiseRatio_Enable":
                        selection = 34;
                        break;

                    case "Level_SimulationStage_Enable":
                        selection = 35;
                        break;

                    case "SimulationCoverageState_Enable":
                        selection = 36;
                        break;

                    case "SimulationFrequencyValue_Enable":
                        selection = 37;
                        break;

                    case "SimulationAmplitude1ValuePercent_Enable":
                        selection = 38;
                        break;

                    // The PN function-block names map to 39 to 43, which
                    // `PostEditSimulationMeasuredValueSelection` gives the physical, scaled or
                    // percent units.
                    case "PN_FB_Distance_Simulate_Enable":
                        selection = 39;
                        break;

                    case "PN_FB_Level_Simulate_Enable":
                        selection = 40;
                        break;

                    case "PN_FB_Volume_Simulate_Enable":
                        selection = 41;
                        break;

                    case "PN_FB_Percent_Simulate_Enable":
                        selection = 42;
                        break;

                    case "PN_FB_LinPercent_Simulate_Enable":
                        selection = 43;
                        break;
                    
                    default:
                        break;
                }
                // Written as an online value, so the selection is shown as device data.
                arg.Variables.GetVariable("Simulation_MeasuredValueSelection").SetOnlineValue(selection);
            }
        }

        /// <summary>
        /// True only when `Simulation_Active` is exactly 0. Any other value, including values other
        /// than 1, hides the start action.
        /// </summary>
        [DtmFunction("gibt an ob Simulation gestartet werden kann")]
        [UsedVariables("")]
        [UsedFunctions("Simulation_Active")]
        public bool SimulationStartVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("Simulation_Active").ValueInt == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// True only when `Simulation_Active` is exactly 1. A value such as 2 makes both this and
        /// `SimulationStartVisible` return false.
        /// </summary>
        [DtmFunction("gibt an ob Simulation gestoppt werden kann")]
        [UsedVariables("")]
        [UsedFunctions("Simulation_Active")]
        public bool SimulationStopVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("Simulation_Active").ValueInt == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Shows the numeric value input only while a simulation is active and the selection is one
        /// of the listed indices. Index 48 is also accepted by `GenericSimulationListValueVisible`,
        /// so both inputs can be visible at once.
        /// </summary>
        [DtmFunction("gibt an ob die Eingabe eine Simulationswertes möglich ist")]
        [UsedVariables("Simulation_ValueList, Simulation_Active")]
        [UsedFunctions("")]
        public virtual bool GenericSimulationValueVisible(DtmMethodArgument arg)
        {
            int m_SimulationMeasuredValueSelection = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;

            if (arg.Variables.GetVariable("Simulation_Active").ValueInt == 1)
            {
                // Excluded selections return false: 10, 16, 23, 28, 29, 36, and every index above
                // 53.
                switch (m_SimulationMeasuredValueSelection)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 30:
                    case 31:
                    case 32:
                    case 33:
                    case 34:
                    case 35:
                    case 37:
                    case 38:
                    case 39:
                    case 40:
                    case 41:
                    case 42:
                    case 43:
                    case 44:
                    case 45:
                    case 46:
                    case 47: 
                    case 48:
                    case 49: 
                    case 50:
                    case 51: 
                    case 52: 
                    case 53:
                         return true;
                    default:
                        return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Shows the list input only while a simulation is active and the selection is 28, 29, 36
        /// or 48.
        /// </summary>
        [DtmFunction("gibt an ob die Auswahl eines Simulationswertes aus der Liste möglich ist")]
        [UsedVariables("Simulation_ValueList, Simulation_Active")]
        [UsedFunctions("")]
        public bool GenericSimulationListValueVisible(DtmMethodArgument arg)
        {
            int m_SimulationMeasuredValueSelection = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;

            if (arg.Variables.GetVariable("Simulation_Active").ValueInt == 1)
            {
                switch (m_SimulationMeasuredValueSelection)
                {
                    case 28:
                    case 29:
                    case 36:
                    case 48:
                        return true;
                    default:
                        return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// True when either input is visible. Because `GenericSimulationValueVisible` is virtual,
        /// an override changes this result too; the `||` skips that call when the list input is
        /// already visible.
        /// </summary>
        [DtmFunction("gibt an ob der Button für die Übernahme eines Messwertes sichtbar ist")]
        [UsedVariables("")]
        [UsedFunctions("GenericSimulationListValueVisible, GenericSimulationValueVisible")]
        public bool SimulationUpdateValueVisible(DtmMethodArgument arg)
        {
            if (this.GenericSimulationListValueVisible(arg) || this.GenericSimulationValueVisible(arg))
                return true;
            else
                return false;
        }

        /// <summary>
        /// The selection can be changed only while no simulation is active and the online info does
        /// not report simulation as locked.
        /// </summary>
        [DtmFunction("gibt an ob Simulation läuft")]
        [UsedVariables("Simulation_Active")]
        [UsedFunctions("")]
        public bool SimulationMeasuredValueSelectionEnabled(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("Simulation_Active").ValueInt == 0 && !arg.Context.OnlineInfo.IsSimulationLocked)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Runs after the measured-value selection changes. It derives `Simulation_Unit` from the
        /// selection and then copies the current simulation value into either the list variable or
        /// the numeric variable, depending on the selection.
        /// </summary>
        [DtmFunction("Nach Änderung der Messwertauswahl wird die Einheit übernommen")]
        [UsedVariables("Simulation_MeasuredValueSelection, Level_ScaledValue_Unit, ElectronicTemperatureValue_Unit, Level_PhysicalDistanceAndHeightValues_Unit2,PA_FB1_OutScale_UnitCode, FF_FB1_OutScale_UnitCode, PA_FB2_OutScale_UnitCode, FF_FB2_OutScale_UnitCode, PA_FB3_OutScale_UnitCode, FF_FB3_OutScale_UnitCode,Level_ReliabilityValue_Unit, LayerThicknessValue_Unit, SecondCurrent_Value_Unit, SensorStaticPressureValue_Unit, FlowValue_Unit, MeasurementRateValue_Unit,DensityValue_Unit, SensorTemperatureValue_Unit, PressureValue_Unit, SensorInputVoltage_Unit, APL_SignalNoiseRatioValue_Unit")]
        [UsedFunctions("")]
        public void PostEditSimulationMeasuredValueSelection(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId virtualSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = virtualSubDevice.BusType;

            // The HART-converted unit set here stays in place for every selection without a case
            // below, such as 10, 16, 23, 28, 29, 46, 48 and 53.
            int unitcode = UnitList.GetUnitCodeFromHart(57, arg.Context);                                                       // %, ascii

            switch (arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt)
            {
                case 0:
                    // The name of the unit variable for the physical value comes from
                    // `GetParNameSimulationPhysicalUnit`, so device classes decide which variable
                    // is read.
                    unitcode = arg.Variables.GetVariable(this.GetParNameSimulationPhysicalUnit(arg)).ValueInt;       // Level_VolumePhysicalValue_Unit
                    break;
                case 1:
                    unitcode = UnitList.GetUnitCodeFromHart(57, arg.Context);                                                       // %, ascii
                    break;
                case 2:
                    unitcode = UnitList.GetUnitCodeFromHart(57, arg.Context);                                                       // %, ascii
                    break;
                case 3:
                    unitcode = arg.Variables.GetVariable(this.GetParNameSimulationScaledUnit(arg)).ValueInt;                                       // Level_ScaledValue_Unit
                    break;
                case 4:
                    unitcode = UnitList.GetUnitCodeFromHart(39, arg.Context);                                                       // mA 
                    break;
                case 5:
                    unitcode = arg.Variables.GetVariable("ElectronicTemperatureValue_Unit").ValueInt;                   // Electronic Temperature Unit
                    break;
                case 6:
                    unitcode = arg.Variables.GetVariable(this.GetParNameHeightUnit(arg)).ValueInt;                                                   // HEIGHT unit
                    break;
                case 7:
                    // Selections 7 to 9 use the HART-converted unit for PROFIBUS; every other bus
                    // type reads the unit of the matching FF function block output scale.
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        unitcode = UnitList.GetUnitCodeFromHart(57, arg.Context);
                    else
                        unitcode = arg.Variables.GetVariable("FF_FB1_OutScale_UnitCode").ValueInt; // PA_FB1_OutScale_UnitCode
                    break;
                case 8:
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        unitcode = UnitList.GetUnitCodeFromHart(57, arg.Context);
                    else
                        unitcode = arg.Variables.GetVariable("FF_FB2_OutScale_UnitCode").ValueInt; // PA_FB2_OutScale_UnitCode
                    break;
                case 9:
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        unitcode = UnitList.GetUnitCodeFromHart(57, arg.Context);
                    else
                        unitcode = arg.Variables.GetVariable("FF_FB3_OutScale_UnitCode").ValueInt; // PA_FB3_OutScale_UnitCode
                    break;

                case 11:
                    unitcode = arg.Variables.GetVariable("Level_ReliabilityValue_Unit").ValueInt;
                    break;
                case 12:
                    unitcode = arg.Variables.GetVariable("DielectricityValue_Unit").ValueInt;                           // DK (IEC62491) 
                    break;

                case 13:
                    unitcode = arg.Variables.GetVariable("Interface_PhysicalDistanceAndHeightValues_Unit1").ValueInt;
                    break;
                case 14:
                    unitcode = UnitList.GetUnitCodeFromHart(57, arg.Context);                                                       // %, ascii
                    break;
                case 15:
                    unitcode = UnitList.GetUnitCodeFromHart(57, arg.Context);                                                       // %, ascii
                    break;
                case 17:
                    unitcode = arg.Variables.GetVariable("Interface_PhysicalDistanceAndHeightValues_Unit2").ValueInt;
                    break;
                case 18:
                    unitcode = arg.Variables.GetVariable("Interface_ReliabilityValue_Unit").ValueInt;
                    break;
                case 19:
                    unitcode = arg.Variables.GetVariable("LayerThicknessValue_Unit").ValueInt;
                    break;

                case 20:
                    unitcode = arg.Variables.GetVariable("SecondCurrent_Value_Unit").ValueInt;                  // SecondCurrentOutputValue_Unit
                    break;
                case 21:
                    unitcode = arg.Variables.GetVariable("SensorStaticPressureValue_Unit").ValueInt;
                    break;
                case 22:
                    unitcode = arg.Variables.GetVariable("FlowValue_Unit").ValueInt;
                    break;

                case 24:
                    unitcode = arg.Variables.GetVariable("MeasurementRateValue_Unit").ValueInt;
                    break;
                case 25:
                    unitcode = arg.Variables.GetVariable("DensityValue_Unit").ValueInt;
                    break;
                case 26:
                    unitcode = arg.Variables.GetVariable("SensorTemperatureValue_Unit").ValueInt;
                    break;
                case 27:
                    unitcode = arg.Variables.GetVariable("PressureValue_Unit").ValueInt;                       // UnitSelectionPressureProcessUnit_Unit
                    break;

                case 30:
                    unitcode = arg.Variables.GetVariable("SensorInputVoltage_Unit").ValueInt;
                    break;
                case 31:
                case 47:
                    // Selections 31 and 47 share the HART-converted code 240.
                    unitcode = UnitList.GetUnitCodeFromHart(240, arg.Context);                                      // count
                    break;
                case 32:
                    unitcode = arg.Variables.GetVariable("Density_ProcessTemperature_Unit").ValueInt;
                    break;
                case 33:
                    unitcode = arg.Variables.GetVariable("SigProc_PmtTemperature_Unit").ValueInt;
                    break;
                case 34:
                    unitcode = arg.Variables.GetVariable("APL_SignalNoiseRatioValue_Unit").ValueInt; 
                    break;
                case 35:
                    unitcode = arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Unit1").ValueInt;
                    break;

                case 36:
                    // Selections 36, 37, 38, 42, 43 and 52 store these numbers directly, without
                    // the `GetUnitCodeFromHart` conversion used in other cases.
                    unitcode = 57;
                    break;
                case 37:
                    unitcode = 38;
                    break;
                case 38:
                    unitcode = 57; // %, ascii
                    break;

                case 39:
                case 40:
                    unitcode = arg.Variables.GetVariable(this.GetParNameSimulationPhysicalUnit(arg)).ValueInt;          // Level_PhysicalDistanceValue_Unit
                    break;

                case 41:
                    unitcode = arg.Variables.GetVariable(this.GetParNameSimulationScaledUnit(arg)).ValueInt;         // Level_ScaledValue_Unit
                    break;

                case 42:
                case 43:
                    unitcode = 1342; // %, float
                    break;

                case 44:
                case 49:
                    unitcode = arg.Variables.GetVariable("Units_DensityUnit_Unit").ValueInt;
                    break;
                case 45:
                    // For selection 45 the variable name passed to `GetVariable` is an empty
                    // string.
                    unitcode = arg.Variables.GetVariable("").ValueInt;
                    break;
                case 50:
                    unitcode = arg.Variables.GetVariable("Units_MassFlowUnit_Unit").ValueInt;
                    break;
                case 51:
                    unitcode = arg.Variables.GetVariable("Units_SpeedUnit_Unit").ValueInt;
                    break;
                case 52:
                    unitcode = 58; //°C
                    break;    
            }

            // The unit is assigned through `ValueInt`, not `SetOnlineValue`, so the online or
            // offline marking used elsewhere is not applied to it.
            arg.Variables.GetVariable("Simulation_Unit").ValueInt = unitcode;

            // Selections 28, 29, 36, 46 and 48 write the current value into
            // `Simulation_ValueList`; all others write into `Simulation_Value`.
            // `GetSimulationMeasuredValue` returns 0.0 while no simulation is active, so in that
            // case the target variable is cleared.
            switch (arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt)
            {
                case 28:
                case 29:
                case 36:
                case 46:
                case 48:
                    arg.Variables.GetVariable("Simulation_ValueList").ValueDbl = this.GetSimulationMeasuredValue(arg);
                    break;
                default:
                    arg.Variables.GetVariable("Simulation_Value").ValueDbl = this.GetSimulationMeasuredValue(arg);
                    break;
            }
        }

        /// <summary>
        /// Returns the simulation value currently entered, or 0.0 when `Simulation_Active` is not
        /// 1. While active, selections 28, 29, 36, 46, 47 and 48 read `Simulation_ValueList` and
        /// all others read `Simulation_Value`. The bus type is computed but not used for the
        /// result.
        /// </summary>
        [DtmFunction("Messwert aus dem Eingabefeld übernehmen")]
        [UsedVariables("Simulation_ValueList,Simulation_Value")]
        [UsedFunctions("")]
        public double GetSimulationMeasuredValue(DtmMethodArgument arg)
        {
            double returnValue = 0.0;
            ZalvarenSubDeviceId virtualSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = virtualSubDevice.BusType;

            if (arg.Variables.GetVariable("Simulation_Active").ValueInt == 1)
            {
                switch (arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt)
                {
                    case 28:
                    case 29:
                    case 36:
                    case 46:
                    case 47:
                    case 48:
                        returnValue = arg.Variables.GetVariable("Simulation_ValueList").ValueDbl;
                        break;
                    default:
                        returnValue = arg.Variables.GetVariable("Simulation_Value").ValueDbl;
                        break;
                }
            }
            // The 0.0 initial value is also what an inactive simulation returns.
            return returnValue;
        }
        #endregion
    }
}
