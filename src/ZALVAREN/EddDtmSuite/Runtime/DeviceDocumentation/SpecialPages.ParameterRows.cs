/*
 * Builds "Parameter" rows of device documentation pages as XML elements. The id-based AddParameter
 * reads a parameter's documentation exception, unit and CDD entry from paramList, checks them
 * against printingSelection, then takes value, text, sync and visibility from VariablesAccess and
 * passes them to the full element builder. The other overloads build rows from values they are
 * given. AddAttributes writes the same attributes onto an existing element, and AddMessage emits a
 * message row. All of them rely on the shared fields paramList, context, devData, dictionary and
 * printingSelection.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    using System;
    using System.Collections.Generic;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.Tank;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    public partial class SpecialPages
    {
        #region Standard sector

        /// <summary>
        /// Builds one row for the parameter id of the given block. Missing metadata does not stop
        /// the row: the printing rule, unit and CDD entry just keep their defaults.
        /// </summary>
        private void AddParameter(string id, SXmlElement parentElement, int BlockNo, Indent indent = Indent.Standard)
        {
            // Defaults to StandardPrint, so a parameter that is not in paramList, or whose lookup
            // throws, is still printed.
            BuildTree.DocumentationException printException = BuildTree.DocumentationException.StandardPrint;
            string unitText = string.Empty;
            string CDDEntry = string.Empty;
            try
            {
                Parameter param = paramList.Items.GetItemByName(id);
                if (param != null)
                {
                    // Reads the property as an int with default 0 and casts it to the enum, so a
                    // parameter without this property gets whichever member has value 0.
                    printException = (BuildTree.DocumentationException)(int)param.GetPropertyValue("DocumentationException", 0);
                    DtmMethodsBase docuFunctions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);

                    // UnitCode defaults to -1 when absent, and the unit list is asked for that
                    // code. An empty result triggers the fallback below.
                    int iUnit = (int)param.GetPropertyValue("UnitCode", context, devData, dictionary, string.Empty, 0, -1);
                    UnitList unitList = docuFunctions.GetUnitList(args);
                    unitText = unitList.Unit(iUnit);
                    if (unitText == string.Empty)
                    {
                        // The "Unit" property may hold either a numeric code, looked up in
                        // UnitList(2), or ready-made text.
                        object unit = param.GetPropertyValue("Unit", context, devData, dictionary, string.Empty, 0, string.Empty);
                        if (unit is int)
                        {
                            UnitList List = new UnitList(2);
                            unitText = List.Unit((int)unit);
                        }
                        else
                        {
                            unitText = unit.ToString();
                        }
                    }

                    CDDEntry = (string)param.GetPropertyValue("CDDentry", context, devData, dictionary, string.Empty, 0, string.Empty);
                }
            }
            catch (Exception e)
            {
                // Any exception is swallowed. unitText, CDDEntry and printException keep what was
                // assigned before the throw, and the row is still considered for output below.
                string trace = e.Message;
            }

            // Prints unless marked noPrint, but the DataForStatistics selection prints even
            // noPrint rows. Under the DataSystem selection, rows marked noPrintInDataSystem are
            // skipped. For example, noPrint with DataForStatistics is printed, while
            // noPrintInDataSystem with DataSystem is not.
            if ((printException != BuildTree.DocumentationException.noPrint || printingSelection == PrintSelection.DataForStatistics) &&
                (printingSelection != PrintSelection.DataSystem || printException != BuildTree.DocumentationException.noPrintInDataSystem))
            {
                string sXValue = VariablesAccess.GetValue(id, BlockNo);
                // For NoDefaultData parameters, a variable whose instance status is still
                // defaultData shows "---" instead of its value.
                if (printException == BuildTree.DocumentationException.NoDefaultData)
                {
                    InstanceVariable variable = devData.GetVariable(id);
                    if (variable != null)
                    {
                        if (variable.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
                        {
                            sXValue = "---";
                        }
                    }
                }
                var sText = VariablesAccess.GetText(id);
                bool bSynchronized = VariablesAccess.IsSyncronized(id, BlockNo);
                bool bVisible = VariablesAccess.IsVisible(id, BlockNo);
                if (indent == Indent.Right)
                {
                    // Indent.Right shifts the label by prefixing four spaces to the text.
                    sText = "    " + sText;
                }
                this.AddParameter(id, sText, sXValue, bSynchronized, bVisible, unitText, CDDEntry, parentElement);
            }
        }

        /// <summary>
        /// Same row without unit or CDD entry. Empty strings make the full overload skip both
        /// attributes.
        /// </summary>
        private void AddParameter(string id, string sText, string sValue, bool bSynchronized, bool bVisible, SXmlElement parentElement)
        {
            this.AddParameter(id, sText, sValue, bSynchronized, bVisible, string.Empty, string.Empty, parentElement);
        }

        /// <summary>
        /// Appends the unit to the value unless the value already ends with a space plus that unit.
        /// For example, value "12.5 " with unit "mm" becomes "12.5 mm", while "12.5 mm" stays
        /// unchanged. Unit and CDDentry attributes are added only when non-empty.
        /// </summary>
        private void AddParameter(string id, string sText, string sValue, bool bSynchronized, bool bVisible, string sUnit, string sCddEntry, SXmlElement parentElement)
        {
            // Add unit to value, if not done in XML file
            if (!string.IsNullOrEmpty(sUnit) && !sValue.EndsWith(" " + sUnit))
                sValue = sValue.TrimEnd() + " " + sUnit;
            SXmlElement element = new SXmlElement("Parameter");
            Documentation.AddAttribute("Name", id, element);
            Documentation.AddAttribute("Text", sText, element);
            Documentation.AddAttribute("Value", sValue, element);
            Documentation.AddAttribute("Synchronized", bSynchronized.ToString(), element);
            Documentation.AddAttribute("Visible", bVisible.ToString(), element);
            if (!string.IsNullOrEmpty(sUnit))
                Documentation.AddAttribute("Unit", sUnit, element);
            if (!string.IsNullOrEmpty(sCddEntry))
                Documentation.AddAttribute("CDDentry", sCddEntry, element);
            parentElement.AddElement(element);
        }

        /// <summary>
        /// Minimal row with only name, text and value, without Synchronized or Visible attributes
        /// and without unit handling.
        /// </summary>
        private void AddParameter(string id, string sText, string sValue, SXmlElement parentElement)
        {
            SXmlElement element = new SXmlElement("Parameter");
            Documentation.AddAttribute("Name", id, element);
            Documentation.AddAttribute("Text", sText, element);
            Documentation.AddAttribute("Value", sValue, element);
            parentElement.AddElement(element);
        }

        /// <summary>
        /// Writes the attributes onto parentElement itself rather than onto a new child. Unlike the
        /// full AddParameter, it does not append the unit to the value.
        /// </summary>
        private void AddAttributes(string id, string sText, string sValue, bool bSynchronized, bool bVisible, string sUnit, string sCddEntry, SXmlElement parentElement)
        {
            Documentation.AddAttribute("Name", id, parentElement);
            Documentation.AddAttribute("Text", sText, parentElement);
            Documentation.AddAttribute("Value", sValue, parentElement);
            Documentation.AddAttribute("Synchronized", bSynchronized.ToString(), parentElement);
            Documentation.AddAttribute("Visible", bVisible.ToString(), parentElement);
            if (!string.IsNullOrEmpty(sUnit))
                Documentation.AddAttribute("Unit", sUnit, parentElement);
            if (!string.IsNullOrEmpty(sCddEntry))
                Documentation.AddAttribute("CDDentry", sCddEntry, parentElement);
        }

        /// <summary>
        /// Message rows reuse the "Parameter" element name but carry a Message attribute in place
        /// of Text and Value.
        /// </summary>
        private void AddMessage(string id, string sMessage, bool bVisible, SXmlElement parentElement)
        {
            SXmlElement element = new SXmlElement("Parameter");
            Documentation.AddAttribute("Name", id, element);
            Documentation.AddAttribute("Message", sMessage, element);
            Documentation.AddAttribute("Visible", bVisible.ToString(), element);
            parentElement.AddElement(element);
        }
        #endregion

    }
}
