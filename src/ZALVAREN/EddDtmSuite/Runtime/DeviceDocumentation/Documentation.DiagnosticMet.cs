/*
 * Builds an XML tree for diagnostic documentation pages by asking the device's function set for a
 * page list and rendering each block as a Page element. For each block, the block's ContentType
 * picks how its values are filled in. Values come from three places: live instance variables in
 * onlineData, child elements of the dynInfo XML snapshot (read through their valueStr, valueStrFm,
 * unitStr, label and status attributes), and constant text carried by the item itself. Status
 * codes are turned into readable text through the same function object that produced the page
 * list, so that object is shared across every block. A block that throws anywhere is logged and
 * dropped while the remaining blocks are still rendered.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class Documentation
    {

        /// <summary>
        /// Returns a "root" element holding one Page per rendered block. Each Page holds flat
        /// Parameter entries (Name, Text, Value) or, for the statistics types, one Parameter
        /// wrapping a Table of Column elements whose child Parameters are the rows. dynInfo is
        /// queried with relative XPath, so element names in the page items must match its child
        /// names. The "Visible" attribute is written as "True" because that is the text
        /// bool.ToString gives.
        /// </summary>
        private SXmlElement BuildDiagnosticMet(XmlElement dynInfo, InstanceVariables onlineData)
        {
            // The "+" and "-" trace lines bracket this method's work under the "Documentation"
            // category, so its entry and exit can be matched in the trace output.
            Trace.WriteLine("+ BuildDiagnosticMet", "Documentation");
            // The root is created before the page list is fetched, so a missing page list still
            // yields an empty but valid root element.
            SXmlElement dataTree = new SXmlElement("root");

            DtmMethodsBase func;
            // The function object is chosen by the context's function namespace. It is used both
            // to fetch the page layout and to turn status codes into text further down.
            func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // The page list is requested with item number 0. The result is cast directly, so a
            // return value of another type throws here; this happens outside the per-block try, so
            // that exception leaves the method.
            MvItemInfoList page = (MvItemInfoList)func.InvokeFunction("DiagValuePageList", new DtmMethodArgument(onlineData, context, this.dictionary, 0, parList), null);

            // With no page list there is nothing to render, and the caller gets the bare root.
            if (page == null)
            {
                return dataTree;
            }

            // Blocks are rendered in list order, and the Page elements are appended to the root in
            // that same order.
            for (int j = 0; j < page.Blocks.Count; j++)
            {
                // The try wraps a whole block. An exception from any lookup, parse or null
                // attribute stops that block before its Page is appended at the end of the loop
                // body, so a failing block leaves nothing partial in the output.
                try
                {
                    // Each block gets its own method argument built from the block's ItemNo.
                    // Status text and NAMUR lookups in this block are resolved with that item
                    // number.
                    DtmMethodArgument arg = new DtmMethodArgument(onlineData, context, this.dictionary, page.Blocks[j].ItemNo, this.parList);

                    // SXmlElement that represent pageArea 
                    SXmlElement pageValue = new SXmlElement("Page");
                    // Label and PageName identify the page area; they are written even for content
                    // types that add no parameters.
                    AddAttribute("Label", page.Blocks[j].Label, pageValue);
                    AddAttribute("PageName", page.Blocks[j].Name, pageValue);

                    // ContentType selects the rendering layout. Types not listed fall through to
                    // default and still produce an empty Page carrying only its Label and
                    // PageName.
                    switch (page.Blocks[j].ContentType)
                    {
                        // a pageArea with headline (height field widget)
                        // for each Item 
                        case "DeviceStatus":
                            // value is declared in the switch block, so its scope covers every
                            // case section below. Each section assigns it before reading it,
                            // because a variable declared here is not initialized in the other
                            // sections.
                            string value;
                            // Every item yields exactly one Parameter, whatever its content type.
                            for (int i = 0; i < page.Blocks[j].Items.Count; ++i)
                            {
                                value = "";
                                MvItemInfo item = page.Blocks[j].Items[i];
                                // These checks are independent ifs, not else-ifs; ContentType can
                                // match at most one of them. An item whose type matches none of
                                // them keeps the empty string and is still written.
                                if (item.ContentType == "Variable")
                                {
                                    InstanceVariable att;
                                    // An empty BlockType means the variable is looked up by name
                                    // alone; otherwise the name plus block type and block number
                                    // select the instance.
                                    if (item.BlockType == "")
                                        att = onlineData.GetVariable(item.Name);
                                    else
                                        att = onlineData.GetVariable(item.Name, item.BlockType, item.BlockNo);

                                    // The parameter definition is looked up by item name only and
                                    // passed to the formatter as is, even if the lookup finds
                                    // nothing.
                                    Parameter par = this.parList.Items.GetItemByName(item.Name);

                                    // A found variable is formatted with the device data,
                                    // dictionary and the item's block coordinates, so units and
                                    // enumerations are resolved by the formatter rather than read
                                    // raw.
                                    if (att != null)
                                    {
                                        value = DocumentationUtil.FormattedVariableValue(att, this.context, this.devData, par, this.dictionary, item.BlockNo, item.BlockType);
                                    }
                                    else
                                    {
                                        // "---" is the placeholder used throughout for any value
                                        // that cannot be found.
                                        value = "---";
                                    }
                                }

                                // A Status item reads a dynInfo child named after the item and
                                // combines its formatted value with text looked up from the
                                // numeric code.
                                if (item.ContentType == "Status")
                                {
                                    // SelectSingleNode uses item.Name as a relative XPath from
                                    // dynInfo, so a plain name matches a direct child element.
                                    XmlElement status = (XmlElement)dynInfo.SelectSingleNode(item.Name);
                                    if (status != null)
                                    {
                                        // An empty valueStr means there is no code to translate,
                                        // so the placeholder is shown instead of calling the
                                        // status lookup.
                                        if (status.GetAttribute("valueStr") != "")
                                        {
                                            // The raw valueStr is parsed to an integer and
                                            // translated in the context of this block's argument.
                                            string statusText = func.GetStatusText(arg, DtmMethodsBase.IntParse(status.GetAttribute("valueStr")));

                                            // The result has the form formatted-value, colon,
                                            // space, status text; for example valueStrFm "0x04"
                                            // gives "0x04: " followed by the looked-up text.
                                            value = status.GetAttribute("valueStrFm") + ": " + statusText;
                                        }
                                        else
                                        {
                                            value = "---";
                                        }
                                    }
                                    else
                                    {
                                        value = "---";
                                    }
                                }

                                // A Value item shows a measured value as its formatted number and
                                // unit separated by one space, for example "12.5" and "bar" give
                                // "12.5 bar".
                                if (item.ContentType == "Value")
                                {
                                    XmlElement measureValue = (XmlElement)dynInfo.SelectSingleNode(item.Name);

                                    if (measureValue != null)
                                    {
                                        // A missing valueStrFm or unitStr attribute reads as an
                                        // empty string, so the space separator is still present.
                                        value = measureValue.GetAttribute("valueStrFm") + " " + measureValue.GetAttribute("unitStr");
                                    }
                                    else
                                    {
                                        value = "---";
                                    }
                                }

                                // Const items carry their display text directly and need no
                                // lookup.
                                if (item.ContentType == "Const")
                                {
                                    value = item.ValueText;
                                }

                                // Name comes from the item, Text is its label, and Value is
                                // whatever the branches above produced.
                                SXmlElement parameter = new SXmlElement("Parameter");
                                AddAttribute("Name", item.Name, parameter);
                                AddAttribute("Text", item.Label, parameter);
                                AddAttribute("Value", value, parameter);
                                pageValue.AddElement(parameter);

                            }
                            break;
                        // a pageArea with MEAS_LOOP Information
                        // MEAS_LOOP_DYN_INFO_T
                        case "MeasLoop":
                            // MeasLoop items always resolve variables through the block argument
                            // using block type and number, and show the raw ValueStr without the
                            // formatter used for DeviceStatus.
                            for (int i = 0; i < page.Blocks[j].Items.Count; ++i)
                            {
                                value = "";
                                MvItemInfo item = page.Blocks[j].Items[i];
                                // Here the branches form an else-if chain, so every item type that
                                // is not Variable, Const, Value or SensorSTATUS falls into the
                                // final status-code branch.
                                if (item.ContentType == "Variable")
                                {
                                    // The lookup always passes BlockType and BlockNo, even when
                                    // BlockType is empty, unlike the name-only lookup in the
                                    // DeviceStatus section.
                                    InstanceVariable att = arg.Variables.GetVariable(item.Name, item.BlockType, item.BlockNo);

                                    if (att != null)
                                    {
                                        value = att.ValueStr;
                                    }
                                    else
                                    {
                                        value = "---";
                                    }
                                }
                                else
                                {
                                    if (item.ContentType == "Const")
                                    {
                                        value = item.ValueText;
                                    }
                                    // MeasLoop  MEAS_VALUE     
                                    else if (item.ContentType == "Value")
                                    {
                                        // The value is the formatted number, one space, then the
                                        // unit, the same layout as the DeviceStatus Value branch.
                                        XmlElement measureValue = (XmlElement)dynInfo.SelectSingleNode(item.Name);

                                        if (measureValue != null)
                                        {
                                            string unitStr = measureValue.GetAttribute("unitStr");
                                            value = measureValue.GetAttribute("valueStrFm") + " " + unitStr;
                                        }
                                        else
                                        {
                                            value = "---";
                                        }
                                    }
                                    // MeasLoop  BATCH_SENSOR_STATUS  
                                    else if (item.ContentType == "SensorSTATUS")
                                    {
                                        // A SensorSTATUS item passes its raw valueStr string,
                                        // without integer parsing, to the NAMUR status
                                        // translation.
                                        XmlElement measureValue = (XmlElement)dynInfo.SelectSingleNode(item.Name);

                                        if (measureValue != null)
                                        {
                                            // NamurStatusText receives this block's argument, so
                                            // its texts come from the same dictionary and item
                                            // number as the rest of the block.
                                            value = func.NamurStatusText(arg, measureValue.GetAttribute("valueStr"));

                                            // An empty NAMUR text is replaced by dictionary entry
                                            // "5", so a found element never shows a blank value.
                                            if (value == "")
                                                value = arg.Dictionary.Text("5");
                                        }
                                        else
                                        {
                                            value = "---";
                                        }
                                    }
                                    // fault (MeasWarningStatus , DeviceMalfunction)
                                    else
                                    {
                                        // The catch-all branch treats the element's valueStr as a
                                        // numeric status code, as in the DeviceStatus Status
                                        // branch, but it does not check for an empty valueStr
                                        // first.
                                        XmlElement measureValue = (XmlElement)dynInfo.SelectSingleNode(item.Name);

                                        if (measureValue != null)
                                        {
                                            // The parsed code is translated, and the result is
                                            // shown as formatted value, colon, space, status text.
                                            string statusText = func.GetStatusText(arg, DtmMethodsBase.IntParse(measureValue.GetAttribute("valueStr")));
                                            value = measureValue.GetAttribute("valueStrFm") + ": " + statusText;
                                        }
                                        else
                                        {
                                            value = "---";
                                        } 

                                    }

                                }


                                // One Parameter is appended per item, in the order of the block's
                                // item list.
                                SXmlElement parameter = new SXmlElement("Parameter");
                                AddAttribute("Name", item.Name, parameter);
                                AddAttribute("Text", item.Label, parameter);
                                AddAttribute("Value", value, parameter);
                                pageValue.AddElement(parameter);

                            }
                            break;
                        // a pageArea with "more " loop button information
                        // MEAS1_DYN_INFO_T
                        case "MeasLoops":
                            // MeasLoops renders its items with the same branch logic as MeasLoop;
                            // only the content type name that selects it differs.
                            for (int i = 0; i < page.Blocks[j].Items.Count; ++i)
                            {
                                value = "";
                                MvItemInfo item = page.Blocks[j].Items[i];
                                if (item.ContentType == "Variable")
                                {
                                    // Variables are looked up through the block argument with
                                    // block type and number, and their raw ValueStr is shown.
                                    InstanceVariable att = arg.Variables.GetVariable(item.Name, item.BlockType, item.BlockNo);

                                    if (att != null)
                                    {
                                        value = att.ValueStr;
                                    }
                                    else
                                    {
                                        value = "---";
                                    }
                                }
                                else
                                {
                                    // Const, Value, SensorSTATUS and the status-code fallback
                                    // follow the same rules as in the MeasLoop section.
                                    if (item.ContentType == "Const")
                                    {
                                        value = item.ValueText;
                                    }
                                    // MeasLoop  MEAS_VALUE     
                                    else if (item.ContentType == "Value")
                                    {
                                        XmlElement measureValue = (XmlElement)dynInfo.SelectSingleNode(item.Name);

                                        if (measureValue != null)
                                        {
                                            string unitStr = measureValue.GetAttribute("unitStr");
                                            value = measureValue.GetAttribute("valueStrFm") + " " + unitStr;
                                        }
                                        else
                                        {
                                            value = "---";
                                        }
                                    }
                                    // MeasLoop  BATCH_SENSOR_STATUS  
                                    else if (item.ContentType == "SensorSTATUS")
                                    {
                                        XmlElement measureValue = (XmlElement)dynInfo.SelectSingleNode(item.Name);

                                        if (measureValue != null)
                                        {
                                            // An empty NAMUR result again falls back to dictionary
                                            // entry "5".
                                            value = func.NamurStatusText(arg, measureValue.GetAttribute("valueStr"));

                                            if (value == "")
                                                value = arg.Dictionary.Text("5");
                                        }
                                        else
                                        {
                                            value = "---";
                                        }
                                    }
                                    // fault (MeasWarningStatus , DeviceMalfunction)
                                    else
                                    {
                                        // Any other content type is read as a numeric status code
                                        // and shown with its translated text.
                                        XmlElement measureValue = (XmlElement)dynInfo.SelectSingleNode(item.Name);

                                        if (measureValue != null)
                                        {
                                            string statusText = func.GetStatusText(arg, DtmMethodsBase.IntParse(measureValue.GetAttribute("valueStr")));
                                            value = measureValue.GetAttribute("valueStrFm") + ": " + statusText;
                                        }
                                        else
                                        {
                                            value = "---";
                                        }
                                    }
                                }


                                // Parameters keep the item's name and label so that they line up
                                // with the page item definition.
                                SXmlElement parameter = new SXmlElement("Parameter");
                                AddAttribute("Name", item.Name, parameter);
                                AddAttribute("Text", item.Label, parameter);
                                AddAttribute("Value", value, parameter);
                                pageValue.AddElement(parameter);

                            }
                            break;
                        //  a pageArea with "empty header" information
                        // from MvItemInfo
                        case "NetworkInfo":
                        case "NetInfo":
                        case "NetInfoPM2":
                            {
                                // The three network-info types share one layout: every item is
                                // read only from dynInfo by name, and Variable or Const items get
                                // no special handling here.
                                for (int i = 0; i < page.Blocks[j].Items.Count; ++i)
                                {
                                    MvItemInfo item = page.Blocks[j].Items[i];

                                    // The item name is used as a relative XPath, so it must name a
                                    // dynInfo child for a value to appear.
                                    XmlElement measureValue = (XmlElement)dynInfo.SelectSingleNode(item.Name);

                                    if (measureValue != null)
                                    {
                                        // Only the formatted value is shown, with no unit
                                        // appended.
                                        value = measureValue.GetAttribute("valueStrFm");
                                    }
                                    else
                                    {
                                        value = "---";
                                    }

                                    SXmlElement parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", item.Name, parameter);
                                    AddAttribute("Text", item.Label, parameter);
                                    AddAttribute("Value", value, parameter);
                                    pageValue.AddElement(parameter);

                                }
                            }
                            break;
                        //  a pageArea with "table" DYN_INFO_PAGE information and NET_STATISTIK (1-15)
                        // from NET_STATISTIK 
                        case "NetStatistics":
                            {
                                // The table is wrapped in a Parameter whose name is the block name
                                // plus "Table", so it sits among the page's parameters like any
                                // other entry.
                                SXmlElement table = new SXmlElement("Parameter");
                                AddAttribute("Name", page.Blocks[j].Name + "Table", table);
                                AddAttribute("Text", page.Blocks[j].Label, table);

                                // The inner Table carries the same derived name and is always
                                // marked visible.
                                SXmlElement tableValue = new SXmlElement("Table");
                                AddAttribute("Name", page.Blocks[j].Name + "Table", tableValue);
                                // true.ToString() produces "True", which is the text stored in the
                                // Visible attribute.
                                AddAttribute("Visible", true.ToString(), tableValue);

                                // The three column headers come from dictionary keys. Column names
                                // are the block name plus "Col1" to "Col3", and row entries extend
                                // these names with "Row" and a number.
                                SXmlElement col1 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col1", col1);
                                AddAttribute("Text", dictionary.Text("kai_sId_265"), col1);
                                SXmlElement col2 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col2", col2);
                                AddAttribute("Text", dictionary.Text("3516"), col2);
                                SXmlElement col3 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col3", col3);
                                AddAttribute("Text", dictionary.Text("Kai_sId_510"), col3);

                                // row 

                                int Row = 1;
                                // The XPath collects every child of any NET_STATISTIK element that
                                // sits directly under a child of dynInfo, in document order.
                                foreach (XmlNode node in dynInfo.SelectNodes("*/NET_STATISTIK/*"))
                                {
                                    // Entries without a valueStr attribute are skipped and do not
                                    // advance Row, so the row numbers stay consecutive over the
                                    // entries that are shown.
                                    XmlNode valueStr = node.Attributes.GetNamedItem("valueStr");
                                    if (valueStr == null)
                                        continue;
                                    string strValue = valueStr.Value;
                                    // valueStr is expected to hold three slash-separated fields.
                                    // For example "120/3/0" splits into three parts, and the first
                                    // two become the second and third columns.
                                    string[] part = strValue.Split('/');
                                    // Columns default to "---" so that a value not in three-part
                                    // form still gives a complete row of placeholders.
                                    string[] txtValue = { "---", "---", "---" };

                                    // The row label is read from the label attribute. If that
                                    // attribute is missing, reading its Value throws, and the
                                    // whole block is dropped by the catch.
                                    txtValue[0] = node.Attributes.GetNamedItem("label").Value;

                                    // Only an exact three-part split fills the columns; two or
                                    // four parts leave both at "---".
                                    if (part.Length == 3)
                                    {
                                        txtValue[1] = part[0];
                                        txtValue[2] = part[1];
                                    }

                                    // Every cell uses the row label as its Text, and the first
                                    // column also uses it as its Value, so each row is identified
                                    // by its label in all three columns.
                                    SXmlElement parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col1Row" + Row.ToString(), parameter);
                                    AddAttribute("Text", txtValue[0], parameter);
                                    AddAttribute("Value", txtValue[0], parameter);
                                    col1.AddElement(parameter);

                                    // The second cell shows the first slash field.
                                    parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col2Row" + Row.ToString(), parameter);
                                    AddAttribute("Text", txtValue[0], parameter);
                                    AddAttribute("Value", txtValue[1], parameter);
                                    col2.AddElement(parameter);

                                    parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col3Row" + Row.ToString(), parameter);
                                    AddAttribute("Text", txtValue[0], parameter);
                                    AddAttribute("Value", txtValue[2], parameter);
                                    col3.AddElement(parameter);

                                    // Row is incremented only after a row is written, so row
                                    // numbers start at 1 and have no gaps.
                                    Row++;
                                }

                                // Columns are attached after all their rows are filled, in the
                                // fixed order 1, 2, 3.
                                tableValue.AddElement(col1);
                                tableValue.AddElement(col2);
                                tableValue.AddElement(col3);

                                table.AddElement(tableValue);

                                pageValue.AddElement(table);
                            }
                            break;
                        //  a pageArea with "table" DYN_INFO_PAGE information and NET_STATISTIK (1-63)
                        // from NET_STATISTIK 
                        case "NetStatisticsPM2":
                            {
                                // NetStatisticsPM2 builds the same three-column table from the
                                // same NET_STATISTIK query; only the content type name that
                                // selects it differs.
                                SXmlElement table = new SXmlElement("Parameter");
                                AddAttribute("Name", page.Blocks[j].Name + "Table", table);
                                AddAttribute("Text", page.Blocks[j].Label, table);

                                SXmlElement tableValue = new SXmlElement("Table");
                                AddAttribute("Name", page.Blocks[j].Name + "Table", tableValue);
                                AddAttribute("Visible", true.ToString(), tableValue);

                                SXmlElement col1 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col1", col1);
                                AddAttribute("Text", dictionary.Text("kai_sId_265"), col1);
                                SXmlElement col2 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col2", col2);
                                AddAttribute("Text", dictionary.Text("3516"), col2);
                                SXmlElement col3 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col3", col3);
                                AddAttribute("Text", dictionary.Text("Kai_sId_510"), col3);

                                // row 

                                int Row = 1;
                                // Rows come from every NET_STATISTIK child that has a valueStr,
                                // numbered consecutively from 1.
                                foreach (XmlNode node in dynInfo.SelectNodes("*/NET_STATISTIK/*"))
                                {
                                    XmlNode valueStr = node.Attributes.GetNamedItem("valueStr");
                                    if (valueStr == null)
                                        continue;
                                    string strValue = valueStr.Value;
                                    string[] part = strValue.Split('/');
                                    string[] txtValue = { "---", "---", "---" };

                                    txtValue[0] = node.Attributes.GetNamedItem("label").Value;

                                    // A three-part valueStr fills columns two and three from its
                                    // first and second fields; any other shape keeps "---".
                                    if (part.Length == 3)
                                    {
                                        txtValue[1] = part[0];
                                        txtValue[2] = part[1];
                                    }

                                    // Each cell's Text is the row label, and the first column also
                                    // shows that label as its Value.
                                    SXmlElement parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col1Row" + Row.ToString(), parameter);
                                    AddAttribute("Text", txtValue[0], parameter);
                                    AddAttribute("Value", txtValue[0], parameter);
                                    col1.AddElement(parameter);

                                    parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col2Row" + Row.ToString(), parameter);
                                    AddAttribute("Text", txtValue[0], parameter);
                                    AddAttribute("Value", txtValue[1], parameter);
                                    col2.AddElement(parameter);

                                    parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col3Row" + Row.ToString(), parameter);
                                    AddAttribute("Text", txtValue[0], parameter);
                                    AddAttribute("Value", txtValue[2], parameter);
                                    col3.AddElement(parameter);

                                    Row++;
                                }

                                tableValue.AddElement(col1);
                                tableValue.AddElement(col2);
                                tableValue.AddElement(col3);

                                table.AddElement(tableValue);

                                pageValue.AddElement(table);
                            }
                            break;
                        //  a pageArea with "table" DYN_INFO_PAGE information and 5 STATISTIK 
                        // from STATISTIK 
                        case "Statistics":
                            {
                                // Statistics builds a table from STATISTIK elements. Here the row
                                // number comes from the parent element's name, not from a counter.
                                SXmlElement table = new SXmlElement("Parameter");
                                AddAttribute("Name", page.Blocks[j].Name + "Table", table);
                                AddAttribute("Text", page.Blocks[j].Label, table);

                                SXmlElement tableValue = new SXmlElement("Table");
                                AddAttribute("Name", page.Blocks[j].Name + "Table", tableValue);
                                AddAttribute("Visible", true.ToString(), tableValue);

                                // The header keys differ from the network tables for the first and
                                // third columns; the second header uses the same key.
                                SXmlElement col1 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col1", col1);
                                AddAttribute("Text", dictionary.Text("4342"), col1);
                                SXmlElement col2 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col2", col2);
                                AddAttribute("Text", dictionary.Text("3516"), col2);
                                SXmlElement col3 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col3", col3);
                                AddAttribute("Text", dictionary.Text("6451"), col3);

                                // The XPath selects STATISTIK elements that are direct children of
                                // any dynInfo child. There is one row per parent, in document
                                // order.
                                foreach (XmlNode node in dynInfo.SelectNodes("*/STATISTIK"))
                                {
                                    // The last three characters of the parent's name are parsed as
                                    // the row number; for a parent named "SB_012" this gives
                                    // "012", which becomes 12. A parent name shorter than three
                                    // characters, or one that does not end in digits, throws, and
                                    // the block is dropped.
                                    int intValue = Int32.Parse(node.ParentNode.Name.Substring(node.ParentNode.Name.Length - 3));                 //  MEAS LOOP Netz
                                    string strRow = intValue.ToString();
                                    string strValue = node.Attributes.GetNamedItem("valueStr").Value;
                                    string[] part = strValue.Split('/');
                                    // The first column starts empty rather than "---" because it
                                    // is always overwritten from the label attribute just below.
                                    string[] txtValue = { "", "---", "---" };

                                    txtValue[0] = node.Attributes.GetNamedItem("label").Value;

                                    // With a three-part value, the first and third fields are
                                    // shown and the middle field is not used. For example "50/2/7"
                                    // shows 50 and 7.
                                    if (part.Length == 3)
                                    {
                                        txtValue[1] = part[0];
                                        txtValue[2] = part[2];
                                    }

                                    // Cell names and Text use the parsed number, so row identity
                                    // follows the parent's numeric suffix rather than the order of
                                    // the query results.
                                    SXmlElement parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col1Row" + intValue.ToString(), parameter);
                                    AddAttribute("Text", intValue.ToString(), parameter);
                                    AddAttribute("Value", txtValue[0], parameter);
                                    col1.AddElement(parameter);

                                    parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col2Row" + intValue.ToString(), parameter);
                                    AddAttribute("Text", intValue.ToString(), parameter);
                                    AddAttribute("Value", txtValue[1], parameter);
                                    col2.AddElement(parameter);

                                    parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col3Row" + intValue.ToString(), parameter);
                                    AddAttribute("Text", intValue.ToString(), parameter);
                                    AddAttribute("Value", txtValue[2], parameter);
                                    col3.AddElement(parameter);
                                }

                                tableValue.AddElement(col1);
                                tableValue.AddElement(col2);
                                tableValue.AddElement(col3);

                                table.AddElement(tableValue);

                                pageValue.AddElement(table);
                            }
                            break;
                        //  a pageArea with "table" DYN_INFO_PAGE information and 63 STATISTIK 
                        case "StatisticsPM2":
                            {
                                // StatisticsPM2 reads the same STATISTIK query and numbering as
                                // Statistics, and uses its own dictionary key for the first column
                                // header.
                                SXmlElement table = new SXmlElement("Parameter");
                                AddAttribute("Name", page.Blocks[j].Name + "Table", table);
                                AddAttribute("Text", page.Blocks[j].Label, table);

                                SXmlElement tableValue = new SXmlElement("Table");
                                AddAttribute("Name", page.Blocks[j].Name + "Table", tableValue);
                                AddAttribute("Visible", true.ToString(), tableValue);

                                SXmlElement col1 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col1", col1);
                                AddAttribute("Text", dictionary.Text("6123"), col1);
                                SXmlElement col2 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col2", col2);
                                AddAttribute("Text", dictionary.Text("3516"), col2);
                                SXmlElement col3 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col3", col3);
                                AddAttribute("Text", dictionary.Text("6451"), col3);

                                // One row per STATISTIK element, numbered from the last three
                                // characters of its parent's name.
                                foreach (XmlNode node in dynInfo.SelectNodes("*/STATISTIK"))
                                {
                                    int intValue = Int32.Parse(node.ParentNode.Name.Substring(node.ParentNode.Name.Length - 3));                 //  MEAS LOOP Netz
                                    string strRow = intValue.ToString();
                                    string strValue = node.Attributes.GetNamedItem("valueStr").Value;
                                    string[] part = strValue.Split('/');
                                    string[] txtValue = { "", "---", "---" };

                                    txtValue[0] = node.Attributes.GetNamedItem("label").Value;

                                    if (part.Length == 3)
                                    {
                                        txtValue[1] = part[0];
                                        // As in the Statistics section, the third field goes into
                                        // the third column and the middle field is not used.
                                        txtValue[2] = part[2];
                                    }

                                    // Each cell's Text is the parsed row number, which ties the
                                    // three cells of a row together.
                                    SXmlElement parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col1Row" + intValue.ToString(), parameter);
                                    AddAttribute("Text", intValue.ToString(), parameter);
                                    AddAttribute("Value", txtValue[0], parameter);
                                    col1.AddElement(parameter);

                                    parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col2Row" + intValue.ToString(), parameter);
                                    AddAttribute("Text", intValue.ToString(), parameter);
                                    AddAttribute("Value", txtValue[1], parameter);
                                    col2.AddElement(parameter);

                                    parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col3Row" + intValue.ToString(), parameter);
                                    AddAttribute("Text", intValue.ToString(), parameter);
                                    AddAttribute("Value", txtValue[2], parameter);
                                    col3.AddElement(parameter);
                                }

                                tableValue.AddElement(col1);
                                tableValue.AddElement(col2);
                                tableValue.AddElement(col3);

                                table.AddElement(tableValue);

                                pageValue.AddElement(table);
                            }
                            break;
                        // EventLog and SystemFiles add no parameters here, but their Page element
                        // is still appended with its label and name.
                        case "EventLog":
                        case "SystemFiles":
                            break;
                        case "SignalValue":
                            {


                                // SignalValue looks up a dynInfo child named after the block
                                // itself, not after an item, and produces a single Parameter.
                                XmlElement signalValue = (XmlElement)dynInfo.SelectSingleNode(page.Blocks[j].Name);
                                if (signalValue != null)
                                {
                                    // The raw valueStr is parsed to an integer, so the value is
                                    // shown as a plain whole number rather than as the device's
                                    // formatted text.
                                    int signalStrValue = DtmMethodsBase.IntParse(signalValue.GetAttribute("valueStr"));
                                    // Only a status attribute of exactly "0" lets the value
                                    // through; any other status, or a missing status attribute
                                    // (read as ""), shows "---".
                                    if (signalValue.GetAttribute("status") == "0")
                                    {
                                        // The unit is appended with no separator; for example
                                        // valueStr "42" and unitStr "%" give "42%".
                                        value = signalStrValue.ToString() + signalValue.GetAttribute("unitStr");
                                    }
                                    else
                                    {
                                        value = "---";
                                    }

                                }
                                else
                                {
                                    value = "---";
                                }

                                SXmlElement parameter = new SXmlElement("Parameter");
                                AddAttribute("Name", page.Blocks[j].Name, parameter);
                                AddAttribute("Text", page.Blocks[j].Label, parameter);
                                AddAttribute("Value", value, parameter);
                                pageValue.AddElement(parameter);


                            } break;
                        //  a pageArea with "table" DYN_INFO_PAGE information and 3 modbus protocol counter 
                        // from MODBUS_STATISTIK and SENSOR_STATISTIK
                        case "ModbusStatistics":
                            {
                                // ModbusStatistics always builds exactly three rows from fixed
                                // paths under SB_001/MODBUS_STATISTIK, without reading any page
                                // items.
                                SXmlElement table = new SXmlElement("Parameter");
                                AddAttribute("Name", page.Blocks[j].Name + "Table", table);
                                AddAttribute("Text", page.Blocks[j].Label, table);

                                SXmlElement tableValue = new SXmlElement("Table");
                                AddAttribute("Name", page.Blocks[j].Name + "Table", tableValue);
                                AddAttribute("Visible", true.ToString(), tableValue);

                                // The three column headers are taken from dictionary keys.
                                SXmlElement col1 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col1", col1);
                                AddAttribute("Text", dictionary.Text("jonas_sId_111028_105805"), col1);
                                SXmlElement col2 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col2", col2);
                                AddAttribute("Text", dictionary.Text("Kai_sId_510"), col2);
                                SXmlElement col3 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col3", col3);
                                AddAttribute("Text", dictionary.Text("6451"), col3);

                                //  MODBUS_STATISTIK
                                for (int row = 1; row <= 3; ++row)
                                {
                                    // The first column holds a fixed protocol name set by the row
                                    // switch; the other two default to "---" but are always
                                    // overwritten by the lookups below.
                                    string[] txtValue = { "", "---", "---" };
                                    XmlElement valueEntry;
                                    // The loop runs only with row values 1 to 3, so each of the
                                    // three cases runs once and the default case is never reached.
                                    switch (row)
                                    {
                                        case 1:
                                            txtValue[0] = "Modbus ASCII";

                                            // If a fixed path is missing, SelectSingleNode returns
                                            // null and the attribute access throws, which drops
                                            // the whole block. The same holds if the valueStr
                                            // attribute is absent.
                                            valueEntry = (XmlElement)dynInfo.SelectSingleNode("SB_001/MODBUS_STATISTIK/MODBUS_ASCII_CORRECT");
                                            // The second column takes the counter read from the
                                            // path ending in CORRECT, and the third column takes
                                            // the one ending in FAILED.
                                            txtValue[1] = valueEntry.Attributes.GetNamedItem("valueStr").Value;

                                            valueEntry = (XmlElement)dynInfo.SelectSingleNode("SB_001/MODBUS_STATISTIK/MODBUS_ASCII_FAILED");
                                            txtValue[2] = valueEntry.Attributes.GetNamedItem("valueStr").Value;

                                            break;
                                        case 2:
                                            txtValue[0] = "Modbus RTU";

                                            valueEntry = (XmlElement)dynInfo.SelectSingleNode("SB_001/MODBUS_STATISTIK/MODBUS_RTU_CORRECT");
                                            txtValue[1] = valueEntry.Attributes.GetNamedItem("valueStr").Value;

                                            valueEntry = (XmlElement)dynInfo.SelectSingleNode("SB_001/MODBUS_STATISTIK/MODBUS_RTU_FAILED");
                                            txtValue[2] = valueEntry.Attributes.GetNamedItem("valueStr").Value;

                                            break;
                                        case 3:
                                            txtValue[0] = "Levelmaster";
                                            valueEntry = (XmlElement)dynInfo.SelectSingleNode("SB_001/MODBUS_STATISTIK/LEVELMASTER_CORRECT");
                                            txtValue[1] = valueEntry.Attributes.GetNamedItem("valueStr").Value;

                                            valueEntry = (XmlElement)dynInfo.SelectSingleNode("SB_001/MODBUS_STATISTIK/LEVELMASTER_FAILED");
                                            txtValue[2] = valueEntry.Attributes.GetNamedItem("valueStr").Value;

                                            break;
                                        // With row limited to 1 to 3, the default case does
                                        // nothing.
                                        default: break;
                                    }

                                    // Row numbers come from the loop counter, so the names run
                                    // "Col1Row1" to "Col3Row3", and every cell's Text is the
                                    // protocol name.
                                    SXmlElement parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col1Row" + row.ToString(), parameter);
                                    AddAttribute("Text", txtValue[0], parameter);
                                    AddAttribute("Value", txtValue[0], parameter);
                                    col1.AddElement(parameter);

                                    parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col2Row" + row.ToString(), parameter);
                                    AddAttribute("Text", txtValue[0], parameter);
                                    AddAttribute("Value", txtValue[1], parameter);
                                    col2.AddElement(parameter);

                                    parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col3Row" + row.ToString(), parameter);
                                    AddAttribute("Text", txtValue[0], parameter);
                                    AddAttribute("Value", txtValue[2], parameter);
                                    col3.AddElement(parameter);
                                }

                                tableValue.AddElement(col1);
                                tableValue.AddElement(col2);
                                tableValue.AddElement(col3);

                                table.AddElement(tableValue);

                                pageValue.AddElement(table);
                            }
                            break;
                        case "ModbusSensorStatistics":
                            {
                                // ModbusSensorStatistics yields a two-column table with at most
                                // one row, read from the single SB_001/SENSOR_STATISTIK element.
                                SXmlElement table = new SXmlElement("Parameter");
                                AddAttribute("Name", page.Blocks[j].Name + "Table", table);
                                AddAttribute("Text", page.Blocks[j].Label, table);

                                SXmlElement tableValue = new SXmlElement("Table");
                                AddAttribute("Name", page.Blocks[j].Name + "Table", tableValue);
                                AddAttribute("Visible", true.ToString(), tableValue);

                                // Only two columns are created and attached for this table.
                                SXmlElement col1 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col1", col1);
                                AddAttribute("Text", dictionary.Text("Kai_sId_510"), col1);
                                SXmlElement col2 = new SXmlElement("Column");
                                AddAttribute("Name", page.Blocks[j].Name + "Col2", col2);
                                AddAttribute("Text", dictionary.Text("6451"), col2);

                                // row 

                                int Row = 1;

                                // SENSOR_STATISTIK
                                XmlElement sensorStatistik = (XmlElement)dynInfo.SelectSingleNode("SB_001/SENSOR_STATISTIK");
                                // If SENSOR_STATISTIK is missing, the cast of null succeeds but
                                // reading its Attributes throws, and the block is dropped. A
                                // present element without valueStr instead gives a table with
                                // headers and no rows.
                                XmlNode valueStr = sensorStatistik.Attributes.GetNamedItem("valueStr");
                                if (valueStr != null)
                                {
                                    string strValue = valueStr.Value;
                                    string[] part = strValue.Split('/');
                                    // Both columns default to "---" and are filled only from a
                                    // three-part value.
                                    string[] txtValue = { "---", "---" };

                                    // The first slash field is not used; for example "9/120/4"
                                    // shows 120 and 4.
                                    if (part.Length == 3)
                                    {
                                        txtValue[0] = part[1];
                                        txtValue[1] = part[2];
                                    }

                                    // The single row is named with Row, which is still 1 here;
                                    // each cell's Text repeats its own value.
                                    SXmlElement parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col1Row" + Row.ToString(), parameter);
                                    AddAttribute("Text", txtValue[0], parameter);
                                    AddAttribute("Value", txtValue[0], parameter);
                                    col1.AddElement(parameter);

                                    parameter = new SXmlElement("Parameter");
                                    AddAttribute("Name", page.Blocks[j].Name + "Col2Row" + Row.ToString(), parameter);
                                    AddAttribute("Text", txtValue[1], parameter);
                                    AddAttribute("Value", txtValue[1], parameter);
                                    col2.AddElement(parameter);

                                    Row++;
                                }

                                // Only col1 and col2 are attached, matching the two columns built
                                // above.
                                tableValue.AddElement(col1);
                                tableValue.AddElement(col2);

                                table.AddElement(tableValue);

                                pageValue.AddElement(table);
                            }
                            break;
                        // Unknown content types add no parameters, but their Page is still
                        // appended below.
                        default:
                            break;
                    }
                    // The Page is appended only after its section finished without an exception,
                    // so a block that failed partway leaves nothing in the tree.
                    dataTree.AddElement(pageValue);
                }
                catch (System.Exception e)
                {
                    // The trace names the failing page by label together with the exception
                    // message. Tracing is the only record of the dropped block.
                    Trace.WriteLine("BuildConfigurationMet Error at Page " + page.Blocks[j].Label + ": " + e.Message, "Documentation");
                    // continue moves on to the next block, so one bad block does not stop the
                    // others from being rendered.
                    continue;
                }
            }

            // The closing trace line marks a normal exit, including when some blocks were dropped.
            Trace.WriteLine("- BuildDiagnosticMet", "Documentation");
            // The root holds the Pages that rendered successfully, in block order; it is empty
            // when every block failed or the list had no blocks.
            return dataTree;
        }
    }
}
