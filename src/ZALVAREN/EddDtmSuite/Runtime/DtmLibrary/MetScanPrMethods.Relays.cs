/*
 * Rule methods for output ("AB"), function ("FB") and "PB" blocks read instance variables from
 * arg.Variables by variable name, group and block number, and either return a visibility,
 * enablement or validity flag or write dependent values back. Methods that change values call
 * SetOfflineChanged on each variable they write so the edit is marked. Several rules build on each
 * other: AbWhgEnabled first asks AbWhgAllowed, the tendency and pump checks reuse smaller
 * predicates, and NewAbCurrentMode and PostEditAbValueSel refresh units through ChangeAbUnitValue,
 * which maps codes with GetAbUnitCode. The only shared state is the variable store passed in each
 * DtmMethodArgument, so results depend on which blocks and variables it currently holds.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetScanPrMethods : DtmMethodsBase
    {
        /// <summary>
        /// Overwrites both ref arguments with a physical range chosen by sensorSel, and ignores
        /// their incoming values. Sensor selections 1 and 3/4/5/14 start from fixed limits and
        /// convert them into the unit code `unit` through UnitConversionTable. Selection 10 keeps
        /// 4..20 without conversion. Any other selection yields the float extremes, which leaves
        /// the range effectively open.
        /// </summary>
        private void adjMinMaxPhys(ref double rMin, ref double rMax, int sensorSel, int unit)
        {
            switch (sensorSel)
            {
                case 1:
                    rMin = -999.99;
                    rMax = 999.99;
                    // Conversion runs after the constants are assigned, so the caller receives the
                    // limits in its own unit; both ends use the same source code so they stay
                    // comparable.
                    rMin = UnitConversionTable.ConvertUnit(rMin, 7, unit, null);
                    rMax = UnitConversionTable.ConvertUnit(rMax, 7, unit, null);
                    break;
                case 3:
                case 4:
                case 5:
                case 14:
                    rMin = 0.0;
                    rMax = 120.0;
                    rMin = UnitConversionTable.ConvertUnit(rMin, 45, unit, null);
                    rMax = UnitConversionTable.ConvertUnit(rMax, 45, unit, null);
                    break;
                case 10:
                    rMin = 4.0;
                    rMax = 20.0;
                    break;
                default:
                    // The float extremes widen to double here, so the bounds reach ±3.4E38 rather
                    // than the double limits.
                    rMin = float.MinValue;
                    rMax = float.MaxValue;
                    break;
            }
        }

        /// <summary>
        /// Parses arg.ValueToCheck and tests it against a min..max window. It returns true inside
        /// the window. Outside it returns false and puts the dictionary text "alex_sId_31" into
        /// arg.OutParameter, filled with "min...max" at three decimals. The window comes from
        /// FbAdjustPhysRangeMax when that value is usable, otherwise from fixed tables keyed by
        /// FbType and FbSensorType.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool ValidationMeasValDiff(DtmMethodArgument arg)
        {
            bool inRange = true;
            // DtmMethodsBase.DoubleParse decides how a malformed or empty string is turned into a
            // number.
            double valueToCheck = DtmMethodsBase.DoubleParse(arg.ValueToCheck);
            var fbType = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo);
            var fbUnit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo);
            var fbSensorType = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo);
            var fbAdjustMax = arg.Variables.GetVariable("FbAdjustPhysRangeMax", "FB", arg.BlockNo);
            // The adjusted window is used only when FbAdjustPhysRangeMax exists and all four FB
            // variables report allDataLoaded; any other status on any of them falls back to the
            // fixed tables.
            bool isAdjMax = true;
            if (fbAdjustMax == null)
            {
                isAdjMax = false;
            }
            else
            {
                if (fbType.Status != InstanceDataStatusTypes.allDataLoaded) isAdjMax = false;
                if (fbUnit.Status != InstanceDataStatusTypes.allDataLoaded) isAdjMax = false;
                if (fbSensorType.Status != InstanceDataStatusTypes.allDataLoaded) isAdjMax = false;
                if (fbAdjustMax.Status != InstanceDataStatusTypes.allDataLoaded) isAdjMax = false;
            }
            double max = 0;
            double min = 0;
            if (isAdjMax)
            {
                // The lower bound is one thousandth of the upper, e.g. FbAdjustPhysRangeMax 500
                // gives 0.5..500; a stored 0 gives 0..0, so only 0 passes.
                max = fbAdjustMax.ValueDbl;
                min = max / 1000;
            }
            else
            {
                // FbType 6 takes precedence over the sensor type: 1..9999.99, converted from
                // source code 32 into FbUnitSel.
                if (fbType.ValueInt == 6)
                {
                    max = 9999.99;
                    min = 1;
                    min = UnitConversionTable.ConvertUnit(min, 32, fbUnit.ValueInt, null);
                    max = UnitConversionTable.ConvertUnit(max, 32, fbUnit.ValueInt, null);
                }
                else
                {
                    // Same sensor groups as adjMinMaxPhys but with different limits; for 3/4/5/14
                    // and 10 the minimum is one thousandth of the maximum (70 → 0.07, 20 → 0.02).
                    switch (fbSensorType.ValueInt)
                    {
                        case 1:
                            max = 999.99;
                            min = 0.1;
                            min = UnitConversionTable.ConvertUnit(min, 7, fbUnit.ValueInt, null);
                            max = UnitConversionTable.ConvertUnit(max, 7, fbUnit.ValueInt, null);
                            break;
                        case 3:
                        case 4:
                        case 5:
                        case 14:
                            max = 70.0;
                            min = 0.07;
                            min = UnitConversionTable.ConvertUnit(min, 45, fbUnit.ValueInt, null);
                            max = UnitConversionTable.ConvertUnit(max, 45, fbUnit.ValueInt, null);
                            break;
                        case 10:
                            // This pair is not unit-converted, unlike the other sensor groups.
                            min = 0.02;
                            max = 20.0;
                            break;
                        default:
                            min = float.MinValue;
                            max = float.MaxValue;
                            break;
                    }
                }
            }
            // Comparisons are strict, so values equal to min or max pass. Example: window 0.07..70
            // and value 80 returns false with text "0.070...70.000"; ToString uses the current
            // culture, so the separator may be a comma.
            if (valueToCheck > max)
            {
                arg.OutParameter = arg.Dictionary.Text("alex_sId_31", min.ToString("0.000") + "..." + max.ToString("0.000"));
                inRange = false;
            }
            if (valueToCheck < min)
            {
                arg.OutParameter = arg.Dictionary.Text("alex_sId_31", min.ToString("0.000") + "..." + max.ToString("0.000"));
                inRange = false;
            }
            return inRange;
        }

        /// <summary>
        /// True only when this AB block's AbType is 3; any other type returns false.
        /// </summary>
        [DtmFunction("Standard Stromausgang")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public bool AbCurrentModeStd(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 3)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether the "WHG" option is permitted for this output. A missing AbType or
        /// AbType 6 returns false at once. Otherwise both conditions must hold: IsWhgMst must
        /// accept the source block, and the type must be 3 or 10, or 1 with AbRelaisModeSel 1.
        /// Example: AbType 1 with AbRelaisModeSel 2 gives false even when the source block is
        /// accepted.
        /// </summary>
        [DtmFunction("WHG AB zulässig")]
        [UsedVariables("AbType,AbSourceBlock,AbCurrentModeSel")]
        [UsedFunctions("")]
        public bool AbWhgAllowed(DtmMethodArgument arg)
        {
            // Only AbType is null-checked; later reads of AbSourceBlock and AbRelaisModeSel assume
            // they exist.
            if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo) == null)
                return false;
            if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 6)
            {
                return false;
            }
            bool isAllowed = true;
            // IsWhgMst receives the source block number and the whole variable store; its refusal
            // can only clear the flag, never set it.
            if (!IsWhgMst(arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt, arg.Variables))
                isAllowed = false;
            // The switch can only turn the result false, so an earlier refusal from IsWhgMst
            // survives every case.
            switch (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt)
            {
                case 3:
                case 10:
                    break;
                case 1:
                    switch (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt)
                    {
                        case 1:
                            break;
                        default:
                            isAllowed = false;
                            break;
                    }
                    break;
                default:
                    isAllowed = false;
                    break;
            }
            return isAllowed;
        }

        /// <summary>
        /// Decides whether the AbApprovalWhg option of this output may be edited. When the option
        /// is allowed, the loop counts other AB blocks that share this block's AbSourceBlock and
        /// have AbApprovalWhg 1. With at least one such block, the option is editable. With none,
        /// it is editable only if this block's own value exists and is not 1. The last block
        /// holding the approval for a source is therefore locked. Example: outputs A and B share a
        /// source and only A has 1, so A is locked; if B also has 1, both are editable.
        /// </summary>
        [DtmFunction("Zeigt an ob WHG Option dieses Ausgangs verändert werden darf")]
        [UsedVariables("AbSourceBlock,AbApprovalWhg")]
        [UsedFunctions("")]
        public bool AbWhgEnabled(DtmMethodArgument arg)
        {
            // AbType 6 returns before AbWhgAllowed is consulted, which rejects type 6 as well.
            if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 6)
            {
                return false;
            }
            bool isEnabled = true;
            if (AbWhgAllowed(arg))
            {
                int currentSourceBlockValue = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
                int whgCount = 0;
                // Iterates every AB block; blocks lacking AbSourceBlock or AbApprovalWhg are
                // skipped, and the current block is excluded by comparing BlockNoInt with
                // arg.BlockNo.
                foreach (var block in arg.Variables.Groups["AB"].Blocks)
                {
                    var blockSourceVar = arg.Variables.GetVariable("AbSourceBlock", "AB", block.BlockNoInt);
                    if (blockSourceVar != null)
                    {
                        if (blockSourceVar.ValueInt == currentSourceBlockValue)
                        {
                            if (block.BlockNoInt != arg.BlockNo)
                            {
                                var blockWhgVar = arg.Variables.GetVariable("AbApprovalWhg", "AB", block.BlockNoInt);
                                if (blockWhgVar != null)
                                {
                                    if (blockWhgVar.ValueInt == 1)
                                    {
                                        whgCount++;
                                    }
                                }
                            }
                        }
                    }
                }
                if (whgCount == 0)
                {
                    var whgVar = arg.Variables.GetVariable("AbApprovalWhg", "AB", arg.BlockNo);
                    if (whgVar != null)
                    {
                        if (whgVar.ValueInt == 1)
                        {
                            isEnabled = false;
                        }
                        else
                        {
                            isEnabled = true;
                        }
                    }
                    else
                    {
                        // A block without its own AbApprovalWhg variable is reported as not
                        // editable.
                        isEnabled = false;
                    }
                }
                else
                {
                    isEnabled = true;
                }
            }
            else
            {
                isEnabled = false;
            }
            return isEnabled;
        }

        /// <summary>
        /// Visible for AbType 1, 3, 8, 10 and 13. ItemNoFromBlockNo maps the AB block number to an
        /// item number for the current device type, which drives the SIL exception.
        /// </summary>
        [DtmFunction("Zeigt an ob AbValueSel sichtbar ist")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public virtual bool AbValueSelVisible(DtmMethodArgument arg)
        {
            switch (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt)
            {
                case 1:
                case 3:
                case 8:
                case 10:
                case 13:
                    int itemOut = ItemNoFromBlockNo(arg.BlockNo, "AB", arg.Context.DeviceTypeId);
                    if (IsSIL(arg) && (itemOut == 3 || itemOut == 4)) return false; // no SIL Status for relays 3 and 4
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same rule as AbValueSelVisible except that AbType 10 is not in the visible set.
        /// </summary>
        [DtmFunction("Zeigt an ob AbFalseSignalFunctionSel sichtbar ist")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public virtual bool AbFalseSignalFunctionSelVisible(DtmMethodArgument arg)
        {
            switch (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt)
            {
                case 1:
                case 3:
                case 8:
                case 13:
                    int itemOut = ItemNoFromBlockNo(arg.BlockNo, "AB", arg.Context.DeviceTypeId);
                    if (IsSIL(arg) && (itemOut == 3 || itemOut == 4)) return false; // no SIL Status for relays 3 and 4
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True only for AbType 1.
        /// </summary>
        [DtmFunction("Standard Relaisausgang")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public virtual bool AbStdRelais(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 1;
        }

        /// <summary>
        /// True only for AbType 13; the rise and fall checks below build on it.
        /// </summary>
        [DtmFunction("Tendenz Relaisausgang")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public bool AbTendenceRelais(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 13;
        }

        /// <summary>
        /// Requires AbType 13 first, so AbRelaisModeSel is only read for tendency relays; mode 5
        /// means rising here, and the falling check uses 6.
        /// </summary>
        [DtmFunction("Relaisausgang Tendenz steigend")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public bool AbTendenceRelaisRise(DtmMethodArgument arg)
        {
            if (AbTendenceRelais(arg))
            {
                return arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 5;
            }
            return false;
        }

        [DtmFunction("Relaisausgang Tendenz fallsen")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public bool AbTendenceRelaisFall(DtmMethodArgument arg)
        {
            if (AbTendenceRelais(arg))
            {
                return arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 6;
            }
            return false;
        }

        /// <summary>
        /// True only for AbType 8.
        /// </summary>
        [DtmFunction("Puls Relaisausgang")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public bool AbPulseRelais(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 8;
        }

        /// <summary>
        /// True for AbType 10 or 8, the two types the probe-time and unit rules treat as pulse
        /// outputs.
        /// </summary>
        [DtmFunction("Puls Strom/Relais-ausgang")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public bool AbModePulse(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 10 || arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 8)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The mode variable checked depends on the type: AbCurrentModeSel for type 10,
        /// AbRelaisModeSel for type 8, and both must equal 13. Other types return false.
        /// </summary>
        [DtmFunction("Puls Stromausgang mit Probenahmepuls")]
        [UsedVariables("AbType,AbCurrentModeSel")]
        [UsedFunctions("")]
        public bool AbProbePulseVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 10)
            {
                if (arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt == 13)
                {
                    return true;
                }
            }

            if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 8)
            {
                if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 13)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only AbType 1 can be visible, and the SIL exclusion for items 3 and 4 also applies.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public bool RelaisOptionsVisible(DtmMethodArgument arg)
        {
            bool isVisible = false;
            if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 1)
            {
                int itemOut = ItemNoFromBlockNo(arg.BlockNo, "AB", arg.Context.DeviceTypeId);
                if (IsSIL(arg) && (itemOut == 3 || itemOut == 4)) isVisible = false; // no SIL Status for relays 3 and 4
                else
                    isVisible = true;
            }
            return isVisible;
        }

        /// <summary>
        /// Same logic as AbProbePulseVisible: type 10 with AbCurrentModeSel 13, or type 8 with
        /// AbRelaisModeSel 13.
        /// </summary>
        [DtmFunction("Puls Stromausgang mit Probenahmepuls")]
        [UsedVariables("AbType,AbCurrentModeSel")]
        [UsedFunctions("")]
        public bool AbProbePulseEnabledVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 10)
            {
                if (arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt == 13)
                {
                    return true;
                }
            }
            if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 8)
            {
                if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 13)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Post-edit rule for types 8 and 10 that keeps AbProbeTime consistent with the
        /// AbProbeTimeEnabled switch. Switching off resets the time to 0. Switching on with a
        /// stored 0 seeds 3600, and a non-zero time is kept. Every write is followed by
        /// SetOfflineChanged. Other types are left untouched.
        /// </summary>
        [DtmFunction("PostEdit: Probenahmepuls nach xx h freigeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void AbProbeTimeEnabledChanged(DtmMethodArgument arg)
        {
            switch (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt)
            {
                case 8:
                case 10:
                    if (arg.Variables.GetVariable("AbProbeTimeEnabled", "AB", arg.BlockNo).ValueInt == 0)
                    {
                        arg.Variables.GetVariable("AbProbeTime", "AB", arg.BlockNo).ValueDbl = 0;
                        arg.Variables.GetVariable("AbProbeTime", "AB", arg.BlockNo).SetOfflineChanged();
                    }
                    else
                    {
                        if (arg.Variables.GetVariable("AbProbeTime", "AB", arg.BlockNo).ValueDbl == 0)
                        {
                            arg.Variables.GetVariable("AbProbeTime", "AB", arg.BlockNo).ValueDbl = 3600;
                            arg.Variables.GetVariable("AbProbeTime", "AB", arg.BlockNo).SetOfflineChanged();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Pre-edit counterpart of AbProbeTimeEnabledChanged: derives the switch from the time, so
        /// a time of 0 gives 0 and any other value gives 1. It does nothing while AbProbeTime has
        /// status invalidModified. Unlike the post-edit rule, it does not call SetOfflineChanged.
        /// </summary>
        [DtmFunction("PreEdit: AbProbeTimeEnabled ist true wenn Probenahmezeit>0")]
        [UsedVariables("AbType,AbProbeTime,AbProbeTimeEnabled")]
        [UsedFunctions("")]
        public void SetAbProbeTimeEnabled(DtmMethodArgument arg)
        {
            switch (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt)
            {
                case 8:
                case 10:
                    if (arg.Variables.GetVariable("AbProbeTime", "AB", arg.BlockNo).Status != InstanceDataStatusTypes.invalidModified)
                    {
                        if (arg.Variables.GetVariable("AbProbeTime", "AB", arg.BlockNo).ValueDbl == 0)
                        {
                            arg.Variables.GetVariable("AbProbeTimeEnabled", "AB", arg.BlockNo).ValueInt = 0;
                        }
                        else
                        {
                            arg.Variables.GetVariable("AbProbeTimeEnabled", "AB", arg.BlockNo).ValueInt = 1;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets AbUnitSel on every AB block that BlockArrayNodeFilter accepts for FB block fbNo.
        /// Blocks missing AbUnitSel or AbType are skipped. Block numbers are parsed from the
        /// BlockNo string with int.Parse for each lookup.
        /// </summary>
        [DtmFunction("Einheiten für Ausgaenge ermitteln")]
        [UsedVariables("FbScalingUnitSel,AbType,AbUnitSel,AbValueSel")]
        [UsedFunctions("")]
        public virtual void ChangeAbUnitValue(DtmMethodArgument arg, int fbNo)
        {
            foreach (var AbBlockName in arg.Variables.Groups["AB"].Blocks)
            {
                if (BlockArrayNodeFilter(int.Parse(AbBlockName.BlockNo), "AB", "", arg.Variables, fbNo, arg.Context))
                {
                    var blockType = arg.Variables.GetVariable("AbType", "AB", int.Parse(AbBlockName.BlockNo));
                    var unit = arg.Variables.GetVariable("AbUnitSel", "AB", int.Parse(AbBlockName.BlockNo));
                    if (unit != null && blockType != null)
                    {
                        // On a SIL device, blocks "10" and "11" (compared as strings) are forced
                        // to unit 39, and continue skips the type and value rules for them.
                        if ((arg.Context.OnlineInfo.SilDevice == 1) && (AbBlockName.BlockNo == "10" || AbBlockName.BlockNo == "11"))
                        {
                            unit.ValueInt = 39;
                            continue;
                        }

                        // Pulse types 8 and 10 take the FB scaling unit through GetAbUnitCode,
                        // e.g. FbScalingUnitSel 26 becomes 112. Other types follow AbValueSel.
                        if (blockType.ValueInt == 8 || blockType.ValueInt == 10)
                        {
                            unit.ValueInt = GetAbUnitCode(arg.Variables.GetVariable("FbScalingUnitSel", "FB", fbNo).ValueInt);
                        }
                        else
                        {
                            var valueSel = arg.Variables.GetVariable("AbValueSel", "AB", int.Parse(AbBlockName.BlockNo));
                            if (valueSel != null)
                            {
                                // AbValueSel 3 copies the FB scaling unit unmapped, 1 and 2 give
                                // 57, and 4 gives 39. Any other value, or a missing AbValueSel,
                                // leaves AbUnitSel as it was.
                                switch (valueSel.ValueInt)
                                {
                                    case 3:
                                        unit.ValueInt = arg.Variables.GetVariable("FbScalingUnitSel", "FB", fbNo).ValueInt;
                                        break;
                                    case 1:
                                    case 2:
                                        unit.ValueInt = 57;
                                        break;
                                    case 4:
                                        unit.ValueInt = 39;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps an FB scaling unit code to an AB unit code by fixed groups, e.g. 235 gives 40 and
        /// 84 gives 64. Codes not listed pass through unchanged (99 stays 99). The initial 43 is
        /// overwritten in every branch.
        /// </summary>
        public int GetAbUnitCode(int fbScaleUnit)
        {
            int abUnit = 43;
            switch (fbScaleUnit)
            {
                case 19:
                case 28:
                case 29:
                case 131:
                    abUnit = 43;
                    break;
                case 15:
                case 26:
                case 27:
                case 130:
                    abUnit = 112;
                    break;
                case 16:
                case 22:
                case 23:
                case 136:
                case 235:
                    abUnit = 40;
                    break;
                case 17:
                case 24:
                case 25:
                case 138:
                    abUnit = 41;
                    break;
                case 73:
                case 74:
                case 75:
                case 76:
                    abUnit = 61;
                    break;
                case 80:
                case 81:
                case 82:
                case 83:
                    abUnit = 63;
                    break;
                case 18:
                case 30:
                case 31:
                case 137:
                    abUnit = 42;
                    break;
                case 84:
                case 85:
                case 86:
                    abUnit = 64;
                    break;
                case 87:
                case 88:
                    abUnit = 65;
                    break;
                case 77:
                case 78:
                case 79:
                    abUnit = 62;
                    break;
                case 132:
                case 133:
                case 134:
                case 135:
                    abUnit = 46;
                    break;
                default:
                    abUnit = fbScaleUnit;
                    break;
            }
            return abUnit;
        }

        /// <summary>
        /// For device type "160662", PbSourceBlock is mapped to an FB item number and back to a
        /// block number. When that round-tripped number is below 13, the option is disabled only if
        /// PbSourceBlock equals it plus 3; at 13 and above it is enabled. Example: round trip 5
        /// with PbSourceBlock 8 disables; with PbSourceBlock 5 it enables. Other device types
        /// enable it unless PbValueSel is 3.
        /// </summary>
        [DtmFunction("")]
        public bool PbDecimalPointEnabled(DtmMethodArgument arg)
        {
            if (arg.Context.DeviceTypeId == "160662")
            {
                int sourceBlockNo = arg.Variables.GetVariable("PbSourceBlock", "PB", arg.BlockNo).ValueInt;
                int sourceItemNo = BlockNoFromItemNo(ItemNoFromBlockNo(sourceBlockNo, "FB", "160662"), "FB", "", "160662");
                if (sourceItemNo < 13)
                {
                    return sourceBlockNo != (sourceItemNo + 3);
                }
                return true;
            }
            else
            {
                return arg.Variables.GetVariable("PbValueSel", "PB", arg.BlockNo).ValueInt != 3;
            }
        }

        /// <summary>
        /// Rebuilds this AB block with a different block definition when the selected current mode
        /// belongs to the other definition. AbType 3 with mode 12 or 13 is recreated from
        /// BlockDefAbStromPulse. AbType 10 with modes 33 to 36 is recreated from
        /// BlockDefAbStromStd. Both rebuilds use status defaultData. The method always returns 0.
        /// </summary>
        [DtmFunction("Erzeugt neuen Stromausgangs-AB falls Betriebsart umgeschaltet wurde")]
        [UsedVariables("AbType,AbSourceBlock,AbCurrentModeSel,AbCurrentLimitSel")]
        [UsedFunctions("ChangeAbUnitValue")]
        public virtual int NewAbCurrentMode(DtmMethodArgument arg)
        {
            int idOut = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;
            int currentMode = 0;
            // The source block is read as a string before any rebuild, so the new definition is
            // built with the same source.
            string sourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueStr;
            switch (idOut)
            {
                case 3:
                    currentMode = arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt;
                    switch (currentMode)
                    {
                        case 12:
                        case 13:
                            BlockBuilder builderCurrent = new BlockBuilder(arg.Variables, arg.ParameterList);
                            builderCurrent.CreateBlock(arg.BlockNo, new BlockDefAbStromPulse(sourceBlock), InstanceDataStatusTypes.defaultData);
                            // The mode was read before CreateBlock and is written back afterwards,
                            // so the selection the user made is what the rebuilt block holds.
                            arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt = currentMode;
                            // Units are refreshed only when the source FB block has
                            // FbScalingUnitSel, and only on this branch; the type 10 rebuild does
                            // not refresh units.
                            if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", int.Parse(sourceBlock)) != null)
                            {
                                ChangeAbUnitValue(arg, int.Parse(sourceBlock));
                            }
                            break;
                        default:
                            // Other modes for type 3 keep the block and only mark
                            // AbCurrentLimitSel as offline-changed.
                            arg.Variables.GetVariable("AbCurrentLimitSel", "AB", arg.BlockNo).SetOfflineChanged();
                            break;
                    }
                    break;
                case 10:
                    currentMode = arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt;
                    switch (currentMode)
                    {
                        case 33:
                        case 34:
                        case 35:
                        case 36:
                            BlockBuilder builderPuls = new BlockBuilder(arg.Variables, arg.ParameterList);
                            builderPuls.CreateBlock(arg.BlockNo, new BlockDefAbStromStd(sourceBlock), InstanceDataStatusTypes.defaultData);
                            arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt = currentMode;
                            break;
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// After a read, copies each relay's AbRelaisModeSel text into AbRelaisModeLocalSel, or "0"
        /// when that relay's AbType is 6. Relays run over items 1 to MaxRelaisCount, mapped to AB
        /// block numbers for the device type. Relays without AbRelaisModeSel are skipped. The
        /// method always returns true.
        /// </summary>
        [DtmFunction("Post read Methode für Betriebart Relaisausgang")]
        [UsedVariables("MaxRelaisCount,AbRelaisModeSel,AbRelaisModeLocalSel")]
        [UsedFunctions("")]
        public bool RelaisModePostRead(DtmMethodArgument arg)
        {
            // MaxRelaisCount is looked up again on every iteration.
            for (int itemOut = 1; itemOut <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; itemOut++)
            {
                int blockOut = BlockNoFromItemNo(itemOut, "AB", "relais", arg.Context.DeviceTypeId);
                var variable = arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockOut);
                if (variable != null)
                {
                    if (arg.Variables.GetVariable("AbType", "AB", blockOut).ValueInt == 6)
                    {
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", blockOut).ValueStr = "0";
                    }
                    else
                    {
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", blockOut).ValueStr = variable.ValueStr;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True only for the two device type ids listed; other pump rules call it as their first
        /// gate.
        /// </summary>
        public virtual bool PumpMonitoringAllowed(DtmMethodArgument arg)
        {
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
                return true;
            return false;
        }

        /// <summary>
        /// Only AB blocks 8 to 13 inclusive can show the band width, and only for relay modes 1, 2
        /// and 14 to 17. A missing mode variable or any other block gives false.
        /// </summary>
        [DtmFunction("Bandbreite für Schaltpunkte ist nur bei bestimmten Betriebsarten sichtbar")]
        [UsedVariables("AbRelaisModeSel")]
        public virtual bool AbBandWidthVisible(DtmMethodArgument arg)
        {
            if (arg.BlockNo >= 8 && arg.BlockNo <= 13)
            {
                var variableAbMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
                if (variableAbMode != null)
                {
                    switch (variableAbMode.ValueInt)
                    {
                        case 14:
                        case 15:
                        case 16:
                        case 17:
                        case 2:
                        case 1:
                            return true;
                        default:
                            return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Narrower than AbBandWidthVisible: it needs the device gate, blocks 8 to 11, and modes 14
        /// to 17 only.
        /// </summary>
        [DtmFunction("Pumpenumschaltfunktion mit Überwachung")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("PumpMonitoringAllowed")]
        public virtual bool PumpMonitoringVisible(DtmMethodArgument arg)
        {
            if (!PumpMonitoringAllowed(arg))
                return false;
            if (arg.BlockNo >= 8 && arg.BlockNo <= 11)
            {
                var variableAbMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
                if (variableAbMode != null)
                {
                    switch (variableAbMode.ValueInt)
                    {
                        case 14:
                        case 15:
                        case 16:
                        case 17:
                            return true;
                        default:
                            return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Requires device type "160391" together with IsCompatibleVersion("V"); both must hold.
        /// </summary>
        public virtual bool PumpWeatherAllowed(DtmMethodArgument arg)
        {
            if (arg.Context.DeviceTypeId == "160391" && IsCompatibleVersion("V", arg.Variables))
                return true;
            return false;
        }

        /// <summary>
        /// Visible for blocks 8 to 11 with relay mode 15 or 17, after the PumpWeatherAllowed gate.
        /// </summary>
        [DtmFunction("Betrieb mit Schönwetterpumpe")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public virtual bool AbPumpWeatherVisible(DtmMethodArgument arg)
        {
            if (!PumpWeatherAllowed(arg))
                return false;
            if (arg.BlockNo >= 8 && arg.BlockNo <= 11)
            {
                var variableAbMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
                if (variableAbMode != null)
                {
                    switch (variableAbMode.ValueInt)
                    {
                        case 15:
                        case 17:
                            return true;
                        default:
                            return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same block and mode selection as AbPumpWeatherVisible, but gated only by
        /// IsCompatibleVersion("V"), without the device type check.
        /// </summary>
        [DtmFunction("Betrieb mit Schönwetterpumpe")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsRelaisPumpControl(DtmMethodArgument arg)
        {
            if (!IsCompatibleVersion("V", arg.Variables))
                return false;
            if (arg.BlockNo >= 8 && arg.BlockNo <= 11)
            {
                var variableAbMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
                if (variableAbMode != null)
                {
                    switch (variableAbMode.ValueInt)
                    {
                        case 15:
                        case 17:
                            return true;
                        default:
                            return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies to the two listed device types or to IsCompatibleVersion("S"). For those, the
        /// value is visible except for AbType 8, 10 and 13. Any other device returns false.
        /// </summary>
        public virtual bool RelaisValueScaledVisible(DtmMethodArgument arg)
        {
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391" || IsCompatibleVersion("S", arg.Variables))
            {
                switch (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt)
                {
                    case 8:
                    case 10:
                    case 13:
                        return false;
                    default:
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// False when pump monitoring is not allowed on the device or the block has no
        /// AbPumpMonitoringActive; otherwise true only for the value 1.
        /// </summary>
        [DtmFunction("Pumpenumschaltfunktion eingeschaltet")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PumpMonitoringActive(DtmMethodArgument arg)
        {
            if (!PumpMonitoringAllowed(arg))
                return false;
            var isActive = arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", arg.BlockNo);
            if (isActive != null)
            {
                return isActive.ValueInt == 1;
            }
            return false;
        }

        /// <summary>
        /// When monitoring is active, the input is derived from the block number, e.g. block 9 gets
        /// AbPumpMonitoringInput 12. When it is inactive, nothing is written.
        /// </summary>
        [DtmFunction("nach Pumpenumschaltfunktion aktivieren -> Eingang setzen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void PostEditPumpMonitoring(DtmMethodArgument arg)
        {
            if (PumpMonitoringActive(arg))
            {
                arg.Variables.GetVariable("AbPumpMonitoringInput", "AB", arg.BlockNo).ValueInt = arg.BlockNo + 3;
                arg.Variables.GetVariable("AbPumpMonitoringInput", "AB", arg.BlockNo).SetOfflineChanged();
            }
        }

        /// <summary>
        /// Keeps a single weather pump among relays that share the edited relay's mode 15 or 17. It
        /// scans relay items 1 to 4. When the edited block switched AbPumpWeatherActive on, every
        /// other matching relay is cleared. In that case, if IsAbPumpWeatherGroup holds, every
        /// matching relay, the edited one included, also gets AbPumpSwitchingForce 0 and
        /// AbRelaisOperationMode 1. When it switched off, all matching relays, itself included, are
        /// set to 0. Relays in other modes are untouched.
        /// </summary>
        [DtmFunction("nur eine Pumpe kann die Schönwetterpumpe sein")]
        [UsedVariables("AbPumpWeatherActive")]
        [UsedFunctions("")]
        public virtual void PostEditPumpWeatherActive(DtmMethodArgument arg)
        {
            if (PumpWeatherAllowed(arg))
            {
                int abMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt;
                int maxRelais = 4;
                for (int itemOut = 1; itemOut <= maxRelais; itemOut++)
                {
                    int blockOut = BlockNoFromItemNo(itemOut, "AB", "relais", arg.Context.DeviceTypeId);
                    // A relay matches only if its mode is 15 or 17 and equals the edited block's
                    // mode; if the edited block has another mode, nothing matches and nothing is
                    // written.
                    if ((arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockOut).ValueInt == 15 || arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockOut).ValueInt == 17) && arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockOut).ValueInt == abMode)
                    {
                        if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo).ValueInt == 1)
                        {
                            if (blockOut != arg.BlockNo)
                            {
                                arg.Variables.GetVariable("AbPumpWeatherActive", "AB", blockOut).ValueInt = 0;
                                arg.Variables.GetVariable("AbPumpWeatherActive", "AB", blockOut).SetOfflineChanged();
                            }
                            if (IsAbPumpWeatherGroup(arg))
                            {
                                arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", blockOut).ValueInt = 0;
                                arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", blockOut).SetOfflineChanged();
                                arg.Variables.GetVariable("AbRelaisOperationMode", "AB", blockOut).ValueInt = 1;
                                arg.Variables.GetVariable("AbRelaisOperationMode", "AB", blockOut).SetOfflineChanged();
                            }
                        }
                        else
                        {
                            arg.Variables.GetVariable("AbPumpWeatherActive", "AB", blockOut).ValueInt = 0;
                            arg.Variables.GetVariable("AbPumpWeatherActive", "AB", blockOut).SetOfflineChanged();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Under IsCompatibleVersion("V"), copies the edited AbRelaisOperationMode to every relay
        /// of AbType 1 that shares the edited block's AbRelaisModeSel, the edited block included.
        /// Four relay items are scanned for the two listed device types and three otherwise.
        /// </summary>
        [DtmFunction("nur eine Pumpe kann die Schönwetterpumpe sein")]
        [UsedVariables("AbPumpWeatherActive")]
        [UsedFunctions("")]
        public virtual void PostEditAbRelaisOperationMode(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("V", arg.Variables))
            {
                int abMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt;
                int operationMode = arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).ValueInt;
                int maxRelais;
                if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
                    maxRelais = 4;
                else
                    maxRelais = 3;
                for (int itemOut = 1; itemOut <= maxRelais; itemOut++)
                {
                    int blockOut = BlockNoFromItemNo(itemOut, "AB", "relais", arg.Context.DeviceTypeId);
                    var variableType = arg.Variables.GetVariable("AbType", "AB", blockOut);
                    if (variableType.ValueInt == 1)
                    {
                        if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockOut).ValueInt == abMode)
                        {
                            arg.Variables.GetVariable("AbRelaisOperationMode", "AB", blockOut).ValueInt = operationMode;
                            arg.Variables.GetVariable("AbRelaisOperationMode", "AB", blockOut).SetOfflineChanged();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reruns unit assignment with this block's AbSourceBlock as fbNo, so every AB block the
        /// filter ties to that FB block is refreshed, not only the edited one.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void PostEditAbValueSel(DtmMethodArgument arg)
        {
            int sourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
            ChangeAbUnitValue(arg, sourceBlock);
        }
    }
}
