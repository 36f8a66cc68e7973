/*
 * Builds the lists a device-type method library hands to its user interface: selectable
 * measured-value types, the blocks and items of the measured-value, diagnosis and trend pages, and
 * the display strings and visibility flags behind single fields. Almost everything is derived from
 * instance variables read through arg.Variables, either device-wide or for one block given as type
 * ("EB", "FB", "MB") plus number. Measurement loops run from 1 to MaxMstCount, and the page
 * builders keep only loops for which IsMstActive is true. A measured value is shown only when its
 * EbValueSel_n variable for that loop is not 255, and the list builders and the IsFbMw…Visible
 * predicates apply this same test. Network strings come from bit tests on GsmState or from
 * '/'-separated statistic strings, and they fall back to "---" when the data is not fully loaded.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class Plicsmobile2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Offers the measured-value types available for loop mstNo, each item keyed by its type
        /// constant and labelled through MeasValueTypeText. Only EbValueSel_0 decides on the first
        /// four types together, while the PV, SV, TV and QV types each have their own selector.
        /// </summary>
        public SelectionList MbValueSelListForVis(DtmMethodArgument arg, int mstNo)
        {
            // Type codes shared with MeasValueTypeText; MeasValueList and MeasValuePageList pass
            // the same numbers as literals (10, 1, 2, 3, 11, 12, 13, 14), so both places must
            // change together.
            int constPhysMeasValue = 10;
            int constPercMeasValue = 1;
            int constLinPercMeasValue = 2;
            int constSclLevelLevelMeasValue = 3;
            int constPvMeasValue = 11;
            int constSvMeasValue = 12;
            int constTvMeasValue = 13;
            int constQvMeasValue = 14;
            SelectionList mlRet = new SelectionList();

            // A value of 255 in EbValueSel_0 leaves out all four of physical, percent, linearised
            // percent and scaled level; any other value adds all four.
            if (arg.Variables.GetVariable("EbValueSel_0", "EB", mstNo).ValueInt != 255)
            {
                mlRet.Items.Add(new SelctionListItem(constPhysMeasValue, MeasValueTypeText(constPhysMeasValue, arg.Dictionary)));
                mlRet.Items.Add(new SelctionListItem(constPercMeasValue, MeasValueTypeText(constPercMeasValue, arg.Dictionary)));
                mlRet.Items.Add(new SelctionListItem(constLinPercMeasValue, MeasValueTypeText(constLinPercMeasValue, arg.Dictionary)));
                mlRet.Items.Add(new SelctionListItem(constSclLevelLevelMeasValue, MeasValueTypeText(constSclLevelLevelMeasValue, arg.Dictionary)));
            }
            
            // PV is checked before SV, TV and QV, so it comes fifth in the list even though its
            // selector is EbValueSel_7; the same order is used in the page lists below.
            if (arg.Variables.GetVariable("EbValueSel_7", "EB", mstNo).ValueInt != 255)
            {
                mlRet.Items.Add(new SelctionListItem(constPvMeasValue, MeasValueTypeText(constPvMeasValue, arg.Dictionary)));
            }
            if (arg.Variables.GetVariable("EbValueSel_4", "EB", mstNo).ValueInt != 255)
            {
                mlRet.Items.Add(new SelctionListItem(constSvMeasValue, MeasValueTypeText(constSvMeasValue, arg.Dictionary)));
            }
            if (arg.Variables.GetVariable("EbValueSel_5", "EB", mstNo).ValueInt != 255)
            {
                mlRet.Items.Add(new SelctionListItem(constTvMeasValue, MeasValueTypeText(constTvMeasValue, arg.Dictionary)));
            }
            if (arg.Variables.GetVariable("EbValueSel_6", "EB", mstNo).ValueInt != 255)
            {
                mlRet.Items.Add(new SelctionListItem(constQvMeasValue, MeasValueTypeText(constQvMeasValue, arg.Dictionary)));
            }
            // The list goes through FilterVisibleItems with arg.GenerateMaxEnumList instead of
            // being returned as built.
            return mlRet.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        [DtmFunction("Mögliche auswählbare Eingänge, Ausgabe für EventListLabels")]
        [UsedVariables("")]
        [DDExportableList]
        public SelectionList FbSourceBlockEventList(DtmMethodArgument arg)
        {
            // Same type codes as in MbValueSelListForVis; here they only pick the label text, not
            // the item id.
            int constPhysMeasValue = 10;
            int constPercMeasValue = 1;
            int constLinPercMeasValue = 2;
            int constSclLevelLevelMeasValue = 3;
            int constPvMeasValue = 11;
            int constSvMeasValue = 12;
            int constTvMeasValue = 13;
            int constQvMeasValue = 14;
            SelectionList mlRet = new SelectionList();
            // MaxMstCount is read again on each pass of the loop condition; with a value of 0 or
            // less the loop body never runs and an empty list goes to the filter.
            for (int mstNo = 1; mstNo <= arg.Variables.GetVariable("MaxMstCount").ValueInt; mstNo++)
            {
                // All eight value slots are listed for every loop without looking at EbValueSel_n
                // or IsMstActive, so this list covers every possible source and not only the
                // configured ones.
                for (int valueNo = 0; valueNo <= 7; valueNo++)
                {
                    switch (valueNo)
                    {
                        case 0:
                            // The item id encodes slot and loop as valueNo * 15 + mstNo: loop 2,
                            // slot 3 gives 3 * 15 + 2 = 47. Ids stay distinct only while
                            // MaxMstCount is at most 15, because loop 16 in slot 0 would give 16,
                            // the same as loop 1 in slot 1.
                            mlRet.Items.Add(new SelctionListItem(valueNo * 15 + mstNo, MeasValueTypeText(constPhysMeasValue, arg.Dictionary)));
                            break;
                        case 1:
                            mlRet.Items.Add(new SelctionListItem(valueNo * 15 + mstNo, MeasValueTypeText(constPercMeasValue, arg.Dictionary)));
                            break;
                        case 2:
                            mlRet.Items.Add(new SelctionListItem(valueNo * 15 + mstNo, MeasValueTypeText(constLinPercMeasValue, arg.Dictionary)));
                            break;
                        case 3:
                            mlRet.Items.Add(new SelctionListItem(valueNo * 15 + mstNo, MeasValueTypeText(constSclLevelLevelMeasValue, arg.Dictionary)));
                            break;
                        // Slots 4 to 7 map to SV, TV, QV and PV, which matches the selector
                        // pairing used elsewhere in this class (EbValueSel_4 for SV through
                        // EbValueSel_7 for PV).
                        case 4:
                            mlRet.Items.Add(new SelctionListItem(valueNo * 15 + mstNo, MeasValueTypeText(constSvMeasValue, arg.Dictionary)));
                            break;
                        case 5:
                            mlRet.Items.Add(new SelctionListItem(valueNo * 15 + mstNo, MeasValueTypeText(constTvMeasValue, arg.Dictionary)));
                            break;
                        case 6:
                            mlRet.Items.Add(new SelctionListItem(valueNo * 15 + mstNo, MeasValueTypeText(constQvMeasValue, arg.Dictionary)));
                            break;
                        case 7:
                            mlRet.Items.Add(new SelctionListItem(valueNo * 15 + mstNo, MeasValueTypeText(constPvMeasValue, arg.Dictionary)));
                            break;
                    }
                }
            }
            return mlRet.FilterVisibleItems(arg.GenerateMaxEnumList);
        }


        [DtmFunction("Liste der Diagnosewerte die auf der Diagnode-Page angezeigt werden (momentan nur für MET gültig!)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override MvItemInfoList DiagValuePageList(DtmMethodArgument arg)
        {
            // The function set for the current namespace is fetched and cast with "as" so that
            // IsCompatibleVersion can pick which connection-type variable is shown further down.
            Plicsmobile2Functions mlPlicsmobile2Functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as Plicsmobile2Functions;
            MvItemInfoList mlRet = new MvItemInfoList();
            mlRet.Blocks = new MvItemInfoListCollection();
            // Enables the log-files part of the diagnosis page and turns off its statistics part;
            // the statistics blocks are added as separate blocks at the end.
            mlRet.DiagLogFiles = true;
            mlRet.DiagStatistics = false;

            // First block, network information. It is added to Blocks before it is filled, and its
            // items are appended below in display order.
            MvItemInfoList blNetInfo = new MvItemInfoList();
            blNetInfo.Name = @"SB_001/NetInformation";
            blNetInfo.Label = arg.Dictionary.Text("bertram_sId_358");
            blNetInfo.ContentType = "NetInfoPM2";
            mlRet.Blocks.Add(blNetInfo);
            // SIGNAL is marked with content type "Value", whereas the other network entries use
            // "Variable"; the content type tells the page how to render each item.
            MvItemInfo itemInfo = new MvItemInfo(@"SB_001/SIGNAL", arg.Dictionary.Text("7306"));
            itemInfo.ContentType = "Value";
            blNetInfo.Items.Add(itemInfo);
            itemInfo = new MvItemInfo(@"SB_001/PROVIDER_NAME", arg.Dictionary.Text("6403"));
            itemInfo.ContentType = "Variable";
            blNetInfo.Items.Add(itemInfo);
            itemInfo = new MvItemInfo(@"SB_001/ROAMING_ACTIVE", arg.Dictionary.Text("bertram_sId_361"));
            itemInfo.ContentType = "Variable";
            blNetInfo.Items.Add(itemInfo);
            // Compatible devices get the NET_CONNECTION_TYPE_2x variable and all others
            // NET_CONNECTION_TYPE, both under the same label, so the page shows exactly one
            // connection-type row.
            if (mlPlicsmobile2Functions.IsCompatibleVersion("D", arg.Variables))
                itemInfo = new MvItemInfo(@"SB_001/NET_CONNECTION_TYPE_2x", arg.Dictionary.Text("bertram_sId_360"));
            else
                itemInfo = new MvItemInfo(@"SB_001/NET_CONNECTION_TYPE", arg.Dictionary.Text("bertram_sId_360"));
            itemInfo.ContentType = "Variable";
            blNetInfo.Items.Add(itemInfo);
            itemInfo = new MvItemInfo(@"SB_001/NET_STATE", arg.Dictionary.Text("3854"));
            itemInfo.ContentType = "Variable";
            blNetInfo.Items.Add(itemInfo);
            itemInfo = new MvItemInfo(@"SB_001/IMEI_NUMBER", arg.Dictionary.Text("bertram_sId_121012_135433"));
            itemInfo.ContentType = "Variable";
            blNetInfo.Items.Add(itemInfo);
            itemInfo = new MvItemInfo(@"SB_001/SIMCARD_ID", arg.Dictionary.Text("Bertram_sId_140806_143713"));
            itemInfo.ContentType = "Variable";
            blNetInfo.Items.Add(itemInfo);
            itemInfo = new MvItemInfo(@"SB_001/SIMCARD_STATIONARYDATA", arg.Dictionary.Text("Bertram_sId_140806_143730"));
            itemInfo.ContentType = "Variable";
            blNetInfo.Items.Add(itemInfo);
            itemInfo = new MvItemInfo(@"SB_001/IP_ADDRESS", arg.Dictionary.Text("6257"));
            itemInfo.ContentType = "Variable";
            blNetInfo.Items.Add(itemInfo);

            // Second block, device status: the status item itself, the serial number, the firmware
            // version, the internal voltage and, when reported, the battery status.
            MvItemInfoList blDevStatus = new MvItemInfoList();
            blDevStatus.Name = @"DeviceStatus/STATUS";
            blDevStatus.Label = arg.Dictionary.Text("3606");
            blDevStatus.ContentType = "DeviceStatus";
            mlRet.Blocks.Add(blDevStatus);
            itemInfo = new MvItemInfo(@"DeviceStatus/STATUS", arg.Dictionary.Text("3606"));
            itemInfo.ContentType = "Status";
            blDevStatus.Items.Add(itemInfo);
            itemInfo = new MvItemInfo(@"Serialnumber", arg.Dictionary.Text("1099"));
            itemInfo.ContentType = "Variable";
            blDevStatus.Items.Add(itemInfo);
            // The firmware version string is parsed into a composite number. At 1000200 or above
            // the ASCII firmware variable is shown, and below it the older FirmwareVersion
            // variable, in each case under the same label.
            DeviceVersionInfo Version = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            if (Version.Composite >= 1000200)
                itemInfo = new MvItemInfo(@"FirmwareVersionAscii", arg.Dictionary.Text("2223"));
            else
                itemInfo = new MvItemInfo(@"FirmwareVersion", arg.Dictionary.Text("2223"));
            itemInfo.ContentType = "Variable";
            blDevStatus.Items.Add(itemInfo);
            itemInfo = new MvItemInfo(@"SB_001/INTERNAL_VOLTAGE", arg.Dictionary.Text("KlausW_sId_210224_090549"));
            itemInfo.ContentType = "Value";
            blDevStatus.Items.Add(itemInfo);
            // BatteryStatus "-1" drops the battery row entirely, so this block has four or five
            // items.
            if (arg.Variables.GetVariable("BatteryStatus").ValueStr != "-1")
            {
                itemInfo = new MvItemInfo(@"SB_001/BatteryStatus", arg.Dictionary.Text("Bertram_sId_160615_100821"));
                itemInfo.ContentType = "Value";
                blDevStatus.Items.Add(itemInfo);
            }


            // Third block, one status entry per active measurement loop; with no active loop it
            // stays in the list without items.
            MvItemInfoList blMstStatus = new MvItemInfoList();
            blMstStatus.Name = "MeasLoops";
            blMstStatus.Label = arg.Dictionary.Text("6125");
            blMstStatus.ContentType = "MeasLoops";
            mlRet.Blocks.Add(blMstStatus);
            for (int mstNo = 1; mstNo <= arg.Variables.GetVariable("MaxMstCount").ValueInt; mstNo++)
            {
                // IsMstActive takes a DtmMethodArgument, so a new argument is built for each loop
                // with mstNo and the caller's variables, context and dictionary.
                DtmMethodArgument args = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
                if (this.IsMstActive(args))
                {
                    // Loop numbers are padded to three digits for the item path, so loop 3 gives
                    // "MST_003/MstSTATUS", and the unpadded number is passed into the label text.
                    itemInfo = new MvItemInfo(@"MST_" + mstNo.ToString("000") + @"/MstSTATUS", arg.Dictionary.Text("7142", mstNo.ToString()));
                    blMstStatus.Items.Add(itemInfo);
                }
            }

            // The two statistics blocks carry only a name, label and content type and have no
            // items; the page fills them from their content type.
            MvItemInfoList blStatistik = new MvItemInfoList();
            blStatistik.Name = "StatisticsPM2";
            blStatistik.Label = arg.Dictionary.Text("6461");
            blStatistik.ContentType = "StatisticsPM2";
            mlRet.Blocks.Add(blStatistik);

            MvItemInfoList blNetStatistik = new MvItemInfoList();
            blNetStatistik.Name = "NetStatisticsPM2";
            blNetStatistik.Label = arg.Dictionary.Text("Holger_sId_5x");
            blNetStatistik.ContentType = "NetStatisticsPM2";
            mlRet.Blocks.Add(blNetStatistik);
            
            // Blocks keep the order in which they were added: network information, device status,
            // measurement loops, statistics, network statistics.
            return mlRet;
        }

        [DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("MaxMstCount")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            // Builds one block per active loop with items named by bare variable id ("FbMwPhys"
            // etc.); the block's ItemNo carries the loop number those ids belong to.
            MvItemInfoList mlRet = new MvItemInfoList();
            mlRet.Blocks = new MvItemInfoListCollection();
            int mstCnt = arg.Variables.GetVariable("MaxMstCount").ValueInt;
            for (int mstNo = 1; mstNo <= mstCnt; mstNo++)
            {
                DtmMethodArgument args = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
                if (this.IsMstActive(args))
                {
                    MvItemInfoList bl = new MvItemInfoList();
                    bl.Name = @"MST_" + mstNo.ToString("000");
                    // A device with a single loop gets an empty block label, so no loop caption is
                    // shown; with more loops each block is labelled through MstLabelText.
                    if (mstCnt == 1)
                        bl.Label = "";
                    else
                        bl.Label = MstLabelText(mstNo, arg.Context, arg.Dictionary);
                    bl.ItemNo = mstNo;

                    MvItemInfo itemInfo;

                    // Each value is added only when its EbValueSel_n for this loop is not 255, the
                    // same test the IsFbMw…Visible predicates apply, so list and visibility agree.
                    if (arg.Variables.GetVariable("EbValueSel_0", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo("FbMwPhys", MeasValueTypeText(10, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }
                    if (arg.Variables.GetVariable("EbValueSel_1", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo("FbMwProz", MeasValueTypeText(1, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }
                    if (arg.Variables.GetVariable("EbValueSel_2", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo("FbMwLinProz", MeasValueTypeText(2, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }
                    if (arg.Variables.GetVariable("EbValueSel_3", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo("FbMwSkal", MeasValueTypeText(3, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }

                    // PV is placed before SV, TV and QV, matching the order in
                    // MbValueSelListForVis.
                    if (arg.Variables.GetVariable("EbValueSel_7", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo("FbMwPv", MeasValueTypeText(11, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }
                    if (arg.Variables.GetVariable("EbValueSel_4", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo("FbMwSv", MeasValueTypeText(12, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }
                    if (arg.Variables.GetVariable("EbValueSel_5", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo("FbMwTv", MeasValueTypeText(13, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }
                    if (arg.Variables.GetVariable("EbValueSel_6", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo("FbMwQv", MeasValueTypeText(14, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }


                    // Only active loops produce a block, so block positions do not match loop
                    // numbers; ItemNo and Name carry the loop identity.
                    mlRet.Blocks.Add(bl);
                }
            }
            return mlRet;
        }

        [DtmFunction("Liste der Messwerte die auf der Messwert-Page angezeigt werden")]
        [UsedVariables("MaxMstCount")]
        public override MvItemInfoList MeasValuePageList(DtmMethodArgument arg)
        {
            // Blocks for the measured-value page: an "All" overview block first, followed by one
            // block per active loop.
            MetScanPrMethods mlPlicsmobile2Functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
            MvItemInfoList mlRet = new MvItemInfoList();
            mlRet.Blocks = new MvItemInfoListCollection();

            // The "All" block is added before the loop so it comes first; the loop appends one
            // entry to it for each active loop.
            MvItemInfoList blAll = new MvItemInfoList();
            blAll.Name = "All";
            blAll.Label = arg.Dictionary.Text("7149");
            blAll.ContentType = "All";
            mlRet.Blocks.Add(blAll);

            int mstCnt = arg.Variables.GetVariable("MaxMstCount").ValueInt;
            for (int mstNo = 1; mstNo <= mstCnt; mstNo++)
            {
                DtmMethodArgument args = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
                if (this.IsMstActive(args))
                {
                    MvItemInfoList bl = new MvItemInfoList();
                    bl.Name = @"MST_" + mstNo.ToString("000");
                    // Unlike MeasValueList, every block here gets a label, including on a device
                    // with only one loop.
                    bl.Label = MetScanPrMethods.MstLabelText(mstNo, arg.Context, arg.Dictionary);
                    bl.ContentType = "MeasLoop";
                    bl.ItemNo = mstNo;

                    int fbNo = BlockNoFromItemNo(mstNo, "FB", "", arg.Context.DeviceTypeId);
                    int mstNoTemp = mstNo;
                    //Tag einbauen
                    MvItemInfo itemInfo = new MvItemInfo("FbTag", arg.Dictionary.Text("6055"));
                    // The tag entry is addressed as FB block number mstNo, so loop 2 reads FbTag
                    // from FB block 2.
                    itemInfo.BlockNo = mstNoTemp;
                    itemInfo.BlockType = "FB";
                    itemInfo.ContentType = "Variable";
                    bl.Items.Add(itemInfo);

                    if (arg.Variables.GetVariable("EbValueSel_0","EB", mstNo).ValueInt != 255)
                    {
                        // Item ids here are prefixed with the block name, giving paths such as
                        // "MST_002/FbMwPhys", instead of the bare ids used in MeasValueList.
                        itemInfo = new MvItemInfo(@bl.Name + "/" + "FbMwPhys", MeasValueTypeText(10, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }
                    if (arg.Variables.GetVariable("EbValueSel_1", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo(@bl.Name + "/" + "FbMwProz", MeasValueTypeText(1, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }
                    if (arg.Variables.GetVariable("EbValueSel_2", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo(@bl.Name + "/" + "FbMwLinProz", MeasValueTypeText(2, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }
                    if (arg.Variables.GetVariable("EbValueSel_3", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo(@bl.Name + "/" + "FbMwSkal", MeasValueTypeText(3, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }

                    if (arg.Variables.GetVariable("EbValueSel_7", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo(@bl.Name + "/" + "FbMwPv", MeasValueTypeText(11, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }
                    if (arg.Variables.GetVariable("EbValueSel_4", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo(@bl.Name + "/" + "FbMwSv", MeasValueTypeText(12, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }
                    if (arg.Variables.GetVariable("EbValueSel_5", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo(@bl.Name + "/" + "FbMwTv", MeasValueTypeText(13, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }
                    if (arg.Variables.GetVariable("EbValueSel_6", "EB", mstNo).ValueInt != 255)
                    {
                        itemInfo = new MvItemInfo(@bl.Name + "/" + "FbMwQv", MeasValueTypeText(14, arg.Dictionary));
                        bl.Items.Add(itemInfo);
                    }

                    MvItemInfo item = new MvItemInfo();
                    // The overview entry always points at the loop's linearised percent value,
                    // even when EbValueSel_2 is 255 and that value is missing from the loop's own
                    // block.
                    item = new MvItemInfo(@bl.Name + @"/FbMwLinProz", arg.Dictionary.Text("7142", mstNo.ToString("")));
                    blAll.Items.Add(item);

                    // A loop block is added after the overview entry, so for each active loop the
                    // "All" block and the loop block stay in step.
                    mlRet.Blocks.Add(bl);
                }
            }
            return mlRet;
        }

        [DtmFunction("Liste der Messwerte die auf der Trend-Page angezeigt werden (momentan nur für MET und PLICS gültig!)")]
        [UsedVariables("")]
        public override MvItemInfoList MeasValueTrendList(DtmMethodArgument arg)
        {
            // No trend list is built; callers of this override get null instead of an empty
            // MvItemInfoList.
            return null;
        }

        /// <summary>
        /// Hart Master/Slave selection
        /// </summary>
        [DtmFunction("Master Mode HART Kommunikation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList HartMasterModeList(DtmMethodArgument arg)
        {
            // Two fixed entries for the HART master mode, value 1 listed first and value 0 second,
            // each with a dictionary label; no variables are read.
            SelectionList selList = new SelectionList();
            selList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("Holger_sId_130925_162244")));
            selList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("Holger_sId_130925_162334")));

            return selList;
        }

        [DtmFunction("GSM-Status 'Roaming'")]
        [UsedVariables("GsmState")]
        [UsedFunctions("")]
        public string GetRoaming(DtmMethodArgument arg)
        {
            // Every GsmState reader returns "---" unless the variable status is allDataLoaded. This way
            // stale or unread data is never shown as a state.
            string ret = "---";
            string variableId = "GsmState";
            InstanceVariable variable = arg.Variables.GetVariable(variableId);
            if (variable.Status == InstanceDataStatusTypes.allDataLoaded)
            {
                // Only bit 0 (mask 1) of GsmState is tested: with GsmState 5 the bit is set and
                // the first text is returned, with 4 it is clear and the second.
                ret = ((variable.ValueInt & 1) ==  1) ? arg.Dictionary.Text("31310") : arg.Dictionary.Text("31164");
            }
            return ret;
        }

        [DtmFunction("GSM-Status 'Verbindungsart'")]
        [UsedVariables("GsmState")]
        [UsedFunctions("")]
        public string GetNetConnectionType(DtmMethodArgument arg)
        {
            string ret = "---";
            string variableId = "GsmState";
            InstanceVariable variable = arg.Variables.GetVariable(variableId);
            if (variable.Status == InstanceDataStatusTypes.allDataLoaded)
            {
                // Bit 3 (mask 8) decides the shown technology name: GsmState 9 gives "UMTS" and 1
                // gives "GSM". The strings are literals, not dictionary texts.
                ret = ((variable.ValueInt & 8) == 8) ? "UMTS" : "GSM";
            }
            return ret;
        }


        [DtmFunction("Kommunikationsstatistik für FB")]
        [UsedVariables("FbSensorCommunicationStatistics")]
        [UsedFunctions("")]
        public string GetFbCommunicationStatistics(DtmMethodArgument arg)
        {
            string ret = "---";
            string variableId = "FbSensorCommunicationStatistics";
            // Unlike the GsmState readers, this reads the variable of the FB block given by
            // arg.BlockNo, so each function block shows its own statistic.
            InstanceVariable variable = arg.Variables.GetVariable(variableId, "FB", arg.BlockNo);
            if (variable.Status == InstanceDataStatusTypes.allDataLoaded)
            {
                // A value in the form "a/b/c" is expected; any other number of parts, such as
                // "5/2", leaves the result at "---".
                string[] statistic = variable.ValueStr.Split(new char[] { '/' });
                if (statistic.Length == 3)
                {
                    // Shows the first and third parts under two dictionary labels, so "120/4/7"
                    // gives "<label>: 120 / <label>: 7"; the middle part is not shown.
                    ret = string.Format(  "{0}: {1} / {2}: {3}"
                                        , arg.Dictionary.Text("3516")
                                        , statistic[0]
                                        , arg.Dictionary.Text("6451")
                                        , statistic[2]
                                        );
                }
            }
            return ret;
        }

        [DtmFunction("GSM-Status 'Status'")]
        [UsedVariables("GsmState")]
        [UsedFunctions("")]
        public string GetNetState(DtmMethodArgument arg)
        {
            string ret = "---";
            string variableId = "GsmState";
            InstanceVariable variable = arg.Variables.GetVariable(variableId);
            // Three flags are taken from GsmState: mask 2 for the connection, mask 4 for the
            // registration and mask 16 for the SIM.
            string connectionOK = ((variable.ValueInt & 2) == 2) ? "1" : "0";
            string registered = ((variable.ValueInt & 4) == 4) ? "1" : "0";
            string sim_OK = ((variable.ValueInt & 16) == 16) ? "1" : "0";
            // The checks run from the most basic state upward, SIM first, then registration, then
            // connection, so only the first failing condition is reported. GsmState 22 (bits 2, 4
            // and 16 set) reaches the final text.
            if (sim_OK == "0")
            {
                ret = arg.Dictionary.Text("holger_sId_501");
            }
            else if (registered == "0")
            {
                ret = arg.Dictionary.Text("Holger_sId_2x");
            }
            else if (connectionOK == "0")
            {
                ret = arg.Dictionary.Text("Holger_sId_1x");
            }
            else
            {
                ret = arg.Dictionary.Text("Bertram_sId_170220_153422");
            }
            return ret;
        }

        [DtmFunction("Netzstatistik 'SMS'")]
        [UsedVariables("NetStatisticSms")]
        [UsedFunctions("")]
        public string GetNetStatisticSms(DtmMethodArgument arg)
        {
            string ret = "---";
            string variableId = "NetStatisticSms";
            InstanceVariable variable = arg.Variables.GetVariable(variableId);
            if (variable.Status == InstanceDataStatusTypes.allDataLoaded)
            {
                // A statistic string with exactly three '/'-separated parts is required; anything
                // else returns "---".
                string[] statistic = variable.ValueStr.Split(new char[] { '/' });
                if (statistic.Length == 3)
                {
                    // Shows the first and second parts, so "30/2/0" gives "<label>: 30 / <label>:
                    // 2"; the third part is not shown.
                    ret = string.Format("{0}: {1} / {2}: {3}"
                                        , arg.Dictionary.Text("3516")
                                        , statistic[0]
                                        , arg.Dictionary.Text("Holger_sId_510")
                                        , statistic[1]
                                        );
                }
            }
            return ret;
        }

        [DtmFunction("Netzstatistik 'Mail'")]
        [UsedVariables("NetStatisticMail")]
        [UsedFunctions("")]
        public string GetNetStatisticMail(DtmMethodArgument arg)
        {
            string ret = "---";
            string variableId = "NetStatisticMail";
            InstanceVariable variable = arg.Variables.GetVariable(variableId);
            if (variable.Status == InstanceDataStatusTypes.allDataLoaded)
            {
                // Parsed and formatted the same way as the SMS statistic: three parts required,
                // the first and second shown.
                string[] statistic = variable.ValueStr.Split(new char[] { '/' });
                if (statistic.Length == 3)
                {
                    ret = string.Format("{0}: {1} / {2}: {3}"
                                        , arg.Dictionary.Text("3516")
                                        , statistic[0]
                                        , arg.Dictionary.Text("Holger_sId_510")
                                        , statistic[1]
                                        );
                }
            }
            return ret;
        }

        [DtmFunction("Netzstatistik 'VIS'")]
        [UsedVariables("NetStatisticVis")]
        [UsedFunctions("")]
        public string GetNetStatisticVis(DtmMethodArgument arg)
        {
            string ret = "---";
            string variableId = "NetStatisticVis";
            InstanceVariable variable = arg.Variables.GetVariable(variableId);
            if (variable.Status == InstanceDataStatusTypes.allDataLoaded)
            {
                // Same three-part format and the same first and second fields as the SMS and mail
                // statistics.
                string[] statistic = variable.ValueStr.Split(new char[] { '/' });
                if (statistic.Length == 3)
                {
                    ret = string.Format("{0}: {1} / {2}: {3}"
                                        , arg.Dictionary.Text("3516")
                                        , statistic[0]
                                        , arg.Dictionary.Text("Holger_sId_510")
                                        , statistic[1]
                                        );
                }
            }
            return ret;
        }

        [DtmFunction("Netzstatistik 'VIS verschlüsselt'")]
        [UsedVariables("NetStatisticVisEncoded")]
        [UsedFunctions("")]
        public string GetNetStatisticVisEncoded(DtmMethodArgument arg)
        {
            string ret = "---";
            string variableId = "NetStatisticVisEncoded";
            InstanceVariable variable = arg.Variables.GetVariable(variableId);
            if (variable.Status == InstanceDataStatusTypes.allDataLoaded)
            {
                // Same handling as the other network statistics, read from the
                // NetStatisticVisEncoded variable.
                string[] statistic = variable.ValueStr.Split(new char[] { '/' });
                if (statistic.Length == 3)
                {
                    ret = string.Format("{0}: {1} / {2}: {3}"
                                        , arg.Dictionary.Text("3516")
                                        , statistic[0]
                                        , arg.Dictionary.Text("Holger_sId_510")
                                        , statistic[1]
                                        );
                }
            }
            return ret;
        }

        [DtmFunction("Sichtbarkeit Messstelle x: Physikalischer Messwert")]
        [UsedVariables("EbValueSel_0")]
        [UsedFunctions("")]
        public bool IsFbMwPhysVisible(DtmMethodArgument arg)
        {
            // The loop is taken from arg.BlockNo and looked up as an EB block; 255 hides the
            // field, any other value shows it.
            return (arg.Variables.GetVariable("EbValueSel_0", "EB", arg.BlockNo).ValueInt != 255);
        }

        [DtmFunction("Sichtbarkeit Messstelle x: Prozentwert")]
        [UsedVariables("EbValueSel_1")]
        [UsedFunctions("")]
        public bool IsFbMwProzVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("EbValueSel_1", "EB", arg.BlockNo).ValueInt != 255);
        }

        [DtmFunction("Sichtbarkeit Messstelle x: Lin-Prozentwert")]
        [UsedVariables("EbValueSel_2")]
        [UsedFunctions("")]
        public bool IsFbMwLinProzVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("EbValueSel_2", "EB", arg.BlockNo).ValueInt != 255);
        }

        [DtmFunction("Sichtbarkeit Messstelle x: Skalierter Wert")]
        [UsedVariables("EbValueSel_3")]
        [UsedFunctions("")]
        public bool IsFbMwSkalVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("EbValueSel_3", "EB", arg.BlockNo).ValueInt != 255);
        }
        
        [DtmFunction("Sichtbarkeit Messstelle x: PV")]
        [UsedVariables("EbValueSel_7")]
        [UsedFunctions("")]
        public bool IsFbMwPvVisible(DtmMethodArgument arg)
        {
            // PV is tied to EbValueSel_7 and SV, TV and QV to EbValueSel_4 to 6, the same pairing
            // the list builders use.
            return (arg.Variables.GetVariable("EbValueSel_7", "EB", arg.BlockNo).ValueInt != 255);
        }

        [DtmFunction("Sichtbarkeit Messstelle x: SV")]
        [UsedVariables("EbValueSel_4")]
        [UsedFunctions("")]
        public bool IsFbMwSvVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("EbValueSel_4", "EB", arg.BlockNo).ValueInt != 255);
        }

        [DtmFunction("Sichtbarkeit Messstelle x: TV")]
        [UsedVariables("EbValueSel_5")]
        [UsedFunctions("")]
        public bool IsFbMwTvVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("EbValueSel_5", "EB", arg.BlockNo).ValueInt != 255);
        }

        [DtmFunction("Sichtbarkeit Messstelle x: QV")]
        [UsedVariables("EbValueSel_6")]
        [UsedFunctions("")]
        public bool IsFbMwQvVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("EbValueSel_6", "EB", arg.BlockNo).ValueInt != 255);
        }

        [DtmFunction("Sichtbarkeit Auslöser für Versand: Zeitpunkt")]
        [UsedVariables("PmContinous,MbType")]
        [UsedFunctions("")]
        public bool TriggerModeTimeVisible(DtmMethodArgument arg)
        {
            // PmContinous 2 hides this trigger whatever the type; otherwise it is shown only for
            // MB block types 1 and 4.
            if (arg.Variables.GetVariable("PmContinous").ValueInt == 2) return false;
            int mbType = arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt;
            return (mbType == 1 || mbType == 4);
        }

        [DtmFunction("Sichtbarkeit Auslöser für Versand: Zeitintervall")]
        [UsedVariables("MbType")]
        [UsedFunctions("")]
        public bool TriggerModeWindowVisible(DtmMethodArgument arg)
        {
            // Same type test as TriggerModeTimeVisible but without the PmContinous check, so with
            // PmContinous 2 and type 1 the interval trigger stays visible while the time trigger
            // is hidden.
            int mbType = arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt;
            return (mbType == 1 || mbType == 4);
        }
        
        [DtmFunction("Sichtbarkeit Auslöser für Versand: Überschreitung/Unterschreitung")]
        [UsedVariables("MbType")]
        [UsedFunctions("")]
        public bool TriggerModeValueVisible(DtmMethodArgument arg)
        {
            // Shown only for MB block type 2, so it never shows together with the time or interval
            // triggers.
            return (arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 2);
        }

        [DtmFunction("Sichtbarkeit der Messstellen für den messwertgesteuerten Versand")]
        [UsedVariables("PmContinous,MbPowerScheme")]
        [UsedFunctions("BatteryAvailable")]
        public bool MbSourceBlockMstVisible(DtmMethodArgument arg)
        {
            // Hidden when PmContinous is 1, or when PmContinous is 2 and this MB block's power
            // scheme is 2 and BatteryAvailable is true. Because && stops early, BatteryAvailable
            // is called only when the first two tests of the second case pass.
            if  (  arg.Variables.GetVariable("PmContinous").ValueInt == 1
                || (  arg.Variables.GetVariable("PmContinous").ValueInt == 2 
                    &&  arg.Variables.GetVariable("MbPowerScheme", "MB", arg.BlockNo).ValueInt == 2 && this.BatteryAvailable(arg)
                   )
                ) return false;
            return true;
        }    
        
        [DtmFunction("Sichtbarkeit der benutzerdefinierten Auswahl der Mobilfunkbänder nur im Online-Mode u. ServiceLogin")]
        [UsedVariables("NetUsedBands")]
        [UsedFunctions("")]
        public bool UserDefinedBandsVisible(DtmMethodArgument arg)
        {
            // All three conditions must hold: NetUsedBands holds more than default data,
            // communication is possible and the service check passes. Because && stops early, the
            // service check runs only after the first two have succeeded.
            if (   arg.Variables.GetVariable("NetUsedBands").Status != InstanceDataStatusTypes.defaultData
                && arg.Context.CommunicationPossible
                && IsZalvarenService(arg)
               ) return true;
            return false;
        }
    }
}
