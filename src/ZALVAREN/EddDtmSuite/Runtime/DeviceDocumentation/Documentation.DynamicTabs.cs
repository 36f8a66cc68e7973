using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;

using ZALVAREN.Documentation.Contracts;
using Contracts = ZALVAREN.Documentation.Contracts;

using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class Documentation
    {
        /// <summary>
        /// Builds the measured-values documentation from the "MesswertGruppe" tree node. It first
        /// writes an XML tree of pages with their visible parameters, then builds a fresh nav made
        /// of the cover, an optional P3 device data page, a "MeasRange" tab and the pages read
        /// back.
        /// </summary>
        public void GenerateMeasValuesDocumentationGeneric(XmlElement xeDynamicValues, VvoDeviceTypeInfo deviceInfo, Treenodes tree,
                                                            Pages pageList, Parameters paramList)
        {
            Debug.WriteLine("+ GenerateMeasValuesDocumentationGeneric", "Documentation");
            // first, generate the measured values webpage 

            // 1. generate xml document with the data to display
            SXmlElement xeRoot = new SXmlElement("root");

            // declare a methodargument object
            DtmMethodArgument methodArgDummy = new DtmMethodArgument(devData, context, dictionary, 0, parList);
            DtmMethodsBase methodHandler = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            XmlElement xe;

            // get the "MesswertGruppe" element 
            SXmlElement xeMesswert;
            SXmlElement xePar;
            string strValue;
            // The properties read below need the node to exist; without it nothing is generated.
            Treenode tnMesswertGruppe = tree.DeepFindNodeByName("MesswertGruppe", tree.Items);
            if (tnMesswertGruppe != null)
            {
                xeMesswert = new SXmlElement("Page");
                AddAttribute("Label", tnMesswertGruppe.Label, xeMesswert);
                AddAttribute("PageName", tnMesswertGruppe.Name, xeMesswert);

                // get the data of all subelements
                // First: get page info for the "measurement group" element
                Page pageMesswert = pageList.getPageByName(tnMesswertGruppe.Name);
                if (pageMesswert != null)
                {
                    // Now generate an item for the MV (Messwertgruppe) documentation
                    MvItemInfoList mvItemInfoList = new MvItemInfoList();
                    mvItemInfoList.Blocks = new MvItemInfoListCollection();
                    MvItemInfo mvItemInfo = new MvItemInfo(tnMesswertGruppe.Name, dictionary.Text(tnMesswertGruppe.LabelId));
                    mvItemInfoList.Blocks.Add(mvItemInfo);
                    xeRoot.AddElement(xeMesswert);

                    // Then: iterate through all subelements in the "tnMesswert.Items" list
                    foreach (Treenode tnmesswert_subelements in tnMesswertGruppe.Items)
                    {
                        // 3. Check the current user level. If the users level is sufficient (UI.SPEC)
                        if (context.CheckUserLevel(tnmesswert_subelements.DtmUser))
                        {
                            // pageMesswert is reused for each sub-page; when a lookup returns
                            // null, that sub-element adds no page of its own.
                            pageMesswert = pageList.getPageByName(tnmesswert_subelements.Name);
                            if (pageMesswert != null)
                            {
                                // 4. Check the pages "visible" property
                                bool bVisible = (bool)methodHandler.ResolveFunction(pageMesswert.PropertyList.GetItemByName("Visible"),
                                                                                    0, methodArgDummy, true);
                                // A non-visible page does not create a new section.
                                if (bVisible)
                                {
                                    // create a page section 
                                    xeMesswert = new SXmlElement("Page");
                                    AddAttribute("Label", tnmesswert_subelements.Label, xeMesswert);
                                    AddAttribute("PageName", tnmesswert_subelements.Name, xeMesswert);

                                    for (int i = 0; i < pageMesswert.PageElements.Count; i++)
                                    {
                                        if (pageMesswert.PageElements[i] != null)
                                        {
                                            // 5.1 get the pageelement and the matching parameter(if existing)
                                            PageElement pageElement = pageMesswert.PageElements[i];
                                            Parameter param = paramList.Items.GetItemByName(pageElement.ID);

                                            // 5.2 check the visible property in page and parameter
                                            bool bParamVisible = (bool)methodHandler.ResolveFunction(pageElement.PropertyList.GetItemByName("Visible"),
                                                                                                     0, methodArgDummy, true);
                                            // A parameter is listed only when both the page
                                            // element and, if present, the parameter definition
                                            // resolve Visible to true.
                                            if (param != null) bParamVisible = bParamVisible && (bool)methodHandler.ResolveFunction(param.PropertyList.GetItemByName("Visible"),
                                                                                                                                    0, methodArgDummy, true);
                                            if (bParamVisible)
                                            {
                                                // 5.3 but only if the type is "Parameter". No "Actions" or "Groups"
                                                switch (pageElement.Type)
                                                {
                                                    case PageElement.InputFieldType.TextBox:
                                                        // 6. Get the labelid from the parameter
                                                        string strMeldung = "";
                                                        if (param != null) strMeldung = (string)param.GetPropertyValue("LabelId", context, devData, dictionary, "", 0, "");
                                                        // 7. (but override it, if we have one in the page element!)
                                                        if (pageElement.LabelId != "") strMeldung = pageElement.LabelId;

                                                        // 8. check the last dynamic value
                                                        xe = (XmlElement)xeDynamicValues.SelectSingleNode("DynVal[@name=\"" + pageElement.ID + "\"]");
                                                        if (xe != null)
                                                        {
                                                            // Dynamic values take priority over the stored
                                                            // variable. An empty valueStr prints "---" instead
                                                            // of a value with no number, for example "12.5 m"
                                                            // versus "---".
                                                            if (xe.GetAttribute("valueStr") != "")
                                                                strValue = xe.GetAttribute("valueStrFm") + " " + xe.GetAttribute("unitStr");
                                                            else
                                                                strValue = "---";
                                                        }
                                                        else
                                                        {
                                                            // Only used when no DynVal entry carries this ID, so
                                                            // the variable is read from the instance data.
                                                            strValue = methodArgDummy.Variables.GetVariable(pageElement.ID).ValueStr;
                                                        }

                                                        // 9. now add a parameter element to the "measurement group" section
                                                        xePar = new SXmlElement("Parameter");
                                                        // Without a parameter definition the page element ID is used as name.
                                                        AddAttribute("Name", param != null ? param.Name : pageElement.ID, xePar);
                                                        AddAttribute("Text", dictionary.Text(strMeldung), xePar);
                                                        AddAttribute("Value", strValue, xePar);

                                                        xeMesswert.AddElement(xePar);
                                                        break;
                                                }
                                            }
                                        }
                                    }

                                    // 10. Finally add the page element to the documentation
                                    xeRoot.AddElement(xeMesswert);
                                }
                            }
                        }
                    }

                    // 2. Initialize the navigation object – which will be the content of the final documentation file
                    FdtXmlDocument xmlDocument = new FdtXmlDocument(xeRoot.XML);
                    // nav is replaced on every call, so each Generate method produces its own
                    // document; the cover page must be written after this line.
                    nav = new Contracts.Navigation();

                    //3. Create the first page: Device Data
                    WriteDeviceDataForCover("");

                    //4. Create the Configuration page template for P3 devices
                    if (context.Plattform == "P3")
                    {
                        GenerateP3DeviceDataPage();
                    }

                    //4. Create a "measurement values" page
                    Contracts.NavPage npMeasRange = new Contracts.NavPage();
                    npMeasRange.Name = "MeasRange";
                    npMeasRange.Text = dictionary.Text("2001");
                    nav.Items.Add(npMeasRange);

                    // 5. Beginning with the XML root element..
                    FdtXmlElement xmlRoot = xmlDocument.SelectSingleElement("root");
                    if (xmlRoot != null)
                    {
                        // .. read the data from the document and map them to the object structure
                        ReadPage(xmlRoot, npMeasRange);
                        ReadTreenodes(xmlRoot, npMeasRange);
                    }
                }
            }

            Trace.WriteLine("- GenerateMeasValuesDocumentationGeneric", "Documentation");
            return;
        }

        //  this method generates the diagnostic tab in the documentation (DTM 460)
        public void GenerateDiagnosisDocumentation(XmlElement xeDynamicValues, VvoDeviceTypeInfo deviceInfo, InstanceVariables onlineData)
        {
            try
            {

                this.deviceInfo = deviceInfo;
                // A missing dynamic values element is replaced with an empty one, so the builder
                // always gets an element to query.
                if (xeDynamicValues == null)
                {
                    XmlDocument xd = new XmlDocument();
                    xeDynamicValues = xd.CreateElement("dummy");
                }

                // first, generate the diagnosis webpage 

                // 1. generate xml document with the data to display
                SXmlElement xeDiagnosis = BuildDiagnostic(xeDynamicValues, onlineData);

                // 2. Initialize the navigation object – which will be the content of the final documentation file
                FdtXmlDocument doc = new FdtXmlDocument(xeDiagnosis.XML);
                nav = new Contracts.Navigation();

                //3. Create the first page: Device Data
                WriteDeviceDataForCover("");

                //4. Create the Configuration page template for P3 devices
                if (context.Plattform == "P3")
                {
                    GenerateP3DeviceDataPage();
                }

                //4. Create a "diagnosis" page
                Contracts.NavPage npDiagnosis = new Contracts.NavPage();
                npDiagnosis.Name = "Diagnosis";
                npDiagnosis.Text = dictionary.Text("100");
                nav.Items.Add(npDiagnosis);

                // 5. Beginning with the XML root element..
                FdtXmlElement xmlRoot = doc.SelectSingleElement("root");
                if (xmlRoot != null)
                {
                    // .. read the data from the document and map them to the object structure
                    ReadPage(xmlRoot, npDiagnosis);
                    ReadTreenodes(xmlRoot, npDiagnosis);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("# GenerateDiagnosisDocumentation Error: " + ex.Message, "Documentation");
                string strErr = ex.Message;
            }
        }

        /// <summary>
        /// This method generates the "Diagnosis" Page for the documentation
        /// </summary>
        /// <param name="xeDynamicValues"></param>
        public void GenerateDiagnosisDocumentationGeneric(XmlElement xeDynamicValues, VvoDeviceTypeInfo deviceInfo, InstanceVariables onlineData,
                                                            Treenodes tree, Pages pageList, Parameters paramList)
        {
            try
            {
                this.deviceInfo = deviceInfo;
                if (xeDynamicValues == null)
                {
                    XmlDocument xd = new XmlDocument();
                    xeDynamicValues = xd.CreateElement("dummy");
                }

                // first, generate the "XML" documentation 
                // 1. generate xml document with the data to display
                SXmlElement xeDiagnosis = BuildDiagnosticGeneric(xeDynamicValues, onlineData, tree, pageList, paramList);

                // 2.a) Initialize the navigation object – which will be the content of the final documentation file
                FdtXmlDocument doc = new FdtXmlDocument(xeDiagnosis.XML);
                nav = new Contracts.Navigation();

                //3. Create the first page: Device Data
                WriteDeviceDataForCover("");

                //4. Create the Configuration page template for P3 devices
                GenerateP3DeviceDataPage();

                //4. Create a "diagnosis" page
                Contracts.NavPage npDiagnosis = new Contracts.NavPage();
                npDiagnosis.Name = "Diagnosis";
                npDiagnosis.Text = dictionary.Text("100");
                nav.Items.Add(npDiagnosis);

                // 5. Beginning with the XML root element..
                FdtXmlElement xmlRoot = doc.SelectSingleElement("root");
                if (xmlRoot != null)
                {
                    // .. read the data from the document and map them to the object structure
                    ReadPage(xmlRoot, npDiagnosis);
                    ReadTreenodes(xmlRoot, npDiagnosis);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("# GenerateDiagnosisDocumentation Error: " + ex.Message, "Documentation");
                string strErr = ex.Message;
            }
        }

        /// <summary>
        /// This method generates the "Configuration" Page for the documentation
        /// </summary>
        /// <param name="xeDynamicValues"></param>
        public void GenerateConfigurationDocumentation(XmlElement xeDynamicValues, VvoDeviceTypeInfo deviceInfo)
        {
            try
            {
                this.deviceInfo = deviceInfo;
                SXmlElement xeConfiguration;

                // first, generate the configuration webpage 

                // 1. generate xml document with the data to display
                xeConfiguration = BuildConfiguration(xeDynamicValues);

                // 2. Initialize the navigation object – which will be the content of the 
                FdtXmlDocument doc = new FdtXmlDocument(xeConfiguration.XML);
                nav = new Contracts.Navigation();

                //3. Create the first page: Device Data
                WriteDeviceDataForCover("");

                //4. Create the Device Data page template for P3 devices
                if (context.Plattform == "P3")
                {
                    GenerateP3DeviceDataPage();
                }

                //4. Create a "configuration" page
                Contracts.NavPage npConfiguration = new Contracts.NavPage();
                ZalvarenSubDeviceId myId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                // This Name is an identifier of the tab, not displayed text; the shown text comes
                // from the dictionary.
                npConfiguration.Name = "Conficuration";
                npConfiguration.Text = dictionary.Text("5000");
                nav.Items.Add(npConfiguration);

                // 5. Beginning with the XML root element..
                FdtXmlElement xmlRoot = doc.SelectSingleElement("root");
                if (xmlRoot != null)
                {
                    // .. read the data from the document and map them to the object structure
                    ReadPage(xmlRoot, npConfiguration);
                    ReadTreenodes(xmlRoot, npConfiguration);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("x GenerateConfigurationDocumentation Error: " + ex.Message, "Documentation");
                // Trace.Indent is called twice and never undone here, so later trace output stays
                // indented.
                Trace.Indent();
                Trace.WriteLine("  " + ex.StackTrace, "Documentation");
                Trace.Indent();
                string strErr = ex.Message;
            }
        }

        #region Support functions

        /// <summary>
        /// Turns every "Page" child into a NavPage and returns how many parameter and sub-page
        /// items were read below it. Named pages go to the top level of nav, to shared "Echokurve"
        /// or "ScanMst" parents, or are dropped; all others hang under npRoot.
        /// </summary>
        private int ReadTreenodes(FdtXmlElement xmlElement, Contracts.NavPage npRoot)
        {
            int iSum = 0;
            FdtXmlElementList xmlElements = xmlElement.SelectElements("Page");
            Contracts.NavPage npMesswert = null;
            Contracts.NavPage npScanMst = null;

            foreach (FdtXmlElement xmlTreenode in xmlElements)
            {
                string strLabel = xmlTreenode.GetAttribute("Label");
                string strPageName = xmlTreenode.GetAttribute("PageName");
                string strIndex = xmlTreenode.GetAttribute("IndexNo");
                string strPageOption = xmlTreenode.GetAttribute("SplitPageAlowed");

                int iSumRec = 0;
                Contracts.NavPage np = new Contracts.NavPage();
                // IndexNo is appended so repeated pages with the same PageName get distinct names,
                // for example "Kanal" and "3" give "Kanal3".
                np.Name = strPageName + strIndex;
                np.Text = strLabel;
                // The attribute is compared case-insensitively; a missing attribute reads as empty
                // and leaves splitting off.
                if (strPageOption.ToLower() == "true") { np.SplitPageAllowed = true; }

                try
                {
                    // read all child-pages and elements
                    iSumRec += ReadPage(xmlTreenode, np);
                    // Child pages are read before this page is placed, so np already holds its
                    // whole subtree when it is attached.
                    iSumRec += ReadTreenodes(xmlTreenode, np);

                    if (strPageName.Equals("Spezialparameter") || strPageName.Equals("SpecialParameter"))
                    {
                        np.TabPosPercent = 65;
                        nav.Items.Add(np);
                    }
                    else if (strPageName.Equals("Laborparameter"))
                    {
                        np.TabPosPercent = 67;
                        nav.Items.Add(np);
                    }
                    else if (strPageName.Equals("ScanMst") || strPageName.StartsWith("EventOverviewP3_"))
                    {
                        nav.Items.Add(np);
                    }
                    else if (npRoot == null)
                    {
                        nav.Items.Add(np);
                    }
                    else if (strPageName.Equals("Echokurve") || strPageName.Equals("ComparisonCurve"))
                    {
                        // The Echokurve parent is looked up by name in nav, so Echokurve and
                        // ComparisonCurve pages found anywhere in the tree share one top-level
                        // tab, created on first use.
                        npMesswert = nav.Items.Find(image => image.Name == "Echokurve");
                        if (npMesswert == null)
                        {
                            npMesswert = new Contracts.NavPage();
                            npMesswert.Name = "Echokurve";
                            npMesswert.Text = dictionary.Text("2807");
                            // This second assignment replaces the text set on the line above, so
                            // only this dictionary entry is shown.
                            npMesswert.Text = dictionary.Text("jdoe_sId_131217_171149");
                            nav.Items.Add(npMesswert);
                        }
                        npMesswert.ChildNavPages.Add(np);
                    }
                    else if (strPageName.StartsWith("mst")) // curves under Scan MST -> Measuring curve
                    {
                        // Pages whose name starts with "mst" are collected under one "ScanMst"
                        // tab. A "ScanMst" page read earlier at this level is added to nav
                        // directly and is found here as that parent.
                        npScanMst = nav.Items.Find(image => image.Name == "ScanMst");
                        if (npScanMst == null)
                        {
                            npScanMst = new Contracts.NavPage();
                            npScanMst.Name = "ScanMst";
                            npScanMst.Text = dictionary.Text("6125");
                            nav.Items.Add(npScanMst);
                        }
                        npScanMst.ChildNavPages.Add(np);
                    }
                    else if (strPageName.Equals("C62Messstelle") || strPageName.Equals("ScanMstPage"))
                    {
                    }
                    else if (strPageName.Equals("ErrorOverviewP3"))
                    {
                    }
                    else if (strPageName.StartsWith("DiagnoseGruppeExtended") || strPageName.StartsWith("MesswertGruppeExtended"))
                    {
                        // npMesswert is only set by an Echokurve or ComparisonCurve page earlier
                        // at this same level. In that case the extended group is inserted in front
                        // of the echo curve tab, otherwise it is appended at the end.
                        if (npMesswert != null)
                        {
                            int index = nav.Items.IndexOf(npMesswert);
                            nav.Items.Insert(index, np);
                        }
                        else
                        {
                            nav.Items.Add(np);
                        }
                    }
                    else
                    {
                        // Reached only when npRoot is not null, because the null case is handled
                        // above.
                        npRoot.ChildNavPages.Add(np);
                    }
                    // The count only includes pages that were placed without error; a failed page
                    // adds nothing and the loop carries on with the next one.
                    iSum += iSumRec;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("x ReadTreenodes Error: " + ex.Message, "Documentation");
                    string strErr2 = ex.Message;
                }
                finally
                {
                }
            }
            return iSum;
        }

        /// <summary>
        /// Maps each "Parameter" child to an ElementResult on np, including its tables and images,
        /// and returns the number of parameters read.
        /// </summary>
        private int ReadPage(FdtXmlElement xmlElement, Contracts.NavPage np)
        {
            int iSum = 0;

            FdtXmlElementList xmlElements = xmlElement.SelectElements("Parameter");
            foreach (FdtXmlElement xmlParameter in xmlElements)
            {
                ElementResult er = new ElementResult();
                er.Name = xmlParameter.GetAttribute("Name");
                er.Text = xmlParameter.GetAttribute("Text");
                er.Value = xmlParameter.GetAttribute("Value");
                er.Message = xmlParameter.GetAttribute("Message");
                er.Unit = xmlParameter.GetAttribute("Unit");
                er.CddEntry = xmlParameter.GetAttribute("CDDentry");
                string strVisible = xmlParameter.GetAttribute("Visible");
                // Visible and Synchronized default to true; only the text "false", in any case,
                // turns them off, so a missing attribute counts as true.
                if (strVisible.ToLower() != "false") er.Visible = true; else er.Visible = false;

                string strSynchronized = xmlParameter.GetAttribute("Synchronized");
                if (strSynchronized.ToLower() != "false") er.Synchronized = true; else er.Synchronized = false;

                // Image-values: erRoot.Picture(->name), erRoot.Description(->text), erRoot.Value(->TimeStamp)

                // if there is a table, process it
                FdtXmlElementList xmlTables = xmlParameter.SelectElements("Table");
                ReadTables(xmlTables, er);

                // if there is an image, process it
                FdtXmlElementList xmlImages = xmlParameter.SelectElements("Image");
                ReadImages(xmlImages, er);

                try
                {
                    np.Items.Add(er);
                }
                catch (Exception ex)
                {
                    string strErr2 = ex.Message;
                }
                // The count is raised even when the Add above failed.
                iSum++;
            }
            return iSum;
        }

        /// <summary>
        /// Appends one ArrayColumn per "Column" of every "Table" to erRoot and returns the number
        /// of row cells read. With several tables, Description keeps the last table's text and all
        /// columns land in one list.
        /// </summary>
        private int ReadTables(FdtXmlElementList xmlTables, ElementResult erRoot)
        {
            int iSum = 0;
            try
            {
                ElementResult erPro;
                foreach (FdtXmlElement xmlTable in xmlTables)
                {
                    if (erRoot.ArrayElements == null)
                    {
                        erRoot.ArrayElements = new List<ArrayColumn>();
                    }

                    string strText = xmlTable.GetAttribute("Text");
                    erRoot.Description = strText;

                    FdtXmlElementList xmlColumns = xmlTable.SelectElements("Column");
                    // z is not used further on.
                    int z = xmlColumns.List.Count;
                    foreach (FdtXmlElement xmlColumn in xmlColumns)
                    {
                        ArrayColumn ac = new ArrayColumn();
                        ac.Name = xmlColumn.GetAttribute("Name");
                        ac.Text = xmlColumn.GetAttribute("Text");

                        FdtXmlElementList xmlElements = xmlColumn.SelectElements("Parameter");
                        foreach (FdtXmlElement xmlParameter in xmlElements)
                        {
                            string strName = xmlParameter.GetAttribute("Name");
                            string strLabel = xmlParameter.GetAttribute("Text");
                            string strValue = xmlParameter.GetAttribute("Value");

                            erPro = new ElementResult(strName, strLabel, strValue);
                            ac.Rows.Add(erPro);
                            iSum++;
                        }
                        erRoot.ArrayElements.Add(ac);
                    }

                }
            }
            catch (Exception ex)
            {
                string strErr2 = ex.Message;
                Trace.WriteLine("x ReadTable Error: " + ex.Message, "Documentation");
            }
            return iSum;
        }

        /// <summary>
        /// Attaches a picture to erRoot only when its Name matches an entry in SpecialPages.Images;
        /// unknown or empty names are skipped. Each picture is added to nav.Pictures at most once.
        /// The returned count is always 0.
        /// </summary>
        private int ReadImages(FdtXmlElementList xmlImages, ElementResult erRoot)
        {
            int iSum = 0;
            Contracts.Picture image;

            // load images and add to document
            try
            {
                foreach (FdtXmlElement xmlImage in xmlImages)
                {
                    string sName = xmlImage.GetAttribute("Name");
                    string sText = xmlImage.GetAttribute("Text");
                    string sTimeStamp = xmlImage.GetAttribute("Timestamp");

                    if (sName != "")
                    {
                        image = SpecialPages.Images.Find(delegate(Contracts.Picture image1) { return image1.Name == sName; });
                        if (image != null)
                        {
                            // Images reuse the ElementResult fields: Picture holds the name,
                            // Description the text and Value the timestamp. They overwrite a table
                            // Description set just before.
                            erRoot.Picture = sName;
                            erRoot.Description = sText;
                            erRoot.Value = sTimeStamp;
                            if (!nav.Pictures.Contains(image)) nav.Pictures.Add(image);
                        }
                    }


                }
            }
            catch (Exception ex)
            {

                string sErr2 = ex.Message;
                Trace.WriteLine("x ReadImage Error: " + ex.Message, "Documentation");
            }
            return iSum;
        }
        #endregion
    }
}
