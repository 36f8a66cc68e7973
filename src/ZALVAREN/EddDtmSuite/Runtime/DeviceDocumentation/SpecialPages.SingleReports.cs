/*
 * Builds report fragments as SXmlElement trees for single-page printouts: measured-value trends,
 * event overviews, data comparisons and tank linearisation tables. Each Single… method returns a
 * "root" element holding one "Page" that carries Label, PageName and visibility attributes,
 * followed by "Parameter" children. The trend page also stores its image in the shared images list
 * under the fixed name "DtmTrend", so the page and the picture are linked only by that name. The
 * event pages add a View parameter and then pass the page to instance Generate… methods on a new
 * SpecialPages to fill in the rows. The comparison export resets the shared static Id counter and
 * walks nested Headline elements recursively, numbering pages and tables from it.
 */
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.Documentation.Contracts;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages : Documentation
    {
        /// <summary>
        /// Produces a trend page with a Date parameter, an optional FileName parameter and an image
        /// parameter. The image bytes are not put into the XML: they go into the images list, and
        /// the Image element only names them.
        /// </summary>
        public static SXmlElement SingleMeasValues(Image img, string date, string filename, string sMeasValueName)
        {
            SXmlElement root = new SXmlElement("root");
            SXmlElement page = new SXmlElement("Page");
            AddAttribute("Label", sMeasValueName, page);
            AddAttribute("PageName", "DtmTrend", page);
            AddAttribute("GenericPage", "False", page);
            AddAttribute("GuiVisible", "True", page);

            // HEADLINE
            SXmlElement param = new SXmlElement("Parameter");
            AddAttribute("Name", "Date", param);
            AddAttribute("Text", dictionary.Text("29036"), param);
            AddAttribute("Value", date, param);
            AddAttribute("Synchronized", "True", param);
            AddAttribute("Visible", "True", param);
            page.AddElement(param);

            // The file name row is left out only when printingSelection is
            // PrintSelection.DataSystem; every other selection includes it.
            if (printingSelection != PrintSelection.DataSystem)
            {
                //file name
                param = new SXmlElement("Parameter");
                AddAttribute("Name", "FileName", param);
                AddAttribute("Text", dictionary.Text("29953"), param);
                AddAttribute("Value", filename, param);
                AddAttribute("Synchronized", "True", param);
                AddAttribute("Visible", "True", param);
                page.AddElement(param);
            }

            // image
            param = new SXmlElement("Parameter");
            AddAttribute("Name", "DtmTrend", param);
            AddAttribute("Text", "", param);
            AddAttribute("Visible", "True", param);
            AddAttribute("Synchronized", "True", param);
            // This element carries only the name "DtmTrend"; the renderer has to find the bytes in
            // the images entry with the same Name.
            SXmlElement imageElement = new SXmlElement("Image");
            AddAttribute("Name", "DtmTrend", imageElement);
            param.AddElement(imageElement);

            page.AddElement(param);
            root.AddElement(page);

            // images is shared static state and is created on first use, so earlier pages may
            // already have added pictures to it.
            if (images == null)
                images = new List<Picture>();

            var pict = new Picture();
            pict.PictureAsBytes = Fdt1SpecificFunctions.ImageConverter.SerializePicture(img);
            pict.Name = "DtmTrend";
            pict.Text = "DtmTrend.png";

            // Only one "DtmTrend" picture is kept. A picture left by an earlier call is removed,
            // so the newest trend image replaces it instead of creating a duplicate name. Find
            // returns null when there is none.
            Picture exists = images.Find((Picture image) => image.Name == "DtmTrend");

            if (exists != null)
            {
                images.Remove(exists);
            }

            images.Add(pict);

            return root;
        }

        /// <summary>
        /// The page gets a localized label and a View row showing the filter selection.
        /// GenerateEventOverviewP3 then appends the event rows under a headline taken from the
        /// dictionary.
        /// </summary>
        public static SXmlElement SingleEventOverviewP3(EventHistory evh, string selection)
        {
            SXmlElement root = new SXmlElement("root");
            SXmlElement page = new SXmlElement("Page");
            AddAttribute("Label", dictionary.Text("editor1_sId_174"), page);
            AddAttribute("PageName", "EventOverview", page);
            AddAttribute("GenericPage", "False", page);
            AddAttribute("GuiVisible", "True", page);

            // filter selection
            SXmlElement param = new SXmlElement("Parameter");
            AddAttribute("Name", "View", param);
            AddAttribute("Text", dictionary.Text("4608"), param);
            AddAttribute("Value", selection, param);
            AddAttribute("Synchronized", "True", param);
            AddAttribute("Visible", "True", param);
            page.AddElement(param);

            string sHeadline = dictionary.Text("editor1_sId_192");
            // A new instance is needed because the Generate… methods are instance methods. Each
            // call therefore starts from a fresh instance.
            SpecialPages doc = new SpecialPages();
            doc.GenerateEventOverviewP3(evh, sHeadline, page);
            root.AddElement(page);
            return root;
        }

        public static SXmlElement SingleEventOverviewProTrac(EventHistory evh, string selection)
        {
            SXmlElement root = new SXmlElement("root");
            SXmlElement page = new SXmlElement("Page");
            AddAttribute("Label", dictionary.Text("editor1_sId_174"), page);
            AddAttribute("PageName", "EventOverview", page);
            AddAttribute("GenericPage", "False", page);
            AddAttribute("GuiVisible", "True", page);

            // filter selection
            SXmlElement param = new SXmlElement("Parameter");
            AddAttribute("Name", "View", param);
            AddAttribute("Text", dictionary.Text("4608"), param);
            AddAttribute("Value", selection, param);
            AddAttribute("Synchronized", "True", param);
            AddAttribute("Visible", "True", param);
            page.AddElement(param);

            // Unlike the P3 and PlicsMobile2 variants, this variant uses the selection text itself
            // as the headline instead of a dictionary entry.
            string sHead = selection;
            SpecialPages doc = new SpecialPages();
            doc.GenerateEventOverviewProTrac(evh, sHead, page);
            root.AddElement(page);
            return root;
        }

        /// <summary>
        /// Same structure as the other event overviews, but with its own label key and headline
        /// key, and GenerateEventOverviewPlicsMobile2 fills in the rows.
        /// </summary>
        public static SXmlElement SingleEventOverviewPlicsMobile2(EventHistory evh, string selection)
        {
            SXmlElement root = new SXmlElement("root");
            SXmlElement page = new SXmlElement("Page");
            AddAttribute("Label", dictionary.Text("Editor1_sId_160824_090733"), page);
            AddAttribute("PageName", "EventOverview", page);
            AddAttribute("GenericPage", "False", page);
            AddAttribute("GuiVisible", "True", page);

            // filter selection
            SXmlElement param = new SXmlElement("Parameter");
            AddAttribute("Name", "View", param);
            AddAttribute("Text", dictionary.Text("4608"), param);
            AddAttribute("Value", selection, param);
            AddAttribute("Synchronized", "True", param);
            AddAttribute("Visible", "True", param);
            page.AddElement(param);

            string sHead = dictionary.Text("editor2_sId_331");
            SpecialPages doc = new SpecialPages();
            doc.GenerateEventOverviewPlicsMobile2(evh, sHead, page);
            root.AddElement(page);

            return root;
        }

        /// <summary>
        /// Precondition: docCompare.FirstChild must be the element that carries the Headline,
        /// File1Head, File2Head, File1, File2, FilterHead and Filter attributes. If an XML
        /// declaration or a comment comes first, the cast throws.
        /// </summary>
        public static SXmlElement SingleExportDataCompare(XmlDocument docCompare)
        {
            // Resetting the static counter makes each export number its nested pages and tables
            // from 1. Without it, the numbers would continue from the previous export.
            Id = 0;

            SpecialPages doc = new SpecialPages();
            SXmlElement root = new SXmlElement("root");
            SXmlElement comp = new SXmlElement("Page");

            // XmlElement.GetAttribute returns an empty string for a missing attribute, so absent
            // headers produce empty texts rather than errors.
            XmlElement xdoc = (XmlElement)docCompare.FirstChild;
            string sFile1Head = xdoc.GetAttribute("File1Head");
            string sFile2Head = xdoc.GetAttribute("File2Head");

            AddAttribute("Label", xdoc.GetAttribute("Headline"), comp);
            AddAttribute("PageName", "Compare", comp);
            AddAttribute("GenericPage", "False", comp);
            AddAttribute("GuiVisible", "True", comp);


            SXmlElement param = new SXmlElement("Parameter");
            AddAttribute("Name", "File1", param);
            AddAttribute("Text", xdoc.GetAttribute("File1Head"), param);
            AddAttribute("Value", xdoc.GetAttribute("File1"), param);
            AddAttribute("Synchronized", "True", param);
            AddAttribute("Visible", "True", param);
            comp.AddElement(param);

            param = new SXmlElement("Parameter");
            AddAttribute("Name", "File2", param);
            AddAttribute("Text", xdoc.GetAttribute("File2Head"), param);
            AddAttribute("Value", xdoc.GetAttribute("File2"), param);
            AddAttribute("Synchronized", "True", param);
            AddAttribute("Visible", "True", param);
            comp.AddElement(param);

            param = new SXmlElement("Parameter");
            AddAttribute("Name", "Filter", param);
            AddAttribute("Text", xdoc.GetAttribute("FilterHead"), param);
            AddAttribute("Value", xdoc.GetAttribute("Filter"), param);
            AddAttribute("Synchronized", "True", param);
            AddAttribute("Visible", "True", param);
            comp.AddElement(param);

            // SelectNodes("Headline") matches only direct children; deeper Headline elements are
            // reached through the recursion in CreateCompareFromDocument.
            XmlNodeList headline = xdoc.SelectNodes("Headline");
            foreach (XmlElement el in headline)
            {
                comp.AddElement(doc.CreateCompareFromDocument(el, sFile1Head, sFile2Head));
            }

            root.AddElement(comp);
            return root;
        }

        /// <summary>
        /// Turns one Headline element into a sub-page. If it has Parameter children, it adds a
        /// four-column table (parameter name, result, value from file 1, value from file 2), then
        /// one nested page for each child Headline, recursively. Both the page and its table take
        /// numbers from the shared Id. Example: the first top-level headline gets page 1 and table
        /// 2, its child gets 3 and 4, and the next top-level headline gets 5.
        /// </summary>
        protected SXmlElement CreateCompareFromDocument(XmlElement el, string sFile1Head, string sFile2Head)
        {
            XmlNodeList nl;
            XmlNodeList child;

            SXmlElement page = new SXmlElement("Page");
            AddAttribute("PageName", (++Id).ToString(), page);
            AddAttribute("Label", el.GetAttribute("Name"), page);
            AddAttribute("GUIVisible", "True", page);

            nl = el.SelectNodes("Parameter");

            // A headline without Parameter children gets no table and no table number; it only
            // contains its sub-headlines.
            if (nl.Count > 0)
            {
                // The table number is taken after the page number, so page names and table
                // suffixes never collide. Every table, column and cell name below ends with idno,
                // which keeps names unique across the whole export.
                int idno = ++Id;
                SXmlElement param = new SXmlElement("Parameter");
                AddAttribute("Name", "CompTable_" + idno.ToString(), param);
                AddAttribute("Visible", "True", param);
                AddAttribute("Synchronized", "True", param);

                SXmlElement table = new SXmlElement("Table");
                AddAttribute("Name", "Comp_" + idno.ToString(), table);
                AddAttribute("Visible", "True", table);

                SXmlElement column = new SXmlElement("Column");
                AddAttribute("Name", "Par_" + idno.ToString(), column);
                AddAttribute("Text", "", column);

                SXmlElement resCol = new SXmlElement("Column");
                AddAttribute("Name", "Result_" + idno.ToString(), resCol);
                AddAttribute("Text", "", resCol);

                SXmlElement column1 = new SXmlElement("Column");
                AddAttribute("Name", "File1_" + idno.ToString(), column1);
                AddAttribute("Text", sFile1Head, column1);

                SXmlElement column2 = new SXmlElement("Column");
                AddAttribute("Name", "File2_" + idno.ToString(), column2);
                AddAttribute("Text", sFile2Head, column2);

                // j is the 1-based row index and is used both in each cell name and as the cell
                // Text. The four cells of one row therefore share it: for idno 2, row 3 gives
                // Par_2_3, Res_2_3, F1_2_3 and F2_2_3.
                int j = 0;

                foreach (XmlElement cel in nl)
                {
                    j++;

                    SXmlElement par = new SXmlElement("Parameter");
                    AddAttribute("Name", "Par_" + idno.ToString() + "_" + j.ToString(), par);
                    AddAttribute("Text", j.ToString(), par);
                    AddAttribute("Value", cel.GetAttribute("Name"), par);
                    column.AddElement(par);

                    SXmlElement res = new SXmlElement("Parameter");
                    AddAttribute("Name", "Res_" + idno.ToString() + "_" + j.ToString(), res);
                    AddAttribute("Text", j.ToString(), res);
                    AddAttribute("Value", cel.GetAttribute("Result"), res);
                    resCol.AddElement(res);

                    SXmlElement f1 = new SXmlElement("Parameter");
                    AddAttribute("Name", "F1_" + idno.ToString() + "_" + j.ToString(), f1);
                    AddAttribute("Text", j.ToString(), f1);
                    AddAttribute("Value", cel.GetAttribute("Value1"), f1);
                    column1.AddElement(f1);

                    SXmlElement f2 = new SXmlElement("Parameter");
                    AddAttribute("Name", "F2_" + idno.ToString() + "_" + j.ToString(), f2);
                    AddAttribute("Text", j.ToString(), f2);
                    AddAttribute("Value", cel.GetAttribute("Value2"), f2);
                    column2.AddElement(f2);


                }
                // The order in which columns are added sets the table layout: name, result, file 1
                // value, file 2 value.
                table.AddElement(column);
                table.AddElement(resCol);
                table.AddElement(column1);
                table.AddElement(column2);
                param.AddElement(table);
                page.AddElement(param);
            }





            // Sub-headlines are added after the table, so nested pages follow it in the output.
            // Recursion depth follows the nesting depth of the XML.
            child = el.SelectNodes("Headline");

            foreach (XmlElement cel in child)
            {
                page.AddElement(CreateCompareFromDocument(cel, sFile1Head, sFile2Head));
            }

            return page;
        }

        /// <summary>
        /// Wraps the single page from TankDefinition in a root element, passing true, an empty text
        /// and block number 0.
        /// </summary>
        public static SXmlElement SingleTankDefinition(Tank.LinCurveDefinition tank, string sVolUnit, string sVolFormat, double dVolFactor)
        {
            SXmlElement root = new SXmlElement("root");

            SXmlElement page = TankDefinition(tank, sVolUnit, sVolFormat, dVolFactor, true, "", 0);
            root.AddElement(page);

            return root;
        }
        /// <summary>
        /// Returns the TankDefinition page without a root wrapper. It passes an empty unit, format
        /// "0", factor 1 and false, so the unit settings of SingleTankDefinition are not used.
        /// </summary>
        public static SXmlElement LinTabTankDefinition(Tank.LinCurveDefinition tank, int blockNo)
        {
            SXmlElement page = TankDefinition(tank, "", "0", 1, false, "", blockNo);
            return page;
        }
        /// <summary>
        /// Same as the overload above, but passes the caller's text100Percent instead of an empty
        /// string.
        /// </summary>
        public static SXmlElement LinTabTankDefinition(Tank.LinCurveDefinition tank, string  text100Percent, int blockNo)
        {
            SXmlElement page = TankDefinition(tank, "", "0", 1, false, text100Percent, blockNo);
            return page;
        }
    }
}
