/*
 * Builds measuring-point blocks and enforces the WHG option on FB, EB and AB blocks, and holds the
 * visibility and enable rules exposed through DtmFunction attributes. The WHG pre-change checks
 * call checkWhgMst, checkWhgAb and resetWhgMst with a false flag, so they only report whether
 * values would change. The matching post-edit actions call the same methods with true, so the same
 * code writes the corrected values and marks each with SetOfflineChanged. checkWhgMst drives the
 * others: it checks the EB with the same number as the FB, fixes type, unit and range pairs by
 * sensor type, then flags and checks the AB numbered FB plus seven. resetWhgMst refuses to clear
 * the last flagged FB unless forced. All state is shared through arg.Variables, looked up by name,
 * block kind and block number.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetScanPrMethods :
        DtmMethodsBase
    {
        /// <summary>
        /// Recreates the FB given by arg.BlockNo, its matching EB and every PB fed by that FB, all
        /// with newState and in that order. Device types outside the five listed ids are left
        /// untouched.
        /// </summary>
        public virtual void SetMstToDefaultValues(DtmMethodArgument arg, InstanceVariables.InstanceDataStatusTypes newState)
        {
            if (arg.Context.DeviceTypeId == "160624" ||
                arg.Context.DeviceTypeId == "160391" ||
                arg.Context.DeviceTypeId == "161391" ||
                arg.Context.DeviceTypeId == "160625" ||
                arg.Context.DeviceTypeId == "160693")
            {
                int fbNo = arg.BlockNo;
                // One builder writes into arg.Variables and arg.ParameterList for every block
                // created below.
                BlockBuilder bBuilder = new BlockBuilder(arg.Variables, arg.ParameterList);
                // For device type "160625", FB 3 is built from the difference definition instead
                // of the standard one and gets no EB block (see the next condition). Text "7142"
                // is looked up with the FB number as its argument and passed to the definition.
                if (arg.Context.DeviceTypeId == "160625" && fbNo == 3)
                {
                    bBuilder.CreateBlock(fbNo, new BlockDefFbDifference(arg.Dictionary.Text("7142", fbNo.ToString())), newState);
                }
                else
                {
                    bBuilder.CreateBlock(fbNo, new BlockDefFbStandard(fbNo.ToString(), arg.Dictionary.Text("7142", fbNo.ToString())), newState);
                }
                if (arg.Context.DeviceTypeId != "160625" ||
                    fbNo != 3)
                {
                    // EB numbers match FB numbers one-to-one; checkWhgMst also passes the FB
                    // number as the EB number.
                    int ebNo = fbNo;
                    bBuilder.CreateBlock(ebNo, new BlockDefEbHart(), newState);
                }
                // Scans PB 1 through MaxPbCount, re-reading the limit on each pass; a limit of 0
                // or less creates no PB blocks.
                for (int pbNo = 1; pbNo <= arg.Variables.GetVariable("MaxPbCount").ValueInt; pbNo++)
                {
                    InstanceVariable varPb = arg.Variables.GetVariable("PbSourceBlock", "PB", pbNo);
                    // A PB with no PbSourceBlock variable is skipped. Only PBs fed by this FB are
                    // rebuilt: with fbNo 2, PB 4 with source 2 is recreated and PB 5 with source 1
                    // is not.
                    if (varPb != null)
                    {
                        if (varPb.ValueInt == fbNo)
                        {
                            bBuilder.CreateBlock(pbNo, new BlockDefPB(fbNo.ToString()), newState);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Any nonzero flag counts as set, and a missing variable counts as not set. resetWhgMst,
        /// by contrast, counts only a value of exactly 1.
        /// </summary>
        public bool IsWhgMst(int fbNo, InstanceVariables vars)
        {
            InstanceVariable var = vars.GetVariable("FbApprovalWhg", "FB", fbNo);
            if (var != null)
            {
                return var.ValueInt != 0;
            }
            return false;
        }
        /// <summary>
        /// Same rule as IsWhgMst, for AB blocks. checkWhgAb uses it as its gate, so an AB whose
        /// flag is 0 or missing is never checked or changed there.
        /// </summary>
        public bool IsWhgAB(int abNo, InstanceVariables vars)
        {
            InstanceVariable var = vars.GetVariable("AbApprovalWhg", "AB", abNo);
            if (var != null)
            {
                return var.ValueInt != 0;
            }
            return false;
        }
        /// <summary>
        /// True only when ApprovalSil is 1, the device type is "161391" and the current AB is 2, 10
        /// or 11; a missing ApprovalSil gives false.
        /// </summary>
        public bool IsSilAB(DtmMethodArgument arg)
        {
            int AbNo = arg.BlockNo;
            InstanceVariable varsil = arg.Variables.GetVariable("ApprovalSil");
            if (varsil != null)
            {
                if (varsil.ValueInt == 1 && arg.Context.DeviceTypeId == "161391" && (AbNo == 2 || AbNo == 10 || AbNo == 11))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Unlike IsSilAB, this takes the SIL state from the caller and matches only AB 10 and 11,
        /// so AB 2 is not covered.
        /// </summary>
        public bool IsSilCpuParameter(string blockType, int blockNo, bool silDevice)
        {
            if (!silDevice)
                return false;
            if (blockType == "AB")
            {
                switch (blockNo)
                {
                    case 10:
                    case 11:
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Walks relay items 1 to 4, mapping each to its AB number through BlockNoFromItemNo.
        /// Returns true at the first relay whose mode is 15 or 17 and whose AbPumpWeatherActive is
        /// 1, and false when PumpWeatherAllowed rejects the argument.
        /// </summary>
        public bool IsAbPumpWeatherActive(DtmMethodArgument arg)
        {
            if (PumpWeatherAllowed(arg))
            {
                int maxRelais = 4;
                for (int itemNo = 1; itemNo <= maxRelais; itemNo++)
                {
                    int relaisNo = BlockNoFromItemNo(itemNo, "AB", "relais", arg.Context.DeviceTypeId);
                    // A relay without an AbPumpWeatherActive variable is skipped before its mode
                    // is read.
                    if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", relaisNo) == null)
                        continue;
                    if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", relaisNo).ValueInt == 15/* pGroup */ ||
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", relaisNo).ValueInt == 17/* pWeather */)
                    {
                        if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", relaisNo).ValueInt == 1) // active
                            return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Like IsAbPumpWeatherActive, but only relays whose mode equals the current AB's own mode
        /// count. Example: the current AB has mode 17 and another relay has mode 17 and is active,
        /// giving true; an active relay with mode 15 is ignored. If the current mode is neither 15
        /// nor 17, nothing can match and the result is false.
        /// </summary>
        public virtual bool IsAbPumpWeatherGroup(DtmMethodArgument arg)
        {
            if (PumpWeatherAllowed(arg))
            {
                // The current block's mode is read once, before the loop, and used as the group
                // key.
                int thisGroupNo = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt;
                int maxRelais = 4;
                for (int itemNo = 1; itemNo <= maxRelais; itemNo++)
                {
                    int relaisNo = BlockNoFromItemNo(itemNo, "AB", "relais", arg.Context.DeviceTypeId);
                    if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", relaisNo) == null)
                        continue;
                    if ((arg.Variables.GetVariable("AbRelaisModeSel", "AB", relaisNo).ValueInt == 15/* pGroup */ ||
                         arg.Variables.GetVariable("AbRelaisModeSel", "AB", relaisNo).ValueInt == 17/* pWeather */) &&
                         arg.Variables.GetVariable("AbRelaisModeSel", "AB", relaisNo).ValueInt == thisGroupNo)
                    {
                        if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", relaisNo).ValueInt == 1) // active
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Switching the device option to "0" is accepted at once. Otherwise FB 1 is checked in
        /// report-only mode, nothing is written, and the user is asked with text "3404"; only OK
        /// lets the change through.
        /// </summary>
        [DtmFunction("PreChangeAction für WHG Option des ganzen Gerätes"), UsedVariables("ApprovalWhg"), UsedFunctions("")]
        public bool CheckDeviceWhgChange(DtmMethodArgument arg)
        {
            if (arg.ValueToCheck == "0")
                return true;

            bool setWhgType = true;
            // With the false flag, checkWhgMst only compares values; SetDeviceWhg applies the
            // corrections after the edit.
            setWhgType &= checkWhgMst(1/*FB-1*/, false, arg);

            VvoMessageBox.VvoDialogResult result = VvoMessageBox.VvoDialogResult.OK;
            // In this branch the question is shown whether or not the check found differences.
            result = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3404"), VvoMessageBox.VvoMessageBoxButtons.OKCancel);
            if (result == VvoMessageBox.VvoDialogResult.OK)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Post-edit counterpart of CheckDeviceWhgChange. For "0", each FB from 1 to MaxMstCount is
        /// forced off, with resetWhg true bypassing the last-flag rule, and each call also clears
        /// every AB flag. Otherwise FB 1 is brought into the required state and flagged.
        /// </summary>
        [DtmFunction("PostEditAction für WHG Option des ganzen Gerätes"), UsedVariables("ApprovalWhg"), UsedFunctions("")]
        public void SetDeviceWhg(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ApprovalWhg").ValueStr == "0")
            {
                for (int fbNo = 1; fbNo <= arg.Variables.GetVariable("MaxMstCount").ValueInt; fbNo++)
                {
                    resetWhgMst(fbNo, true, arg);
                }
            }
            else
            {
                // Only FB 1 is configured when the device option is switched on; other FBs keep
                // their current flags.
                checkWhgMst(1 /*FB-1*/, true, arg);
            }
        }
        /// <summary>
        /// Switching off fails with message "6419" when it would leave no flagged FB. Switching on
        /// runs the check in report-only mode and asks with "3404" only when some value would
        /// change, so a conforming block is accepted without a dialog.
        /// </summary>
        [DtmFunction("PreChangeAction für WHG Option einer Messstelle ändern"), UsedVariables("ApprovalWhg"), UsedFunctions("")]
        public bool CheckFbWhgChange(DtmMethodArgument arg)
        {
            bool setWhgType = true;
            if (arg.ValueToCheck == "0")
            {
                // When resetWhgMst returns true here, it has already cleared this FB's flag and
                // all AB flags, even though this is the pre-change step.
                setWhgType = resetWhgMst(arg.BlockNo, false, arg);
                if (!setWhgType)
                {
                    arg.Context.VvoFdtExclamationBox(arg.Dictionary.Text("6419"));
                    return false;
                }
                return true;
            }
            else
            {
                setWhgType &= checkWhgMst(arg.BlockNo, false, arg);

                // The result starts as OK, so a check that finds no differences returns true
                // without showing a dialog.
                VvoMessageBox.VvoDialogResult result = VvoMessageBox.VvoDialogResult.OK;
                if (!setWhgType)
                {
                    result = arg.Context.VvoFdtQuestionBox(
                        arg.Dictionary.Text("3404"), VvoMessageBox.VvoMessageBoxButtons.OKCancel);
                }
                return result == VvoMessageBox.VvoDialogResult.OK;
            }
        }
        /// <summary>
        /// The value now stored in FbApprovalWhg decides the path. "0" forces a reset; anything
        /// else applies the WHG settings to this FB, its EB and the AB at FB number plus seven.
        /// </summary>
        [DtmFunction("PostEditAction für WHG Option einer Messstelle ändern"), UsedVariables("ApprovalWhg"), UsedFunctions("")]
        public void ChangeFbWhg(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("FbApprovalWhg", "FB", arg.BlockNo).ValueStr == "0")
            {
                resetWhgMst(arg.BlockNo, true, arg);
            }
            else
            {
                checkWhgMst(arg.BlockNo, true, arg);
            }
        }
        /// <summary>
        /// Re-applies the AB rules in write mode, using the AB's own AbSourceBlock as the source,
        /// so the source-link check inside checkWhgAb always matches. An AB whose flag is not set
        /// is left alone.
        /// </summary>
        [DtmFunction("PostEditAction für WHG Option einer Messstelle ändern"), UsedVariables("ApprovalWhg"), UsedFunctions("")]
        public void ChangeAbWhg(DtmMethodArgument arg)
        {
            //Links zum jeweiligen FB-Block
            int sourceFb = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
            checkWhgAb(arg.BlockNo, sourceFb, true, arg);
        }

        /// <summary>
        /// Checks one FB and, with setWhg true, also corrects every setting it needs for WHG.
        /// Returns false if any setting differed, even when it was corrected, so callers can tell
        /// whether anything changed. Example: FB 2 with sensor type 1 and FbType 5 gives false; in
        /// write mode FbType becomes 3 and FbUnitSel becomes 7.
        /// </summary>
        private bool checkWhgMst(int fbNo, bool setWhg, DtmMethodArgument arg)
        {
            bool result = true;
            // Check EB-Block
            result &= checkWhgEb(fbNo, setWhg, arg);

            // Each sensor type permits certain FbType values, and a mismatch forces a fixed type
            // and unit pair. Sensor types 2, 7, 8, 9 and any unlisted value are not constrained.
            switch (arg.Variables.GetVariable("FbSensorType", "FB", fbNo).ValueInt)
            {
                case 3: //Pulse Density
                case 4: //Sigma-Delta
                case 5: //Periodendauer
                    if (arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt != 2)//Density
                    {
                        result = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt = 2;//Density
                            arg.Variables.GetVariable("FbType", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).ValueInt = 45;//kg/m³
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).SetOfflineChanged();
                        }
                    }
                    break;
                // Type 14 also switches the sensor type to 5. The second switch re-reads it, but 5
                // and 14 share a case there, so the same range rule applies.
                case 14: //Hart Dichte
                    if (arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt != 2)//Density
                    {
                        result = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt = 2;//Density
                            arg.Variables.GetVariable("FbType", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).ValueInt = 45;//kg/m³
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbSensorType", "FB", fbNo).ValueInt = 5;//Periodendauer
                            arg.Variables.GetVariable("FbSensorType", "FB", fbNo).SetOfflineChanged();
                        }
                    }
                    break;
                // Both Density (2) and Distance (3) are accepted here, but a correction always
                // picks Distance with unit 7.
                case 1://4-20mA
                    if (arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt != 2 &&
                        arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt != 3)//Density, Distance
                    {
                        result = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt = 3;//Distance
                            arg.Variables.GetVariable("FbType", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).ValueInt = 7;//Meter
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).SetOfflineChanged();
                        }
                    }
                    break;
                case 6: //Wägezelle
                    if (arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt != 2)//Density
                    {
                        result = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt = 2;//Density
                            arg.Variables.GetVariable("FbType", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).ValueInt = 153;//mm (nur technische Einheiten)
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).SetOfflineChanged();
                        }
                    }
                    break;
                // Also accepts 2 or 3, but a correction picks Density with unit 39.
                case 10: //Volumenstrom
                    if (arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt != 2 &&
                        arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt != 3)//Density, Distance
                    {
                        result = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("FbType", "FB", fbNo).ValueInt = 2;//Density
                            arg.Variables.GetVariable("FbType", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).ValueInt = 39;
                            arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).SetOfflineChanged();
                        }
                    }
                    break;
                case 2://Pulsbreite
                case 7://Frequenz
                case 8://Volumen
                case 9://Gewicht
                default:
                    break;
            }
            // The percent range needs max above min. Equal values also fail and are replaced by 0
            // to 100.
            if (arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", fbNo).ValueDbl <=
                arg.Variables.GetVariable("FbAdjustMinPercent", "FB", fbNo).ValueDbl)
            {
                result = false;
                if (setWhg)
                {
                    arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", fbNo).ValueDbl = 100;
                    arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", fbNo).SetOfflineChanged();
                    arg.Variables.GetVariable("FbAdjustMinPercent", "FB", fbNo).ValueDbl = 0;
                    arg.Variables.GetVariable("FbAdjustMinPercent", "FB", fbNo).SetOfflineChanged();
                }
            }
            // The sensor type is read again, so a change written by the first switch in write mode
            // is seen here.
            switch (arg.Variables.GetVariable("FbSensorType", "FB", fbNo).ValueInt)
            {
                case 3: //Pulse Density
                case 4: //Sigma-Delta
                case 5: //Periodendauer
                case 14://Hart dichten
                    // For these sensor types the physical maximum must be below the minimum;
                    // otherwise the two are swapped. Example: min 500 and max 1000 become min 1000
                    // and max 500.
                    if (arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).ValueDbl >=
                        arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).ValueDbl)
                    {
                        result = false;
                        if (setWhg)
                        {
                            double minValue = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).ValueDbl;
                            double maxValue = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).ValueDbl;
                            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).ValueDbl = maxValue;
                            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).ValueDbl = minValue;
                            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).SetOfflineChanged();
                        }
                    }
                    break;
                case 1://4-20mA
                case 6://Wägezelle
                case 10://Volumenstrom
                    // For these sensor types the physical maximum must be above the minimum;
                    // otherwise the two are swapped. Example: min 20 and max 4 become min 4 and
                    // max 20.
                    if (arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).ValueDbl <=
                        arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).ValueDbl)
                    {
                        result = false;
                        if (setWhg)
                        {
                            double minValue = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).ValueDbl;
                            double maxValue = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).ValueDbl;
                            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).ValueDbl = maxValue;
                            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).ValueDbl = minValue;
                            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbNo).SetOfflineChanged();
                            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbNo).SetOfflineChanged();
                        }
                    }
                    break;
                case 2://Pulsbreite
                case 7://Frequenz
                case 8://Volumen
                case 9://Gewicht
                default:
                    break;
            }
            // Check AB-Block
            int abNo = fbNo + 7;
            // The AB is the FB number plus seven, so FB 1 uses AB 8. In write mode the AB is
            // linked and flagged before checkWhgAb runs, because checkWhgAb skips any unflagged
            // AB. In report mode an unflagged AB is skipped and counts as passing.
            if (setWhg)
            {
                arg.Variables.GetVariable("AbSourceBlock", "AB", abNo).ValueInt = fbNo;
                arg.Variables.GetVariable("AbSourceBlock", "AB", abNo).SetOfflineChanged();
                arg.Variables.GetVariable("AbApprovalWhg", "AB", abNo).ValueInt = 1;
                arg.Variables.GetVariable("AbApprovalWhg", "AB", abNo).SetOfflineChanged();
            }
            result &= checkWhgAb(abNo, fbNo, setWhg, arg);

            // The FB flag is set last, after its EB and AB have been written.
            if (setWhg)
            {
                arg.Variables.GetVariable("FbApprovalWhg", "FB", fbNo).ValueInt = 1;
                arg.Variables.GetVariable("FbApprovalWhg", "FB", fbNo).SetOfflineChanged();
            }
            return result;
        }

        /// <summary>
        /// The EB value selection must be 9 when the EB sensor type is 14 and 0 for any other
        /// sensor type. An EB without an EbValueSel variable passes unchanged.
        /// </summary>
        private bool checkWhgEb(int ebNo, bool setWhg, DtmMethodArgument arg)
        {
            bool result = true;
            InstanceVariable var = null;
            //Parameter "Variabelbelegung"
            var = arg.Variables.GetVariable("EbValueSel", "EB", ebNo);
            if (var != null)
            {
                if (arg.Variables.GetVariable("EbSensorTypeSel", "EB", ebNo).ValueInt == 14)//HART-Dichte
                {
                    if (var.ValueInt != 9)
                    {
                        result = false;
                        if (setWhg)
                        {
                            var.ValueInt = 9;
                            var.SetOfflineChanged();
                        }
                    }
                }
                else
                {
                    if (var.ValueInt != 0)
                    {
                        result = false;
                        if (setWhg)
                        {
                            var.ValueInt = 0;
                            var.SetOfflineChanged();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true at once for an unflagged AB. Returns false, without writing anything, for
        /// any AB type other than 1, 3, 8, 10 and 13.
        /// </summary>
        private bool checkWhgAb(int abNo, int sourceFb, bool setWhg, DtmMethodArgument arg)
        {
            if (!IsWhgAB(abNo, arg.Variables)) //AB is not used for WHG
                return true;
            bool result = true;

            // A wrong source link is reported and, in write mode, pointed at sourceFb.
            if (arg.Variables.GetVariable("AbSourceBlock", "AB", abNo).ValueInt != sourceFb)
            {
                result = false;
                if (setWhg)
                {
                    arg.Variables.GetVariable("AbSourceBlock", "AB", abNo).ValueInt = sourceFb;
                    arg.Variables.GetVariable("AbSourceBlock", "AB", abNo).SetOfflineChanged();
                }
            }

            switch (arg.Variables.GetVariable("AbType", "AB", abNo).ValueInt)
            {
                case 1://Relais GrenzwertSchalter
                case 3://Strom
                    break;
                // Types 10, 8 and 13 always fail. In write mode the AB is rebuilt from a
                // current-output or a standard relay definition bound to sourceFb, with state
                // validModified.
                case 10: //Impuls
                    result = false;
                    if (setWhg)
                    {
                        BlockBuilder bBuilder = new BlockBuilder(arg.Variables, arg.ParameterList);
                        bBuilder.CreateBlock(abNo, new BlockDefAbStromStd(sourceFb.ToString()), InstanceVariables.InstanceDataStatusTypes.validModified);
                    }
                    break;
                case 8: //Relais Füllstand S1
                case 13://Relais Füllstand S2
                    result = false;
                    if (setWhg)
                    {
                        BlockBuilder bBuilder = new BlockBuilder(arg.Variables, arg.ParameterList);
                        bBuilder.CreateBlock(abNo, new BlockDefAbStandardRelais(sourceFb.ToString()), InstanceVariables.InstanceDataStatusTypes.validModified);
                    }
                    break;
                default:
                    // Block weder Relais noch Stromausgang
                    return false;
            }

            // AbType is read again so a block rebuilt above is judged by its new type. In report
            // mode a type 10, 8 or 13 block reaches the default case and returns false, which also
            // skips setting the flag.
            switch (arg.Variables.GetVariable("AbType", "AB", abNo).ValueInt)
            {
                // A current output needs value selection 1, range 33 or 34, and error signal 1. A
                // wrong range is corrected to 33, never to 34.
                case 3://Strom
                    //Parameter "Variabelbelegung"
                    if (arg.Variables.GetVariable("AbValueSel", "AB", abNo).ValueInt != 1)//Skaliert%
                    {
                        result = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("AbValueSel", "AB", abNo).ValueInt = 1;//Skaliert%
                            arg.Variables.GetVariable("AbValueSel", "AB", abNo).SetOfflineChanged();
                        }
                    }
                    //Parameter "Strombereich"
                    if (arg.Variables.GetVariable("AbCurrentModeSel", "AB", abNo).ValueInt != 33 &&//4-20mA --> 3-21mA Namur
                        arg.Variables.GetVariable("AbCurrentModeSel", "AB", abNo).ValueInt != 34)//20-4mA --> 21-3mA Namur
                    {
                        result = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("AbCurrentModeSel", "AB", abNo).ValueInt = 33;//4-20mA ergibt 3-21mA Namurausgangstrom
                            arg.Variables.GetVariable("AbCurrentModeSel", "AB", abNo).SetOfflineChanged();
                        }
                    }
                    //Parameter "Fehlersignal"
                    if (arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abNo).ValueInt != 1)//nach NAMUR
                    {
                        result = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abNo).ValueInt = 1;//nach NAMUR
                            arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abNo).SetOfflineChanged();
                        }
                    }
                    break;
                // A limit-switch relay needs value selection 1, relay mode 1 and error signal 0.
                case 1://Relais als Grenzwertschalter
                    if (arg.Variables.GetVariable("AbValueSel", "AB", abNo).ValueInt != 1)//Grenzschalter
                    {
                        result = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("AbValueSel", "AB", abNo).ValueInt = 1;//Grenzschalter
                            arg.Variables.GetVariable("AbValueSel", "AB", abNo).SetOfflineChanged();
                        }
                    }
                    //Parameter "Relaisbetriebsart"
                    if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", abNo).ValueInt != 1)//Schließeranschußverhalten
                    {
                        result = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("AbRelaisModeSel", "AB", abNo).ValueInt = 1;//Schließeranschußverhalten
                            arg.Variables.GetVariable("AbRelaisModeSel", "AB", abNo).SetOfflineChanged();
                        }
                    }
                    //Parameter "Fehlersignal"
                    if (arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abNo).ValueInt != 0)//keines
                    {
                        result = false;
                        if (setWhg)
                        {
                            arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abNo).ValueInt = 0;//keines
                            arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", abNo).SetOfflineChanged();
                        }
                    }
                    break;
                default:
                    return false;
            }
            // Only types 1 and 3 reach this point, so only they get their flag set here.
            if (setWhg)
            {
                arg.Variables.GetVariable("AbApprovalWhg", "AB", abNo).ValueInt = 1;
                arg.Variables.GetVariable("AbApprovalWhg", "AB", abNo).SetOfflineChanged();
            }
            return result;
        }

        /// <summary>
        /// Clears one FB's flag and every AB flag that equals 1. Without resetWhg it refuses when
        /// exactly one FB is flagged, returning false and writing nothing. With resetWhg the values
        /// are cleared anyway, but the return value still reports the count rule.
        /// </summary>
        private bool resetWhgMst(int fbNo, bool resetWhg, DtmMethodArgument arg)
        {
            bool result = true;
            // resetWhg: kein Check, nur ein- oder ausschalten

            //prüfen, ob es genau einen WHG MST gibt
            int whgCount = 0;
            // Counts FBs from 1 to MaxMstCount whose flag is exactly 1, ignoring missing
            // variables. Example: flags 1, 0, 1 give a count of 2 and the reset is allowed; flags
            // 1, 0, 0 give 1 and it is refused.
            for (int fb = 1; fb <= arg.Variables.GetVariable("MaxMstCount").ValueInt; fb++)
            {
                InstanceVariable var = arg.Variables.GetVariable("FbApprovalWhg", "FB", fb);
                if (var != null)
                {
                    if (var.ValueInt == 1)
                    {
                        whgCount++;
                    }
                }
            }
            // Es muss immer genau ein WHG-Block vorhanden sein!
            if (whgCount == 1)
            {
                result = false;
            }

            // The non-short-circuit | on bools gives the same result as || here.
            if (resetWhg | result)
            {
                //FB-Block rücksetzen
                if (arg.Variables.GetVariable("FbApprovalWhg", "FB", fbNo).ValueInt != 0)
                {
                    arg.Variables.GetVariable("FbApprovalWhg", "FB", fbNo).ValueInt = 0;
                    arg.Variables.GetVariable("FbApprovalWhg", "FB", fbNo).SetOfflineChanged();
                }
                //alle AB rücksetzen
                for (int ab = 1; ab <= arg.Variables.GetVariable("MaxAbCount").ValueInt; ab++)
                {
                    // Every AB up to MaxAbCount is cleared, not only the AB linked to fbNo.
                    InstanceVariable var = arg.Variables.GetVariable("AbApprovalWhg", "AB", ab);
                    if (var != null)
                    {
                        if (var.ValueInt == 1)
                        {
                            var.ValueInt = 0;
                            var.SetOfflineChanged();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Visible only when the device option is 1 and IsNotFbDifference holds.
        /// </summary>
        [DtmFunction("WHG Option der Messstelle anzeigen"), UsedVariables("ApprovalWhg"), UsedFunctions("")]
        public bool FbWhgVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                if (IsNotFbDifference(arg))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Flow measurement is offered only when the device option's string value is "0".
        /// </summary>
        [DtmFunction(""), UsedVariables("ApprovalWhg"), UsedFunctions("")]
        public bool FlowMeasurementAllowed(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ApprovalWhg").ValueStr == "0") // not whg
                return true;
            return false;
        }

        /// <summary>
        /// Interface measurement also needs IsCompatibleVersion to accept "C" for the stored
        /// variables.
        /// </summary>
        [DtmFunction(""), UsedVariables("ApprovalWhg,FirmwareVersion"), UsedFunctions("")]
        public bool InterfaceMeasurementAllowed(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ApprovalWhg").ValueStr == "0" && // not whg
                IsCompatibleVersion("C", arg.Variables))
                return true;
            return false;
        }

        /// <summary>
        /// Difference blocks and other blocks use separate rules. A difference block needs
        /// ApplicationSel other than 3, sensor type 1 on FB 1 and FbValueSel 0 on this block. Any
        /// other block needs its own sensor type 1 and FbType 2 or 8.
        /// </summary>
        [DtmFunction(""), UsedVariables("FbSensorType,FbType"), UsedFunctions("")]
        public virtual bool FbDensityVisible(DtmMethodArgument arg)
        {
            if (IsFbDifference(arg))
            {
                if (arg.Variables.GetVariable("ApplicationSel").ValueInt != 3) // not knick
                {
                    // This reads FB 1's sensor type, not the type of the block in arg.BlockNo.
                    if (arg.Variables.GetVariable("FbSensorType", "FB", 1).ValueInt == 1) // at first block: if mode 4..20mA
                    {
                        if (arg.Variables.GetVariable("FbValueSel", "FB", arg.BlockNo).ValueInt == 0) // mass flow
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == 1) // if mode 4..20mA
                {
                    if (arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt == 2 ||// density
                        arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt == 8)// active pulse
                    {
                        return true; 
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Enabled only when visible and the unit is 44, 45, 48 or 49; 45 is the unit checkWhgMst
        /// writes for Density.
        /// </summary>
        [DtmFunction(""), UsedVariables("FbSensorType,FbType,FbUnitSel"), UsedFunctions("")]
        public virtual bool FbDensityEnabled(DtmMethodArgument arg)
        {
            if (FbDensityVisible(arg))
            {
                switch (arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt)
                {
                    case 44:
                    case 45:
                    case 48:
                    case 49:
                        return true;
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Follows the same block's FbTotalizerEnabled, which must be exactly 1.
        /// </summary>
        [DtmFunction("Summenzähler 2 nur aktivierbar, wenn S1 aktiviert ist"), UsedVariables("FbTotalizerEnabled"), UsedFunctions("")]
        public bool Totalizer2Enabled(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", arg.BlockNo).ValueInt == 1)
                return true;
            else
                return false;
        }

        [DtmFunction(""), UsedVariables("FbType"), UsedFunctions("")]
        public bool FbDkVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt == 5)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For three device types, unit selection is hidden when the sensor type is 10. For other
        /// device types, or when the variable is missing, it stays visible.
        /// </summary>
        [DtmFunction(""), UsedVariables("FbSensorType"), UsedFunctions("")]
        public bool FbUnitSelectionVisible(DtmMethodArgument arg)
        {
            if (arg.Context.DeviceTypeId == "160391" ||
                arg.Context.DeviceTypeId == "161391" ||
                arg.Context.DeviceTypeId == "160624")
            {
                InstanceVariable varMessmode = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo);
                if (varMessmode != null)
                {

                    if (varMessmode.ValueInt == 10) // Volumenstrom (Linearization Curve)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Runs the AB unit update, then the device-specific and totalizer follow-ups, and always
        /// returns true.
        /// </summary>
        [DtmFunction("nach Umschalten der Skalierungseinheit müssen div. Werte neu gesetzt werden"), UsedVariables("FbScalingUnitSel,FbValueSel,FbUnitSel,FbTotalizerUnitSel,FbTotalizerPulseFactor"), UsedFunctions("")]
        public virtual bool ChangeSkalUnit(DtmMethodArgument arg)
        {
            // The scaling unit is captured before ChangeAbUnitValue runs and is passed to
            // ChangeTotalizerUnit for both totalizers.
            int oldUnit = arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt;

            ChangeAbUnitValue(arg, arg.BlockNo);

            // For "160625", if FB 1 and FB 2 use different scaling units, FB 3's Density selection
            // (3) is replaced by 1 with unit 57.
            if (arg.Context.DeviceTypeId == "160625") // 726-II
            {
                if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", 1).ValueInt !=
                    arg.Variables.GetVariable("FbScalingUnitSel", "FB", 2).ValueInt)
                {
                    if (arg.Variables.GetVariable("FbValueSel", "FB", 3).ValueInt == 3) // Density
                    {
                        arg.Variables.GetVariable("FbValueSel", "FB", 3).ValueInt = 1;
                        arg.Variables.GetVariable("FbValueSel", "FB", 3).SetOfflineChanged();
                        arg.Variables.GetVariable("FbUnitSel", "FB", 3).ValueInt = 57;
                        arg.Variables.GetVariable("FbUnitSel", "FB", 3).SetOfflineChanged();
                    }
                }
            }

            // Each totalizer is updated only when its version check passes and ChangeTotalizerUnit
            // returns non-zero; a zero result leaves the unit and pulse factor untouched. A new
            // unit resets the pulse factor string to "1".
            if (FbTotalizerVisible(arg))
            {
                if (IsCompatibleVersion("O", arg.Variables))
                {
                    InstanceVariable varMeasVariable1 = arg.Variables.GetVariable("FbTotalizerUnitSel", "FB", arg.BlockNo);
                    int result1 = ChangeTotalizerUnit(oldUnit);
                    if (result1 != 0)
                    {
                        varMeasVariable1.ValueInt = result1;
                        varMeasVariable1.SetOfflineChanged();
                        arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).ValueStr = "1";
                        arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
                    }
                }
                if (IsCompatibleVersion("V", arg.Variables))
                {
                    InstanceVariable varMeasVariable2 = arg.Variables.GetVariable("FbTotalizer2UnitSel", "FB", arg.BlockNo);
                    int result2 = ChangeTotalizerUnit(oldUnit);
                    if (result2 != 0)
                    {
                        varMeasVariable2.ValueInt = result2;
                        varMeasVariable2.SetOfflineChanged();
                        arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).ValueStr = "1";
                        arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
                    }
                }

            }
            return true;
        }
    }
}
