/*
 * Builds the device-documentation tree for message blocks, grouped under one hidden page per
 * nonzero message-block type and added to the caller's parent element. For each type, every block
 * from 1 to MaxMbCount whose MbType equals that type, and which sends by mail, SMS or lognet, gets
 * a hidden message page. That page carries an active flag and subpages for receivers, the send
 * criterion or send time, and the notification settings, plus an optional router page. The
 * IsPlicsMobile and IsPlicsMobile2 checks choose which variables and helpers supply each value.
 * All rows share one scratch string, and the method argument built at the start is replaced inside
 * the loop.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        //================================
        //  ----- Pages fuer Messages -----
        //================================
        private void ShowEventList(string sPageName, DtmLibrary.SXmlElement parentElement, int BlockNo)
        {
            // The helper object is looked up once through the context's function namespace. Its
            // device-kind checks (IsPlicsMobile, IsPlicsMobile2) and text builders are reused for
            // every block and type below.
            MetScanPrMethods metScanPrMethods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

            // The argument is first built for the caller's BlockNo, not for a message block. The
            // device-kind checks, the dictionary lookups and the lognet router check all go
            // through it. The notification-page step replaces it with one built for the current
            // message block, and from then on every later call receives that replacement.
            DtmMethodArgument dtmArg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);

            // These scratch strings are shared by every page. Each row assigns MbBaString or
            // MbFileString just before passing it to AddParameter, so no value has to survive from
            // one row to the next.
            String MbBaString = "";
            string MbFileString = "";
            string sEinheitString = "";
            // Offset holds a source block number, and only the event-criterion branches assign it
            // before reading it.
            int Offset;
            // BlockNoMsg starts at BlockNo, but the inner for loop resets it to 1, so that
            // starting value is never read as a message-block number.
            int BlockNoMsg = BlockNo;
            // These three flags are reset for every matching block, before MailFileType fills them
            // through ref.
            bool mail = false, sms = false, lognet = false;
            // Bit n-1 of MbList marks message block n as active. Line 192 and the file-type
            // branches later reuse this variable for other bit arrays, so the active flag reads
            // MbList again for each message block.
            ByteArray MbSelectionArray = new ByteArray(VariablesAccess.GetValue("MbList", BlockNo));
            // This is the upper bound of the inner block scan. If it is zero or negative, no
            // message pages are built, but the type pages are still added empty.
            int count = VariablesAccess.GetIntValue("MaxMbCount", BlockNo);
            //================================
            // Loop ueber alle MessageBlocks in der Sortierreihenfolge
            //================================
            foreach (BlockDefMB.MbTypes msgTyp in Enum.GetValues(typeof(DtmLibrary.BlockDefMB.MbTypes)))
            {
                // The visible message number restarts at 1 for each type, and it only advances
                // when a message page is actually created. For example, if blocks 2 and 5 are the
                // only Time blocks with a sending flag, their labels end in 1 and 2.
                int MsgTypNo = 1;
                // The enum member whose value is zero gets no type page at all. Every other member
                // gets one, even when no block matches it.
                if (msgTyp != 0)
                {
                    // The type page is hidden in the GUI and always receives a GUIVisible
                    // attribute. An enum member not covered by the four cases below gets no
                    // PageName or Label attributes.
                    SXmlElement typPage = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", false.ToString(), typPage);
                    switch (msgTyp)
                    {
                        case BlockDefMB.MbTypes.Time:
                            Documentation.AddAttribute("PageName", "TimeControlledMessages", typPage);
                            Documentation.AddAttribute("Label", dictionary.Text("6311"), typPage);
                            break;
                        case BlockDefMB.MbTypes.Status:
                            Documentation.AddAttribute("PageName", "StatusControlledMessages", typPage);
                            Documentation.AddAttribute("Label", dictionary.Text("6310"), typPage);
                            break;
                        case BlockDefMB.MbTypes.Value:
                            Documentation.AddAttribute("PageName", "EventControlledMessages", typPage);
                            Documentation.AddAttribute("Label", dictionary.Text("6309"), typPage);
                            break;
                        case BlockDefMB.MbTypes.ValueTime:
                            Documentation.AddAttribute("PageName", "EventTimeControlledMessages", typPage);
                            Documentation.AddAttribute("Label", dictionary.Text("editor1_sId_758"), typPage);
                            break;
                    }

                    // Every block is scanned once per type, so a block's pages appear only under
                    // the type page whose value equals its MbType.
                    for (BlockNoMsg = 1; BlockNoMsg <= count; BlockNoMsg++)
                    {
                        SXmlElement page;
                        //Infos um die Page zu erstellen

                        // check if this MessageBlock is in this list
                        int type = VariablesAccess.GetIntValue("MbType", BlockNoMsg);
                        if (type == (int)msgTyp)
                        {
                            //check if this is an email-block
                            mail = false; sms = false; lognet = false;
                            // The flags are cleared just before this call, so a flag set for an
                            // earlier block cannot carry over into this one. Which flags come back
                            // depends only on MbFileType.
                            MetScanPrMethods.MailFileType(VariablesAccess.GetIntValue("MbFileType", BlockNoMsg), ref mail, ref sms, ref lognet);

                            // This stays false except for a PlicsMobile2 lognet block whose number
                            // matches AccuStateVisAvailable. That block's threshold is shown
                            // instead as an extra row on the send-time pages of other blocks.
                            bool MbAkkuActive = false;

                            //---*** Page with Message settings ***---
                            if (metScanPrMethods.IsPlicsMobile2(dtmArg) && lognet)
                            {
                                Plicsmobile2Functions plicsmobile2Functions = DtmMethodsBase.GetFunctionsByNamespace(dtmArg.Context.FunctionNameSpace) as Plicsmobile2Functions;
                                // Because BlockNoMsg starts at 1, a return value of 0 never
                                // matches here, so no block is excluded in that case.
                                if (plicsmobile2Functions.AccuStateVisAvailable(dtmArg) == BlockNoMsg)
                                    MbAkkuActive = true;
                            }
                            // A block with none of the three flags, or one that is the accumulator
                            // block, is skipped entirely: no message page, and no advance of the
                            // visible number.
                            if ((mail || sms || lognet) && !MbAkkuActive)
                            {
                                // The message page is named Message plus the block number, so
                                // names stay unique across types. The label instead uses the
                                // per-type counter.
                                SXmlElement MsgPage = new SXmlElement("Page");
                                Documentation.AddAttribute("PageName", "Message" + BlockNoMsg.ToString(), MsgPage);
                                Documentation.AddAttribute("Label", dictionary.Text("6315") + " " + MsgTypNo++.ToString(), MsgPage);
                                Documentation.AddAttribute("GUIVisible", false.ToString(), MsgPage);

                                string msgActive = (new ByteArray(VariablesAccess.GetValue("MbList", BlockNo)).GetBit(BlockNoMsg - 1)) ? dictionary.Text("1") : dictionary.Text("2");
                                // The two true arguments apply only to this row. Every other row
                                // in this method uses the shorter AddParameter overload.
                                AddParameter("Active", dictionary.Text("6312"), msgActive, true, true, MsgPage);

                                //---------------
                                // receivers page
                                page = new SXmlElement("Page");
                                // All three sending kinds write to the same parameter name,
                                // MailAddress plus the block number. Mail adds a subject row, and
                                // SMS uses a different label text for the address.
                                Documentation.AddAttribute("Label", dictionary.Text("6272"), page);
                                Documentation.AddAttribute("PageName", "Receiver", page);
                                if (mail)
                                {
                                    // The -1 index passed here, as with MaxTbCount and MaxPbCount
                                    // below, differs from the block-number index used for MbType
                                    // or MbThreshold. The variable name already carries the block
                                    // number.
                                    AddParameter("MailAddress" + BlockNoMsg.ToString(), dictionary.Text("40"), VariablesAccess.GetValue("MailAddress" + BlockNoMsg.ToString(), -1), page);
                                    AddParameter("MailSubject" + BlockNoMsg.ToString(), dictionary.Text("6284"), VariablesAccess.GetValue("MailSubject" + BlockNoMsg.ToString(), -1), page);
                                }
                                if (sms)
                                {
                                    AddParameter("MailAddress" + BlockNoMsg.ToString(), dictionary.Text("29971"), VariablesAccess.GetValue("MailAddress" + BlockNoMsg.ToString(), -1), page);
                                }
                                if (lognet)
                                {
                                    AddParameter("MailAddress" + BlockNoMsg.ToString(), dictionary.Text("40"), VariablesAccess.GetValue("MailAddress" + BlockNoMsg.ToString(), -1), page);
                                }
                                MsgPage.AddElement(page);


                                // These literals must match the numeric values of
                                // BlockDefMB.MbTypes: 2 is Value, 4 ValueTime, 3 Status and 1
                                // Time, going by the labels used at lines 46 to 60.
                                if (type == 2) //Event
                                {
                                    // Event blocks get a send-criterion page. Which of the three
                                    // branches fills it depends on the device kind reported
                                    // through dtmArg.
                                    page = new SXmlElement("Page");
                                    Documentation.AddAttribute("Label", dictionary.Text("6313"), page);
                                    Documentation.AddAttribute("PageName", "Sendekriterium", page);

                                    // For PlicsMobile devices, the unit comes from the block's
                                    // MbSourceBlock through PlicsmobileFunctions. The hysteresis
                                    // row is added only when IsCompatibleVersion("C") holds.
                                    if (metScanPrMethods.IsPlicsMobile(dtmArg))
                                    {
                                        PlicsmobileFunctions plicsMobileFunctions = new PlicsmobileFunctions();
                                        int mbSourceBlock = VariablesAccess.GetIntValue("MbSourceBlock", BlockNoMsg);
                                        sEinheitString = DtmMethodsBase.UnitString(plicsMobileFunctions.GetUnitForInputValue(mbSourceBlock, devData), "VVO2");
                                        // The criterion text combines the mode text from
                                        // GetMbBaText, a slash, then the raw MbThreshold value
                                        // followed directly by the unit string.
                                        MbBaString = metScanPrMethods.GetMbBaText(VariablesAccess.GetIntValue("MbModeSel", BlockNoMsg), 2, BlockNoMsg, devData, dictionary, context.DeviceTypeId) + " / " + VariablesAccess.GetValue("MbThreshold", BlockNoMsg) + sEinheitString;
                                        AddParameter("VersandBei", dictionary.Text("6314"), MbBaString, page);
                                        if (metScanPrMethods.IsCompatibleVersion("C", devData))
                                        {
                                            MbBaString = VariablesAccess.GetValue("MbHysteresis", BlockNoMsg) + " %   " + metScanPrMethods.GetMbHystBezug(BlockNoMsg, devData, dictionary);
                                            AddParameter("MbHysteresis", dictionary.Text("3706"), MbBaString, page);
                                        }
                                    }
                                    else if (metScanPrMethods.IsPlicsMobile2(dtmArg))
                                    {
                                        // In the PlicsMobile2 branch, values are read through
                                        // dtmArg.Variables with the MB group and this block's
                                        // number. MbSourceBlock is read here and again in the else
                                        // branch.
                                        Offset = dtmArg.Variables.GetVariable("MbSourceBlock", "MB", BlockNoMsg).ValueInt;
                                        Plicsmobile2Functions plicsMobile2Functions = new Plicsmobile2Functions();
                                        // A source block of 16 produces a single percent-threshold
                                        // row and no hysteresis row. Any other source gives the
                                        // mode, threshold and unit row plus a hysteresis row, with
                                        // no version check.
                                        if (Offset == 16)
                                        {
                                            // The threshold is printed as an integer with a
                                            // percent sign, for example ValueInt 40 gives the text
                                            // followed by " 40%".
                                            MbBaString = dtmArg.Dictionary.Text("editor2_sId_171019_105843") + " " + dtmArg.Variables.GetVariable("MbThreshold", "MB", BlockNoMsg).ValueInt.ToString() + "%";
                                            AddParameter("VersandBei", dictionary.Text("6314"), MbBaString, page);
                                        }
                                        else
                                        {
                                            int mbSourceBlock = dtmArg.Variables.GetVariable("MbSourceBlock", "MB", BlockNoMsg).ValueInt;
                                            sEinheitString = DtmMethodsBase.UnitString(plicsMobile2Functions.GetUnitForInputValue(mbSourceBlock, dtmArg.Variables), "VVO2");
                                            MbBaString = metScanPrMethods.GetMbBaText(dtmArg.Variables.GetVariable("MbModeSel", "MB", BlockNoMsg).ValueInt, 2, BlockNoMsg, dtmArg.Variables, dtmArg.Dictionary, dtmArg.Context.DeviceTypeId) + " / " + VariablesAccess.GetValue("MbThreshold", BlockNoMsg) + sEinheitString;
                                            AddParameter("VersandBei", dictionary.Text("6314"), MbBaString, page);
                                            // Hysteresis is shown as its stored value, a percent
                                            // sign, three spaces, and the reference text from
                                            // GetMbHystBezug.
                                            MbBaString = VariablesAccess.GetValue("MbHysteresis", BlockNoMsg) + " %   " + metScanPrMethods.GetMbHystBezug(BlockNoMsg, devData, dictionary);
                                            AddParameter("MbHysteresis", dictionary.Text("3706"), MbBaString, page);
                                        }
                                    }
                                    else
                                    {
                                        // In the default branch, Offset is the source block. It
                                        // feeds both the unit lookup (together with MbValueSel)
                                        // and the FbTag lookups below.
                                        Offset = VariablesAccess.GetIntValue("MbSourceBlock", BlockNoMsg);
                                        sEinheitString = DtmMethodsBase.UnitString(metScanPrMethods.GetUnitForOutValue(VariablesAccess.GetIntValue("MbValueSel", BlockNoMsg), Offset, devData), "VVO2");
                                        // ItemNoFromBlockNo turns the source block into an item
                                        // number for the device type. That item number, not Offset
                                        // itself, decides the special case that follows.
                                        int offsetForFB = metScanPrMethods.ItemNoFromBlockNo(Offset, "FB", context.DeviceTypeId);
                                        // When FbTag is absent, the text shows mode, threshold and
                                        // unit without a tag.
                                        if (VariablesAccess.GetInstanceVariable("FbTag", Offset) != null)
                                        {
                                            // For device type id 160662, when the item number is
                                            // above 3, the text keeps the mode and tag but drops
                                            // the threshold and unit. Item numbers up to 3 and all
                                            // other device types include all four.
                                            if (context.DeviceTypeId == "160662" && offsetForFB > 3)
                                            {
                                                // PLICSversion 4 als mobile Alias
                                                MbBaString = metScanPrMethods.GetMbBaText(VariablesAccess.GetIntValue("MbModeSel", BlockNoMsg), 2, BlockNoMsg, devData, dictionary, context.DeviceTypeId) + " / " + dictionary.Text("6123") + ": " + VariablesAccess.GetValue("FbTag", Offset);
                                            }
                                            else
                                            {
                                                // alle anderen Plics
                                                MbBaString = metScanPrMethods.GetMbBaText(VariablesAccess.GetIntValue("MbModeSel", BlockNoMsg), 2, BlockNoMsg, devData, dictionary, context.DeviceTypeId) + " / " + VariablesAccess.GetValue("MbThreshold", BlockNoMsg) + sEinheitString + " / " + dictionary.Text("6123") + ": " + VariablesAccess.GetValue("FbTag", Offset);
                                            }
                                        }
                                        else
                                            MbBaString = metScanPrMethods.GetMbBaText(VariablesAccess.GetIntValue("MbModeSel", BlockNoMsg), 2, BlockNoMsg, devData, dictionary, context.DeviceTypeId) + " / " + VariablesAccess.GetValue("MbThreshold", BlockNoMsg) + sEinheitString;
                                        AddParameter("VersandBei", dictionary.Text("6314"), MbBaString, page);
                                        // As in the PlicsMobile branch, the hysteresis row depends
                                        // on IsCompatibleVersion("C").
                                        if (metScanPrMethods.IsCompatibleVersion("C", devData))
                                        {
                                            MbBaString = VariablesAccess.GetValue("MbHysteresis", BlockNoMsg) + " %   " + metScanPrMethods.GetMbHystBezug(BlockNoMsg, devData, dictionary);
                                            AddParameter("MbHysteresis", dictionary.Text("3706"), MbBaString, page);
                                        }
                                    }
                                    MsgPage.AddElement(page);
                                }
                                // Value-and-time blocks get a send-time page. It holds the time
                                // text, one row per assigned measuring point, an optional
                                // accumulator row, and an interval row.
                                if (type == 4)
                                {
                                    //Page Benachrichtigung
                                    page = new SXmlElement("Page");
                                    Documentation.AddAttribute("Label", dictionary.Text("6323"), page);
                                    Documentation.AddAttribute("PageName", "Sendezeitpunkt", page);

                                    // The same GetMbZeitText call, with true, is used for Time
                                    // blocks, so both pages show the send time the same way.
                                    MbBaString = metScanPrMethods.GetMbZeitText(BlockNoMsg, devData, dictionary, true);
                                    AddParameter("VersandZ", dictionary.Text("editor1_sId_744"), MbBaString, page);

                                    // MbCbAssignment is read from devData under the MB group. Bit
                                    // i-1 selects measuring point i in the loop below.
                                    MbSelectionArray = new ByteArray(devData.GetVariable("MbCbAssignment", "MB", BlockNoMsg).ValueStr);

                                    bool first = true;
                                    // The unit list is created once per page and maps each point's
                                    // CbValueUnit number to the text appended after the threshold.
                                    UnitList unitList = new UnitList(2);
                                    // MaxMstCount is read again on every pass, and the loop covers
                                    // points 1 up to that count, inclusive.
                                    for (int i = 1; i <= VariablesAccess.GetIntValue("MaxMstCount"); i++)
                                    {
                                        if (MbSelectionArray.GetBit(i - 1))
                                        {
                                            // Each selected point's row shows a fixed text and its
                                            // CbThreshold string. The unit and, when an FbTag
                                            // variable exists for the point, the tag are appended
                                            // to it.
                                            MbBaString = dtmArg.Dictionary.Text("editor1_sId_757") + " / " + devData.GetVariable("CbThreshold", "CB", i).ValueStr;
                                            int valueSel = devData.GetVariable("CbValueSel", "CB", i).ValueInt;
                                            MbBaString += " " + unitList.Unit(devData.GetVariable("CbValueUnit", "CB", i).ValueInt);
                                            if (dtmArg.Variables.GetVariable("FbTag", "FB", i) != null)
                                                MbBaString += " / " + dictionary.Text("6123") + " " + i.ToString() + ": " + devData.GetVariable("FbTag", "FB", i).ValueStr;

                                            // Only the first listed point carries the label text,
                                            // and later points get a single-space label, so the
                                            // rows read as one labelled list.
                                            if (first)
                                            {
                                                AddParameter("VersandM" + i.ToString(), dictionary.Text("editor1_sId_745"), MbBaString, page);
                                                first = false;
                                            }
                                            else
                                                AddParameter("VersandM" + i.ToString(), " ", MbBaString, page);
                                        }
                                    }
                                    // The accumulator row appears only for PlicsMobile2 lognet
                                    // blocks when AccuStateVis is true and AccuStateVisAvailable
                                    // returns a nonzero block number. The threshold is read from
                                    // that block, not from the current one.
                                    if (metScanPrMethods.IsPlicsMobile2(dtmArg) && lognet)
                                    {
                                        Plicsmobile2Functions plicsmobile2Functions = DtmMethodsBase.GetFunctionsByNamespace(dtmArg.Context.FunctionNameSpace) as Plicsmobile2Functions;
                                        if (plicsmobile2Functions.AccuStateVis(dtmArg))
                                        {
                                            int accuMbNo = plicsmobile2Functions.AccuStateVisAvailable(dtmArg);
                                            if (accuMbNo != 0)
                                            {
                                                MbBaString = dtmArg.Dictionary.Text("editor2_sId_171026_075056") + " " + dtmArg.Variables.GetVariable("MbThreshold", "MB", accuMbNo).ValueInt.ToString() + "%";
                                                // The accumulator row takes the list label only when
                                                // no point was listed before it. It does not clear
                                                // first, so it alone never causes the interval row.
                                                if (first)
                                                    AddParameter("VersandMAkku", dictionary.Text("editor1_sId_745"), MbBaString, page);
                                                else
                                                    AddParameter("VersandMAkku", " ", MbBaString, page);
                                            }
                                        }
                                    }
                                    // The interval row is added only when at least one measuring
                                    // point was listed. For example, if MbMinTimeIntervall is 150,
                                    // integer division by 60 shows "2 min".
                                    if (!first)
                                    {
                                        MbBaString = "" + (dtmArg.Variables.GetVariable("MbMinTimeIntervall", "MB", BlockNoMsg).ValueInt / 60).ToString() + " min";
                                        AddParameter("VersandI", dictionary.Text("editor1_sId_746"), MbBaString, page);
                                    }
                                    MsgPage.AddElement(page);

                                }
                                // Status blocks get a send-criterion page with one fixed text row
                                // and no values read from the block.
                                if (type == 3)
                                {
                                    page = new SXmlElement("Page");
                                    Documentation.AddAttribute("Label", dictionary.Text("6313"), page);
                                    Documentation.AddAttribute("PageName", "Sendekriterium", page);
                                    MbBaString = dictionary.Text("4219"); // EVENT_STATUS
                                    AddParameter("VersandBei", dictionary.Text("6314"), MbBaString, page);
                                    MsgPage.AddElement(page);
                                }
                                // Time blocks show the send time. On PlicsMobile2 lognet blocks
                                // they may add the accumulator row, under the same conditions as
                                // value-and-time blocks, always carrying the list label.
                                if (type == 1) //Timer-Block
                                {
                                    //Page Benachrichtigung
                                    page = new SXmlElement("Page");
                                    Documentation.AddAttribute("Label", dictionary.Text("6323"), page);
                                    Documentation.AddAttribute("PageName", "Sendezeitpunkt", page);

                                    MbBaString = metScanPrMethods.GetMbZeitText(BlockNoMsg, devData, dictionary, true);
                                    AddParameter("Versand", dictionary.Text("6324"), MbBaString, page);
                                    if (metScanPrMethods.IsPlicsMobile2(dtmArg) && lognet)
                                    {
                                        Plicsmobile2Functions plicsmobile2Functions = DtmMethodsBase.GetFunctionsByNamespace(dtmArg.Context.FunctionNameSpace) as Plicsmobile2Functions;
                                        if (plicsmobile2Functions.AccuStateVis(dtmArg))
                                        {
                                            int accuMbNo = plicsmobile2Functions.AccuStateVisAvailable(dtmArg);
                                            if (accuMbNo != 0)
                                            {
                                                MbBaString = dtmArg.Dictionary.Text("editor2_sId_171026_075056") + " " + dtmArg.Variables.GetVariable("MbThreshold", "MB", accuMbNo).ValueInt.ToString() + "%";
                                                AddParameter("VersandMAkku", dictionary.Text("editor1_sId_745"), MbBaString, page);
                                            }
                                        }
                                    }
                                    MsgPage.AddElement(page);
                                }

                                // The notification page is built for every documented block. It is
                                // always added to the message page, even when only the
                                // message-type row is filled.
                                page = new SXmlElement("Page");
                                Documentation.AddAttribute("Label", dictionary.Text("6315"), page);
                                Documentation.AddAttribute("PageName", "Benachrichtigung", page);
                                if (metScanPrMethods.IsPlicsMobile2(dtmArg))
                                {
                                    // The power-scheme row appears only on PlicsMobile2 devices
                                    // whose PmContinous is 2. That row needs an argument for the
                                    // current block, so dtmArg is rebuilt here with BlockNoMsg.
                                    if (dtmArg.Variables.GetVariable("PmContinous").ValueInt == 2)
                                    {
                                        // This replacement is never undone. For later blocks and
                                        // types, every call that takes dtmArg, including the
                                        // device-kind checks, receives the argument built for this
                                        // block.
                                        dtmArg = new DtmMethodArgument(devData, context, dictionary, BlockNoMsg, paramList);
                                        Plicsmobile2Functions plicsmobile2Functions = new Plicsmobile2Functions();
                                        MbBaString = dtmArg.Dictionary.Text(plicsmobile2Functions.GetPowerSchemeText(dtmArg));
                                        AddParameter("Energieschema", dictionary.Text("editor1_sId_291"), MbBaString, page);
                                    }

                                }
                                // MbFileType selects the message-type text and a content text.
                                // Types 0 to 9, 20 to 24, 100, 111, 224, 225, 238, 240 to 242 and
                                // any unlisted value all give "E-Mail", each with its own content
                                // text.
                                switch (VariablesAccess.GetIntValue("MbFileType", BlockNoMsg))
                                {
                                    case 0: // Email
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                    case 5:
                                    case 6:
                                    case 7:
                                    case 8:
                                        MbBaString = "E-Mail";
                                        MbFileString = dictionary.Text("38"); //Betreff
                                        break;
                                    case 9:
                                        MbBaString = "E-Mail";
                                        MbFileString = dictionary.Text("6408"); //Betreff
                                        break;
                                    case 20:
                                    case 21:
                                    case 22:
                                    case 23:
                                    case 24:
                                        MbBaString = "E-Mail";
                                        MbFileString = dictionary.Text("6410"); //Betreff
                                        break;
                                    case 100: //AgsServer
                                        MbBaString = "E-Mail";
                                        MbFileString = dictionary.Text("6454");
                                        break;
                                    case 224:
                                        MbBaString = "E-Mail";
                                        MbFileString = "Debug.log";
                                        break;
                                    case 225:
                                        MbBaString = "E-Mail";
                                        MbFileString = "Modem.log";
                                        break;
                                    case 240:
                                        MbBaString = "E-Mail";
                                        MbFileString = "WEB-VV.log";
                                        break;
                                    case 241:
                                        MbBaString = "E-Mail";
                                        MbFileString = "SMTP.log";
                                        break;
                                    case 242:
                                        MbBaString = "E-Mail";
                                        MbFileString = "POP.log";
                                        break;
                                    case 111: //PicsofleLog          
                                        MbBaString = "E-Mail";
                                        MbFileString = dtmArg.Dictionary.Text("editor1_sId_264"); //PicsofleLog           
                                        break;
                                    case 238: // MetScan
                                        MbBaString = "E-Mail";
                                        MbFileString = dictionary.Text("6461"); //MetScan
                                        break;

                                    // Types 11 and 13 give "SMS". Types 40, 41, 30 and 60 to 64
                                    // give a dictionary text and an empty content string, which
                                    // suppresses the content row.
                                    case 11: //internal GSM Module
                                        MbBaString = "SMS";
                                        MbFileString = dictionary.Text("38"); //Text
                                        break;
                                    case 13: //external GSM Module
                                        MbBaString = "SMS";
                                        MbFileString = dictionary.Text("3854"); //"01" - "16"
                                        break;
                                    case 40: //Lucom
                                        MbBaString = dtmArg.Dictionary.Text("Editor1_sId_170421_131539");
                                        MbFileString = "";
                                        break;
                                    case 41: // DTM
                                        MbBaString = dictionary.Text("editor3_sId_51");
                                        MbFileString = "";
                                        break;

                                    case 30: // loggerfile
                                        MbBaString = dictionary.Text("editor1_sId_826"); // Logger-ZIP-Datei
                                        MbFileString = "";
                                        break;

                                    case 60: // SD card
                                    case 63: // Intern server
                                        MbBaString = dictionary.Text("Editor1_sId_160616_135816");
                                        MbFileString = "";
                                        break;
                                    case 61: // USB stick
                                    case 64: // Exern server
                                        MbBaString = dictionary.Text("Editor1_sId_150914_081239");
                                        MbFileString = "";
                                        break;
                                    // Any file type not listed falls here and is documented as
                                    // E-Mail with its own content text.
                                    default:
                                        MbBaString = "E-Mail";
                                        MbFileString = dictionary.Text("6359"); //keine
                                        break;
                                }
                                AddParameter("Nachrichtentyp", dictionary.Text("6369"), MbBaString, page);
                                // The content row is skipped only when the switch above left
                                // MbFileString empty. For example, type 61 shows a message type
                                // row and no content row.
                                if (MbFileString != "")
                                {
                                    AddParameter("Nachrichteninhalt", dictionary.Text("6366"), MbFileString, page);
                                }

                                // messageList is filled only by the generic branch for types 0 to
                                // 9 and 11. Otherwise it stays empty and the SMS count below sees
                                // zero entries. msgSrcs is never filled.
                                ArrayList messageList = new ArrayList();
                                ArrayList msgSrcs = new ArrayList();
                                int i2 = 0, arraybit = 0;
                                // This second switch on the same file type lists what the message
                                // carries. Trend types list curves, types 0 to 9 and 11 list data
                                // values or measuring points, and every other type (listed or not)
                                // adds nothing.
                                switch (VariablesAccess.GetIntValue("MbFileType", BlockNoMsg))
                                {
                                    case 20: // Trends
                                    case 21:
                                    case 22:
                                    case 23:
                                    case 24:
                                        // For trend types, bit i of MbPbAssignment selects trend
                                        // i, counting from 0, while the label shows i+1.
                                        ByteArray MbTbSelectionArray = new ByteArray(VariablesAccess.GetValue("MbPbAssignment", BlockNoMsg));
                                        i2 = 0;
                                        // A trend is listed only when it is active, has a source
                                        // block above 0, that source's measuring point is active,
                                        // and its selection bit is set.
                                        for (int i = 0; i < VariablesAccess.GetIntValue("MaxTbCount", -1); i++)
                                        {
                                            if (VariablesAccess.GetIntValue("TrendActive", i) == 1)
                                            {
                                                arraybit = VariablesAccess.GetIntValue("TrendSourceBlock", i);
                                                if (arraybit > 0)  //Bit gesetzt
                                                {
                                                    // A separate method argument is built for the
                                                    // trend's source block, so that IsMstActive checks
                                                    // that measuring point and not the message block.
                                                    DtmMethodArgument dtmMethodArgsPb = new DtmMethodArgument(devData, context, dictionary, arraybit, paramList);
                                                    if (metScanPrMethods.IsMstActive(dtmMethodArgsPb)) //und Messstelle aktiv
                                                    {
                                                        if (MbTbSelectionArray.GetBit(i))
                                                        {
                                                            // The parameter suffix i2 counts listed curves, not
                                                            // trend indices. Every row after the first gets a
                                                            // leading tab. For example, if trends 0 and 3 are
                                                            // selected, Kurve0 is labelled with 1 and Kurve1
                                                            // with 4.
                                                            if (i2 == 0)
                                                            {
                                                                MbBaString = "(" + VariablesAccess.GetValue("FbTag", arraybit) + ")";
                                                                AddParameter("Kurve" + i2.ToString(), dictionary.Text("4363") + " " + (i + 1).ToString(), MbBaString, page); //Kurve und Nummer der Kurve
                                                            }
                                                            else
                                                            {
                                                                MbBaString = "\t(" + VariablesAccess.GetValue("FbTag", arraybit) + ")";
                                                                AddParameter("Kurve" + i2.ToString(), dictionary.Text("4363") + " " + (i + 1).ToString(), MbBaString, page); //Kurve und Nummer der Kurve
                                                            }
                                                            i2++;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    // These file types have no data list on the notification page.
                                    // Listing them stops them from reaching any other branch.
                                    case 13:
                                    case 30:
                                    case 40:
                                    case 41:
                                    case 60:
                                    case 61:
                                    case 63:
                                    case 64:
                                    case 100:
                                    case 224:
                                    case 225:
                                    case 238:
                                    case 240:
                                    case 241:
                                    case 242:
                                        break;

                                    case 0: // HTML-Dokumentation
                                    case 1: //MVD
                                    case 2: //VV 1
                                    case 3: //VV 2
                                    case 4: //Extern
                                    case 5: //Plics
                                    case 6: //MWH
                                    case 7: //GAEB
                                    case 8: //XML
                                    case 9: //ASD
                                    case 11:  //SMS
                                        // For PlicsMobile devices, bits 0 to 3 of MbPbAssignment
                                        // switch four fixed value texts on or off, in array order.
                                        if (metScanPrMethods.IsPlicsMobile(dtmArg))
                                        {
                                            MbSelectionArray = new ByteArray(VariablesAccess.GetValue("MbPbAssignment", BlockNoMsg));  // datenbits der Pb`s ein/ausgeblendet
                                            // The array index doubles as the bit number and the
                                            // parameter suffix, so the text order must match the
                                            // bit order of MbPbAssignment.
                                            string[] value = new string[] { dtmArg.Dictionary.Text("3102"), dtmArg.Dictionary.Text("3113"), dtmArg.Dictionary.Text("3804"), dtmArg.Dictionary.Text("10") };
                                            bool firstArray = true;
                                            for (int i = 0; i < value.Length; i++)
                                            {
                                                MbBaString = value[i];
                                                if (MbSelectionArray.GetBit(i))
                                                {
                                                    // Only the first selected value carries the list
                                                    // label, and the following ones get a single-space
                                                    // label.
                                                    if (firstArray)
                                                    {
                                                        AddParameter("PlsWerte" + i.ToString(), dictionary.Text("2001"), MbBaString, page);
                                                        firstArray = false;
                                                    }
                                                    else
                                                        AddParameter("PlsWerte" + i.ToString(), " ", MbBaString, page);

                                                }
                                            }
                                        }
                                        else if (metScanPrMethods.IsPlicsMobile2(dtmArg))
                                        {
                                            // For PlicsMobile2, bit i-1 selects measuring point i,
                                            // but a point is listed only if IsMstActive holds for
                                            // an argument built for that point.
                                            MbSelectionArray = new ByteArray(dtmArg.Variables.GetVariable("MbPbAssignment", "MB", BlockNoMsg).ValueStr);  // datenbits der Pb`s ein/ausgeblendet
                                            bool firstArray = true;
                                            for (int i = 1, maxMstCount = dtmArg.Variables.GetVariable("MaxMstCount").ValueInt; i <= maxMstCount; i++)
                                            {
                                                DtmMethodArgument dtmMethodArgsPb = new DtmMethodArgument(dtmArg.Variables, dtmArg.Context, dtmArg.Dictionary, i);
                                                if (metScanPrMethods.IsMstActive(dtmMethodArgsPb))
                                                {
                                                    if (MbSelectionArray.GetBit(i - 1))
                                                    {
                                                        // Each point is shown through text 7142 with the
                                                        // point number filled in, and parameter names carry
                                                        // the point number, for example Messstellen3.
                                                        MbBaString = dtmArg.Dictionary.Text("7142", i.ToString());
                                                        if (firstArray)
                                                        {
                                                            AddParameter("Messstellen" + i.ToString(), dictionary.Text("6125"), MbBaString, page);     // Auswahlstelle, altes Parameter genutzt
                                                            firstArray = false;
                                                        }
                                                        else
                                                            AddParameter("Messstellen" + i.ToString(), " ", MbBaString, page);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Other devices collect the selected Pb entries into
                                            // messageList first and emit the rows afterwards, so
                                            // the first row can fall back to a fixed text when
                                            // nothing is selected.
                                            MbSelectionArray = new ByteArray(VariablesAccess.GetValue("MbPbAssignment", BlockNoMsg));  // datenbits der Pb`s ein/ausgeblendet
                                            MbBaString = "";
                                            for (int i = 1; i <= VariablesAccess.GetIntValue("MaxPbCount", -1); i++)
                                            {
                                                if (MbSelectionArray.GetBit(i - 1))
                                                {
                                                    // Each entry starts from text 4351 with the entry
                                                    // number. The FbTag of its source block is appended
                                                    // in parentheses only when both PbSourceBlock and
                                                    // that tag return non-null.
                                                    String sCombi = dictionary.Text("4351", i.ToString());
                                                    if (VariablesAccess.GetValue("PbSourceBlock", i) != null)  //entspricht der Funktion ContentAvailable
                                                    {
                                                        arraybit = VariablesAccess.GetIntValue("PbSourceBlock", i);
                                                        if (VariablesAccess.GetValue("FbTag", arraybit) != null)  //verwende FbTag
                                                        {
                                                            sCombi += " (" + VariablesAccess.GetValue("FbTag", arraybit) + ")";
                                                        }
                                                    }
                                                    messageList.Add(sCombi);
                                                }
                                            }
                                            MbBaString = dictionary.Text("6178");   // alle
                                            if (messageList.Count > 0)
                                            {
                                                // The first row is always named PlsWerte with the
                                                // list label. Later rows are named PlsWerte1,
                                                // PlsWerte2 and so on, with a blank label.
                                                MbBaString = messageList[0].ToString();
                                            }
                                            AddParameter("PlsWerte", dictionary.Text("6316"), MbBaString, page);
                                            for (int i = 1; i < messageList.Count; i++)
                                            {
                                                MbBaString = messageList[i].ToString();
                                                AddParameter("PlsWerte" + i.ToString(), " ", MbBaString, page);
                                            }
                                        }
                                        break;
                                }

                                //SMS-Anzahl
                                if (sms)
                                {
                                    // The SMS count row is skipped on PlicsMobile2 devices and for
                                    // file type 13. In every other SMS case it is derived from
                                    // messageList.
                                    if (metScanPrMethods.IsPlicsMobile2(dtmArg) == false)
                                    {
                                        if (VariablesAccess.GetIntValue("MbFileType", BlockNoMsg) != 13)
                                        {
                                            // Integer division gives one message per started group
                                            // of three entries, plus one. For example, 0 or 2
                                            // entries give 1, 3 entries give 2, and 6 give 3. On
                                            // PlicsMobile devices messageList stays empty, so the
                                            // count is always 1.
                                            MbBaString = ((messageList.Count + 3) / 3).ToString();   // "SMS aufteilen nach 20 Zeilen " SymmaryList (3-zeilig)
                                            AddParameter("AnzahlSms", dictionary.Text("6371"), MbBaString, page); //Nachrichtenanzahl
                                        }
                                    };
                                }

                                //add the mail-attachments as string
                                if (mail)
                                {
                                    // The file-type text is computed once. Which extra rows follow
                                    // depends on the file type, and file types in neither case
                                    // group get no attachment rows at all.
                                    MbBaString = metScanPrMethods.GetMbFileTypeText(VariablesAccess.GetIntValue("MbFileType", BlockNoMsg), dtmArg);
                                    switch (VariablesAccess.GetIntValue("MbFileType", BlockNoMsg))
                                    {
                                        // These types show only the format row, with no separator
                                        // or status-file rows.
                                        case 9: // ASD
                                        case 11: //SMS
                                        case 13: //SMS LC3
                                        case 20: // Trends
                                            AddParameter("DatenVersendenAls", dictionary.Text("6318"), MbBaString, page);  //Daten verschickt als
                                            break;

                                        // File-style types also document the decimal separator,
                                        // the field separator and whether a status file is
                                        // attached.
                                        case 0: // HTML-Dokumentation
                                        case 1: //MDV1
                                        case 2: //VV1
                                        case 3: //VV2
                                        case 4: //Extern
                                        case 5: //Plics
                                        case 6: //MWH
                                        case 7: //GAEB
                                        case 8: //XML
                                        case 21: //Trends Datei
                                        case 22: //Trends Batch
                                        case 23: //Trends Plics
                                        case 24: //Trends Monitoring
                                            AddParameter("DatenVersendenAls", dictionary.Text("6318"), MbBaString, page);  //Daten verschickt als
                                            // The decimal separator is shown verbatim between
                                            // quotes, indented by four spaces under a blank label.
                                            AddParameter("MitDzp", " ", "    " + dictionary.Text("6321") + " \"" + VariablesAccess.GetValue("MbSeparatorDp", BlockNoMsg) + "\"", page); //Ausgabe mit Dezimalpunkt 
                                            // A tab separator is shown as the word TAB, because a
                                            // raw tab inside quotes would not be visible in the
                                            // document. Any other separator is quoted as stored.
                                            if (VariablesAccess.GetValue("MbSeparatorField", BlockNoMsg) == "\t")
                                            {
                                                MbBaString = " \"TAB\"";
                                            }
                                            else
                                            {
                                                MbBaString = " \"" + VariablesAccess.GetValue("MbSeparatorField", BlockNoMsg) + "\"";
                                            }
                                            AddParameter("MitListentrennzeichen", " ", "    " + dictionary.Text("6322") + MbBaString, page); // Feldtrennzeichen
                                            // The status-file row comes from
                                            // MbFileTypeHasStatusOption for the file type alone,
                                            // not from any stored block setting.
                                            if (metScanPrMethods.MbFileTypeHasStatusOption(VariablesAccess.GetIntValue("MbFileType", BlockNoMsg)))
                                            {
                                                MbBaString = dictionary.Text("1");
                                            }
                                            else
                                            {
                                                MbBaString = dictionary.Text("2");
                                            }
                                            AddParameter("StatusdateiAlsAnhang", dictionary.Text("6319"), MbBaString, page); //Statusdatei als Anhang
                                            break;
                                        default:
                                            break;
                                    }
                                };
                                // The notification page is attached after both file-type switches,
                                // whether or not they added rows beyond the message type.
                                MsgPage.AddElement(page);

                                // The router page is only considered for lognet blocks, and only
                                // when LucomRouterActiveVisible returns true for the current
                                // dtmArg.
                                if (lognet)
                                {
                                    if (metScanPrMethods.LucomRouterActiveVisible(dtmArg))
                                    {
                                        page = new SXmlElement("Page");
                                        Documentation.AddAttribute("Label", dictionary.Text("Editor1_sId_140903_140809"), page);
                                        Documentation.AddAttribute("PageName", "LucomRouter", page);

                                        // Only the exact string "1" counts as active. Any other
                                        // stored value shows the same text as an inactive router.
                                        if (devData.GetVariable("LucomRouterActive").ValueStr == "1")
                                            MbBaString = dictionary.Text("1");
                                        else
                                            MbBaString = dictionary.Text("2");
                                        AddParameter("LucomRouterActive", dictionary.Text("Editor1_sId_140903_151627"), MbBaString, page);

                                        // Wenn nicht benutzt dann nur Anzeige
                                        if (devData.GetVariable("LucomRouterActive").ValueStr == "1")
                                        {
                                            MbBaString = VariablesAccess.GetValue("LucomRouterUserName");
                                            AddParameter("LucomRouterUserName", dictionary.Text("6239"), MbBaString, page);

                                            MbBaString = VariablesAccess.GetValue("LucomRouterPassword");
                                            // The password is shown as asterisks of the same
                                            // length as the stored value. For example, a
                                            // six-character password appears as six stars.
                                            string sStar = new string('*', MbBaString.Length);
                                            AddParameter("LucomRouterPassword", dictionary.Text("6250"), sStar, page);

                                            // This row has a single-space value and works as a
                                            // heading for the three dial settings listed after it.
                                            AddParameter("AdditionalAT", dictionary.Text("editor1_sId_120308_163214"), " ", page);

                                            MbBaString = VariablesAccess.GetValue("LucomRoutePreDial");
                                            // A space is appended to each of these values before
                                            // it is passed to AddParameter, so the row value is
                                            // never the bare stored string.
                                            AddParameter("LucomRoutePreDial", dictionary.Text("Editor1_sId_140806_143932"), MbBaString + " ", page);

                                            MbBaString = VariablesAccess.GetValue("LucomRouterPostReplace");
                                            AddParameter("LucomRouterPostReplace", dictionary.Text("Editor1_sId_140806_143939"), MbBaString + " ", page);

                                            MbBaString = VariablesAccess.GetValue("LucomRouterFailure");
                                            AddParameter("LucomRouterFailure", dictionary.Text("editor1_sId_120309_081411"), MbBaString + " ", page);
                                        }
                                        MsgPage.AddElement(page);
                                    }
                                }

                                // The message page goes under its type page only after all of its
                                // subpages have been added.
                                typPage.AddElement(MsgPage);
                            }
                        }
                    }

                    // The type page is added for every nonzero enum member, even when no block of
                    // that type produced a message page.
                    parentElement.AddElement(typPage);
                }
            }
        }
    }
}
