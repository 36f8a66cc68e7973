/*
 * Builds the lists and labels a device user interface reads: the measured-value page, the trend
 * page, the simulation choices, unit and option lists, and page headers. The two measured-value
 * methods loop over measuring-point item numbers from 1 to MaxMstCount. They keep only points that
 * pass IsMstActive, and for each one they gather its values plus the relay and current outputs
 * whose AbSourceBlock points back to it. SimulationGroupList stores the kind of output in each
 * item value by adding 10000, 20000 or 30000. SimulationVariableList reads SimulationGroup and
 * sorts it back into those same ranges. The remaining methods pick a dictionary text or text id
 * from device variables, or from the block number carried in the argument.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    public partial class MetV2Functions : MetScanPrMethods
    {
        #region Messwerte

        /// <summary>
        /// Liste der Messwerte die auf der Messwert-Page angezeigt werden
        /// </summary>
        [DtmFunctionAttribute("Liste der Messwerte die auf der Messwert-Page angezeigt werden")]
        [UsedVariables("")]
        public override MvItemInfoList MeasValuePageList(DtmMethodArgument arg)
        {
            // Looked up through the context's function namespace and used only to turn an output's
            // source block number back into an FB item number when outputs are matched to a
            // measuring point.
            MetScanPrMethods df = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

            // The result is a list of groups: each entry in Blocks is itself an MvItemInfoList,
            // and the UI shows one group per entry in the order they are added here.
            MvItemInfoList rc = new MvItemInfoList();
            rc.Blocks = new MvItemInfoListCollection();

            MvItemInfo mi;

            // The limit is read again on every loop test; a MaxMstCount of 0 gives no
            // measuring-point groups, and the display-view block then comes first.
            for (int itemNoMst = 1; itemNoMst <= arg.Variables.GetVariable("MaxMstCount").ValueInt; itemNoMst++)
            {
                // Built with the measuring-point item number, so IsMstActive and FbMwHeightVisible
                // check this point rather than the block number of the outer argument.
                DtmMethodArgument mArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, itemNoMst);                
                if (this.IsMstActive(mArg))
                {
                    int blockNoMst = this.BlockNoFromItemNo(itemNoMst, "FB", "", arg.Context.DeviceTypeId);
                    // Relays and currents are matched by turning their source block into an FB
                    // item number and comparing it with this value, so the point's item number
                    // serves as the match key.
                    int mstFbBlockNo = itemNoMst;

                    MvItemInfoList il = new MvItemInfoList();
                    // Item number 3 gives "MST_003". The value items below put this name in front
                    // of their own path, for example "MST_003/MW_phys".
                    il.Name = "MST_" + itemNoMst.ToString("000");
                    il.Label = MstLabelText(itemNoMst, arg.Context, arg.Dictionary);
                    il.ContentType = "MeasLoop";
                    il.ItemNo = itemNoMst;


                    //Tag-Number
                    MvItemInfo mi3 = new MvItemInfo("FbTag", arg.Dictionary.Text("6055"));
                    // Unlike the value items, the tag is addressed by block number and block type
                    // with the "Variable" content type instead of a path.
                    mi3.BlockNo = mstFbBlockNo;
                    mi3.BlockType = "FB";
                    mi3.ContentType = "Variable";
                    il.Items.Add(mi3);

                    mi = new MvItemInfo(il.Name + "/MW_phys", MeasValueTypeText(10, arg.Dictionary));
                    il.Items.Add(mi);

                    mi = new MvItemInfo(il.Name + "/MW_proz", MeasValueTypeText(1, arg.Dictionary));
                    il.Items.Add(mi);

                    mi = new MvItemInfo(il.Name + "/MW_linproz", MeasValueTypeText(2, arg.Dictionary));
                    il.Items.Add(mi);

                    mi = new MvItemInfo(il.Name + "/MW_skal", MeasValueTypeText(3, arg.Dictionary));
                    il.Items.Add(mi);

                    // The height value is only offered for points where FbMwHeightVisible holds;
                    // the four values above are added for every active point.
                    if (this.FbMwHeightVisible(mArg))
                    {
                        mi = new MvItemInfo(il.Name + "/MW_height", MeasValueTypeText(7, arg.Dictionary));
                        il.Items.Add(mi);
                    }

                    // Each relay is mapped to its AB block, and its switching value joins this
                    // group only when the relay's source maps to this point. The path names the AB
                    // block, so the value is read from the output block and not from the point.
                    for (int relaisNo = 1; relaisNo <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; relaisNo++)
                    {
                        int abRelaisBlockNo = this.BlockNoFromItemNo(relaisNo, "AB", "relais", arg.Context.DeviceTypeId);
                        InstanceVariable iv1 = arg.Variables.GetVariable("AbSourceBlock", "AB", abRelaisBlockNo);
                        // A relay block with no AbSourceBlock variable is skipped instead of being
                        // matched.
                        if (iv1 != null)
                        {
                            if (df.ItemNoFromBlockNo(iv1.ValueInt, "FB", arg.Context.DeviceTypeId) == mstFbBlockNo)
                            {
                                mi = new MvItemInfo("AB_" + abRelaisBlockNo.ToString("000") + "/MW_schalt", arg.Dictionary.Text("4347", relaisNo.ToString()));
                                il.Items.Add(mi);
                            }
                        }
                    }

                    // Current outputs go through the same match as relays, but their item is the
                    // AB block's physical value, labelled by StromLabelText.
                    for (int itemNoCurrent = 1; itemNoCurrent <= arg.Variables.GetVariable("MaxStromCount").ValueInt; itemNoCurrent++)
                    {
                        int abCurrentBlockNo = this.BlockNoFromItemNo(itemNoCurrent, "AB", "current", arg.Context.DeviceTypeId);
                        InstanceVariable iv1 = arg.Variables.GetVariable("AbSourceBlock", "AB", abCurrentBlockNo);
                        if (iv1 != null)
                        {
                            if (df.ItemNoFromBlockNo(iv1.ValueInt, "FB", arg.Context.DeviceTypeId) == mstFbBlockNo)
                            {
                                mi = new MvItemInfo("AB_" + abCurrentBlockNo.ToString("000") + "/MW_phys", StromLabelText(itemNoCurrent, arg.Context, arg.Dictionary));
                                il.Items.Add(mi);
                            }
                        }
                    }
                    // The group is added even when no relay or current matched, because the tag
                    // and the four value items are always in it.
                    rc.Blocks.Add(il);
                }
            }

            //displayViews
            MvItemInfoList ilDisplayViews = new MvItemInfoList();
            // From here on, the blocks are built after every measuring point has been handled, so
            // they follow the point groups in the result.
            ilDisplayViews.Blocks = new MvItemInfoListCollection();
            ilDisplayViews.Label = arg.Dictionary.Text("BrandtK_sId_180322_160734");
            ilDisplayViews.Name = "DisplayViews";
            ilDisplayViews.ContentType = "DisplayViews";

            // View 11 is always listed; each later view is added only if its own visibility check
            // passes, and the order 11, 12, 13, 21 … 33 is kept.
            mi = new MvItemInfo("DisplayMw11", DisplayMw11Label(arg));
            ilDisplayViews.Items.Add(mi);
            if (this.DisplayView12Visible(arg))
            {
                mi = new MvItemInfo("DisplayMw12", DisplayMw12Label(arg));
                ilDisplayViews.Items.Add(mi);
            }
            if (this.DisplayView13Visible(arg))
            {
                mi = new MvItemInfo("DisplayMw13", DisplayMw13Label(arg));
                ilDisplayViews.Items.Add(mi);
            }

            if (this.DisplayView21Visible(arg))
            {
                mi = new MvItemInfo("DisplayMw21", DisplayMw21Label(arg));
                ilDisplayViews.Items.Add(mi);
            }
            if (this.DisplayView22Visible(arg))
            {
                mi = new MvItemInfo("DisplayMw22", DisplayMw22Label(arg));
                ilDisplayViews.Items.Add(mi);
            }
            if (this.DisplayView23Visible(arg))
            {
                mi = new MvItemInfo("DisplayMw23", DisplayMw23Label(arg));
                ilDisplayViews.Items.Add(mi);
            }

            if (this.DisplayView31Visible(arg))
            {
                mi = new MvItemInfo("DisplayMw31", DisplayMw31Label(arg));
                ilDisplayViews.Items.Add(mi);
            }
            if (this.DisplayView32Visible(arg))
            {
                mi = new MvItemInfo("DisplayMw32", DisplayMw32Label(arg));
                ilDisplayViews.Items.Add(mi);
            }
            if (this.DisplayView33Visible(arg))
            {
                mi = new MvItemInfo("DisplayMw33", DisplayMw33Label(arg));
                ilDisplayViews.Items.Add(mi);
            }

            // The display-view block is appended in every call, even when it holds only view 11.
            rc.Blocks.Add(ilDisplayViews);

            // The digital-input block is built only when digital inputs are visible at all, and it
            // is appended only if at least one input passes its own check.
            if (this.MeasuredValuesDigitalInputVisible(arg))
            {
                MvItemInfoList ilDigitalInput = new MvItemInfoList();
                ilDigitalInput.Blocks = new MvItemInfoListCollection();
                ilDigitalInput.Label = arg.Dictionary.Text("sId_68");
                ilDigitalInput.Name = "DigitalInput";
                ilDigitalInput.ContentType = "DigitalInput";

                for (int itemNoDigitalInput = 1; itemNoDigitalInput <= arg.Variables.GetVariable("MaxDigitalInputCount").ValueInt; itemNoDigitalInput++)
                {
                    int ebBlockNo = this.BlockNoFromItemNo(itemNoDigitalInput, "EB", "digital", arg.Context.DeviceTypeId);
                    // Unlike the measuring-point argument, this one carries the EB block number,
                    // so EbMwDigitalInputVisible checks that block.
                    DtmMethodArgument dtmArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, ebBlockNo);

                    if (this.EbMwDigitalInputVisible(dtmArg))
                    {
                        // The path uses the block number and the label uses the item number. For
                        // example, if item 2 maps to block 7, the path is "EB_007/MW_schalt" and
                        // the label text is built from "2".
                        mi = new MvItemInfo("EB_" + ebBlockNo.ToString("000") + "/MW_schalt", arg.Dictionary.Text("sId_69", itemNoDigitalInput.ToString()));
                        ilDigitalInput.Items.Add(mi);
                    }
                }
                if (ilDigitalInput.Items.Count > 0)
                    rc.Blocks.Add(ilDigitalInput);
            }

            // This block lists every relay that passes AbRelaisVisible, whatever its source. A
            // relay tied to a measuring point can therefore also appear in that point's group
            // above.
            MvItemInfoList ilRelais = new MvItemInfoList();
            ilRelais.Blocks = new MvItemInfoListCollection();
            ilRelais.Label = arg.Dictionary.Text("4346");
            ilRelais.Name = "Relais";
            ilRelais.ContentType = "Relais";

            for (int itemNoRelais = 1; itemNoRelais <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; itemNoRelais++)
            {
                int abRelaisBlockNo = this.BlockNoFromItemNo(itemNoRelais, "AB", "relais", arg.Context.DeviceTypeId);
                if (this.AbRelaisVisible(arg, abRelaisBlockNo))
                {
                    string label = arg.Dictionary.Text("4347", itemNoRelais.ToString());
                    mi = new MvItemInfo("AB_" + abRelaisBlockNo.ToString("000") + "/MW_schalt", label);
                    ilRelais.Items.Add(mi);
                }
            }
            if (ilRelais.Items.Count > 0)
                rc.Blocks.Add(ilRelais);

            // The same variable is reused for the current-output block. Every current output from
            // 1 to MaxStromCount is added with no visibility check, so the block is appended
            // whenever MaxStromCount is above 0.
            ilRelais = new MvItemInfoList();
            ilRelais.Blocks = new MvItemInfoListCollection();
            ilRelais.Label = arg.Dictionary.Text("3502");
            ilRelais.Name = "Current";
            ilRelais.ContentType = "Current";


            for (int itemNoCurrent = 1; itemNoCurrent <= arg.Variables.GetVariable("MaxStromCount").ValueInt; itemNoCurrent++)
            {
                int abCurrentBlockNo = this.BlockNoFromItemNo(itemNoCurrent, "AB", "current", arg.Context.DeviceTypeId);

                mi = new MvItemInfo("AB_" + abCurrentBlockNo.ToString("000") + "/MW_phys", StromLabelText(itemNoCurrent, arg.Context, arg.Dictionary));
                ilRelais.Items.Add(mi);
            }
            if (ilRelais.Items.Count > 0)
                rc.Blocks.Add(ilRelais);

            // Totalizers are only listed when FbTotalizerActive holds for the outer argument; each
            // point's own enable flags are then read with its item number as the FB block number.
            if (this.FbTotalizerActive(arg))
            {
                ilRelais = new MvItemInfoList();
                ilRelais.Blocks = new MvItemInfoListCollection();
                ilRelais.Label = arg.Dictionary.Text("oskar_sId_55");
                ilRelais.Name = "Totalizer";
                ilRelais.ContentType = "Totalizer";

                for (int itemNoMst = 1; itemNoMst <= arg.Variables.GetVariable("MaxMstCount").ValueInt; itemNoMst++)
                {
                    DtmMethodArgument mArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, itemNoMst);

                    if (this.IsMstActive(mArg))
                    {
                        string groupItemName = "MST_" + itemNoMst.ToString("000");

                        if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", itemNoMst).ValueInt == 1)
                        {
                            // The first totalizer's reset number is 2n−1 for point n, so point 1
                            // gives "001"; the value item itself is addressed through the point's
                            // group name.
                            string itemNo = (itemNoMst * 2 - 1).ToString("000");
                            mi = new MvItemInfo(groupItemName + "/MW_Totalizer1", this.FbTotalizer1Label(mArg));
                            ilRelais.Items.Add(mi);

                            // Each measuring point has two reset button numbers, e.g.
                            // "ResetTotalizer_005" for the first totalizer of measuring point 3.
                            MvItemInfo mi2 = new MvItemInfo("ResetTotalizer_" + itemNo, "", arg.Dictionary.Text("tobias_sId_357"), MvItemInfo.ContolTypeSelection.button);
                            // The reset entry is a button item with an empty second argument; its
                            // text comes from the dictionary.
                            ilRelais.Items.Add(mi2);

                            // The second totalizer is checked only inside the first one's branch,
                            // so it is never listed for a point whose first totalizer is disabled.
                            if (arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", itemNoMst).ValueInt == 1)
                            {
                                // The second totalizer's reset button uses the second number,
                                // e.g. measuring point 3 gives "ResetTotalizer_006".
                                itemNo = (itemNoMst * 2).ToString("000");
                                mi = new MvItemInfo(groupItemName + "/MW_Totalizer2", this.FbTotalizer2Label(mArg));
                                ilRelais.Items.Add(mi);

                                mi2 = new MvItemInfo("ResetTotalizer_" + itemNo, "", arg.Dictionary.Text("tobias_sId_357"), MvItemInfo.ContolTypeSelection.button);
                                ilRelais.Items.Add(mi2);
                            }
                        }
                    }
                }

                if (ilRelais.Items.Count > 0)
                    rc.Blocks.Add(ilRelais);
            }

            return rc;
        }

        /// <summary>
        /// Liste der Messwerte die auf der Trend-Page angezeigt werden (momentan nur für MET und PLICS gültig!)
        /// </summary>
        [DtmFunctionAttribute("Liste der Messwerte die auf der Trend-Page angezeigt werden (momentan nur für MET und PLICS gültig!)")]
        [UsedVariables("")]
        public override MvItemInfoList MeasValueTrendList(DtmMethodArgument arg)
        {
            // Builds a trend list in the same group shape as the page list, but value item names
            // carry no "MST_xxx/" prefix and each group ends with a STATUS item.
            MvItemInfoList rc = new MvItemInfoList();
            rc.Blocks = new MvItemInfoListCollection();

            // The first two blocks are device-wide: "DeviceStatus" holds only STATUS, and "SB_001"
            // holds the system time followed by STATUS. Both come before any measuring-point
            // block.
            MvItemInfoList ilStatusDevice = new MvItemInfoList();
            ilStatusDevice.Name = "DeviceStatus";
            ilStatusDevice.Label = arg.Dictionary.Text("3606");
            ilStatusDevice.ContentType = "DeviceStatus";
            MvItemInfo miu = new MvItemInfo("STATUS", arg.Dictionary.Text("3606"));
            miu.ContentType = "Status";
            ilStatusDevice.Items.Add(miu);
            rc.Blocks.Add(ilStatusDevice);

            ilStatusDevice = new MvItemInfoList();
            ilStatusDevice.Name = "SB_001";
            ilStatusDevice.Label = arg.Dictionary.Text("3606");
            ilStatusDevice.ContentType = "DeviceStatus";
            miu = new MvItemInfo("SystemTime", arg.Dictionary.Text("6285"));
            ilStatusDevice.Items.Add(miu);
            miu = new MvItemInfo("STATUS", arg.Dictionary.Text("3606"));
            ilStatusDevice.Items.Add(miu);
            rc.Blocks.Add(ilStatusDevice);


            for (int itemNoMst = 1; itemNoMst <= arg.Variables.GetVariable("MaxMstCount").ValueInt; itemNoMst++)
            {
                DtmMethodArgument mArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, itemNoMst);
                if (this.IsMstActive(mArg))
                {
                    // Unlike the page list, the trend list matches outputs by comparing
                    // AbSourceBlock directly with this FB block number, without turning it back
                    // into an item number.
                    int blockNoMst = this.BlockNoFromItemNo(itemNoMst, "FB", "", arg.Context.DeviceTypeId);

                    MvItemInfo mi;

                    MvItemInfoList il = new MvItemInfoList();
                    il.Name = "MST_" + itemNoMst.ToString("000");
                    il.Label = MstLabelText(itemNoMst, arg.Context, arg.Dictionary);
                    il.ContentType = "MeasLoop";
                    il.ItemNo = itemNoMst;

                    mi = new MvItemInfo("MW_phys", MeasValueTypeText(10, arg.Dictionary));
                    il.Items.Add(mi);

                    mi = new MvItemInfo("MW_proz", MeasValueTypeText(1, arg.Dictionary));
                    il.Items.Add(mi);

                    mi = new MvItemInfo("MW_linproz", MeasValueTypeText(2, arg.Dictionary));
                    il.Items.Add(mi);

                    mi = new MvItemInfo("MW_skal", MeasValueTypeText(3, arg.Dictionary));
                    il.Items.Add(mi);

                    if (this.FbMwHeightVisible(mArg))
                    {
                        mi = new MvItemInfo("MW_height", MeasValueTypeText(7, arg.Dictionary));
                        il.Items.Add(mi);
                    }

                    // The status item is added after the optional height value, so it is last in
                    // the group whether or not the height item is there.
                    mi = new MvItemInfo("STATUS", arg.Dictionary.Text("3854"));
                    il.Items.Add(mi);

                    rc.Blocks.Add(il);

                    // A relay block is appended for every relay on every active point, with or
                    // without items. Two active points and three relays give six relay blocks,
                    // each relay name appearing twice, and only the blocks whose relay is sourced
                    // from that point hold items.
                    for (int relaisNo = 1; relaisNo <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; relaisNo++)
                    {
                        int abRelaisBlockNo = this.BlockNoFromItemNo(relaisNo, "AB", "relais", arg.Context.DeviceTypeId);

                        il = new MvItemInfoList();
                        il.Name = "AB_" + abRelaisBlockNo.ToString("000");
                        il.Label = arg.Dictionary.Text("4347", relaisNo.ToString());
                        il.ContentType = "Relais";
                        il.ItemNo = relaisNo;
                        InstanceVariable iv1 = arg.Variables.GetVariable("AbSourceBlock", "AB", abRelaisBlockNo);
                        if (iv1 != null)
                        {
                            // When a relay is sourced from this point, both its switching value
                            // and its status are added; the status label is the relay text
                            // followed by the status text.
                            if (iv1.ValueInt == blockNoMst)
                            {
                                mi = new MvItemInfo("MW_schalt", arg.Dictionary.Text("4347", relaisNo.ToString()));
                                il.Items.Add(mi);

                                mi = new MvItemInfo("STATUS", arg.Dictionary.Text("4347", relaisNo.ToString()) + " " + arg.Dictionary.Text("3854"));
                                il.Items.Add(mi);
                            }
                        }
                        rc.Blocks.Add(il);
                    }

                    // Current outputs follow the same per-point pattern as relays, with
                    // StromLabelText giving both the block label and the item labels.
                    for (int stromNo = 1; stromNo <= arg.Variables.GetVariable("MaxStromCount").ValueInt; stromNo++)
                    {
                        int abStromBlockNo = this.BlockNoFromItemNo(stromNo, "AB", "current", arg.Context.DeviceTypeId);

                        il = new MvItemInfoList();
                        il.Name = "AB_" + abStromBlockNo.ToString("000");
                        il.Label = StromLabelText(stromNo, arg.Context, arg.Dictionary);
                        il.ContentType = "Current";
                        il.ItemNo = stromNo;
                        InstanceVariable iv1 = arg.Variables.GetVariable("AbSourceBlock", "AB", abStromBlockNo);
                        if (iv1 != null)
                        {
                            if (iv1.ValueInt == blockNoMst)
                            {
                                mi = new MvItemInfo("MW_phys", StromLabelText(stromNo, arg.Context, arg.Dictionary));
                                il.Items.Add(mi);

                                mi = new MvItemInfo("STATUS", StromLabelText(stromNo, arg.Context, arg.Dictionary) + " " + arg.Dictionary.Text("3854"));
                                il.Items.Add(mi);
                            }
                        }
                        rc.Blocks.Add(il);
                    }
                }
            }
            return rc;
        }

        #endregion

        #region Simulation

        /// <summary>
        /// Liste der möglichen Messstellen/Ausgänge die in der Liste angezeigt werden
        /// </summary>
        [DtmFunctionAttribute("Liste der möglichen Messstellen/Ausgänge die in der Liste angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList SimulationGroupList(DtmMethodArgument arg)
        {
            // These offsets keep the kinds apart in one value range. Measuring points keep their
            // plain item number, current outputs get block + 10000, relays get block + 20000 and
            // digital inputs get block + 30000.
            int AbTypeOffset = 10000;
            int AbCurrentTypeOffset = 20000;
            int AbEbDigitalTypeOffset = 30000;

            SelectionList rc = new SelectionList();

            int numberOfMst = arg.Variables.GetVariable("MaxMstCount").ValueInt;

            // MST Available List            
            for (int i = 1; i <= numberOfMst; i++)
            {
                string itemNo = i.ToString();
                DtmMethodArgument mArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
                if (this.IsMstActive(mArg))
                {
                    // Only active measuring points are offered, and each item value is the point's
                    // item number.
                    rc.Items.Add(new SelctionListItem(i, arg.Dictionary.Text("7142", itemNo.ToString())));
                }
            }

            //Current
            if (!this.IsSIL(arg))
            {
                // Current outputs are offered only when IsSIL is false, and only those whose
                // AbSourceBlock is above 0. For example, block 5 gives the value 10005.
                for (int i = 1; i <= arg.Variables.GetVariable("MaxStromCount").ValueInt; i++)
                {
                    int abBlockNo = this.BlockNoFromItemNo(i, "AB", "current", arg.Context.DeviceTypeId);
                    if (arg.Variables.GetVariable("AbSourceBlock", "AB", abBlockNo).ValueInt > 0)
                    {
                        rc.Items.Add(new SelctionListItem(abBlockNo + AbTypeOffset, arg.Dictionary.Text("6139", i.ToString())));
                    }
                }
            }
            // IsSIL caps the relay loop at 2, whatever MaxRelaisCount holds.
            var maxRelaisCount = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
            if (this.IsSIL(arg))
                maxRelaisCount = 2;

            //Relais
            for (int i = 1; i <= maxRelaisCount; i++)
            {
                int abBlockNo = this.BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                // Relays whose AbType is 6 are left out, as are relays with no source block above
                // 0; the others get their block number plus 20000.
                if (!(arg.Variables.GetVariable("AbType", "AB", abBlockNo).ValueInt == 6))
                {
                    if (arg.Variables.GetVariable("AbSourceBlock", "AB", abBlockNo).ValueInt > 0)
                    {
                        rc.Items.Add(new SelctionListItem(abBlockNo + AbCurrentTypeOffset, arg.Dictionary.Text("6126", i.ToString())));
                    }
                }
            }

            //DigitalInput
            for (int itemNoEb = 1; itemNoEb <= arg.Variables.GetVariable("MaxDigitalInputCount").ValueInt; itemNoEb++)
            {
                int ebBlockNo = this.BlockNoFromItemNo(itemNoEb, "EB", "digital", arg.Context.DeviceTypeId);
                DtmMethodArgument ebArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, ebBlockNo);

                if (this.EbMwDigitalInputVisible(ebArg))
                {
                    // An input is offered only if it is visible and the AB block three numbers
                    // below its EB block has a local relay mode of 14, 15, 16 or 17.
                    if (arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", ebBlockNo - 3).ValueInt == 14 ||
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", ebBlockNo - 3).ValueInt == 15 ||
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", ebBlockNo - 3).ValueInt == 16 ||
                        (arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", ebBlockNo - 3).ValueInt == 17))
                    {
                        // A digital input on block 8 is listed with the value 30008, and its label
                        // is built from the input's item number.
                        rc.Items.Add(new SelctionListItem(ebBlockNo + AbEbDigitalTypeOffset, arg.Dictionary.Text("sId_69", itemNoEb.ToString()))); // Zuweisung auch wenn nal=17
                    }
                }

            }

            return rc;
        }

        /// <summary>
        /// Liste der möglichen Messstellen/Ausgänge die in der Liste angezeigt werden
        /// </summary>
        [DtmFunctionAttribute("Liste der möglichen Messstellen/Ausgänge die in der Liste angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList SimulationVariableList(DtmMethodArgument arg)
        {
            int AbTypeOffset = 10000;
            int AbCurrentTypeOffset = 20000;
            int AbEbDigitalTypeOffset = 30000;

            // The same three offsets as SimulationGroupList are used, so the stored group value
            // shows which kind of output was picked.
            int simulationGroup = arg.Variables.GetVariable("SimulationGroup").ValueInt;

            SelectionList rc = new SelectionList();

            // The bounds are strict: a group of 10005 gives one entry with the value 10000, and
            // 20003 gives 20000. A group of exactly 10000 or 20000, or anything up to 10000, falls
            // through to the measuring-point choices 0 to 3.
            if (simulationGroup > AbTypeOffset && simulationGroup < AbCurrentTypeOffset)
            {
                rc.Items.Add(new SelctionListItem(AbTypeOffset, arg.Dictionary.Text("18")));
            }
            else if (simulationGroup > AbCurrentTypeOffset && simulationGroup < AbEbDigitalTypeOffset)
            {
                rc.Items.Add(new SelctionListItem(AbCurrentTypeOffset, arg.Dictionary.Text("10131")));
            }
            else if (simulationGroup > AbEbDigitalTypeOffset)
            {
                // Digital inputs get a single entry with the value 30000; it uses the same
                // dictionary text as the relay entry.
                rc.Items.Add(new SelctionListItem(AbEbDigitalTypeOffset, arg.Dictionary.Text("10131")));
            }
            else
            {
                rc.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("3804")));
                rc.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("9")));
                rc.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("11")));
                rc.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("10")));
            }
            return rc;
        }

        #endregion

        #region Unit Lists

        /// <summary>
        /// Auswahl Einheiten für Überdruck bei Anwendung Druckbeaufschlagter Behälter
        /// </summary>
        [DtmFunctionAttribute("Auswahl Einheiten für Überdruck bei Anwendung Druckbeaufschlagter Behälter")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList OverpressureUnitList(DtmMethodArgument arg)
        {
            SelectionList rcList = new SelectionList();
            // These are unit codes passed to UnitList; the order here is the order the list shows
            // them in.
            int[] rcUnits = { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };

            // The loop uses whatever array CheckSiLimited returns, so the number and order of
            // entries depend on that call.
            rcUnits = this.CheckSiLimited(rcUnits, arg);
            for (int i = 0; i < rcUnits.Length; i++)
            {
                UnitList units = new UnitList(2);
                // Each entry's value is the unit code as a string, and its text is the unit name
                // UnitList gives for that code.
                rcList.Items.Add(new SelctionListItem(rcUnits[i].ToString(), units.Unit(rcUnits[i])));
            }
            return rcList;
        }
        #endregion


        /// <summary>
        /// Contacts 11 and 12 are always listed. Contacts 13 and 14 are added together with the
        /// IsMet862 condition and the argument, and FilterVisibleItems runs last with
        /// GenerateMaxEnumList, after all four entries are in place.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList FbTotalizerResetContactList(DtmMethodArgument arg)
        {
            SelectionList rc = new SelectionList();
            rc.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("sId_69", "1")));
            rc.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("sId_69", "2")));
            rc.Items.AddExt(new SelctionListItem("13", arg.Dictionary.Text("sId_69", "3")), new BoolFunction(this.IsMet862), arg);
            rc.Items.AddExt(new SelctionListItem("14", arg.Dictionary.Text("sId_69", "4")), new BoolFunction(this.IsMet862), arg);
            rc.FilterVisibleItems(arg.GenerateMaxEnumList);
            return rc;
        }

        /// <summary>
        /// Offers two fixed file types, stored as the values 130 and 131.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MbFileTypeList(DtmMethodArgument arg)
        {
            SelectionList rc = new SelectionList();
            rc.Items.Add(new SelctionListItem("130", "CSV")); // Csv file
            rc.Items.Add(new SelctionListItem("131", "GND"));
            return rc;
        }

        /// <summary>
        /// Builds 48 entries in half-hour steps, from "00:00" to "23:30".
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MbTriggerTimeList(DtmMethodArgument arg)
        {
            SelectionList rc = new SelectionList();
            int primaryTypeOffset;
            int itemNo = 0;
            for (int hours = 0; hours <= 23; hours++)
            {
                for (int min = 1; min <= 2; min++)
                {
                    // The inner loop runs twice per hour; the first pass shows minute 00 and the
                    // second shows minute 30.
                    if (min == 1)
                        primaryTypeOffset = 0;
                    else
                        primaryTypeOffset = 30;
                    rc.Items.Add(new SelctionListItem(itemNo.ToString(), hours.ToString("00") + ":" + primaryTypeOffset.ToString("00")));

                    // The value grows by 1800 per half-hour step, which is the number of seconds
                    // since midnight: "00:30" is 1800, "01:00" is 3600 and "23:30" is 84600.
                    itemNo = itemNo + 1800;
                }
            }
            return rc;
        }

        /// <summary>
        /// Beschreibung welches Relais als Störmelderelais verwendet werden kann        
        /// </summary>
        [DtmFunctionAttribute("Beschreibung welches Relais als Störmelderelais verwendet werden kann")]
        [UsedVariables("MaxRelaisCount")]
        [UsedFunctions("")]
        public string SafeRelaisNoteLabel(DtmMethodArgument arg)
        {
            // The relay count is read as a string and put straight into the note text.
            string maxRelaisCounter = arg.Variables.GetVariable("MaxRelaisCount").ValueStr;
            return arg.Dictionary.Text("tobias_sId_101", maxRelaisCounter);
        }

        /// <summary>
        /// Label für Seite LockUnlock/Nav-Baum
        /// </summary>
        [DtmFunctionAttribute("Label für Seite LockUnlock/Nav-Baum")]
        [UsedVariables("")]
        [UsedFunctions("DeviceLocked")]
        public string LockUnlockLabelId(DtmMethodArgument arg)
        {
            // Returns a dictionary id, not translated text, so the caller looks up the label
            // itself.
            if (this.DeviceLocked(arg))
            {
                return "tobias_sId_4"; // Locking active 
            }
            else
            {
                return "tobias_sId_236"; // Locking inactive 
            }
        }

        /// <summary>
        /// Label für die Relais-Eingangsseite
        /// </summary>
        [DtmFunctionAttribute("Label für die Relais-Eingangsseite")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string RelaisLabelPage(DtmMethodArgument arg)
        {
            // In pump mode the page gets one shared label; otherwise the label names the relay by
            // the item number worked out from the argument's AB block number.
            if (this.CheckForPumpMode(arg))
            {
                return arg.Dictionary.Text("tobias_sId_105");
            }
            else
            {
                int itemNumber = this.ItemNoFromBlockNo(arg.BlockNo, "AB", arg.Context.DeviceTypeId);
                return arg.Dictionary.Text("4347", itemNumber.ToString());
            }


        }

        /// <summary>
        /// Label für die Info auf der Seite Störmelderelais
        /// </summary>
        [DtmFunctionAttribute("Label für die Info auf der Seite Störmelderelais")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string FalseSaveRelayInfoLabel(DtmMethodArgument arg)
        {
            // Refers to the last relay: its item number is MaxRelaisCount. If that relay's block
            // has no AbSourceBlock variable, the source number shown falls back to 1.
            int i = 1;
            int item = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
            int n = this.BlockNoFromItemNo(item, "AB", "relais", arg.Context.DeviceTypeId);
            arg.Variables.GetVariable("AbSourceBlock", "AB", n);
            var sourceBlockVar = arg.Variables.GetVariable("AbSourceBlock", "AB", n);
            if (sourceBlockVar != null)
                i = arg.Variables.GetVariable("AbSourceBlock", "AB", n).ValueInt;
            // With MaxRelaisCount 3 and that relay sourced from block 2, the text is filled with
            // "3" and "2".
            return arg.Dictionary.Text("BrandtK_sId_181204_121527", item.ToString(), i.ToString());
        }

        /// <summary>
        /// Label für die Seite Sensorkennwerte Max. Messgröße (x mA)
        /// </summary>
        [DtmFunctionAttribute("Label für die Seite Sensorkennwerte Max. Messgröße (x mA)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string EbRangeMaxLabel(DtmMethodArgument arg)
        {
            // The FB block is found from the EB node's block number, and that FB block's sensor
            // type selects the label.
            int fbblockNo = FbNofromEbNodeBlockNo(arg);
            string labelId = "BrandtK_sId_181119_162643";            

            // Sensor types 3 to 6 get the alternative label. Types 1 and 10, and any type not
            // named here, keep the default id that was set before the switch.
            switch (arg.Variables.GetVariable("FbSensorType", "FB", fbblockNo).ValueInt)
            {
                case 3:
                case 4:
                case 5:
                case 6:
                    labelId =  "BrandtK_sId_190329_095837";
                    break;
                case 1:
                case 10:
                    labelId =  "BrandtK_sId_181119_162643";
                    break;                
            }
            return labelId;
        }

        /// <summary>
        /// Label für die Seite Sensorkennwerte Min. Messgröße (x mA)
        /// </summary>
        [DtmFunctionAttribute("Label für die Seite Sensorkennwerte Min. Messgröße (x mA)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string EbRangeMinLabel(DtmMethodArgument arg)
        {
            int fbblockNo = FbNofromEbNodeBlockNo(arg);
            string labelId = "BrandtK_sId_181119_162705";
            // Same choice as EbRangeMaxLabel, with the matching minimum-range ids.
            switch (arg.Variables.GetVariable("FbSensorType", "FB", fbblockNo).ValueInt)
            {
                case 3:
                case 4:
                case 5:
                case 6:
                    labelId = "BrandtK_sId_190329_095804";
                    break;
                case 1:
                case 10:
                    labelId = "BrandtK_sId_181119_162705";
                    break;
            }
            return labelId;
        }

        /// <summary>
        /// Überschrift für die Seite Sensoreingang
        /// </summary>
        [DtmFunctionAttribute("Überschrift für die Seite Sensoreingang")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string MetSensorSelectionV2Header(DtmMethodArgument arg)
        {
            // Each header joins the page title and the measuring-point text, built from the
            // argument's block number, with one space. For block 2 this gives the page title
            // followed by the point text for "2".
            string rc = arg.Dictionary.Text("BrandtK_sId_190328_112013");
            rc += " " + arg.Dictionary.Text("7142", arg.BlockNo.ToString());
            return rc;
        }

        /// <summary>
        /// Überschrift für die Seite Sensorkennwerte
        /// </summary>
        [DtmFunctionAttribute("Überschrift für die Seite Sensorkennwerte")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string MetSensorValueSelHeader(DtmMethodArgument arg)
        {
            // Same title-plus-point pattern as the sensor input header, with the sensor-value
            // title.
            string rc = arg.Dictionary.Text("oskar_sId_781");
            rc += " " + arg.Dictionary.Text("7142", arg.BlockNo.ToString());
            return rc;
        }

        /// <summary>
        /// Überschrift für die Seite Messbereich
        /// </summary>
        [DtmFunctionAttribute("Überschrift für die Seite Messbereich")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string AdjustmentHeader(DtmMethodArgument arg)
        {
            // Same title-plus-point pattern, with the measuring-range title.
            string rc = arg.Dictionary.Text("3501");
            rc += " " + arg.Dictionary.Text("7142", arg.BlockNo.ToString());
            return rc;
        }

        /// <summary>
        /// Überschrift für die Seite Abgleicheinheit
        /// </summary>
        [DtmFunctionAttribute("Überschrift für die Seite Abgleicheinheit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string AdjustmentUnitHeader(DtmMethodArgument arg)
        {
            // Same title-plus-point pattern, with the adjustment-unit title.
            string rc = arg.Dictionary.Text("7018");
            rc += " " + arg.Dictionary.Text("7142", arg.BlockNo.ToString());
            return rc;
        }

        /// <summary>
        /// Überschrift für die Seite Skalierung
        /// </summary>
        [DtmFunctionAttribute("Überschrift für die Seite Skalierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string ScalingHeader(DtmMethodArgument arg)
        {
            // Same title-plus-point pattern, with the scaling title.
            string rc = arg.Dictionary.Text("3904");
            rc += " " + arg.Dictionary.Text("7142", arg.BlockNo.ToString());
            return rc;
        }

        /// <summary>
        /// Überschrift für die Seite Linearisierung
        /// </summary>
        [DtmFunctionAttribute("Überschrift für die Seite Linearisierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LinearizationHeader(DtmMethodArgument arg)
        {
            // Same title-plus-point pattern, with the linearization title.
            string rc = arg.Dictionary.Text("3911");
            rc += " " + arg.Dictionary.Text("7142", arg.BlockNo.ToString());
            return rc;
        }

        /// <summary>
        /// Überschrift für die Seite Messaufgabe
        /// </summary>
        [DtmFunctionAttribute("Überschrift für die Seite Messaufgabe")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string MeasurementTaskHeader(DtmMethodArgument arg)
        {
            string rc = arg.Dictionary.Text("oskar_sId_782");
            // In assistant mode the title is swapped for the same text LinearizationHeader uses;
            // the point text is added in both cases.
            if (arg.AssistantMode)
                rc = arg.Dictionary.Text("3911");
            rc += " " + arg.Dictionary.Text("7142", arg.BlockNo.ToString());
            return rc;
        }

        /// <summary>
        /// Überschrift für die Assistentenseite Leerdistanz/Höhenkorrektur
        /// </summary>
        [DtmFunctionAttribute("Überschrift für die Assistentenseite Leerdistanz/Höhenkorrektur")]
        [UsedVariables("")]
        [UsedFunctions("IsLinearisationQhTable, IsDistanceMeasurement")]
        public string LinAssistEmptyDistanceFlowQhHeader(DtmMethodArgument arg)
        {
            // The first assignment is replaced in every branch below. Distance measurement gives
            // the same id whether or not a QH table is used, so only non-distance measurement
            // depends on IsLinearisationQhTable.
            string rc = arg.Dictionary.Text("Tobias_sId_130325_165634");
            if (this.IsLinearisationQhTable(arg))
            {
                if (this.IsDistanceMeasurement(arg))
                    rc = arg.Dictionary.Text("Tobias_sId_130325_165634"); //Leerdistanz für Füllstandsmessung
                else
                    rc = arg.Dictionary.Text("BrandtK_sId_200526_132728"); //Höhenkorrektur
            }
            else
            {
                if (this.IsDistanceMeasurement(arg))
                    rc = arg.Dictionary.Text("Tobias_sId_130325_165634"); //Leerdistanz für Füllstandsmessung
                else
                    rc = arg.Dictionary.Text("oskar_sId_130319_112538"); //Leerdistanz für Durchflussmessung
            }
            return rc;
        }

        /// <summary>
        /// Auf der Seite Skalierung Notiz versionsabhängig anzeigen
        /// </summary>
        [DtmFunctionAttribute("Auf der Seite Skalierung Notiz versionsabhängig anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string ScalingFormatLabel(DtmMethodArgument arg)
        {
            // IsCompatibleVersion is asked about "C" using the device variables, and the answer
            // selects which of the two notes is returned as text.
            if (this.IsCompatibleVersion("C", arg.Variables))
                return arg.Dictionary.Text("BrandtK_sId_200519_133928");
            else
                return arg.Dictionary.Text("oskar_sId_130322_090234");
        }

    }
}
