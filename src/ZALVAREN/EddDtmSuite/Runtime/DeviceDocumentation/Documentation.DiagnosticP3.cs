/*
 * Builds a diagnosis report as a tree of SXmlElement nodes under a "root" element. It asks the DTM
 * function set for the context's namespace for its list of diagnosis window blocks, then turns
 * each block into either a "Page" element holding "Parameter" children or a single "Parameter"
 * placed directly under the root. Values come from the DynVal children of dynInfo, matched by
 * their name attribute, and from device variables reached through Args and VariablesAccess.
 * Captions come from the block definitions or from dictionary text keys. Blocks are processed one
 * at a time in list order, each inside its own try/catch, so a block that throws is traced and
 * contributes nothing while later blocks still run.
 */
using System;

using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using System.Diagnostics;


using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;




using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class Documentation
    {
        #region private functions ---------------------------------------------------------------------------------

        /// <summary>
        /// Returns the filled root element. It reads the instance members devData, context,
        /// dictionary and parList, so these must be set before the call. The onlineData argument is
        /// not read here; every live value is taken from the DynVal children of dynInfo.
        /// </summary>
        private SXmlElement BuildDiagnosticP3(XmlElement dynInfo, InstanceVariables onlineData)
        {

            System.Diagnostics.Trace.WriteLine("+ BuildDiagnosticP3", "Documentation");

            // Every page and top-level parameter built below is appended to this root, in the same
            // order as the blocks in mwList.
            SXmlElement Diag = new SXmlElement("root");

            //'++++++++++++++++++++++++++++++++++++++++++++++    
            //' load diagnosis variables informations

            DtmMethodArgument Args = new DtmMethodArgument(devData, context, dictionary, 0, parList);


            // The set of functions is chosen from context.FunctionNameSpace, so the block list and
            // all status-to-text conversions below depend on the device family in the context.
            DtmMethodsBase DtmInterface = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // The function is called by name and its result is cast straight to MvItemInfoList.
            // Nothing here catches a failure of this call, so an exception escapes the method
            // instead of being logged per block.
            MvItemInfoList mwList = (MvItemInfoList)DtmInterface.InvokeFunction("DiagnosisWindowList", Args, "");


            // These locals are shared by all switch cases and reassigned in each one, so no value
            // carries over from one block to the next.
            XmlElement dynVal;

            SXmlElement aEle;
            string s;
            string value;


            for (int i = 0; i < mwList.Blocks.Count; i++)
            {
                // Catching exceptions per block means a missing DynVal or a parse error drops only
                // the current block. Each case adds its element to Diag as its last step, so a
                // block that fails partway leaves no half-built page in the output.
                try
                {

                    // Known block names get hand-built layouts. Every other name goes to the
                    // default branch, which builds its output from the block's own item list.
                    switch (mwList.Blocks[i].Name)
                    {

                        case "ZalvarenState":

                            // The XPath selects the direct DynVal child of dynInfo whose name
                            // attribute equals the given text. SelectSingleNode returns null when
                            // there is no such child, and that case is handled just below.
                            dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"ZalvarenState\"]");
                            XmlElement dynNamurState = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"NamurState\"]");
                            XmlElement dynDetailedState = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"DetailedState\"]");

                            s = "";
                            if (dynVal != null)
                            {
                                // An empty valueStr means no reading is available, so a
                                // placeholder is shown in place of a decoded status.
                                if (dynVal.GetAttribute("valueStr") == ("")) s = "---";
                                else
                                {
                                    // The raw string is converted to an integer with
                                    // DtmMethodsBase.IntParse and then turned into display text by
                                    // the function set.
                                    s = DtmInterface.GetStatusText(Args, DtmMethodsBase.IntParse(dynVal.GetAttribute("valueStr")));
                                    // The detail line is added only when the detailed state has a
                                    // value and the main state is not "0". For example, a main
                                    // state of "3" with a detailed state of "12" gives the status
                                    // text followed by "\nDetailstatus: 12".
                                    if (dynDetailedState.GetAttribute("valueStr") != "" && dynVal.GetAttribute("valueStr") != "0")
                                    {
                                        s = s + "\nDetailstatus: " + dynDetailedState.GetAttribute("valueStr");
                                    }
                                }
                            }
                            else
                            {
                                s = "---";
                            }

                            // This block is emitted as a single Parameter directly under the root,
                            // not wrapped in a Page.
                            aEle = new SXmlElement("Parameter");
                            AddAttribute("Name", mwList.Blocks[i].Name, aEle);
                            AddAttribute("Text", mwList.Blocks[i].Label, aEle);
                            AddAttribute("Value", s, aEle);
                            Diag.AddElement(aEle);
                            break;


                        //==========================================================
                        case "MeasValues":
                        // The four measurement-value blocks share one layout: a Page with one
                        // status Parameter for each item that parList knows.
                        case "InterfaceMeasValues":
                        case "OutputMeasValues":
                        case "AdditionalMeasValues":
                            aEle = new SXmlElement("Page");
                            AddAttribute("Label", mwList.Blocks[i].Label, aEle);
                            AddAttribute("PageName", mwList.Blocks[i].Name, aEle);

                            for (int j = 0; j < mwList.Blocks[i].Items.Count; j++)
                            {
                                // An item with no matching entry in parList is skipped entirely,
                                // so it adds no Parameter to the page.
                                Parameter par = parList.Items.GetItemByName(mwList.Blocks[i].Items[j].Name);
                                if (par == null) continue;

                                // The placeholder is set before the try, so any exception while
                                // resolving the status, and any bus type not handled below, leaves
                                // "---" as the shown value.
                                value = "---";
                                try
                                {
                                    dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"" + mwList.Blocks[i].Items[j].Name + "\"]");
                                    // The bus type is decoded from context.DeviceTypeId for every
                                    // item. It selects how the raw status string is turned into
                                    // text.
                                    ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                                    
                                    switch (subId.BusType)
                                    {
                                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                                        case ZalvarenSubDeviceId.BusTypes.vbus:
                                        case ZalvarenSubDeviceId.BusTypes.modbus:
                                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                                        case ZalvarenSubDeviceId.BusTypes.hart2L2:

                                            // On these bus types "0" is shown as "OK" and an empty
                                            // string as "---"; any other value is converted by
                                            // GetMvalStatusText.
                                            if (dynVal.GetAttribute("valueStr") == "0") value = "OK";
                                            else if (dynVal.GetAttribute("valueStr") == "") value = "---";
                                            else
                                            {
                                                value = DtmInterface.GetMvalStatusText(Args, dynVal.GetAttribute("valueStr"));
                                            }
                                            break;


                                        case ZalvarenSubDeviceId.BusTypes.pb:
                                            // Profibus and Foundation Fieldbus both use the PA
                                            // quality text, with no special case for "0" or for an
                                            // empty value.
                                            value = DtmInterface.PaOutStatusQualityText(Args, dynVal.GetAttribute("valueStr"));
                                            break;

                                        case ZalvarenSubDeviceId.BusTypes.ff:
                                            value = DtmInterface.PaOutStatusQualityText(Args, dynVal.GetAttribute("valueStr"));
                                            break;

                                        default:
                                            break;
                                    }
                                }
                                catch (Exception e1)
                                {
                                    // The trace entry names the item by its Label, not its Name.
                                    // After this the Parameter is still added below, carrying
                                    // whatever value was set.
                                    System.Diagnostics.Trace.WriteLine("  BuildDiagnosticP3 " + mwList.Blocks[i].Items[j].Label 
                                        + " Error: " + e1.Message, "Documentation");
                                }

                                // Each known item produces exactly one Parameter, even when
                                // resolving its status failed.
                                SXmlElement aPar = new SXmlElement("Parameter");
                                AddAttribute("Name", mwList.Blocks[i].Items[j].Name, aPar);
                                AddAttribute("Text", mwList.Blocks[i].Items[j].Label, aPar);
                                AddAttribute("Value", value, aPar);
                                aEle.AddElement(aPar);
                            }
                            Diag.AddElement(aEle);
                            break;

                        //==============================================
                        case "PaOut1":
                        // The three PA output blocks differ only in the function block number
                        // embedded in the DynVal names they read.
                        case "PaOut2":
                        case "PaOut3":
                            aEle = new SXmlElement("Page");
                            AddAttribute("Label", mwList.Blocks[i].Label, aEle);
                            AddAttribute("PageName", mwList.Blocks[i].Name, aEle);

                            // The number is taken from the last character of the block name. For
                            // example, "PaOut2" gives "2", so the reads below target
                            // "PA_FB2_Out_Status" and "PA_FB2_HiHiAlm_AlarmState". Any name that
                            // does not end in "2" or "3" uses "1".
                            string vFb = "1";
                            if (mwList.Blocks[i].Name.EndsWith("2")) vFb = "2";
                            if (mwList.Blocks[i].Name.EndsWith("3")) vFb = "3";

                            //out status qiality
                            {
                                // The Parameter Name is copied from the found node's own name
                                // attribute rather than rebuilt from the block name.
                                dynVal = (XmlElement)dynInfo.SelectSingleNode(string.Format("DynVal[@name=\"PA_FB{0}_Out_Status\"]", vFb));
                                string pa_Out_Status = dynVal.GetAttribute("valueStr");
                                value = DtmInterface.PaOutStatusQualityText(Args, pa_Out_Status);

                                SXmlElement aPar = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name"), aPar);
                                AddAttribute("Text", dictionary.Text("3854"), aPar);
                                AddAttribute("Value", value, aPar);
                                aEle.AddElement(aPar);
                            }

                            //out status substatus
                            {
                                // This reuses the node found for the out status, so it must stay
                                // ahead of the next lookup, which reassigns dynVal. The "Sub"
                                // suffix keeps its Name distinct from the quality entry, for
                                // example "PA_FB2_Out_StatusSub".
                                value = DtmInterface.PaOutStatusSubstatusText(Args, dynVal.GetAttribute("valueStr"));
                                SXmlElement aPar = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name") + "Sub", aPar);
                                AddAttribute("Text", dictionary.Text("1292"), aPar);
                                AddAttribute("Value", value, aPar);
                                aEle.AddElement(aPar);
                            }
                            //1292 = Sub Status Code


                            //Limit High High
                            {
                                // The four alarm-state entries show the raw valueStr with no
                                // conversion to text, unlike the two status entries above.
                                dynVal = (XmlElement)dynInfo.SelectSingleNode(string.Format("DynVal[@name=\"PA_FB{0}_HiHiAlm_AlarmState\"]", vFb));
                                value = dynVal.GetAttribute("valueStr");

                                SXmlElement aPar = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name"), aPar);
                                AddAttribute("Text", dictionary.Text("3509"), aPar);
                                AddAttribute("Value", value, aPar);
                                aEle.AddElement(aPar);
                            }
                            //Limit High
                            {
                                // Same pattern as the entry above, reading the high alarm state of
                                // the selected function block.
                                dynVal = (XmlElement)dynInfo.SelectSingleNode(string.Format("DynVal[@name=\"PA_FB{0}_HiAlm_AlarmState\"]", vFb));
                                value = dynVal.GetAttribute("valueStr");

                                SXmlElement aPar = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name"), aPar);
                                AddAttribute("Text", dictionary.Text("3510"), aPar);
                                AddAttribute("Value", value, aPar);
                                aEle.AddElement(aPar);
                            }
                            //Limit Low
                            {
                                // Same pattern, reading the low alarm state of the selected
                                // function block.
                                dynVal = (XmlElement)dynInfo.SelectSingleNode(string.Format("DynVal[@name=\"PA_FB{0}_LoAlm_AlarmState\"]", vFb));
                                value = dynVal.GetAttribute("valueStr");

                                SXmlElement aPar = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name"), aPar);
                                AddAttribute("Text", dictionary.Text("3511"), aPar);
                                AddAttribute("Value", value, aPar);
                                aEle.AddElement(aPar);
                            }
                            //Limit Low Low
                            {
                                // Same pattern, reading the low-low alarm state of the selected
                                // function block.
                                dynVal = (XmlElement)dynInfo.SelectSingleNode(string.Format("DynVal[@name=\"PA_FB{0}_LoLoAlm_AlarmState\"]", vFb));
                                value = dynVal.GetAttribute("valueStr");

                                SXmlElement aPar = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name"), aPar);
                                AddAttribute("Text", dictionary.Text("3512"), aPar);
                                AddAttribute("Value", value, aPar);
                                aEle.AddElement(aPar);
                            }
                            Diag.AddElement(aEle);
                            break;

                        //==============================================
                        case "DeviceInfo":
                            // DeviceInfo reads stored device variables rather than DynVal nodes,
                            // so dynInfo plays no part in this page.
                            aEle = new SXmlElement("Page");
                            AddAttribute("Label", mwList.Blocks[i].Label, aEle);
                            AddAttribute("PageName", mwList.Blocks[i].Name, aEle);

                            // device name
                            {
                                SXmlElement aPar = new SXmlElement("Parameter");
                                // Both the Parameter Name and the Value are resolved through
                                // VariablesAccess from the same variable key.
                                AddAttribute("Name", VariablesAccess.GetName("DeviceName"), aPar);
                                AddAttribute("Text", dictionary.Text("31360"), aPar); // DeviceName (WinPara)
                                AddAttribute("Value", VariablesAccess.GetValue("DeviceName"), aPar);
                                aEle.AddElement(aPar);
                            }
                            // serial number
                            {
                                SXmlElement aPar = new SXmlElement("Parameter");
                                AddAttribute("Name", VariablesAccess.GetName("Serialnumber"), aPar);
                                AddAttribute("Text", dictionary.Text("1099"), aPar); //1099 = Serialnumber
                                AddAttribute("Value", VariablesAccess.GetValue("Serialnumber"), aPar);
                                aEle.AddElement(aPar);
                            }
                            //software version
                            {
                                // The raw FirmwareVersion string is wrapped in DeviceVersionInfo,
                                // and its ToString result is what the page displays.
                                DeviceVersionInfo sw = new DeviceVersionInfo(
                                    Args.Variables.GetVariable("FirmwareVersion").ValueStr, true);

                                SXmlElement aPar = new SXmlElement("Parameter");
                                // Fixed Name strings are used here, unlike the two entries above,
                                // whose names come from VariablesAccess.
                                AddAttribute("Name", "Softwareversion", aPar);
                                AddAttribute("Text", dictionary.Text("2223"), aPar); //2223 = FW-version 
                                AddAttribute("Value", sw.ToString(), aPar);
                                aEle.AddElement(aPar);
                            }
                            //hardware version
                            {
                                // Same pattern as the software version, built from the HW_Version
                                // variable.
                                DeviceVersionInfo hw = new DeviceVersionInfo(
                                    Args.Variables.GetVariable("HW_Version").ValueStr, true);

                                SXmlElement aPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "Hardwareversion", aPar);
                                AddAttribute("Text", dictionary.Text("sId_16"), aPar); //16 = version HW
                                AddAttribute("Value", hw.ToString(), aPar);
                                aEle.AddElement(aPar);
                            }
                            Diag.AddElement(aEle);
                            break;

                        //==============================================
                        case "HartDeviceState":
                            // The HART device state byte is split into eight Parameters, one for
                            // each bit.
                            aEle = new SXmlElement("Page");
                            AddAttribute("Label", mwList.Blocks[i].Label, aEle);
                            AddAttribute("PageName", mwList.Blocks[i].Name, aEle);


                            string v = "---";
                            dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"HartDeviceState\"]");
                            if (dynVal != null)
                            {
                                // Presence is tested on valueStr, but the formatted valueStrFm is
                                // what gets parsed as the byte.
                                if (dynVal.GetAttribute("valueStr") != "") v = (dynVal.GetAttribute("valueStrFm"));
                                else v = "---";
                            }
                            else v = "---";

                            // Index 0 of rbit holds the most significant bit. For example, r = 5
                            // (binary 00000101) sets bit 0 into rbit[7] and bit 2 into rbit[5],
                            // giving 0,0,0,0,0,1,0,1 in index order.
                            string[] rbit = new string[8];

                            // Each caption in rText[j] is paired with rbit[j], so the first
                            // caption describes bit 7 and the last describes bit 0.
                            string[] rText = new string[]{
                                    dictionary.Text("3625"), dictionary.Text("3626"), dictionary.Text("3627"), dictionary.Text("3628"), 
                                    dictionary.Text("3629"), dictionary.Text("3630"), dictionary.Text("3631"), dictionary.Text("3632") };

                            if (v != "---")
                            {
                                // byte.Parse throws if the text is not an integer from 0 to 255.
                                // That exception is caught by the per-block handler, and the whole
                                // page is then dropped.
                                byte r = byte.Parse(v);
                                for (int j = 0; j < 8; j++)
                                {
                                    if ((r & (1 << j)) != 0) rbit[7 - j] = "1";
                                    else rbit[7 - j] = "0";
                                }
                            }
                            else
                            {
                                // With no reading available, every bit shows the placeholder, but
                                // all eight Parameters are still emitted.
                                for (int j = 0; j < 8; j++) rbit[7 - j] = "---";
                            }


                            for (int j = 0; j < 8; j++)
                            {
                                SXmlElement aPar = new SXmlElement("Parameter");
                                // Names are the block name followed by a two-digit index, for
                                // example "HartDeviceState00" through "HartDeviceState07".
                                AddAttribute("Name", mwList.Blocks[i].Name + j.ToString("00"), aPar);
                                AddAttribute("Text", rText[j], aPar);
                                AddAttribute("Value", rbit[j], aPar);
                                aEle.AddElement(aPar);
                            }

                            Diag.AddElement(aEle);
                            break;

                        //==============================================
                        //' 2.10.14    MeasurementSafety   SW 1.10
                        case "MeasurementSafety":
                            aEle = new SXmlElement("Page");
                            AddAttribute("Label", mwList.Blocks[i].Label, aEle);
                            AddAttribute("PageName", mwList.Blocks[i].Name, aEle);

                            // A block with no items still adds an empty Page below.
                            if (mwList.Blocks[i].Items.Count > 0)
                            {
                                for (int j = 0; j < mwList.Blocks[i].Items.Count; j++)
                                {

                                    string v2 = "";
                                    string t2 = mwList.Blocks[i].Items[j].Label;
                                    // Only the item named NoiseDetectionInfo gets special
                                    // handling; every other item shows its formatted value and
                                    // unit.
                                    if (mwList.Blocks[i].Items[j].Name == "NoiseDetectionInfo")
                                    { //NoiseDetectionInfo is modulating its display depending on NoiseDetectionInfo_Active
                                        // When noise detection is off, the noise level difference
                                        // is not read at all and a dictionary text is shown in its
                                        // place.
                                        if (Args.Variables.GetVariable("NoiseDetectionInfo_Active").ValueInt == 1)
                                        { //Noise detection active ? 
                                            dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"NoiseDetectionInfo_NoiseLevelDiff\"]");
                                            // When the reading is flagged not valid, the same
                                            // value and unit are shown with a dictionary text
                                            // appended after a space.
                                            if (Args.Variables.GetVariable("NoiseDetectionInfo_Valid").ValueInt == 1)
                                            {     //Deviation to nominal noise level valid ?
                                                v2 = dynVal.GetAttribute("valueStrFm") + " " + dynVal.GetAttribute("unitStr");
                                            }
                                            else
                                            {    //Deviation to nominal noise lvel invalid 
                                                v2 = (dynVal.GetAttribute("valueStrFm") + " " + dynVal.GetAttribute("unitStr") + " " + dictionary.Text("1271"));
                                            }
                                        }
                                        else
                                        { //Noise detection switched off
                                            v2 = dictionary.Text("4709"); //sId_4709=Not available
                                        }
                                    }
                                    else
                                    {    //all other : only status
                                        dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\""
                                            + mwList.Blocks[i].Items[j].Name + "\"]");
                                        v2 = (dynVal.GetAttribute("valueStrFm") + " " + dynVal.GetAttribute("unitStr"));
                                    }
                                    SXmlElement aPar = new SXmlElement("Parameter");
                                    // The Parameter Name is built from the block name and the
                                    // item's index, not from the item name, for example
                                    // "MeasurementSafety00".
                                    AddAttribute("Name", mwList.Blocks[i].Name + j.ToString("00"), aPar);
                                    AddAttribute("Text", t2, aPar);
                                    AddAttribute("Value", v2, aPar);
                                    aEle.AddElement(aPar);

                                } //for
                            }
                            Diag.AddElement(aEle);
                            break;


                        //==============================================
                        case "FfOut1":
                        case "FfOut2":
                        case "FfOut3":
                            // These blocks read the same PA_FB{n}_Out_Status DynVal names as the
                            // PaOut blocks, but they show only the quality and substatus entries,
                            // with no alarm states.
                            aEle = new SXmlElement("Page");
                            AddAttribute("Label", mwList.Blocks[i].Label, aEle);
                            AddAttribute("PageName", mwList.Blocks[i].Name, aEle);

                            // The block number is chosen the same way as vFb above, from the last
                            // character of the block name.
                            string vFb2 = "1";
                            if (mwList.Blocks[i].Name.EndsWith("2")) vFb2 = "2";
                            if (mwList.Blocks[i].Name.EndsWith("3")) vFb2 = "3";

                            //out status qiality
                            {
                                dynVal = (XmlElement)dynInfo.SelectSingleNode(string.Format("DynVal[@name=\"PA_FB{0}_Out_Status\"]", vFb2));
                                string pa_Out_Status = dynVal.GetAttribute("valueStr");
                                value = DtmInterface.PaOutStatusQualityText(Args, pa_Out_Status);

                                SXmlElement aPar = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name"), aPar);
                                AddAttribute("Text", dictionary.Text("3854"), aPar);
                                AddAttribute("Value", value, aPar);
                                aEle.AddElement(aPar);
                            }

                            //out status substatus
                            {
                                // This again reuses the node found just above, so its order
                                // relative to that lookup matters.
                                value = DtmInterface.PaOutStatusSubstatusText(Args, dynVal.GetAttribute("valueStr"));
                                SXmlElement aPar = new SXmlElement("Parameter");
                                AddAttribute("Name", dynVal.GetAttribute("name") + "Sub", aPar);
                                AddAttribute("Text", dictionary.Text("1292"), aPar);
                                AddAttribute("Value", value, aPar);
                                aEle.AddElement(aPar);
                            }
                            //1292 = Sub Status Code
                            

                            Diag.AddElement(aEle);
                            break;

                        //==============================================
                        default:

                            // In the default branch, a block with items becomes a Page, while a
                            // block without items is treated as a single value named after the
                            // block itself.
                            if (mwList.Blocks[i].Items.Count > 0)
                            {
                                aEle = new SXmlElement("Page");
                                AddAttribute("Label", mwList.Blocks[i].Label, aEle);
                                AddAttribute("PageName", mwList.Blocks[i].Name, aEle);

                                for (int j = 0; j < mwList.Blocks[i].Items.Count; j++)
                                {
                                    // Only TextValue and HeaderLabel items produce output; items
                                    // of any other control type are skipped without a trace.
                                    if (mwList.Blocks[i].Items[j].ControlType == MvItemInfo.ContolTypeSelection.TextValue)
                                    {
                                        string caption = mwList.Blocks[i].Items[j].Name;
                                        dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"" + caption + "\"]");

                                        if (dynVal != null)
                                        {
                                            // A present value is shown as the formatted value, a
                                            // space and the unit. A missing node and an empty
                                            // valueStr both show "---".
                                            if (dynVal.GetAttribute("valueStr") != "") s = (dynVal.GetAttribute("valueStrFm") + " " +
                                                                        dynVal.GetAttribute("unitStr"));
                                            else s = "---";
                                        }
                                        else s = "---";

                                        SXmlElement aPar = new SXmlElement("Parameter");
                                        AddAttribute("Name", caption, aPar);
                                        AddAttribute("Text", mwList.Blocks[i].Items[j].Label, aPar);
                                        AddAttribute("Value", s, aPar);
                                        aEle.AddElement(aPar);
                                    } //if TextValue

                                    if (mwList.Blocks[i].Items[j].ControlType == MvItemInfo.ContolTypeSelection.HeaderLabel)
                                    {
                                        SXmlElement aPar = new SXmlElement("Parameter");
                                        AddAttribute("Name", mwList.Blocks[i].Items[j].Name, aPar);
                                        AddAttribute("Text", mwList.Blocks[i].Items[j].Label, aPar);
                                        // Header rows carry a single space as their Value, so they
                                        // show a caption with no reading.
                                        AddAttribute("Value", " ", aPar);
                                        aEle.AddElement(aPar);
                                    }
                                }
                                Diag.AddElement(aEle);
                            }
                            else
                            {

                                // Here the block name itself is used as the DynVal name.
                                dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"" + mwList.Blocks[i].Name + "\"]");

                                s = "";
                                if (dynVal != null)
                                {
                                    // ContentType selects how the node is rendered. The "Variable"
                                    // type and any unknown type leave s empty, so the Value
                                    // attribute is written as an empty string.
                                    switch (mwList.Blocks[i].ContentType)
                                    {
                                        case "Status":
                                            // This follows the same rule as the measurement
                                            // statuses: "0" shows "OK", an empty value shows
                                            // "---", and anything else is converted by
                                            // GetMvalStatusText.
                                            if (dynVal.GetAttribute("valueStr") == "0")
                                            {
                                                s = (("OK"));
                                            }
                                            else
                                            {
                                                if (dynVal.GetAttribute("valueStr") == ("")) s = "---";
                                                else
                                                {
                                                    s = DtmInterface.GetMvalStatusText(Args, dynVal.GetAttribute("valueStr"));
                                                }
                                            }
                                            break;
                                        case "Value":
                                            // The unit is appended with no space between it and
                                            // the value, unlike the other branches. When valueStr
                                            // is empty, the text is taken from the node's
                                            // parameterStatus attribute instead.
                                            if (dynVal.GetAttribute("valueStr") != "")
                                                s = dynVal.GetAttribute("valueStrFm") + dynVal.GetAttribute("unitStr");
                                            else
                                                s = DtmInterface.GetStatusText(Args, DtmMethodsBase.IntParse(dynVal.GetAttribute("parameterStatus")));
                                            break;
                                        case "Variable":
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    // A missing node gives the placeholder, whatever the block's
                                    // ContentType.
                                    s = "---";
                                }

                                aEle = new SXmlElement("Parameter");
                                AddAttribute("Name", mwList.Blocks[i].Name, aEle);
                                AddAttribute("Text", mwList.Blocks[i].Label, aEle);
                                AddAttribute("Value", s, aEle);
                                Diag.AddElement(aEle);
                            }

                            break;
                    }
                }
                catch (Exception e)
                {
                    // The exception message is traced under the failing block's name, and the loop
                    // continues with the next block.
                    System.Diagnostics.Trace.WriteLine("  BuildDiagnosticP3 " + mwList.Blocks[i].Name 
                        + " Error: mwList.Blocks[i].Name" + e.Message, "Documentation");
                }
            } //for


            System.Diagnostics.Trace.WriteLine("- BuildDiagnosticP3", "Documentation");
            // The caller receives the root element, which holds only the blocks that completed
            // without an exception.
            return Diag;
        }

        #endregion
    }

}
