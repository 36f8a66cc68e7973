/*
 * Supplies limits and input checks for an adjustment editor across several measuring types.
 * MeasurementValueRangeMinMax picks a parameter's min and max from the measuring type in
 * Context.DeviceTypeId and the parameter name. It converts stored limits from fixed unit codes
 * into the chosen unit, partly through helpers such as RangeMaxCurrent that return text for
 * Double.Parse. Every ValidationCheck method parses ValueToCheck, runs RangeChecker.CheckRanges,
 * rejects equal min and max where tested, applies the ApprovalWhg order rule, then sets the
 * variable status and writes OutParameter. The scaling checks cap the digit count, and the Is
 * methods derive visibility from IsHart or IsPa, the measuring type and the device type number.
 */
using System;
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PlicsMethods : DtmMethodsBase
    {
        /// <summary>
        /// Returns the upper current limit as text rather than a number, so callers such as
        /// MeasurementValueRangeMinMax parse it back. Selection 3 yields "20", because
        /// double.ToString drops the trailing ".0". Selection 4 yields "20.5", written with the
        /// current culture's decimal separator.
        /// </summary>
        [DtmFunctionAttribute("Grenzwert Max Messwert Strom")]
        [UsedVariables("CurrentMaxSel")]
        [UsedFunctions("")]
        public string RangeMaxCurrent(DtmMethodArgument arg)
        {
            // Stays 0 when CurrentMaxSel is neither 3 nor 4.
            double value = 0;
            switch (arg.Variables.GetVariable("CurrentMaxSel").ValueInt)
            {
                case 3:
                    value = 20.0;
                    break;
                case 4:
                    value = 20.5;
                    break;
            }
            return value.ToString();
        }
        /// <summary>
        /// Fills min and max for the parameter named par.Name and always returns true. Both are ref
        /// parameters assigned only in matching branches. An unlisted parameter name, or a
        /// measuring type outside puls, flex, son, barRel, barAbs, barDif and cap, leaves the
        /// caller's values as they were. A Double.Parse failure on helper text is not caught here
        /// and reaches the caller as an exception.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("AdjustMaxPhysicalRangeMax,DeviceUnit,FfSecondaryValue2Unit,FfSecondaryValue1Unit,Density,DensityUnitSel,AdjustMaxPhysicalRangeMin")]
        [UsedFunctions("UnitConversionTable.ConvertUnit,RangeMinCurrent,RangeMaxCurrent,RangeMaxPressure,RangeMinPressure,LevelValueVisible,RangeMinLinPercent")]
        public override bool MeasurementValueRangeMinMax(DtmMethodArgument arg, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameter par, ref double min, ref double max)
        {
            // Raw limits before any unit conversion. minValue is used only by the pressure
            // branches, because the distance branch fixes min at 0.
            double maxValue = 0;
            double minValue = 0;
            // 251 is only a starting value. Every branch that uses unit assigns it from a variable
            // first.
            int unit = 251;
            // The measuring type is decoded from the host context's device type id, not from the
            // SubDeviceType variable that the approval checks further down use.
            ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (zalvarenSubDevice.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                    // Parameter names are matched as exact, case-sensitive strings, so a parameter
                    // whose name is not listed falls into default and keeps its incoming limits.
                    switch (par.Name)
                    {
                        case "Distance":
                        case "FfSecVal2":
                            // Distance-type values always start at 0. Only the upper end comes
                            // from AdjustMaxPhysicalRangeMax, which is held in unit 45 and is
                            // converted only when another unit is chosen.
                            min = 0;
                            maxValue = arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl;
                            // Distance follows the device's main unit, while FfSecVal2 has its own
                            // unit selection, so the same stored maximum can appear in two
                            // different units.
                            if (par.Name == "Distance")
                                unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                            else
                                unit = arg.Variables.GetVariable("FfSecondaryValue2Unit").ValueInt;
                            // Example: AdjustMaxPhysicalRangeMax 35 with a selected unit of 45
                            // gives min 0 and max 35 without any ConvertUnit call; with any other
                            // unit the 35 goes through ConvertUnit from 45.
                            if (unit != 45)
                                max = UnitConversionTable.ConvertUnit(maxValue, 45, unit);
                            else
                                max = maxValue;
                            break;
                        // In this table FfSecVal1 belongs to the percent group, whereas for the
                        // pressure types FfSecVal1 is a pressure value and FfSecVal2 is the
                        // percent one.
                        case "Percent":
                        case "LinPercent":
                        case "FfSecVal1":
                        case "FfPrimVal":
                            // Percent-type values are allowed from -10 to 110, which leaves a 10 %
                            // margin on either side of 0..100.
                            min = -10;
                            max = 110;
                            break;
                        case "Current":
                            // The current limits are passed as strings and parsed back here.
                            // Double.Parse uses the current culture, so the text that
                            // RangeMinCurrent and RangeMaxCurrent produce has to parse under that
                            // same culture.
                            min = Double.Parse(RangeMinCurrent(arg));
                            // Because the max comes from RangeMaxCurrent, a CurrentMaxSel other
                            // than 3 or 4 produces a max of 0 here.
                            max = Double.Parse(RangeMaxCurrent(arg));
                            break;
                        default:
                            break;
                    }
                    break;
                // Relative and absolute pressure share one table. Unlike barDif they have no Level
                // entry, so a Level parameter on these types keeps its incoming limits.
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    switch (par.Name)
                    {
                        case "SensorValue":
                        case "FfSecVal1":
                            // Unlike the distance branch, the lower limit is not fixed at 0 but
                            // comes from RangeMinPressure, and both limits pass through the same
                            // conversion below.
                            maxValue = Double.Parse(RangeMaxPressure(arg));
                            minValue = Double.Parse(RangeMinPressure(arg));
                            // SensorValue follows DeviceUnit, and FfSecVal1 follows its own
                            // FfSecondaryValue1Unit selection.
                            if (par.Name == "SensorValue")
                                unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                            else
                                unit = arg.Variables.GetVariable("FfSecondaryValue1Unit").ValueInt;
                            // Pressure limits are held in unit 7. When another unit is chosen and
                            // LevelValueVisible is true, the conversion also takes the density,
                            // converted to unit 96 beforehand. Without a level display the
                            // conversion runs without density.
                            if (unit != 7)
                            {
                                // LevelValueVisible is evaluated against the current variables on
                                // every call, so the same unit can convert differently depending
                                // on whether the level display is on.
                                if (LevelValueVisible(arg.Variables))
                                {
                                    // Density and DensityUnitSel are read only inside this branch,
                                    // so a device without level display never reads them here.
                                    double densityValue = arg.Variables.GetVariable("Density").ValueDbl;
                                    // With DensityUnitSel already 96 the stored density is passed
                                    // on unchanged; any other selection converts it into unit 96
                                    // first, so the conversions below always receive density in
                                    // unit 96.
                                    if (arg.Variables.GetVariable("DensityUnitSel").ValueInt != 96)
                                        densityValue = UnitConversionTable.ConvertUnit(densityValue, arg.Variables.GetVariable("DensityUnitSel").ValueInt, 96);
                                    min = UnitConversionTable.ConvertUnit(minValue, 7, unit, densityValue);
                                    max = UnitConversionTable.ConvertUnit(maxValue, 7, unit, densityValue);
                                }
                                else
                                {
                                    // Without the density argument the conversion is a plain unit
                                    // change; this path runs whenever LevelValueVisible is false.
                                    min = UnitConversionTable.ConvertUnit(minValue, 7, unit);
                                    max = UnitConversionTable.ConvertUnit(maxValue, 7, unit);
                                }
                            }
                            else
                            {
                                // Unit 7 needs no conversion, so the parsed limits are handed back
                                // exactly as the pressure helpers produced them.
                                min = minValue;
                                max = maxValue;
                            }
                            break;
                        // For pressure types FfSecVal2 is a percent-type value, the reverse of the
                        // puls/flex/son table, where FfSecVal2 is a distance.
                        case "Percent":
                        case "FfSecVal2":
                        case "LinPercent":
                        case "FfPrimVal":
                            min = -10;
                            max = 110;
                            break;
                        // The current limits are the same for every measuring type:
                        // RangeMinCurrent up to RangeMaxCurrent, both parsed in the current
                        // culture.
                        case "Current":
                            min = Double.Parse(RangeMinCurrent(arg));
                            max = Double.Parse(RangeMaxCurrent(arg));
                            break;
                        default:
                            break;
                    }
                    break;
                // barDif adds a Level parameter built on the pressure limits. Apart from that, its
                // SensorValue and FfSecVal1 handling matches barRel and barAbs.
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    switch (par.Name)
                    {
                        case "Level":
                            // Level uses the same pressure limits as SensorValue and always
                            // converts into DeviceUnit, because Level has no unit selection of its
                            // own.
                            maxValue = Double.Parse(RangeMaxPressure(arg));
                            minValue = Double.Parse(RangeMinPressure(arg));
                            unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                            if (unit != 7)
                            {
                                // Same density rule as the barRel/barAbs branch: density enters
                                // the conversion only when LevelValueVisible is true, and it is
                                // brought into unit 96 first.
                                if (LevelValueVisible(arg.Variables))
                                {
                                    double densityValue = arg.Variables.GetVariable("Density").ValueDbl;
                                    if (arg.Variables.GetVariable("DensityUnitSel").ValueInt != 96)
                                        densityValue = UnitConversionTable.ConvertUnit(densityValue, arg.Variables.GetVariable("DensityUnitSel").ValueInt, 96);
                                    min = UnitConversionTable.ConvertUnit(minValue, 7, unit, densityValue);
                                    max = UnitConversionTable.ConvertUnit(maxValue, 7, unit, densityValue);
                                }
                                else
                                {
                                    min = UnitConversionTable.ConvertUnit(minValue, 7, unit);
                                    max = UnitConversionTable.ConvertUnit(maxValue, 7, unit);
                                }
                            }
                            else
                            {
                                min = minValue;
                                max = maxValue;
                            }
                            break;
                        case "SensorValue":
                        case "FfSecVal1":
                            // Identical to the barRel/barAbs branch, including the choice of
                            // FfSecondaryValue1Unit for FfSecVal1.
                            maxValue = Double.Parse(RangeMaxPressure(arg));
                            minValue = Double.Parse(RangeMinPressure(arg));
                            if (par.Name == "SensorValue")
                                unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                            else
                                unit = arg.Variables.GetVariable("FfSecondaryValue1Unit").ValueInt;
                            if (unit != 7)
                            {
                                if (LevelValueVisible(arg.Variables))
                                {
                                    double densityValue = arg.Variables.GetVariable("Density").ValueDbl;
                                    if (arg.Variables.GetVariable("DensityUnitSel").ValueInt != 96)
                                        densityValue = UnitConversionTable.ConvertUnit(densityValue, arg.Variables.GetVariable("DensityUnitSel").ValueInt, 96);
                                    min = UnitConversionTable.ConvertUnit(minValue, 7, unit, densityValue);
                                    max = UnitConversionTable.ConvertUnit(maxValue, 7, unit, densityValue);
                                }
                                else
                                {
                                    min = UnitConversionTable.ConvertUnit(minValue, 7, unit);
                                    max = UnitConversionTable.ConvertUnit(maxValue, 7, unit);
                                }
                            }
                            else
                            {
                                min = minValue;
                                max = maxValue;
                            }
                            break;
                        // Percent and FfSecVal2 keep the fixed -10..110 band, while LinPercent and
                        // FfPrimVal are split off below with a variable lower end.
                        case "Percent":
                        case "FfSecVal2":
                            min = -10;
                            max = 110;
                            break;
                        case "LinPercent":
                        case "FfPrimVal":
                            // Only for barDif does LinPercent/FfPrimVal take its lower limit from
                            // RangeMinLinPercent. The other types use the fixed -10.
                            min = Double.Parse(RangeMinLinPercent(arg));
                            // The upper end stays at the fixed 110 even though the lower end here
                            // comes from a helper.
                            max = 110;
                            break;
                        case "Current":
                            min = Double.Parse(RangeMinCurrent(arg));
                            max = Double.Parse(RangeMaxCurrent(arg));
                            break;
                        default:
                            break;
                    }
                    break;
                // For cap, Level, Capacitance, FfSecVal2 and SensorValue share one rule, and
                // FfSecVal1 moves into the percent group.
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    switch (par.Name)
                    {
                        case "Level":
                        case "Capacitance":
                        case "FfSecVal2":
                        case "SensorValue":
                            // FfSecVal2 is the only name in this group with its own unit
                            // selection; the other three follow DeviceUnit.
                            if (par.Name == "FfSecVal2")
                                unit = arg.Variables.GetVariable("FfSecondaryValue2Unit").ValueInt;
                            else
                                unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                            // For cap, unit 153 takes the limits straight from the adjustment
                            // range variables. Unit 45 uses a fixed 0..32, and every other unit
                            // uses 32 converted from 45 to 44, whatever unit was actually chosen.
                            if (unit != 153)
                            {
                                if (unit == 45)
                                {
                                    // Example: with unit 45 the limits are exactly 0 and 32, and
                                    // no conversion runs.
                                    min = 0;
                                    max = 32;
                                }
                                else
                                {
                                    min = 0;
                                    max = UnitConversionTable.ConvertUnit(32.0, 45, 44);
                                }
                            }
                            else
                            {
                                // This is the only branch that reads its lower limit from a
                                // variable: AdjustMaxPhysicalRangeMin, not
                                // AdjustMinPhysicalRangeMin. Both ends are used without
                                // conversion.
                                min = arg.Variables.GetVariable("AdjustMaxPhysicalRangeMin").ValueDbl;
                                max = arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl;
                            }
                            break;
                        case "Percent":
                        case "LinPercent":
                        case "FfSecVal1":
                        case "FfPrimVal":
                            min = -10;
                            max = 110;
                            break;
                        case "Current":
                            min = Double.Parse(RangeMinCurrent(arg));
                            max = Double.Parse(RangeMaxCurrent(arg));
                            break;
                        default:
                            break;
                    }
                    break;
            }
            // The return value carries no information; it is true for every input, including
            // measuring types that matched no case.
            return true;
        }
        /// <summary>
        /// Validates a new max adjustment value against its own limits, against the current min
        /// adjustment and, when ApprovalWhg is 1, against the direction rule of the measuring type.
        /// Returns true only when every check passes; the message for the UI goes into
        /// OutParameter.
        /// </summary>
        [DtmFunctionAttribute("Überprüfung auf Grenzwerte für Max.- Abgleich")]
        [UsedVariables("AdjustMinPhysical,ApprovalWhg,SubDeviceType,AdjustMaxPhysical,Density,DensityUnitSel,AdjustMinPhysicalRangeMin,AdjustMaxPhysicalRangeMax,DeviceUnit,AdjustMaxPhysicalRangeMin")]
        [UsedFunctions("RangeChecker.CheckRanges")]
        public virtual bool ValidationCheckAdjustMaxRange(DtmMethodArgument arg)
        {
            // The stored min adjustment is the reference; only the new max comes from the user's
            // text in ValueToCheck.
            double minValue = arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl;
            double maxValue = 0;
            bool successfulParsing = true;
            try
            {
                 // Any exception thrown while parsing is swallowed by the bare catch and turned
                 // into a false flag. maxValue then stays 0, and the range, equality and approval
                 // checks are all skipped.
                 maxValue = DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                // A parse failure reaches the same invalidModified branch and range message as a
                // CheckRanges failure.
                successfulParsing = false;
            }
            if (successfulParsing)
            {
                // A new RangeChecker is built on every call. The parsed value is turned back into
                // text with ToString in the current culture before CheckRanges sees it, so
                // CheckRanges works on the normalised number, not the original input.
                RangeChecker rc = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                // The CheckRanges result overwrites successfulParsing, so from here on the flag
                // means "parsed and inside the parameter's range", and a range failure leads into
                // the same branch as a parse failure.
                successfulParsing = rc.CheckRanges(arg.ParameterList.Items.GetItemByName("AdjustMaxPhysical"), maxValue.ToString());
                // Equal min and max is rejected before the approval check and before any status is
                // set. The variable status is left untouched and the "Min. = Max." text is
                // returned instead of the range text.
                if (minValue == maxValue)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608");//Min. = Max.
                    return false;
                }
            }

            // The approval rule reads the measuring type from SubDeviceType. The failure branch
            // further down reads it from Context.DeviceTypeId instead, so both sources must agree
            // for the two parts to treat a device the same way.
            if (successfulParsing && arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                // SubDeviceType is a string variable parsed into a ZalvarenSubDeviceId; only its
                // MeasType is used here.
                ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
                switch (zalvarenSubDevice.MeasType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        // For puls, son and flex the max adjustment must be strictly smaller than
                        // the min adjustment. For example, min 5.0 with max 2.0 passes, and max
                        // 5.0 fails. For the pressure and cap types the order is the other way
                        // round, and barDif gets no approval check here.
                        if (maxValue >= minValue)
                        {
                            arg.OutParameter = arg.Dictionary.Text("2046");//Whg-zulässiger Wertebereich wird überschritten
                            return false;
                        }
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                        // For barRel, barAbs and cap the max must be strictly above the min. Min
                        // 2.0 with max 5.0 passes, while min 5.0 with max 2.0 returns text 2046
                        // without touching the status.
                        if (minValue >= maxValue)
                        {
                            arg.OutParameter = arg.Dictionary.Text("2046");//Whg-zulässiger Wertebereich wird überschritten
                            return false;
                        }
                        break;
                    default:
                        break;
                }
            }

            // allDataLoaded is set only on success. Any failure that reaches the else branch
            // marks the variable invalidModified, and the permitted range is then shown in the
            // device unit.
            if (successfulParsing)
            {
                // Only a value that parsed, passed CheckRanges and, when ApprovalWhg is 1, met the
                // order rule gets here. This method does not write OutParameter on success.
                arg.Variables.GetVariable("AdjustMaxPhysical").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                return true;
            }
            else
            {
                arg.Variables.GetVariable("AdjustMaxPhysical").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes measType = zalvarenSubDevice.MeasType;
                // Both fallback ends start at 0 and are overwritten in every path of the switch,
                // since default covers all types outside the pressure group.
                double tmpMinVal = 0;
                double tmpMaxVal = 0;
                // barDif joins the pressure group here, even though it had no approval rule above.
                switch (measType)
                {
                    // For the pressure types the limits are held in unit 7 and shown with the
                    // density converted to unit 96. That conversion runs even when DensityUnitSel
                    // is already 96, unlike MeasurementValueRangeMinMax, which skips it in that
                    // case.
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        double densityValue = arg.Variables.GetVariable("Density").ValueDbl;
                        double fDensity = UnitConversionTable.ConvertUnit(densityValue, arg.Variables.GetVariable("DensityUnitSel").ValueInt, 96);
                        // Both ends are converted from unit 7 into DeviceUnit with the same
                        // density. The lower end comes from the Min range variable and the upper
                        // end from the Max range variable.
                        tmpMinVal = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMinPhysicalRangeMin").ValueDbl, 7, arg.Variables.GetVariable("DeviceUnit").ValueInt, fDensity);
                        tmpMaxVal = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl, 7, arg.Variables.GetVariable("DeviceUnit").ValueInt, fDensity);
                        break;
                    // All other measuring types take their limits from unit 45 and convert them
                    // without density. The lower bound comes from AdjustMaxPhysicalRangeMin, not
                    // AdjustMinPhysicalRangeMin.
                    default:
                        tmpMinVal = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMaxPhysicalRangeMin").ValueDbl, 45, arg.Variables.GetVariable("DeviceUnit").ValueInt);
                        tmpMaxVal = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl, 45, arg.Variables.GetVariable("DeviceUnit").ValueInt);
                        break;
                }
                // "0.###" shows at most three decimals and drops trailing zeros, so a range of 0
                // to 12.5 reads "0...12.5".
                arg.OutParameter = arg.Dictionary.Text("editor_sId_31", (String.Format("{0:0.###}", tmpMinVal) + "..." + String.Format("{0:0.###}", tmpMaxVal)));//Nicht im erlaubten Bereich ({0})
                // A parse failure and a CheckRanges failure both end here, so the message never
                // says which of the two happened.
                return false;
            }
        }

        /// <summary>
        /// The mirror of ValidationCheckAdjustMaxRange for the min adjustment. The value being
        /// checked is the new min, and the current max is read from AdjustMaxPhysical. The same
        /// equality, approval and fallback-range rules apply.
        /// </summary>
        [DtmFunctionAttribute("Überprüfung auf Grenzwerte für Min.- Abgleich")]
        [UsedVariables("AdjustMaxPhysical,ApprovalWhg,SubDeviceType,AdjustMinPhysical,Density,DensityUnitSel,AdjustMinPhysicalRangeMin,AdjustMaxPhysicalRangeMax,AdjustMaxPhysicalRangeMin")]
        [UsedFunctions("RangeChecker.CheckRanges,UnitConversionTable.ConvertUnit")]
        public virtual bool ValidationCheckAdjustMinRange(DtmMethodArgument arg)
        {
            // The stored max adjustment is now the reference, and the parsed input is the new min.
            double maxValue = arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl;
            double minValue = 0;
            bool successfulParsing = true;
            try
            {
                // Same catch-all parse as the max check: on failure minValue stays 0 and every
                // later check is skipped.
                minValue = DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                successfulParsing = false;
            }
            if (successfulParsing)
            {
                RangeChecker rc = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                // CheckRanges is given the AdjustMinPhysical item, so the min parameter's own
                // limits apply, not the max parameter's.
                successfulParsing = rc.CheckRanges(arg.ParameterList.Items.GetItemByName("AdjustMinPhysical"), minValue.ToString());
                // Example: a stored max of 3.5 with an input of 3.5 returns text 3608 at once,
                // even if CheckRanges has just rejected the value.
                if (minValue == maxValue)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608");//Min. = Max.
                    return false;
                }
            }

            // Any ApprovalWhg other than 1 skips the order rules entirely, so the min may then lie
            // on either side of the max.
            if (successfulParsing && arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
                switch (zalvarenSubDevice.MeasType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        // For puls, son and flex the min adjustment must be strictly greater than
                        // the max adjustment. The pressure and cap types need min < max.
                        if (maxValue >= minValue)
                        {
                            arg.OutParameter = arg.Dictionary.Text("2046");//Whg-zulässiger Wertebereich wird überschritten
                            return false;
                        }
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                        // Example for pressure and cap: a new min of 2.0 against a max of 5.0
                        // passes, while a new min of 6.0 against 5.0 returns text 2046.
                        if (minValue >= maxValue)
                        {
                            arg.OutParameter = arg.Dictionary.Text("2046");//Whg-zulässiger Wertebereich wird überschritten
                            return false;
                        }
                        break;
                    default:
                        break;
                }
            }

            if (successfulParsing)
            {
                // Only AdjustMinPhysical gets the new status; the stored max keeps whatever status
                // it had.
                arg.Variables.GetVariable("AdjustMinPhysical").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                return true;
            }
            else
            {
                // The message below shows the permitted range, not the rejected value.
                arg.Variables.GetVariable("AdjustMinPhysical").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes measType = zalvarenSubDevice.MeasType;
                double tmpMinVal = 0;
                double tmpMaxVal = 0;
                switch (measType)
                {
                    // The pressure fallback is the same as in the max check:
                    // AdjustMinPhysicalRangeMin to AdjustMaxPhysicalRangeMax, converted from unit
                    // 7 with the density always passed through the conversion to unit 96.
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        double densityValue = arg.Variables.GetVariable("Density").ValueDbl;
                        double fDensity = UnitConversionTable.ConvertUnit(densityValue, arg.Variables.GetVariable("DensityUnitSel").ValueInt, 96);
                        tmpMinVal = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMinPhysicalRangeMin").ValueDbl, 7, arg.Variables.GetVariable("DeviceUnit").ValueInt, fDensity);
                        tmpMaxVal = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl, 7, arg.Variables.GetVariable("DeviceUnit").ValueInt, fDensity);
                        break;
                    default:
                        // The fallback range for the non-pressure types uses the Max range
                        // variables for both ends, just as the max check does.
                        tmpMinVal = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMaxPhysicalRangeMin").ValueDbl, 45, arg.Variables.GetVariable("DeviceUnit").ValueInt);
                        tmpMaxVal = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl, 45, arg.Variables.GetVariable("DeviceUnit").ValueInt);
                        break;
                }
                // Same message format as the max check, so for a given device both editors show
                // the same range.
                arg.OutParameter = arg.Dictionary.Text("editor_sId_31", (String.Format("{0:0.###}", tmpMinVal) + "..." + String.Format("{0:0.###}", tmpMaxVal)));//Nicht im erlaubten Bereich ({0})
                return false;
            }
        }

        /// <summary>
        /// The approval rule for percent min/max is the same for every measuring type: min must be
        /// strictly below max.
        /// </summary>
        [DtmFunctionAttribute("Überprüfung auf Grenzwerte für Min.- Abgleich Prozent (nur wichtig für WHG")]
        [UsedVariables("AdjustMaxPercent,ApprovalWhg,AdjustMinPercent")]
        [UsedFunctions("RangeChecker.CheckRanges")]
        public virtual bool ValidationCheckAdjustMinPercent(DtmMethodArgument arg)

        {
            // The stored max percent is the reference, and the new min percent comes from
            // ValueToCheck. The measuring type is never consulted.
            double maxValue = arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl;
            double minValue = 0;
            bool successfulParsing = true;
            try
            {
                minValue = DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                successfulParsing = false;
            }
            if (successfulParsing)
            {
                RangeChecker rc = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                // CheckRanges tests against the limits of the AdjustMinPercent item.
                successfulParsing = rc.CheckRanges(arg.ParameterList.Items.GetItemByName("AdjustMinPercent"), minValue.ToString());
                // Example: a min of 100 against a stored max of 100 returns text 3608 before any
                // status is set.
                if (minValue == maxValue)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608");//Min. = Max.
                    return false;
                }
            }

            if (successfulParsing && arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                // Example with ApprovalWhg 1: min 20 against max 80 passes, and min 90 against max
                // 80 returns 2046. With any other ApprovalWhg the second also passes, provided
                // CheckRanges accepted it.
                if (minValue >= maxValue)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046");//Whg-zulässiger Wertebereich wird überschritten
                    return false;
                }

            }

            if (successfulParsing)
            {
                arg.Variables.GetVariable("AdjustMinPercent").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                return true;
            }
            else
            {
                // The status is set before the message is built, so the variable is marked invalid
                // even though the message text is fixed.
                arg.Variables.GetVariable("AdjustMinPercent").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                // The failure text always shows the fixed -10...110 range, whatever range
                // CheckRanges actually rejected.
                double tmpMinVal = -10;
                double tmpMaxVal = 110;
                // The "0.###" format prints the fixed range as "-10...110".
                arg.OutParameter = arg.Dictionary.Text("editor_sId_31", (String.Format("{0:0.###}", tmpMinVal) + "..." + String.Format("{0:0.###}", tmpMaxVal)));//Nicht im erlaubten Bereich ({0})
                return false;
            }
        }

        /// <summary>
        /// Mirrors the min percent check: the stored AdjustMinPercent is the reference, the input
        /// is the new max, and the same fixed -10...110 text is shown on failure.
        /// </summary>
        [DtmFunctionAttribute("Überprüfung auf Grenzwerte für Max.- Abgleich Prozent")]
        [UsedVariables("AdjustMinPercent,ApprovalWhg,AdjustMaxPercent")]
        [UsedFunctions("RangeChecker.CheckRanges")]
        public virtual bool ValidationCheckAdjustMaxPercent(DtmMethodArgument arg)
        {
            double minValue = arg.Variables.GetVariable("AdjustMinPercent").ValueDbl;
            double maxValue = 0;
            bool successfulParsing = true;
            try
            {
                maxValue = DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                successfulParsing = false;
            }
            if (successfulParsing)
            {
                RangeChecker rc = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                // CheckRanges tests against the limits of the AdjustMaxPercent item.
                successfulParsing = rc.CheckRanges(arg.ParameterList.Items.GetItemByName("AdjustMaxPercent"), maxValue.ToString());
                if (minValue == maxValue)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608");//Min. = Max.
                    return false;
                }
            }

            if (successfulParsing && arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                // Example with ApprovalWhg 1: a stored min of 20 and a new max of 10 return 2046,
                // while a new max of 30 passes.
                if (minValue >= maxValue)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046");//Whg-zulässiger Wertebereich wird überschritten
                    return false;
                }
            }

            if (successfulParsing)
            {
                arg.Variables.GetVariable("AdjustMaxPercent").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                return true;
            }
            else
            {
                arg.Variables.GetVariable("AdjustMaxPercent").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                // This fixed band equals the -10..110 that MeasurementValueRangeMinMax assigns to
                // Percent parameters.
                double tmpMinVal = -10;
                double tmpMaxVal = 110;
                arg.OutParameter = arg.Dictionary.Text("editor_sId_31", (String.Format("{0:0.###}", tmpMinVal) + "..." + String.Format("{0:0.###}", tmpMaxVal)));//Nicht im erlaubten Bereich ({0})
                return false;
            }
        }

        /// <summary>
        /// The zero check has no Min = Max test. Zero equal to span is rejected only when
        /// ApprovalWhg is 1, through the strict "zero &lt; span" rule.
        /// </summary>
        [DtmFunctionAttribute("Überprüfung auf Grenzwerte für Zero Prozent")]
        [UsedVariables("AdjustSpanPhysical,ApprovalWhg,AdjustZeroPhysical,Density,DensityUnitSel,AdjustZeroPhysicalRangeMin,DeviceUnit,AdjustZeroPhysicalRangeMax")]
        [UsedFunctions("RangeChecker.CheckRanges,UnitConversionTable.ConvertUnit")]
        public virtual bool ValidationCheckAdjustZero(DtmMethodArgument arg)
        {
            // The stored span is the upper reference, and the input is the new zero value.
            double maxValue = arg.Variables.GetVariable("AdjustSpanPhysical").ValueDbl;
            double minValue = 0;
            bool successfulParsing = true;
            try
            {
                minValue = DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                successfulParsing = false;
            }
            if (successfulParsing)
            {
                RangeChecker rc = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                // The result of CheckRanges alone decides the flag here, because no equality test
                // follows.
                successfulParsing = rc.CheckRanges(arg.ParameterList.Items.GetItemByName("AdjustZeroPhysical"), minValue.ToString());
            }

            if (successfulParsing && arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                // Example with ApprovalWhg 1: zero 4 against span 4 fails because the comparison
                // is >=, while zero 3 against span 4 passes.
                if (minValue >= maxValue)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046");//Whg-zulässiger Wertebereich wird überschritten
                    return false;
                }

            }
            if (successfulParsing)
            {
                // Success marks only AdjustZeroPhysical; the span keeps its own status.
                arg.Variables.GetVariable("AdjustZeroPhysical").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                return true;
            }
            else
            {
                arg.Variables.GetVariable("AdjustZeroPhysical").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                // The zero and span fallback ranges always go through the density conversion from
                // unit 7, whatever the measuring type.
                double densityValue = arg.Variables.GetVariable("Density").ValueDbl;
                double fDensity = UnitConversionTable.ConvertUnit(densityValue, arg.Variables.GetVariable("DensityUnitSel").ValueInt, 96);
                // The zero limits come from AdjustZeroPhysicalRangeMin and
                // AdjustZeroPhysicalRangeMax, both converted from unit 7 into DeviceUnit with the
                // same density.
                double tmpMinVal = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustZeroPhysicalRangeMin").ValueDbl, 7, arg.Variables.GetVariable("DeviceUnit").ValueInt, fDensity);
                double tmpMaxVal = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustZeroPhysicalRangeMax").ValueDbl, 7, arg.Variables.GetVariable("DeviceUnit").ValueInt, fDensity);
                arg.OutParameter = arg.Dictionary.Text("editor_sId_31", (String.Format("{0:0.###}", tmpMinVal) + "..." + String.Format("{0:0.###}", tmpMaxVal)));//Nicht im erlaubten Bereich ({0})
                return false;
            }
        }

        /// <summary>
        /// The span check mirrors the zero check. The new span value is compared against the stored
        /// AdjustZeroPhysical.
        /// </summary>
        [DtmFunctionAttribute("Überprüfung auf Grenzwerte für Span Prozent")]
        [UsedVariables("AdjustZeroPhysical,ApprovalWhg,AdjustSpanPhysical,Density,DensityUnitSel,AdjustSpanPhysicalRangeMin,AdjustSpanPhysicalRangeMax,DeviceUnit")]
        [UsedFunctions("RangeChecker.CheckRanges,UnitConversionTable.ConvertUnit")]
        public virtual bool ValidationCheckAdjustSpan(DtmMethodArgument arg)
        {

            // The stored zero is the lower reference, and the input is the new span value.
            double minValue = arg.Variables.GetVariable("AdjustZeroPhysical").ValueDbl;
            double maxValue = 0;
            bool successfulParsing = true;
            try
            {
                maxValue = DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                successfulParsing = false;
            }
            if (successfulParsing)
            {
                RangeChecker rc = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                // CheckRanges tests against the limits of the AdjustSpanPhysical item.
                successfulParsing = rc.CheckRanges(arg.ParameterList.Items.GetItemByName("AdjustSpanPhysical"), maxValue.ToString());
            }

            if (successfulParsing && arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                // Example: zero 4 with span 4 fails when ApprovalWhg is 1. With any other
                // ApprovalWhg it passes, because there is no equality test.
                if (minValue >= maxValue)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046");//Whg-zulässiger Wertebereich wird überschritten
                    return false;
                }
            }

            if (successfulParsing)
            {
                // Success marks only AdjustSpanPhysical; the zero keeps its own status.
                arg.Variables.GetVariable("AdjustSpanPhysical").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                return true;
            }
            else
            {
                arg.Variables.GetVariable("AdjustSpanPhysical").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                double densityValue = arg.Variables.GetVariable("Density").ValueDbl;
                double fDensity = UnitConversionTable.ConvertUnit(densityValue, arg.Variables.GetVariable("DensityUnitSel").ValueInt, 96);
                // The span fallback uses its own AdjustSpanPhysicalRange variables, not the zero
                // ones.
                double tmpMinVal = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustSpanPhysicalRangeMin").ValueDbl, 7, arg.Variables.GetVariable("DeviceUnit").ValueInt, fDensity);
                double tmpMaxVal = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustSpanPhysicalRangeMax").ValueDbl, 7, arg.Variables.GetVariable("DeviceUnit").ValueInt, fDensity);
                arg.OutParameter = arg.Dictionary.Text("editor_sId_31", (String.Format("{0:0.###}", tmpMinVal) + "..." + String.Format("{0:0.###}", tmpMaxVal)));//Nicht im erlaubten Bereich ({0})
                return false;
            }
        }

        /// <summary>
        /// Accepts the input only when its formatted form, with separators removed, has at most
        /// five characters. Otherwise text 2627 receives the permitted range, and no variable
        /// status changes in either case.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("ScalingFormat")]
        [UsedFunctions("")]
        public bool ScalingMaxValidation(DtmMethodArgument arg)
        {
            // Math.Abs below strips the sign before formatting, so -123.45 counts the same as
            // 123.45.
            double valueFromField = DoubleParse(arg.ValueToCheck);

            // ScalingFormat is used twice, for formatting the input and for building the range
            // shown in the message.
            int scalingFormat = arg.Variables.GetVariable("ScalingFormat").ValueInt;
            string formatString = DocumentationUtil.FormattedValue(Math.Abs(valueFromField), scalingFormat);
            // Both "." and "," are removed so that the digit count does not depend on the
            // culture's decimal separator.
            formatString = formatString.Replace(".", "");
            // Example: if FormattedValue returns "123.45", the stripped text "12345" has length 5
            // and passes; "1234.56" becomes "123456" and fails.
            formatString = formatString.Replace(",", "");
            // Any character other than "." and "," that remains in the formatted text still counts
            // toward the five.
            if (formatString.Length <= 5)
            {
                // Success clears OutParameter to the empty string, unlike the ValidationCheck
                // methods, which do not write it on success.
                arg.OutParameter = "";
                return true;
            }
            else
            {
                // Builds the largest allowed magnitude for the message. ScalingFormat 2 gives
                // "999.99", which is shown as "-999.99...999.99". The count 5 - scalingFormat
                // assumes ScalingFormat is at most 5.
                string num = new string('9', (5 - scalingFormat)) + '.' + new string('9', scalingFormat);
                arg.OutParameter = arg.Dictionary.Text("2627", "-" + num + "..." + num);
                return false;
            }
        }
        /// <summary>
        /// Delegates to ScalingMaxValidation with the same argument, so it reads the same
        /// ScalingFormat and writes the same OutParameter text.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("ScalingMaxValidation")]
        public bool ScalingMinValidation(DtmMethodArgument arg)
        {
            // Min and max share one rule, because the limit is symmetric around zero.
            return ScalingMaxValidation(arg);
        }
        /// <summary>
        /// True only for a device where IsHart holds and the measuring type is barAbs or barRel;
        /// barDif and all other types give false.
        /// </summary>
        [DtmFunctionAttribute("Bar 6x mit HART")]
        [UsedVariables("")]
        [UsedFunctions("IsHart")]
        public bool IsBarHart(DtmMethodArgument arg)
        {
            bool ret = false;
            // IsHart is checked first, so the device type id is decoded only for HART devices.
            if (IsHart(arg))
            {
                ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes measType = zalvarenSubDevice.MeasType;
                switch (measType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        ret = true;
                        break;
                    default:
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// For HART devices, barAbs and barRel show temperature only when TempValueVisible agrees,
        /// barDif always shows it, and every other type hides it.
        /// </summary>
        [DtmFunctionAttribute("Temperatur fürBar 6x mit HART")]
        [UsedVariables("")]
        [UsedFunctions("IsHart,TempValueVisible")]
        public bool IsHartTempVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            if (IsHart(arg))
            {
                ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes measType = zalvarenSubDevice.MeasType;
                switch (measType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        // TempValueVisible reads from arg.Variables rather than from the device
                        // context.
                        if (TempValueVisible(arg.Variables))
                            ret = true;
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        // barDif shows temperature without consulting TempValueVisible.
                        ret = true;
                        break;
                    default:
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Decides by the device type number alone; unlike the neighbouring checks it calls neither
        /// IsHart nor IsPa and ignores the measuring type.
        /// </summary>
        [DtmFunctionAttribute("Temperatur fürBar 6x mit HART")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsPeakTempVisible(DtmMethodArgument arg)
        {
            bool ret = false;

            ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // Peak temperature is hidden only for DeviceTypeNo "51" and "61". The comparison is an
            // exact string match, so any other text, including the empty string, shows it.
            if ((zalvarenSubDevice.DeviceTypeNo != "51") && (zalvarenSubDevice.DeviceTypeNo != "61"))
                ret = true;

            return ret;
        }

        /// <summary>
        /// Only for HART devices: barAbs and barRel show the scaled value unless the device type
        /// number is "150", barDif always shows it, and other types never do.
        /// </summary>
        [DtmFunctionAttribute("Skalierter Messwert für Bar 6x mit HART")]
        [UsedVariables("")]
        [UsedFunctions("IsHart")]
        public bool IsHartScaledVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            if (IsHart(arg))
            {
                ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes measType = zalvarenSubDevice.MeasType;
                switch (measType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        // Device type "150" is the only barAbs/barRel HART device without the
                        // scaled value. barDif always has it.
                        if (zalvarenSubDevice.DeviceTypeNo != "150")
                            ret = true;
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        ret = true;
                        break;
                    default:
                        break;
                }
            }
            return ret;
        }
        /// <summary>
        /// Same rule as IsBarHart but gated by IsPa: true only for barAbs or barRel.
        /// </summary>
        [DtmFunctionAttribute("Bar 6x mit Pa")]
        [UsedVariables("")]
        [UsedFunctions("IsPa")]
        public bool IsBarPa(DtmMethodArgument arg)
        {
            bool ret = false;
            if (IsPa(arg))
            {
                ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes measType = zalvarenSubDevice.MeasType;
                switch (measType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        ret = true;
                        break;
                    default:
                        break;
                }
            }
            return ret;
        }
        /// <summary>
        /// Unlike IsHartTempVisible, the measuring type is not checked, so any device for which
        /// IsPa holds shows temperature whenever TempValueVisible does.
        /// </summary>
        [DtmFunctionAttribute("Temperatur fürBar 6x mit Pa")]
        [UsedVariables("")]
        [UsedFunctions("IsPa,TempValueVisible")]
        public bool IsPaTempVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            if (IsPa(arg))
            {
                if (TempValueVisible(arg.Variables))
                    ret = true;
            }
            return ret;
        }
    }
}
