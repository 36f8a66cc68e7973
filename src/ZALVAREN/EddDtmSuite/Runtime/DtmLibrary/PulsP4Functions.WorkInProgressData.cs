/*
 * Packs the setup assistant's progress variables into a fixed 45-byte record and restores them
 * from a hex string. It also supplies the visibility, editability and label callbacks exposed
 * through DtmFunction attributes. The write and read methods share one layout: four selection
 * bytes at the start, 25 flags at bit offsets 32 to 56, and eight 4-byte floats from byte 10.
 * Reordering a field in one of them must be mirrored in the other. The other methods keep no state
 * of their own. Most read one or a few variables from arg.Variables, and each returns a bool, a
 * string built mostly through arg.Dictionary, or a selection list.
 */
using System.Collections.Generic;

using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PulsP4Functions : P3FmcwFunctions
    {

        /// <summary>
        /// Eingegebene Informationen für den Inbetriebnahmeassistent speichern
        /// </summary>
        [DtmFunction("Eingegebene Informationen für den Inbetriebnahmeassistent speichern")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public byte[] SetupAssistWriteWorkInProgressData(DtmMethodArgument arg)
        {
            // The record is fixed at 45 bytes. Array elements start at zero, so any byte not
            // written below goes out as zero, such as bytes 42 to 44 after the last float ends at
            // byte 41. The read method treats anything shorter than 45 bytes as invalid, so this
            // length and that check must change together.
            byte[] result = new byte[45];

            // The four selection values occupy bytes 0 to 3. The cast keeps only the low 8 bits,
            // so a value of 257 would be stored as 1, and the read method can only give back 0 to
            // 255.
            result[0] = (byte)arg.Variables.GetVariable("SetupAssist_ChangeValueSelection").ValueInt;
            result[1] = (byte)arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueInt;
            result[2] = (byte)arg.Variables.GetVariable("SetupAssist_RangeSelection").ValueInt;
            result[3] = (byte)arg.Variables.GetVariable("SetupAssist_SwitchPointSelection").ValueInt;

            // Flags are set bit by bit through a ByteArray constructed from result, starting at
            // bit offset 32 and advancing one bit per flag.
            ByteArray source = new ByteArray(result);
            int offset = 32;

            // ContinueTestActive takes the first flag bit, and the read method checks it before
            // any other flag. A bit is set only for a value of exactly 1, so 0, 2 or any other
            // value stores a clear bit.
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_ContinueTestActive

            // The 24 flags that follow take offsets 33 to 56 in this exact order, and the read
            // method walks them in the same order. Inserting, removing or swapping a line here
            // shifts every later flag unless the reader changes identically.
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_AgitatorBlades").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_AgitatorBlades
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_BelowRangeCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_BelowRangeCheck
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_BlockDistance").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_BlockDistance
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_ChainSelectionCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_ChainSelectionCheck
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_EpsilonR").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_EpsilonR
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_SpecialParamsChanged").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_SpecialParamsChanged
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_FoamDetection").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_FoamDetection
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_AboveRangeCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_AboveRangeCheck
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_FunctionTestResult").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_FunctionTestResult
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_InRangeLowerCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_InRangeLowerCheck
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_InRangeMiddleCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_InRangeMiddleCheck
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_InRangeUpperCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_InRangeUpperCheck
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_MeasuredValuesCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_MeasuredValuesCheck
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_MeasuringChainCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_MeasuringChainCheck
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_SensorPosition").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_SensorPosition
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_SnrCheck
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_StringCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_StringCheck
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_Surface").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_Surface
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_SwitchPointAboveCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_SwitchPointAboveCheck
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_SwitchPointBelowCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_SwitchPointBelowCheck
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_VesselTop").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_VesselTop
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_SafetyParamsCheck
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_NotSafetyParamsCheck
            source.SetBit(offset++, (arg.Variables.GetVariable("SetupAssist_FalseSignalCheck").ValueInt == 1 ? 1 : 0) != 0); // SetupAssist_FalseSignalCheck

            // The eight measured values are stored as 4-byte floats from byte 10 through byte 41,
            // in the order the read method expects.
            int resultOffset = 10;
            // Each value gets a fresh, empty list and only indices 0 to 3 are copied out, so those
            // indices always hold the bytes produced for the current value and never those of an
            // earlier one.
            List<byte> bytes = new List<byte>();
            // The double is narrowed to float before encoding. Digits beyond single precision are
            // lost, and under the C# cast a double outside the float range becomes infinity.
            ByteArray.FloatToBytesVVO3((float)arg.Variables.GetVariable("SetupAssist_AboveRangeValue").ValueDbl, bytes);
            result[resultOffset++] = bytes[0];
            result[resultOffset++] = bytes[1];
            result[resultOffset++] = bytes[2];
            result[resultOffset++] = bytes[3];
            // SetupAssist_AboveRangeValue
            bytes = new List<byte>();
            // resultOffset continues from 14 after the first value, so the values start at bytes
            // 10, 14, 18, 22, 26, 30, 34 and 38.
            ByteArray.FloatToBytesVVO3((float)arg.Variables.GetVariable("SetupAssist_BelowRangeValue").ValueDbl, bytes);
            result[resultOffset++] = bytes[0];
            result[resultOffset++] = bytes[1];
            result[resultOffset++] = bytes[2];
            result[resultOffset++] = bytes[3];
            // SetupAssist_BelowRangeValue
            bytes = new List<byte>();
            ByteArray.FloatToBytesVVO3((float)arg.Variables.GetVariable("SetupAssist_InRangeLowerValue").ValueDbl, bytes);
            result[resultOffset++] = bytes[0];
            result[resultOffset++] = bytes[1];
            result[resultOffset++] = bytes[2];
            result[resultOffset++] = bytes[3];
            // SetupAssist_InRangeLowerValue
            bytes = new List<byte>();
            ByteArray.FloatToBytesVVO3((float)arg.Variables.GetVariable("SetupAssist_InRangeMiddleValue").ValueDbl, bytes);
            result[resultOffset++] = bytes[0];
            result[resultOffset++] = bytes[1];
            result[resultOffset++] = bytes[2];
            result[resultOffset++] = bytes[3];
            // SetupAssist_InRangeMiddleValue
            bytes = new List<byte>();
            ByteArray.FloatToBytesVVO3((float)arg.Variables.GetVariable("SetupAssist_InRangeUpperValue").ValueDbl, bytes);
            result[resultOffset++] = bytes[0];
            result[resultOffset++] = bytes[1];
            result[resultOffset++] = bytes[2];
            result[resultOffset++] = bytes[3];
            // SetupAssist_InRangeUpperValue
            bytes = new List<byte>();
            ByteArray.FloatToBytesVVO3((float)arg.Variables.GetVariable("SetupAssist_MeasuredValuesValue").ValueDbl, bytes);
            result[resultOffset++] = bytes[0];
            result[resultOffset++] = bytes[1];
            result[resultOffset++] = bytes[2];
            result[resultOffset++] = bytes[3];
            // SetupAssist_MeasuredValuesValue
            bytes = new List<byte>();
            ByteArray.FloatToBytesVVO3((float)arg.Variables.GetVariable("SetupAssist_SwitchPointAboveValue").ValueDbl, bytes);
            result[resultOffset++] = bytes[0];
            result[resultOffset++] = bytes[1];
            result[resultOffset++] = bytes[2];
            result[resultOffset++] = bytes[3];
            // SetupAssist_SwitchPointAboveValue
            bytes = new List<byte>();
            // The last value fills bytes 38 to 41, the end of the used part of the record.
            ByteArray.FloatToBytesVVO3((float)arg.Variables.GetVariable("SetupAssist_SwitchPointBelowValue").ValueDbl, bytes);
            result[resultOffset++] = bytes[0];
            result[resultOffset++] = bytes[1];
            result[resultOffset++] = bytes[2];
            result[resultOffset++] = bytes[3];
            // SetupAssist_SwitchPointBelowValue

            return result;
        }

        /// <summary>
        /// Eingegebene Informationen für den Inbetriebnahmeassistent speichern
        /// </summary>
        [DtmFunction("Eingegebene Informationen für den Inbetriebnahmeassistent speichern")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void SetupAssistReadWorkInProgressData(DtmMethodArgument arg, string setupAssistData)
        {
            // Only the length of the decoded bytes is checked. A record of 45 or more bytes is
            // accepted, and any bytes past 45 are ignored.
            byte[] data = ByteArray.HexToBytes(setupAssistData);
            // Anything shorter than the 45 bytes the write method produces falls back to defaults
            // instead of reading past the end of the array.
            if (data.Length < 45)
            {
                //if no valid data is transfered, set the needed variables default
                SetupAssistVariablesSetToDefault(arg, false);
            }
            else
            {
                ByteArray source = new ByteArray(data);

                // The selection bytes come back as values from 0 to 255. They are assigned before
                // the ContinueTestActive check, so they are set even when that check takes the
                // default path.
                arg.Variables.GetVariable("SetupAssist_ChangeValueSelection").ValueInt = data[0];
                arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueInt = data[1];
                arg.Variables.GetVariable("SetupAssist_RangeSelection").ValueInt = data[2];
                arg.Variables.GetVariable("SetupAssist_SwitchPointSelection").ValueInt = data[3];

                // Bit offset 32 matches where the write method stored ContinueTestActive.
                int offset = 32;
                arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt = (source.GetBit(offset++) ? 1 : 0); // SetupAssist_ContinueTestActive
                // A clear ContinueTestActive bit means none of the remaining flags and none of the
                // floats are read.
                if (arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt == 0)
                {
                    //if the setup assistent was not used in last session (ContinueTestActive == 0)
                    //the needed variables will be set to their default value
                    SetupAssistVariablesSetToDefault(arg, false);
                }
                else
                {
                    // Eight flags map a clear bit to 2: AgitatorBlades, BlockDistance, EpsilonR,
                    // SpecialParamsChanged, FoamDetection, SensorPosition, Surface and VesselTop.
                    // The others map it to 0. The writer sets a bit only for 1, so a 0 on one of
                    // these eight comes back as 2, and a 2 on one of the others comes back as 0.
                    arg.Variables.GetVariable("SetupAssist_AgitatorBlades").ValueInt = (source.GetBit(offset++) ? 1 : 2);  // SetupAssist_AgitatorBlades
                    // Every GetBit call advances offset by one, so the line order must equal the
                    // write order. Offset ends at 57 after the last flag.
                    arg.Variables.GetVariable("SetupAssist_BelowRangeCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0);    // SetupAssist_BelowRangeCheck
                    arg.Variables.GetVariable("SetupAssist_BlockDistance").ValueInt = (source.GetBit(offset++) ? 1 : 2);     // SetupAssist_BlockDistance
                    arg.Variables.GetVariable("SetupAssist_ChainSelectionCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0);  // SetupAssist_ChainSelectionCheck
                    arg.Variables.GetVariable("SetupAssist_EpsilonR").ValueInt = (source.GetBit(offset++) ? 1 : 2);        // SetupAssist_EpsilonR
                    arg.Variables.GetVariable("SetupAssist_SpecialParamsChanged").ValueInt = (source.GetBit(offset++) ? 1 : 2); // SetupAssist_SpecialParamsChanged
                    arg.Variables.GetVariable("SetupAssist_FoamDetection").ValueInt = (source.GetBit(offset++) ? 1 : 2);    // SetupAssist_FoamDetection
                    arg.Variables.GetVariable("SetupAssist_AboveRangeCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0);   // SetupAssist_AboveRangeCheck
                    arg.Variables.GetVariable("SetupAssist_FunctionTestResult").ValueInt = (source.GetBit(offset++) ? 1 : 0); // SetupAssist_FunctionTestResult
                    arg.Variables.GetVariable("SetupAssist_InRangeLowerCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0);  // SetupAssist_InRangeLowerCheck
                    arg.Variables.GetVariable("SetupAssist_InRangeMiddleCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0); // SetupAssist_InRangeMiddleCheck
                    arg.Variables.GetVariable("SetupAssist_InRangeUpperCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0);  // SetupAssist_InRangeUpperCheck
                    arg.Variables.GetVariable("SetupAssist_MeasuredValuesCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0); // SetupAssist_MeasuredValuesCheck
                    arg.Variables.GetVariable("SetupAssist_MeasuringChainCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0); // SetupAssist_MeasuringChainCheck
                    arg.Variables.GetVariable("SetupAssist_SensorPosition").ValueInt = (source.GetBit(offset++) ? 1 : 2);   // SetupAssist_SensorPosition
                    arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0);   // SetupAssist_SnrCheck
                    arg.Variables.GetVariable("SetupAssist_StringCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0);      // SetupAssist_StringCheck
                    arg.Variables.GetVariable("SetupAssist_Surface").ValueInt = (source.GetBit(offset++) ? 1 : 2);         // SetupAssist_Surface
                    arg.Variables.GetVariable("SetupAssist_SwitchPointAboveCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0); // SetupAssist_SwitchPointAboveCheck
                    arg.Variables.GetVariable("SetupAssist_SwitchPointBelowCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0); // SetupAssist_SwitchPointBelowCheck
                    arg.Variables.GetVariable("SetupAssist_VesselTop").ValueInt = (source.GetBit(offset++) ? 1 : 2);    // SetupAssist_VesselTop
                    arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0); // SetupAssist_SafetyParamsCheck
                    arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0); // SetupAssist_NotSafetyParamsCheck
                    arg.Variables.GetVariable("SetupAssist_FalseSignalCheck").ValueInt = (source.GetBit(offset++) ? 1 : 0); // SetupAssist_FalseSignalCheck

                    // Floats are read from byte 10 in 4-byte steps, the same positions the writer
                    // used. The last one starts at byte 38 and ends at byte 41, within the 45-byte
                    // minimum checked above.
                    int dataOffset = 10;
                    arg.Variables.GetVariable("SetupAssist_AboveRangeValue").ValueDbl = ByteArray.BytesToFloatVVO3(data, dataOffset);  // SetupAssist_AboveRangeValue
                    dataOffset += 4;
                    arg.Variables.GetVariable("SetupAssist_BelowRangeValue").ValueDbl = ByteArray.BytesToFloatVVO3(data, dataOffset);  // SetupAssist_BelowRangeValue
                    dataOffset += 4;
                    arg.Variables.GetVariable("SetupAssist_InRangeLowerValue").ValueDbl = ByteArray.BytesToFloatVVO3(data, dataOffset);   // SetupAssist_InRangeLowerValue
                    dataOffset += 4;
                    arg.Variables.GetVariable("SetupAssist_InRangeMiddleValue").ValueDbl = ByteArray.BytesToFloatVVO3(data, dataOffset);  // SetupAssist_InRangeMiddleValue
                    dataOffset += 4;
                    arg.Variables.GetVariable("SetupAssist_InRangeUpperValue").ValueDbl = ByteArray.BytesToFloatVVO3(data, dataOffset);   // SetupAssist_InRangeUpperValue
                    dataOffset += 4;
                    arg.Variables.GetVariable("SetupAssist_MeasuredValuesValue").ValueDbl = ByteArray.BytesToFloatVVO3(data, dataOffset); // SetupAssist_MeasuredValuesValue
                    dataOffset += 4;
                    arg.Variables.GetVariable("SetupAssist_SwitchPointAboveValue").ValueDbl = ByteArray.BytesToFloatVVO3(data, dataOffset);    // SetupAssist_SwitchPointAboveValue
                    dataOffset += 4;
                    arg.Variables.GetVariable("SetupAssist_SwitchPointBelowValue").ValueDbl = ByteArray.BytesToFloatVVO3(data, dataOffset);    // SetupAssist_SwitchPointBelowValue
                }
            }
        }


        [DtmFunction("Zusatzelektronik vorhanden")]
        [UsedVariables("DeviceConfig_AdditionalElectronicsType")]
        [UsedFunctions("")]
        public override bool AddElectronicsVisible(DtmMethodArgument arg)
        {
            // This method handles a missing variable by returning false. The other callbacks here
            // use GetVariable's result without such a check.
            var variable = arg.Variables.GetVariable("DeviceConfig_General_AdditionalElectronicsType");
            if (variable != null)
            {
                // True for any positive type except 2. For example, 1 and 3 give true, while 0, 2
                // and negative values give false.
                return (variable.ValueInt > 0 && variable.ValueInt != 2);
            }
            return false;
        }




        //-----------------------------------------------------------------------------------------------------
        // Eingabefelder SNTP Server 1-2
        // Sichtbarkeit
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("SNTP ist eingeschaltet, Eingabe der SNTP-Server 1/2 möglich")]
        [UsedVariables("APL_Protocols_SNTP")]
        [UsedFunctions("")]
        public bool SntpServerVisible(DtmMethodArgument arg)
        {
            // Only a value of exactly 1 counts as switched on.
            return arg.Variables.GetVariable("APL_Protocols_SNTP").ValueInt == 1;
        }

        //-----------------------------------------------------------------------------------------------------
        // Automatische Sommer- Winterzeit-Umstellung und ServiceLoging
        // Sichtbarkeit
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("ServiceLoging u. Aut. Sommer-/Winterzeitumstellung aktiv")]
        [UsedVariables("DaylightSaving_Enabled")]
        [UsedFunctions("")]
        public bool DaylightSavingVisible(DtmMethodArgument arg)
        {
            // True if any of three conditions holds: the setting is exactly 1, the variable's
            // Status is anything other than allDataLoaded, or IsZalvarenService returns true. With
            // short-circuiting, IsZalvarenService runs only when both earlier conditions are
            // false.
            return arg.Variables.GetVariable("DaylightSaving_Enabled").ValueInt == 1 || 
                   arg.Variables.GetVariable("DaylightSaving_Enabled").Status != ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded || IsZalvarenService(arg);
        }

        //-----------------------------------------------------------------------------------------------------
        // Eingabefeld UTC-Offset
        // Sichtbarkeit
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("Offset zu UTC nur sichtbar, wenn Zeitzone auf Benutzerdefiniert steht")]
        [UsedVariables("TimeZoneList_Zone")]
        [UsedFunctions("")]
        public bool TimeZoneOffsetVisible(DtmMethodArgument arg)
        {
            // Zone value 0 is the only one that shows the offset field.
            return arg.Variables.GetVariable("TimeZoneList_Zone").ValueInt == 0;
        }


        // ----------------------------------------------------
        // IP-Adresse bzw. Subnetzmaske und Gateway-Adresse              
        // Sichtbarkeit      
        // ----------------------------------------------------
        [DtmFunction("Seite Lan/Internet: Sichtbarkeit zur Eingabe einer manuellen IP-Adresse")]
        [UsedVariables("APL_Protocols_DHCP")]
        [UsedFunctions("")]
        public bool ManualIpAddressVisible(DtmMethodArgument arg)
        {
            // Shows the manual address fields only while DHCP is 0. ManualIpAddressActivated uses
            // the identical test for editability, so visibility and editability stay in step.
            return arg.Variables.GetVariable("APL_Protocols_DHCP").ValueInt == 0;
        }

        // ----------------------------------------------------
        // IP-Adresse bzw. Subnetzmaske und Gateway-Adresse              
        // Bedienbarkeit     
        // ----------------------------------------------------
        [DtmFunction("Seite Netzwerkeinstellungen: Bedienbarkeit zur Eingabe einer manuellen IP-Adresse")]
        [UsedVariables("APL_Protocols_DHCP")]
        [UsedFunctions("")]
        public bool ManualIpAddressActivated(DtmMethodArgument arg)
        {
            // Any DHCP value other than 0 locks the manual address fields.
            return arg.Variables.GetVariable("APL_Protocols_DHCP").ValueInt == 0;
        }


        [DtmFunction("Simulationswert bei der Funktionsprüfung freigeben")]
        [UsedVariables("SetupAssist_SimulationActive")]
        [UsedFunctions("")]
        public bool SetupAssistChainSimulationValueEnabled(DtmMethodArgument arg)
        {
            // The simulation value is editable only while SetupAssist_SimulationActive is 0. Any
            // other value locks it.
            return arg.Variables.GetVariable("SetupAssist_SimulationActive").ValueInt == 0;
        }

        [DtmFunction("Simulationswert bei der Wiederholungsprüfung freigeben")]
        [UsedVariables("ProofAssist_SimulationActive")]
        [UsedFunctions("")]
        public bool ProofAssistCurrentSimulationValueEnabled(DtmMethodArgument arg)
        {
            // Same rule as the setup assistant variant, applied to ProofAssist_SimulationActive.
            return arg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt == 0;
        }

        [DtmFunction("Auswahl für den Benutzer bei der Wiederholungsprüfung freigeben")]
        [UsedVariables("ProofAssist_LimitSignalSimulationChecked")]
        [UsedFunctions("")]
        public bool ProofAssist_LimitSignalCheck_Enabled(DtmMethodArgument arg)
        {
            // Any non-zero value enables the selection, not only 1.
            return arg.Variables.GetVariable("ProofAssist_LimitSignalSimulationChecked").ValueInt != 0;
        }

        [DtmFunction("Einstellungen auf Seite Konfiguration editierbar")]
        [UsedVariables("DeviceName")]
        [UsedFunctions("")]
        public bool ConfigurationEnabled(DtmMethodArgument arg) //Configuration
        {
            // Editable only while the DeviceName variable's Status is something other than
            // allDataLoaded. Once that variable reports allDataLoaded, this returns false.
            return arg.Variables.GetVariable("DeviceName").Status != ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }



        //-----------------------------------------------------------------------------------------------------
        // Eingabefeld Datum/Uhrzeit
        // Bedienbarkeit
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("SNTP ist eingeschaltet, Eingabe Datum/Uhrzeit nicht möglich")]
        [UsedVariables("APL_Protocols_SNTP")]
        [UsedFunctions("")]
        public bool SntpServerDateTimeEnabled(DtmMethodArgument arg)
        {
            // SntpServerVisible tests for 1, while this tests for 0. A value of 0 enables date and
            // time entry and hides the server fields, 1 does the reverse, and any other value
            // makes both false.
            return arg.Variables.GetVariable("APL_Protocols_SNTP").ValueInt == 0;
        }

        //-----------------------------------------------------------------------------------------------------
        // Profinet Start Up Parameter validity
        // Bedienbarkeit
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("Profinet Start Up Parameter validity nur editierbar, wenn nicht 2 = all applied")]
        [UsedVariables("PN_StartupParamValidity_Validity")]
        [UsedFunctions("")]
        public bool PnStartupParamValidityEnabled(DtmMethodArgument arg)
        {
            // Every value except 2 leaves the field editable.
            return arg.Variables.GetVariable("PN_StartupParamValidity_Validity").ValueInt != 2;
        }

        //-----------------------------------------------------------------------------------------------------
        // Eingabefeld DHCP
        // Bedienbarkeit
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("DHCP darf nur eingeschaltet werden, wenn Profinet (APL_Protocols_Profinet) ausgeschaltet ist")]
        [UsedVariables("APL_Protocols_Profinet")]
        [UsedFunctions("")]
        public bool AplProtocolsDhcpEnabled(DtmMethodArgument arg)
        {
            // DHCP is editable only while Profinet is 0 and its Status is allDataLoaded.
            // AplProtocolsProfinetEnabled applies the mirror rule, so with both at 0 and loaded
            // both switches are editable, and once one becomes non-zero the other locks. Either
            // switch also stays locked until its gating variable reports allDataLoaded.
            return arg.Variables.GetVariable("APL_Protocols_Profinet").ValueInt == 0 
                && arg.Variables.GetVariable("APL_Protocols_Profinet").Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        //-----------------------------------------------------------------------------------------------------
        // Eingabefeld Profinet
        // Bedienbarkeit
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("Profinet darf nur eingeschaltet werden, wenn DHCP (APL_Protocols_DHCP) ausgeschaltet ist")]
        [UsedVariables("APL_Protocols_DHCP")]
        [UsedFunctions("")]
        public bool AplProtocolsProfinetEnabled(DtmMethodArgument arg)
        {
            // Mirror of AplProtocolsDhcpEnabled, with the roles of DHCP and Profinet swapped.
            return arg.Variables.GetVariable("APL_Protocols_DHCP").ValueInt == 0 
                && arg.Variables.GetVariable("APL_Protocols_DHCP").Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        //-----------------------------------------------------------------------------------------------------
        // Eingabefeld "FENVAZA Datenübertragung auswählen"
        // Bedienbarkeit
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("FENVAZA über Profinet darf nur eingeschaltet werden, wenn PROFINET eingeschaltet ist")]
        [UsedVariables("APL_Protocols_Profinet")]
        [UsedFunctions("")]
        public bool PnFenvazaVvoEnableVvoMappingEnabled(DtmMethodArgument arg)
        {
            // Any non-zero Profinet value counts as enabled, which is the same set of values that
            // makes AplProtocolsDhcpEnabled lock DHCP.
            return arg.Variables.GetVariable("APL_Protocols_Profinet").ValueInt != 0; //Profinet=enabled
        }



        //-----------------------------------------------------------------------------------------------------
        // Ansatz: Alle Eingabefelder Profinet, MAC, Network, Remote Unit, IP Config.
        // Bedienbarkeit und Sichtbarkeit
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("Einstellungen auf Seite Profinet bedienbar, wenn PROFINET eingeschaltet ist")]
        [UsedVariables("APL_Protocols_Profinet")]
        [UsedFunctions("")]
        public bool ProfinetSettingsEnabled(DtmMethodArgument arg)
        {
            // Same condition as PnFenvazaVvoEnableVvoMappingEnabled. Unlike
            // AplProtocolsDhcpEnabled, it does not look at the variable's Status.
            return arg.Variables.GetVariable("APL_Protocols_Profinet").ValueInt != 0; //Profinet=enabled
        }
        //-----------------------------------------------------------------------------------------------------
        // Wenn das Protokoll Webserver(VVO) auf dem Gerät eingeschaltet (APL_Protocols_HTTP = 1) ist, 
        // ist der Webserver sichtbar und bedienbar
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("Webservereinstellungen nur änderbar, wenn Protokoll Webserver aktiviert ist")]
        [UsedVariables("APL_Protocols_HTTP")]
        [UsedFunctions("")]
        public bool WebserverSettingsEnabled(DtmMethodArgument arg)
        {
            // Unlike the Profinet checks, only exactly 1 counts as enabled here.
            return arg.Variables.GetVariable("APL_Protocols_HTTP").ValueInt == 1; // HTTP/Webserver=enabled
        }


        //-----------------------------------------------------------------------------------------------------
        // Seite Skalierung: PV Scale(min.), PV Scale(max.) und LinTyp sollen im Linearisierungsassistent nicht editierbar sein
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("Seite Skalierung: PV Scale(min.), PV Scale(max.) u. LinType sollen im Linearisierungsassistent nicht editierbar sein")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PAFB1ScalingEnabled(DtmMethodArgument arg)
        {
            // Depends only on the assistant mode flag and on no variable, so it returns false
            // whenever it is evaluated in assistant mode.
            return !arg.AssistantMode;
        }




        //--------------------  SetupAssist  ------------------------------------------------

        //-----------------------------------------------------------------------------------------------------
        // Label "Hinweis zur Nachpflege der SIL-Dokumentation"
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string SetupAssistDocumentationNoteLabel(DtmMethodArgument arg)
        {
            string result = string.Empty;
            // The service record path from the start options is passed to the text lookup as an
            // extra argument.
            string path = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
            // The empty initial value is always replaced by the result of this lookup.
            result = arg.Dictionary.Text("DammR_sId_210331_110253", path);
            return result;
        }

        //-----------------------------------------------------------------------------------------------------
        // Label "Gemessener Wert für obere/unterer Grenzwert"
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("Label für die Seite zur Überprüfung der Messwerte mit Anfahren in Betriebsart 'Überwachung oberer/unterer Grenzwert'")]
        [UsedVariables("SetupAssist_SwitchPointSelection")]
        [UsedFunctions("")]
        public string SetupAssistSwitchPointValueLabel(DtmMethodArgument arg)
        {
            string result = "";
            // Selections 1 and 2 each pick a dictionary text. Any other value, including 0,
            // returns an empty label.
            switch (arg.Variables.GetVariable("SetupAssist_SwitchPointSelection").ValueInt)
            {
                case 1: result = arg.Dictionary.Text("DammR_sId_210913_140820"); break;//"Schaltpunkt/Minimum"
                case 2: result = arg.Dictionary.Text("DammR_sId_210913_140849"); break;//"Schaltpunkt/Maximum"
            }
            return result;
        }

        //-----------------------------------------------------------------------------------------------------
        // Label "Gemessener Wert für Bereichsüberwachung"
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("Label für die Seite zur Überprüfung der Messwerte mit Anfahren in Betriebsart 'Bereichsüberwachung'")]
        [UsedVariables("SetupAssist_RangeSelection")]
        [UsedFunctions("")]
        public string SetupAssistChangeRangeValueLabel(DtmMethodArgument arg)
        {
            string result = "";
            // Values 1 to 5 each select one dictionary text. Anything else leaves the label empty.
            switch (arg.Variables.GetVariable("SetupAssist_RangeSelection").ValueInt)
            {
                case 1: result = arg.Dictionary.Text("DammR_sId_210915_071959"); break;//"unter dem Messbereich"
                case 2: result = arg.Dictionary.Text("DammR_sId_210929_145606"); break;//"im Besiedelungsbereich"
                case 3: result = arg.Dictionary.Text("DammR_sId_210929_145651"); break;//"im unteren Messbereich"
                case 4: result = arg.Dictionary.Text("DammR_sId_210929_145804"); break;//"im mittleren Messbereich"
                case 5: result = arg.Dictionary.Text("DammR_sId_210929_145853"); break;//"im oberen Messbereich"
            }
            return result;
        }


        //-----------------------------------------------------------------------------------------------------
        // SetupAssistCancelButton/-Page
        // Anzeige eines Textes beim Abbrechen des Assistenten
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("Text für die Meldung beim Abbrechen des Assistenten")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string SetupAssistCancelPageLabel(DtmMethodArgument arg)
        {
            // Returns the text key itself instead of resolving it through arg.Dictionary.Text as
            // the other label methods here do.
            return "DammR_sId_210916_162008"; //Durchführung des Ablaufs vor Beendigung
        }


        //-----------------------------------------------------------------------------------------------------
        // SetupAssistFinish() - Seite
        // Anzeige des Bildinfos (Pfad) auf der letzen Seite des Assistenten

        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("Info zum ausgewählten Bild auf der Abschlussseite anzeigen")]
        [UsedVariables("SetupAssist_PictureInfo")]
        [UsedFunctions("")]
        public string SetupAssistPictureInfoLabel(DtmMethodArgument arg)
        {
            // An empty picture info gives an empty label. Otherwise the dictionary prefix, a space
            // and the stored value are joined. A null ValueStr also passes this test, and C#
            // concatenation treats null as empty, so the result is the prefix followed by a space.
            if (arg.Variables.GetVariable("SetupAssist_PictureInfo").ValueStr != "")
              return arg.Dictionary.Text("DammR_sId_211012_142747") + " " + arg.Variables.GetVariable("SetupAssist_PictureInfo").ValueStr;
            
            return "";
        }

        //-----------------------------------------------------------------------------------------------------
        // ProofSetupFinish() - Seite
        // Anzeige des Bildinfos (Pfad) auf der letzen Seite der ausgeführten Wiederholungsprüfung

        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("Info zum ausgewählten Bild auf der Abschlussseite anzeigen")]
        [UsedVariables("ProofAssist_PictureInfo")]
        [UsedFunctions("")]
        public string ProofAssistPictureInfoLabel(DtmMethodArgument arg)
        {
            // Same rule as SetupAssistPictureInfoLabel, applied to the proof assistant's variable
            // with the same dictionary key.
            if (arg.Variables.GetVariable("ProofAssist_PictureInfo").ValueStr != "")
              return arg.Dictionary.Text("DammR_sId_211012_142747") + " " + arg.Variables.GetVariable("ProofAssist_PictureInfo").ValueStr;
            else
              return "";
        }

        [DtmFunction("Label für die Seite Wiederholungsprüfung - mit Überprüfung der Prozessgröße")]
        [UsedVariables("ProofAssist_SilRangeSelection")]
        [UsedFunctions("")]
        public string ProofAssistSilRangeValueCheckLabel(DtmMethodArgument arg)
        {
            string result = "";
            // Selections 1 and 3 also depend on ProofAssist_Mode: mode 3 picks one text, and every
            // other mode picks the alternative. For example, selection 1 with mode 2 yields the
            // text under key DammR_sId_220614_103341.
            switch (arg.Variables.GetVariable("ProofAssist_SilRangeSelection").ValueInt)
            {
                case 1:
                    result = (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 3) ? arg.Dictionary.Text("DammR_sId_210928_111946") : arg.Dictionary.Text("DammR_sId_220614_103341"); break; //"Sicherheitshöchststand" : "Min. Füllstand"
                case 2:
                    result = arg.Dictionary.Text("DammR_sId_210928_112026"); break;//"unter dem Messbereich"
                case 3:
                    result = (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 3) ? arg.Dictionary.Text("DammR_sId_210928_112046") : arg.Dictionary.Text("DammR_sId_220614_104406"); break; // "Sicherheitsminimum" : "Max. Füllstand"
            }
            // The chosen text is always passed into the outer dictionary text. A selection outside
            // 1 to 3 still returns that outer text, with an empty string passed in.
            return arg.Dictionary.Text("DammR_sId_210928_084407", result); //"Steigern Sie den Füllstand physikalisch in Bereich "
        }

        //-----------------------------------------------------------------------------------------------------
        // SetupAssistFounctionTest() - Seite 
        // Output-Label: "FunctionTestCheckInfoLabel"
        // Anzeige der Info zur Verbesserung der Echokurvenqualität bei der Funktionsprüfung mit u. ohne Medium
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("Info zur Verbesserung der Echokurvenqualität bei der Funktionsprüfung mit u. ohne Medium")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit,SilFunctionalTestResult_UpperAdjustmentValid,")]
        [UsedFunctions("FormatInfoDeviceUnit,")]
        public string FunctionTestCheckInfoLabel(DtmMethodArgument arg)
        {
            string result = "";
            // These constants only classify the result. They decide which of the message blocks
            // below are appended and are never shown themselves.
            const int col_valid_level_1 = 0;
            const int col_valid_level_2 = 1;
            const int col_prediction_invalid = 2;
            const int col_valid_level_3 = 3;
            const int col_not_supported = 4;

            int id_col = 0;

            // When SilFunctionCheckCurveSupported returns false, no unit or test-result variable
            // is read, and the classification goes straight to col_not_supported.
            if (SilFunctionCheckCurveSupported(arg) == true)
            {
                // The precision and the unit text are computed once and reused for the maximum
                // adjustment and for every region bound.
                int precission = FormatInfoDeviceUnit(arg);
                // The unit string is appended directly after each formatted number, with no
                // separator in between.
                UnitList listtmp = new UnitList(2, arg.Context.DeviceTypeId);//idx = 2  -> Disance-Unit-List
                string unit = listtmp.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
                // The region count decides between level 1 and levels 2 or 3, and it also bounds
                // the region loop below.
                int numberOfRegions = arg.Variables.GetVariable("SilFunctionalTestResult_NumberOfRegions").ValueInt;

                // An invalid upper adjustment with a prediction of exactly 1 gives level 2 if
                // regions exist, otherwise level 1. Any other prediction value gives
                // col_prediction_invalid regardless of the regions. A non-zero
                // UpperAdjustmentValid gives level 3 if regions exist, otherwise level 1. Example:
                // 0, 1 and 2 regions gives col_valid_level_2.
                if (arg.Variables.GetVariable("SilFunctionalTestResult_UpperAdjustmentValid").ValueInt == 0) // "Nein"
                {
                    if (arg.Variables.GetVariable("SilFunctionalTestResult_PredictionUpperAdjustmentValid").ValueInt == 1)
                        id_col = (numberOfRegions > 0) ? col_valid_level_2 : col_valid_level_1; 
                    else
                        id_col = col_prediction_invalid;
                }
                else
                    id_col = (numberOfRegions > 0) ? col_valid_level_3 : col_valid_level_1;

                // Levels 1 and 2 report the maximum adjustment with its unit. For level 1 the
                // output is this line, then the always-added line and the closing text, with no
                // improvement hint.
                if (id_col == col_valid_level_1 || id_col == col_valid_level_2)
                {
                    string value = GetFormatedValue(arg.Variables.GetVariable("SilFunctionalTestResult_MaxAdjustment").ValueDbl, precission) + unit;
                    result += arg.Dictionary.Text("DammR_sId_230705_160756", value) + "\r\n";//Nachstellung der oberen Grenzwerte nicht möglich. Verbessern sie ihr maximale Nachstellung und somit die Überprüfbarkeit
                }
                // This block is the only message specific to an invalid prediction. No value or
                // region is listed in this case.
                if (id_col == col_prediction_invalid)
                {
                    result += arg.Dictionary.Text("DammR_sId_230712_105451") + "\r\n";
                }
                // Levels 2 and 3 are only chosen when numberOfRegions is greater than 0, so the
                // inner check always passes at this point.
                if (id_col == col_valid_level_2 || id_col == col_valid_level_3)
                {
                    if (numberOfRegions > 0)
                    {
                        result += arg.Dictionary.Text("DammR_sId_230706_072410") + "\r\n\r\n";//Nachstellung der oberen Grenzwerte im folgenden Messbereich nicht möglich"
                        // Regions are numbered from 1 up to numberOfRegions, and the index is part
                        // of the variable name. A count of 2 reads
                        // SilFunctionalTestRegionResult1_Begin and _End, then
                        // SilFunctionalTestRegionResult2_Begin and _End, writing each pair as one
                        // indented line.
                        for (int i = 1; i <= numberOfRegions; i++)
                        {
                            string valueBegin = GetFormatedValue(arg.Variables.GetVariable("SilFunctionalTestRegionResult" + i + "_Begin").ValueDbl, precission);
                            string valueEnd = GetFormatedValue(arg.Variables.GetVariable("SilFunctionalTestRegionResult" + i + "_End").ValueDbl, precission);
                            result += "        " + valueBegin + unit + " - " + valueEnd + unit + "\r\n";
                        }
                        // The trailing hint follows the region list after one blank line.
                        result += "\r\n" + arg.Dictionary.Text("DammR_sId_230706_073016") + "\r\n";//Zur Nachstellung der oberen Grenzwerte in diesen Messbereichen, verbessern sie die Echokurvenqualität»
                    }
                }
            }
            else//in case of an unknown firmware version
            {
                id_col = col_not_supported;
            }
            // Every class except col_valid_level_1 gets the echo-curve improvement hint, including
            // the unsupported-firmware case.
            if (id_col == col_valid_level_2 || id_col == col_prediction_invalid || id_col == col_valid_level_3 || id_col == col_not_supported)
                result += arg.Dictionary.Text("DammR_sId_230706_070421") + "\r\n";//Verbessern sie die Echokurvenqualität der Messung bei der letzten Prüfung mit realer Testfüllung / Medium!
            // This line and the closing text below are appended in every case, so the returned
            // label is never empty.
            result += arg.Dictionary.Text("DammR_sId_230706_070917") + "\r\n";//Um trotzdem die Funktionsprüfung ohne Medium durchzuführen ist nachzustellen.

            // Two blank lines separate the closing dictionary text from the messages above it.
            result += "\r\n\r\n" + arg.Dictionary.Text("DammR_sId_210826_142420");
            return result;
        }

        //-----------------------------------------------------------------------------------------------------
        // Auswahlmöglichkeiten für die möglichen Medientypen (SilMediumType)
        //-----------------------------------------------------------------------------------------------------
        [DtmFunction("Auswahlmöglichkeiten für die möglichen Mediumtypen (Schüttgut/Flüssigkeit)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [ZALVAREN.EddDtmSuite.Runtime.DDExportableList()]
        public SelectionList MediumType(DtmMethodArgument arg)
        {
            // The list always has the same two entries. Their display texts come from dictionary
            // keys 3204 and 3203.
            SelectionList result = new SelectionList();

            // Item values are the strings 0 and 1, given in the order the entries appear.
            result.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("3204")), null, null); // Schuettgut
            result.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("3203")), null, null); // Fluessigkeit

            return result;
        }
    }
}
