namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    using System.IO;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    /// <summary>
    /// Library of functions for device specific behaviour
    /// </summary>
    public partial class MetScanPrMethods : DtmMethodsBase
    {
        #region Enumerators

        /// <summary>
        /// Switch output parameters of set-points 3 and 4
        /// </summary>
        public enum SilParameters
        {
            /// <summary>
            /// Switch output operating mode Set-point 3
            /// </summary>
            AusgangsbetriebsartRel3 = 1,

            /// <summary>
            /// Switch output operating mode Set-point 4
            /// </summary>
            AusgangsbetriebsartRel4 = 2,

            /// <summary>
            /// Upper switching threshold Set-point 3
            /// </summary>
            ObererSchaltpunktRel3 = 3,

            /// <summary>
            /// Upper switching threshold Set-point 4
            /// </summary>
            ObererSchaltpunktRel4 = 4,

            /// <summary>
            /// Lower switching threshold Set-point 3
            /// </summary>
            UntererSchaltpunktRel3 = 5,

            /// <summary>
            /// Lower switching threshold Set-point 4
            /// </summary>
            UntererSchaltpunktRel4 = 6
        }

        #endregion

        #region Public Methods

            #region LinTable 

            /// <summary>
            /// Wird nach Eingabe im generischen Tabelleneditor Wert mit Prozent oder Lin Prozent geändert 
            /// so werden die Abhängigen Felder berechnet.
            /// </summary>
            /// <param name="arg">The arguments.</param>
            [DtmFunction("Umrechnung Prozent <-> Skaliert")]
            [UsedVariables("GenericTableLinTableEditMode,GenericTableLtPercent,GenericTableLtLinPercent,MinScaledValue,MaxScaledValue,AdjustMinPhysical,AdjustMaxPhysical")]
            [UsedFunctions("")]
            public void PostEditGenericTableLinTableEdit(DtmMethodArgument arg)
            {
                string scaledMinVariable;
                string scaledMaxVariable;
                string minPhysicalValue;
                string maxPhysicalValue;
                string minRangeValue;
                string maxRangeValue;
                // Resolves the block parameter names that hold the scaled and physical limits for
                // this device.
                LinTableParameterNames(arg,out scaledMinVariable, out scaledMaxVariable, out minPhysicalValue, out maxPhysicalValue, out minRangeValue, out maxRangeValue);

                bool calculationType = IsMetDistanceAdjustment(arg);

                // calculationType selects the sign. It is +1 when IsMetDistanceAdjustment is true
                // and -1 otherwise.
                var lvl_sign = calculationType ? 1 : -1;
                bool scaleLinTabVisible = ScaledLinTabVisible(arg);
                // These defaults stay in effect when the scaled table is hidden, so the scaled
                // column then runs from 0 to 1.
                var scaledMinValue = 0.0f;
                var scaledMaxValue = 1.0f;

                // Edit mode 0 means a percent column was edited, so height and scaled value are
                // derived from it. Any other mode means height or scaled value was edited, so both
                // percent columns are derived back from them.
                if (arg.Variables.GetVariable("GenericTableLinTableEditMode").ValueInt == 0)
                {
                    //GenericTableLinTableEdit
                    var prozentVal = arg.Variables.GetVariable("GenericTableLtPercent").ValueFloat;
                    var linProzentVal = arg.Variables.GetVariable("GenericTableLtLinPercent").ValueFloat;
                    if (scaleLinTabVisible)
                    {
                        scaledMinValue =  arg.Variables.GetVariable(scaledMinVariable, "FB", arg.BlockNo).ValueFloat;
                        scaledMaxValue =  arg.Variables.GetVariable(scaledMaxVariable, "FB", arg.BlockNo).ValueFloat;
                    }
                    var valMax = arg.Variables.GetVariable(minPhysicalValue , "FB", arg.BlockNo).ValueFloat;
                    var valMin = arg.Variables.GetVariable(maxPhysicalValue , "FB", arg.BlockNo).ValueFloat;
                    // Height is the span times the direction sign times the percent. Example:
                    // valMax 5, valMin 1, sign +1 and 50 % give 2. With sign -1 the result is -2.
                    arg.Variables.GetVariable("GenericTableLtHeight").ValueFloat = ((valMax - valMin) * (lvl_sign)) * prozentVal / 100;
                    // Scaled value is linear between the scaled limits. Example: limits 0..200 and
                    // 25 % give 50. With the default limits 0 and 1 the result is the lin-percent
                    // divided by 100.
                    arg.Variables.GetVariable("GenericTableLtScaled").ValueFloat = scaledMinValue + (scaledMaxValue - scaledMinValue) * linProzentVal /100;
                }
                else
                {
                    //GenericTabelleBearbeitungslinearisierung
                    var prozentVal = arg.Variables.GetVariable("GenericTableLtPercent").ValueFloat;
                    var linProzentVal = arg.Variables.GetVariable("GenericTableLtLinPercent").ValueFloat;
                    if (scaleLinTabVisible)
                    {
                        scaledMinValue = arg.Variables.GetVariable(scaledMinVariable, "FB", arg.BlockNo).ValueFloat;
                        scaledMaxValue = arg.Variables.GetVariable(scaledMaxVariable, "FB", arg.BlockNo).ValueFloat;
                    }
                    var valMax = arg.Variables.GetVariable(minPhysicalValue , "FB", arg.BlockNo).ValueFloat;
                    var valMin = arg.Variables.GetVariable(maxPhysicalValue , "FB", arg.BlockNo).ValueFloat;
                    if (calculationType)
                    {
                        // Both spans must be positive before dividing. Otherwise the percent
                        // values read above are written back unchanged, so a zero span never
                        // produces a division by zero.
                        if ((scaledMaxValue - scaledMinValue > 0) & (valMax - valMin > 0))
                        {
                            var height = arg.Variables.GetVariable("GenericTableLtHeight").ValueFloat;
                            var scaled = arg.Variables.GetVariable("GenericTableLtScaled").ValueFloat;
                            // The result is clamped to -110..110. Example: scaled range 0..200
                            // with scaled 250 gives 125, which is stored as 110.
                            linProzentVal = Math.Max(-110, Math.Min(110, ((scaled - scaledMinValue) / (scaledMaxValue - scaledMinValue) * 100)));
                            prozentVal = height / (valMax - valMin) * 100;
                        }
                    }
                    else
                    {
                        // This branch takes the opposite span direction, valMin - valMax, because
                        // the percent-to-height direction is reversed when calculationType is
                        // false.
                        if ((scaledMaxValue - scaledMinValue > 0) & (valMin - valMax > 0))
                        {
                            var height = arg.Variables.GetVariable("GenericTableLtHeight").ValueFloat;
                            var scaled = arg.Variables.GetVariable("GenericTableLtScaled").ValueFloat;
                            linProzentVal = Math.Max(-110, Math.Min(110, ((scaled - scaledMinValue) / (scaledMaxValue - scaledMinValue) * 100)));
                            prozentVal = height / (valMin - valMax) * 100;
                        }
                    }
                    // The derived percents are written back as double, so they overwrite the
                    // edited row's percent fields.
                    arg.Variables.GetVariable("GenericTableLtPercent").ValueDbl = prozentVal;
                    arg.Variables.GetVariable("GenericTableLtLinPercent").ValueDbl = linProzentVal;
                }
            }


            #endregion

            #region Echtzeituhr

            /// <summary>
            /// Einheit für das Abgleichen impulsweiter Distanzmessung laut FB App berechnen
            /// </summary>
            /// <param name="arg">The arguments.</param>
            [DtmFunction("Einheit für Abgleich ermitteln")]
            [UsedVariables("FbUnitSel")]
            [UsedFunctions("")]
            public int AdjustmentUnit(DtmMethodArgument arg)
            {
                // Returns the unit selection of the function block addressed by arg.BlockNo.
                return arg.Variables.GetVariable("FbUnitSel","FB",arg.BlockNo).ValueInt;
            }
            /// <summary>
            /// Liest die Uhrzeit vom PC
            /// und schreibt diese in: Date,Time
            /// </summary>
            /// Real Time Clock
            /// <param name="arg">The arguments.</param>
            /// <returns>true for success false otherwise.</returns>
            [DtmFunction("Die Uhrzeit und Infos zur Zeitzone u. Sommerzeit vom PC übernehmen")]
            [UsedVariables("RealTimeClockDate,RealTimeClockTime")]
            [UsedFunctions("")]
            public override bool RealTimeClockGetPcTime(DtmMethodArgument arg)
            {

                DateTime DtNow = DateTime.Now;

                // Date and time receive the same local-time second count. The consumer takes only
                // the date part from one and the time part from the other. No UTC conversion is
                // done.
                arg.Variables.GetVariable("RealTimeClockDate").SetOfflineValue(((long)DtNow.Subtract(new DateTime(1970, 01, 01)).TotalSeconds));
                arg.Variables.GetVariable("RealTimeClockTime").SetOfflineValue(((long)DtNow.Subtract(new DateTime(1970, 01, 01)).TotalSeconds));
                return true;
            }
            /// <summary>
            /// Rückgabe der Infos die an den Host geschickt werden sollen beim EDD Start (für LIveListe)
            /// </summary>
            /// <param name="arg">The arguments.</param>
            /// <returns>string with ";" seprateted parameter for host</returns>
            [DtmFunction("Daten für die Übernahme der Echtzeituhr")]
            [UsedVariables("")]
            [UsedFunctions("")]
            public override string GetSpecificDataRealTimeClock(DtmMethodArgument arg)
            {
                RealTimeClock RTC = new RealTimeClock();
                // Both variables hold seconds counted from 1970-01-01. This mirrors how
                // RealTimeClockGetPcTime stores them.
                DateTime newDt = new DateTime(1970, 1, 1).AddSeconds(arg.Variables.GetVariable("RealTimeClockDate").ValueDbl);
                DateTime newTi = new DateTime(1970, 1, 1).AddSeconds(arg.Variables.GetVariable("RealTimeClockTime").ValueDbl);
                // The date is taken from RealTimeClockDate and the time of day from
                // RealTimeClockTime. The seconds of both values are therefore dropped below one
                // second.
                var combinedDt = new DateTime(newDt.Year, newDt.Month, newDt.Day, newTi.Hour, newTi.Minute, newTi.Second);
                // OADate values count days, so multiplying by 24 * 3600 gives seconds. A positive
                // value means the device clock is ahead of the PC. Example: a device 30 s ahead
                // gives about 30.
                RTC.ActualTimeDifference = (combinedDt.ToOADate() - DateTime.Now.ToOADate()) * 24 * 3600;
                // TimeFormat is optional. It is only copied when the variable exists for this
                // device.
                if (arg.Variables.GetVariable("TimeFormat") != null) RTC.TimeFormat = arg.Variables.GetVariable("TimeFormat").ValueInt;
                return RTC.Serialize();
            }
            /// <summary>
            /// Bild für die Page 'Uhr' wählen
            /// </summary>
            /// <param name="arg">The arguments.</param>
            /// <returns>string with Picture ingo</returns>
            [DtmFunction("Bild für die Seite Echtzeituhr")]
            [UsedVariables("")]
            [UsedFunctions("")]
            public string RealTimeClockMetPictureId(DtmMethodArgument arg)
            {
                // This path is the default picture. The listed device type IDs return a short
                // picture key instead of a path.
                var picId = Path.Combine("Pages","PgMET6xx_Uhr.png");
                // Device type IDs are compared as strings, so they must match exactly.
                switch (arg.Context.DeviceTypeId)
                {
                    case "160391":
                    case "161391":
                        picId = "391"; break;
                    case "160624":
                    case "160625":
                    case "160693":
                        picId = "6xx"; break;
                }
                return picId;

            }
            #endregion

        #endregion

        #region communication
        public enum FbApp
        {
            /// <summary>
            /// Einheit Umwandlung über Liste
            /// </summary>
            standard = 0,
            /// <summary>
            /// Einheit: Durchfluss
            /// </summary>
            flow = 1,
            /// <summary>
            /// Einheit: Pegel
            /// </summary>
            well = 2,
            /// <summary>
            /// Einheit: Temperatur
            /// </summary>
            temp = 3
        }
        public enum MbSearchFilter
        {
            /// <summary>
            /// nicht konfiguriert
            /// </summary>
            notConfigured = 0,
            /// <summary>
            /// alle konfigurierten
            /// </summary>
            allConfigured = 1,
            /// <summary>
            /// Web
            /// </summary>
            webVV = 2,
            /// <summary>
            /// E-Mail
            /// </summary>
            mail = 3,
            /// <summary>
            /// SMS
            /// </summary>
            sms = 4,
            /// <summary>
            /// Visualisierung
            /// </summary>
            vis = 5
        }
        public enum SmsModems
        {
            /// <summary>
            /// User Definierteers Modem (nur für SIEMENS verwendet)
            /// </summary>
            UserDef = 0,
            /// <summary>
            /// Modem Phönix
            /// </summary>
            Phoenix = 1,
            /// <summary>
            /// Modem Siemens
            /// </summary>
            Siemens = 2
        }
        /// <summary>
        /// These values are device codes, not baud rates. The numeric values must stay as they are
        /// because they are written to the device.
        /// </summary>
        public enum Rs232Baudrates
        {
            /// <summary>
            /// Baudrate 1200
            /// </summary>
            bd1200 = 9,
            /// <summary>
            /// Baudrate 2400
            /// </summary>
            bd2400 = 12,
            /// <summary>
            /// Baudrate 4800
            /// </summary>
            bd4800 = 13,
            /// <summary>
            /// Baudrate 9600
            /// </summary>
            bd9600 = 15,
            /// <summary>
            /// Baudrate 19200
            /// </summary>
            bd19200 = 16,
            /// <summary>
            /// Baudrate 38400
            /// </summary>
            bd38400 = 17,
            /// <summary>
            /// Baudrate 57600
            /// </summary>
            bd57600 = 21
        }
        /// <summary>
        /// These are device codes, not bit counts.
        /// </summary>
        public enum Rs232DataBits
        {
            /// <summary>
            /// 7 Data Bits
            /// </summary>
            dbit7 = 2,
            /// <summary>
            /// 8 Data Bits
            /// </summary>
            dbit8 = 3
        }
        public enum Rs232StoppBits
        {
            /// <summary>
            /// 1 Stop Bit
            /// </summary>
            sbit1 = 0,
            /// <summary>
            /// 1,5 Stop Bits
            /// </summary>
            sbit1d5 = 1,
            /// <summary>
            /// 2 Stop Bits
            /// </summary>
            sbit2 = 2
        }
        public enum Rs232Parity
        {
            /// <summary>
            /// keine Parität
            /// </summary>
            None = 0,
            /// <summary>
            /// ungerade Parität
            /// </summary>
            Odd = 1,
            /// <summary>
            /// gerade Parität
            /// </summary>
            Even = 2
        }
        /// <summary>
        /// These are device codes. The order of the values does not follow the numbers.
        /// </summary>
        public enum CommHardware
        {
            /// <summary>
            /// keine Einstellung
            /// </summary>
            None = 8,
            /// <summary>
            /// Ethernet
            /// </summary>
            Ethernet = 12,
            /// <summary>
            /// RS232
            /// </summary>
            Rs232 = 9
        }
        /// <summary>
        /// These values are protocol codes for the device. Values 2 and 3 are not defined here.
        /// </summary>
        public enum CommProtocols
        {
            /// <summary>
            /// ZALVAREN Serial Protocol
            /// </summary>
            ZALVAREN = 0,
            /// <summary>
            /// ANSII Protocol
            /// </summary>
            ASCII = 1,
            /// <summary>
            /// PPP VVO Protocol (only View and Valuno use this protocol for Client connections)
            /// </summary>
            PPP_VVO = 4,
            /// <summary>
            /// PPP Protocol
            /// </summary>
            PPP = 5
        }
        /// <summary>
        /// Both equals Out | In as bit flags.
        /// </summary>
        public enum PPPDirection
        {
            /// <summary>
            /// outgoing calls
            /// </summary>
            Out = 1,
            /// <summary>
            /// incoming calls
            /// </summary>
            In = 2,
            /// <summary>
            /// incoming / outgoing calls
            /// </summary>
            Both = 3
        }

        #endregion communication

        #region Besonderheiten der Python Dev-Page

        /// <summary>
        /// Actions for "ClearLocalVariablesForReset_01" from SysFunctionAct
        /// </summary>
        /// <param name="variables">variables</param>
        public static void ClearLocalVariablesForReset(InstanceVariables variables)
        {
            // Tabellen-Parameter garantiert zurücksetzen
            ResetContext un;
            un.variables = variables; 
            // ResetVariable silently skips names that do not exist for this device, so all three
            // table slots can be listed unconditionally.
            ResetVariable("LinAssist_TabVolume_01", "", ref un);
            ResetVariable("LinAssist_TabVolume_02", "", ref un);
            ResetVariable("LinAssist_TabVolume_03", "", ref un);
            ResetVariable("LinearizationDocu_01", "", ref un);
            ResetVariable("LinearizationDocu_02", "", ref un);
            ResetVariable("LinearizationDocu_03", "", ref un);

            //Reset der Linearisierungstabellen X und Y, es müssen nur LTraccord und LTTabClos resettet werden,
            //da LTTabOpen und LTDisabled immer über LTraccord = 1 bzw TabClos = 0 befüllt werden
            //wegen der Komplexität der Tabellen, am besten direkt und EINZELN auf die InstanceVariables zugreifen
            var LinTabX = (InstanceVariableArray)un.variables.GetVariable("LinTabX", "LT", 128);
            var LinTabY = (InstanceVariableArray)un.variables.GetVariable("LinTabY", "LT", 128);
            // Only the first two points are set. The other table rows are not touched here.
            ResetArrayItem("LinTabX0", "0", LinTabX);
            ResetArrayItem("LinTabY0", "0", LinTabY);
            ResetArrayItem("LinTabX1", "100", LinTabX);
            ResetArrayItem("LinTabY1", "100", LinTabY);
            //Reset für LinTab-Tabelle 2
            LinTabX = (InstanceVariableArray)un.variables.GetVariable("LinTabX", "LT", 129);
            LinTabY = (InstanceVariableArray)un.variables.GetVariable("LinTabY", "LT", 129);
            ResetArrayItem("LinTabX0", "0", LinTabX);
            ResetArrayItem("LinTabY0", "0", LinTabY);
            ResetArrayItem("LinTabX1", "100", LinTabX);
            ResetArrayItem("LinTabY1", "100", LinTabY);
            //Reset für LinTab-Tabelle 3
            LinTabX = (InstanceVariableArray)un.variables.GetVariable("LinTabX", "LT", 130);
            LinTabY = (InstanceVariableArray)un.variables.GetVariable("LinTabY", "LT", 130);
            ResetArrayItem("LinTabX0", "0", LinTabX);
            ResetArrayItem("LinTabY0", "0", LinTabY);
            ResetArrayItem("LinTabX1", "100", LinTabX);
            ResetArrayItem("LinTabY1", "100", LinTabY);
        }

        #endregion

        private static void ResetVariable(string name, string value, ref ResetContext un)
        {
            var var = un.variables.GetVariable(name);
            if (var != null)
            {
                // The value is written as a string, so an empty string clears the variable
                // regardless of its type.
                var.ValueStr = value;
                // Marking the variable ReadAndOk keeps the reset value from being treated as
                // unread.
                var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
        }

        internal static void ResetArrayItem(string name, string value, InstanceVariableArray va)
        {
            if (va != null)
            {
                // The array status is set even when the named item is missing, so the table reads
                // as valid after a reset.
                va.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                // Items are looked up by ID. A missing ID leaves the array otherwise unchanged.
                var var = va.Variables.GetItemByID(name);
                if (var != null)
                {
                    var.ValueStr = value;
                    var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
            }
        }

        /// <summary>
        /// Bundles the variable set so helpers can share it through a ref parameter.
        /// </summary>
        private struct ResetContext
        {
            public InstanceVariables variables;
        }
    }
}
