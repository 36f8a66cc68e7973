/*
 * Supplies device-specific behaviour on top of MetScanPrMethods for four device type IDs. It
 * decides which measuring loops are active, and it builds the item lists for the measured value,
 * diagnosis and compact displays. It also provides selection lists for parameters, reset choices
 * with their confirmation texts, and post-edit and post-read hooks that keep related variables in
 * step. Decisions branch on Context.DeviceTypeId, and IsMstActive gates the loop-building methods.
 * Post-edit hooks write into the shared InstanceVariables and flag changes with SetOfflineChanged.
 * PostEditT6xInputNo and PostReadInputNo, like PostEditSafeOperation and PostReadSafeOperation,
 * encode and decode the same value. Display value codes from DisplayValueXList are decoded by
 * GetSelectedDisplayValueForMst, and reset ids chosen in ResetAuswahl travel through
 * ResetInformationXml to ResetQuestionText.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Holds no state of its own besides two private enums, so every result is computed anew from
    /// the argument's context, variables and dictionary on each call.
    /// </summary>
    public class PlicsRadioRTFunctions : MetScanPrMethods
    {
        // Item numbers of the three inputs and the two switching outputs.
        private enum MstInputTags { EB1 = 1, EB2 = 2, EB3 = 3, AB4 = 4, AB5 = 5 }
        // Codes of the measured value kinds as MeasValueTypeText and the measured value page use them.
        private enum MeasValueSelection { SIGNAL = 0, PROZ = 1, LINPROZ = 2, SKAL = 3 }

        public PlicsRadioRTFunctions()
        {
        }

        /// <summary>
        /// liefert die BlockNo aus der Itemnummer, die im Gerät vorhanden ist
        /// </summary>
        public int BlockNoFromItemNo(int indexNo, string blockType, string blockPhys, string deviceTypeId, InstanceVariables devData)
        {
            // Only input 3 of device type 170620 is special: its block number is not fixed but is
            // the current value of Input3Selection. With Input3Selection 13, for example, the EB
            // block number is 13. Every other combination is passed to the four-argument base
            // overload, which does not take devData.
            if ((deviceTypeId == "170620") && (indexNo == (int)MstInputTags.EB3) && (blockType == "EB"))
            {
                return devData.GetVariable("Input3Selection").ValueInt;
            }
            else
                return base.BlockNoFromItemNo(indexNo, blockType, blockPhys, deviceTypeId);
        }

        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
            // Comma-separated names of the change counter variables, returned as one fixed string
            // whatever the argument is.
            return "ChangeCounterAb,ChangeCounterEb,ChangeCounterFb,ChangeCounterPb,ChangeCounterMb,ChangeCounterCb,ChangeCounterTb,ChangeCounterSb,ChangeCounterLinTable,ChangeCounterFile1,ChangeCounterFile2,ChangeCounterFile3";
        }

        public override string SgHeaderTextCol2(DtmMethodArgument arg)
        {
            return "";
        }

        /// <summary>aktuell angezeigter Wert fuer compacte Messwert-Anzeige in ImageUpdates</summary>
        public override string GetCompactMvDisplayName(DtmContext context)
        {
            // Picks the name of the compact display entry by device type. 170621 gets the online
            // variant, and every other ID, including unknown ones, gets the other one.
            if (context.DeviceTypeId == "170621")
                return "compactMsValDisplayOnline";
            else
                return "compactMsValDisplayMet";
        }

        public override bool ConfigPageVisible(DtmContext context)
        {
            return false;
        }

        #region "Funktionen fuer angezeigte Dynamikvariablen"

        [DtmFunctionAttribute("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            // Blocks must be created before any branch adds to it, because even the early return
            // for 170621 hands back this object.
            MvItemInfoList ret = new MvItemInfoList();
            ret.Blocks = new MvItemInfoListCollection();
            if (arg.Context.DeviceTypeId == "170621")
            {
                // For 170621 the list is returned empty and marked invisible, so no measured
                // values are offered for that device.
                ret.Visible = false;
                return ret;
            }
            else if (arg.Context.DeviceTypeId == "170611")
            {
                // 170611 always gets exactly one block for item 1, without asking IsMstActive.
                int indexNo = 1;
                DtmMethodArgument args = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, indexNo);
                MvItemInfoList mi;
                MvItemInfo it;


                mi = new MvItemInfoList();
                mi.Name = "MST_" + indexNo.ToString("000");
                mi.Label = "";
                mi.ItemNo = indexNo;
                it = new MvItemInfo("MW_phys", MeasValueTypeText((int)MeasValueSelection.SIGNAL, arg.Dictionary));
                mi.Items.Add(it);
                it = new MvItemInfo("MW_proz", MeasValueTypeText((int)MeasValueSelection.PROZ, arg.Dictionary));
                mi.Items.Add(it);
                it = new MvItemInfo("MW_linproz", MeasValueTypeText((int)MeasValueSelection.LINPROZ, arg.Dictionary));
                mi.Items.Add(it);
                it = new MvItemInfo("MW_skal", MeasValueTypeText((int)MeasValueSelection.SKAL, arg.Dictionary));
                mi.Items.Add(it);
                ret.Blocks.Add(mi);
            }
            else
            {
                // MaxMstCount is read again on every pass and bounds the loop inclusively. A value
                // of 0 or less yields no blocks.
                for (int indexNo = 1; indexNo <= arg.Variables.GetVariable("MaxMstCount").ValueInt; indexNo++)
                {
                    DtmMethodArgument args = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, indexNo);
                    MvItemInfoList mi;
                    MvItemInfo it;
                    if (IsMstActive(args))
                    {
                        // Items 4 and 5 can be active on 170620 but are skipped here, so only
                        // inputs 1 to 3 produce measured value blocks.
                        if (indexNo <= (int)MstInputTags.EB3)
                        {
                            mi = new MvItemInfoList();
                            mi.Name = "MST_" + indexNo.ToString("000");

                            // Only 170620 gets a per-loop label from MstLabelText; the other
                            // device types leave the label empty.
                            if (arg.Context.DeviceTypeId == "170620")
                            {
                                mi.Label = MstLabelText(indexNo, arg.Context, arg.Dictionary);
                            }
                            else
                            {
                                mi.Label = "";
                            }

                            mi.ItemNo = indexNo;
                            // Each block lists the four value kinds in the fixed order phys, proz,
                            // linproz, skal, and each caption comes from MeasValueTypeText for the
                            // matching MeasValueSelection code.
                            it = new MvItemInfo("MW_phys", MeasValueTypeText((int)MeasValueSelection.SIGNAL, arg.Dictionary));
                            mi.Items.Add(it);
                            it = new MvItemInfo("MW_proz", MeasValueTypeText((int)MeasValueSelection.PROZ, arg.Dictionary));
                            mi.Items.Add(it);
                            it = new MvItemInfo("MW_linproz", MeasValueTypeText((int)MeasValueSelection.LINPROZ, arg.Dictionary));
                            mi.Items.Add(it);
                            it = new MvItemInfo("MW_skal", MeasValueTypeText((int)MeasValueSelection.SKAL, arg.Dictionary));
                            mi.Items.Add(it);

                            ret.Blocks.Add(mi);
                        }
                    }
                }
            }

            return ret;
        }

        [DtmFunctionAttribute("Liste der Messwerte die auf der Messwert-Page angezeigt werden ")]
        [UsedVariables("")]
        public override MvItemInfoList MeasValuePageList(DtmMethodArgument arg)
        {
            // 170611 and 170621 use the single-loop layout; every other device type ID, including
            // unknown ones, falls through to the multi-input layout.
            if ((arg.Context.DeviceTypeId == "170611") || (arg.Context.DeviceTypeId == "170621"))
            {
                return MeasValuePageListR6x(arg);
            }
            else
            {
                return MeasValuePageListT6x(arg);
            }
        }

        private MvItemInfoList MeasValuePageListT6x(DtmMethodArgument arg)
        {
            MvItemInfoList ret = new MvItemInfoList();
            ret.Blocks = new MvItemInfoListCollection();

            // The summary block "All" is added first so that it sits at index 0. The loops below
            // append their summary entries through ret.Blocks[0] and depend on this order.
            MvItemInfoList mi = new MvItemInfoList();
            mi.Name = "All";
            mi.Label = arg.Dictionary.Text("jonas_sId_136");
            mi.ContentType = "All";
            ret.Blocks.Add(mi);

            for (int indexNo = 1; indexNo <= (int)MstInputTags.EB3; indexNo++)
            {
                DtmMethodArgument args = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, indexNo);

                if (IsMstActive(args))
                {
                    mi = new MvItemInfoList();
                    mi.Name = "MST_" + indexNo.ToString("000");
                    mi.Label = arg.Dictionary.Text("4342") + " " + indexNo.ToString();
                    mi.ContentType = "MeasLoop";
                    mi.ItemNo = indexNo;

                    // Uses the five-argument overload, so input 3 of 170620 resolves to the block
                    // chosen by Input3Selection.
                    int blockNo = BlockNoFromItemNo(indexNo, "EB", "", arg.Context.DeviceTypeId, arg.Variables);
                    bool isConstTag = false;
                    if ((arg.Context.DeviceTypeId == "170620") && (indexNo == (int)MstInputTags.EB3))
                    {
                        // Only input 3 of 170620 can take the Const branch. This happens when
                        // Input3Selection is 13, the same test as in DiagValuePageList and
                        // DisplayValueXList.
                        isConstTag = (arg.Variables.GetVariable("Input3Selection").ValueInt == 13);
                    }

                    if (isConstTag)
                    {
                        // In the Const case the sensor type row shows a fixed dictionary text
                        // through ValueText instead of reading a variable. The address and tag
                        // rows are left out entirely.
                        MvItemInfo miKlemmTagKonst = new MvItemInfo("EbSensorTypeText", arg.Dictionary.Text("3303"));
                        miKlemmTagKonst.ContentType = "Const";
                        miKlemmTagKonst.BlockNo = blockNo;
                        miKlemmTagKonst.BlockType = "EB";
                        
                        miKlemmTagKonst.ValueText = arg.Dictionary.Text("jonas_sId_97");
                        mi.Items.Add(miKlemmTagKonst);
                    }
                    else
                    {
                        MvItemInfo miSensTypeText = new MvItemInfo("EbSensorTypeText", arg.Dictionary.Text("3303"));
                        miSensTypeText.ContentType = "Variable";
                        miSensTypeText.BlockNo = blockNo;
                        miSensTypeText.BlockType = "EB";
                        mi.Items.Add(miSensTypeText);
                        MvItemInfo miRadioAddr = new MvItemInfo("EbSensorAddress", arg.Dictionary.Text("40"));
                        miRadioAddr.ContentType = "Variable";
                        miRadioAddr.BlockNo = blockNo;
                        miRadioAddr.BlockType = "EB";
                        mi.Items.Add(miRadioAddr);
                        MvItemInfo miRadioDeviceTag = new MvItemInfo("EbSensorTag", arg.Dictionary.Text("2902"));
                        miRadioDeviceTag.ContentType = "Variable";
                        miRadioDeviceTag.BlockNo = blockNo;
                        miRadioDeviceTag.BlockType = "EB";
                        mi.Items.Add(miRadioDeviceTag);
                    }

                    // Value items are addressed as the loop block name, a slash and the value key.
                    // For input 2 this gives, for example, MST_002/MW_phys.
                    MvItemInfo miSignal = new MvItemInfo(mi.Name + "/MW_phys", arg.Dictionary.Text("3804"));
                    mi.Items.Add(miSignal);

                    MvItemInfo miProz = new MvItemInfo(mi.Name + "/MW_proz", arg.Dictionary.Text("9"));
                    mi.Items.Add(miProz);

                    MvItemInfo miLinproz = new MvItemInfo(mi.Name + "/MW_linproz", arg.Dictionary.Text("11"));
                    mi.Items.Add(miLinproz);

                    MvItemInfo miSkal = new MvItemInfo(mi.Name + "/MW_skal", arg.Dictionary.Text("10"));
                    mi.Items.Add(miSkal);

                    // The summary row for an input points at its linearised percent value and is
                    // captioned with just the input number, such as "2".
                    MvItemInfo summaryEntry = new MvItemInfo(mi.Name + "/MW_linproz", indexNo.ToString(""));
                    ret.Blocks[0].Items.Add(summaryEntry);

                    ret.Blocks.Add(mi);
                }
            }
            if (arg.Context.DeviceTypeId == "170620")
            {
                // Only 170620 gets blocks for the switching outputs 4 and 5, and only when
                // IsMstActive reports them, which it does just for that device.
                for (int indexNo = (int)MstInputTags.AB4; indexNo <= (int)MstInputTags.AB5; indexNo++)
                {
                    DtmMethodArgument args = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, indexNo);

                    if (IsMstActive(args))
                    {
                        mi = new MvItemInfoList();
                        mi.Name = "MST_" + indexNo.ToString("000");
                        mi.Label = arg.Dictionary.Text("4342") + " " + indexNo.ToString();
                        mi.ContentType = "MeasLoop";
                        mi.ItemNo = indexNo;

                        // An output block holds a single MW_schalt item, while its summary row at
                        // 242 refers to MW_phys of the same block.
                        MvItemInfo miSignal = new MvItemInfo(mi.Name + "/MW_schalt", arg.Dictionary.Text("7315"));
                        mi.Items.Add(miSignal);

                        MvItemInfo summaryEntry = new MvItemInfo(mi.Name + "/MW_phys", indexNo.ToString(""));
                        ret.Blocks[0].Items.Add(summaryEntry);

                        ret.Blocks.Add(mi);
                    }
                }
            }

            return ret;
        }

        private MvItemInfoList MeasValuePageListR6x(DtmMethodArgument arg)
        {
            MvItemInfoList ret = new MvItemInfoList();
            ret.Blocks = new MvItemInfoListCollection();

            MvItemInfoList mi = new MvItemInfoList();
            mi.Name = "All";
            mi.Label = arg.Dictionary.Text("jonas_sId_136");
            mi.ContentType = "All";
            ret.Blocks.Add(mi);

            // The single-loop layout is fixed to item 1 and does not consult IsMstActive. The
            // nested braces only scope the locals.
            int indexNo = 1;
            {
                DtmMethodArgument args = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, indexNo);

                {
                    mi = new MvItemInfoList();
                    mi.Name = "MST_" + indexNo.ToString("000");
                    mi.Label = arg.Dictionary.Text("4342") + " " + indexNo.ToString();
                    mi.ContentType = "MeasLoop";
                    mi.ItemNo = indexNo;

                    // T6xAddress and T6xInputNo are plain variables with no block number or type,
                    // the same pair that PostReadInputNo fills in and the two PostEditT6x hooks
                    // spread to the EB blocks.
                    MvItemInfo miT6xAddress = new MvItemInfo("T6xAddress", arg.Dictionary.Text("jonas_sId_94"));
                    miT6xAddress.ContentType = "Variable";
                    mi.Items.Add(miT6xAddress);
                    MvItemInfo miT6xInputNo = new MvItemInfo("T6xInputNo", arg.Dictionary.Text("jonas_sId_95"));
                    miT6xInputNo.ContentType = "Variable";
                    mi.Items.Add(miT6xInputNo);

                    MvItemInfo miSignal = new MvItemInfo(mi.Name + "/MW_phys", arg.Dictionary.Text("3804"));
                    mi.Items.Add(miSignal);

                    MvItemInfo miProz = new MvItemInfo(mi.Name + "/MW_proz", arg.Dictionary.Text("9"));
                    mi.Items.Add(miProz);

                    MvItemInfo miLinproz = new MvItemInfo(mi.Name + "/MW_linproz", arg.Dictionary.Text("11"));
                    mi.Items.Add(miLinproz);

                    MvItemInfo miSkal = new MvItemInfo(mi.Name + "/MW_skal", arg.Dictionary.Text("10"));
                    mi.Items.Add(miSkal);

                    MvItemInfo summaryEntry = new MvItemInfo(mi.Name + "/MW_linproz", indexNo.ToString(""));
                    ret.Blocks[0].Items.Add(summaryEntry);

                    ret.Blocks.Add(mi);
                }
            }

            // Only 170611 gets the extra block named AB_002 with content type "Current"; 170621
            // ends after the loop block.
            if (arg.Context.DeviceTypeId == "170611")
            {
                MvItemInfoList mi2 = new MvItemInfoList();
                mi2.ContentType = "Current";
                mi2.Label = arg.Dictionary.Text("3502");
                mi2.Name = "AB_002";
                ret.Blocks.Add(mi2);
            }

            return ret;
        }

        public override int GetSelectedDisplayValueForMst(DtmMethodArgument arg)
        {
            int rc = (int)MeasValueSelection.LINPROZ;
            int sel = 0;

            // Switching outputs 4 and 5 return 1000 at once, a code outside MeasValueSelection,
            // and no display selection variable is read for them.
            if ((arg.BlockNo == (int)MstInputTags.AB4) || (arg.BlockNo == (int)MstInputTags.AB5))
            {
                return 1000;
            }

            // The variable name is built from the block number, so BlockNo 2 reads
            // DisplayValue2Sel. As a worked example, a stored 6 then maps to PROZ.
            InstanceVariable selVar = arg.Variables.GetVariable(string.Format("DisplayValue{0}Sel", arg.BlockNo));
            if (selVar != null)
                sel = selVar.ValueInt;

            // Codes 1..12 are the per-input display value selections of DisplayValueXList (four
            // per input), and 13 is the phys entry of input 3 with Input3Selection 13. Any other
            // value, including 0 when the DisplayValueNSel variable is missing, falls back to
            // LINPROZ.
            switch (sel)
            {
                case 3:
                case 7:
                case 11:
                case 13:
                    rc = (int)MeasValueSelection.SIGNAL;
                    break;
                case 2:
                case 6:
                case 10:
                    rc = (int)MeasValueSelection.PROZ;
                    break;
                case 1:
                case 5:
                case 9:
                    rc = (int)MeasValueSelection.LINPROZ;
                    break;
                case 4:
                case 8:
                case 12:
                    rc = (int)MeasValueSelection.SKAL;
                    break;
                default:
                    rc = (int)MeasValueSelection.LINPROZ;
                    break;
            }

            return rc;
        }

        [DtmFunctionAttribute("Liste der Diagnosewerte die auf der Diagnose-Page angezeigt werden (momentan nur für MET gültig!)")]
        [UsedVariables("")]
        public override MvItemInfoList DiagValuePageList(DtmMethodArgument arg)
        {
            MvItemInfoList ret = new MvItemInfoList();
            ret.Blocks = new MvItemInfoListCollection();

            // The first two blocks are always present: the signal value from SB_001, then device
            // status. The status, serial number and firmware rows are added to the status block
            // after it is already in the list.
            MvItemInfoList mi = new MvItemInfoList();
            mi.Name = "SB_001/SIGNAL";
            mi.Label = arg.Dictionary.Text("7306");
            mi.ContentType = "SignalValue";
            ret.Blocks.Add(mi);

            mi = new MvItemInfoList();
            mi.Name = "DeviceStatus/STATUS";
            mi.Label = arg.Dictionary.Text("3606");
            mi.ContentType = "DeviceStatus";
            ret.Blocks.Add(mi);

            MvItemInfo miDevStatus = new MvItemInfo("DeviceStatus/STATUS", arg.Dictionary.Text("3606"));
            miDevStatus.ContentType = "Status";
            mi.Items.Add(miDevStatus);
            MvItemInfo miDevSerNo = new MvItemInfo("Serialnumber", arg.Dictionary.Text("1099"));
            miDevSerNo.ContentType = "Variable";
            mi.Items.Add(miDevSerNo);
            MvItemInfo miDevFwVer = new MvItemInfo("FirmwareVersion", arg.Dictionary.Text("2223"));
            miDevFwVer.ContentType = "Variable";
            mi.Items.Add(miDevFwVer);


            // Loops over every item up to MaxMstCount. With 170621 no block is produced, because
            // IsMstActive is false for every item on that device.
            for (int indexNo = 1; indexNo <= arg.Variables.GetVariable("MaxMstCount").ValueInt; indexNo++)
            {
                DtmMethodArgument args = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, indexNo);

                if (IsMstActive(args))
                {
                    int blockNo = BlockNoFromItemNo(indexNo, "FB", "", arg.Context.DeviceTypeId);

                    mi = new MvItemInfoList();
                    mi.Name = "MST_" + indexNo.ToString("000");
                    mi.Label = arg.Dictionary.Text("jonas_sId_119", indexNo.ToString());
                    mi.ContentType = "MeasLoop";
                    mi.ItemNo = indexNo;
                    ret.Blocks.Add(mi);

                    // For 170611 a loop shows its status plus the shared T6xAddress and T6xInputNo
                    // variables, and BlockNo 0 with an empty BlockType marks them as not belonging
                    // to an EB block.
                    if (arg.Context.DeviceTypeId == "170611")
                    {
                        miDevStatus = new MvItemInfo("MST_" + indexNo.ToString("000") + "/MstSTATUS", arg.Dictionary.Text("3854"));
                        mi.Items.Add(miDevStatus);

                        miDevStatus = new MvItemInfo("T6xAddress", arg.Dictionary.Text("jonas_sId_94"));
                        miDevStatus.ContentType = "Variable";
                        miDevStatus.BlockNo = 0;
                        miDevStatus.BlockType = "";
                        mi.Items.Add(miDevStatus);
                        miDevStatus = new MvItemInfo("T6xInputNo", arg.Dictionary.Text("jonas_sId_95"));
                        miDevStatus.ContentType = "Variable";
                        miDevStatus.BlockNo = 0;
                        miDevStatus.BlockType = "";
                        mi.Items.Add(miDevStatus);

                    }

                    // 170610 and 170620 split by item number: inputs 1 to 3 get status and radio
                    // sensor rows, and items above 3 get the switching output row at 469.
                    if ((arg.Context.DeviceTypeId == "170610") || (arg.Context.DeviceTypeId == "170620"))
                    {
                        if (indexNo <= (int)MstInputTags.EB3)
                        {
                            miDevStatus = new MvItemInfo("MST_" + indexNo.ToString("000") + "/MstSTATUS", arg.Dictionary.Text("3854"));
                            mi.Items.Add(miDevStatus);

                            int blockNoRadio = BlockNoFromItemNo(indexNo, "EB", "", arg.Context.DeviceTypeId, arg.Variables);
                            bool isConstTag = false;
                            if ((arg.Context.DeviceTypeId == "170620") && (indexNo == (int)MstInputTags.EB3))
                            {
                                isConstTag = (arg.Variables.GetVariable("Input3Selection").ValueInt == 13);
                            }

                            // Mirrors the Const handling of the measured value page. Here the
                            // Const row carries no BlockNo or BlockType, while the variable rows
                            // use blockNoRadio from the five-argument overload.
                            if (isConstTag)
                            {
                                miDevStatus = new MvItemInfo("EbSensorTypeText", arg.Dictionary.Text("3303"));
                                miDevStatus.ContentType = "Const";
                                miDevStatus.ValueText = arg.Dictionary.Text("jonas_sId_97");
                                mi.Items.Add(miDevStatus);
                            }
                            else
                            {
                                miDevStatus = new MvItemInfo("EbSensorTypeText", arg.Dictionary.Text("3303"));
                                miDevStatus.ContentType = "Variable";
                                miDevStatus.BlockNo = blockNoRadio;
                                miDevStatus.BlockType = "EB";
                                mi.Items.Add(miDevStatus);
                                MvItemInfo miRadioAddr = new MvItemInfo("EbSensorAddress", arg.Dictionary.Text("40"));
                                miRadioAddr.ContentType = "Variable";
                                miRadioAddr.BlockNo = blockNoRadio;
                                miRadioAddr.BlockType = "EB";
                                mi.Items.Add(miRadioAddr);
                                MvItemInfo miRadioDeviceTag = new MvItemInfo("EbSensorTag", arg.Dictionary.Text("2902"));
                                miRadioDeviceTag.ContentType = "Variable";
                                miRadioDeviceTag.BlockNo = blockNoRadio;
                                miRadioDeviceTag.BlockType = "EB";
                                mi.Items.Add(miRadioDeviceTag);

                            }

                        }
                        else
                        {
                            // The switching output row has an empty name and a fixed ValueText, so
                            // it shows a constant text instead of a device value.
                            miDevStatus = new MvItemInfo("", arg.Dictionary.Text("7315"));
                            miDevStatus.ContentType = "Const";
                            miDevStatus.ValueText = arg.Dictionary.Text("jonas_sId_135");
                            mi.Items.Add(miDevStatus);
                        }

                    }

                }
            }

            // The statistics block is appended last for three of the four known IDs; 170621 and
            // unknown IDs get none.
            if ((arg.Context.DeviceTypeId == "170610") || (arg.Context.DeviceTypeId == "170620") || (arg.Context.DeviceTypeId == "170611"))
            {
                MvItemInfoList mi2 = new MvItemInfoList();
                mi2.Name = "Statistics";
                mi2.Label = arg.Dictionary.Text("6461");
                mi2.ContentType = "Statistics";
                ret.Blocks.Add(mi2);
            }

            return ret;
        }
        #endregion "Funktionen fuer angezeigte Dynamikvariablen"

        [DtmFunctionAttribute("Messstelle ist aktiv")]
        [UsedVariables("")]
        public override bool IsMstActive(DtmMethodArgument arg)
        {
            bool rc = false;

            // Unknown device type IDs match no case and keep rc false, so none of their loops are
            // active.
            switch (arg.Context.DeviceTypeId)
            {
                case "170610":
                case "170620":
                    // On 170610 only item 1 is active. On 170620 items 1 to 5 are all active,
                    // because isPradTMehrkanal is true just for 170620. Any item number outside 1
                    // to 5 is inactive.
                    switch (arg.BlockNo)
                    {
                        case 1:
                            rc = true;
                            break;
                        case 2:
                        case (int)MstInputTags.EB3:
                            rc = (arg.Context.DeviceTypeId == "170620");
                            break;
                        case (int)MstInputTags.AB4:
                        case (int)MstInputTags.AB5:
                            rc = (isPradTMehrkanal(arg));
                            break;
                        default:
                            break;
                    }
                    break;
                case "170611":
                case "170621":
                    // 170621 has no active loop at all. 170611 has exactly item 1.
                    if (isPradRGateway(arg))
                    {
                        rc = false;
                    }
                    else
                    {
                        rc = ((arg.BlockNo == 1));
                    }
                    break;
                default:
                    break;
            }

            return rc;
        }

        [DtmFunctionAttribute("PLICSRADIO T6x")]
        [UsedVariables("")]
        public bool isPradT6x(DtmMethodArgument arg)
        {
            // True for the two device type IDs that use the multi-input page layout, the HART scan
            // range and the extra reset choice 1000.
            return ((arg.Context.DeviceTypeId == "170610") || (arg.Context.DeviceTypeId == "170620"));

        }

        [DtmFunctionAttribute("PLICSRADIO R61 angeschlossen?")]
        [UsedVariables("")]
        public bool isPradRStandalone(DtmMethodArgument arg)
        {
            // True only for 170611; PostReadInputNo uses it to decide whether to derive the T6x
            // variables.
            if (arg.Context.DeviceTypeId == "170611")
                return true;
            return false;
        }

        [DtmFunctionAttribute("PLICSRADIO R62 angeschlossen?")]
        [UsedVariables("")]
        public bool isPradRGateway(DtmMethodArgument arg)
        {
            // True only for 170621, which IsMstActive uses to turn off every loop.
            if (arg.Context.DeviceTypeId == "170621")
                return true;
            return false;
        }

        [DtmFunctionAttribute("PLICSRADIO R62 angeschlossen?")]
        [UsedVariables("")]
        public bool isNotPradRGateway(DtmMethodArgument arg)
        {
            // Exact negation of isPradRGateway: true for every other device type ID, including
            // unknown ones.
            if (arg.Context.DeviceTypeId == "170621")
                return false;
            return true;
        }

        [DtmFunctionAttribute("PLICSRADIO T61 angeschlossen?")]
        [UsedVariables("")]
        public bool isPradTEinkanal(DtmMethodArgument arg)
        {
            // True only for 170610; nothing in this class calls it.
            if (arg.Context.DeviceTypeId == "170610")
                return true;
            return false;
        }

        [DtmFunctionAttribute("PLICSRADIO T62 angeschlossen?")]
        [UsedVariables("")]
        public bool isPradTMehrkanal(DtmMethodArgument arg)
        {
            // True only for 170620; IsMstActive uses it to enable the switching outputs 4 and 5.
            if (arg.Context.DeviceTypeId == "170620")
                return true;
            return false;
        }


        [DtmFunctionAttribute("gibt an ob eine Echtzeituhr vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool RealTimeClockAvailable(DtmMethodArgument arg)
        {
            return false;
        }





        #region "Auswahllisten"
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public override SelectionList AbFalseSignalModeList(DtmMethodArgument arg)
        {
            SelectionList items = new SelectionList();
            // The list order is the display order and the item codes are not sorted. The first
            // entry takes its caption from the dictionary, while the others show literal current
            // values.
            items.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("3572")));
            items.Items.Add(new SelctionListItem(0, "0 mA"));
            items.Items.Add(new SelctionListItem(6, "3.6 mA"));
            items.Items.Add(new SelctionListItem(10, "4 mA"));
            items.Items.Add(new SelctionListItem(11, "20 mA"));
            items.Items.Add(new SelctionListItem(5, "20.5 mA"));
            items.Items.Add(new SelctionListItem(1, "22 mA"));
            return items;
        }

        [DtmFunctionAttribute("")]
        public SelectionList ActivePassiveList(DtmMethodArgument arg)
        {
            SelectionList items = new SelectionList();
            // The option with code "0" is offered only while ApprovalEx is 0, so otherwise the
            // list holds just code "1". Codes here are strings, unlike the integer codes in the
            // other lists.
            if (arg.Variables.GetVariable("ApprovalEx").ValueInt == 0)
            {
                items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("7300")));
            }
            items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("6312")));
            return items;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("FirmwareVersion,FbSensorType,FbType")]
        public override SelectionList DisplayValueSelection(DtmMethodArgument arg)
        {
            SelectionList items = new SelectionList();
            // Offers the four value kinds under codes 10, 1, 2 and 3, using the same dictionary
            // texts that the measured value page uses for phys, proz, linproz and skal.
            items.Items.Add(new SelctionListItem(10, arg.Dictionary.Text("3804")));
            items.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("9")));
            items.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("11")));
            items.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("10")));
            return items;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public override bool HartRetryCountVisible(DtmMethodArgument arg)
        {
            // Visible only for the ServiceEbene2 user level; every other level hides the retry
            // count.
            if (arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene2)
            {
                return true;
            }
            return false;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("AbType")]
        public override SelectionList AbValueSelection(DtmMethodArgument arg)
        {
            SelectionList items = new SelectionList();
            // Only one choice is offered, linearised percent with code 2, so the output value
            // selection cannot be changed to another kind.
            items.Items.Add(new SelctionListItem((int)MeasValueSelection.LINPROZ, arg.Dictionary.Text("11")));
            return items;
        }

        [DtmFunctionAttribute("nur für R61")]
        [UsedVariables("")]
        public SelectionList EbValueSelection(DtmMethodArgument arg)
        {
            // Returns an empty list, so there is nothing to choose.
            SelectionList items = new SelectionList();
            return items;
        }
        #endregion

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public SelectionList RadioAddressList(DtmMethodArgument arg)
        {
            SelectionList items = new SelectionList();
            // Addresses 1 to 6 inclusive, the same range that GetScanRange returns for 170611 and
            // 170621.
            for (int ii = 1; ii <= 6; ii++)
                items.Items.Add(new SelctionListItem(ii, ii.ToString()));

            return items;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public void PostEditRadioAddress(DtmMethodArgument arg)
        {
            // Copies the edited address as a string into TargetAddress. Unlike the other post-edit
            // hooks, it does not call SetOfflineChanged.
            arg.Variables.GetVariable("TargetAddress").ValueStr = arg.Variables.GetVariable("RadioAddress").ValueStr;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public SelectionList RadioChannelList(DtmMethodArgument arg)
        {
            SelectionList items = new SelectionList();
            // Channels 0 to 6 inclusive, seven entries in all.
            for (int ii = 0; ii <= 6; ii++)
                items.Items.Add(new SelctionListItem(ii, ii.ToString()));
            return items;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("SafeOperation")]
        public bool RadioPinEnabled(DtmMethodArgument arg)
        {
            // Enabled only when SafeOperation is exactly 1; any other value, including 2 or more,
            // disables the PIN.
            return (arg.Variables.GetVariable("SafeOperation").ValueInt == 1);
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("SafeOperation,RadioPin")]
        public void PostEditSafeOperation(DtmMethodArgument arg)
        {

            // SafeOperation 0 stores PIN "0000" and any other value stores "9999".
            // PostReadSafeOperation reverses this by testing only for "0000".
            if (arg.Variables.GetVariable("SafeOperation").ValueInt == 0)
            {
                arg.Variables.GetVariable("RadioPin").ValueStr = "0000";
                arg.Variables.GetVariable("RadioPin").SetOfflineChanged();
            }
            else
            {
                arg.Variables.GetVariable("RadioPin").ValueStr = "9999";
                arg.Variables.GetVariable("RadioPin").SetOfflineChanged();
            }
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("RadioPin,SafeOperation")]
        public void PostReadSafeOperation(DtmMethodArgument arg)
        {
            // Any PIN other than "0000", not just "9999", is read back as SafeOperation 1, so an
            // edit followed by a read round-trips 0 to 0 and 1 to 1.
            if (arg.Variables.GetVariable("RadioPin").ValueStr == "0000")
            {
                arg.Variables.GetVariable("SafeOperation").ValueInt = 0;
            }
            else
            {
                arg.Variables.GetVariable("SafeOperation").ValueInt = 1;
            }
        }

        public override bool HardwareExchangeSupported(DtmContext context)
        {
            return true;
        }





        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public SelectionList DisplayValue1List(DtmMethodArgument arg)
        {
            // The three per-input lists differ only in the input number passed to
            // DisplayValueXList.
            return DisplayValueXList(arg, 1);
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public SelectionList DisplayValue2List(DtmMethodArgument arg)
        {
            return DisplayValueXList(arg, 2);
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public SelectionList DisplayValue3List(DtmMethodArgument arg)
        {
            return DisplayValueXList(arg, 3);
        }
        public SelectionList DisplayValueXList(DtmMethodArgument arg, int inputNo)
        {
            SelectionList items = new SelectionList();

            // Each input owns four consecutive codes. Input 2, for example, gives prozIndex 4, so
            // the list holds phys 7, proz 6, linproz 5 and skal 8, which the switch in
            // GetSelectedDisplayValueForMst maps to SIGNAL, PROZ, LINPROZ and SKAL.
            int prozIndex = (inputNo - 1) * 4;
            int physIndex = (inputNo - 1) * 4 + 3;
            if (inputNo == 3)
            {
                // For input 3 with Input3Selection 13, the phys code changes from 11 to 13. The
                // other three codes stay 10, 9 and 12.
                if (arg.Variables.GetVariable("Input3Selection").ValueInt == 13)
                {
                    physIndex = 13;
                }
            }

            // The entry order (phys, proz, linproz, skal) and the codes per input must match what
            // GetSelectedDisplayValueForMst decodes, so a change here must be checked against
            // that switch.
            items.Items.Add(new SelctionListItem(physIndex, arg.Dictionary.Text("3804")));
            items.Items.Add(new SelctionListItem(prozIndex + 2, arg.Dictionary.Text("9")));
            items.Items.Add(new SelctionListItem(prozIndex + 1, arg.Dictionary.Text("11")));
            items.Items.Add(new SelctionListItem(prozIndex + 4, arg.Dictionary.Text("10")));
            return items;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("DisplayValueType3")]
        public void PostEditDisplayValue3(DtmMethodArgument arg)
        {
            // DisplayValueType3 becomes 0 when Input3Selection is 13 and 2 otherwise. In both
            // cases it is flagged as changed offline.
            if (arg.Variables.GetVariable("Input3Selection").ValueInt == 13)
            {
                arg.Variables.GetVariable("DisplayValueType3").ValueInt = 0;
            }
            else
            {
                arg.Variables.GetVariable("DisplayValueType3").ValueInt = 2;
            }
            arg.Variables.GetVariable("DisplayValueType3").SetOfflineChanged();
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public override SelectionList DisplayView(DtmMethodArgument arg)
        {
            SelectionList items = new SelectionList();

            // Unknown device type IDs match no case and get an empty list. 170610 and 170611 share
            // the same two views.
            switch (arg.Context.DeviceTypeId)
            {
                case "170610":
                    items.Items.Add(new SelctionListItem(10006, arg.Dictionary.Text("jonas_sId_116")));
                    items.Items.Add(new SelctionListItem(10005, arg.Dictionary.Text("4342")));
                    break;
                case "170611":
                    items.Items.Add(new SelctionListItem(10006, arg.Dictionary.Text("jonas_sId_116")));
                    items.Items.Add(new SelctionListItem(10005, arg.Dictionary.Text("4342")));
                    break;
                case "170620":
                    items.Items.Add(new SelctionListItem(10008, arg.Dictionary.Text("7306")));
                    items.Items.Add(new SelctionListItem(10004, arg.Dictionary.Text("jonas_sId_117")));
                    items.Items.Add(new SelctionListItem(10020, arg.Dictionary.Text("jonas_sId_118")));
                    break;
                case "170621":
                    items.Items.Add(new SelctionListItem(10008, arg.Dictionary.Text("7306")));
                    break;
            }

            return items;
        }


        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public void PostEditT6xAddress(DtmMethodArgument arg)
        {
            // Spreads one address to EB blocks 1 to 4 and resets each block's sensor serial number
            // to 0. Every written variable is flagged as changed offline.
            var newT6xAddress = arg.Variables.GetVariable("T6xAddress").ValueInt;
            for (int input = 1; input <= 4; input++)
            {
                arg.Variables.GetVariable("EbSensorAddress", "EB", input).ValueInt = newT6xAddress;
                arg.Variables.GetVariable("EbSensorAddress", "EB", input).SetOfflineChanged();

                arg.Variables.GetVariable("EbSensorSerialnumber", "EB", input).ValueInt = 0;
                arg.Variables.GetVariable("EbSensorSerialnumber", "EB", input).SetOfflineChanged();
            }
        }


        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public void PostReadInputNo(DtmMethodArgument arg)
        {
            // Runs only for 170611, the one type that shows T6xAddress and T6xInputNo as
            // standalone variables.
            if (isPradRStandalone(arg))
            {
                var inVal = arg.Variables.GetVariable("EbValueSel", "EB", 1).ValueInt;
                // Decodes the input number from EB block 1 with integer division. EbValueSel 5
                // gives (4/4)+1 = 2, and any value from 5 to 8 gives 2. A value of 0 gives (-1)/4
                // = 0 because C# truncates toward zero, so the result is 1.
                arg.Variables.GetVariable("T6xInputNo").ValueInt = ((inVal - 1) / 4) + 1;
                // The derived value is marked as fully loaded, so it counts as read along with the
                // variable it was computed from.
                arg.Variables.GetVariable("T6xInputNo").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                // The address is taken from EB block 1 only. PostEditT6xAddress keeps blocks 1 to
                // 4 equal, so block 1 represents them all.
                arg.Variables.GetVariable("T6xAddress").ValueInt = arg.Variables.GetVariable("EbSensorAddress", "EB", 1).ValueInt;
                arg.Variables.GetVariable("T6xAddress").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public void PostEditT6xInputNo(DtmMethodArgument arg)
        {
            var newT6xInputNo = arg.Variables.GetVariable("T6xInputNo").ValueInt;
            for (int input = 1; input <= 4; input++)
            {
                // Encodes the input number into EB blocks 1 to 4 as (n-1)*4 + block. For input 3
                // this gives 9, 10, 11 and 12, and PostReadInputNo decodes 9 back to 3.
                arg.Variables.GetVariable("EbValueSel", "EB", input).ValueInt = ((newT6xInputNo - 1) * 4) + input;
                arg.Variables.GetVariable("EbValueSel", "EB", input).SetOfflineChanged();
            }
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public SelectionList T6xInputList(DtmMethodArgument arg)
        {
            SelectionList items = new SelectionList();
            // Codes 1 to 3 are the input numbers that PostEditT6xInputNo turns into EbValueSel
            // values.
            items.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("jonas_sId_53")));
            items.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("jonas_sId_55")));
            items.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("jonas_sId_54")));
            return items;
        }


        public override string GetScanRange(DtmMethodArgument arg)
        {
            // Returned as "start;end". "0;15" is kept for unknown device types and whenever either
            // HART scan variable is missing.
            string ret = "0;15";
            if ((arg.Context.DeviceTypeId == "170610") || (arg.Context.DeviceTypeId == "170620"))
            {
                InstanceVariable scanAddrStart = arg.Variables.GetVariable("HartScanAddrStart");
                InstanceVariable scanAddrEnd = arg.Variables.GetVariable("HartScanAddrEnd");
                // Both variables must exist before their string values are joined; if either is
                // missing, the default stays.
                if ((scanAddrStart != null) && (scanAddrEnd != null))
                {
                    ret = scanAddrStart.ValueStr + ";" + scanAddrEnd.ValueStr;
                }
            }
            // This check comes after the HART branch and overrides any earlier value. The ID sets
            // do not overlap, so at most one branch applies.
            if ((arg.Context.DeviceTypeId == "170611") || (arg.Context.DeviceTypeId == "170621"))
            {
                ret = "1;6";
            }

            return ret;
        }

        public override string ResetInformationXml(string resetType, DtmContext context)
        {
            // Int32.Parse throws a FormatException for a non-numeric resetType before any XML is
            // produced.
            int resetTypeEnum = System.Int32.Parse(resetType);

            // Block number 1 and selection 0 are fixed. The reset id is written unchanged into the
            // id attribute, which ResetQuestionText reads back.
            return string.Format("<reset id=\"{0}\" blockNr=\"1\" blockSel=\"0\"/>", resetType);
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public override SelectionList ResetAuswahl(DtmMethodArgument arg)
        {
            // Codes 1 and 6 are always offered. 1000 is added in between only for the two device
            // types where isPradT6x is true.
            SelectionList items = new SelectionList();
            items.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4550")));
            if (isPradT6x(arg))
            {
                items.Items.Add(new SelctionListItem(1000, arg.Dictionary.Text("7349")));
            }
            items.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("179")));
            return items;
        }

        public override string ResetQuestionText(string resetInfo, InstanceVariables devData, Text.TextProvider dictionary, DtmContext context)
        {
            XmlDocument xr = new XmlDocument();
            // Setting XmlResolver to null stops LoadXml from resolving any external DTD or entity
            // that the reset XML might reference.
            xr.XmlResolver = null;
            xr.LoadXml(resetInfo);
            // Reads back the id attribute written by ResetInformationXml. int.Parse throws if the
            // attribute is not an integer.
            int resetTypeNo = int.Parse(xr.DocumentElement.GetAttribute("id"));

            string questionText = "";
            // Each code offered by ResetAuswahl (1, 6 and 1000) has its own question text. Any
            // other id returns an empty string.
            switch (resetTypeNo)
            {
                case 1000: 
                    questionText = dictionary.Text("7366");
                    break;
                case 1:
                    questionText = dictionary.Text("6122");
                    break;
                case 6:
                    questionText = dictionary.Text("180");
                    break;
                default:
                    break;
            }

            return questionText;
        }

        public override bool CheckAutomaticUploadRequired(DtmContext context, Variables.InstanceVariables variables, XmlElement dyndata)
        {
            // An upload is requested only when dynamic data is present and its commError attribute
            // is exactly "0". A missing attribute or any other value returns false.
            if (dyndata != null)
            {
                if (dyndata.GetAttribute("commError") == "0")
                {
                    XmlElement changeCounterEbXml = dyndata.SelectSingleNode("SB_001/CHANGECOUNTER_EB") as XmlElement;
                    InstanceVariable changeCounterEbVar = variables.GetVariable("ChangeCounterEb");
                    if ((changeCounterEbXml != null) && (changeCounterEbVar != null))
                    {
                        // True only when both the CHANGECOUNTER_EB node and the ChangeCounterEb
                        // variable exist, the device's valueStr differs from the stored one, and
                        // the node's status is "0". A differing counter with a non-zero status
                        // does not trigger an upload.
                        if ((changeCounterEbXml.GetAttribute("valueStr") != changeCounterEbVar.ValueStr) && (changeCounterEbXml.GetAttribute("status") == "0"))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }


    }
}
