using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
  /// <summary>
  /// Device functions of device VEGAPULS61 (ZALVAREN ToF sensors) with device-
  /// specific dtm function manager.
  /// </summary>
  /// <remarks>
  /// - Using MetScanPrMethods as base class is not the best solution because
  /// it was not possible to identify common device functions between
  /// MetScanPrMethods and Metv2 and move those common functions to a common
  /// base class.<br/>
  /// - The function name prefix 'ToF' was added to some DtmFunction names and
  /// dtm functions from the generic connector METGEN2 (Met16Func), which are
  /// also available for METV2 connectors. Otherwise ProgID is not unique for
  /// all functions.<br/>
  /// - All dtm functions, which are necessary only for the device specific
  /// dbManager.dll and not used in MetV2Functions where removed. All removed
  /// device functions except (ToF)ConshowMainValueDisplay are available in the
  /// generic connector from device VEGAPULS6x.<br/>
  /// - Function 'ToFConfigureEvent2Logic' has got a hardcoded fallback
  /// ProgID in the implementation of property 'FunctionManager'.
  /// </remarks>
  public partial class MetV2Functions : MetScanPrMethods {

        /// <summary>
        /// Function validates the adjusted physical value (max) entered by user.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("FbAdjustMinPhysical")]
        [UsedFunctions("validateAdjPhysDiff,validateAdjPhysRange")]
        public override bool ValidationFbAdjustPhysMax(DtmMethodArgument arg) {
            // The difference check runs before the range check, so identical values report the
            // identical-values message even when they are out of range.
            bool functionResult = validateAdjPhysDiff(arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl, DoubleParse(arg.ValueToCheck),arg);
            // The range check runs only if the difference check passed, so OutParameter holds the
            // message of the first failure.
            if (functionResult) functionResult = validateAdjPhysRange(arg);
            return functionResult;

        }
        /// <summary>
        /// Function checks whether FbAdjustMinPhysical and newly entered
        /// FbAdjustMaxPhysical are different.
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        private bool validateAdjPhysDiff(double min, double max, DtmMethodArgument arg) {
            //RER_SoftF_SONR_10099: Adjustment values are identical.
            if (min == max) {
                // OutParameter carries the message shown for a rejected value. Each failing path
                // sets it before returning false.
                arg.OutParameter = arg.Dictionary.Text("3608");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Function checks whether entered adjust value is in range of
        /// LOP/AJP.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// <remarks>Refactored from MetScanPrMethods</remarks>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        private bool validateAdjPhysRange(DtmMethodArgument arg) {

            bool functionValidationResult = true;
            double chkValue = DoubleParse(arg.ValueToCheck);

            InstanceVariable fbType          = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo);
            InstanceVariable fbUnit          = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo);
            InstanceVariable fbSensorType    = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo);
            InstanceVariable fbLop           = arg.Variables.GetVariable("FbAdjustPhysRangeMin", "FB", arg.BlockNo);
            InstanceVariable fbAjp           = arg.Variables.GetVariable("FbAdjustPhysRangeMax", "FB", arg.BlockNo);

            bool variablesAreValid = true;
            // If a range variable is missing, the fallback limits below are used instead of the
            // device range.
            if (fbLop == null || fbAjp == null) {
                variablesAreValid = false;
            } else {
                // Only fbLop and fbAjp are null-checked. fbType, fbUnit and fbSensorType are
                // dereferenced here and again in the fallback branch.
                if (fbType.Status      != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) variablesAreValid = false;
                if (fbUnit.Status      != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) variablesAreValid = false;
                if (fbSensorType.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) variablesAreValid = false;
                if (fbLop.Status       != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) variablesAreValid = false;
                if (fbAjp.Status       != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) variablesAreValid = false;
            }
            double upperRangeLimit = 0.0d;
            double lowerRangeLimit = 0.0d;
            // The device-provided range is used only when all five variables are valid. Otherwise
            // a fixed range is derived from the type and sensor.
            if (variablesAreValid)  {
                upperRangeLimit = fbAjp.ValueDbl;
                lowerRangeLimit = fbLop.ValueDbl;
            } else {
                if (fbType.ValueInt == 6) {//Temperature
              
                    lowerRangeLimit = -273.15; //absolute zero
                    upperRangeLimit = 9999.99; //highest temperature possible
                    // The limits are defined in the unit with code 32 and converted to the
                    // selected unit, so absolute zero follows the chosen temperature unit.
                    lowerRangeLimit = UnitConversionTable.ConvertUnit(lowerRangeLimit, 32, fbUnit.ValueInt);
                    upperRangeLimit = UnitConversionTable.ConvertUnit(upperRangeLimit, 32, fbUnit.ValueInt);

                } else if (fbType.ValueInt == 7) {// Body pressure/Pa, Diff Pressure/Pa, Diff Pressure non linear/Pa
                    // FbValueSel values other than 0 to 3 leave both limits at 0.0, so any nonzero
                    // value is rejected.
                    switch (arg.Variables.GetVariable("FbValueSel", "FB", arg.BlockNo).ValueInt) {
                      case 1:
                      case 2: lowerRangeLimit = -110;
                              upperRangeLimit = 110;
                      break;
                      case 3: lowerRangeLimit = -99999;
                              upperRangeLimit = 99999;
                      break;
                      // adjMinMaxPhys sets both limits, then the lower limit is replaced by the
                      // negated upper limit to give a range symmetric around zero.
                      case 0: adjMinMaxPhys(arg, ref lowerRangeLimit, ref upperRangeLimit, fbSensorType.ValueInt, fbUnit.ValueInt);
                              lowerRangeLimit = -upperRangeLimit;
                      break;
                    }
                } else {
                    adjMinMaxPhys(arg, ref lowerRangeLimit, ref upperRangeLimit, fbSensorType.ValueInt, fbUnit.ValueInt);
                }

            }

            // Both bounds are checked separately and share one message, which names the whole
            // range with three decimals.
            if (chkValue > upperRangeLimit) {//RER_SoftF_SONR_10139: Out of range
                arg.OutParameter = arg.Dictionary.Text("jonas_sId_31", lowerRangeLimit.ToString("0.000") + "..." + upperRangeLimit.ToString("0.000"));
                functionValidationResult = false;
            }
            if (chkValue < lowerRangeLimit) {//RER_SoftF_SONR_10139: Out of range
                arg.OutParameter = arg.Dictionary.Text("jonas_sId_31", lowerRangeLimit.ToString("0.000") + "..." + upperRangeLimit.ToString("0.000"));
                functionValidationResult = false;
            }

            return functionValidationResult;

        }
        /// <summary>
        /// Checks whether sensor selection change may be useful or not.
        /// </summary>
        /// <param name="arg">Object with method parameter.</param>
        /// <returns></returns>
        /// <remarks>Reference changed from MetScanProMethods.MetSensorSelectionV2 to local function</remarks>
        [DtmFunction("Überprüfung der Seite Sensorauswahl")]
        [UsedVariables("FbSourceBlock,EbSensorTypeSel")]
        [UsedFunctions("IsAnalogChannel")]
        public bool ValidationMetSensorSelectionV2(DtmMethodArgument arg) {

            bool result = true;
            //a) We could check maximum range:
            //-Sensor channel 1: The currently selected sensor type may exceed
            //  the supported medium category range of the device main version
            //  and variant. In this case the device goes into simulation mode.
            //+Sensor channel 2: We do not know whether the device main
            //  version/variant supports channel 2. Do not check.
            //b) We could check whether the currently selected sensor type is
            //  supported or it is not available any more and a default type
            //  has been selected.
            //-Sensor channel 1: Valid
            //+Sensor channel 2: We do not know whether the device main
            //  version/variant supports channel 2. Valid

            int sourceBlock = arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt;

            // IsAnalogChannel is called on a new instance, not on this one. The result depends
            // only on arg.
            MetV2Functions dm = new MetV2Functions();
            if (dm.IsAnalogChannel(arg)) {

                result = true; //OK

            } else { // is sensor channel

                //Analog Channel
                if (sourceBlock == 16 || sourceBlock == 17) {

                  result = true; //OK

                } else { //We may have changed a digital channel

                  InstanceVariable ebSensorTypeSel = arg.Variables.GetVariable("EbSensorTypeSel", "EB", arg.BlockNo);

                  // A missing EbSensorTypeSel is accepted. Only sensor type selection 10 rejects
                  // the page.
                  if (ebSensorTypeSel != null){
                      // This sets no OutParameter message, so the page fails without a text.
                      if (ebSensorTypeSel.ValueInt == 10) result = false; //RER_SoftF_SONR_10024
                  }
                }
            }

            return result;
        }
        /// <summary>
        /// Get minimum and maximum adjust values.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="rMin"></param>
        /// <param name="rMax"></param>
        /// <remarks>Reference changedfrom MetScanPrMethods.adjMinMaxPhys to
        /// local function.</remarks>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        private void adjMinMaxPhys(DtmMethodArgument arg, ref double rMin, ref double rMax, int sensorSel, int unit) {
            switch (sensorSel) {
            case 1://HAT
                rMin = -999.99;
                rMax = 999.99;
                // Pressure limits are given in the unit with code 7 and converted to the target
                // unit.
                rMin = UnitConversionTable.ConvertUnit(rMin,7,unit);
                rMax = UnitConversionTable.ConvertUnit(rMax,7,unit);
            break;

            case 3: //BHT
            case 4: //HT
            case 5: //AHT
            case 14://SONR
                rMin = 0.0; //in m
                rMax = 120.0;
                // Distance limits of 0 to 120 are given in the unit with code 45 and converted to
                // the target unit.
                rMin = UnitConversionTable.ConvertUnit(rMin,45,unit);
                rMax = UnitConversionTable.ConvertUnit(rMax,45,unit);
            break;

            case 10:// BPT
                int fbUnitSel = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;// m;cm;mm;ft;in;Pa;hPa;kPa;MPa;°C;°F;K;%;mA
                // The distance unit check comes first. A pressure unit is tried only if the unit
                // is not a distance unit.
                if (IsDistanceUnit(arg)) {
                    rMin = 0.0; //in m
                    rMax = 120.0;
                    rMin = UnitConversionTable.ConvertUnit(rMin,45,unit);
                    rMax = UnitConversionTable.ConvertUnit(rMax,45,unit);
                } else if (UnitConversionTable.IsPressureUnit(fbUnitSel)) {
                    rMin = -999.99;
                    rMax = 999.99;
                    rMin = UnitConversionTable.ConvertUnit(rMin,7,unit);
                    rMax = UnitConversionTable.ConvertUnit(rMax,7,unit);
                } else if (arg.Variables.GetVariable("FbUnitSel","FB",arg.BlockNo).ValueInt == 39) {// mA
                    rMin = 4.0;
                    rMax = 20.0;
                } else {
                    // Unknown units and sensors fall back to the float range, which in practice
                    // disables the range check.
                    rMin = Single.MinValue;
                    rMax = Single.MaxValue;
                }
            break;
            default:
                rMin = Single.MinValue;
                rMax = Single.MaxValue;
            break;
            }
            
        }
        /// <summary>
        /// Validates the values entered on page 'adjustment' of the well
        /// assistant: all values must be entered and none of them may be 0.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Überprüfung der Seite Abgleich im Brunnenassistenten")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool ValidationAdjustmentAssiWell(DtmMethodArgument arg) {

            // All three fields must hold text before any value is read. An empty field gives the
            // general incomplete-input message.
            if (arg.Variables.GetVariable("AdjHeightWellhead").ValueStr != "" && arg.Variables.GetVariable("AdjCurrentLoweringDepth").ValueStr != "" && arg.Variables.GetVariable("AdjCurrentValue").ValueStr != "") {
                double heightWellhead = arg.Variables.GetVariable("AdjHeightWellhead").ValueDbl;
                double loweringDepth = arg.Variables.GetVariable("AdjCurrentLoweringDepth").ValueDbl;
                double currentValue = arg.Variables.GetVariable("AdjCurrentValue").ValueDbl;
                UnitList unitList = new UnitList(2, arg.Context.DeviceTypeId);
                string unitText = unitList.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
                string range = "";
                string message = "";
                // Each zero check overwrites the message, so with several zero fields only the
                // last one is reported.
                if (heightWellhead == 0.0) {
                    string fieldName = arg.Dictionary.Text("marek_sId_774");
                    range = ">0" + unitText;
                    message = arg.Dictionary.Text("marek_sId_796", fieldName, range);
                }
                if (loweringDepth == 0.0) {
                    string fieldName = arg.Dictionary.Text("marek_sId_775");
                    range = ">0" + unitText;
                    message = arg.Dictionary.Text("marek_sId_796", fieldName, range);
                }
                if (currentValue == 0.0) {
                    string fieldName = arg.Dictionary.Text("marek_sId_776");
                    range = ">0" + unitText;
                    message = arg.Dictionary.Text("marek_sId_796", fieldName, range);
                }
                // A nonempty message means at least one field was 0.
                if (message != "") {
                    arg.OutParameter = message;
                    return false;
                }
                return true;
            } else {
                arg.OutParameter = arg.Dictionary.Text("marek_sId_528");
                return false;
            }
    }
    /// <summary>
    /// Validation of page 'adjustment' of the pressurized vessel assistant.
    /// Always valid.
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Überprüfung der Seite Abgleich im Druckbeaufschlagten Behälter")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public bool ValidationAdjustmentAssiPressurizedVessel(DtmMethodArgument arg) {
        return true;
    }

    /// <summary>
    /// Check if teh Send local time as RT value is correct:
    /// - hh
    /// - hh:mm
    /// Plausibility chack is done as well.
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Temporärer Parameter 'Rücksetzen um' für Summenzähler 1 in Geräteparameter übernehmen")]
    [UsedVariables("FbTotalizerResetTime")]
    [UsedFunctions("")]
    public bool ValidationCheckFbTotalizerResetTimeLocal(DtmMethodArgument arg) {

        //Send local time as RT value is correct: hh or hh:mm Plausibility chack
        //is done as well.
        int hours = -1, minutes = -1;
        // The variable is written only when CheckSendingTime accepts the text. Otherwise the
        // stored reset time stays unchanged.
        if (CheckSendingTime(arg.ValueToCheck, ref hours, ref minutes)) {
            // The reset time is stored in seconds since midnight. For example, 06:30 gives (6 * 60
            // + 30) * 60 = 23400.
            arg.Variables.GetVariable("FbTotalizerResetTime", "FB", arg.BlockNo).SetOfflineValue((hours * 60 + minutes) * 60);
            return true;
        } else {
            //RER_SoftF_SONR_10138 Falscher Zeitwert
            arg.OutParameter = arg.Dictionary.Text("21");
            return false;
        }
    }
    /// <summary>
    /// Check if teh Send local time as RT value is correct:
    /// - hh
    /// - hh:mm
    /// Plausibility chack is done as well.
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Temporärer Parameter 'Rücksetzen um' für Summenzähler 2 in Geräteparameter übernehmen")]
    [UsedVariables("FbTotalizer2ResetTime")]
    [UsedFunctions("")]
    public bool ValidationCheckFbTotalizer2ResetTimeLocal(DtmMethodArgument arg) {
        //Send local time as RT value is correct: hh or hh:mm Plausibility chack
        //is done as well.

        int hours = -1, minutes = -1;
        if (CheckSendingTime(arg.ValueToCheck, ref hours, ref minutes)) {
            // The same conversion as for totalizer 1 is used: hh:mm becomes (hh * 60 + mm) * 60
            // seconds.
            arg.Variables.GetVariable("FbTotalizer2ResetTime", "FB", arg.BlockNo).SetOfflineValue((hours * 60 + minutes) * 60);
            return true;
        } else {
            //RER_SoftF_SONR_10138 Falscher Zeitwert
            arg.OutParameter = arg.Dictionary.Text("21");
            return false;
        }
    }

        /// <summary>
        /// Function replaces validation in jfm_gl_LinPara_dispPage.ghm:
        ///   LOGIC Child&lt;LOGIC&gt;\LogicType=\GEM_SET_SCALING(WSyValueIndex,ofsty0PointValue,gainYScaleMax,constYScalingFormat);
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool FbScalingMaxValidation(DtmMethodArgument arg) {
            // MAX_NUMBER is the largest count of digits the display may show, with separators not
            // counted.
            int MAX_NUMBER = 5;
            //INC_00195: Scaling value limited to US 99999 (+Future extension METS-71755: Scaling value limited to US 7 or 9 for
            //connector variant C (depends on DisplaySize could be 5 (4 Digit) or 7  (6 Digit)
            //connector variant D is always 5 )
            if (IsCompatibleVersion("C",arg.Variables)) MAX_NUMBER = 7;
            double number = DoubleParse(arg.ValueToCheck);
            int digits = arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt;
            // The absolute value is formatted so that a minus sign never counts as a digit.
            string format =  DocumentationUtil.FormattedValue(Math.Abs(number), digits);
            // Both '.' and ',' are removed so the digit count does not depend on the decimal
            // separator of the culture.
            format = format.Replace(".", "");
            format = format.Replace(",", "");
            if (!(format.Length > MAX_NUMBER)) {
                arg.OutParameter = "";
            } else {
                // The allowed range text is built from MAX_NUMBER and digits. For example, 5
                // digits with 2 decimals gives "999.99", shown as "-999.99...999.99".
                string s = new String('9', MAX_NUMBER - digits) + "." + new String('9', digits);
                arg.OutParameter = arg.Dictionary.Text("2627"/*PAS*/, "-" + s + "..." + s);
            }
            // The result matches the earlier branch: valid only while the digit count does not
            // exceed MAX_NUMBER.
            return format.Length <= MAX_NUMBER;
        }
        /// <summary>
        /// Function replaces validation in jfm_gl_LinPara_dispPage.ghm:
        ///   LOGIC Child&lt;LOGIC&gt;\LogicType=\GEM_SET_SCALING(WSyValueIndex,ofsty0PointValue,gainYScaleMax,constYScalingFormat);
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool FbScalingMinValidation(DtmMethodArgument arg) {
            // Min and max use the same digit limit, so the max check is reused unchanged.
            return FbScalingMaxValidation(arg);
        }
    /// <summary>
    /// Show used memory space on SD card
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Aktuell belegter Speicher auf der Speicherkarte anzeigen")]
    [UsedVariables("SdCardMemory")]
    [UsedFunctions("")]
    public string SdCardMemoryUsedValueFunction(DtmMethodArgument arg) {

        // "---" is shown when no card is present or the value is not exactly "used/total".
        if (SdCardAvailable(arg)) {
            // SdCardMemory is expected as "used/total"; index 0 is the used part.
            string[] valueParts = arg.Variables.GetVariable("SdCardMemory").ValueStr.Split('/');
            if (valueParts.Length == 2) return valueParts[0];
            else return "---";
        } else {
            return "---";
        }
    }
    /// <summary>
    /// Show complete memory space of SD card
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Gesamtspeicher der Speicherkarte anzeigen")]
    [UsedVariables("SdCardMemory")]
    [UsedFunctions("")]
    public string SdCardMemoryCompleteValueFunction(DtmMethodArgument arg) {

        if (SdCardAvailable(arg)) {
            // Index 1 is the total part of "used/total".
            string[] valueParts = arg.Variables.GetVariable("SdCardMemory").ValueStr.Split('/');
            if (valueParts.Length == 2) return valueParts[1];
            else return "---";
        } else {
            return "---";
        }
    }
    /// <summary>
    /// Calculates sensor address:
    /// - For sensors of the 1. HART channel the save address is supplied
    /// - For sensors of the 2. HART channel the address is supplied with an
    /// offset of 128
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Bei Sensoren des 2. HART-Kanals werden die Adressen mit einem Offset von 128 geliefert")]
    [UsedVariables("EbSensorAddress")]
    [UsedFunctions("")]
    public string EbValueSelValueFunction(DtmMethodArgument arg) {

        //The variables  LocalAddressSensor21_8 and EbSensorAddress_8 in the
        //main register block have the same contents. For sensors of the 1. HART
        //channel the save address is supplied. For sensors of the 2. HART
        //channel the address is supplied with an offset of 128. The [SW]
        //requirement is: For sensors of the 1. HART channel the save address
        //shall be supplied. For sensors of the 2. HART channel subtract 128
        //from address.

        int address = arg.Variables.GetVariable("EbSensorAddress", "EB", arg.BlockNo).ValueInt;
        // Addresses from 128 up belong to the second HART channel and are shown without the
        // offset, so 130 is shown as 2.
        if (address >= 128) address -= 128;
        return address.ToString();
    }
    /// <summary>
    /// Detail message which sensor channel (1 or 2) Echo Processing Evaluation
    /// statistics belongs to.
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("")]
    [UsedVariables("EbSensorAddress")]
    [UsedFunctions("")]
    public string EbChannelInfoValueFunction(DtmMethodArgument arg) {

        string result = arg.Dictionary.Text("jonas_sId_119", "1"); /*000- Channel %1 HART: Address: 0*/

        //Sensors with address >= 128 belong to 2. HART channel.
        int address = arg.Variables.GetVariable("EbSensorAddress", "EB", arg.BlockNo).ValueInt;
        // The same threshold of 128 as in EbValueSelValueFunction chooses channel 2 instead of the
        // default channel 1.
        if (address >= 128) result = arg.Dictionary.Text("jonas_sId_119", "2");

        return result;
    }
    /// <summary>
    /// Extracts number of succeeded measurements from combined
    /// EbMwStatistics.
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("")]
    [UsedVariables("EbMwStatistics")]
    [UsedFunctions("")]
    public string EbMwStatistic1TotalValueFunction(DtmMethodArgument arg) {

        int block = 1;
        // This always reads block 1, whatever arg.BlockNo is. The statistics value must have
        // exactly three parts separated by '/'; index 0 is the total.
        string[] statisticValues = arg.Variables.GetVariable("EbMwStatistics", "EB", block).ValueStr.Split('/');
        if (statisticValues.Length == 3) return statisticValues[0];
        else return "---";
    }
    /// <summary>
    /// Extracts number of succeeded measurements from combined
    /// EbMwStatistics.
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("")]
    [UsedVariables("EbMwStatistics")]
    [UsedFunctions("")]
    public string EbMwStatistic2TotalValueFunction(DtmMethodArgument arg) {

        int block = 2;
        // This always reads block 2, whatever arg.BlockNo is.
        string[] statisticValues = arg.Variables.GetVariable("EbMwStatistics", "EB", block).ValueStr.Split('/');
        if (statisticValues.Length == 3) return statisticValues[0];
        else return "---";
    }
    /// <summary>
    /// Extracts number of failed measurements from combined EbMwStatistics.
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("")]
    [UsedVariables("EbMwStatistics")]
    [UsedFunctions("")]
    public string EbMwStatistic1FailedValueFunction(DtmMethodArgument arg) {

        int block = 1;
        string[] statisticValues = arg.Variables.GetVariable("EbMwStatistics", "EB", block).ValueStr.Split('/');
        // Index 2 of the three-part value is the failed count.
        if (statisticValues.Length == 3) return statisticValues[2];
        else return "---";
    }
    /// <summary>
    /// Extracts number of failed measurements from combined EbMwStatistics.
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("")]
    [UsedVariables("EbMwStatistics")]
    [UsedFunctions("")]
    public string EbMwStatistic2FailedValueFunction(DtmMethodArgument arg) {

        int block = 2;
        string[] statisticValues = arg.Variables.GetVariable("EbMwStatistics", "EB", block).ValueStr.Split('/');
        // Index 2 of the three-part value, read from block 2.
        if (statisticValues.Length == 3) return statisticValues[2];
        else return "---";
    }

    /// <summary>
    /// Function returns the documentation string for the FbApplication:
    ///
    /// Variable: FbApplicationType    
    ///                 |
    ///                 v
    /// &lt;variable ref="FbApplicationType_0,FbApplicationType_1"
    /// text="KellerT_sId_200811_120229"/&gt;
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Anzeige der aktuellen Anwendung (Unbekannte Anwendungen berücksichtigen")]
    [UsedVariables("FbApplicationType")]
    [UsedFunctions("")]
    public string FbApplicationTypeValueFunction(DtmMethodArgument arg) {
        int block = arg.BlockNo;
        string result = DocumentationUtil.FormattedVariableValue("FbApplicationType", arg);
        // An empty formatted value is replaced by the unknown-application text, so the field is
        // never blank.
        if (result == "") result = arg.Dictionary.Text("KellerT_sId_200811_120229"); //Unknown
        return result;
    }
    /// <summary>
    /// Calculate possible trends time for DeviceTrendAssist Samplerate
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Berechnung Maximale Aufzeichnungsdauer/Maximale Aufzeichnungswerte für die Assistentenseite 'Aufzeichnungsmodus'")]
    [UsedVariables("DeviceTrendAssist_Samplerate,DeviceTrendAssist_Difference,TrendMaxMemory,TrendSamplerateSel")]
    [UsedFunctions("")]
    public string DeviceTrendAssiMaxRecTimeValueFunction(DtmMethodArgument arg) {
        int b = arg.BlockNo;
        string result = "";
        // If both the sample rate and the difference are 0, the result is empty so the assistant
        // shows nothing.
        if (arg.Variables.GetVariable("DeviceTrendAssist_Samplerate").ValueInt != 0 || arg.Variables.GetVariable("DeviceTrendAssist_Difference").ValueInt != 0) {
            long perioden = 0;
            long maxCountBlock = 0;
            long timeMaxCount = 0;
            if (arg.Variables.GetVariable("DeviceTrendAssist_Samplerate").ValueInt != 0 && arg.Variables.GetVariable("DeviceTrendAssist_Difference").ValueInt == 0) {

                if (IsCompatibleVersion("D",arg.Variables))
                    timeMaxCount = 267000;
                else
                    timeMaxCount = 207000;
                // TimeMaxCount is scaled by the TrendMaxMemory percentage and rounded half up, so
                // 207000 at 50 % gives (int)(103500 + 0.5) = 103500 samples. The value is cast to
                // int although the variable is a long.
                maxCountBlock = (int) (timeMaxCount * arg.Variables.GetVariable("TrendMaxMemory", "TB", b).ValueInt / 100.0 + 0.5);

                // The total recording time in seconds is the sample rate selection times the
                // number of samples. For example, 60 times 103500 gives 6210000 seconds.
                perioden = arg.Variables.GetVariable("TrendSamplerateSel", "TB", b).ValueInt * maxCountBlock;

                if (perioden != 0)
                {
                        // Whole years are counted as 365-day years of 31536000 seconds, and leap
                        // days are ignored. For example, 6210000 / 31536000 gives 0 years.
                        int years = (int)Math.Abs(perioden / (365 * 24 * 60 * 60));

                        // Only the remainder below one year is left for the TimeSpan, so its Days
                        // value stays under 365 and the year count is not shown twice.
                        perioden = perioden - (years * 365 * 24 * 60 * 60);

                        // The remainder is cast to int seconds. 6210000 s gives 71d 21h 0min;
                        // seconds are not shown.
                        TimeSpan t = new TimeSpan(0, 0, 0, (int)perioden);

                        if(years > 0)
                            result = years + "y " + t.Days + "d " +
                                 t.Hours + "h " +
                                 t.Minutes + "min";
                        else                        
                            result = t.Days + "d " +
                                 t.Hours + "h " +
                                 t.Minutes + "min";
                } else {
                    result = "---";
                }    
            } else {
                // This branch is taken when a difference value is set. The result is then a
                // maximum number of stored values, not a duration.
                if (IsCompatibleVersion("D",arg.Variables))
                    maxCountBlock = 202245;
                else
                    maxCountBlock = 149796;
                // The integer division by 100 happens first and truncates, so 149796 at 50 % gives
                // 1497 * 50 = 74850, not 74898. Swapping the order of the operands changes the
                // result.
                maxCountBlock = (int) (maxCountBlock / 100 * arg.Variables.GetVariable("TrendMaxMemory", "TB", b).ValueInt);
                result = maxCountBlock.ToString();
            }
        } else {
            result = "";
        }
        return result;
    }

        /// <summary>
        /// Returns the formatted current distance value (FbMwPhysAscii) for
        /// the linearization assistant.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LinAssistActualDistanceValueFunction(DtmMethodArgument arg) {
            return DocumentationUtil.FormattedVariableValue("FbMwPhysAscii", arg);
        }
        /// <summary>
        /// Returns the formatted current height value (FbMwHeightAscii) for
        /// the linearization assistant.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LinAssistActualHeightValueFunction(DtmMethodArgument arg) {
            return DocumentationUtil.FormattedVariableValue("FbMwHeightAscii", arg);

        }


        /// <summary>
        /// Get value for main value display page 1
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ermittlung des Messwertes für die Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwValueFunction")]
        public string DisplayMw11ValueFunction(DtmMethodArgument arg) {
            return DisplayMwValueFunction(arg, 1, 1);
        }
        /// <summary>
        /// Get value for main value display page 1
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ermittlung des Messwertes für die Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwValueFunction")]
        public string DisplayMw12ValueFunction(DtmMethodArgument arg) {
            return DisplayMwValueFunction(arg, 1, 2);
        }
        /// <summary>
        /// Get value for main value display page 1
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ermittlung des Messwertes für die Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwValueFunction")]
        public string DisplayMw13ValueFunction(DtmMethodArgument arg) {
            return DisplayMwValueFunction(arg, 1, 3);
        }
        /// <summary>
        /// Get value for main value display page 2
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ermittlung des Messwertes für die Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwValueFunction")]
        public string DisplayMw21ValueFunction(DtmMethodArgument arg) {
            return DisplayMwValueFunction(arg, 2, 1);
        }

        /// <summary>
        /// Get value for main value display page 2
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ermittlung des Messwertes für die Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwValueFunction")]
        public string DisplayMw22ValueFunction(DtmMethodArgument arg) {
            return DisplayMwValueFunction(arg, 2, 2);
        }
        /// <summary>
        /// Get value for main value display page 2
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ermittlung des Messwertes für die Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwValueFunction")]
        public string DisplayMw23ValueFunction(DtmMethodArgument arg) {
            return DisplayMwValueFunction(arg, 2, 3);
        }
        /// <summary>
        /// Get value for main value display page 3
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ermittlung des Messwertes für die Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwValueFunction")]
        public string DisplayMw31ValueFunction(DtmMethodArgument arg) {
            return DisplayMwValueFunction(arg, 3, 1);
        }
        /// <summary>
        /// Get value for main value display page 3
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ermittlung des Messwertes für die Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwValueFunction")]
        public string DisplayMw32ValueFunction(DtmMethodArgument arg) {
            return DisplayMwValueFunction(arg, 3, 2);
        }
        /// <summary>
        /// Get value for main value display page 3
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ermittlung des Messwertes für die Messwertanzeige")]
        [UsedVariables("")]
        [UsedFunctions("DisplayMwValueFunction")]
        public string DisplayMw33ValueFunction(DtmMethodArgument arg) {
            return DisplayMwValueFunction(arg, 3, 3);
        }
        /// <summary>
        /// Check DisplayViews and calculate MwId.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="mwPage"></param>
        /// <param name="mwPageNo"></param>
        /// <returns></returns>
        [DtmFunction("Ermittlung des Messwertes für die Messwertanzeige")]
        [UsedVariables("DisplayViews")]
        [UsedFunctions("DisplayMwValue")]
        private string DisplayMwValueFunction(DtmMethodArgument arg, int mwPage, int mwPageNo) {
            string result = "";

            //Page 1:     MwId 18/19/20 DisplayMainValue11/12/13
            //Page 2:     MwId 21/22/23 DisplayMainValue21/22/23
            //Page 3:     MwId 24/25/26 DisplayMainValue31/32/33

            switch (mwPage) {
            // Page 1 maps to MwId 18 to 20, because pageNo 1 to 3 is added to 17.
            case 1:     result = DisplayMwValue(arg, 17 + mwPageNo);
                        break;
            case 2:
                        // Page 2 is only filled when at least two display views are set. Otherwise
                        // it stays empty.
                        if (arg.Variables.GetVariable("DisplayViews").ValueInt >= 2) {
                            result = DisplayMwValue(arg, 20 + mwPageNo);
                        }
                        break;
            case 3:
                        // Page 3 needs exactly three display views.
                        if (arg.Variables.GetVariable("DisplayViews").ValueInt == 3) {
                            result = DisplayMwValue(arg, 23 + mwPageNo);
                        }
                        break;
            }

            return result;
        }
        /// <summary>
        /// Get measured value for main value display of ID 'mwId'.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="mwId"></param>
        /// <returns></returns>
        [DtmFunction("Messwerte auf Seite Messwertanzeige ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("")]
        private string DisplayMwValue(DtmMethodArgument arg, int mwId) {

            string result = "";
            int readingChannel = arg.Variables.GetVariable("DisplayViewAb" + mwId.ToString() + "ValueSelection").ValueInt;
            int measuredValueVariable = arg.Variables.GetVariable("DisplayViewAb" + mwId.ToString() + "MeasuredVariables").ValueInt;
            // Reading channel 0 means no source is selected, so the result is empty and the
            // measured-variable choice is not looked up.
            if (readingChannel == 0) return result;
            InstanceVariable mv = null;

            // Selections 4 to 6 and any unlisted value leave mv null, which gives an empty result.
            switch (measuredValueVariable) {
            case 0:/*PrimaryVariable  DataReference*/         
                mv = arg.Variables.GetVariable("FbMwPhysAscii", "FB", readingChannel);
                break;
            case 1:/*TertiaryVariable DataReference*/        
                mv = arg.Variables.GetVariable("FbMwProzAscii", "FB", readingChannel);
                break;
            case 2:/*SecondaryVariable DataReference*/      
                mv = arg.Variables.GetVariable("FbMwLinProzAscii", "FB", readingChannel);
                break;
            case 3:/*DA4Point1mA*/                                      
                mv = arg.Variables.GetVariable("FbMwSkalAscii", "FB", readingChannel);
                break;
            case 7:/*DisplayHight*/                                     
                mv = arg.Variables.GetVariable("FbMwHeightAscii", "FB", readingChannel);
                break;
            case 19:/*FbMwTotalizer1*/   
                mv = arg.Variables.GetVariable("FbMwTotalizer1", "FB", readingChannel);
                break;
            case 20:/*FbMwTotalizer2*/   
                mv = arg.Variables.GetVariable("FbMwTotalizer2", "FB", readingChannel);
                break;
            case 4: /*DisplayActualSignalRelativMaxVal*/      
                break;
            case 5: /*DisplayActualSignalRelativMaxVal Dif*/  
                break;
            case 6: /*DisplayActualSignalRelativMaxVal Int*/ 
                break;
            }

            if(mv != null) {
                // Values that are not valid are shown as empty rather than stale text.
                if(mv.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) {
                    result = mv.ValueStr;
                }
            }
                
		    return result;
        }

        /// <summary>
        /// Recording curve 1 label on data logger side.
        ///
        /// Assistant page 2 called from main value display page 2.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Anzeige der zukünftigen Einstellungen im Messwertspeicher für Kurve 1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string DataLoggerCurve1Label(DtmMethodArgument arg) {

            string result = "";
            result += arg.Dictionary.Text("sId_32", "1") + ": ";
            result += arg.Dictionary.Text("4331");
            result += " (15min " + arg.Dictionary.Text("6436") + ")";
            return result;
        }
        /// <summary>
        /// Recording curve 2 label on data logger side.
        ///
        /// Assistant page 2 called from main value display page 2.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Anzeige der zukünftigen Einstellungen im Messwertspeicher für Kurve 2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string DataLoggerCurve2Label(DtmMethodArgument arg) {

            string result = "";
            result += arg.Dictionary.Text("sId_32", "2") + ": ";
            result += arg.Dictionary.Text("57");
            result += " (1min " + arg.Dictionary.Text("6436") + ")";
            return result;
        }
        /// <summary>
        /// Recording curve 3 label on data logger side.
        ///
        /// Assistant page 2 called from main value display page 2.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Anzeige der zukünftigen Einstellungen im Messwertspeicher für Kurve 3")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string DataLoggerCurve3Label(DtmMethodArgument arg) {

            string result = "";
            result += arg.Dictionary.Text("sId_32", "3") + ": ";
            result += arg.Dictionary.Text("BrandtH_sId_200214_135228");
            result += " (1min " + arg.Dictionary.Text("6436") + ")";
            return result;
        }

        /// <summary>
        /// Get recording state on datalogger side.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="trendAction"></param>
        /// <returns></returns>
        [DtmFunction("Gibt den Status der jeweiligen Kurve zurück")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetTrendActionState(DtmMethodArgument arg, int trendAction) {

            string result = "";
            // Unlisted trendAction values return an empty string.
            switch (trendAction) {
            case 1:     result = arg.Dictionary.Text("2838")+ " " + arg.Dictionary.Text("3878");//"Aufnahme"    "aktiv"
                break;
            case 2:     result = arg.Dictionary.Text("2838");//"Aufnahme"
                break;
            case 0:     result = arg.Dictionary.Text("sId_63");//"inaktiv"
                break;
            }
            return result;
        }
        /// <summary>
        /// Get information of used memory space on SD-card.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="trendCount"></param>
        /// <param name="trendMaxCount"></param>
        /// <returns></returns>
        [DtmFunction("Gibt Info zum benutzten Speicher zurück")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetTrendUsedStorage(DtmMethodArgument arg, long trendCount, long trendMaxCount) {
            return trendCount.ToString() + " / " + trendMaxCount.ToString();
        }
        /// <summary>
        /// Get information fro max recording time period.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="trendCount"></param>
        /// <param name="trendMaxCount"></param>
        /// <returns></returns>
        [DtmFunction("Gibt Info zur max. Aufzeichnungsdauer zurück")]
        [UsedVariables("TrendSamplerateSel")]
        [UsedFunctions("")]
        public string GetTrendMaxPeriod(DtmMethodArgument arg, int trendCount, int trendMaxCount) {
            string result;
            int block = arg.BlockNo;


            int samplerate = arg.Variables.GetVariable("TrendSamplerateSel", "TB", block).ValueInt;
            // Both operands are widened to long before multiplying, so a large sample rate times a
            // large trendMaxCount cannot overflow int.
            long perioden = samplerate * (long)trendMaxCount;
            // A zero sample rate or zero capacity gives an empty string instead of "0d 0h 0min
            // 0sec".
            if (perioden != 0)
            {
                    // The value is split into whole days and the remaining seconds, because the
                    // TimeSpan seconds argument is an int. For example, 90061 gives 1 day and 3661
                    // s, shown as 1d 1h 1min 1sec.
                    int days = (int) (perioden / (24 * 60 * 60));
                    int rest = (int) (perioden % (24 * 60 * 60));


                    TimeSpan t = new TimeSpan(days, 0, 0, rest);

                    result = t.Days + "d " +
                         t.Hours + "h " +
                         t.Minutes + "min " +
                         t.Seconds + "sec ";
            } else {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Tooltip for displaying additional details in operating menu page 'status'.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public object DeviceStatusDetailsValueFunction(DtmMethodArgument arg) {
            return new List<string>(new string[] {
                "FbMwMstStateReasonTexte",
                "FbMwMstStateRemovalTexte"
            }
            );
        }

        
        /// <summary>
        /// Selecting the picture for lineariztion type Tank.
        /// Basesd on deviceDescription.POStringIndex = 2357.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("FbLinearisationTypeSel")]
        [UsedFunctions("")]
        public string GetPictureLinearizationTank(DtmMethodArgument arg) {
            return arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.BlockNo).ValueStr;
        }
        /// <summary>
        /// Selecting the picture for lineariztion type Diagram.
        /// Basesd on deviceDescription.POStringIndex = 2358.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("FbLinearisationTypeSel")]
        [UsedFunctions("")]
        public string GetPictureLinearizationDiagr(DtmMethodArgument arg) {
            return arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.BlockNo).ValueStr;
        }

        /// <summary>
        /// Linearisertungstype for Flow measurement.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Linearisierungstyp für die Durchflussmessung")]
        [UsedVariables("FbLinearisationTypeSel,LinAssist_Flow_OpenChannelType")]
        [UsedFunctions("")]
        public string GetFlowType(DtmMethodArgument arg) {

            // "5" is both the default picture and the fallback when the variable is missing or the
            // value is unlisted.
            string result = "5";//default
            InstanceVariable lts = arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.BlockNo);
            if (lts != null) {
                switch (lts.ValueInt) {
                case 0:
                case 1:
                case 2:
                case 3:     result = "5";//Tableliters //DtmPicRes_5
                    break;
                case 5:     result = "5";//Cuboid //DtmPicRes_5
                    break;
                case 6:     result = "6";//Cylinder //DtmPicRes_6
                    break;
                case 7:     result = "5";//Formula
                    break;
                case 8:     result = "8";//Flume/weir //DtmPicRes_8
                    break;
                case 9:
                case 10:
                    result = "5";//Linearisation by table
                    break;
                // Selections 128 to 130 get their picture from the open channel type instead of
                // the linearization type.
                case 128:
                case 129:
                case 130:
                    InstanceVariable ocType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType");
                    // If the open channel type is missing, the default "5" is kept.
                    if (ocType != null) {
                        switch(ocType.ValueInt) {
                        case 3:
                        case 5:
                        case 11:
                        case 241:   result = "5";//Fmincone /* FM-Cone */
                            break;
                        case 245:   result = "245";//Fmincone2 /* FM-Cone, slanted */
                            break;
                        case 246:   result = "246";//Fmincone3 /* FM-Cone, smooth */
                            break;
                        case 6:     result = "6";//FMCoth // /* FM-Coth */
                            break;
                        // The open channel value 242 maps to picture "7". This picture key does
                        // not equal the channel value, unlike most cases here.
                        case 242:   result = "7";//FMDisk // /* FM-Disk */
                            break;
                        case 8:
                        case 244:   result = "8";//FMHalFum //  /* FM-HalFum */ // /* FM-Parshall */
                            break;
                        // The open channel value 243 maps to picture "11".
                        case 243:   result = "11";//FMHFlume // /* FM-HFlume */ // FM-'Venturi tube'
                            break;
                        case 10:    result = "10";//FMPalmer // /* FM-Palmer Bowlus */
                            break;
                        case 9:     result = "9";// /* FM-Venturi */
                            break;
                        case 4:     // /* FM-Inclined */
                        case 7:     // /* FM-Rect */ //MetScanPr2 does not have FM-Rect
                        default:
                            result = "5";//
                            break;
                        }
                    }
                    break;
                }
            }
            return result;
        }
    }
}
