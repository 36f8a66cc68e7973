/*
 * Provides device-specific runtime functions for simulation, scaling, dates, units and the active
 * measuring application, all reading and writing instance variables through arg.Variables. Three
 * PA switches map the same channel codes onto a simulation limit index, a dynamic value element
 * and a unit text, so the three must stay in step when a code is added. The two status functions
 * return the decimal text "8" when the matching simulate-enable value is set and "0" otherwise.
 * Post-read and post-edit hooks rebuild dates, shift the span, convert the sensor distance and
 * keep the active application valid. SlaveActivation, when offline, runs PostEditActivateSlave
 * before PostEditActiveDeviceApplication.
 */
using System;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;



namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3BarFunctions : P3Functions
    {
        /// <summary>
        /// The integer values are compared with
        /// ApplicationConfigPressure_ActiveApplication.ValueInt through casts, so renumbering a
        /// member changes which stored values the post-edit functions match.
        /// </summary>
        public enum Application
        {
            Pressure = 0,
            DiffPressure = 1,
            Level = 2,
            Density = 3,
            Interface = 4,
            Flow = 5,
            DensityCompHeight = 6,
            User_defined = 7
        }

        #region P3Bar Specific functions (Not used by other set-ups??)


        /// <summary>
        /// Returns an index number from Vvo3IndexNo, not the limits themselves. The index is chosen
        /// from the channel code of PA function block PaSimuIndex, which the caller passes as 1, 2
        /// or 3 to form the variable name.
        /// </summary>
        [DtmFunctionAttribute("Simulation-Range Parameter Pa-Out Werte ermitteln")]
        [UsedVariables("PA_FB1_Channel_Channel,PA_FB2_Channel_Channel,PA_FB3_Channel_Channel")]
        [UsedFunctions("")]
        public int GetPaFbOutSimulationRange(DtmMethodArgument arg, int PaSimuIndex)
        {
            // This starting value is always overwritten, because every case, including default,
            // assigns Limitindex again.
            int Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId);

            // Channel codes are matched as strings taken from ValueStr, so a value with extra
            // spaces or another number format falls through to default.
            switch (arg.Variables.GetVariable("PA_FB" + PaSimuIndex.ToString() + "_Channel_Channel").ValueStr)
            {
                case "274":
                    Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId);
                    break;
                case "285":
                    Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId);
                    break;
                case "317":             //Flow
                    Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationFlowLimits, arg.Context.DeviceTypeId);
                    break;
                case "271":             //Druck
                    Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationDifferntialPressureLimits, arg.Context.DeviceTypeId);
                    break;
                case "315":             //Statischer Druck
                    Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationSensorStaticPressureValueLimits, arg.Context.DeviceTypeId);
                    break;
                case "325":             //Dichte
                    Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationSensorDensityValueLimits, arg.Context.DeviceTypeId);
                    break;
                case "283":             //Temperatur am Sensor
                case "316":             //Temperatur am Elektronik
                    // Codes 283 and 316 share the temperature limits. Each other known code has
                    // its own limit structure, and code 323 selects the same percent limits as the
                    // starting value.
                    Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId);
                    break;
                case "323":
                    Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId);
                    break;
                // Any unknown channel code gets the physical limits, the same result as code 285.
                default:
                    Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId);
                    break;
            }


            return Limitindex;
        }


        /// <summary>
        /// Finds the dynamic value element that a simulated PA function block output is fed from.
        /// simuNo is first turned back into a block number, then the block's channel code picks a
        /// DynVal element by name.
        /// </summary>
        [DtmFunctionAttribute("Channel-Messwert für PA_FB1_Channel_Channel - PA_FB3_Channel_Channel")]
        [UsedVariables("PA_FB1_Channel_Channel,PA_FB2_Channel_Channel,PA_FB3_Channel_Channel")]
        [UsedFunctions("")]
        public override XmlElement GetPaFbChannelValue(DtmMethodArgument arg, int simuNo, XmlDocument dynInfo)
        {
            ZalvarenSubDeviceId zalvarenSubDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // If simuNo matches none of the three simulation index numbers, block 1 is used.
            int paSimuNo = 1;

            // The three checks run one after another without else. If two index numbers were equal
            // for a device type, the later block number would win.
            if (simuNo == Vvo3IndexNo(Vvo3Struct.SimulationPaFb1, arg.Context.DeviceTypeId))
                paSimuNo = 1;

            if (simuNo == Vvo3IndexNo(Vvo3Struct.SimulationPaFb2, arg.Context.DeviceTypeId))
                paSimuNo = 2;

            if (simuNo == Vvo3IndexNo(Vvo3Struct.SimulationPaFb3, arg.Context.DeviceTypeId))
                paSimuNo = 3;


            string SimuName = "PA_FB" + paSimuNo.ToString() + "_Channel_Channel";

            XmlElement retElem = null;

            // Each case looks up DynValues/DynVal by its name attribute. When dynInfo has no such
            // element, SelectSingleNode yields null, so callers can receive null.
            switch (arg.Variables.GetVariable(SimuName).ValueStr)
            {
                case "271":
                    retElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"PressureValue_Value\"]");
                    break;
                case "274":
                    retElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"PA_TB1_PrimaryValue_Value\"]");
                    break;
                case "285":
                    retElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"PhysicalPressureAndHeightValues_Value1\"]");
                    break;
                case "317":
                    retElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"FlowValue_Value\"]");
                    break;
                case "315":
                    retElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"SensorStaticPressureValue_Value\"]");
                    break;
                case "325":
                    retElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"DensityValue_Value\"]");
                    break;
                case "283":
                    retElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"SensorTemperatureValue_Value\"]");
                    break;
                case "316":
                    retElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"ElectronicTemperatureValue_Value\"]");
                    break;
                case "323":
                    retElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"PA_TB1_AdjustedValue_Value\"]");
                    break;
                // Unknown channel codes fall back to the same element as code 285.
                default:
                    retElem = (XmlElement)dynInfo.SelectSingleNode("DynValues/DynVal[@name=\"PhysicalPressureAndHeightValues_Value1\"]");
                    break;
            }
            return retElem;
        }


        /// <summary>
        /// Returns the unit text for a PA function block output. The output name selects the block,
        /// the block's channel code selects the unit-code variable, and that integer is looked up
        /// in the PB_FF unit table.
        /// </summary>
        [DtmFunctionAttribute("Channel-Einheit für PA_FB1_OUT - PA_FB3_OUT")]
        [UsedVariables("PA_FB1_Channel_Channel,PA_FB2_Channel_Channel,PA_FB3_Channel_Channel,PA_TB1_PrimaryValueUnit_UnitCode,PA_TB1_SecondaryValue1Unit_UnitCode,FlowValue_Unit,SensorStaticPressureValue_Unit,SensorTemperatureValue_Unit,ElectronicTemperatureValue_Unit,PA_TB1_AdjustedValueUnit_UnitCode")]
        [UsedFunctions("")]
        public override string GetPaFbOutInputUnit(DtmMethodArgument arg, string OutName)
        {
            // An OutName other than the three listed resolves to block 1 instead of failing.
            int InpNo = 1;

            switch (OutName)
            {
                case "PA_FB1_Out_Value":
                    InpNo = 1;
                    break;
                case "PA_FB2_Out_Value":
                    InpNo = 2;
                    break;
                case "PA_FB3_Out_Value":
                    InpNo = 3;
                    break;
            }

            string SimuName = "PA_FB" + InpNo.ToString() + "_Channel_Channel";
            string retStr = "";
            // The PB_FF table is used for every channel, whatever unit table the device type
            // selects elsewhere.
            UnitList FF_unitlist = new UnitList(UnitList.Table.PB_FF);

            // This switch has no default, so an unknown channel code returns an empty string,
            // unlike the other two channel switches, which fall back to code 285's entry.
            switch (arg.Variables.GetVariable(SimuName).ValueStr)
            {
                case "274":
                    retStr = FF_unitlist.Unit(arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt);
                    break;
                case "285":
                    retStr = FF_unitlist.Unit(arg.Variables.GetVariable("PA_TB1_SecondaryValue1Unit_UnitCode").ValueInt);
                    break;
                case "317":
                    retStr = FF_unitlist.Unit(arg.Variables.GetVariable("FlowValue_Unit").ValueInt);
                    break;
                case "271":
                    retStr = FF_unitlist.Unit(arg.Variables.GetVariable("PressureValue_Unit").ValueInt);
                    break;
                case "315":
                    retStr = FF_unitlist.Unit(arg.Variables.GetVariable("SensorStaticPressureValue_Unit").ValueInt);
                    break;
                case "325":
                    retStr = FF_unitlist.Unit(arg.Variables.GetVariable("DensityValue_Unit").ValueInt);
                    break;
                case "283":
                    retStr = FF_unitlist.Unit(arg.Variables.GetVariable("SensorTemperatureValue_Unit").ValueInt);
                    break;
                case "316":
                    retStr = FF_unitlist.Unit(arg.Variables.GetVariable("ElectronicTemperatureValue_Unit").ValueInt);
                    break;
                case "323":
                    retStr = FF_unitlist.Unit(arg.Variables.GetVariable("PA_TB1_AdjustedValueUnit_UnitCode").ValueInt);
                    break;
            }

            return (retStr);
        }


        /// <summary>
        /// Gives the simulation status for a PA output or one of three transducer values. The name
        /// is mapped to its simulate-enable variable, and that variable's valueStr is read from
        /// dynVarList.
        /// </summary>
        [DtmFunctionAttribute("PA-Diagnose Status das Bit für Simulation abfragen")]
        [UsedVariables("")]
        [UsedFunctions("PaOutStatusToVvoStatus")]
        public override string PaOutSimulationToVvoStatus(DtmMethodArgument arg, XmlDocument dynVarList, string AIFBName, string statStr)
        {
            ZalvarenSubDeviceId zalvarenSubDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            string varName = "";
            string retStr="0";

            // The three transducer values map to the shared SimulationPhysical, SimulationPercent
            // and SimulationLinPercent enable variables, the same names the FF variant uses.
            switch (AIFBName)
            {
                case "PA_FB1_Out_Value":
                    varName = "PA_FB1_Simulate_Enabled";
                    break;
                case "PA_FB2_Out_Value":
                    varName = "PA_FB2_Simulate_Enabled";
                    break;
                case "PA_FB3_Out_Value":
                    varName = "PA_FB3_Simulate_Enabled";
                    break;
                case "PA_TB1_SecondaryValue1_Value":
                    varName = "SimulationPhysical_Enable";
                    break;
                case "PA_TB1_AdjustedValue_Value":
                    varName = "SimulationPercent_Enable";
                    break;
                case "PA_TB1_PrimaryValue_Value":
                    varName = "SimulationLinPercent_Enable";
                    break;
                default:
                    varName = "";
                    break;
            }

            if (varName != "")
            {
                // The variable name is built into an XPath predicate. If the element is missing,
                // retStr keeps "0".
                XmlElement elem = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + varName + "\"]");

                if (elem != null)
                {
                    // Only valueStr "1" counts as enabled here. Any other value leaves "0".
                    if (elem.GetAttribute("valueStr") == "1")
                    {
                        // ToString on the integer 0x8 gives the decimal text "8", not "0x08".
                        retStr = (0x8).ToString();       //"0x08"
                    }
                }
            }
            else
            {
                // Names with no simulate-enable variable return PaOutStatusToVvoStatus applied to
                // the starting "0".
                retStr = PaOutStatusToVvoStatus(retStr);
            }


            return retStr;
        }


        /// <summary>
        /// Same role as GetPaFbOutSimulationRange, but for FF blocks. The index builds
        /// FF_FB{n}_Channel_Data, and the FF channel codes are small numbers instead of the PA
        /// codes.
        /// </summary>
        [DtmFunctionAttribute("Simulation-Range Parameter Ff-Out Werte ermitteln")]
        [UsedVariables("FF_FB1_Channel_Data,FF_FB2_Channel_Data,FF_FB3_Channel_Data")]
        [UsedFunctions("")]
        public int GetFfFbOutSimulationRange(DtmMethodArgument arg, int PaSimuIndex)
        {
            int Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId);

            // As in the PA variant, the starting value is always replaced by a case or by default.
            switch (arg.Variables.GetVariable("FF_FB" + PaSimuIndex.ToString() + "_Channel_Data").ValueStr)
            {
                case "1":
                    Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId);
                    break;
                case "3":
                    Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId);
                    break;
                case "2":
                    Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId);
                    break;
                // Codes 8 and 7 share the temperature limits. Any unlisted code, for example "5",
                // gets the physical limits.
                case "8":
                case "7":
                    Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId);
                    break;
                default:
                    Limitindex = Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId);
                    break;
            }

            return Limitindex;
        }



        /// <summary>
        /// FF counterpart of PaOutSimulationToVvoStatus. It returns "8" when simulation is enabled
        /// for the named output, and "0" or the PaOutStatusToVvoStatus fallback otherwise.
        /// </summary>
        [DtmFunctionAttribute("FF-Diagnose Status das Bit für Simulation abfragen")]
        [UsedVariables("")]
        [UsedFunctions("PaOutStatusToVvoStatus")]
        public override string FfOutSimulationToVvoStatus(DtmMethodArgument arg, XmlDocument dynVarList, string AIFBName, string statStr)
        {

            string varName = "";
            string retStr="0";

            //Nur Error, wenn Simulation aktiv
            switch (AIFBName)
            {
                case "FF_FB1_Out_Value":
                    varName = "FF_FB1_Simulate_EnableDisable";
                    break;
                case "FF_FB2_Out_Value":
                    varName = "FF_FB2_Simulate_EnableDisable";
                    break;
                case "FF_FB3_Out_Value":
                    varName = "FF_FB3_Simulate_EnableDisable";
                    break;
                case "FF_TB1_SecondaryValue1_Value":
                    varName = "SimulationPhysical_Enable";
                    break;
                case "FF_TB1_AdjustedValue_Value":
                    varName = "SimulationPercent_Enable";
                    break;
                case "FF_TB1_PrimaryValue_Value":
                    varName = "SimulationLinPercent_Enable";
                    break;
                default:
                    varName = "";
                    break;
            }

            if (varName != "")
            {
                XmlElement elem = (XmlElement)dynVarList.SelectSingleNode("DynValues/DynVal[@name=\"" + varName + "\"]");

                if (elem != null)
                {
                    // The enable values differ by source. The three transducer enable variables
                    // count as active at "1", the FF block EnableDisable variables at "2".
                    if (AIFBName == "FF_TB1_SecondaryValue1_Value" || AIFBName == "FF_TB1_AdjustedValue_Value" || AIFBName == "FF_TB1_PrimaryValue_Value")
                    {
                        if (elem.GetAttribute("valueStr") == "1")
                            retStr = (0x8).ToString();       //"0x08"
                    }
                    else
                    {
                        // For example, FF_FB2_Simulate_EnableDisable with valueStr "2" gives "8",
                        // while "1" gives "0".
                        if (elem.GetAttribute("valueStr") == "2")
                            retStr = (0x8).ToString();       //"0x08"
                    }
                }
            }
            else
            {
                // Same fallback as the PA variant: unknown names pass "0" to
                // PaOutStatusToVvoStatus.
                retStr = PaOutStatusToVvoStatus(retStr);
            }

            return retStr;
        }


        /// <summary>
        /// This and the next three getters return fixed variable names. PostEditCheckScaling uses
        /// the min and max names as its own literals, so a rename must change both places.
        /// </summary>
        [DtmFunction("Parametername für min. Skalierungswert zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMinScale(DtmMethodArgument arg)
        {
            return "Scaling_MinScaledValue";
        }

        [DtmFunction("Parametername für max. Skalierungswert zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMaxScale(DtmMethodArgument arg)
        {
            return "Scaling_MaxScaledValue";
        }

        [DtmFunction("Parametername für Skalierungsformat zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameScalingFormat(DtmMethodArgument arg)
        {
            return "Scaling_DecimalPlacesDisplay";
        }

        [DtmFunction("Parametername für Skalierungseinheit zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameScalingUnit(DtmMethodArgument arg)
        {
            return "Scaling_ScalingUnit";
        }

        /// <summary>
        /// Re-checks both scaled limits after the format changes. The check only updates each
        /// variable's status and Modified flag; values are never altered.
        /// </summary>
        [DtmFunctionAttribute("Bei Formatänderung überprüfen, ob die Werte sich noch im gültigen Bereich befinden")]
        [UsedVariables("Scaling_MinScaledValue,Scaling_MaxScaledValue")]
        [UsedFunctions("ScalingMinValidation,ScalingMaxValidation")]
        public override bool PostEditCheckScaling(DtmMethodArgument arg)
        {
            string scaleMinVar = "Scaling_MinScaledValue";
            string scaleMaxVar = "Scaling_MaxScaledValue";

            InstanceVariable instVar = arg.Variables.GetVariable(scaleMinVar);
            // The validation functions receive the value through arg.ValueToCheck, so it must be
            // set right before each call.
            arg.ValueToCheck = instVar.ValueStr;

            if (ScalingMinValidation(arg))
            {
                // A passing check only lifts invalidModified to validModified. Other statuses,
                // such as allDataLoaded, are left as they are.
                if (instVar.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    instVar.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            else
            {
                // A failing check marks the variable invalid and sets Modified to 1, whatever its
                // earlier status.
                instVar.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                instVar.Modified = 1;
            }

            // The max value is checked on its own, so an invalid min does not stop or change the
            // max check.
            instVar = arg.Variables.GetVariable(scaleMaxVar);

            arg.ValueToCheck = instVar.ValueStr;

            if (ScalingMaxValidation(arg))
            {
                if (instVar.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    instVar.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            else
            {
                instVar.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                instVar.Modified = 1;
            }

            // Returns true even when a check fails; the outcome is carried only by the variable
            // statuses.
            return (true);
        }


        /// <summary>
        /// Combines the three calibration-date parts into one OLE Automation date value in
        /// CalibrationDate.
        /// </summary>
        [DtmFunctionAttribute("Berechnung des Kalibrierdatums aus Einzelwerten")]
        [UsedVariables("CalibrationDate_CalibrationDateYear,CalibrationDate_CalibrationDateMonth,CalibrationDate_CalibrationDateDay,CalibrationDate")]
        [UsedFunctions("")]
        public override void PostReadCalibrationDate(DtmMethodArgument arg)
        {
            int year = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationYear").ValueStr);
            int month = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationMonth").ValueStr);
            int day = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationDay").ValueStr);

            // Only building the DateTime is guarded. Parts that parse but form no real date, such
            // as a day past the month's end or a zero month, store 0.0.
            try
            {
                DateTime dt = new DateTime(year, month, day);
                // OsSpecificMethods.ToOADate turns the date into the double day count that
                // ValueDbl holds.
                arg.Variables.GetVariable("CalibrationDate").ValueDbl = OsSpecificMethods.ToOADate(dt);
            }
            catch
            {
                arg.Variables.GetVariable("CalibrationDate").ValueDbl = 0.0;
            }

            // The status is set to allDataLoaded on both paths, so a 0.0 result is also treated as
            // loaded.
            arg.Variables.GetVariable("CalibrationDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }



        /// <summary>
        /// Same scheme as PostReadCalibrationDate, extended with hour, minute and second, writing
        /// LastModificationDate.
        /// </summary>
        [DtmFunctionAttribute("Berechnung des Änderungsdatums aus Einzelwerten")]
        [UsedVariables("ParameterModificationInfo_GlobalChangeYear,ParameterModificationInfo_GlobalChangeMonth,ParameterModificationInfo_GlobalChangeDay,ParameterModificationInfo_GlobalChangeHour,ParameterModificationInfo_GlobalChangeMinute,ParameterModificationInfo_GlobalChangeSecond,LastModificationDate")]
        [UsedFunctions("")]
        public override void PostReadModificationDate(DtmMethodArgument arg)
        {
            int year = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeYear").ValueStr);
            int month = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeMonth").ValueStr);
            int day = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeDay").ValueStr);
            int hours = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeHour").ValueStr);
            int minutes = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeMinute").ValueStr);
            int seconds = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeSecond").ValueStr);

            try
            {
                // An hour of 24 or a minute or second of 60 makes this constructor throw, which
                // stores 0.0.
                DateTime dt = new DateTime(year, month, day, hours, minutes, seconds);
                arg.Variables.GetVariable("LastModificationDate").ValueDbl = OsSpecificMethods.ToOADate(dt);
            }
            catch
            {
                arg.Variables.GetVariable("LastModificationDate").ValueDbl = 0.0;
            }

            // As with the calibration date, the status becomes allDataLoaded even when the date
            // could not be built.
            arg.Variables.GetVariable("LastModificationDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }





        /// <summary>
        /// Extends the base serial-number check. Only when the base accepts it is the event history
        /// cleared and set back to default data.
        /// </summary>
        [DtmFunctionAttribute("Seriennummer geändert --> anderes Gerät angeschlossen --> Sensormerkmale etc.. löschen")]
        [UsedVariables("EventHistory")]
        [UsedFunctions("PostReadCheckSerialNumber")]
        public override bool PostReadCheckSerialNumber(string serialnumberOld, DtmMethodArgument arg)
        {
            // When the base returns false, this method returns false before EventHistory is
            // touched.
            if (base.PostReadCheckSerialNumber(serialnumberOld, arg) == false)
                return false;


            // Clearing the text and resetting the status to defaultData go together, so the
            // emptied history is not shown as data read from the device.
            arg.Variables.GetVariable("EventHistory").ValueStr = "";
            arg.Variables.GetVariable("EventHistory").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;

            return (true);
        }






        /// <summary>
        /// After the application is written, both change counters get -1 and defaultData status.
        /// Their stored counts then no longer match any value read from the device.
        /// </summary>
        [DtmFunctionAttribute("Nach Änderung der Anwendung sollen alle Parameter wieder geladen werden")]
        [UsedVariables("ChangeCounterCustomerParameter,ChangeCounterLabParameter")]
        [UsedFunctions("")]
        public void PostWriteActionChangeApplication(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("ChangeCounterCustomerParameter").ValueInt = -1;
            arg.Variables.GetVariable("ChangeCounterCustomerParameter").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;

            arg.Variables.GetVariable("ChangeCounterLabParameter").ValueInt = -1;
            arg.Variables.GetVariable("ChangeCounterLabParameter").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
        }








        /// <summary>
        /// Only the statuses of the two adjustment values are reset to defaultData. Their values
        /// stay as they are until they are read again.
        /// </summary>
        [DtmFunctionAttribute("Nach dem Download der Dichte muss der Abgleich wieder gelesen werden. Der Summenzähler wird hier nur um +1 erhöht")]
        [UsedVariables("AdjustmentData_MaxPhysicalValue,AdjustmentData_MinPhysicalValue")]
        [UsedFunctions("")]
        public void PostWriteDensityConfigValue(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("AdjustmentData_MaxPhysicalValue").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            arg.Variables.GetVariable("AdjustmentData_MinPhysicalValue").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
        }






        /// <summary>
        /// Does nothing. Editing the density value changes no other variable.
        /// </summary>
        [DtmFunctionAttribute("Nach Änderung der Dichte sollen die Abgleichparameter angepasst werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditDensityConfigValue(DtmMethodArgument arg)
        {
            //Nichts machen Dichteabgleich überhaupt nicht möglich
            return;
        }

        /// <summary>
        /// Shifts the span by the same amount the zero moved, which keeps the distance between zero
        /// and span.
        /// </summary>
        [DtmFunctionAttribute("Nach Änderung des Zero-Abgleichs soll der Span-Abgleich angepasst werden")]
        [UsedVariables("AdjustmentDataZeroSpan_ZeroPhysicalValue,AdjustmentDataZeroSpan_SpanPhysicalValue")]
        [UsedFunctions("")]
        public void PostEditZeroPhysicalValue(DtmMethodArgument arg)
        {
            double oldVal = DoubleParse(arg.PostEditOldValue);
            double newZeroVal = arg.Variables.GetVariable("AdjustmentDataZeroSpan_ZeroPhysicalValue").ValueDbl;
            InstanceVariable instVarSpan = arg.Variables.GetVariable("AdjustmentDataZeroSpan_SpanPhysicalValue");


            // Example: old zero 0.0, new zero 2.0 and span 10.0 give 10.0 + 2.0 - 0.0 = 12.0. The
            // old zero comes from PostEditOldValue, parsed with DoubleParse.
            double rangeVal = instVarSpan.ValueDbl + newZeroVal - oldVal;
            // The new span is written through ChangeVariable as text, not by setting ValueDbl
            // directly.
            ChangeVariable("AdjustmentDataZeroSpan_SpanPhysicalValue", rangeVal.ToString(), arg, arg.ParameterList);
        }


        
        /// <summary>
        /// Converts ConfigDensityMeasuring_DistanceBetweenSensors when the physical value unit is
        /// edited, for the Density and DensityCompHeight applications only. Old and new unit codes
        /// are first mapped to HART codes.
        /// </summary>
        [DtmFunctionAttribute("Der Abstand der beiden Sensoren in m/ft umrechnen")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication,DeviceUnits_PhysicalValueUnit,ConfigDensityMeasuring_DistanceBetweenSensors")]
        [UsedFunctions("GetUnitCodeFromHart")]
        public void PostEditPhysicalValueUnit(DtmMethodArgument arg)
        {
            if(arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == (int)Application.Density)
            {
                //Abstand der Sensoren umrechnen.             
                UnitList oldUnitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
                // PostEditOldValue holds the previous unit code as text. It is parsed and
                // translated through the device type's unit table.
                int hartOldValue = oldUnitList.GetHartUnit(int.Parse(arg.PostEditOldValue));

                // In Density mode, conversion happens only when the old HART unit is 96 or 94 and
                // the new one differs from it.
                if (hartOldValue==96 || hartOldValue==94)       //Höhe
                {
                    int newvalue=oldUnitList.GetHartUnit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
                    if (hartOldValue != newvalue)						//andere Länge gewählt
                    {
                        int hartUnitOld = 0, hartUnitNew = 0;

                        // Conversion runs between codes 44 and 45 only. A new unit of 96 converts
                        // 44 to 45, and any other new unit converts 45 to 44.
                        if (newvalue == 96)
                        {
                            hartUnitOld = 44;
                            hartUnitNew = 45;
                        }
                        else
                        {
                            hartUnitOld = 45;
                            hartUnitNew = 44;
                        }

                        double distance = arg.Variables.GetVariable("ConfigDensityMeasuring_DistanceBetweenSensors").ValueDbl;
                        // The null last argument is passed to ConvertUnit as is. The result
                        // replaces the stored distance.
                        double ret = UnitConversionTable.ConvertUnit(distance, hartUnitOld, hartUnitNew,null);

                        arg.Variables.GetVariable("ConfigDensityMeasuring_DistanceBetweenSensors").ValueDbl = ret;
                    }
                }
            }


            // Checked separately from the Density branch, but the application value can match only
            // one of the two.
            if (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == (int)Application.DensityCompHeight)
            {
                //Abstand der Sensoren umrechnen.             
                UnitList oldUnitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
                int hartOldValue = oldUnitList.GetHartUnit(int.Parse(arg.PostEditOldValue));

                // Here the five listed old codes are accepted, and the distance is converted
                // straight from the old HART code to the new one.
                if (hartOldValue == 49 || hartOldValue == 48 || hartOldValue == 45 || hartOldValue == 47
                    || hartOldValue == 44)       //Höhe
                {
                    int newvalue=oldUnitList.GetHartUnit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);

                    double distance = arg.Variables.GetVariable("ConfigDensityMeasuring_DistanceBetweenSensors").ValueDbl;
                    // No check that the new code differs from the old one is made here; equal
                    // codes are passed to ConvertUnit unchanged.
                    double ret = UnitConversionTable.ConvertUnit(distance, hartOldValue, newvalue,null);

                    arg.Variables.GetVariable("ConfigDensityMeasuring_DistanceBetweenSensors").ValueDbl = ret;
                }
            }
        }



        /// <summary>
        /// Copies the local LinearizationAdjustUnit into DeviceUnits_PhysicalValueUnit and marks
        /// that variable as changed offline, so the device parameter follows the local one.
        /// </summary>
        [DtmFunctionAttribute("Nach einer Änderung des lokalen Parameters muss dieser wieder zurückgeschrieben werden (Wegen Sichtbarkeit Dichteeinheit, Dichtemedium")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditLinearizationAdjustUnit(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt = arg.Variables.GetVariable("LinearizationAdjustUnit").ValueInt;
            arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").SetOfflineChanged();
        }

        /// <summary>
        /// Sets the customer change counter to -1 and marks it changed offline when the
        /// user-defined unit factor changes.
        /// </summary>
        [DtmFunctionAttribute("Nach einer Änderung des Faktors der benutzerdefinierten Einheit sollen alle Daten geladen werden ")]
        [UsedVariables("ChangeCounterCustomerParameter")]
        [UsedFunctions("")]
        public void UpdateUnitBaseFactorDependencies(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("ChangeCounterCustomerParameter").ValueInt = -1;
            arg.Variables.GetVariable("ChangeCounterCustomerParameter").SetOfflineChanged();
        }

        /// <summary>
        /// Builds the unit list for the device type and adds the two user-defined unit names at the
        /// codes the selected table uses.
        /// </summary>
        [DtmFunctionAttribute("Benutzerdefinierte Einheiten")]
        [UsedVariables("UserDefinedUnitMassFlow_UnitName,UserDefinedUnitPressure_UnitName")]
        [UsedFunctions("")]
        public override UnitList GetUnitList(DtmMethodArgument arg)
        {
            UnitList retList = new UnitList(arg.Context.TypeData.UnitTableSelection,arg.Context.DeviceTypeId);

            // The table selection is compared with the exact string "HART". Any other selection
            // uses the 32771 and 32772 codes.
            if (arg.Context.TypeData.UnitTableSelection == "HART")
            {
                retList.SetUserDefinedUnit(243, arg.Variables.GetVariable("UserDefinedUnitPressure_UnitName").ValueStr);
                retList.SetUserDefinedUnit(244, arg.Variables.GetVariable("UserDefinedUnitFlow_UnitName").ValueStr);
            }
            else
            {
                retList.SetUserDefinedUnit(32771, arg.Variables.GetVariable("UserDefinedUnitPressure_UnitName").ValueStr);
                retList.SetUserDefinedUnit(32772, arg.Variables.GetVariable("UserDefinedUnitFlow_UnitName").ValueStr);
            }
            
            return retList;
        }


        /// <summary>
        /// Stores a non-empty message as the slave-active flag with status allDataLoaded and
        /// returns true. An empty message changes nothing and returns false.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("SensorSystemConfig_IsSlaveActive")]
        [UsedFunctions("")]
        public bool ServiceCallbackSlaveActivation(DtmMethodArgument arg, string messageData)
        {
            bool retValue = false;

            if (messageData != "")
            {
                arg.Variables.GetVariable("SensorSystemConfig_IsSlaveActive").ValueStr = messageData;
                arg.Variables.GetVariable("SensorSystemConfig_IsSlaveActive").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                retValue = true;
            }
            return (retValue);
        }

        /// <summary>
        /// Takes a semicolon-separated message: the first field is a customer offset, and an
        /// optional second field is the static pressure offset. For example, "1.5;0.2" writes "1.5"
        /// and "0.2".
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("OffsetCustomer_Value")]
        [UsedFunctions("")]
        public bool ServiceCallbackOffsetCorrection(DtmMethodArgument arg, string messageData)
        {
            bool retValue = false;

            if (messageData != "")
            {
                // Split always returns at least one element, so contentList[0] exists even without
                // a semicolon.
                string[] contentList = messageData.Split(';');
                
                //Kundenoffset
                if (OffsetCustomerValueVisible(arg))
                {
                    // Which variable gets the first field depends on OffsetCustomerValueVisible.
                    // Either target is marked validModified.
                    arg.Variables.GetVariable("OffsetCustomer_Value").ValueStr = contentList[0];
                    arg.Variables.GetVariable("OffsetCustomer_Value").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                }
                else
                {
                    arg.Variables.GetVariable("OffsetCustomerInPressureUnit_Value").ValueStr = contentList[0];
                    arg.Variables.GetVariable("OffsetCustomerInPressureUnit_Value").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                }
                
                
 

                // A message with one field leaves OffsetStaticPressure_Value unchanged. The second
                // field is marked allDataLoaded, not validModified.
                if (contentList.Length > 1)
                {
                    arg.Variables.GetVariable("OffsetStaticPressure_Value").ValueStr = contentList[1];
                    arg.Variables.GetVariable("OffsetStaticPressure_Value").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }

                retValue = true;
            }
            return (retValue);
        }


        /// <summary>
        /// Switches the slave on or off. Any actionType other than "SlaveActivation" means off.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("SensorSystemConfig_IsSlaveActive")]
        [UsedFunctions("PostEditActivateSlave,PostEditActiveDeviceApplication")]
        public string SlaveActivation(string actionType, DtmMethodArgument arg)
        {
            string retValue = "";

            if (arg.Context.CommunicationPossible)
            {
                //Lesefunktion rufe Serverfunktion
                XmlDocument doc = new XmlDocument();
                // Online, no variable changes. The method returns an XML request such as
                // <SlaveActivation activation="1" reload="1"/> for the caller to send.
                doc.LoadXml("<SlaveActivation/>");
                XmlElement elem = (XmlElement)doc.SelectSingleNode("SlaveActivation");

                if (actionType == "SlaveActivation")
                    elem.SetAttribute("activation", "1");
                else
                    elem.SetAttribute("activation", "0");

                elem.SetAttribute("reload", "1");
                retValue = doc.InnerXml.ToString();
            }
            else
            {
                //Editfunktion
                if (actionType == "SlaveActivation")
                    ChangeVariable("SensorSystemConfig_IsSlaveActive", "1", arg, arg.ParameterList);
                else
                    ChangeVariable("SensorSystemConfig_IsSlaveActive", "0", arg, arg.ParameterList);

                // Offline, the flag is changed directly. The fallback to Level must run before the
                // list check, so that the check sees the already adjusted application.
                PostEditActivateSlave(arg);
                PostEditActiveDeviceApplication(arg);
            }

            return (retValue);
        }



        /// <summary>
        /// Nach dem Ein-/Ausschalten des Slaves: ohne Slave (und ohne mechanischen Dif-Sensor) sind
        /// die Differenzdruck-Anwendungen nicht mehr möglich, die Anwendung fällt auf Füllstand zurück.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("SensorSystemConfig_IsSlaveActive,ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsDifOrEldif")]
        public void PostEditActivateSlave(DtmMethodArgument arg)
        {
            InstanceVariable application = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication");
            // A missing application variable, or a true result from IsDifOrEldif, leaves the
            // application as it is.
            if (application == null || IsDifOrEldif(arg))
                return;
            // Pressure, Level, Flow and User_defined stay unchanged. Only the four listed
            // applications are set to Level and marked changed offline.
            switch (application.ValueInt)
            {
                case (int)Application.DiffPressure:
                case (int)Application.Density:
                case (int)Application.Interface:
                case (int)Application.DensityCompHeight:
                    application.ValueInt = (int)Application.Level;
                    application.SetOfflineChanged();
                    break;
            }
        }

        /// <summary>
        /// Hält die aktive Anwendung gültig: ist sie in DeviceApplicationList nicht (mehr) enthalten,
        /// wird der erste angebotene Eintrag gesetzt.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("DeviceApplicationList")]
        public void PostEditActiveDeviceApplication(DtmMethodArgument arg)
        {
            InstanceVariable application = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication");
            if (application == null)
                return;
            SelectionList applications = DeviceApplicationList(arg);
            // An empty list leaves the value unchanged. Entries are found by name, so application
            // 4 must appear as an item named "4".
            if (applications.Items.Count > 0 && applications.Items.GetItemByName(application.ValueInt.ToString()) == null)
            {
                // The replacement is the NumValue of the first list entry, not a fixed
                // application.
                application.ValueInt = applications.Items[0].NumValue;
                application.SetOfflineChanged();
            }
        }

        /// <summary>
        /// The device test is offered only while IsOnline reports true for arg.
        /// </summary>
        [DtmFunctionAttribute("Funktion: Gerätetest erstellen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DeviceTestFunctionAvailable(DtmMethodArgument arg)
        {
            return (IsOnline(arg));
        }


        #endregion
    }
}
