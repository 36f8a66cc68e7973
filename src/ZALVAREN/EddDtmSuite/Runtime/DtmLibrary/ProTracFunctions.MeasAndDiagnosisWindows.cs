/*
 * Builds the selection lists, unit lists and window layouts for this device family. Entries are
 * chosen from device variables, the bus type read from the context's device type id, the user role
 * and version checks. Some lists add fixed entries. Gated lists either attach a visibility
 * predicate to an entry and pass the list to FilterVisibleItems, or test free and used inputs
 * directly, listing every entry when GenerateMaxEnumList is set. The measurement window returns a
 * flat list, while the diagnosis window returns named blocks; child rows go to whichever block was
 * created last, so the order of block creation decides where each row lands.
 */
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class ProTracFunctions : PlicsMethods
    {
        // -------------------------------
        // reset

        [DtmFunction("")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("IsResetItemRealValueCorrectionVisible,IsResetItemVapourCompensationVisible,IsResetItemFailorMemoryVisible")]
        [DDExportableList]
        public override SelectionList ResetAuswahl(
                                            DtmMethodArgument arg)
        {
            // Values 1, 7 and 15 are added with plain Add and carry no predicate; the other four
            // go through AddExt, which pairs each item with a BoolFunction and the argument to
            // call it with. Entries are added in the order 1, 7, 6, 15, 24, 100, 22, so item
            // values do not follow their position in the list.
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4550")));

            selectionList.Items.Add(new SelctionListItem(7, arg.Dictionary.Text("3346")));

            // Item 6 is offered only when IsZalvarenService returns true for this argument.
            selectionList.Items.AddExt(new SelctionListItem(6, arg.Dictionary.Text("editor1_sId_131001_090346")),
                new BoolFunction(IsZalvarenService), arg);

            selectionList.Items.Add(new SelctionListItem(15, arg.Dictionary.Text("4652")));

            // The three predicates from here down are also named as literal text in the
            // UsedFunctions attribute, so renaming one of them means updating that string as well.
            selectionList.Items.AddExt(new SelctionListItem(24, arg.Dictionary.Text("editor1_sId_460")),
                new BoolFunction(IsResetItemRealValueCorrectionVisible), arg);

            selectionList.Items.AddExt(new SelctionListItem(100, arg.Dictionary.Text("7606")),
                new BoolFunction(IsResetItemVapourCompensationVisible), arg);

            selectionList.Items.AddExt(new SelctionListItem(22, arg.Dictionary.Text("7824")),
                new BoolFunction(IsResetItemFailorMemoryVisible), arg);

            // The predicates are not evaluated in this method; FilterVisibleItems receives
            // GenerateMaxEnumList, the same flag the input lists below use to return their full
            // set.
            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// True only when both checks pass; &amp;&amp; short-circuits, so StandardizationVisible is
        /// not called when the variables fail the version check against "A". ResetAuswahl attaches
        /// this predicate to entry 24.
        /// </summary>
        [DtmFunction("Prüft ob Reset Istwertkorrektur verfügbar")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,StandardizationVisible")]
        public virtual bool IsResetItemRealValueCorrectionVisible(DtmMethodArgument arg)
        {
            bool visible = false;
            if (IsCompatibleVersion("A", arg.Variables) && StandardizationVisible(arg))
            {
                visible = true;
            }

            return visible;
        }

        /// <summary>
        /// Same shape as the check above, with version "F" and InpVaporCompVisible; ResetAuswahl
        /// attaches it to entry 100. InpVaporCompVisible also gates the vapour rows in the
        /// AdjustResult block of DiagnosisWindowList.
        /// </summary>
        [DtmFunction("Prüft ob Reset Dampfdichtekompensation verfügbar")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,InpVaporCompVisible")]
        public virtual bool IsResetItemVapourCompensationVisible(DtmMethodArgument arg)
        {
            bool visible = false;
            if (IsCompatibleVersion("F", arg.Variables) && InpVaporCompVisible(arg))  
            {
                visible = true;
            }

            return visible;
        }

        /// <summary>
        /// Depends only on the user role in arg.Context: any DtmUser other than DtmUsers.Kunde gets
        /// entry 22 of ResetAuswahl. No device variable or version is consulted.
        /// </summary>
        [DtmFunction("Prüft ob Reset Fehlerspeicher verfügbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsResetItemFailorMemoryVisible(DtmMethodArgument arg)
        {
            bool visible = false;

            if (arg.Context.DtmUser != DtmContext.DtmUsers.Kunde)
            {
                visible = true;
            }

            return visible;
        }

        // -------------------------
        // Alarm schalten über onlabfrage

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList CurrentXRayAlarmList(DtmMethodArgument arg)
        {
            // Fixed list with values 0 and 1, independent of device state and of
            // GenerateMaxEnumList.
            SelectionList selectionList = new SelectionList();

            selectionList.Items.Add(new SelctionListItem((0), arg.Dictionary.Text("editor1_sId_450")));  // Static Alarm         
            selectionList.Items.Add(new SelctionListItem((1), arg.Dictionary.Text("editor1_sId_451")));  // Moving Alarm

            return selectionList;
        }

        // -------------------------
        // Feuchtekompensation

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList InpMoistList(DtmMethodArgument arg)
        {
            // Single fixed entry with value 1 and no value 0 entry; its text key is the one used
            // for the analog current input entries in InpBeltSpeedList and InpFlowList.
            SelectionList selectionList = new SelectionList();

            selectionList.Items.Add(new SelctionListItem((1), arg.Dictionary.Text("7668")));              // Analog current input

            return selectionList;
        }

        // -------------------------
        // Belt speed input

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsAnalogInputFree,IsDigitalInputFree")]
        [DDExportableList]
        public SelectionList InpBeltSpeedList(DtmMethodArgument arg)
        {
            // Values 0 to 3 are returned in order; 0 is always present, and the others depend on
            // which inputs are free for belt speed, unless GenerateMaxEnumList asks for all of
            // them.
            SelectionList selectionList = new SelectionList();

            // With GenerateMaxEnumList set the free-input checks are skipped, so every value the
            // list can hold is present even when the inputs are already assigned.
            if (arg.GenerateMaxEnumList)
            {        

                selectionList.Items.Add(new SelctionListItem((0), arg.Dictionary.Text("editor1_sId_233")));              // Keine
                selectionList.Items.Add(new SelctionListItem((1), arg.Dictionary.Text("7668")));                         // Analog current input

                selectionList.Items.Add(new SelctionListItem((2), arg.Dictionary.Text("7669")));                         // Digital frequency input
                selectionList.Items.Add(new SelctionListItem((3), arg.Dictionary.Text("7827")));                         // Digital switching input
            }
            else
            {
                selectionList.Items.Add(new SelctionListItem((0), arg.Dictionary.Text("editor1_sId_233")));    // Keiner
                // Example: analog input taken and digital input free gives 0, 2, 3; analog free
                // and digital taken gives 0, 1; both taken gives only 0.
                if (IsAnalogInputFree(enAnalogInput.inpAnalogBS, arg)) selectionList.Items.Add(new SelctionListItem((1), arg.Dictionary.Text("7668")));          // Analog current input

                // One free digital input enables both 2 and 3, because the frequency and switching
                // modes share the same enDigInput.inpDigBS check.
                if (IsDigitalInputFree(enDigInput.inpDigBS, arg))
                {
                    selectionList.Items.Add(new SelctionListItem((2), arg.Dictionary.Text("7669")));          // Digital frequency input
                    selectionList.Items.Add(new SelctionListItem((3), arg.Dictionary.Text("7827")));          // Digital switching input
                }
            }
            return selectionList;
        }

        // -------------------------
        // Units

        [DtmFunction("Liste der Einheiten für Prozessgeschwindigkeit")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList]
        public SelectionList ProcessSpeedUnitList(DtmMethodArgument arg)
        {
            const int SF = 2; // sample frequency

            UnitList units = new UnitList(SF);
            SelectionList selectionList = new SelectionList();

            // Each number is a unit code that units.Unit turns into display text; the order here
            // is the order in which the entries are shown.
            int[] list = { 21, 120, 114, 115, 20, 116 };

            // The array is replaced by whatever CheckSiLimited returns, so the loop runs over that
            // result rather than over the six codes above.
            list = CheckSiLimited(list, arg);

            for (int i = 0; i < list.Length; i++)
            {
                // Item values are the code's decimal string, for example code 21 becomes "21",
                // unlike the int values of the other lists in this file.
                selectionList.Items.Add(new SelctionListItem(list[i].ToString(), units.Unit(list[i])));
            }

            return selectionList;
        }

        /// <summary>
        /// Fixed pair of values 0 and 1, independent of device state and of GenerateMaxEnumList.
        /// </summary>
        [DtmFunction("Liste der Einheiten für Prozessgeschwindigkeit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ProcessSpeedStopModeList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();

            selectionList.Items.Add(new SelctionListItem((0), arg.Dictionary.Text("7337"))); // nachricht "old"
            selectionList.Items.Add(new SelctionListItem((1), arg.Dictionary.Text("7338"))); // letzter Wert
    
            return selectionList;
        }

        // ------------------------------------
        //Stromausgang aktiviert/deaktiviert 
        [DtmFunction("Liste Stromausgang aktiviert/deaktiviert (nur für SIL")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList CurrentOutputActiveList(DtmMethodArgument arg)
        {
            // Fixed list with values 0 and 1; DiagnosisWindowList separately adds its
            // AnalogOutActive block only when CurrentOutputActiveVisible is true.
            SelectionList selectionList = new SelectionList();

            selectionList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("30041")));
            selectionList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("5253")));

            return selectionList;
        }

        // -------------------------
        // Flow input

        [DtmFunction("Liste der möglichen Eingänge für den Durchfluss")]
        [UsedVariables("OptTempcomp")]
        [UsedFunctions("IsAnalogInputFree,IsDigitalInputFree")]
        [DDExportableList]
        public SelectionList InpFlowList(DtmMethodArgument arg)
        {
            // Unlike InpBeltSpeedList there is no value 0 entry, so when both flow inputs are
            // occupied and GenerateMaxEnumList is false, the list comes back empty.
            SelectionList selectionList = new SelectionList();

            // GenerateMaxEnumList returns both values without checking whether the inputs are
            // free.
            if (arg.GenerateMaxEnumList)
            {
                selectionList.Items.Add(new SelctionListItem((1), arg.Dictionary.Text("7668")));        // Analog current input
                selectionList.Items.Add(new SelctionListItem((2), arg.Dictionary.Text("7669")));        // Digital frequency input
            }
            else
            {
                // Value 1 appears only while the analog flow input is free and value 2 only while
                // the digital flow input is free; DiagnosisWindowList reads InpFlow back as 1 for
                // the analog FlowRate row and as 2 for the digital one.
                if (IsAnalogInputFree(enAnalogInput.inpAnalogFlow, arg))
                {
                    selectionList.Items.Add(new SelctionListItem((1), arg.Dictionary.Text("7668")));    // Analog current input
                }

                if (IsDigitalInputFree(enDigInput.inpDigFlow, arg))
                {
                    selectionList.Items.Add(new SelctionListItem((2), arg.Dictionary.Text("7669")));    // Digital frequency input
                }
            }

            return selectionList;
       }

        // -------------------------
        // flowunit

        [DtmFunction("Liste der Einheiten für den Durchfluss")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList]
        public override SelectionList FlowUnitList(DtmMethodArgument arg)
        {
            const int SF = 2; // sample frequency

            UnitList units = new UnitList(SF);
            SelectionList selectionList = new SelectionList();

            // Fifteen unit codes in display order, handled the same way as in
            // ProcessSpeedUnitList: filtered through CheckSiLimited, then each code becomes an
            // item whose value is its decimal string.
            int[] list = { 24, 17, 138, 28, 131, 19, 29, 22, 16, 136, 235, 26, 15, 130, 27 };

            list = CheckSiLimited(list, arg);

            for (int i = 0; i < list.Length; i++)
            {
                selectionList.Items.Add(new SelctionListItem(list[i].ToString(), units.Unit(list[i])));
            }

            return selectionList;
        }

        [DtmFunction("Liste für Bezugsgröße bei App. Grenzstand u. Istwertkorrektur Slave")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList RelayValueSel2List(DtmMethodArgument arg)
        {
            // Note - This list is not difinition by standard      

            SelectionList selectionList = new SelectionList();

            // integer must correspond to Variables "RelayValueSel"

            selectionList.Items.Add(new SelctionListItem((0), arg.Dictionary.Text("6178")));   // Zählrate
            selectionList.Items.Add(new SelctionListItem((1), arg.Dictionary.Text("7688")));   // Messwert        
            // This list is returned through FilterVisibleItems, like ResetAuswahl.
            selectionList.Items.AddExt(new SelctionListItem(5, arg.Dictionary.Text("ZZ_Generator_sId_20190312_113715_16")),
                new BoolFunction(IsRelayValueListItemXrayAlarmVisible), arg);

            // Values 0 and 1 are plain entries, so only value 5 depends on
            // IsRelayValueListItemXrayAlarmVisible. The values 0, 1 and 5 are not consecutive, and
            // the note above ties them to RelayValueSel.
            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        // -------------------------------
        // Measurement values

        [DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("MeasValueWindowList")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            // Returns the same list as the measurement window, built anew on each call by
            // MeasValueWindowList.
            return MeasValueWindowList(arg);
        }

        /// <summary>
        /// Builds a flat list in two passes. The first depends on the bus type and picks measured
        /// values; the second depends only on ApplicationTypeSel and adds relay and current rows
        /// for every bus type. Example on a HART bus with ApplicationTypeSel 4 and the temperature
        /// input hidden: CountRate, ProcessValue, Density, GaugeTemperature, then RelayOut, then
        /// Current if IsHart returns true. The same application value on a pb bus gives the active
        /// channels and PaOut1 to PaOut3, then RelayOut, with Current again only if IsHart is true.
        /// </summary>
        [DtmFunction("Messwerte die im DTM-Messwertfenster angezeigt werden")]
        [UsedVariables("CountRate,ApplicationTypeSel,ProcessValue,Density,ProcessSpeed,SsSlaveOutput,XRaySlaveOutput,VaporSlaveOutput,WeighScaleSumSlaveOutput,ProcessTemperature,GaugeTemperature,ChannelAvailable,RelayOut,Current")]
        [UsedFunctions("InpTemperatureVisible,GetChannelName,GetChannelParaName,IsHart")]
        public override MvItemInfoList MeasValueWindowList(DtmMethodArgument arg)
        {
            // The bus type comes from the sub-device id built from arg.Context.DeviceTypeId; a bus
            // type that matches none of the cases below adds nothing in the first pass.
            ZalvarenSubDeviceId sds = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes BusType = sds.BusType;
            ZalvarenSubDeviceId.MeasuringTypes MeasType = sds.MeasType;

            MvItemInfoList measvals = new MvItemInfoList();

            switch (BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                case ZalvarenSubDeviceId.BusTypes.hart4L:

                    // Main-Process or Self-adjustment     
                    measvals.Items.Add(new MvItemInfo("CountRate", arg.Dictionary.Text("editor1_sId_452")));    // Zählrate

                    // ApplicationTypeSel values 3, 7, 8 and anything outside 0 to 10 add no
                    // process value here; 6, 9 and 10 add one only when their own slave output
                    // variable equals enOutput.scan.
                    switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
                    {
                        // Level switching
                        // Level continuous
                        // Interface
                        // Density
                        // Weightscale
                        case 0: case 1: case 2: case 4: case 5:

                            measvals.Items.Add(new MvItemInfo("ProcessValue", arg.Dictionary.Text("7688")));  // Messwert

                            // Density is added only for value 4; value 5 instead adds ProcessSpeed
                            // and the mass layer rows below.
                            if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 4) measvals.Items.Add(new MvItemInfo("Density", arg.Dictionary.Text("2914")));

                            if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 5)
                            {
                                // Prozess speed
                                measvals.Items.Add(new MvItemInfo("ProcessSpeed", arg.Dictionary.Text("7612")));

                                // Mass layer
                                if (MassLayerFeetVisible(arg)) measvals.Items.Add(new MvItemInfo("MassLayerFeet", arg.Dictionary.Text("editor1_sId_110927_090726")));
                                // The feet and meter rows share one text key and differ only in
                                // variable name; each has its own visibility check, so both,
                                // either or neither can appear.
                                if (MassLayerMeterVisible(arg)) measvals.Items.Add(new MvItemInfo("MassLayerMeter", arg.Dictionary.Text("editor1_sId_110927_090726")));
                            }

                            break;

                        //PointLevelSwitch
                        case 6:
                            if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == (int)enOutput.scan) measvals.Items.Add(new MvItemInfo("ProcessValue", arg.Dictionary.Text("7688")));
                            break;

                        case 9:
                            if (arg.Variables.GetVariable("VaporSlaveOutput").ValueInt  == (int)enOutput.scan) measvals.Items.Add(new MvItemInfo("ProcessValue", arg.Dictionary.Text("7688")));
                            break;
                        case 10:
                            if (arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt == (int)enOutput.scan) measvals.Items.Add(new MvItemInfo("ProcessValue", arg.Dictionary.Text("7688")));
                            break;
                    }

                    // Main-Process temperature
                    if (InpTemperatureVisible(arg)) measvals.Items.Add(new MvItemInfo("ProcessTemperature", arg.Dictionary.Text("7689")));

                    // Gauge temperature- only for testing dtm on service!
                    measvals.Items.Add(new MvItemInfo("GaugeTemperature", arg.Dictionary.Text("editor2_sId_205")));

                    break;

                case ZalvarenSubDeviceId.BusTypes.pb:

                    int anzChannelsPa = arg.Variables.GetVariable("ChannelAvailable").ValueInt;

                    // Indices 0 to 9 are tested against the ChannelAvailable value, which is read
                    // again from the variables on each pass. An active index i adds channel number
                    // i + 1, so index 0 becomes channel "1", and GetChannelParaName and
                    // GetChannelName give its variable name and text.
                    for (int i = 0; i < 10; i++)
                    {
                        if (IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, i))
                        {
                            int channelItem = i + 1;

                            string actualText = GetChannelName(channelItem.ToString(), arg.Dictionary);
                            string actualName = GetChannelParaName(channelItem.ToString());

                            measvals.Items.Add(new MvItemInfo(actualName, actualText));
                        }
                    }

                    // These three rows follow the channel rows whatever ChannelAvailable holds;
                    // the ff branch uses the same text keys with FfOut names.
                    measvals.Items.Add(new MvItemInfo("PaOut1", arg.Dictionary.Text("editor1_sId_429")));           // Ausgangswert 1
                    measvals.Items.Add(new MvItemInfo("PaOut2", arg.Dictionary.Text("editor1_sId_430")));           // Ausgangswert 2
                    measvals.Items.Add(new MvItemInfo("PaOut3", arg.Dictionary.Text("editor1_sId_431")));           // Ausgangswert3

                    break;

                case ZalvarenSubDeviceId.BusTypes.ff:

                    int anzChannelsFf = arg.Variables.GetVariable("ChannelAvailable").ValueInt;

                    // Same channel loop as in the pb branch; only the names of the three output
                    // rows after it differ.
                    for (int i = 0; i < 10; i++)
                    {
                        if (IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt, i))
                        {
                            int channelItem = i + 1;

                            string actualText = GetChannelName(channelItem.ToString(), arg.Dictionary);
                            string actualName = GetChannelParaName(channelItem.ToString());

                            measvals.Items.Add(new MvItemInfo(actualName, actualText));
                        }
                    }

                    measvals.Items.Add(new MvItemInfo("FfOut1", arg.Dictionary.Text("editor1_sId_429")));           // Ausgangswert 1
                    measvals.Items.Add(new MvItemInfo("FfOut2", arg.Dictionary.Text("editor1_sId_430")));           // Ausgangswert 2
                    measvals.Items.Add(new MvItemInfo("FfOut3", arg.Dictionary.Text("editor1_sId_431")));           // Ausgangswert3

                    break;
            }

            // relayout if visible
            // if adjustment or slaveout =Scan width current und variables

            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {

                // Level switching
                // Level continuous
                // Interface
                // Density
                // Weightscale
                // Vapour
                case 0: case 1: case 2: case 3: case 4: case 5: case 8:

                    // Values 0 to 5 and 8 always add RelayOut. This pass runs after the bus branch
                    // for every bus type, so Current is gated here by IsHart.
                    measvals.Items.Add(new MvItemInfo("RelayOut", arg.Dictionary.Text("7321")));        // Relaisausgang (Signal)

                    if (IsHart(arg)) measvals.Items.Add(new MvItemInfo("Current", arg.Dictionary.Text("3502")));           // Stromausgang

                    break;

                // PointLevelSwitch
                case 6:

                    // For 6, 9 and 10, both rows depend on the matching slave output being
                    // enOutput.scan, the same test the first pass used for their ProcessValue row.
                    if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == (int)enOutput.scan)
                    {
                        measvals.Items.Add(new MvItemInfo("RelayOut", arg.Dictionary.Text("7321")));       // Relaisausgang (Signal)
                        if (IsHart(arg)) measvals.Items.Add(new MvItemInfo("Current", arg.Dictionary.Text("3502")));          // Stromausgang
                    }
                    break;

                // XRayLine
                case 7:

                    // Value 7 always shows RelayOut, but Current needs both XRaySlaveOutput equal
                    // to enOutput.scan and IsHart; this value adds no process value in the first
                    // pass.
                    measvals.Items.Add(new MvItemInfo("RelayOut", arg.Dictionary.Text("7321")));        // Relaisausgang (Signal)

                    if (arg.Variables.GetVariable("XRaySlaveOutput").ValueInt == (int)enOutput.scan)
                    {
                        if (IsHart(arg)) measvals.Items.Add(new MvItemInfo("Current", arg.Dictionary.Text("3502")));       // Stromausgang
                    }
                    break;

                case 9:

                    if (arg.Variables.GetVariable("VaporSlaveOutput").ValueInt == (int)enOutput.scan)
                    {
                        measvals.Items.Add(new MvItemInfo("RelayOut", arg.Dictionary.Text("7321")));        // Relaisausgang (Signal)
                        if (IsHart(arg)) measvals.Items.Add(new MvItemInfo("Current", arg.Dictionary.Text("3502")));           // Stromausgang
                    }
                    break;

                case 10:

                    if (arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt == (int)enOutput.scan)
                    {
                        measvals.Items.Add(new MvItemInfo("RelayOut", arg.Dictionary.Text("7321")));        // Relaisausgang (Signal)
                        if (IsHart(arg)) measvals.Items.Add(new MvItemInfo("Current", arg.Dictionary.Text("3502")));           // Stromausgang
                    }
                    break;

            }

            // An ApplicationTypeSel outside 0 to 10 leaves only the rows from the bus-dependent
            // pass.
            return measvals;
        }

        // -------------------------------
        // Diagnosis values

        [DtmFunction("Diagnosewerte die im DTM-Diagnosefenster angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("IsDigitalInputFrequencyUsed,IsDigitalInputSwitchingUsed,IsAnalogInputUsed,CurrentOutputActiveVisible")]
        public override MvItemInfoList DiagnosisWindowList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId sds = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes BusType = sds.BusType;
            ZalvarenSubDeviceId.MeasuringTypes MeasType = sds.MeasType;

            // The result carries its layout in Blocks, which is assigned a new collection here
            // before the first Add; every section below appends to it in order.
            MvItemInfoList measvals = new MvItemInfoList();
            measvals.Blocks = new MvItemInfoListCollection();

            // mvItemInfo is reused for every block, and each Items.Add goes to the block it points
            // at; creating a block earlier than its place here would move the following child rows
            // into it.
            MvItemInfo mvItemInfo;

            // Block with HART device info for all variants        
            mvItemInfo = new MvItemInfo("DeviceState", arg.Dictionary.Text("3606"));    // Gerätestatus
            // Set Content type to Status
            mvItemInfo.ContentType = "Status";
            measvals.Blocks.Add(mvItemInfo);

            // HART buses add no blocks of their own; pb adds a channel block, three output blocks
            // and a channel state block, and ff adds the same without the channel block. Any other
            // bus type adds none.
            switch (BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                    break;

                case ZalvarenSubDeviceId.BusTypes.pb:
                    mvItemInfo = new MvItemInfo("PaChannels", arg.Dictionary.Text("editor2_sId_360"));    // Kanalblock
                    measvals.Blocks.Add(mvItemInfo);

                    mvItemInfo = new MvItemInfo("PaOut1", arg.Dictionary.Text("editor1_sId_429"));            // Ausgangswert 1
                    measvals.Blocks.Add(mvItemInfo);

                    mvItemInfo = new MvItemInfo("PaOut2", arg.Dictionary.Text("editor1_sId_430"));            // Ausgangswert 2
                    measvals.Blocks.Add(mvItemInfo);

                    mvItemInfo = new MvItemInfo("PaOut3", arg.Dictionary.Text("editor1_sId_431"));            // Ausgangswert 3
                    measvals.Blocks.Add(mvItemInfo);

                    mvItemInfo = new MvItemInfo("ChannelStatePa", arg.Dictionary.Text("editor1_sId_110921_112440"));           // Kanalstatus
                    measvals.Blocks.Add(mvItemInfo);
                    break;

                case ZalvarenSubDeviceId.BusTypes.ff:
                    mvItemInfo = new MvItemInfo("FfOut1", arg.Dictionary.Text("editor1_sId_429"));            // Ausgangswert 1
                    measvals.Blocks.Add(mvItemInfo);

                    mvItemInfo = new MvItemInfo("FfOut2", arg.Dictionary.Text("editor1_sId_430"));            // Ausgangswert 2
                    measvals.Blocks.Add(mvItemInfo);

                    mvItemInfo = new MvItemInfo("FfOut3", arg.Dictionary.Text("editor1_sId_431"));            // Ausgangswert 3
                    measvals.Blocks.Add(mvItemInfo);

                    mvItemInfo = new MvItemInfo("ChannelStateFf", arg.Dictionary.Text("editor1_sId_110921_112440"));           // Kanalstatus
                    measvals.Blocks.Add(mvItemInfo);
                    break;
            }

            // Block with peak values for all variants
            mvItemInfo = new MvItemInfo("PeakValues", arg.Dictionary.Text("editor1_sId_436")); // Schleppzeiger
            // The block is added to Blocks and then filled; its four child names match the entries
            // of DiagnosisWindowPeakValueList.
            measvals.Blocks.Add(mvItemInfo);

            mvItemInfo.Items.Add(new MvItemInfo("PeakMeasValMin", arg));        // Min
            mvItemInfo.Items.Add(new MvItemInfo("PeakMeasValMinTime", arg));    // Time   
            mvItemInfo.Items.Add(new MvItemInfo("PeakMeasValMax", arg));        // Max   
            mvItemInfo.Items.Add(new MvItemInfo("PeakMeasValMaxTime", arg));    // Time

            // Block with peak temp for all variants
            mvItemInfo = new MvItemInfo("PeakValuesTemp", arg.Dictionary.Text("editor2_sId_372")); // Schleppzeiger Temperatur
            // Same pattern for the temperature peaks; the child names match
            // DiagnosisWindowPeakValueTempList.
            measvals.Blocks.Add(mvItemInfo);

            mvItemInfo.Items.Add(new MvItemInfo("PeakTempValMin", arg));       // Min
            mvItemInfo.Items.Add(new MvItemInfo("PeakTempValMinTime", arg));   // Time
            mvItemInfo.Items.Add(new MvItemInfo("PeakTempValMax", arg));       // Max
            mvItemInfo.Items.Add(new MvItemInfo("PeakTempValMaxTime", arg));   // Time

            // Electronic diagnosis values
            mvItemInfo = new MvItemInfo("Electronic", arg.Dictionary.Text("2237"));  // Elektronikversorgung
            // Three fixed electronics rows, added for every bus and application type.
            measvals.Blocks.Add(mvItemInfo);

            mvItemInfo.Items.Add(new MvItemInfo("GaugeTemperature", arg));              // Elektronik-Temperatur
            mvItemInfo.Items.Add(new MvItemInfo("PmtVoltageCalibration", arg));         // Hochspannung Kalibrierung          
            mvItemInfo.Items.Add(new MvItemInfo("PmtVoltageActual", arg));              // Hochspannung              

            // Adjustment result diagnosis values
            mvItemInfo = new MvItemInfo("AdjustResult", arg.Dictionary.Text("editor1_sId_334"));  // Kalibrierergebnisse
            // AdjustResult stays the current block through the application switch, the vapour rows
            // and the dynamic filter rows below; all of them land in it until the CountRate block
            // is created.
            measvals.Blocks.Add(mvItemInfo);

            mvItemInfo.Items.Add(new MvItemInfo("DeltaI", arg));                                    // Messbereich

            // Example: value 2 adds three rows after DeltaI; 3 and 8 add the two switching points,
            // plus PointLevelNumSamples when AdhereVisible is true.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                // Interface
                case 2:
                    mvItemInfo.Items.Add(new MvItemInfo("AdjDensityAbsCoeff", arg));           // Absorptionskoeffizient
                    mvItemInfo.Items.Add(new MvItemInfo("NullCountRate", arg));                 // Nullzählrate
                    mvItemInfo.Items.Add(new MvItemInfo("CorrelationCoeff", arg));              // Korrelationskoeffizient
                    break;

                // PointLevelSwitch
                // Vapour
                case 3: case 8:

                    // Point level switching limits
                    mvItemInfo.Items.Add(new MvItemInfo("PointLevelLowerSwitchingPoint", arg));    // Unterer Schaltpkt
                    mvItemInfo.Items.Add(new MvItemInfo("PointLevelUpperSwitchingPoint", arg));    // Oberer Schaltpkt

                    if (AdhereVisible(arg)) mvItemInfo.Items.Add(new MvItemInfo("PointLevelNumSamples", arg));     // Schaltverzögerung
                    break;

                // Weightscale sum
                case 5:
                    measvals.Items.Add(new MvItemInfo("CorrelationCoeff", ""));                 // Korrelationskoeffizient
                    break;
            }

            // The same InpVaporCompVisible check also gates entry 100 in ResetAuswahl, through
            // IsResetItemVapourCompensationVisible.
            if (InpVaporCompVisible(arg))
            {
               mvItemInfo.Items.Add(new MvItemInfo("VaporCorrectionFactor", arg));    // Dampfdichtekompensation
               mvItemInfo.Items.Add(new MvItemInfo("VaporGain", arg));                // Ergebnis Systemanpassung Dampfdichte
            }

            // Dynamic filter diagnosis
            if (DampingVisible(arg) && DiagnosisDampingFilterAutoVisible(arg)) // Dynamische Filterung ein
            {
                // Label
                mvItemInfo.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("Editor1_sId_160303_114816"), MvItemInfo.ContolTypeSelection.label));
        
                // The label row and these two rows appear only when DampingVisible and
                // DiagnosisDampingFilterAutoVisible are both true. The label uses the constructor
                // that takes plain text and a label control type, while the data rows pass arg.
                mvItemInfo.Items.Add(new MvItemInfo("AdaptiveFilterAccuracy", arg));            // Regelgenauigkeit
                mvItemInfo.Items.Add(new MvItemInfo("AdaptiveFilterTime", arg));                // Regelzeit
            }

            // Block with counts rate for all variants
            mvItemInfo = new MvItemInfo("CountRate", arg.Dictionary.Text("editor1_sId_452")); // Zählrate
            // Creating this block ends the AdjustResult section; its three rows are fixed.
            measvals.Blocks.Add(mvItemInfo);

            mvItemInfo.Items.Add(new MvItemInfo("CountRatePMT", arg));                  // Zählrate Gerät
            mvItemInfo.Items.Add(new MvItemInfo("DecayCompensationFactor", arg));       // Szintillator-Alterung
            mvItemInfo.Items.Add(new MvItemInfo("StandardizationFactor", arg));         // Normierungsfaktor

            // Digital And Analog Input
            if (IsDigitalInputFrequencyUsed(arg) || IsDigitalInputSwitchingUsed(arg))
            {
                // Digital Input level diagnosis values - digital inputs
                mvItemInfo = new MvItemInfo("DigitalInput", arg.Dictionary.Text("7662"));                 // Digitaleingänge
                // The block exists only when at least one digital mode is in use; each mode then
                // adds its own rows, so with both in use the frequency rows come before the
                // switching rows.
                measvals.Blocks.Add(mvItemInfo);

                if (IsDigitalInputFrequencyUsed(arg))
                {
                    mvItemInfo.Items.Add(new MvItemInfo("DigitalIn", arg));       // Eingangsfrequenz
                    // An InpFlow of 2 selects the digital FlowRate row, matching value 2 in
                    // InpFlowList, while the analog block uses 1. ProcessSpeed can appear here, in
                    // the switching part or in the analog block, depending on the InpProcessSpeed
                    // value each one tests.
                    if (InpFlowMeterVisible(arg) && arg.Variables.GetVariable("InpFlow").ValueInt == 2) mvItemInfo.Items.Add(new MvItemInfo("FlowRate", arg));     // Durchfluss Eingang
                    if (InpProcessSpeedVisible(arg) && arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 2) mvItemInfo.Items.Add(new MvItemInfo("ProcessSpeed", arg));        // Prozessgeschwindigkeit              
                }

                if (IsDigitalInputSwitchingUsed(arg))
                {
                    mvItemInfo.Items.Add(new MvItemInfo("DigitalInBool", arg));            // Digitaleingang

                    // Belt Speed
                    if (InpProcessSpeedVisible(arg) && arg.Variables.GetVariable("InpProcessSpeed").ValueInt == (int)ProcessSpeedInputMode.lineDownContact) mvItemInfo.Items.Add(new MvItemInfo("ProcessSpeed", arg));        // Belt speed

                }
            }

            // Analog Input
            if (IsAnalogInputUsed(arg))
            {
                // Analog level diagnosis values - analog inputs
                mvItemInfo = new MvItemInfo("AnalogIn", arg.Dictionary.Text("editor2_sId_97"));             // Analogeingänge
                // Created only when IsAnalogInputUsed is true. The AnalogIn row is always in it;
                // the other rows each need their own visibility check and, for speed and flow, the
                // matching input selection.
                measvals.Blocks.Add(mvItemInfo);

                mvItemInfo.Items.Add(new MvItemInfo("AnalogIn", arg));                                          // Analogeingang

                // Temperature
                if (InpTemperatureVisible(arg)) mvItemInfo.Items.Add(new MvItemInfo("ProcessTemperature", arg));            // Prozesstemperatur              

                // Belt Speed 
                if (InpProcessSpeedVisible(arg) && arg.Variables.GetVariable("InpProcessSpeed").ValueInt == (int)ProcessSpeedInputMode.current) mvItemInfo.Items.Add(new MvItemInfo("ProcessSpeed", arg));        // Belt Speed     

                // Flow meter
                if (InpFlowMeterVisible(arg) && arg.Variables.GetVariable("InpFlow").ValueInt == 1) mvItemInfo.Items.Add(new MvItemInfo("FlowRate", arg));      // Flow

                // Moistcomp
                if (InpMoistVisible(arg)) mvItemInfo.Items.Add(new MvItemInfo("MoistComp", arg));                      // Feuchtekompensation
            }

            // Device Information
            mvItemInfo = new MvItemInfo("DeviceInfo", arg.Dictionary.Text("sId_1"));          // Gerät Information
            // DeviceInfo is added for every variant; the two blocks after it are optional.
            measvals.Blocks.Add(mvItemInfo);

            // Current output Active ausgabe, wechsel
            if (CurrentOutputActiveVisible(arg))
            {
                mvItemInfo = new MvItemInfo("AnalogOutActive", arg.Dictionary.Text("3502"));                        // Stromausgang aktiviert
                measvals.Blocks.Add(mvItemInfo);
            }

            // Diagnosewerte Slaves ausgabe
            if (IsCompatibleVersion("J", arg.Variables))
            {
                // StateSlaves needs the version check against "J" and then either
                // IsCommunicationMaster or IsInputPossible; && short-circuits, so neither role
                // check runs when the version check fails.
                if (IsCommunicationMaster(arg) || IsInputPossible(arg))
                {
                    mvItemInfo = new MvItemInfo("StateSlaves", arg.Dictionary.Text("Editor1_sId_160303_084221"));   // Diagnosewerte Slaves
                    measvals.Blocks.Add(mvItemInfo);
                }
            }
            return measvals;
        }

        /// <summary>
        /// Flat list with no blocks and empty texts; the names equal the children of the PeakValues
        /// block in DiagnosisWindowList, so a renamed peak variable has to change in both places.
        /// </summary>
        [DtmFunction("Schleppzeiger die im DTM-Diagnosefenster angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override MvItemInfoList DiagnosisWindowPeakValueList(DtmMethodArgument arg)
        {
            MvItemInfoList measvals = new MvItemInfoList();

            measvals.Items.Add(new MvItemInfo("PeakMeasValMin", ""));        // Min
            measvals.Items.Add(new MvItemInfo("PeakMeasValMinTime", ""));    // Time      
            measvals.Items.Add(new MvItemInfo("PeakMeasValMax", ""));        // Max  
            measvals.Items.Add(new MvItemInfo("PeakMeasValMaxTime", ""));    // Time
            return measvals;
        }

        /// <summary>
        /// Same as the list above for the temperature peaks; the names equal the children of the
        /// PeakValuesTemp block in DiagnosisWindowList.
        /// </summary>
        [DtmFunction("Schleppzeiger die im DTM-Diagnosefenster angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public MvItemInfoList DiagnosisWindowPeakValueTempList(DtmMethodArgument arg)
        {
            MvItemInfoList measvals = new MvItemInfoList();

            measvals.Items.Add(new MvItemInfo("PeakTempValMin", ""));        // Min
            measvals.Items.Add(new MvItemInfo("PeakTempValMinTime", ""));    // Time      
            measvals.Items.Add(new MvItemInfo("PeakTempValMax", ""));        // Max  
            measvals.Items.Add(new MvItemInfo("PeakTempValMaxTime", ""));    // Time
            return measvals;
        }

    } // class ProTracFunctions

} // namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
