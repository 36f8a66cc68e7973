/*
 * Turns the device's variables and function library into documentation content. BuildDiagnosticDis
 * and the configuration builders each return a fresh "root" SXmlElement of Parameter and Page
 * elements whose Name, Text and Value attributes carry the variable name, label and displayed
 * value. BuildConfiguration picks its content by the measuring type and family in
 * context.DeviceTypeId and hands Met6xx devices on to BuildConfigurationMet, which hands DISG1
 * devices on to BuildConfigurationDis. GenerateP3DeviceDataPage builds a NavPage tree of device
 * data and electronics rows in nav. All of them read the class's context, dictionary, parList,
 * devData and VariablesAccess, and they get device-specific helpers by casting the library that
 * GetFunctionsByNamespace returns for context.FunctionNameSpace.
 */
using System;
using System.Diagnostics;
using System.Xml;

using ZALVAREN.Documentation.Contracts;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// This class provides functions to document the device.
    /// </summary>
    public partial class Documentation
    {
        #region ' Diagnostic '
        /// <summary>
        /// Walks the blocks of the "DiagValuePageList" result and turns each one into a single
        /// Parameter, a Page of Parameters or a Page holding a Table, and appends it to a new root
        /// in block order. Blocks whose ViewType matches none of the three cases add nothing.
        /// </summary>
        private SXmlElement BuildDiagnosticDis(XmlElement dynInfo, InstanceVariables onlineData)
        {
            System.Diagnostics.Trace.WriteLine("+ BuildDiagnosticDis", "Documentation");

            SXmlElement root = new SXmlElement("root");
            // This argument is handed to every block's DataFunction and is built without parList,
            // unlike the one passed to the page-list function below.
            DtmMethodArgument context = new DtmMethodArgument(onlineData, this.context, dictionary, 0);

            // The cast requires the namespace's function library to be a DisFunctions. Any other
            // type throws here, before any block is read.
            DisFunctions Fun = (DisFunctions)DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace);
            // The returned list is read through its Blocks collection. Each block carries a
            // ViewType, a Name, a Label and either a DataFunction or child Items.
            MvItemInfoList itemList = (MvItemInfoList)Fun.InvokeFunction("DiagValuePageList", new DtmMethodArgument(onlineData, this.context, dictionary, 0, parList), null);

            SXmlElement page;
            SXmlElement param;

            for (int i = 0; i < itemList.Blocks.Count; i++)
            {
                // Each block has its own try, so an exception in one block, including a failed
                // cast or a null data result, is traced and skipped and the remaining blocks are
                // still emitted.
                try
                {
                    MvItemInfoList pageInfo = itemList.Blocks[i];
                    switch (pageInfo.ViewType)
                    {
                        // A single-value block: its data function returns a diagnostic page
                        // object, and that object's ErrorText becomes the Value attribute.
                        case MvItemInfoList.ViewTypeSelection.ViewParameter:
                            param = new SXmlElement("Parameter");
                            AddAttribute("Name", pageInfo.Name, param);
                            AddAttribute("Text", pageInfo.Label, param);
                            DiagnosisItemDataDiagPage p = pageInfo.DataFunction.Invoke(dynInfo, pageInfo.Name, context) as DiagnosisItemDataDiagPage;
                            AddAttribute("Value", p.ErrorText, param);
                            root.AddElement(param);
                            break;

                        // A page block: each child item becomes one Parameter under the Page, in
                        // the order of Items.
                        case MvItemInfoList.ViewTypeSelection.ViewPage:
                            page = new SXmlElement("Page");
                            AddAttribute("Label", pageInfo.Label, page);
                            AddAttribute("PageName", pageInfo.Name, page);

                            for (int j = 0; j < pageInfo.Items.Count; j++)
                            {
                                param = new SXmlElement("Parameter");
                                AddAttribute("Name", pageInfo.Items[j].Name, param);
                                AddAttribute("Text", pageInfo.Items[j].Label, param);
                                // Items without a data function still get a row, with a
                                // single-space Value, so the page keeps every label.
                                if (pageInfo.Items[j].DataFunction != null)
                                {
                                    DiagnosisItemDataDiagParameter p2 = pageInfo.Items[j].DataFunction.Invoke(dynInfo, pageInfo.Items[j].Name, context) as DiagnosisItemDataDiagParameter;
                                    AddAttribute("Value", p2.Text, param);
                                }
                                else
                                {
                                    AddAttribute("Value", " ", param);
                                }
                                page.AddElement(param);
                            }
                            root.AddElement(page);
                            break;

                        // A table block becomes Page > Parameter ("<Name>Table") > Table > Column
                        // elements, with each cell stored as a Parameter under its column rather
                        // than grouped by row.
                        case MvItemInfoList.ViewTypeSelection.ViewTable:


                            page = new SXmlElement("Page");
                            AddAttribute("Label", pageInfo.Label, page);
                            AddAttribute("PageName", pageInfo.Name, page);
                            // The block is cast to MvTableItemInfo for its Caption array. The
                            // caption count fixes the number of columns.
                            MvTableItemInfo table = pageInfo as MvTableItemInfo;

                            SXmlElement param2 = new SXmlElement("Parameter");
                            AddAttribute("Name", pageInfo.Name + "Table", param2);
                            AddAttribute("Text", "", param2);

                            SXmlElement bmTable = new SXmlElement("Table");
                            AddAttribute("Name", pageInfo.Name + "Table", bmTable);
                            AddAttribute("Visible", true.ToString(), bmTable);

                            // Example: a block named "Log" with three captions and two rows yields
                            // columns LogCol0 to LogCol2, each with two Parameters named such as
                            // "LogCol1Row0" and "LogCol1Row1".
                            int numCol = table.Caption.Length;
                            SXmlElement[] cols = new SXmlElement[numCol];
                            for (int k = 0; k < numCol; k++)
                            {
                                cols[k] = new SXmlElement("Column");
                                AddAttribute("Name", pageInfo.Name + "Col" + k.ToString(), cols[k]);
                                AddAttribute("Text", table.Caption[k], cols[k]);
                            }
                            DiagnosisItemDataDiagTable tableData = pageInfo.DataFunction.Invoke(dynInfo, pageInfo.Name, context) as DiagnosisItemDataDiagTable;

                            // Only the first numCol entries of each row are read, so each row
                            // returned by GetRow must have at least as many cells as there are
                            // captions.
                            for (int k = 0; k < tableData.RowCount; k++)
                            {
                                string[] row = tableData.GetRow(k);
                                for (int m = 0; m < numCol; m++)
                                {
                                    param = new SXmlElement("Parameter");
                                    AddAttribute("Name", pageInfo.Name + "Col" + m.ToString() + "Row" + k.ToString(), param);
                                    AddAttribute("Value", row[m], param);
                                    cols[m].AddElement(param);
                                }
                            }
                            // Columns are attached only after all rows are filled, in caption
                            // order, so the Table lists columns left to right.
                            for (int k = 0; k < numCol; k++)
                            {
                                bmTable.AddElement(cols[k]);
                            }
                            param2.AddElement(bmTable);
                            page.AddElement(param2);
                            root.AddElement(page);
                            break;
                    }
                }
                catch (Exception e1)
                {
                    // The trace line includes the block name and the exception message. The
                    // exception is not rethrown, so the caller gets a root that is simply missing
                    // this block.
                    System.Diagnostics.Trace.WriteLine("  BuildDiagnosticDis " + itemList.Blocks[i].Name + " Error: itemList.Blocks[i].Name" + e1.Message, "Documentation");
                }
            }
            System.Diagnostics.Trace.WriteLine("- BuildDiagnosticDis", "Documentation");
            return root;
        }
        #endregion

        #region ' Configuration '

        /// <summary>
        /// Builds the configuration rows: an optional DeviceVersion row for puls devices and an
        /// optional ApprovalWhg row. The result can be an empty root when no check passes.
        /// </summary>
        private SXmlElement BuildConfiguration(XmlElement dynInfo)
        {
            string label = "";
            SXmlElement param;
            SXmlElement root = new SXmlElement("root");
            // The sub-device id is derived from context.DeviceTypeId and supplies the measuring
            // type used for both the Met6xx branch and the puls check.
            ZalvarenSubDeviceId viewType = new ZalvarenSubDeviceId(context.DeviceTypeId);

            // Met6xx devices take a separate path and return before the platform, WHG and SIL
            // checks below.
            bool MET42 = viewType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx;
            if (MET42)
            {
                return BuildConfigurationMet(dynInfo);
            }


            // PlattformSwitchSupport gates the DeviceVersion row. Without it, no version row is
            // written for any device type.
            DtmMethodsBase Fun = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            if (Fun.PlattformSwitchSupport(context))
            {
                // The device version row is added for puls devices only, and only when platform
                // switching is supported.
                if (viewType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)   // only usable for PLICSPlus devices, because all other devices have other values of the variable
                {
                    // The label text depends on FirmwareVersionConfig. For any value other than
                    // "P3" or "P2" the label stays "", yet the DeviceVersion row is still added
                    // with an empty Value.
                    if (VariablesAccess.GetValue("FirmwareVersionConfig") == "P3")
                    {
                        // The product prefix is prepended only when the vendor's short name is
                        // exactly "ZALVAREN". Other vendors get the dictionary text alone.
                        if (context.DtmVendor.ShortName.ToString() == "ZALVAREN")
                            label = "plics plus ";
                        label += dictionary.Text("userA_sId_19");
                    }
                    else if (VariablesAccess.GetValue("FirmwareVersionConfig") == "P2")
                    {
                        if (context.DtmVendor.ShortName.ToString() == "ZALVAREN")
                            label = "plics ";
                        label += dictionary.Text("userA_sId_18");
                    }

                    param = new SXmlElement("Parameter");
                    AddAttribute("Name", "DeviceVersion", param);
                    AddAttribute("Text", dictionary.Text("31257"), param);
                    AddAttribute("Value", label, param);
                    root.AddElement(param);
                }
            }

            // The same library is fetched again under a new name. methodArgument includes devData
            // and parList and is what the list function receives.
            DtmMethodsBase functionLibrary = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument methodArgument = new DtmMethodArgument(devData, this.context, dictionary, 0, parList);
            // CheckWhg gets the integer value of FirmwareVersion. GetVariable must return a
            // variable here, since ValueInt is read without a null check.
            if (functionLibrary.CheckWhg(this.context, devData.GetVariable("FirmwareVersion").ValueInt))
            {
                InstanceVariable apprWhg = devData.GetVariable("ApprovalWhg");
                // The WHG row is written only when the device data actually holds an ApprovalWhg
                // variable.
                if (apprWhg != null)
                {
                    Parameter par = parList.Items.GetItemByName("ApprovalWhg");
                    // The parameter's "ListFunction" property names the library function that
                    // supplies the selection list. It defaults to "" when the property is absent.
                    ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SelectionList selList = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SelectionList)functionLibrary.InvokeFunction((string)par.GetPropertyValue("ListFunction", ""), methodArgument, null);
                    if (selList != null)
                    {
                        label = "";
                        int num = VariablesAccess.GetIntValue("ApprovalWhg");
                        // The device's numeric value is mapped to its list label by the first item
                        // whose NumValue matches. Example: a value of 2 with items {1, 2, 3} picks
                        // the label of item 2. When nothing matches, the label stays "" and the
                        // row is still added.
                        foreach (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SelctionListItem selItem in selList.Items)
                        {
                            if (selItem.NumValue == num)
                            {
                                label = selItem.Label;
                                break;
                            }
                        }

                        // Text comes from the variable's own text via VariablesAccess, while Value
                        // is the looked-up selection label.
                        param = new SXmlElement("Parameter");
                        AddAttribute("Name", "ApprovalWhg", param);
                        AddAttribute("Text", VariablesAccess.GetText("ApprovalWhg"), param);
                        AddAttribute("Value", label, param);
                        root.AddElement(param);
                    }
                }
            }

            return root;
        }

        /// <summary>
        /// Builds the Met6xx configuration: a CommunicationHardware row and, when CheckSil passes,
        /// an ApprovalSil row. DISG1 family devices are handed on to BuildConfigurationDis.
        /// </summary>
        private SXmlElement BuildConfigurationMet(XmlElement dynInfo)
        {
            ZalvarenSubDeviceId viewType = new ZalvarenSubDeviceId(context.DeviceTypeId);
            if (viewType.FamilyName == "DISG1")
            {
                return BuildConfigurationDis(dynInfo);
            }

            string label = "";
            SXmlElement param;
            SXmlElement root = new SXmlElement("root");

            // parList must contain CommunicationHardwareSel, and the library must be a
            // MetScanPrMethods, since both are used without null checks.
            Parameter par = parList.Items.GetItemByName("CommunicationHardwareSel");
            MetScanPrMethods library = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
            DtmMethodArgument methodArgument = new DtmMethodArgument(devData, context, dictionary, 0, parList);
            // The selection list is resolved the same way as the WHG list in BuildConfiguration. A
            // null list suppresses the CommunicationHardware row entirely.
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SelectionList selList = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SelectionList)library.InvokeFunction((string)par.GetPropertyValue("ListFunction", ""), methodArgument, null);
            if (selList != null)
            {
                label = "";
                // The row name written out is "CommunicationHardware", while the value and text
                // are read from the "CommunicationHardwareSel" variable.
                int num = VariablesAccess.GetIntValue("CommunicationHardwareSel");
                foreach (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SelctionListItem selItem in selList.Items)
                {
                    if (selItem.NumValue == num)
                    {
                        label = selItem.Label;
                        break;
                    }
                }

                param = new SXmlElement("Parameter");
                AddAttribute("Name", "CommunicationHardware", param);
                AddAttribute("Text", VariablesAccess.GetText("CommunicationHardwareSel"), param);
                AddAttribute("Value", label, param);
                root.AddElement(param);
            }

            // The SIL row reuses methodArgument and repeats the same list-lookup steps, this time
            // for ApprovalSil.
            if (library.CheckSil(methodArgument))
            {
                par = parList.Items.GetItemByName("ApprovalSil");
                selList = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SelectionList)library.InvokeFunction((string)par.GetPropertyValue("ListFunction", ""), methodArgument, null);
                if (selList != null)
                {
                    label = "";
                    int num = VariablesAccess.GetIntValue("ApprovalSil");
                    foreach (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SelctionListItem selItem in selList.Items)
                    {
                        if (selItem.NumValue == num)
                        {
                            label = selItem.Label;
                            break;
                        }
                    }

                    param = new SXmlElement("Parameter");
                    AddAttribute("Name", "ApprovalSil", param);
                    AddAttribute("Text", VariablesAccess.GetText("ApprovalSil"), param);
                    AddAttribute("Value", label, param);
                    root.AddElement(param);
                }
            }

            return root;
        }

        /// <summary>
        /// Writes a single HartCommunication row whose value is a yes/no label taken from the
        /// library's YesNoList.
        /// </summary>
        private SXmlElement BuildConfigurationDis(XmlElement dynInfo)
        {
            SXmlElement param;
            SXmlElement root = new SXmlElement("root");

            DisFunctions Fun = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DisFunctions;
            DtmMethodArgument methodArgument = new DtmMethodArgument(devData, this.context, dictionary, 0, parList);
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.SelectionList selList = Fun.YesNoList(methodArgument);
            // Only a HartCommunication value of exactly 820 counts as yes (list id 1). Any other
            // value, including 0, gives id 0.
            bool isTrue = (devData.GetVariable("HartCommunication").ValueInt == 820);
            // GetLabelById resolves the chosen id to display text through the dictionary.
            string label = selList.GetLabelById(isTrue ? 1 : 0, dictionary);

            param = new SXmlElement("Parameter");
            AddAttribute("Name", "HartCommunication", param);
            // Unlike the other rows, the label text comes from a fixed dictionary key instead of
            // the variable's own text.
            AddAttribute("Text", dictionary.Text("UserA_sId_130925_144311"), param);
            AddAttribute("Value", label, param);
            root.AddElement(param);

            return root;
        }
        #endregion

        #region' P3 Functions'

        /// <summary>
        /// Builds the "DeviceData" navigation page with its child pages and adds it to nav.Items.
        /// Missing or zero values are shown as "---". Optional rows appear only when the library's
        /// checks or the device data allow them.
        /// </summary>
        protected void GenerateP3DeviceDataPage()
        {

            ElementResult elementResult;
            NavPage homePage = new NavPage();
            homePage.Name = "DeviceData";
            homePage.Text = dictionary.Text("3354");
            nav.Items.Add(homePage);

            // Each row is an ElementResult of row name, variable label and current value, plus a
            // Synchronized flag copied from the variable.
            elementResult = new ElementResult("DeviceTag", VariablesAccess.GetName("DeviceTag"), VariablesAccess.GetValue("DeviceTag"));
            elementResult.Synchronized = VariablesAccess.IsSyncronized("DeviceTag");
            homePage.Items.Add(elementResult);

            // The cast requires a P3Functions library. The same instance serves the WHG, SIL,
            // Met8xx and additional-electronics checks and the parameter-name lookups below.
            P3Functions library = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // When the library reports an ASCII serial number, that variable supplies the value.
            // Otherwise the numeric Serialnumber is used.
            if (library.SerialnumberAsciiAvailable())
                elementResult = new ElementResult("Serialnumber", VariablesAccess.GetName("SerialNumberAscii_SerialNumberAscii"), VariablesAccess.GetValue("SerialNumberAscii_SerialNumberAscii"));
            else
                elementResult = new ElementResult("Serialnumber", VariablesAccess.GetName("Serialnumber"), VariablesAccess.GetValue("Serialnumber"));
            // A serial number of "0" is shown as "---". Any other value, including "", is shown as
            // it is.
            if (elementResult.Value == "0")
                elementResult.Value = "---";
            // The sync flag is read from "Serialnumber" whichever variable supplied the value.
            elementResult.Synchronized = VariablesAccess.IsSyncronized("Serialnumber");
            homePage.Items.Add(elementResult);

            elementResult = new ElementResult("DeviceName", VariablesAccess.GetName("DeviceName"), VariablesAccess.GetValue("DeviceName"));
            elementResult.Synchronized = VariablesAccess.IsSyncronized("DeviceName");
            homePage.Items.Add(elementResult);

            DtmMethodArgument methodArgument = new DtmMethodArgument(devData, context, dictionary, 0, parList);

            // CheckWhg takes the integer FirmwareVersion, as in BuildConfiguration, and the row
            // also needs a non-empty ApprovalWhg value.
            bool checkWhg = library.CheckWhg(this.context, devData.GetVariable("FirmwareVersion").ValueInt);
            if (checkWhg)
            {
                if (VariablesAccess.GetValue("ApprovalWhg") != "")
                {
                    elementResult = new ElementResult("ApprovalWhg", VariablesAccess.GetName("ApprovalWhg"), VariablesAccess.GetValue("ApprovalWhg"));
                    // The instance variable is fetched with index -1 and its Status decides the
                    // flag. Only allDataLoaded counts as synchronized.
                    InstanceVariable var = VariablesAccess.GetInstanceVariable("ApprovalWhg", -1);
                    elementResult.Synchronized = var.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded || var.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                    homePage.Items.Add(elementResult);
                }
            }

            // CheckSil receives the full method argument. Its row follows the same non-empty and
            // Status rules as the WHG row.
            bool checkSil = library.CheckSil(methodArgument);
            if (checkSil)
            {
                if (VariablesAccess.GetValue("ApprovalSil") != "")
                {
                    elementResult = new ElementResult("ApprovalSil", VariablesAccess.GetName("ApprovalSil"), VariablesAccess.GetValue("ApprovalSil"));
                    InstanceVariable var = VariablesAccess.GetInstanceVariable("ApprovalSil", -1);
                    elementResult.Synchronized = var.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded || var.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    homePage.Items.Add(elementResult);
                }
            }

            // The global change counter row is added when any of the seven device-type tests on
            // the type id matches or the library reports a Met8xx device. It is always marked
            // synchronized.
            string deviceTypeId = methodArgument.Context.DeviceTypeId;
            bool b = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions.IsPoint2x(deviceTypeId);
            bool b1 = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions.IsPuls2x(deviceTypeId);
            bool b2 = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions.IsAura(deviceTypeId);
            bool b3 = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions.IsAirG2(deviceTypeId);
            bool b4 = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions.IsPuls42(deviceTypeId);
            bool b5 = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions.IsBar1x(deviceTypeId);
            bool b6 = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions.IsSwing(deviceTypeId);
            if ((b || b1 || b2 || b3 || b4 || b5 || b6) || library.IsMet8xx(methodArgument))
            {
                elementResult = new ElementResult("ParameterModificationInfo_GlobalChangeCounter", VariablesAccess.GetName("ParameterModificationInfo_GlobalChangeCounter"), VariablesAccess.GetValue("ParameterModificationInfo_GlobalChangeCounter"));
                elementResult.Synchronized = true;
                homePage.Items.Add(elementResult);
            }

            // The two DTM version rows are left out when running as an app. When present they are
            // always marked synchronized.
            if (context.IsApp == false)
            {
                elementResult = new ElementResult("DtmVersionCreation", VariablesAccess.GetName("DtmVersionCreation"), VariablesAccess.GetValue("DtmVersionCreation"));
                elementResult.Synchronized = true;
                homePage.Items.Add(elementResult);

                elementResult = new ElementResult("DTMVersionLastSave", VariablesAccess.GetName("DTMVersionLastSave"), VariablesAccess.GetValue("DTMVersionLastSave"));
                elementResult.Synchronized = true;
                homePage.Items.Add(elementResult);
            }

            // The electronics page is nested under the home page rather than added to nav
            // directly.
            NavPage electronicsPage = new NavPage();
            electronicsPage.Name = "Sensorelectronics";
            electronicsPage.Text = dictionary.Text("userB_sId_342");
            homePage.ChildNavPages.Add(electronicsPage);

            // The variant is read from MainElectronics_ElectronicsVariant when that variable
            // exists, or else from ElectronicsInformation_ElectronicsVariant. When neither exists,
            // no variant row is added.
            string parNameElectronicsVariant = "";
            if (devData.GetVariable("MainElectronics_ElectronicsVariant") != null)
                parNameElectronicsVariant = "MainElectronics_ElectronicsVariant";
            else if (devData.GetVariable("ElectronicsInformation_ElectronicsVariant") != null)
                parNameElectronicsVariant = "ElectronicsInformation_ElectronicsVariant";
            if (parNameElectronicsVariant != "")
            {
                elementResult = new ElementResult("ElectronicsVariant", VariablesAccess.GetName(parNameElectronicsVariant), VariablesAccess.GetValue(parNameElectronicsVariant));
                elementResult.Synchronized = VariablesAccess.IsSyncronized(parNameElectronicsVariant);
                // "0", "" or an unsynchronized value is shown as "---".
                if ((elementResult.Value == "0" || elementResult.Value == "") || !elementResult.Synchronized)
                    elementResult.Value = "---";
                electronicsPage.Items.Add(elementResult);
            }

            // The library supplies the firmware variable's name, so the same row works across
            // device types.
            string parName = library.GetParNameFirmwareVersionAscii();
            elementResult = new ElementResult("FirmwareVersionAscii", VariablesAccess.GetName(parName), VariablesAccess.GetValue(parName));
            elementResult.Synchronized = VariablesAccess.IsSyncronized(parName);
            // Firmware is blanked only when unsynchronized. A "0" or empty value is shown as it
            // is.
            if (!elementResult.Synchronized)
                elementResult.Value = "---";
            electronicsPage.Items.Add(elementResult);

            parName = library.GetParNameHwVersionAscii();
            elementResult = new ElementResult("HardwareVersion", VariablesAccess.GetName(parName), VariablesAccess.GetValue(parName));
            elementResult.Synchronized = VariablesAccess.IsSyncronized(parName);
            // Hardware version uses the stricter rule: "0", "" or unsynchronized becomes "---".
            if ((elementResult.Value == "0" || elementResult.Value == "") || !elementResult.Synchronized)
                elementResult.Value = "---";
            electronicsPage.Items.Add(elementResult);

            // The additional-electronics page and its three rows appear only when
            // AddElectronicsVisible passes for a fresh method argument.
            if (library.AddElectronicsVisible(new DtmMethodArgument(devData, context, dictionary, 0, parList)))
            {
                NavPage electronicsAddPage = new NavPage();
                electronicsAddPage.Name = "AddElectronics";
                electronicsAddPage.Text = dictionary.Text("userB_sId_343");
                homePage.ChildNavPages.Add(electronicsAddPage);

                // The variant's variable name comes from the library and is looked up three times
                // for the label, value and sync flag.
                elementResult = new ElementResult("AddElectronicsElectronicsVariant", VariablesAccess.GetName(library.GetParNameAddElectronicsVariant()), VariablesAccess.GetValue(library.GetParNameAddElectronicsVariant()));
                elementResult.Synchronized = VariablesAccess.IsSyncronized(library.GetParNameAddElectronicsVariant());
                // On this page only "0" or "" is replaced by "---". An unsynchronized value is
                // still shown, with its flag set accordingly.
                if (elementResult.Value == "0" || elementResult.Value == "")
                    elementResult.Value = "---";
                electronicsAddPage.Items.Add(elementResult);

                elementResult = new ElementResult("AddElectronicsSoftwareVersion", VariablesAccess.GetName("AddElectronicsSoftwareVersion"), VariablesAccess.GetValue("AddElectronicsSoftwareVersion"));
                elementResult.Synchronized = VariablesAccess.IsSyncronized("AddElectronicsSoftwareVersion");
                if (elementResult.Value == "0" || elementResult.Value == "")
                    elementResult.Value = "---";
                electronicsAddPage.Items.Add(elementResult);

                elementResult = new ElementResult("AddElectronicsHardwareVersion", VariablesAccess.GetName("AddElectronicsHardwareVersion"), VariablesAccess.GetValue("AddElectronicsHardwareVersion"));
                elementResult.Synchronized = VariablesAccess.IsSyncronized("AddElectronicsHardwareVersion");
                if (elementResult.Value == "0" || elementResult.Value == "")
                    elementResult.Value = "---";
                electronicsAddPage.Items.Add(elementResult);
            }
        }

        #endregion
    }
}
