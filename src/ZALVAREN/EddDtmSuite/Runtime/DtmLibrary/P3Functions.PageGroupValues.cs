/*
 * Builds the strings, flags, selection lists and file-dialog settings that the P3 device pages
 * show, each from the variables, dictionary texts and context carried in a DtmMethodArgument. The
 * attributes on every method record the variable and function names it depends on. The icon,
 * colour and visibility methods for the device test first call GetMetrologyTestResults and then
 * read the shared _metrologyTestResults field. The many fieldbus methods are fixed-argument
 * wrappers that pass a parameter name, and for alarms a bit number, to GetFbOutState,
 * GetFbOutSubState or GetFbAlmValue. The trend methods get their parameter names from the
 * P3Functions object registered for the context's function namespace before reading values.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3Functions : DtmMethodsBase
    {
        /// <summary>
        /// Bitpositionen der Grenzwertalarme in PA_FBx_AlarmSummery_Current (siehe GetFbAlmValue)
        /// </summary>
        public enum ProfibusAlarmBitzuordnung
        {
            /// <summary>
            /// Each value is used as a shift count in GetFbAlmValue, so HiHi is the lowest bit
            /// (mask 1), Hi mask 2, Lo mask 4 and LoLo mask 8. Changing a value moves which bit a
            /// page reads.
            /// </summary>
            HiHiAlarm = 0,
            HiAlarm = 1,
            LoAlarm = 2,
            LoLoAlarm = 3
        }

        /// <summary>
        /// Bitpositionen der Grenzwertalarme in FF_FBx_AlarmSum_Current (siehe GetFbAlmValue)
        /// </summary>
        public enum FFAlarmBitzuordnung
        {
            /// <summary>
            /// Holds the same bit positions as the Profibus enum. Keeping it separate lets the FF
            /// bit layout change without touching the Profibus wrappers.
            /// </summary>
            HiHiAlarm = 0,
            HiAlarm = 1,
            LoAlarm = 2,
            LoLoAlarm = 3
        }

        /// <summary>
        /// Sub-Gerätetypen der Modelle WL61 und WLS61 (siehe IsWL61, IsWLS61)
        /// </summary>
        public const string WL61SubDeviceId = "WL61";
        /// <summary>
        /// IsWL61 and IsWLS61 compare against these values with ordinal, case-sensitive string
        /// equality, so "wls61" does not match.
        /// </summary>
        public const string WLS61SubDeviceId = "WLS61";

        /// <summary>
        /// Plain string equality: a null or empty id returns false, and no exception is raised.
        /// </summary>
        [DtmFunction("Gerätetyp WL61")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsWL61(string subDevTypeId)
        {
            return subDevTypeId == WL61SubDeviceId;
        }

        /// <summary>
        /// This is an exact match, so the id "WL61" returns false here even though it is a prefix
        /// of "WLS61".
        /// </summary>
        [DtmFunction("Gerätetyp WLS61")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsWLS61(string subDevTypeId)
        {
            return subDevTypeId == WLS61SubDeviceId;
        }

        /// <summary>
        /// Reads the device type id from the context rather than taking it as a parameter. The
        /// result is true for every id that is not exactly "WLS61", including null.
        /// </summary>
        [DtmFunction("Gerätetyp ist nicht WLS61")]
        [UsedVariables("")]
        [UsedFunctions("IsWLS61")]
        public bool IsNotWLS61(DtmMethodArgument arg)
        {
            return !IsWLS61(arg.Context.DeviceTypeId);
        }


        #region Functions for Command DefaultPageGroup

        /// <summary>
        /// The icon does not depend on any device value. LabelIconColorOk supplies the matching
        /// colour, and the Failed pair does the same for the other result.
        /// </summary>
        [DtmFunction("OK Icon für das Gerätetestergebnis")]
        [UsedVariables("")] [UsedFunctions("")]
        public string LabelIconOk(DtmMethodArgument arg)
        {
            return GetFontIcon((int)FontIcons.IconTestPass);
        }

        [DtmFunction("Farbe des OK Icons für das Gerätetestergebnis")]
        [UsedVariables("")] [UsedFunctions("")]
        public string LabelIconColorOk(DtmMethodArgument arg)
        {
            return COLOR_TEST_OK;
        }

        [DtmFunction("Failed Icon für das Gerätetestergebnis")]
        [UsedVariables("")] [UsedFunctions("")]
        public string LabelIconFailed(DtmMethodArgument arg)
        {
            return GetFontIcon((int)FontIcons.IconTestFail);
        }

        [DtmFunction("Farbe des Failed Icons für das Gerätetestergebnis")]
        [UsedVariables("")] [UsedFunctions("")]
        public string LabelIconColorFailed(DtmMethodArgument arg)
        {
            return COLOR_TEST_FAILED;
        }

        /// <summary>
        /// Icon Überprüfung Testergebnis Messzellentemperatur
        /// </summary>
        [DtmFunction("Icon für das Gerätetestergebnis (für Point, außer Point 24)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconDeviceTest_TestMeasuringCellTemperature(DtmMethodArgument arg)
        {
            // Calls GetMetrologyTestResults before reading the shared _metrologyTestResults field.
            // Each icon, colour and visibility method repeats this call instead of relying on a
            // call made by another method.
            GetMetrologyTestResults(arg);

            string returnValue;
            // Only this single flag is checked, so a pass here shows the pass icon even if other
            // parts of the device test failed.
            if (_metrologyTestResults.IsMeasuringCellTemperatureTestSuccessfull)
                returnValue = GetFontIcon((int)FontIcons.IconTestPass);
            else
                returnValue = GetFontIcon((int)FontIcons.IconTestFail);

            return returnValue;
        }

        /// <summary>
        /// Uses the same test as the icon method above, so icon and colour stay consistent as long
        /// as both conditions are edited together.
        /// </summary>
        [DtmFunction("Farbe des Icons für das Testergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconColor_TestMeasuringCellTemperature(DtmMethodArgument arg)
        {
            GetMetrologyTestResults(arg);

            string returnValue;
            if (_metrologyTestResults.IsMeasuringCellTemperatureTestSuccessfull)
                returnValue = COLOR_TEST_OK;
            else
                returnValue = COLOR_TEST_FAILED;

            return returnValue;
        }


        /// <summary>
        /// Überprüfung Messzellentemperatur vorhanden?
        /// </summary>
        [DtmFunction("Prüfung Messzellentemperatur?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool TestMeasuringCellTemperatureVisible(DtmMethodArgument arg)
        {
            // The && chain short-circuits left to right. FrontEndTemperatureAvailable and
            // IsDeviceTestFinished run only if the overall test succeeded, so the row appears only
            // after a successful, finished test on a device with front-end temperature.
            GetMetrologyTestResults(arg);
          
            return _metrologyTestResults.IsDeviceTestSuccessfull &&
                   FrontEndTemperatureAvailable(arg) &&
                   IsDeviceTestFinished(arg);
        }

        /// <summary>
        /// Überprüfung Echtzeituhrquarzfrequenz vorhanden?
        /// </summary>
        [DtmFunction("Prüfung Echtzeituhr?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool TestSensorModuleQuartzFrequencyVisible(DtmMethodArgument arg)
        {
            // The base visibility is checked first. QuarzFrequencyAvailable is evaluated only when
            // the base already returns true, so this override can hide the row but never show one
            // the base hides.
            return base.TestSensorModuleQuartzFrequencyVisible(arg) && QuarzFrequencyAvailable(arg);
        }

        /// <summary>
        /// Icon Überprüfung Testergebnis Mikrowellenauskopplung
        /// </summary>
        [DtmFunction("Icon für das Gerätetestergebnis")]
        [UsedVariables("")] [UsedFunctions("")]
        public string LabelIconDeviceTest_TestMicrowaveCoupling(DtmMethodArgument arg)
        {
            GetMetrologyTestResults(arg);

            string returnValue;
            // The result is a nullable bool. A missing value (HasValue false) is shown exactly
            // like an explicit false, as the fail icon. Only a stored true gives the pass icon.
            if (!_metrologyTestResults.IsMicrowaveCouplingTestSuccessfull.HasValue || !_metrologyTestResults.IsMicrowaveCouplingTestSuccessfull.Value)
                returnValue = GetFontIcon((int)FontIcons.IconTestFail);
            else
                returnValue = GetFontIcon((int)FontIcons.IconTestPass);
            return returnValue;
        }

        [DtmFunction("Farbe des Icons für das Testergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconColor_TestMicrowaveCoupling(DtmMethodArgument arg)
        {
            GetMetrologyTestResults(arg);

            string returnValue;
            // Mirrors the icon method: null or false gives the failed colour. If one condition
            // changes, the other must change with it or the icon and colour will disagree.
            if (!_metrologyTestResults.IsMicrowaveCouplingTestSuccessfull.HasValue || !_metrologyTestResults.IsMicrowaveCouplingTestSuccessfull.Value)
                returnValue = COLOR_TEST_FAILED;
            else
                returnValue = COLOR_TEST_OK;

            return returnValue;
        }


        [DtmFunction("Ist die SIL-Prüfung vorhanden?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool TestMicrowaveCouplingVisible(DtmMethodArgument arg)
        {
            // The row needs all three conditions: a successful device test, IsSilProofTest true,
            // and a finished test. Evaluation stops at the first false one.
            GetMetrologyTestResults(arg);

            return _metrologyTestResults.IsDeviceTestSuccessfull &&
                   IsSilProofTest(arg) &&
                   IsDeviceTestFinished(arg);
        }
              
        /// <summary>
        /// Anzeige des Anwendung für Anzeige in der Wiederholungsprüfung
        /// </summary>
        [DtmFunction("Anzeige des Anwendung für Anzeige in der Wiederholungsprüfung")]
        [UsedVariables("MinMaxSwitch_SwitchSetting")]
        [UsedFunctions("")]
        public string MinMaxSwitchSettingsValueFunction(DtmMethodArgument arg)
        {
            // Starts as the empty string, so any switch setting other than 0, 1 or 2 produces an
            // empty display instead of an exception.
            string returnValue = "";

            // ValueInt is read straight off the result of GetVariable with no null check, so the
            // variable must exist in the set.
            switch (arg.Variables.GetVariable("MinMaxSwitch_SwitchSetting").ValueInt)
            {
                case 0:
                    returnValue = arg.Dictionary.Text("6078"); //Min-Punkt
                    break;
                case 1:
                    returnValue = arg.Dictionary.Text("6077"); //Max-Punkt
                    break;
                case 2:
                    returnValue = arg.Dictionary.Text("DoeJ_sId_241216_153231"); //Alarmpunkt
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Anzeige des Gerätestatus für Seite Diagnose
        /// </summary>
        [DtmFunction("Anzeige des Gerätestatus für Seite Diagnose")]
        [UsedVariables("ZalvarenState,NamurState")]
        [UsedFunctions("GetStatusId,GetStatusText")]
        public override string ZalvarenStateValueFunction(DtmMethodArgument arg)
        {
            // Both states are read once and passed on. GetStatusId combines the two states, while
            // the text lookup uses only the Zalvaren state.
            int zalvarenState = arg.Variables.GetVariable("ZalvarenState").ValueInt;
            int namurState = arg.Variables.GetVariable("NamurState").ValueInt;
            string statusId = GetStatusId(arg, zalvarenState, namurState);
            string statusTxt = GetStatusText(arg, zalvarenState);

            // Example: a state of 0 returns just the id. A non-zero state whose text is "X"
            // returns the id followed by " (X)". A non-zero state with empty text also returns
            // only the id, which avoids an empty "()".
            if (zalvarenState == 0 || statusTxt == "")
                return statusId;
            return statusId + " (" + statusTxt + ")";
        }

        /// <summary>
        /// Funktion zum Aktivieren des Buttons `Konfiguration seit letztem Neustart gemeldet`
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")] [UsedFunctions("")]
        public bool ConfigurationChangedResetEnabled(DtmMethodArgument arg)
        {
            // The button is enabled only while the context reports that communication is possible.
            // No variable is consulted.
            return (arg.Context.CommunicationPossible);
        }

        #endregion


        #region Functions for Command FieldbusIoPageGroup

        /// <summary>
        /// Each wrapper here and below fixes one status parameter name for its channel. The
        /// decoding is done by GetFbOutState, so all Profibus and FF outputs are decoded the same
        /// way.
        /// </summary>
        [DtmFunction("Status für Profibus-Ausgang 1 ermitteln")]
        [UsedVariables("PA_FB1_Out_Status")] [UsedFunctions("GetFbOutState")]
        public string PaFb1OutStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutState(arg, "PA_FB1_Out_Status");
        }

        /// <summary>
        /// Uses the same status parameter as PaFb1OutStateValueFunction. Status and sub-status are
        /// two views of one variable, split by GetFbOutSubState.
        /// </summary>
        [DtmFunction("SubStatus für Profibus-Ausgang 1 ermitteln")]
        [UsedVariables("PA_FB1_Out_Status")] [UsedFunctions("GetFbOutSubState")]
        public string PaFb1OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState(arg, "PA_FB1_Out_Status");
        }

        [DtmFunction("Status für Profibus-Ausgang 2 ermitteln")]
        [UsedVariables("PA_FB2_Out_Status")] [UsedFunctions("GetFbOutState")]
        public string PaFb2OutStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutState(arg, "PA_FB2_Out_Status");
        }

        [DtmFunction("SubStatus für Profibus-Ausgang 2 ermitteln")]
        [UsedVariables("PA_FB2_Out_Status")] [UsedFunctions("GetFbOutSubState")]
        public string PaFb2OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState(arg, "PA_FB2_Out_Status");
        }

        [DtmFunction("Status für Profibus-Ausgang 3 ermitteln")]
        [UsedVariables("PA_FB3_Out_Status")] [UsedFunctions("GetFbOutState")]
        public string PaFb3OutStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutState(arg, "PA_FB3_Out_Status");
        }

        [DtmFunction("SubStatus für Profibus-Ausgang 3 ermitteln")]
        [UsedVariables("PA_FB3_Out_Status")] [UsedFunctions("GetFbOutSubState")]
        public string PaFb3OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState(arg, "PA_FB3_Out_Status");
        }

        /// <summary>
        /// The FF wrappers use the same decoding helpers as Profibus and differ only in the
        /// variable name passed in, "FF_FBn_Out_Status".
        /// </summary>
        [DtmFunction("Status für FF-Ausgang 1 ermitteln")]
        [UsedVariables("FF_FB1_Out_Status")] [UsedFunctions("GetFbOutState")]
        public string FfFb1OutStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutState(arg, "FF_FB1_Out_Status");
        }

        [DtmFunction("SubStatus für FF-Ausgang 1 ermitteln")]
        [UsedVariables("FF_FB1_Out_Status")] [UsedFunctions("GetFbOutSubState")]
        public string FfFb1OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState(arg, "FF_FB1_Out_Status");
        }

        [DtmFunction("Status für FF-Ausgang 2 ermitteln")]
        [UsedVariables("FF_FB2_Out_Status")] [UsedFunctions("GetFbOutState")]
        public string FfFb2OutStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutState(arg, "FF_FB2_Out_Status");
        }

        [DtmFunction("SubStatus für FF-Ausgang 2 ermitteln")]
        [UsedVariables("FF_FB2_Out_Status")] [UsedFunctions("GetFbOutSubState")]
        public string FfFb2OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState(arg, "FF_FB2_Out_Status");
        }

        [DtmFunction("Status für FF-Ausgang 3 ermitteln")]
        [UsedVariables("FF_FB3_Out_Status")] [UsedFunctions("GetFbOutState")]
        public string FfFb3OutStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutState(arg, "FF_FB3_Out_Status");
        }

        [DtmFunction("SubStatus für FF-Ausgang 3 ermitteln")]
        [UsedVariables("FF_FB3_Out_Status")] [UsedFunctions("GetFbOutSubState")]
        public string FfFb3OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState(arg, "FF_FB3_Out_Status");
        }

        [DtmFunction("Bit x aus Parameter 'PA_FBx_AlarmSummery_Current' auslesen")]
        [UsedVariables("")] [UsedFunctions("")]
        public string GetFbAlmValue(DtmMethodArgument arg, string fbName, int bitNo)
        {
            // "---" is returned unchanged when the variable does not exist or is not fully loaded.
            // A page therefore shows a placeholder instead of a stale or partly read bit.
            var retVal = "---";
            var variable = arg.Variables.GetVariable(fbName);
            if (variable != null)
            {
                // Only the allDataLoaded status lets the value be parsed. Any other load state
                // falls through to the placeholder.
                if (variable.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    // ValueStr must hold a decimal integer text. If it does not, int.Parse throws
                    // FormatException, and that exception is not caught here.
                    var data = int.Parse(variable.ValueStr);
                    // Tests one bit. Example: data 5 (binary 101) with bitNo 2 gives mask 4 and 5
                    // & 4 = 4, so the bit is set and the "1" text is chosen. With bitNo 1 the mask
                    // is 2, 5 & 2 = 0, so the "0" text is chosen.
                    if ((data & (1 << bitNo)) != 0)
                        retVal = GetSelectedOnOffString(arg, "1");
                    else
                        retVal = GetSelectedOnOffString(arg, "0");
                }
            }
            return retVal;
        }

        /// <summary>
        /// Every alarm wrapper pairs one AlarmSummery variable with one enum bit. Adding a channel
        /// means copying this pattern and listing the new variable name in UsedVariables.
        /// </summary>
        [DtmFunction("Bit für FB1 HiHi Alarm auslesen")]
        [UsedVariables("PA_FB1_AlarmSummery_Current")] [UsedFunctions("GetFbAlmValue")]
        public string PaFb1HiHiAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "PA_FB1_AlarmSummery_Current", (int)ProfibusAlarmBitzuordnung.HiHiAlarm);
        }

        [DtmFunction("Bit für FB1 Hi Alarm auslesen")]
        [UsedVariables("PA_FB1_AlarmSummery_Current")] [UsedFunctions("GetFbAlmValue")]
        public string PaFb1HiAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "PA_FB1_AlarmSummery_Current", (int)ProfibusAlarmBitzuordnung.HiAlarm);
        }

        [DtmFunction("Bit für FB1 Lo Alarm auslesen")]
        [UsedVariables("PA_FB1_AlarmSummery_Current")] [UsedFunctions("GetFbAlmValue")]
        public string PaFb1LoAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "PA_FB1_AlarmSummery_Current", (int)ProfibusAlarmBitzuordnung.LoAlarm);
        }

        [DtmFunction("Bit für FB1 LoLo Alarm auslesen")]
        [UsedVariables("PA_FB1_AlarmSummery_Current")] [UsedFunctions("GetFbAlmValue")]
        public string PaFb1LoLoAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "PA_FB1_AlarmSummery_Current", (int)ProfibusAlarmBitzuordnung.LoLoAlarm);
        }

        /// <summary>
        /// Same bit layout as FB1, applied to the second Profibus block's alarm summary variable.
        /// </summary>
        [DtmFunction("Bit für FB2 HiHi Alarm auslesen")]
        [UsedVariables("PA_FB2_AlarmSummery_Current")] [UsedFunctions("GetFbAlmValue")]
        public string PaFb2HiHiAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "PA_FB2_AlarmSummery_Current", (int)ProfibusAlarmBitzuordnung.HiHiAlarm);
        }

        [DtmFunction("Bit für FB2 Hi Alarm auslesen")]
        [UsedVariables("PA_FB2_AlarmSummery_Current")] [UsedFunctions("GetFbAlmValue")]
        public string PaFb2HiAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "PA_FB2_AlarmSummery_Current", (int)ProfibusAlarmBitzuordnung.HiAlarm);
        }

        [DtmFunction("Bit für FB2 Lo Alarm auslesen")]
        [UsedVariables("PA_FB2_AlarmSummery_Current")] [UsedFunctions("GetFbAlmValue")]
        public string PaFb2LoAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "PA_FB2_AlarmSummery_Current", (int)ProfibusAlarmBitzuordnung.LoAlarm);
        }

        [DtmFunction("Bit für FB2 LoLo Alarm auslesen")]
        [UsedVariables("PA_FB2_AlarmSummery_Current")] [UsedFunctions("GetFbAlmValue")]
        public string PaFb2LoLoAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "PA_FB2_AlarmSummery_Current", (int)ProfibusAlarmBitzuordnung.LoLoAlarm);
        }

        /// <summary>
        /// Same bit layout as FB1, applied to the third Profibus block's alarm summary variable.
        /// </summary>
        [DtmFunction("Bit für FB3 HiHi Alarm auslesen")]
        [UsedVariables("PA_FB3_AlarmSummery_Current")] [UsedFunctions("GetFbAlmValue")]
        public string PaFb3HiHiAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "PA_FB3_AlarmSummery_Current", (int)ProfibusAlarmBitzuordnung.HiHiAlarm);
        }

        [DtmFunction("Bit für FB3 Hi Alarm auslesen")]
        [UsedVariables("PA_FB3_AlarmSummery_Current")] [UsedFunctions("GetFbAlmValue")]
        public string PaFb3HiAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "PA_FB3_AlarmSummery_Current", (int)ProfibusAlarmBitzuordnung.HiAlarm);
        }

        [DtmFunction("Bit für FB3 Lo Alarm auslesen")]
        [UsedVariables("PA_FB3_AlarmSummery_Current")] [UsedFunctions("GetFbAlmValue")]
        public string PaFb3LoAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "PA_FB3_AlarmSummery_Current", (int)ProfibusAlarmBitzuordnung.LoAlarm);
        }

        [DtmFunction("Bit für FB3 LoLo Alarm auslesen")]
        [UsedVariables("PA_FB3_AlarmSummery_Current")] [UsedFunctions("GetFbAlmValue")]
        public string PaFb3LoLoAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "PA_FB3_AlarmSummery_Current", (int)ProfibusAlarmBitzuordnung.LoLoAlarm);
        }

        /// <summary>
        /// The FF variables are spelled "AlarmSum" rather than "AlarmSummery", and they take their
        /// bit numbers from FFAlarmBitzuordnung instead of the Profibus enum.
        /// </summary>
        [DtmFunction("Bit für FB1 HiHi Alarm auslesen")]
        [UsedVariables("FF_FB1_AlarmSum_Current")] [UsedFunctions("GetFbAlmValue")]
        public string FfFb1HiHiAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "FF_FB1_AlarmSum_Current", (int)FFAlarmBitzuordnung.HiHiAlarm);
        }

        [DtmFunction("Bit für FB1 Hi Alarm auslesen")]
        [UsedVariables("FF_FB1_AlarmSum_Current")] [UsedFunctions("GetFbAlmValue")]
        public string FfFb1HiAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "FF_FB1_AlarmSum_Current", (int)FFAlarmBitzuordnung.HiAlarm);
        }

        [DtmFunction("Bit für FB1 Lo Alarm auslesen")]
        [UsedVariables("FF_FB1_AlarmSum_Current")] [UsedFunctions("GetFbAlmValue")]
        public string FfFb1LoAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "FF_FB1_AlarmSum_Current", (int)FFAlarmBitzuordnung.LoAlarm);
        }

        [DtmFunction("Bit für FB1 LoLo Alarm auslesen")]
        [UsedVariables("FF_FB1_AlarmSum_Current")] [UsedFunctions("GetFbAlmValue")]
        public string FfFb1LoLoAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "FF_FB1_AlarmSum_Current", (int)FFAlarmBitzuordnung.LoLoAlarm);
        }

        /// <summary>
        /// Same FF bit layout, applied to the second FF block's alarm summary variable.
        /// </summary>
        [DtmFunction("Bit für FB2 HiHi Alarm auslesen")]
        [UsedVariables("FF_FB2_AlarmSum_Current")] [UsedFunctions("GetFbAlmValue")]
        public string FfFb2HiHiAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "FF_FB2_AlarmSum_Current", (int)FFAlarmBitzuordnung.HiHiAlarm);
        }

        [DtmFunction("Bit für FB2 Hi Alarm auslesen")]
        [UsedVariables("FF_FB2_AlarmSum_Current")] [UsedFunctions("GetFbAlmValue")]
        public string FfFb2HiAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "FF_FB2_AlarmSum_Current", (int)FFAlarmBitzuordnung.HiAlarm);
        }

        [DtmFunction("Bit für FB2 Lo Alarm auslesen")]
        [UsedVariables("FF_FB2_AlarmSum_Current")] [UsedFunctions("GetFbAlmValue")]
        public string FfFb2LoAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "FF_FB2_AlarmSum_Current", (int)FFAlarmBitzuordnung.LoAlarm);
        }

        [DtmFunction("Bit für FB2 LoLo Alarm auslesen")]
        [UsedVariables("FF_FB2_AlarmSum_Current")] [UsedFunctions("GetFbAlmValue")]
        public string FfFb2LoLoAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "FF_FB2_AlarmSum_Current", (int)FFAlarmBitzuordnung.LoLoAlarm);
        }

        /// <summary>
        /// Same FF bit layout, applied to the third FF block's alarm summary variable.
        /// </summary>
        [DtmFunction("Bit für FB3 HiHi Alarm auslesen")]
        [UsedVariables("FF_FB3_AlarmSum_Current")] [UsedFunctions("GetFbAlmValue")]
        public string FfFb3HiHiAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "FF_FB3_AlarmSum_Current", (int)FFAlarmBitzuordnung.HiHiAlarm);
        }

        [DtmFunction("Bit für FB3 Hi Alarm auslesen")]
        [UsedVariables("FF_FB3_AlarmSum_Current")] [UsedFunctions("GetFbAlmValue")]
        public string FfFb3HiAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "FF_FB3_AlarmSum_Current", (int)FFAlarmBitzuordnung.HiAlarm);
        }

        [DtmFunction("Bit für FB3 Lo Alarm auslesen")]
        [UsedVariables("FF_FB3_AlarmSum_Current")] [UsedFunctions("GetFbAlmValue")]
        public string FfFb3LoAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "FF_FB3_AlarmSum_Current", (int)FFAlarmBitzuordnung.LoAlarm);
        }

        [DtmFunction("Bit für FB3 LoLo Alarm auslesen")]
        [UsedVariables("FF_FB3_AlarmSum_Current")] [UsedFunctions("GetFbAlmValue")]
        public string FfFb3LoLoAlmValueFunction(DtmMethodArgument arg)
        {
            return GetFbAlmValue(arg, "FF_FB3_AlarmSum_Current", (int)FFAlarmBitzuordnung.LoLoAlarm);
        }

        #endregion

        #region Functions for Command DiagnosisPageGroup

        /// <summary>
        /// Gerätestatus mit Fehlertext ausgeben
        /// </summary>
        [DtmFunction("Gerätestatus mit Fehlertext ausgeben")]
        [UsedVariables("DeviceStatusAscii_DeviceStatusAscii,ZalvarenState")] [UsedFunctions("")]
        public virtual string DeviceStatusAsciiValueFunction(DtmMethodArgument arg)
        {
            // This method is virtual, so a derived class can replace the whole formatting. The
            // Zalvaren state decides whether the device text is shown at all.
            int zalvarenState = arg.Variables.GetVariable("ZalvarenState").ValueInt;

            string deviceStatusTxt = arg.Variables.GetVariable("DeviceStatusAscii_DeviceStatusAscii").ValueStr;
            // A state of 0 discards the device's ASCII status text and substitutes the dictionary
            // text. Any non-zero state keeps the device text and appends the status text in
            // parentheses.
            if (zalvarenState == 0)
            {
                deviceStatusTxt = arg.Dictionary.Text("5"); //Kein Fehler aufgetreten
            }
            else
            {
                deviceStatusTxt = deviceStatusTxt + " (" + GetStatusText(arg, zalvarenState) + ")";
            }

            return deviceStatusTxt;
        }

        /// <summary>
        /// Aktuellen Distanzwert anzeigen
        /// </summary>
        [DtmFunction("Aktuellen Distanzwert anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LinAssistActualDistanceValueFunction(DtmMethodArgument arg)
        {
            // The format info comes from the linearization assistant's vessel type and unit, so
            // the distance is shown with that precision and not the variable's own.
            int formatInfo = FormatInfoLinAssistVesselTypeUnit(arg);
            return GetFormatedValue(arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Value1").ValueDbl, formatInfo);
        }

        [DtmFunction("Gerätestatus mit Fehlertext ausgeben")]
        [UsedVariables("DeviceStatusAscii_DeviceStatusAscii,ZalvarenState")]
        [UsedFunctions("")]
        public string ErrorReasonValueFunction(DtmMethodArgument arg)
        {
            // Both error methods share ErrorInfoTextValueFunction and differ only in the selector
            // lambda: this one picks ReasonTexte and the removal method picks RemovalTexte.
            return ErrorInfoTextValueFunction("ZalvarenState", arg, (c => c.ReasonTexte));
        }

        [DtmFunction("Gerätestatus mit Fehlertext ausgeben")]
        [UsedVariables("DeviceStatusAscii_DeviceStatusAscii,ZalvarenState")]
        [UsedFunctions("")]
        public string ErrorRemovalValueFunction(DtmMethodArgument arg)
        {
            return ErrorInfoTextValueFunction("ZalvarenState", arg, (c => c.RemovalTexte));
        }

        #endregion

        #region Functions for Command DeviceSettingsPageGroup

        [DtmFunction("Liste für Länder")]
        [UsedVariables("")] [UsedFunctions("")] [DDExportableList]
        public SelectionList CountrySelectionList(DtmMethodArgument arg)
        {
            // A new list is built on every call, so nothing here is cached between pages or
            // devices.
            SelectionList _countryList = new SelectionList();
            // The array order is the order in which items appear in the list. The ids are used as
            // written, and each must have a matching "Country_" dictionary entry.
            int[] countryIds = new int[] { 4, 818, 248, 8, 12, 850, 581, 16, 20, 24, 660, 10, 28, 226, 32, 51, 533, 31, 231, 36, 44, 48, 50, 52, 112, 56, 84, 204, 60, 64, 68, 70, 72, 74, 76, 92, 86, 96, 100, 854, 108, 132, 152, 156, 184, 188, 384, 208, 276, 212, 214, 262, 218, 222, 232, 233, 238, 234, 242, 246, 250, 260, 254, 258, 266, 270, 268, 288, 292, 308, 300, 304, 312, 316, 320, 831, 324, 624, 328, 332, 334, 340, 344, 356, 360, 833, 368, 364, 372, 352, 376, 380, 388, 392, 887, 832, 400, 136, 116, 120, 124, 398, 634, 404, 417, 296, 166, 170, 174, 180, 408, 410, 191, 192, 414, 418, 426, 428, 422, 430, 434, 438, 440, 442, 446, 450, 454, 458, 462, 466, 470, 504, 584, 474, 478, 480, 175, 807, 484, 583, 498, 492, 496, 499, 500, 508, 104, 516, 520, 524, 540, 554, 558, 528, 530, 562, 566, 570, 580, 574, 578, 512, 40, 626, 586, 275, 585, 591, 598, 600, 604, 608, 612, 616, 620, 630, 178, 638, 646, 642, 643, 90, 894, 882, 674, 678, 682, 752, 756, 686, 688, 891, 690, 694, 716, 702, 703, 705, 706, 724, 144, 654, 659, 662, 666, 670, 710, 736, 239, 740, 744, 748, 760, 762, 158, 834, 764, 768, 772, 776, 780, 148, 203, 200, 788, 792, 795, 796, 798, 800, 804, 348, 858, 860, 548, 336, 862, 784, 840, 826, 704, 876, 162, 732, 140, 196 };

            foreach (int countryId in countryIds)
            {
                // The numeric id becomes the item key. The shown text is looked up under
                // "Country_" plus the same id, so for id 40 the key is "40" and the text key is
                // "Country_40".
                _countryList.Items.Add(new SelctionListItem(countryId.ToString(), arg.Dictionary.Text("Country_" + countryId.ToString())));
            }

            return _countryList;
        }

        #endregion

        #region Functions for Command MetrologyTestPageGroup

        /// <summary>
        /// Ist die Funktion Gerätetest ausführen verfügbar
        /// </summary>
        /// <param name="arg">The arg.</param>
        [DtmFunction("Funktion: Gerätetest erstellen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DeviceTestFunctionAvailable(DtmMethodArgument arg)
        {
            // Availability depends only on IsOnline, which makes the device test function
            // unavailable when working offline.
            return IsOnline(arg);
        }

        /// <summary>
        /// definiert Parameter für File-Open Dialog für Prooftest-Assistenten
        /// </summary>
        [DtmFunction("definiert Parameter für File-Open Dialog für Prooftest-Assistenten")]
        [UsedVariables("")] [UsedFunctions("")]
        public FileOpenDialogInfo FileOpenDialogInfo_ProofAssistPicture(DtmMethodArgument arg)
        {
            // The first argument names the target for the chosen picture. The extensions are given
            // without dots, and the title key is shared with the setup assistant dialog.
            var info = new FileOpenDialogInfo("ProofAssist_PictureInfo", arg.Dictionary.Text("DoeJ_sId_210916_131358"), new string[] { "jpg", "jpeg", "png", "bmp" });
            return info;
        }

        /// <summary>
        /// definiert Parameter für File-Open Dialog für Inbetriebnahme-Assistenten
        /// </summary>
        [DtmFunction("definiert Parameter für File-Open Dialog für Inbetriebnahme-Assistenten")]
        [UsedVariables("")] [UsedFunctions("")]
        public FileOpenDialogInfo FileOpenDialogInfo_SetupAssistPicture(DtmMethodArgument arg)
        {
            // Differs from the proof-test dialog only in the first argument. Title and allowed
            // image types are the same.
            var info = new FileOpenDialogInfo("SetupAssist_PictureInfo", arg.Dictionary.Text("DoeJ_sId_210916_131358"), new string[] { "jpg", "jpeg", "png", "bmp" });
            return info;
        }

        #endregion

        #region Functions for Command MesswertSpeicherTypPageGroup and DeviceTrends

        /// <summary>
        /// Aktueller Status der Messwertspeicher-Einstellungen
        /// </summary>
        [DtmFunction("Aktueller Status der Messwertspeicher-Einstellungen")]
        [UsedVariables("")] [UsedFunctions("GetParNameTrendActivationStatus,GetParNameTrendNumberRecordedDataSet,GetParNameTrendStartTrigger")]
        public string DeviceTrendStatusValueFunction(DtmMethodArgument arg)
        {
            // Parameter names come from the functions object registered for the context's
            // namespace, not from this instance. The cast throws InvalidCastException if that
            // object is not a P3Functions.
            P3Functions functions = (P3Functions)GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            string parNameTrendActivationStatus = functions.GetParNameTrendActivationStatus();
            string parNameTrendNumberRecordedDataSet = functions.GetParNameTrendNumberRecordedDataSet();
            string parNameTrendStartTrigger = functions.GetParNameTrendStartTrigger();

            // "---" survives only when the activation status is neither 0 nor 1, because neither
            // switch case runs then.
            string returnValue = "---";
            int trendActivationStatus = arg.Variables.GetVariable(parNameTrendActivationStatus).ValueInt;
            int recordedDataSet = arg.Variables.GetVariable(parNameTrendNumberRecordedDataSet).ValueInt;
            switch (trendActivationStatus)
            {
                case 1: // 1 => aktiv; 0 => nicht aktiv
                    // "Waiting for start" is added only when recording is active, no data set has
                    // been recorded yet, and the start trigger value is 1. Once one data set
                    // exists, only "active" is shown.
                    if (recordedDataSet == 0 && arg.Variables.GetVariable(parNameTrendStartTrigger).ValueInt == 1) // Aufzeichnung auf Benutzerstart
                        returnValue = arg.Dictionary.Text("2838") + " " + arg.Dictionary.Text("3878"); // aktiv + (wartet auf Start),
                    else
                        returnValue = arg.Dictionary.Text("2838"); // aktiv
                    break;
                case 0:
                    returnValue = arg.Dictionary.Text("sId_63"); // nicht aktiv
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Aktuelle Speichernutzung der Messwertspeicher-Einstellungen
        /// </summary>
        [DtmFunction("Aktuelle Speichernutzung der Messwertspeicher-Einstellungen")]
        [UsedVariables("")] [UsedFunctions("GetParNameTrendNumberRecordedDataSet,GetParNameTrendMaxNumberRecordedDataSet")]
        public string DeviceTrendUsageValueFunction(DtmMethodArgument arg)
        {
            // Uses the same namespace lookup as the status method, so all trend pages read the
            // same parameters.
            P3Functions functions = (P3Functions)GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            string parNameTrendNumberRecordedDataSet = functions.GetParNameTrendNumberRecordedDataSet();
            string parNameTrendMaxNumberRecordedDataSet = functions.GetParNameTrendMaxNumberRecordedDataSet();

            string returnValue = "---";
            int dataSet = 0;
            long dataSetMax = 0;
            dataSet = arg.Variables.GetVariable(parNameTrendNumberRecordedDataSet).ValueInt;
            dataSetMax = arg.Variables.GetVariable(parNameTrendMaxNumberRecordedDataSet).ValueLong;
            // Formats the count as recorded over maximum. Example: 37 recorded of 200 gives "37 /
            // 200". The initial "---" is always overwritten here.
            returnValue = dataSet.ToString() + " / " + dataSetMax.ToString();
            return returnValue;
        }

        /// <summary>
        /// Speichernutzung (Progress) für den Messwertspeicher
        /// </summary>
        [DtmFunction("Speichernutzung (Progress) für den Messwertspeicher")]
        [UsedVariables("")] [UsedFunctions("GetParNameTrendNumberRecordedDataSet,GetParNameTrendMaxNumberRecordedDataSet")]
        public string DeviceTrendProgressValueFunction(DtmMethodArgument arg)
        {
            // The maximum is read as a long while the recorded count is an int. The ratio is
            // computed in double to avoid integer division.
            P3Functions functions = (P3Functions)GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            string parNameTrendNumberRecordedDataSet = functions.GetParNameTrendNumberRecordedDataSet();
            string parNameTrendMaxNumberRecordedDataSet = functions.GetParNameTrendMaxNumberRecordedDataSet();

            int returnValue = 0;
            int dataSet = 0;
            long dataSetMax = 0;
            dataSet = arg.Variables.GetVariable(parNameTrendNumberRecordedDataSet).ValueInt;
            dataSetMax = arg.Variables.GetVariable(parNameTrendMaxNumberRecordedDataSet).ValueLong;
            // A maximum of 0 or less skips the division entirely and leaves 0. Example: 37 of 200
            // is 18.5 percent, rounded up to 19.
            if (dataSetMax > 0)
                returnValue = (int)System.Math.Ceiling(dataSet / (double)dataSetMax * 100);
            // Clamps the result to 0–100, so a count above the maximum shows 100 and a negative
            // count shows 0.
            if (returnValue > 100)
                returnValue = 100;
            if (returnValue < 0)
                returnValue = 0;

            return returnValue.ToString();
        }

        /// <summary>
        /// Maximale Aufzeichnungsdauer der Messwertspeicher-Einstellungen
        /// </summary>
        [DtmFunction("Maximale Aufzeichnungsdauer der Messwertspeicher-Einstellungen")]
        [UsedVariables("")] [UsedFunctions("GetParNameTrendSampleTimeMs,GetParNameTrendMaxNumberRecordedDataSet,GetParNameTrendRecordMode")]
        public string DeviceTrendMaxPeriodValueFunction(DtmMethodArgument arg)
        {
            // Needs three parameter names. The record mode decides whether a duration is shown at
            // all.
            P3Functions functions = (P3Functions)GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            string parNameTrendSampleTimeMs = functions.GetParNameTrendSampleTimeMs();
            string parNameTrendMaxNumberRecordedDataSet = functions.GetParNameTrendMaxNumberRecordedDataSet();
            string parNameTrendRecordMode = functions.GetParNameTrendRecordMode();

            string returnValue = "---";
            long sampleTimeMs = 0;
            long dataSetMax = 0;            
            sampleTimeMs = arg.Variables.GetVariable(parNameTrendSampleTimeMs).ValueLong;
            dataSetMax = arg.Variables.GetVariable(parNameTrendMaxNumberRecordedDataSet).ValueLong;
            // Total recording time in whole seconds. Example: 1000 ms times 100000 data sets gives
            // 100000 s. The product is computed in long and then cast to int.
            int seconds = (int)((sampleTimeMs * dataSetMax) / 1000);
            // Record mode 1, or a non-positive duration, gives an empty string rather than "---".
            if (seconds > 0 && arg.Variables.GetVariable(parNameTrendRecordMode).ValueInt != 1)
            {
                TimeSpan timeSpan = new TimeSpan(0, 0, 0, seconds, 0);
                // Example: 100000 s becomes 1 day, 3 h, 46 min and 40 s, so the text is "1d 3h
                // 46min 40sec " with a trailing space. Days are not limited, so long durations
                // keep counting in days.
                returnValue = timeSpan.Days.ToString() + "d " + timeSpan.Hours.ToString() + "h " + timeSpan.Minutes.ToString() + "min " + timeSpan.Seconds.ToString() + "sec ";
            }
            else
                returnValue = "";
            return returnValue;
        }

        #endregion
    }
}
