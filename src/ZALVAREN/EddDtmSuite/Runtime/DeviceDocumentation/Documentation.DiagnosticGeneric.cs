/*
 * Builds the diagnosis section of the device documentation as a tree of SXmlElement nodes. It
 * finds the tree node named "DiagnoseGruppe" and emits a Page for that node's own page, then one
 * Page for each child submenu that the user level allows and whose page is visible. Inside each
 * page, only Messwertanzeige elements whose element-level and parameter-level Visible functions
 * both resolve to true become Parameter children. Each child carries the parameter name, the
 * translated label and a value string. Values come from the DynVal nodes in dynInfo, from the
 * parameter's ValueFunction, or from the instance variables in the shared DtmMethodArgument, with
 * "---" used when nothing usable is found.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class Documentation
    {
        /// <summary>
        /// Returns a "root" element holding Page children in order: the group page first, then the
        /// submenu pages in tree order. If no page matches the group node's name, root stays empty,
        /// because the submenus are only walked inside that branch.
        /// </summary>
        private SXmlElement BuildDiagnosticGeneric(XmlElement dynInfo, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables onlineData, Treenodes tree, Pages pageList, Parameters paramList)
        {

            // Paired with the closing trace before the return, so an entry without a matching exit
            // points to an exception in between.
            Trace.WriteLine("+ BuildDiagnosticGeneric", "Documentation");

            SXmlElement returnElement = new SXmlElement("root");

            // One argument object, built from the class's devData, context, dictionary and
            // parList, is passed to every ResolveFunction and status-text call below. All Visible
            // and value functions therefore see the same device state at index 0.
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0, parList);
            // The function set is chosen by the context's namespace. It supplies the resolvers
            // used for Visible, ValueFunction and the measured-value status texts.
            DtmMethodsBase funcMethods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            XmlElement dynVals;
            SXmlElement sXmlPageElement, sXmlPageChild;
            string strValue;

            // The bus type is read once here and only used later, to choose how measured-status
            // values are formatted in submenu pages.
            ZalvarenSubDeviceId deviceTypeId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = deviceTypeId.BusType;

            // Diagnose - Start  
            Treenode parenNode = tree.DeepFindNodeByName("DiagnoseGruppe", tree.Items);
            // Label and PageName come from the tree node, while the elements come from the page
            // definition looked up under the same name.
            sXmlPageElement = new SXmlElement("Page");

            AddAttribute("Label", parenNode.Label, sXmlPageElement);
            AddAttribute("PageName", parenNode.Name, sXmlPageElement);

            // The page definition is looked up by the node name, so the tree and the page list
            // must use matching names.
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Page myPage = pageList.getPageByName(parenNode.Name);

            if (myPage != null)
            {
                for (int v = 0; v < myPage.PageElements.Count; v++)
                {

                    // Null slots in the element list are skipped without affecting the other
                    // elements.
                    if (myPage.PageElements[v] != null)
                    {


                        PageElement RN = myPage.PageElements[v];
                        // The parameter is matched by the element's ID. When no parameter matches,
                        // only the element's own Visible function decides visibility.
                        ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameter type = paramList.Items.GetItemByName(RN.ID);

                        // Element and parameter visibility are combined with AND, so either one
                        // resolving to false hides the element.
                        bool Showit = (bool)funcMethods.ResolveFunction(RN.PropertyList.GetItemByName("Visible"), 0, arg, true);
                        if (type != null) Showit &= (bool)funcMethods.ResolveFunction(type.PropertyList.GetItemByName("Visible"), 0, arg, true);

                        // NamurState is always hidden on the group page, whatever its Visible
                        // functions return. The submenu loop has no such exclusion.
                        if (RN.ID == "NamurState") Showit = false;

                        if (Showit)
                        {

                            // Only the Messwertanzeige case adds output. Every other element type
                            // reaches its break without adding anything to the page.
                            switch (RN.Type)
                            {
                                case PageElement.InputFieldType.Label:
                                    break;
                                case PageElement.InputFieldType.ListBox:
                                    break;
                                case PageElement.InputFieldType.RadioButton:
                                    break;
                                case PageElement.InputFieldType.Gruppe:
                                    break;
                                case PageElement.InputFieldType.TextBox:
                                    break;
                                case PageElement.InputFieldType.CheckBox:
                                    break;
                                case PageElement.InputFieldType.PictureBox:
                                    break;
                                case PageElement.InputFieldType.Messwertanzeige:

                                    // Without a matching parameter there is no name to report, so
                                    // nothing is emitted for this element.
                                    if (type != null)
                                    {
                                        // The label id taken from the parameter is replaced by the
                                        // element's own LabelId whenever that is non-empty.
                                        string e = (string)type.GetPropertyValue("LabelId", context, devData, dictionary, "", 0, "");

                                        if (RN.LabelId != "") e = RN.LabelId;

                                        // The element ID is inserted into the XPath between double
                                        // quotes as-is, selecting the DynVal child whose name
                                        // attribute equals it.
                                        dynVals = (XmlElement)(object)dynInfo.SelectSingleNode("DynVal[@name=\"" + RN.ID + "\"]");
                                        if (dynVals != null)
                                        {
                                            // Status mapping: a valueStr of "0" reads "OK", an
                                            // empty valueStr reads "---", and anything else, for
                                            // example "3", goes to GetMvalStatusText for a status
                                            // description.
                                            if (dynVals.GetAttribute("valueStr") == "0")
                                            {
                                                strValue = "OK";
                                            }
                                            else if (dynVals.GetAttribute("valueStr") == "")
                                            {
                                                strValue = "---";
                                            }
                                            else
                                            {
                                                strValue = funcMethods.GetMvalStatusText(arg, dynVals.GetAttribute("valueStr"));
                                            }
                                        }
                                        else
                                        {
                                            // A missing DynVal node is shown the same way as an
                                            // empty value.
                                            strValue = "---";
                                        }

                                        // Each shown element becomes one Parameter child. Its Text
                                        // is the label id translated through the dictionary.
                                        sXmlPageChild = new SXmlElement("Parameter");
                                        AddAttribute("Name", type.Name, sXmlPageChild);
                                        AddAttribute("Text", dictionary.Text(e), sXmlPageChild);
                                        AddAttribute("Value", strValue, sXmlPageChild);
                                        sXmlPageElement.AddElement(sXmlPageChild);

                                    }
                                    break;
                            }
                        }
                    }
                }
                // The group page is added before the submenus are processed, so it always comes
                // first under root.
                returnElement.AddElement(sXmlPageElement);


                // Loop through Parameters in this submenu

                foreach (Treenode submenu in parenNode.Items)
                {
                    // Submenus are filtered by their DtmUser level first, so pages above the
                    // current user level are left out entirely.
                    if (context.CheckUserLevel(submenu.DtmUser))
                    {
                        myPage = pageList.getPageByName(submenu.Name);
                        if (myPage != null)
                        {

                            // Unlike the group page, each submenu page's own Visible property is
                            // resolved here, and a page that resolves to false is omitted as a
                            // whole.
                            bool Showit = (bool)funcMethods.ResolveFunction(myPage.PropertyList.GetItemByName("Visible"), 0, arg, true);
                            if (Showit)
                            {


                                sXmlPageElement = new SXmlElement("Page");

                                AddAttribute("Label", submenu.Label, sXmlPageElement);
                                AddAttribute("PageName", submenu.Name, sXmlPageElement);

                                for (int v = 0; v < myPage.PageElements.Count; v++)
                                {
                                    if (myPage.PageElements[v] != null)
                                    {

                                        PageElement RevNr = myPage.PageElements[v];
                                        ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameter type = paramList.Items.GetItemByName(RevNr.ID);
                                        // Showit is reused from the page check and reassigned here
                                        // for each element, so the page's result does not carry
                                        // over to the elements.
                                        Showit = (bool)funcMethods.ResolveFunction(RevNr.PropertyList.GetItemByName("Visible"), 0, arg, true);
                                        if (type != null) Showit &= (bool)funcMethods.ResolveFunction(type.PropertyList.GetItemByName("Visible"), 0, arg, true);

                                        if (Showit)
                                        {
                                            switch (RevNr.Type)
                                            {
                                                case PageElement.InputFieldType.Label:
                                                    break;
                                                case PageElement.InputFieldType.ListBox:
                                                    break;
                                                case PageElement.InputFieldType.RadioButton:
                                                    break;
                                                case PageElement.InputFieldType.Gruppe:
                                                    break;
                                                case PageElement.InputFieldType.TextBox:
                                                    break;
                                                case PageElement.InputFieldType.CheckBox:
                                                    break;
                                                case PageElement.InputFieldType.PictureBox:
                                                    break;
                                                case PageElement.InputFieldType.Messwertanzeige:

                                                    // The label is resolved before the null check on
                                                    // type, but without a parameter the case breaks and
                                                    // no child is emitted.
                                                    string e = "";
                                                    if (type != null) e = (string)type.GetPropertyValue("LabelId", context, devData, dictionary, "", 0, "");
                                                    if (RevNr.LabelId != "") e = RevNr.LabelId;
                                                    if (type == null) break;


                                                    // Werte abfragen
                                                    string o = (string)funcMethods.ResolveFunction(type.PropertyList.GetItemByName("ValueFunction"), 0, arg, "");
                                                    // A non-empty ValueFunction result is used as the
                                                    // value directly. Only an empty result falls through
                                                    // to the DynVal and variable lookup below.
                                                    if (o == "")
                                                    {
                                                        // The ListFunction name picks one of three formats:
                                                        // EnumMeasuredValuesStatus or EnumPaOutValuesStatus
                                                        // mark a measured status, any other ListFunction
                                                        // marks a dynamic list value, and no ListFunction
                                                        // leaves a plain value.
                                                        bool IsMeasured = false;
                                                        bool IsDynamic = false;
                                                        ElementPropertyMethod name1 = type.PropertyList.GetItemByName("ListFunction") as ElementPropertyMethod;
                                                        if (name1 != null)
                                                        {
                                                            if (name1.Function == "EnumMeasuredValuesStatus" ||
                                                                 name1.Function == "EnumPaOutValuesStatus")
                                                                IsMeasured = true;
                                                            else
                                                                IsDynamic = true;
                                                        }
                                                        // With no DynVal node for this ID, the raw ValueStr
                                                        // of the instance variable is used unformatted, and
                                                        // none of the three formats applies.
                                                        dynVals = (XmlElement)(object)dynInfo.SelectSingleNode("DynVal[@name=\"" + RevNr.ID + "\"]");
                                                        if (dynVals != null)
                                                        {
                                                            if (IsMeasured)
                                                            {
                                                                // For modbus and hart4L the measured status is
                                                                // formatted like an ordinary variable value. Other
                                                                // buses translate the variable's ValueStr into a
                                                                // status text. Both read the instance variable, not
                                                                // the DynVal attribute.
                                                                if (busType == ZalvarenSubDeviceId.BusTypes.modbus ||
                                                     busType == ZalvarenSubDeviceId.BusTypes.hart4L)
                                                                    o = DocumentationUtil.FormattedVariableValue(arg.Variables.GetVariable(RevNr.ID),
                                                                                                                 arg.Context, arg.Variables, paramList.Items.GetItemByName(RevNr.ID),
                                                                                                                 arg.Dictionary, 0, "");
                                                                else
                                                                    o = funcMethods.GetMvalStatusText(arg, arg.Variables.GetVariable(RevNr.ID).ValueStr);

                                                                // An empty formatted result is shown as "---",
                                                                // matching the placeholder used elsewhere.
                                                                if (o != "")
                                                                    strValue = o;
                                                                else
                                                                    strValue = "---";

                                                            }
                                                            else if (IsDynamic)
                                                            {
                                                                // Dynamic list values are formatted from the
                                                                // instance variable and its parameter, not from the
                                                                // DynVal attributes.
                                                                o = DocumentationUtil.FormattedVariableValue(arg.Variables.GetVariable(RevNr.ID),
                                                                                                             arg.Context, arg.Variables, paramList.Items.GetItemByName(RevNr.ID),
                                                                                                             arg.Dictionary, 0, "");
                                                                // As in the measured branch, an empty formatted
                                                                // result becomes "---".
                                                                if (o != "")
                                                                    strValue = o;
                                                                else
                                                                    strValue = "---";

                                                            }
                                                            else
                                                            {
                                                                // Plain values join the preformatted value and the
                                                                // unit with one space. For example, valueStrFm
                                                                // "12.5" and unitStr "bar" give "12.5 bar". This
                                                                // only happens when the raw valueStr is non-empty.
                                                                if (dynVals.GetAttribute("valueStr") != "")
                                                                    strValue = dynVals.GetAttribute("valueStrFm") + " " + dynVals.GetAttribute("unitStr");
                                                                else
                                                                    strValue = "---";
                                                            }

                                                        }
                                                        else strValue = arg.Variables.GetVariable(RevNr.ID).ValueStr;

                                                    }
                                                    else
                                                    {
                                                        // The ValueFunction result bypasses the DynVal
                                                        // lookup and all bus-specific formatting.
                                                        strValue = o;
                                                    }

                                                    // Same Parameter shape as on the group page, so
                                                    // consumers can treat both kinds of page alike.
                                                    sXmlPageChild = new SXmlElement("Parameter");
                                                    AddAttribute("Name", type.Name, sXmlPageChild);
                                                    AddAttribute("Text", dictionary.Text(e), sXmlPageChild);
                                                    AddAttribute("Value", strValue, sXmlPageChild);
                                                    sXmlPageElement.AddElement(sXmlPageChild);

                                                    break;
                                            }
                                        }
                                    }
                                }
                                // Adding happens once per visible submenu page, after all of its elements have
                                // been processed.
                                returnElement.AddElement(sXmlPageElement);
                            }
                        }
                    }
                }
                // Diagnose - End

            }


            // Exit trace matching the entry trace.
            Trace.WriteLine("- BuildDiagnosticGeneric", "Documentation");
            return returnElement;
        }

    }
}
