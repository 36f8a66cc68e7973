/*
 * Builds the diagnosis section of a device report as an SXmlElement tree from the live DynVal
 * nodes in dynInfo, plus device variables, parameters and dictionary texts. BuildDiagnostic first
 * decides from the parsed device type ID whether a family-specific builder (Dis, Met or P3) takes
 * over. Otherwise it runs a generic path. There it asks the function namespace in context for the
 * item lists to show, then walks DiagnosisWindowList. Each item name selects a case that reads
 * attributes such as "valueStr", "valueStrFm", "unitStr" and "parameterStatus" and appends one
 * Parameter, or a Page of Parameters, to the root. All cases share the class's context, devData,
 * dictionary and parList, and each item runs in its own try block.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

using PD = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class Documentation
    {
        #region DiagnosisPage
        /// <summary>
        /// Builds the diagnosis XML tree from the live values in dynInfo. It returns a "root"
        /// element whose children are either single "Parameter" elements or "Page" elements, each
        /// holding its own "Parameter" children.
        /// </summary>
        SXmlElement BuildDiagnostic(XmlElement dynInfo, InstanceVariables onlineData)
        {
            // The "+" and "-" markers under the "Documentation" category bracket each run. Every
            // return below writes its own "-" line first, so a normal run always logs one pair.
            System.Diagnostics.Trace.WriteLine("+ BuildDiagnostic", "Documentation");

            // devType is parsed once and drives all of the routing below. Its FamilyName, MeasType
            // and Plattform each pick a builder, and MeasType is checked again later to decide
            // whether the PRO TRAC lists are fetched.
            ZalvarenSubDeviceId devType = new ZalvarenSubDeviceId(context.DeviceTypeId);


            // Met6xx and iotTerminal are tested separately, but both flags lead to the same
            // builder.
            bool vbn = (devType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx); 
            bool ris = (devType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.iotTerminal);
            // The family test is an exact, case-sensitive string comparison with "DISG1".
            bool dis = (devType.FamilyName == "DISG1");

            // The family check comes before the measuring-type and platform checks, so a DISG1
            // device always goes to BuildDiagnosticDis, whatever its measuring type or platform.
            if (dis)
            {
                System.Diagnostics.Trace.WriteLine("- BuildDiagnostic", "Documentation");
                return BuildDiagnosticDis(dynInfo, onlineData);
            }


            else if (vbn || ris)
            {
                System.Diagnostics.Trace.WriteLine("- BuildDiagnostic", "Documentation");
                // Both Met6xx and iotTerminal devices get their whole tree from
                // BuildDiagnosticMet, and none of the item cases below run for them.
                return BuildDiagnosticMet(dynInfo, onlineData);
            }


            else if (devType.Plattform == "P3")
            {
                // The platform test comes last among the special routes. A device on platform "P3"
                // whose family is "DISG1", or whose measuring type is Met6xx or iotTerminal, is
                // taken by an earlier branch. Only an exact "P3" matches here.
                System.Diagnostics.Trace.WriteLine("- BuildDiagnostic", "Documentation");
                return BuildDiagnosticP3(dynInfo, onlineData);
            }

            else

            {
                // The generic path. The list returned by "DiagnosisWindowList" sets which entries
                // appear and in what order. Each item name picks one case below, and names with no
                // matching case are skipped and add nothing.
                SXmlElement diagElement = new SXmlElement("root");

                // This single argument object is shared by the list lookups, by GetStatusText, by
                // the PaOut status text helpers, by the firmware version text and by the ProTrac
                // checks. It also carries the Variables used in the DeviceInfo case.
                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0, parList);

                // Which device-specific list functions and text helpers are used depends only on
                // context.FunctionNameSpace. The same funcBase instance serves every case in the
                // loop.
                DtmMethodsBase funcBase = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                // The returned list drives the whole generic report. Its item order becomes the
                // order of entries under the root. If an empty list comes back, the loop runs zero
                // times and an empty root is returned.
                MvItemInfoList listDiagWin = (MvItemInfoList)funcBase.InvokeFunction("DiagnosisWindowList", arg, new MvItemInfoList());

                // The default is an empty list, so a namespace without this function yields an
                // empty "PeakValues" page rather than a null list.
                MvItemInfoList listPeakWin = (MvItemInfoList)funcBase.InvokeFunction("DiagnosisWindowPeakValueList", arg, new MvItemInfoList());

                // Here the default is null rather than an empty list. The "PeakValuesTemp" case
                // checks for null and leaves the page out completely when the function gives
                // nothing.
                MvItemInfoList listPeakWinTemp = (MvItemInfoList)funcBase.InvokeFunction("DiagnosisWindowPeakValueTempList", arg, null);


                // These start empty so that the "CountRate", "Electronic" and "AdjustResult" cases
                // have a list to loop over on devices other than PRO TRAC III. For those devices
                // the pages come out empty.
                MvItemInfoList diagCountRateList = new MvItemInfoList();
                // Each of the five lists is replaced below only when the device is PRO TRAC III.
                // Otherwise each keeps its empty default.
                MvItemInfoList diagDigitalInList = new MvItemInfoList();
                MvItemInfoList diagAnalogInList = new MvItemInfoList();
                MvItemInfoList diagElectronicList = new MvItemInfoList();
                MvItemInfoList diagMethodVarAdjustList = new MvItemInfoList();

                // Inside this branch every call passes null as the fallback. If the namespace
                // gives nothing for one of these lists, that variable becomes null. The loop over
                // its Items in the matching case then throws, and the catch leaves that page out.
                if (devType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                {
                    // Each lookup here builds a fresh DtmMethodArgument instead of reusing arg.
                    // The fields passed in are the same as arg's, except on the analog input call.
                    diagCountRateList = (MvItemInfoList)funcBase.InvokeFunction("DiagnosisWindowCountRateList", new DtmMethodArgument(devData, context, dictionary, 0, parList), null);
                    diagDigitalInList = (MvItemInfoList)funcBase.InvokeFunction("DiagnosisWindowDigitalInputList", new DtmMethodArgument(devData, context, dictionary, 0, parList), null);

                    // Unlike the other calls, this argument is built without parList. The result
                    // is not read anywhere in this method.
                    diagAnalogInList = (MvItemInfoList)funcBase.InvokeFunction("DiagnosisWindowAnalogInputList", new DtmMethodArgument(devData, context, dictionary, 0), null);

                    diagElectronicList = (MvItemInfoList)funcBase.InvokeFunction("DiagnosisWindowElectronicList", new DtmMethodArgument(devData, context, dictionary, 0, parList), null);
                    diagMethodVarAdjustList = (MvItemInfoList)funcBase.InvokeFunction("DiagnosisWindowAdjustResultList", new DtmMethodArgument(devData, context, dictionary, 0, parList), null);
                }



                // Each item is handled inside its own try block. If one entry throws, for example
                // because an expected DynVal node is missing, it is traced and skipped, and the
                // rest of the report is still built.
                for (int i = 0; i < listDiagWin.Items.Count; i++)
                {
                    // valueStr is reset for every list item, so a value computed for one item is
                    // never carried into the next item. Within one page's row loop it can carry
                    // over, as the CountRate case shows.
                    string valueStr = "";
                    try
                    {
                        // Every case ends with continue, or with break in PeakValuesTemp, and no
                        // code follows the switch inside the try. So each item adds at most what
                        // its own case builds.
                        switch (listDiagWin.Items[i].Name)
                        {
                            // A raw "valueStr" of "0" means the device state is OK. Any other
                            // value is shown as the formatted value followed by the status text
                            // that GetStatusText returns for that code. A missing node or an empty
                            // "valueStr" is shown as "---".
                            case "DeviceState":
                                {
                                    // The XPath looks only at direct DynVal children of dynInfo
                                    // and takes the first whose name attribute equals the list
                                    // item's name.
                                    XmlElement pv = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"" + listDiagWin.Items[i].Name + "\"]");
                                    XmlElement pvNamurState = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"NamurState\"]");
                                    if (pv != null && pv.GetAttribute("valueStr") != "")
                                    {
                                        // For example, a "valueStr" of "0" gives "OK". A
                                        // "valueStr" of "3" with a "valueStrFm" of "3" gives "3 "
                                        // followed by the text GetStatusText returns for code 3,
                                        // after DtmMethodsBase.IntParse has turned the raw string
                                        // into that code.
                                        if (pv.GetAttribute("valueStr") == "0")
                                            valueStr = "OK";
                                        else
                                            valueStr = pv.GetAttribute("valueStrFm") + " " +
                                                funcBase.GetStatusText(arg, DtmMethodsBase.IntParse(pv.GetAttribute("valueStr")));


                                    }
                                    else if (pv == null || pv.GetAttribute("valueStr") == "")
                                    {
                                        valueStr = "---";

                                    }
                                    else
                                    {
                                        //hart 2.10 and namur have their own error codes
                                        if (pvNamurState != null)
                                            //namur
                                            valueStr = pv.GetAttribute("valueStrFm");
                                        else //hart version 2.10
                                        {
                                            try
                                            {
                                                // The code is zero-padded to three digits. For
                                                // example, a raw "7" becomes "E007". If the value
                                                // does not parse as an int, it is shown unpadded
                                                // after the "E".
                                                valueStr = "E" + int.Parse(pv.GetAttribute("valueStr")).ToString("000");
                                            }
                                            catch
                                            {
                                                valueStr = "E" + pv.GetAttribute("valueStr");
                                            }
                                        }
                                    }

                                    // Every single-row entry has this shape. Name is the list
                                    // item's name, Text is its label and Value is the computed
                                    // string. AddAttribute writes each pair onto the element
                                    // passed to it.
                                    SXmlElement elementDiagInfo = new SXmlElement("Parameter");
                                    AddAttribute("Name", listDiagWin.Items[i].Name, elementDiagInfo);
                                    AddAttribute("Text", listDiagWin.Items[i].Label, elementDiagInfo);
                                    AddAttribute("Value", valueStr, elementDiagInfo);

                                    // This row is attached directly under the root, not inside a
                                    // Page, so it sits at the same level as the pages built by
                                    // other cases.
                                    diagElement.AddElement(elementDiagInfo);
                                    continue;
                                }

                            // For these live values, a non-empty "valueStr" is reported as "OK".
                            // An empty "valueStr" is replaced by the status text for
                            // "parameterStatus". A missing node is reported as "---".
                            case "Distance":
                            case "SensorValue":
                            case "Capacitance":
                            case "PaSecVal2":
                            case "FFSecVal2":
                            case "Temperature":
                            case "Current":
                            case "GaugeTemperature":
                                {
                                    // Each of these names is looked up as its own DynVal node. The
                                    // same status logic applies to all eight names.
                                    XmlElement pv = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"" + listDiagWin.Items[i].Name + "\"]");

                                    // For example, a node with "valueStr" "12.5" gives "OK". A
                                    // node with an empty "valueStr" and a "parameterStatus" of "4"
                                    // gives GetStatusText(arg, 4). No node at all gives "---". The
                                    // measured number itself is never shown here.
                                    if (pv != null)
                                        if (pv.GetAttribute("valueStr") != "")
                                            valueStr = "OK";
                                        else
                                            valueStr = funcBase.GetStatusText(arg, DtmMethodsBase.IntParse(pv.GetAttribute("parameterStatus")));
                                    else
                                        valueStr = "---";

                                    // Same row shape as DeviceState: item name, item label and the
                                    // computed value, added straight under the root.
                                    SXmlElement elementDiagInfo = new SXmlElement("Parameter");
                                    AddAttribute("Name", listDiagWin.Items[i].Name, elementDiagInfo);
                                    AddAttribute("Text", listDiagWin.Items[i].Label, elementDiagInfo);
                                    AddAttribute("Value", valueStr, elementDiagInfo);

                                    diagElement.AddElement(elementDiagInfo);
                                    continue;
                                }
                            // Both output names share one block. Each produces a Page of six fixed
                            // rows, filled from the node set picked by the name's last character.
                            case "PaOut1":
                            case "PaOut2":
                                {
                                    SXmlElement diagPage = new SXmlElement("Page");
                                    AddAttribute("Label", listDiagWin.Items[i].Label, diagPage);
                                    AddAttribute("PageName", listDiagWin.Items[i].Name, diagPage);

                                    // The first output set reads node names with no suffix, such
                                    // as "PaOutState" and "PaFbHiHiAlarm". The second inserts "2",
                                    // giving "PaOutState2" and "PaFb2HiHiAlarm".
                                    string PaOutSetIdx = "";
                                    // Only the final character is tested. "PaOut2" selects the
                                    // suffixed node set, and "PaOut1", or any other name reaching
                                    // this block, uses the unsuffixed set.
                                    if (listDiagWin.Items[i].Name.EndsWith("2")) PaOutSetIdx = "2";

                                    // The state node is the one the page depends on. Its
                                    // "valueStr" decides whether real texts or "---" fill all six
                                    // rows.
                                    XmlElement pv = (XmlElement)dynInfo.SelectSingleNode(string.Format("DynVal[@name=\"PaOutState{0}\"]", PaOutSetIdx));

                                    string stateTxt = "";
                                    string subStateTxt = "";
                                    string alarm_hihi = "";
                                    string alarm_hi = "";
                                    string alarm_lo = "";
                                    string alarm_lololo = "";

                                    // pv is dereferenced without a null check. A missing
                                    // PaOutState node throws, and the whole output page is dropped
                                    // by the outer catch.
                                    if (pv.GetAttribute("valueStr") != "")
                                    {
                                        // IntParse turns the raw state string into the int used
                                        // for the hexadecimal text below.
                                        int intStatusValue = DtmMethodsBase.IntParse(pv.GetAttribute("valueStr"));
                                        // The hex text placed in valueStr is not written into this
                                        // page. Only the quality text, the substatus text and the
                                        // four alarm values are output.
                                        switch (intStatusValue)
                                        {
                                            // A raw "valueStr" of "128" equals 0x80 and selects
                                            // the dictionary text. Any other value is formatted as
                                            // uppercase hex without padding, so a raw "10" gives
                                            // "0xA" and "36" gives "0x24".
                                            case 0x80:
                                                valueStr = arg.Dictionary.Text("5");
                                                break;
                                            default:
                                                valueStr = "0x" + intStatusValue.ToString("X");
                                                break;
                                        }

                                        // Both texts come from the same raw "valueStr" string.
                                        // Splitting it into a quality part and a substatus part is
                                        // left to funcBase.
                                        stateTxt = funcBase.PaOutStatusQualityText(arg, pv.GetAttribute("valueStr"));
                                        subStateTxt = funcBase.PaOutStatusSubstatusText(arg, pv.GetAttribute("valueStr"));
                                        // Every alarm lookup reuses pv. Each of these nodes must
                                        // exist, or the page is lost in the outer catch.
                                        pv = (XmlElement)dynInfo.SelectSingleNode(string.Format("DynVal[@name=\"PaFb{0}HiHiAlarm\"]", PaOutSetIdx));
                                        // The alarm rows show the raw "valueStr" of each alarm
                                        // node. No formatted value and no unit are used.
                                        alarm_hihi = pv.GetAttribute("valueStr");
                                        pv = (XmlElement)dynInfo.SelectSingleNode(string.Format("DynVal[@name=\"PaFb{0}HiAlarm\"]", PaOutSetIdx));
                                        alarm_hi = pv.GetAttribute("valueStr");
                                        pv = (XmlElement)dynInfo.SelectSingleNode(string.Format("DynVal[@name=\"PaFb{0}LoAlarm\"]", PaOutSetIdx));
                                        alarm_lo = pv.GetAttribute("valueStr");
                                        pv = (XmlElement)dynInfo.SelectSingleNode(string.Format("DynVal[@name=\"PaFb{0}LoLoAlarm\"]", PaOutSetIdx));
                                        alarm_lololo = pv.GetAttribute("valueStr");
                                    }
                                    else
                                    {
                                        // A state node that exists but has an empty "valueStr"
                                        // gives "---" in all six rows. The alarm nodes are then
                                        // not read at all.
                                        stateTxt = "---";
                                        subStateTxt = "---";
                                        alarm_hihi = "---";
                                        alarm_hi = "---";
                                        alarm_lo = "---";
                                        alarm_lololo = "---";

                                    }


                                    // The six rows always appear in this order: status, substatus,
                                    // HI-HI, HI, Lo and Lo-Lo. Their Name attributes are fixed
                                    // literals that are the same for both output sets, so the
                                    // PaOut1 and PaOut2 pages differ only in their Label, PageName
                                    // and values.
                                    SXmlElement elementDiagInfo0 = new SXmlElement("Parameter");
                                    AddAttribute("Name", "Status", elementDiagInfo0);
                                    // The row texts come from fixed dictionary keys, so both
                                    // output pages carry the same six captions.
                                    AddAttribute("Text", dictionary.Text("3854"), elementDiagInfo0);
                                    AddAttribute("Value", stateTxt, elementDiagInfo0);
                                    diagPage.AddElement(elementDiagInfo0);


                                    SXmlElement elementDiagInfo1 = new SXmlElement("Parameter");
                                    AddAttribute("Name", "Unterstatus", elementDiagInfo1);
                                    AddAttribute("Text", dictionary.Text("1292"), elementDiagInfo1);
                                    AddAttribute("Value", subStateTxt, elementDiagInfo1);
                                    diagPage.AddElement(elementDiagInfo1);

                                    SXmlElement elementDiagInfo2 = new SXmlElement("Parameter");
                                    AddAttribute("Name", "HI-HI-Alarm", elementDiagInfo2);
                                    AddAttribute("Text", dictionary.Text("3509"), elementDiagInfo2);
                                    AddAttribute("Value", alarm_hihi, elementDiagInfo2);
                                    diagPage.AddElement(elementDiagInfo2);

                                    SXmlElement elementDiagInfo3 = new SXmlElement("Parameter");
                                    AddAttribute("Name", "HI-Alarm", elementDiagInfo3);
                                    AddAttribute("Text", dictionary.Text("3510"), elementDiagInfo3);
                                    AddAttribute("Value", alarm_hi, elementDiagInfo3);
                                    diagPage.AddElement(elementDiagInfo3);

                                    SXmlElement elementDiagInfo4 = new SXmlElement("Parameter");
                                    AddAttribute("Name", "Lo-Alarm", elementDiagInfo4);
                                    AddAttribute("Text", dictionary.Text("3511"), elementDiagInfo4);
                                    AddAttribute("Value", alarm_lo, elementDiagInfo4);
                                    diagPage.AddElement(elementDiagInfo4);

                                    SXmlElement elementDiagInfo5 = new SXmlElement("Parameter");
                                    AddAttribute("Name", "Lo-Lo-Alarm", elementDiagInfo5);
                                    AddAttribute("Text", dictionary.Text("3512"), elementDiagInfo5);
                                    AddAttribute("Value", alarm_lololo, elementDiagInfo5);
                                    diagPage.AddElement(elementDiagInfo5);

                                    // The page is attached only after all six rows exist. A throw
                                    // anywhere above leaves the root without this page.
                                    diagElement.AddElement(diagPage);

                                    continue;
                                }
                            // Adds one Parameter per peak-value item. An item is skipped when
                            // parList has no parameter of that name. The value is "valueStrFm" if
                            // present, otherwise "valueStr", in both cases followed by the unit.
                            // When neither is present, the value is "---".
                            case "PeakValues":
                                {
                                    // The page is built even before any row is known. If
                                    // listPeakWin is empty, or none of its names are in parList,
                                    // an empty page is still added.
                                    SXmlElement diagPage = new SXmlElement("Page");
                                    AddAttribute("Label", listDiagWin.Items[i].Label, diagPage);
                                    AddAttribute("PageName", listDiagWin.Items[i].Name, diagPage);

                                    //peak values
                                    for (int j = 0; j < listPeakWin.Items.Count; j++)
                                    {
                                        // Each peak item is looked up as a DynVal node by its own
                                        // name, the same way as the single-row cases.
                                        XmlElement pv = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"" + listPeakWin.Items[j].Name + "\"]");

                                        // For example, "valueStrFm" "12.3" with "unitStr" "bar"
                                        // gives "12.3 bar". If "unitStr" is empty, the value keeps
                                        // a trailing space, as in "12.3 ".
                                        if (pv != null)
                                            if (pv.GetAttribute("valueStrFm") != "")
                                                valueStr = pv.GetAttribute("valueStrFm") + " " + pv.GetAttribute("unitStr");
                                            else if (pv.GetAttribute("valueStr") != "")
                                                valueStr = pv.GetAttribute("valueStr") + " " + pv.GetAttribute("unitStr");
                                            else
                                                valueStr = "---";
                                        else
                                            valueStr = "---";

                                        // The label is taken from the parameter's "LabelId"
                                        // through the dictionary, not from the list item.
                                        PD.Parameter listPeakWin_Parameter = parList.Items.GetItemByName(listPeakWin.Items[j].Name);



                                        // A name that is missing from parList produces no row.
                                        // Because of that, the page can hold fewer rows than
                                        // listPeakWin has items.
                                        if (listPeakWin_Parameter != null)
                                        {
                                            // The property value is cast with (string). A LabelId
                                            // holding a non-string object throws here, and the
                                            // whole PeakValues page is dropped by the catch.
                                            string label = dictionary.Text((string)listPeakWin_Parameter.GetPropertyValue("LabelId", 0));

                                            SXmlElement elementDiagInfo = new SXmlElement("Parameter");
                                            // When there is no live node, the name becomes the
                                            // parameter name plus the two-digit loop index. For
                                            // example, index 3 gives "…03".
                                            // XmlElement.GetAttribute returns "" for a missing
                                            // attribute, never null, so the second test never
                                            // matches.
                                            if (pv == null)
                                                AddAttribute("Name", listPeakWin_Parameter.Name + j.ToString("00"), elementDiagInfo);
                                            else if (pv.GetAttribute("name") == null)
                                                AddAttribute("Name", listPeakWin_Parameter.Name + j.ToString("00"), elementDiagInfo);
                                            else
                                                AddAttribute("Name", pv.GetAttribute("name"), elementDiagInfo);
                                            // Text is the dictionary label of the parameter and
                                            // Value is the string computed above, so the list
                                            // item's own label is not used on these rows.
                                            AddAttribute("Text", label, elementDiagInfo);
                                            AddAttribute("Value", valueStr, elementDiagInfo);

                                            diagPage.AddElement(elementDiagInfo);
                                        }
                                    }
                                    // The page is added once, after all rows, so its row order
                                    // follows listPeakWin.
                                    diagElement.AddElement(diagPage);
                                    continue;
                                }

                            // Same layout as "PeakValues", but driven by the temperature peak
                            // list.
                            case "PeakValuesTemp":
                                {
                                    // A null list leaves out the page completely, while an empty
                                    // list still gives an empty page. This differs from
                                    // PeakValues, where an empty list is the only outcome for a
                                    // missing function.
                                    if (listPeakWinTemp != null)
                                    {

                                        SXmlElement diagPage = new SXmlElement("Page");
                                        AddAttribute("Label", listDiagWin.Items[i].Label, diagPage);
                                        AddAttribute("PageName", listDiagWin.Items[i].Name, diagPage);

                                        //peak values
                                        for (int j = 0; j < listPeakWinTemp.Items.Count; j++)
                                        {
                                            // Each temperature peak item is looked up as a DynVal
                                            // node by its own name.
                                            XmlElement pv = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"" + listPeakWinTemp.Items[j].Name + "\"]");

                                            if (pv != null)
                                                if (pv.GetAttribute("valueStrFm") != "")
                                                    valueStr = pv.GetAttribute("valueStrFm") + " " + pv.GetAttribute("unitStr");
                                                else if (pv.GetAttribute("valueStr") != "")
                                                    valueStr = pv.GetAttribute("valueStr") + " " + pv.GetAttribute("unitStr");
                                                else
                                                    valueStr = "---";
                                            else
                                                valueStr = "---";

                                            // Rows are skipped for names missing from parList, the
                                            // same as in PeakValues.
                                            PD.Parameter listPeakWinTemp_Parameter = parList.Items.GetItemByName(listPeakWinTemp.Items[j].Name);



                                            if (listPeakWinTemp_Parameter != null)
                                            {
                                                // The same (string) cast applies here. A LabelId
                                                // holding a non-string object throws, and the page
                                                // is dropped.
                                                string label = dictionary.Text((string)listPeakWinTemp_Parameter.GetPropertyValue("LabelId", 0));

                                                SXmlElement elementDiagInfo = new SXmlElement("Parameter");
                                                // When no live node exists, the row name is the
                                                // parameter name plus the two-digit loop index. For
                                                // example, index 12 gives "…12".
                                                if (pv == null)
                                                    AddAttribute("Name", listPeakWinTemp_Parameter.Name + j.ToString("00"), elementDiagInfo);
                                                else if (pv.GetAttribute("name") == null)
                                                    AddAttribute("Name", listPeakWinTemp_Parameter.Name + j.ToString("00"), elementDiagInfo);
                                                else
                                                    AddAttribute("Name", pv.GetAttribute("name"), elementDiagInfo);
                                                AddAttribute("Text", label, elementDiagInfo);
                                                AddAttribute("Value", valueStr, elementDiagInfo);

                                                diagPage.AddElement(elementDiagInfo);
                                            }
                                        }
                                        // The page is attached only when the list is not null,
                                        // after all its rows have been added.
                                        diagElement.AddElement(diagPage);
                                        // The break exits the switch after the page has been
                                        // added. The continue that follows is reached only when
                                        // the list is null, and both paths go on to the next item.
                                        break;
                                    }
                                    continue;
                                }

                            #region DiagnosisPage - P3 Device Info Page
                            // Builds a Page of device identity rows: name, serial number and
                            // firmware version, then range and measurement-type rows that depend
                            // on the measuring type.
                            case "DeviceInfo":
                                {
                                    SXmlElement diagPage = new SXmlElement("Page");
                                    AddAttribute("Label", listDiagWin.Items[i].Label, diagPage);
                                    AddAttribute("PageName", listDiagWin.Items[i].Name, diagPage);

                                    // The device type is parsed again from context.DeviceTypeId.
                                    // It holds the same value as devType.
                                    ZalvarenSubDeviceId devType2 = new ZalvarenSubDeviceId(context.DeviceTypeId);
                                    // devVersion is built from the "FirmwareVersion" variable but
                                    // never read. If that variable is missing, the lookup can
                                    // still throw and drop this page.
                                    DeviceVersionInfo devVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);

                                    // For the name and serial number rows, both the row Name and
                                    // the Value come from VariablesAccess, and only the caption
                                    // comes from the dictionary.
                                    SXmlElement elementDiagInfo0 = new SXmlElement("Parameter");
                                    AddAttribute("Name", VariablesAccess.GetName("DeviceName"), elementDiagInfo0);
                                    AddAttribute("Text", dictionary.Text("31360"), elementDiagInfo0);
                                    AddAttribute("Value", VariablesAccess.GetValue("DeviceName"), elementDiagInfo0);
                                    diagPage.AddElement(elementDiagInfo0);

                                    SXmlElement elementDiagInfo1 = new SXmlElement("Parameter");
                                    AddAttribute("Name", VariablesAccess.GetName("Serialnumber"), elementDiagInfo1);
                                    AddAttribute("Text", dictionary.Text("1099"), elementDiagInfo1);
                                    AddAttribute("Value", VariablesAccess.GetValue("Serialnumber"), elementDiagInfo1);
                                    diagPage.AddElement(elementDiagInfo1);

                                    SXmlElement elementDiagInfo2 = new SXmlElement("Parameter");
                                    AddAttribute("Name", "fw-version", elementDiagInfo2);
                                    AddAttribute("Text", dictionary.Text("2223"), elementDiagInfo2);
                                    // The firmware text is produced by funcBase from arg, not from
                                    // the "FirmwareVersion" variable read above.
                                    AddAttribute("Value", funcBase.GetFirmwareVersionAscii(arg), elementDiagInfo2);
                                    diagPage.AddElement(elementDiagInfo2);

                                    // By De Morgan's law, this condition is true for barRel,
                                    // barAbs or barDif. For those types the
                                    // measuring range is added.
                                    if (!((devType2.MeasType != ZalvarenSubDeviceId.MeasuringTypes.barRel) && (devType2.MeasType != ZalvarenSubDeviceId.MeasuringTypes.barAbs)) ||
                                        (devType2.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif))
                                    {
                                        // Both the minimum and the maximum take their unit from
                                        // the "UnitCode" of MeasRangeMax. If that parameter is
                                        // missing, measrangemax is null and the page is lost in
                                        // the catch.
                                        PD.Parameter measrangemax = parList.Items.GetItemByName("MeasRangeMax");

                                        // The minimum and maximum rows follow the three identity
                                        // rows. Their values are VariablesAccess text followed by
                                        // a space and the unit text.
                                        SXmlElement elementDiagInfo3 = new SXmlElement("Parameter");
                                        AddAttribute("Name", VariablesAccess.GetName("MeasRangeMin"), elementDiagInfo3);
                                        AddAttribute("Text", dictionary.Text("1090"), elementDiagInfo3);
                                        // The "UnitCode" property is unboxed with (int), so it
                                        // must hold a boxed int or the cast throws. UnitString
                                        // then turns that code into the unit text that is
                                        // appended.
                                        AddAttribute("Value", VariablesAccess.GetValue("MeasRangeMin") + " " + DtmMethodsBase.UnitString((int)measrangemax.GetPropertyValue("UnitCode", 7), "VVO2"), elementDiagInfo3);
                                        diagPage.AddElement(elementDiagInfo3);

                                        SXmlElement elementDiagInfo4 = new SXmlElement("Parameter");
                                        AddAttribute("Name", VariablesAccess.GetName("MeasRangeMax"), elementDiagInfo4);
                                        AddAttribute("Text", dictionary.Text("1091"), elementDiagInfo4);
                                        AddAttribute("Value", VariablesAccess.GetValue("MeasRangeMax") + " " + DtmMethodsBase.UnitString((int)measrangemax.GetPropertyValue("UnitCode", 7), "VVO2"), elementDiagInfo4);
                                        diagPage.AddElement(elementDiagInfo4);

                                    }
                                    // This test covers only barRel and barAbs. A barDif device
                                    // therefore gets the two range rows but no measurement type
                                    // row.
                                    if (devType2.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel || devType2.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs)
                                    {
                                        // For example, a MeasurementType ValueStr of "3" picks
                                        // dictionary text "84" and "2" picks "85". An empty or any
                                        // other ValueStr keeps "---".
                                        string measType = "---";
                                        // A MeasurementType of "3" and a MeasurementType of "2"
                                        // map to different dictionary texts. Any other value is
                                        // shown as "---".
                                        if (arg.Variables.GetVariable("MeasurementType").ValueStr == "3")
                                            measType = dictionary.Text("84");
                                        else if (arg.Variables.GetVariable("MeasurementType").ValueStr == "2")
                                            measType = dictionary.Text("85");

                                        // Name comes from VariablesAccess and Text from a
                                        // dictionary key, like the identity rows above.
                                        SXmlElement elementDiagInfo3 = new SXmlElement("Parameter");
                                        AddAttribute("Name", VariablesAccess.GetName("MeasurementType"), elementDiagInfo3);
                                        AddAttribute("Text", dictionary.Text("userA_sId_127"), elementDiagInfo3);
                                        AddAttribute("Value", measType, elementDiagInfo3);
                                        diagPage.AddElement(elementDiagInfo3);


                                    }



                                    // The DeviceInfo page is attached only after all of its
                                    // conditional rows have been added.
                                    diagElement.AddElement(diagPage);
                                    continue;
                                }

                            #endregion

                            #region DiagnosisPage - P3 HART Device State
                            // Turns the HART device status byte into a Page of eight rows, one per
                            // bit, with the most significant bit in the first row.
                            case "HartDeviceState":
                                {
                                    SXmlElement diagPage = new SXmlElement("Page");
                                    AddAttribute("Label", listDiagWin.Items[i].Label, diagPage);
                                    AddAttribute("PageName", listDiagWin.Items[i].Name, diagPage);

                                    // infoText is indexed 7 - j, so infoText[0] holds bit 7 (the
                                    // MSB) and infoText[7] holds bit 0.
                                    string[] infoText = new string[8];

                                    // The eight captions are fixed dictionary keys in row order.
                                    // Row j always gets caption j, whatever the bit values are.
                                    string[] bitFlagText = new string[8] 
                                    { 
                                        dictionary.Text("3625"),
                                        dictionary.Text("3626"),
                                        dictionary.Text("3627"),
                                        dictionary.Text("3628"),
                                        dictionary.Text("3629"),
                                        dictionary.Text("3630"),
                                        dictionary.Text("3631"),
                                        dictionary.Text("3632")
                                    };

                                    //get bit flags from hart state register info command
                                    string pvValue = "---";
                                    // Only the node named "HartDeviceState" is read, whatever the
                                    // list item's name is.
                                    XmlElement pv = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"HartDeviceState\"]");
                                    if (pv != null)
                                    {
                                        // The presence test uses the raw "valueStr", but the text
                                        // that is parsed below is "valueStrFm". So the formatted
                                        // text must be a plain decimal byte.
                                        if (pv.GetAttribute("valueStr") != "")
                                            pvValue = pv.GetAttribute("valueStrFm");
                                        else
                                            pvValue = "---";
                                    }
                                    else
                                        pvValue = "---";

                                    if (pvValue != "---")
                                    {
                                        // The formatted value must parse as a byte (0 to 255).
                                        // Otherwise byte.Parse throws and the page is dropped in
                                        // the outer catch. For example, "5" (binary 00000101) sets
                                        // infoText[7] and infoText[5] to "1" and the rest to "0".
                                        byte deviceState = byte.Parse(pvValue);
                                        // For example, 128 (binary 10000000) sets only infoText[0]
                                        // to "1". A value of 255 sets all eight to "1".
                                        for (int j = 0; j < 8; j++)
                                            if ((deviceState & (1 << j)) != 0)
                                                infoText[7 - j] = "1";
                                            else
                                                infoText[7 - j] = "0";
                                    }
                                    else
                                    {
                                        // A missing node or an empty "valueStr" gives "---" in all
                                        // eight rows. The page still has eight rows.
                                        for (int j = 0; j < 8; j++)
                                            infoText[7 - j] = "---";
                                    }

                                    // Row j pairs the text bitFlagText[j] with infoText[j], which
                                    // is bit 7 - j. Rows are named by the item name plus the
                                    // two-digit index, for example "HartDeviceState00".
                                    for (int j = 0; j < 8; j++)
                                    {
                                        // The row name is the list item's name, not a bit name.
                                        // Because the pages are separate, the index suffix alone
                                        // keeps the eight rows apart.
                                        SXmlElement elementDiagInfo1 = new SXmlElement("Parameter");
                                        AddAttribute("Name", listDiagWin.Items[i].Name + j.ToString("00"), elementDiagInfo1);
                                        AddAttribute("Text", bitFlagText[j], elementDiagInfo1);
                                        AddAttribute("Value", infoText[j], elementDiagInfo1);
                                        diagPage.AddElement(elementDiagInfo1);
                                    }


                                    diagElement.AddElement(diagPage);
                                    continue;
                                }
                            #endregion

                            #region DiagnosisPage - P3 Totalizer
                            // Builds a Page that always has exactly two rows, the complete total
                            // and the subtotal, whether or not their DynVal nodes exist.
                            case "Totalizer":
                                {
                                    SXmlElement diagPage = new SXmlElement("Page");
                                    AddAttribute("Label", listDiagWin.Items[i].Label, diagPage);
                                    AddAttribute("PageName", listDiagWin.Items[i].Name, diagPage);

                                    // If the node exists, its own "name" attribute is used as the
                                    // parameter name. Otherwise a fixed name and "---" are used,
                                    // so this row is always present.
                                    XmlElement pvValue = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"TotalizerComplete\"]");

                                    SXmlElement totalizerComplete = new SXmlElement("Parameter");
                                    if (pvValue != null)
                                    {
                                        // When the node exists, the row name is the node's own
                                        // "name" attribute. Here that is "TotalizerComplete", so
                                        // the name differs from the fallback "TotalUnitCounter".
                                        AddAttribute("Name", pvValue.GetAttribute("name"), totalizerComplete);
                                        AddAttribute("Text", dictionary.Text("userA_sId_55"), totalizerComplete);
                                        // The value is "valueStrFm", a space and "unitStr". An
                                        // empty formatted value still shows the space and the
                                        // unit.
                                        AddAttribute("Value", pvValue.GetAttribute("valueStrFm") + " " + pvValue.GetAttribute("unitStr"), totalizerComplete);
                                    }
                                    else
                                    {
                                        AddAttribute("Name", "TotalUnitCounter", totalizerComplete);
                                        AddAttribute("Text", dictionary.Text("userA_sId_55"), totalizerComplete);
                                        AddAttribute("Value", "---", totalizerComplete);
                                    }

                                    // The complete total is always the first row of the page and
                                    // the subtotal the second.
                                    diagPage.AddElement(totalizerComplete);

                                    // The subtotal follows the same fallback pattern, with a fixed
                                    // name of "SubtotalCounter".
                                    pvValue = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"TotalizerPart\"]");

                                    SXmlElement totalizerSubtotal = new SXmlElement("Parameter");
                                    if (pvValue != null)
                                    {
                                        // As above, the row name here is the node's own "name"
                                        // attribute.
                                        AddAttribute("Name", pvValue.GetAttribute("name"), totalizerSubtotal);
                                        AddAttribute("Text", dictionary.Text("userA_sId_57"), totalizerSubtotal);
                                        // The value is built the same way as the complete total,
                                        // from "valueStrFm", a space and "unitStr".
                                        AddAttribute("Value", pvValue.GetAttribute("valueStrFm") + " " + pvValue.GetAttribute("unitStr"), totalizerSubtotal);
                                    }
                                    else
                                    {
                                        AddAttribute("Name", "SubtotalCounter", totalizerSubtotal);
                                        AddAttribute("Text", dictionary.Text("userA_sId_57"), totalizerSubtotal);
                                        AddAttribute("Value", "---", totalizerSubtotal);
                                    }

                                    diagPage.AddElement(totalizerSubtotal);



                                    // Both rows always exist at this point, so this page is never
                                    // empty.
                                    diagElement.AddElement(diagPage);
                                    continue;
                                }
                            #endregion




                            #region DiagnosisPage - P3 Variables Adjust with method
                            // Rows follow diagMethodVarAdjustList and skip names that are not in
                            // parList. A name with no case below is still output, with an empty
                            // value.
                            case "AdjustResult":
                                {
                                    // Builds a Page of adjustment results. Each row's value comes
                                    // from a device variable or a DynVal node, and how it is
                                    // formatted depends on the item name.
                                    SXmlElement diagPage = new SXmlElement("Page");
                                    AddAttribute("Label", listDiagWin.Items[i].Label, diagPage);
                                    AddAttribute("PageName", listDiagWin.Items[i].Name, diagPage);

                                    // diagMethodVarAdjustList stays empty on devices that are not
                                    // PRO TRAC III, so there this page is added with no rows.
                                    for (int j = 0; j < diagMethodVarAdjustList.Items.Count; j++)
                                    {
                                        PD.Parameter listPeakWin_Parameter = parList.Items.GetItemByName(diagMethodVarAdjustList.Items[j].Name);
                                        if (listPeakWin_Parameter != null)
                                        {

                                            // The (string) cast on LabelId is shared with the
                                            // other paged cases. A non-string value throws, and
                                            // this page is dropped.
                                            string label = dictionary.Text((string)listPeakWin_Parameter.GetPropertyValue("LabelId", 0));

                                            string value = "";
                                            double dblValue;
                                            XmlElement pv;
                                            switch (diagMethodVarAdjustList.Items[j].Name)
                                            {
                                                case "DeltaI":
                                                    // The value is read from devData as a double, not
                                                    // from dynInfo, so it reflects the stored variable
                                                    // value rather than a formatted live string.
                                                    dblValue = devData.GetVariable("DeltaI").ValueDbl;
                                                    // Shown with two decimals and a percent sign. For
                                                    // example, 1.234 becomes "1.23 %".
                                                    value = dblValue.ToString("0.00") + " %";
                                                    break;
                                                case "AdjDensityAbsCoeff":
                                                    // The stored double is printed as it is, with no
                                                    // scaling. For example, 0.5 becomes "0.50 %", not
                                                    // "50.00 %".
                                                    dblValue = devData.GetVariable("AdjDensityAbsCoeff").ValueDbl;
                                                    value = dblValue.ToString("0.00") + " %";
                                                    break;
                                                case "NullCountRate":
                                                    // Unlike the variable-based rows, this value is the
                                                    // node's formatted string, with UnitString(240,
                                                    // "VVO2") appended.
                                                    pv = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"NullCountRate\"]");
                                                    // This value assumes the "NullCountRate" node
                                                    // exists. The unit is always unit code 240,
                                                    // regardless of the node's own unit.
                                                    value = pv.GetAttribute("valueStrFm") + " " + DtmMethodsBase.UnitString(240, "VVO2");
                                                    break;
                                                case "CorrelationCoeff":
                                                    dblValue = devData.GetVariable("CorrelationCoeff").ValueDbl;
                                                    // Coefficients are shown with three decimals and no
                                                    // unit. For example, 0.98765 becomes "0.988".
                                                    value = dblValue.ToString("0.000");
                                                    break;
                                                case "VaporCorrectionFactor":
                                                    // Three decimals here as well. For example, 1.0
                                                    // becomes "1.000".
                                                    dblValue = devData.GetVariable("VaporCorrectionFactor").ValueDbl;
                                                    value = dblValue.ToString("0.000");
                                                    break;
                                                case "VaporGain":
                                                    // Only the formatted string is shown, with no unit
                                                    // appended, and the "VaporGain" node must exist or
                                                    // the page is lost in the catch.
                                                    pv = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"VaporGain\"]");
                                                    value = pv.GetAttribute("valueStrFm");
                                                    break;
                                                case "PointLevelLowerSwitchingPoint":
                                                    dblValue = devData.GetVariable("PointLevelLowerSwitchingPoint").ValueDbl;
                                                    // Switching points are rounded to whole counts per
                                                    // second. For example, 120.6 becomes "121 ct/s".
                                                    value = dblValue.ToString("0") + " ct/s";
                                                    break;
                                                case "PointLevelUpperSwitchingPoint":
                                                    // Same rounding to whole numbers as the lower
                                                    // switching point. For example, 0.4 becomes "0
                                                    // ct/s".
                                                    dblValue = devData.GetVariable("PointLevelUpperSwitchingPoint").ValueDbl;
                                                    value = dblValue.ToString("0") + " ct/s";
                                                    break;
                                            }

                                            // The row name is the parameter name from parList.
                                            // Since that parameter was found by the item's name,
                                            // this is the same string as the item name.
                                            SXmlElement elementDiagInfo = new SXmlElement("Parameter");
                                            AddAttribute("Name", listPeakWin_Parameter.Name, elementDiagInfo);
                                            AddAttribute("Text", label, elementDiagInfo);
                                            AddAttribute("Value", value, elementDiagInfo);

                                            diagPage.AddElement(elementDiagInfo);
                                        }
                                    }
                                    diagElement.AddElement(diagPage);
                                    continue;
                                }
                            #endregion

                            #region DiagnosisPage - Variables PRO TRAC III
                            // The value and label are chosen by position j, not by item name.
                            // Entry 0 is the PMT count rate, entry 1 is the decay compensation
                            // factor and entry 2 is the standardization factor. Any further
                            // entries reuse the previous valueStr with an empty label.
                            case "CountRate":
                                {
                                    // Builds a Page of up to three PRO TRAC III count-rate related
                                    // rows, each read from a fixed DynVal node.
                                    SXmlElement diagPage = new SXmlElement("Page");
                                    AddAttribute("Label", listDiagWin.Items[i].Label, diagPage);
                                    AddAttribute("PageName", listDiagWin.Items[i].Name, diagPage);

                                    for (int j = 0; j < diagCountRateList.Items.Count; j++)
                                    {
                                        PD.Parameter listPeakWin_Parameter = parList.Items.GetItemByName(diagCountRateList.Items[j].Name);
                                        // A name missing from parList skips its row but does not
                                        // shift the positions. For example, with items A, B and C
                                        // where B is missing, the rows are A with the count rate
                                        // and C with the standardization factor, and no decay
                                        // compensation row appears.
                                        if (listPeakWin_Parameter != null)
                                        {

                                            string label = dictionary.Text((string)listPeakWin_Parameter.GetPropertyValue("LabelId", 0));
                                            string countRateLabel = "";
                                            XmlElement pv;
                                            switch (j)
                                            {
                                                case 0:
                                                    // Each of the three positions needs its node. A
                                                    // missing node throws when its attributes are read,
                                                    // and the whole page is lost in the catch.
                                                    pv = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"CountRatePMT\"]");
                                                    valueStr = pv.GetAttribute("valueStrFm") + " " + pv.GetAttribute("unitStr");
                                                    countRateLabel = dictionary.Text("userA_sId_345");
                                                    break;
                                                case 1:
                                                    pv = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"DecayCompensationFactor\"]");
                                                    valueStr = pv.GetAttribute("valueStrFm") + " " + pv.GetAttribute("unitStr");
                                                    countRateLabel = dictionary.Text("userA_sId_346");
                                                    break;
                                                case 2:
                                                    pv = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"StandardizationFactor\"]");
                                                    valueStr = pv.GetAttribute("valueStrFm") + " " + pv.GetAttribute("unitStr");
                                                    countRateLabel = dictionary.Text("userA_sId_347");
                                                    break;
                                            }

                                            // The row name is the parameter's name, but the value
                                            // and the caption depend only on the position.
                                            SXmlElement elementDiagInfo = new SXmlElement("Parameter");
                                            AddAttribute("Name", listPeakWin_Parameter.Name, elementDiagInfo);
                                            // This row uses its own dictionary label. The
                                            // parameter label computed above is not used here.
                                            AddAttribute("Text", countRateLabel, elementDiagInfo);
                                            AddAttribute("Value", valueStr, elementDiagInfo);

                                            diagPage.AddElement(elementDiagInfo);
                                        }
                                    }
                                    diagElement.AddElement(diagPage);
                                    continue;
                                }
                            #endregion

                            #region DiagnosisPage - PRO TRAC III Digital Input
                            // Builds a Page with up to two digital input rows: a frequency row and
                            // a switching-state row. Which ones appear is decided by funcBase.
                            case "DigitalInput":
                                {
                                    SXmlElement diagPage = new SXmlElement("Page");
                                    AddAttribute("Label", listDiagWin.Items[i].Label, diagPage);
                                    AddAttribute("PageName", listDiagWin.Items[i].Name, diagPage);

                                    //Digital Input
                                    if (funcBase is ProTracFunctions)
                                    {
                                        // The frequency and switching checks are independent, so
                                        // the page can hold both rows, one of them, or neither. If
                                        // funcBase is not a ProTracFunctions, neither check runs
                                        // and an empty page is added.
                                        if (((funcBase as ProTracFunctions)).IsDigitalInputFrequencyUsed(arg))
                                        {
                                            // The frequency row reads the "DigitalIn" node, and
                                            // the switching row reads a separate "DigitalInBool"
                                            // node.
                                            XmlElement pv = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"DigitalIn\"]");

                                            SXmlElement elementDiagInfo = new SXmlElement("Parameter");
                                            // pv.Name is the XML element name ("DynVal"), not the
                                            // node's "name" attribute.
                                            AddAttribute("Name", pv.Name, elementDiagInfo);
                                            // The value is "valueStrFm", a space and "unitStr",
                                            // the same as the other formatted rows.
                                            AddAttribute("Text", dictionary.Text("userA_sId_350"), elementDiagInfo);
                                            AddAttribute("Value", pv.GetAttribute("valueStrFm") + " " + pv.GetAttribute("unitStr"), elementDiagInfo);

                                            diagPage.AddElement(elementDiagInfo);
                                        }

                                        if (((funcBase as ProTracFunctions)).IsDigitalInputSwitchingUsed(arg))
                                        {
                                            XmlElement pv = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"DigitalInBool\"]");

                                            // For example, a "valueStrFm" of "1" and an empty
                                            // "valueStrFm" both select "userB_sId_182". Only "0"
                                            // keeps "userB_sId_183".
                                            string valueToString = dictionary.Text("userB_sId_183");
                                            // Any "valueStrFm" other than "0" selects the second
                                            // text. The default text is used only for exactly "0".
                                            if (pv.GetAttribute("valueStrFm") != "0")
                                                valueToString = dictionary.Text("userB_sId_182");

                                            SXmlElement elementDiagInfo = new SXmlElement("Parameter");
                                            AddAttribute("Name", pv.Name, elementDiagInfo);
                                            AddAttribute("Text", dictionary.Text("userA_sId_349"), elementDiagInfo);
                                            // The unit string is appended after the chosen state
                                            // text, separated by a space.
                                            AddAttribute("Value", valueToString + " " + pv.GetAttribute("unitStr"), elementDiagInfo);

                                            diagPage.AddElement(elementDiagInfo);
                                        }
                                    }

                                    // The page is added even when both checks fail, giving an
                                    // empty Page element.
                                    diagElement.AddElement(diagPage);
                                    continue;
                                }


                            #endregion

                            #region DiagnosisPage - PRO TRAC III Analog Input
                            // The single row needs a "DynVal" node named "AnalogIn". If it is
                            // missing, the page is dropped in the outer catch.
                            case "AnalogIn":
                                {
                                    // This page is built only from the "AnalogIn" node.
                                    // diagAnalogInList plays no part in it.
                                    SXmlElement diagPage = new SXmlElement("Page");
                                    AddAttribute("Label", listDiagWin.Items[i].Label, diagPage);
                                    AddAttribute("PageName", listDiagWin.Items[i].Name, diagPage);

                                    XmlElement pv = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"AnalogIn\"]");

                                    SXmlElement elementDiagInfo = new SXmlElement("Parameter");
                                    // As in DigitalInput, the Name attribute is the element name
                                    // of the node, not its "name" attribute.
                                    AddAttribute("Name", pv.Name, elementDiagInfo);
                                    AddAttribute("Text", dictionary.Text("userB_sId_97"), elementDiagInfo);
                                    AddAttribute("Value", pv.GetAttribute("valueStrFm") + " " + pv.GetAttribute("unitStr"), elementDiagInfo);

                                    diagPage.AddElement(elementDiagInfo);

                                    diagElement.AddElement(diagPage);
                                    continue;
                                }

                            #endregion

                            #region DiagnosisPage - PRO TRAC III Electronic
                            case "Electronic":
                                {
                                    // Builds a Page of electronics values for PRO TRAC III. The
                                    // row count follows diagElectronicList, limited to names found
                                    // in parList.
                                    SXmlElement diagPage = new SXmlElement("Page");
                                    AddAttribute("Label", listDiagWin.Items[i].Label, diagPage);
                                    AddAttribute("PageName", listDiagWin.Items[i].Name, diagPage);

                                    // On devices that are not PRO TRAC III this list is empty, so
                                    // the page is added with no rows.
                                    for (int j = 0; j < diagElectronicList.Items.Count; j++)
                                    {
                                        PD.Parameter listPeakWin_Parameter = parList.Items.GetItemByName(diagElectronicList.Items[j].Name);
                                        if (listPeakWin_Parameter != null)
                                        {

                                            string label = dictionary.Text((string)listPeakWin_Parameter.GetPropertyValue("LabelId", 0));
                                            // Resetting here means that a row at position 3 or
                                            // beyond gets an empty value instead of the value from
                                            // the previous row.
                                            valueStr = "";
                                            // Like CountRate, values are chosen by position. Entry
                                            // 0 is the gauge temperature, entry 1 is the PMT
                                            // calibration voltage and entry 2 is the actual PMT
                                            // voltage, both voltages with unit code 58. Extra
                                            // entries get an empty value.
                                            switch (j)
                                            {
                                                case 0:
                                                    // The gauge temperature row needs the
                                                    // "GaugeTemperature" DynVal node. If it is missing,
                                                    // the page is lost in the catch.
                                                    XmlElement pv = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"GaugeTemperature\"]");
                                                    valueStr = pv.GetAttribute("valueStrFm") + " " + pv.GetAttribute("unitStr");
                                                    break;
                                                case 1:
                                                    // For example, a stored 812.3 becomes "812.30"
                                                    // followed by a space and the text UnitString
                                                    // returns for code 58.
                                                    double pmtVoltageSet = devData.GetVariable("PmtVoltageCalibration").ValueDbl;
                                                    valueStr = pmtVoltageSet.ToString("0.00") + " " + DtmMethodsBase.UnitString(58, "VVO2");
                                                    break;
                                                case 2:
                                                    // The actual voltage is formatted the same way as
                                                    // the calibration voltage: two decimals and the same
                                                    // unit text.
                                                    double pmtVoltageAct = devData.GetVariable("PmtVoltageActual").ValueDbl;
                                                    valueStr = pmtVoltageAct.ToString("0.00") + " " + DtmMethodsBase.UnitString(58, "VVO2");
                                                    break;
                                            }

                                            // Unlike CountRate, these rows use the parameter's
                                            // dictionary label as Text.
                                            SXmlElement elementDiagInfo = new SXmlElement("Parameter");
                                            AddAttribute("Name", listPeakWin_Parameter.Name, elementDiagInfo);
                                            AddAttribute("Text", label, elementDiagInfo);
                                            AddAttribute("Value", valueStr, elementDiagInfo);

                                            diagPage.AddElement(elementDiagInfo);
                                        }
                                    }
                                    // The page is attached after the loop, so its rows follow the
                                    // order of diagElectronicList.
                                    diagElement.AddElement(diagPage);
                                    continue;
                                }
                                #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the failing item's name and message are traced. Anything that item
                        // had already built but not yet attached to diagElement is discarded.
                        System.Diagnostics.Trace.WriteLine("BuildDiagnostic Error in case \"" + listDiagWin.Items[i].Name + "\": " + ex.Message, "Documentation");
                    }
                }	//for
                // This exit trace belongs to the generic path. The other paths have each logged
                // their own before returning.
                System.Diagnostics.Trace.WriteLine("- BuildDiagnostic", "Documentation");
                // The root is returned even when no item produced anything. Callers get an empty
                // "root" element, never null, from this path.
                return diagElement;
            }
        }	//function BuildDiagnostic
        #endregion
    }
}
