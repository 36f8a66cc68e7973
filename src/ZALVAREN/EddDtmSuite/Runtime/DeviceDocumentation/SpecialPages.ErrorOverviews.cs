/*
 * Builds the special documentation pages for Modbus diagnostics, sensor and display selections,
 * event histories, device memory and lab parameters. Each handler takes a page name, a parent
 * SXmlElement and a block number, and it appends parameter entries or child Page elements to that
 * parent. Values come from VariablesAccess and devData, and labels come from the dictionary text
 * lookup and from selection lists built by the method helper classes. The three event-history
 * handlers share one pattern: they load the EventHistory XML string twice, filter each copy to one
 * node-name prefix, and deserialize each copy into its own EventHistory before pages are
 * generated. The order of the AddParameter and AddElement calls fixes the order of entries and
 * pages in the output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.LocalTimeEvents;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        ///////////////////Diagnose//////////////////////////
        private void DiagnoseModbus(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // In Systemdoku wird der Parameter nicht angezeigt
            if (printingSelection == PrintSelection.DataSystem)
                return;

            // BlockNo defines the active instance
            var args = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
            var udtd = new UnitList(args.Context.TypeData.UnitTableSelection);

            // DeviceState
            var value = VariablesAccess.GetValue("DeviceState");
            // DeviceState takes its label from the variable name lookup, while the statistics
            // entries below take theirs from dictionary texts.
            var label = VariablesAccess.GetName("DeviceState");
            AddParameter("DeviceState", label, value, parentElement);

            // Statistik ASCII
            value = VariablesAccess.GetValue("StatistikAsciiCorrect") +
                    " / " + VariablesAccess.GetValue("StatistikAsciiFailed");
            // Each statistics entry shows the correct and failed counters joined as "correct /
            // failed", so 120 and 3 give "120 / 3". The entry is keyed by the name of the correct
            // counter only.
            label = dictionary.Text("alpha_sId_120321_135044");
            AddParameter("StatistikAsciiCorrect", label, value, parentElement);

            // Statistik RTU
            value = VariablesAccess.GetValue("StatistikRtuCorrect") +
                    " / " + VariablesAccess.GetValue("StatistikRtuFailed");
            label = dictionary.Text("alpha_sId_120321_135158");
            AddParameter("StatistikRtuCorrect", label, value, parentElement);

            // Statistik Levelmaster
            value = VariablesAccess.GetValue("StatistikLevelmasterCorrect") +
                    " / " + VariablesAccess.GetValue("StatistikLevelmasterFailed");
            label = dictionary.Text("alpha_sId_120321_135247");
            AddParameter("StatistikLevelmasterCorrect", label, value, parentElement);

            // Statistik Sensor
            string[] statiStikSensor = VariablesAccess.GetValue("StatistikSensor").Split('/');
            // This placeholder pair is shown whenever the stored string does not split into
            // exactly three parts.
            string[] statistikSensorResult = new string[]{"---", "---"};
            // Only the second and third slash-separated parts are shown. For example, "a/12/3"
            // yields "12 / 3", while "12/3" (two parts) or an empty string (one part) leaves "---
            // / ---".
            if (statiStikSensor.Length == 3)
            {
                statistikSensorResult[0] = statiStikSensor[1];
                statistikSensorResult[1] = statiStikSensor[2];
            }
            value = statistikSensorResult[0] + " / " + statistikSensorResult[1];
            label = dictionary.Text("alpha_sId_120321_135337");
            AddParameter("StatistikSensor", label, value, parentElement);
        }
        #region Plics 601
        //////////////////// C62 Rem Diag ////////////////////////
        private void C62Input(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            string label = dictionary.Text("beta_sId_94");// "Sensoradresse";
            string label2 = dictionary.Text("beta_sId_95");// "Anzeigewert";

            int SensorAddress = VariablesAccess.GetIntValue("EbSensorAddress", BlockNo);
            int value = VariablesAccess.GetIntValue("EbValueSel", BlockNo);

            MetScanPrMethods pm = new MetScanPrMethods();
            int EbItemNo = 0;
            // Values below 13 are translated to an item number through the EB mapping for this
            // device type. From 13 upward the item number is the value minus 10, so 15 gives 5.
            if (value < 13)
                EbItemNo = pm.ItemNoFromBlockNo(value, "EB", context.DeviceTypeId);
            else
                EbItemNo = value - 10;

            // Parameter names carry the block number, for example SensorAddress2 for block 2, so
            // entries of different blocks get distinct names.
            AddParameter("SensorAddress" + BlockNo.ToString(), dictionary.Text("beta_sId_94"), SensorAddress.ToString(), VariablesAccess.IsSyncronized("EbSensorAddress", BlockNo), true, parentElement);
            // The shown input text is the dictionary entry formatted with the item number computed
            // above.
            AddParameter("InputPort" + BlockNo.ToString(), dictionary.Text("beta_sId_95"), dictionary.Text("beta_sId_119", EbItemNo.ToString()), VariablesAccess.IsSyncronized("EbValueSel", BlockNo), true, parentElement);
        }
        #endregion
        #region Plics 603
        private void DisplayC62(string sPageName, SXmlElement parentElement, int BlockNo) {
            MetScanPrMethods met = new MetScanPrMethods();
            // Both selection lists are built from the device data and context. Their Items are
            // indexed by the raw stored value string, so the entries show selection texts rather
            // than stored codes.
            SelectionList sel = met.DisplayLanguage(new DtmMethodArgument(devData, context, dictionary));
            SelectionList sel2 = met.DisplayView(new DtmMethodArgument(devData, context, dictionary));
            //Everything created...lets see whats selected
            //Sourceblock Language
            string languageSel = VariablesAccess.GetValue("MenuLanguageSel", BlockNo);
            string displaylanguage = sel.Items[languageSel].Label;
            string res = VariablesAccess.GetValue("PlicscomPageIdSel", BlockNo);
            string view = sel2.Items[res].Label;
            AddParameter("MenuLanguageSel", dictionary.Text("4602"), displaylanguage, VariablesAccess.IsSyncronized("MenuLanguageSel", BlockNo), true, parentElement);
            AddParameter("PlicscomPageIdSel", dictionary.Text("4608"), view, VariablesAccess.IsSyncronized("PlicscomPageIdSel", BlockNo), true, parentElement);
            // Measurement instances 1 to 3 are checked, and only active ones get a source-block
            // entry.
            for (int i = 1; i <= 3; i++)
            {
                DtmMethodArgument args_ = new DtmMethodArgument(devData, context, dictionary, i, paramList);
                if (met.IsMstActive(args_))
                {
                    // Item number i is mapped to its display AB block for this device type. That
                    // block's AbSourceBlock value is then looked up in the C62 value selection
                    // built for the same block.
                    int itemNo = met.BlockNoFromItemNo(i, "AB", "dis", context.DeviceTypeId);
                    SelectionList sel3 = met.DisplayValueSelectionC62(new DtmMethodArgument(devData, context, dictionary, itemNo, paramList));
                    string res2 = VariablesAccess.GetValue("AbSourceBlock", itemNo);
                    string source = sel3.Items[res2].Label;
                    // The entry name is built from the stored source-block value, while the label
                    // carries the instance number i.
                    AddParameter("SourceBlock" + res2, dictionary.Text("7142", i.ToString()), source, VariablesAccess.IsSyncronized("AbSourceBlock", itemNo), true, parentElement);
                }
            }
        }
        #endregion
        #region PlicsMobile2
		/// <summary>
		/// Creates one sub-page per measurement instance. An instance whose EB sensor address is
		/// 255 is skipped and gets no page.
		/// </summary>
		private void PlicsMobile2MstPage(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            bool isToolTip = false;

            DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
            Plicsmobile2Functions fm = new Plicsmobile2Functions();

            // The loop runs from 1 to MaxMstCount inclusive and reads the limit on every pass, so
            // a count of 0 creates no pages.
            for (int i = 1; i <= devData.GetVariable("MaxMstCount").ValueInt; i++)
            {
                if (fm.GetEbSensorAddress(args, i) != 255)
                {
                    // The page is marked GUIVisible false with splitting allowed, and its label is
                    // the dictionary text formatted with the instance number.
                    SXmlElement display = new SXmlElement("Page");
                    Documentation.AddAttribute("GUIVisible", false.ToString(), display);
                    Documentation.AddAttribute("PageName", "Mst" + i.ToString(), display);
                    Documentation.AddAttribute("SplitPageAlowed", true.ToString(), display);
                    Documentation.AddAttribute("Label", dictionary.Text("7142", i.ToString()), display);

                    isToolTip = devData.GetVariable("FbTag", "FB", i).Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    AddParameter("FbTag" + i.ToString(), dictionary.Text("6055"), VariablesAccess.GetValue("FbTag", i), VariablesAccess.IsSyncronized("FbTag", i), true, display);

                    // Alle Werte des Meastalk durchsuchen
                    for (int j = 0; j <= 7; j++)
                    {
                        // Ist Label zugewiesen?
                        if (devData.GetVariable("EbValueSel_" + j.ToString(), "EB", i).ValueInt != 255)
                        {
                            isToolTip = devData.GetVariable("EbValueSel_" + j.ToString(), "EB", i).Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            // Value slots 0 to 7 are scanned and a slot holding 255 is left out.
                            // Each shown entry has a blank label and a text chosen by slot index,
                            // so entries follow slot order.
                            AddParameter("EbValueSel_" + j.ToString(), " ", dictionary.Text(fm.EbValueTextId(j)), VariablesAccess.IsSyncronized("EbValueSel_" + j.ToString(), i), true, display);
                        }
                    }

                    // The page is attached only after its entries are complete, so instance pages
                    // appear in the parent in ascending instance order.
                    parentElement.AddElement(display);
                }
            }
        }

        ///////////////////////////Fehlerübersicht P3/////////////////////////////////
        private void ErrorOverviewP3(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // The whole event history is held as one XML string. An empty string skips parsing,
            // and both EventHistory objects stay freshly constructed, so the pages below are still
            // generated from empty histories.
            string eHistory = VariablesAccess.GetValue("EventHistory");

            EventHistory eHistoryP3 = new EventHistory();
            EventHistory eHistoryPM2 = new EventHistory();

            if (eHistory != "")
            {
                XmlDocument test = new XmlDocument();
                // Setting XmlResolver to null stops LoadXml from resolving external resources,
                // such as a DTD referenced by the string.
                test.XmlResolver = null;
                test.LoadXml(eHistory);
                XmlElement node = test.SelectSingleNode("EventHistory") as XmlElement;
                // The as cast yields null for a child that is not an element, such as a comment or
                // whitespace, and that null ends the scan. The same holds for each NextSibling
                // step.
                XmlElement showThis = node.FirstChild as XmlElement;
                XmlElement temp = showThis;
                // Keeps only children whose name starts with "i". temp is the last kept node, and
                // the scan continues from its next sibling, because a removed node is no longer in
                // the list. When the removed node is temp itself, which happens only at the front,
                // the scan restarts at the new first child. Trace for a1, i1, k1, i2: a1 is
                // removed and the scan restarts at i1, i1 is kept, k1 is removed and the scan
                // moves on to i2, which is kept.
                while (showThis != null)
                {
                    if (showThis.Name.StartsWith("i")) //Suche p3 EventNodes
                    {
                        temp = showThis;
                    }
                    else //remove the node
                    {
                        node.RemoveChild(showThis);
                        if (showThis == temp)
                        {
                            showThis = node.FirstChild as XmlElement;
                            temp = showThis;
                            continue;
                        }
                    }
                    showThis = temp.NextSibling as XmlElement;
                }
                // OuterXml of the pruned document now holds only the "i" nodes, and these feed the
                // status history.
                eHistoryP3.Deserialize(test.OuterXml);

                // A fresh document is parsed from the same string because the first copy has
                // already lost its non-"i" nodes.
                test = new XmlDocument();
                test.XmlResolver = null;
                test.LoadXml(eHistory);
                node = test.SelectSingleNode("EventHistory") as XmlElement;
                showThis = node.FirstChild as XmlElement;
                temp = showThis;
                // Same pruning as above, but it keeps names starting with "k". These go to
                // eHistoryPM2 and the parameter page.
                while (showThis != null)
                {
                    if (showThis.Name.StartsWith("k")) //Suche p3 EventNodes
                    {
                        temp = showThis;
                    }
                    else //remove the node
                    {
                        node.RemoveChild(showThis);
                        if (showThis == temp)
                        {
                            showThis = node.FirstChild as XmlElement;
                            temp = showThis;
                            continue;
                        }
                    }
                    showThis = temp.NextSibling as XmlElement;
                }
                eHistoryPM2.Deserialize(test.OuterXml);
            }

            // Two pages with fixed page names are produced. The parameter page uses the "k"
            // history and the status page uses the "i" history, and each label is a shared
            // dictionary text plus a page-specific one.
            SXmlElement paraPage = new SXmlElement("Page");
            Documentation.AddAttribute("PageName", "EventOverviewP3_Parameter", paraPage);
            Documentation.AddAttribute("Label", dictionary.Text("alpha_sId_174") + " " + dictionary.Text("beta_sId_266"), paraPage);
            GenerateEventOverviewP3(eHistoryPM2, dictionary.Text("gamma_sId_331"), paraPage);

            SXmlElement statPage = new SXmlElement("Page");
            Documentation.AddAttribute("PageName", "EventOverviewP3_Status", statPage);
            Documentation.AddAttribute("Label", dictionary.Text("alpha_sId_174") + " " + dictionary.Text("beta_sId_265"), statPage);
            GenerateEventOverviewP3(eHistoryP3, dictionary.Text("gamma_sId_332"), statPage);

            // The parameter page is added before the status page, which fixes their order in the
            // output.
            parentElement.AddElement(paraPage);
            parentElement.AddElement(statPage);
        }
        #endregion
        #region PlicsMobile2 /PlicsProTrac
        ///////////////////////////Fehlerübersicht ProTrac/////////////////////////////////
        private void ErrorOverviewProTrac(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // Splits the event history exactly as ErrorOverviewP3 does; only the generator called
            // for each page differs.
            string eHistory = VariablesAccess.GetValue("EventHistory");
            EventHistory eHistoryP3 = new EventHistory();
            EventHistory eHistoryPM2 = new EventHistory();
            if (eHistory != "")
            {
                XmlDocument test = new XmlDocument();
                test.XmlResolver = null;
                test.LoadXml(eHistory);
                XmlElement node = test.SelectSingleNode("EventHistory") as XmlElement;
                XmlElement showThis = node.FirstChild as XmlElement;
                XmlElement temp = showThis;
                while (showThis != null)
                {
                    if (showThis.Name.StartsWith("i")) //Suche p3 EventNodes.
                        temp = showThis;
                    else //remove the node
                    {
                        node.RemoveChild(showThis);
                        if (showThis == temp)
                        {
                            showThis = node.FirstChild as XmlElement;
                            temp = showThis;
                            continue;
                        }
                    }
                    showThis = temp.NextSibling as XmlElement;
                }
                eHistoryP3.Deserialize(test.OuterXml);

                test = new XmlDocument();
                test.XmlResolver = null;
                test.LoadXml(eHistory);
                node = test.SelectSingleNode("EventHistory") as XmlElement;
                showThis = node.FirstChild as XmlElement;
                temp = showThis;
                while (showThis != null)
                {
                    if (showThis.Name.StartsWith("k")) //Suche p3 EventNodes
                        temp = showThis;
                    else //remove the node
                    {
                        node.RemoveChild(showThis);
                        if (showThis == temp)
                        {
                            showThis = node.FirstChild as XmlElement;
                            temp = showThis;
                            continue;
                        }
                    }
                    showThis = temp.NextSibling as XmlElement;
                }
                eHistoryPM2.Deserialize(test.OuterXml);
            }

            SXmlElement paraPage = new SXmlElement("Page");
            // The page names match those of ErrorOverviewP3, so both handlers produce pages under
            // identical names.
            Documentation.AddAttribute("PageName", "EventOverviewP3_Parameter", paraPage);
            Documentation.AddAttribute("Label", dictionary.Text("alpha_sId_174") + " " + dictionary.Text("beta_sId_266"), paraPage);
            // GenerateEventOverviewProTrac receives the "k" history for the parameter page and the
            // "i" history for the status page.
            GenerateEventOverviewProTrac(eHistoryPM2, dictionary.Text("gamma_sId_331"), paraPage);

            SXmlElement statPage = new SXmlElement("Page");
            Documentation.AddAttribute("PageName", "EventOverviewP3_Status", statPage);
            Documentation.AddAttribute("Label", dictionary.Text("alpha_sId_174") + " " + dictionary.Text("beta_sId_265"), statPage);
            GenerateEventOverviewProTrac(eHistoryP3, dictionary.Text("gamma_sId_332"), statPage);

            parentElement.AddElement(paraPage);
            parentElement.AddElement(statPage);
        }
        #endregion
        #region PlicsMobile2
        ///////////////Fehlerübersicht P3 //////////////////
        private void EventOverviewPlicsMobile2(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // Parses and splits the history like the other event handlers, but it creates a single
            // page filled from the "k" nodes.
            string eHistory = VariablesAccess.GetValue("EventHistory");
            EventHistory eHistoryP3 = new EventHistory();
            EventHistory eHistoryPM2 = new EventHistory();

            if (eHistory != "")
            {
                XmlDocument test = new XmlDocument();
                test.XmlResolver = null;
                test.LoadXml(eHistory);
                XmlElement node = test.SelectSingleNode("EventHistory") as XmlElement;
                XmlElement showThis = node.FirstChild as XmlElement;
                XmlElement temp = showThis;
                while (showThis != null)
                {
                    if (showThis.Name.StartsWith("i")) //Suche p3 EventNodes
                    {
                        temp = showThis;
                    }
                    else //remove the node
                    {
                        node.RemoveChild(showThis);
                        if (showThis == temp)
                        {
                            showThis = node.FirstChild as XmlElement;
                            temp = showThis;
                            continue;
                        }
                    }
                    showThis = temp.NextSibling as XmlElement;

                }
                eHistoryP3.Deserialize(test.OuterXml);

                test = new XmlDocument();
                test.XmlResolver = null;
                test.LoadXml(eHistory);
                node = test.SelectSingleNode("EventHistory") as XmlElement;
                showThis = node.FirstChild as XmlElement;
                temp = showThis;
                while (showThis != null)
                {
                    if (showThis.Name.StartsWith("k")) //Suche p3 EventNodes
                    {
                        temp = showThis;
                    }
                    else //remove the node
                    {
                        node.RemoveChild(showThis);
                        if (showThis == temp)
                        {
                            showThis = node.FirstChild as XmlElement;
                            temp = showThis;
                            continue;
                        }
                    }
                    showThis = temp.NextSibling as XmlElement;

                }
                eHistoryPM2.Deserialize(test.OuterXml);
            }

            SXmlElement paraPage = new SXmlElement("Page");
            Documentation.AddAttribute("PageName", "EventOverviewP3_Parameter", paraPage);
            // Unlike the two handlers above, the page label is a single dictionary text.
            Documentation.AddAttribute("Label", dictionary.Text("Alpha_sId_160824_090733"), paraPage);
            GenerateEventOverviewPlicsMobile2(eHistoryPM2, dictionary.Text("gamma_sId_331"), paraPage);

            parentElement.AddElement(paraPage);
        }
        #endregion
        ///////////////Gerätespeicher P3 //////////////////
        private void DeviceMemory(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
            UnitList udtd = new UnitList(args.Context.TypeData.UnitTableSelection);

            ZalvarenSubDeviceId zalvarenType = new ZalvarenSubDeviceId(context.DeviceTypeId);

            // The comparison-curve page is created only on the P3 platform and only when the
            // device type reports an echo curve; otherwise nothing is added.
            if (context.Plattform == "P3")
            {
                // The cast expects the function namespace of this context to yield a P3Functions
                // instance; any other type throws InvalidCastException.
                P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(args.Context.FunctionNameSpace);

                if (p3Functions.EchoCurveAvailable(context.DeviceTypeId))
                {
                    string parNameComparisonTimestamp = p3Functions.GetParNameEchoStorageComparisonEchoCurveTime_s();

                    SXmlElement content = new SXmlElement("Page");
                    Documentation.AddAttribute("PageName", "DeviceMemoryComparisonCurve", content);
                    Documentation.AddAttribute("Label", dictionary.Text("gamma_sId_134"), content);

                    string value;
                    string label;
                    string savedAt;
                    // A missing variable or a value of 0 or less counts as not saved, and "---" is
                    // shown as the time.
                    if (devData.Variables[parNameComparisonTimestamp]==null || devData.Variables[parNameComparisonTimestamp].ValueInt <= 0)
                    {
                        value = dictionary.Text("beta_sId_480"); //"nicht gespeichert"
                        savedAt = "---";
                    }
                    else
                    {
                        value = dictionary.Text("beta_sId_479"); //"gespeichert";
                        // The stored value counts seconds from the Unix epoch, so 86400 adds
                        // exactly one day. The resulting DateTime has unspecified kind, which
                        // ToLocalTime treats as UTC.
                        DateTime dt = new System.DateTime(1970, 1, 1).AddSeconds(VariablesAccess.GetIntValue(parNameComparisonTimestamp));
                        // A registered SetUtcToLocalTime handler takes over the conversion;
                        // without one, the system time zone is used.
                        if (SetUtcToLocalTime != null)
                            dt = SetUtcToLocalTime(dt);
                        else
                            dt = dt.ToLocalTime();
                        // "G" formats as short date plus long time in the current culture.
                        savedAt = dt.ToString("G");
                    }
                    label = dictionary.Text("3854");
                    // Status and saved time are always added together, status first.
                    AddParameter("Status", label, value, content);

                    label = dictionary.Text("beta_sId_478"); //"Gespeichert";
                    AddParameter("Saved", label, savedAt, content);

                    parentElement.AddElement(content);
                }
            }
        }

        //Laborparameter
        private void LaborparameterP3(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            Parameter p;
            string key = "";
            string value = "";
            // BlockNo defines the active instance
            var args = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);

            XmlDocument serconfig = new XmlDocument();
            // Three parallel lists share one index per page. pageLabels holds the page label,
            // pageNames the parameter keys on that page, and pageElements the matching SXmlElement
            // entries at the same positions. The locals pageElements_default and
            // pageElements_LB024 point at the key list and element list of the page currently
            // being filled.
            ArrayList pageLabels = new ArrayList();
            ArrayList pageNames = new ArrayList();
            ArrayList pageElements = new ArrayList();

            ArrayList pageElements_default = new ArrayList();
            ArrayList pageElements_LB024 = new ArrayList();
            // Index 0, with the empty label, collects parameters that have no page context. Their
            // entries later go straight into parentElement.
            pageLabels.Add("");
            pageNames.Add(pageElements_default);
            pageElements.Add(pageElements_LB024);

            // Every parameter in paramList is examined. Only a class "L" parameter produces an
            // entry, and only if it appears in a VvoG3Transaction, has a label entry, enumList is
            // set and its variable exists.
            for(int i = 0; i < paramList.Items.Count; i++)
            {
                key = paramList.Items[i].Name;
                p = paramList.Items.GetItemByName(key);
                string parClass = p.GetPropertyValue("ParameterClass", context, devData, null, "", 0, 0).ToString();
                string transName = p.GetPropertyValue("TransactionName", context, devData, null, "", 0, 0).ToString();
                int transaktionssetNo = 0;
                int transaktionT = 0;
                bool bFound = false;
                if (parClass == "L")
                {
                    VvoG3Transaction trans = transactionsList.GetItemForContent(key) as VvoG3Transaction;
                    if (trans != null)
                    {
                        // j + 1 makes transaktionT the 1-based position of the parameter in the
                        // transaction content. Together with the transaction index it is the key
                        // into labelsList. The search stops at the first match.
                        for(int j=0; j < trans.Content.Length && !bFound; j++)
                        {
                            if (trans.Content[j].ParameterName == key)
                            {
                                transaktionssetNo = trans.Index;
                                transaktionT = j + 1;
                                bFound = true;
                            }
                        }
                        if(bFound)
                        {
                            EventListParameterLabel el = null;
                            if (labelsList != null)
                                el = labelsList.GetItem(transaktionssetNo, transaktionT);
                            SelectionList sel = null;
                            if (el != null && enumList != null)
                            {
                                string valueE = "";
                                string valueUE = "";
                                InstanceVariable par = args.Variables.GetVariable(key);
                                if (par != null)
                                {
                                    // The raw string value is the fallback when neither selection
                                    // list yields a label.
                                    value = par.ValueStr;

                                    if(el.Context != null)
                                    {
                                        // A page label not seen before appends a new set of lists
                                        // to all three collections. A known label reselects the
                                        // lists at its index.
                                        string pagen = el.Context;
                                        int idx = pageLabels.IndexOf(pagen);
                                        if (idx < 0)
                                        {
                                            pageElements_default = new ArrayList();
                                            pageElements_LB024 = new ArrayList();
                                            pageLabels.Add(pagen);
                                            pageNames.Add(pageElements_default);
                                            pageElements.Add(pageElements_LB024);
                                        }
                                        else
                                        {
                                            pageElements_default = (ArrayList)pageNames[idx];
                                            pageElements_LB024 = (ArrayList)pageElements[idx];
                                        }
                                    }
                                    else
                                    {
                                        // Parameters without a context fall back to the lists at
                                        // index 0.
                                        pageElements_default = (ArrayList)pageNames[0];
                                        pageElements_LB024 = (ArrayList)pageElements[0];
                                    }

                                    // String im EnumText und im UnitEnumText suchen 
                                    if(el.SelectionList != null)
                                    {
                                        sel = enumList.Items.GetItemByName(el.SelectionList);
                                        if(sel != null)
                                        {
                                            int valueInt = par.ValueInt;
                                            valueE = sel.GetLabelById(valueInt, args.Dictionary);
                                        }
                                    }

                                    if(el.SelectionListVVO3 != null)
                                    {
                                        sel = enumList.Items.GetItemByName("vvo3." + el.SelectionListVVO3);
                                        if(sel != null)
                                        {
                                            int valueInt = par.ValueInt;
                                            valueUE = sel.GetLabelById(valueInt, args.Dictionary);
                                        }
                                    }

                                    if(valueE != "")
                                        value = valueE;
                                    else if(valueUE != "")
                                        value = valueUE;

                                    //Get Unit from string unitList
                                    DtmMethodsBase meth = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                    // The unit is first looked up by UnitCode in the unit list
                                    // returned for this context. If that gives an empty string,
                                    // the Unit property is used instead: looked up in unit table 2
                                    // when it is an int, and taken as text otherwise.
                                    int unitCode = (int) p.GetPropertyValue("UnitCode", context, devData, dictionary, "", 0, -1);
                                    UnitList udtd = meth.GetUnitList(args);
                                    string unit = udtd.Unit(unitCode);
                                    if(unit == "" )
                                    {
                                        object obj = p.GetPropertyValue("Unit", context, devData, dictionary, "", 0, "");
                                        if (obj is int)
                                        {
                                            UnitList udtd2 = new UnitList(2);
                                            unit = udtd2.Unit((int)obj);
                                        }
                                        else
                                            unit = obj.ToString();
                                    }

                                    // The CDD entry is passed to the parameter attributes together
                                    // with the unit.
                                    string cdd = (string) p.GetPropertyValue("CDDentry", context, devData, dictionary, "", 0, "");

                                    // Variable fürs Ausgeben 
                                    SXmlElement elParam = new SXmlElement("Parameter");
                                    // The key serves as both name and label. The element and its
                                    // key are appended at the same position of the current page's
                                    // two lists, so they can be matched later by index.
                                    AddAttributes(key, key, value, VariablesAccess.IsSyncronized(key), true, unit, cdd, elParam);
                                    pageElements_LB024.Add(elParam);
                                    pageElements_default.Add(key);
                                }
                            }
                        }
                    }
                }
            }
            // String sortieren und Seiten aufbauen
            ArrayList pageLabelsSort = (ArrayList) pageLabels.Clone();
            // Labels are sorted on a copy so that pageLabels keeps the insertion order the
            // parallel lists depend on. The empty label sorts first, so unlabelled parameters are
            // written into parentElement before any sub-page.
            pageLabelsSort.Sort();
            foreach(string pageLabel in pageLabelsSort)
            {
                SXmlElement actialParent = parentElement;
                if(pageLabel != "")
                {
                    actialParent = new SXmlElement("Page");
                    // Each labelled page is named from sPageName and its label, so page name
                    // "Page1" with label "A" gives "Page1_A".
                    Documentation.AddAttribute("PageName", sPageName + "_" + pageLabel, actialParent);
                    Documentation.AddAttribute("Label", pageLabel, actialParent);
                }
                // IndexOf finds the label's unsorted position, and that position indexes both
                // lists of the page.
                int id = pageLabels.IndexOf(pageLabel);
                pageElements_LB024 = (ArrayList)  pageElements [id];
                pageElements_default = (ArrayList)  pageNames [id];

                // Keys are sorted on a copy, and each sorted key is mapped back through IndexOf to
                // its element, so entries appear in alphabetical key order.
                ArrayList sortedElements_LB024 = (ArrayList)pageElements_default.Clone();
                sortedElements_LB024.Sort();
                foreach(string nameParam in sortedElements_LB024)
                {
                    int id2 = pageElements_default.IndexOf(nameParam);
                    SXmlElement el = (SXmlElement)pageElements_LB024[id2];
                    actialParent.AddElement(el);
                }
                // The unlabelled group was added straight into parentElement, so only labelled
                // pages are attached as child elements.
                if (actialParent == parentElement)
                    continue;

                parentElement.AddElement(actialParent);
            }        
        }

        private void MetSensorSelectionV2(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            var args = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);

		    int fbBlock = BlockNo;  //BlockNo defines the active instance

		    // The FB instance chosen by BlockNo names its source. The values 16 and 17 are handled
		    // as a separate case, and any other value is used as the EB instance number of the
		    // sensor.
		    int FbSourceBlock = args.Variables.GetVariable("FbSourceBlock", "FB", fbBlock).ValueInt;
		    if (FbSourceBlock == 16 ||
                FbSourceBlock == 17 )
            {
                AddParameter("SensorSelection", dictionary.Text("delta_sId_190328_112013"), dictionary.Text("sId_54"), VariablesAccess.IsSyncronized("FbSourceBlock", fbBlock), true, parentElement);
                // 16 picks one dictionary text and 17 the other.
                string str = FbSourceBlock == 16 ? dictionary.Text("delta_sId_200813_143232") : dictionary.Text("delta_sId_200813_143240");
                AddParameter("SensorInput", dictionary.Text("4342"), str, VariablesAccess.IsSyncronized("FbSourceBlock", fbBlock), true, parentElement);
            }
		    else
		    {
                AddParameter("SensorSelection", dictionary.Text("delta_sId_190328_112013"), dictionary.Text("6091"), VariablesAccess.IsSyncronized("FbSourceBlock", fbBlock), true, parentElement);

			    // Sensor details are read from the EB instance numbered by FbSourceBlock.
			    InstanceVariable i = devData.GetVariable("EbSensorAddress","EB", FbSourceBlock);
			    int  SensorAddress = i.ValueInt;
			    int SensorInput = 1;
			    // Bit 0x80 of the stored address marks input 2 and is removed from the shown
			    // address. So 0x83 (131) shows input 2 with address 3, while 5 shows input 1 with
			    // address 5.
			    if (SensorAddress >= 0x80 )
			    {
				    SensorInput = 2;
				    SensorAddress -= 0x80;
			    }
			    ZalvarenSubDeviceId zalvarenType = new ZalvarenSubDeviceId(VariablesAccess.GetValue("EbSensorTypeId", FbSourceBlock));

			    string sensorTag = VariablesAccess.GetValue("EbSensorTag", FbSourceBlock);
			    // The tag entry is left out when the tag is empty or the placeholder "---".
			    if(!string.IsNullOrEmpty(sensorTag) && sensorTag !="---" )
				AddParameter("SensorTag", "\t" + dictionary.Text("3922"), VariablesAccess.GetValue("EbSensorTag", FbSourceBlock), parentElement);
			    // These labels start with a tab character, which sets the sensor details apart
			    // from the selection entry above them.
			    AddParameter("SensorInput", "\t" + dictionary.Text("4342"), SensorInput.ToString(), parentElement);
			    AddParameter("SensorAddress", "\t" + dictionary.Text("40"), SensorAddress.ToString(), parentElement);
			    AddParameter("SensorSerialnumber", "\t"+dictionary.Text("1099"), VariablesAccess.GetValue("EbSensorSerialnumber", FbSourceBlock), parentElement);
		    }
        }

    }
}
