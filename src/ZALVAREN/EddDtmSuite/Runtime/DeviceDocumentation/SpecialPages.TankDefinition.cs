/*
 * Builds the documentation for one tank linearisation curve as a tree of SXmlElement pages. A root
 * page holds a FadePart page with the tank picture and the adjustment heights, then pages that
 * describe the tank's shape, and optionally a page with the volume and the linearisation table.
 * Each page and row is an element whose attributes are set through Documentation.AddAttribute, and
 * whose visible texts come from the shared dictionary. The picture goes into the shared static
 * images list under a key that the Image element names. Tank type and cap type each decide which
 * pages and rows appear, so the same enum values are switched on in several places and must be
 * kept in step.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Tank;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        #region Tank
        /// <summary>
        /// Builds the documentation page tree for one tank linearisation curve and returns it as a
        /// single "Page" element. Sub-pages are added in this order: FadePart, then the
        /// shape-specific pages, then the optional table page. A curve that is not a
        /// TankDefinitionBase gets back an empty "Page" with no attributes and no children.
        /// </summary>
        private static SXmlElement TankDefinition(LinCurveDefinition tank, string sVolUnit, string sVolFormat, 
            double dVolFactor, bool bWithLinearizationTable, string text100Percent, int blockNo)
        {
            // AddImage below writes into this shared list, so the list must exist before the first
            // image is registered.
            if (images == null)
                images = new List<ZALVAREN.Documentation.Contracts.Picture>();

            // This element is always returned. When the type check below fails it stays empty, so
            // callers get an element rather than null.
            SXmlElement xmlPage = new SXmlElement("Page");

            // This type test guards everything below. The explicit cast a few lines down cannot
            // fail because it only runs once the test has passed. The later casts to more specific
            // tank, segment and cap classes rely on the enum values instead.
            if (tank is TankDefinitionBase)
            {
                // label titles the root page. label2 titles the FadePart page and is chosen from
                // the tank type just below.
                string label = dictionary.Text("4504");
                TankDefinitionBase tank_null = (TankDefinitionBase)tank;
                // The text fetched here is the fallback for any TankTypes value that the switch
                // does not list. The four listed types overwrite it, so this lookup runs even when
                // its result is replaced.
                string label2 = dictionary.Text("3911");
                // Only the label is picked here. The pages that go with each type are chosen later
                // by a separate if-else chain over the same TankType, so adding a tank type means
                // changing both places.
                switch (tank_null.TankType)
                {

                    case TankDefinitionBase.TankTypes.TankCylSt:
                        label2 = dictionary.Text("101550000");
                        break;
                    case TankDefinitionBase.TankTypes.TankCylLy:
                        label2 = dictionary.Text("3004");
                        break;
                    case TankDefinitionBase.TankTypes.TankSphere:
                        label2 = dictionary.Text("1039");
                        break;
                    // The user-defined type's FadePart label uses the same dictionary key as the
                    // title of the segment page built for that type further down, so both pages
                    // carry the same heading.
                    case TankDefinitionBase.TankTypes.TankUserDef:
                        label2 = dictionary.Text("104950000");
                        break;
                }

                // Every page in this method gets the same four attributes in this order: Label,
                // PageName, GenericPage and GuiVisible. The boolean ToString calls write "False"
                // and "True" with a capital first letter, and that is the form the report
                // receives.
                Documentation.AddAttribute("Label", label, xmlPage);
                // The root page and the user-defined segment page share this PageName. The other
                // sub-pages use their own names: FadePart, CenterPart, TopPart, BottomPart and
                // LinTablePage.
                Documentation.AddAttribute("PageName", "LineraisationAssistent", xmlPage);
                Documentation.AddAttribute("GenericPage", false.ToString(), xmlPage);
                Documentation.AddAttribute("GuiVisible", true.ToString(), xmlPage);

                // One variable is reused for every row. Each row is created fresh, filled and
                // attached before the variable is reassigned, so reassigning it never changes a
                // row that is already on a page.
                SXmlElement xmlRecord;

                // this is a definition of the text 
                // under a dynamic page in the "Linearization assistent"
                SXmlElement xmlPage2 = new SXmlElement("Page");

                // label2 holds the tank-type text chosen by the switch, or the fallback text when
                // the type was not listed.
                Documentation.AddAttribute("Label", label2, xmlPage2);
                Documentation.AddAttribute("PageName", "FadePart", xmlPage2);
                Documentation.AddAttribute("GenericPage", false.ToString(), xmlPage2);
                Documentation.AddAttribute("GuiVisible", true.ToString(), xmlPage2);

                // image manifest
                string key = "TankDefTankPict";
                // The block number keeps image keys apart when several blocks are documented into
                // the same image list. For example, blockNo 2 gives "TankDefTankPict2", while 0 or
                // a negative number leaves the key as "TankDefTankPict". The Parameter name stays
                // fixed, and only the Image name carries the suffix.
                if (blockNo > 0)
                {
                    key += blockNo.ToString();
                }
                // The image is registered under the same key that the Image element references
                // below. If the two keys differ, the report cannot resolve the picture.
                AddImage(key, ZALVAREN.Documentation.Contracts.Enums.PictureType.Tank,
                    tank_null, 0.5);
                // This row has no Text or Value attribute. Its only content is the nested Image
                // element. It is the first row on the FadePart page, so the picture comes before
                // the socket rows and the two heights.
                SXmlElement xmlParameter2 = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "TankDefTankPict", xmlParameter2);
                Documentation.AddAttribute("Visible", true.ToString(), xmlParameter2);
                Documentation.AddAttribute("Synchronized", true.ToString(), xmlParameter2);
                // The Image element points at the registered picture by name, while the enclosing
                // Parameter keeps its fixed name whatever the block number.
                SXmlElement xmlImage = new SXmlElement("Image");
                Documentation.AddAttribute("Name", key, xmlImage);
                xmlParameter2.AddElement(xmlImage);
                // The image is attached to its row first and the row to the page second. Later
                // rows are appended behind it in the order they are created.
                xmlPage2.AddElement(xmlParameter2);

                // Socket rows are written only for inclined horizontal tanks that are
                // TankDefinitionLy with a valid sensor position. The "as" cast yields null for any
                // other type, and the null check then skips both rows.
                if (tank_null.IsHorizontalTankWithInclination)
                {
                    // IsHorizontalTankWithInclination is checked first, so this type test only
                    // runs for inclined horizontal tanks.
                    TankDefinitionLy tank8 = tank_null as TankDefinitionLy;
                    // Both rows depend on HorizontalSensorPositionValid. When it is false, neither
                    // SocketPosition nor PhysicalSocketHeight appears, and the page goes straight
                    // from the picture to H1.
                    if (tank8 != null && tank8.HorizontalSensorPositionValid)
                    {
                        // The socket position row shows the sensor position with the tank's Unit
                        // appended after a single space. For example, 1.5 with unit "m" gives "1.5
                        // m". Unlike the height rows below, the socket rows carry no Visible
                        // attribute.
                        xmlRecord = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", "SocketPosition", xmlRecord);
                        Documentation.AddAttribute("Text", dictionary.Text("Jonas_sId_150901_145126"), xmlRecord);
                        // The "0.###" format drops trailing zeros and rounds to three places, so
                        // 1.23456 is shown as "1.235" and 2.0 as "2".
                        Documentation.AddAttribute("Value", tank8.HorizontalSensorPosition.ToString("0.###") + " " + tank_null.Unit, xmlRecord);
                        xmlPage2.AddElement(xmlRecord);

                        xmlRecord = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", "PhysicalSocketHeight", xmlRecord);
                        Documentation.AddAttribute("Text", dictionary.Text("Jonas_sId_150901_145215"), xmlRecord);

                        double height = LinTabManager.CalculatePhysicalSocketHeight(0.0d, 0.0d, 0.0d);
                        // The shown value is the tank's PhysicalSocketHeight, rounded to three
                        // places with the same unit suffix as the socket position, so both socket
                        // rows read alike, for example "0.75 m".
                        Documentation.AddAttribute("Value", tank8.PhysicalSocketHeight.ToString("0.###") + " " + tank_null.Unit, xmlRecord);
                        xmlPage2.AddElement(xmlRecord);
                    }
                }

                // H1 and H2 are labelled from the same dictionary key and differ only in the
                // second argument passed to Text. Changing that key therefore changes both rows.
                xmlRecord = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "FadeTop", xmlRecord);
                Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_196", "H1"), xmlRecord);
                // Relative adjustment shows the AbglHe values with up to six decimals. Otherwise
                // the grayed values are shown with up to three decimals. H1 and H2 must use the
                // same choice so that both heights come from the same source.
                if (tank_null.IsAdjustmentRelativeLinCurve)
                {
                    // With "0.######", up to six decimals are kept and trailing zeros are dropped,
                    // so 12.3456789 shows as "12.345679" and 4.5 as "4.5".
                    Documentation.AddAttribute("Value",
                                                     tank_null.AbglHe_100.ToString("0.######") + " " + tank_null.Unit,
                                                         xmlRecord);
                }
                else
                {
                    // With "0.###", a value of 0.0004 rounds to "0" and 3.14159 shows as "3.142",
                    // so grayed values below half a thousandth are displayed as zero.
                    Documentation.AddAttribute("Value",
                                                     tank_null.AbglHeGrayed_100.ToString("0.###") + " " + tank_null.Unit,
                                                         xmlRecord);
                }
                // Both height rows set Visible after Value and are always written, whatever the
                // tank type.
                Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                xmlPage2.AddElement(xmlRecord);

                // The bottom height row mirrors the top one and is appended after it, so H1 always
                // comes before H2 on the page.
                xmlRecord = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "FadeBottom", xmlRecord);
                Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_196", "H2"), xmlRecord);
                // This must use the same condition as the H1 block above, so that H2 matches H1 in
                // source and precision.
                if (tank_null.IsAdjustmentRelativeLinCurve)
                {
                    // This uses the same six-decimal format as H1, so 0.25 shows as "0.25" and
                    // 1.0000004 as "1".
                    Documentation.AddAttribute("Value",
                                                     tank_null.AbglHe_0.ToString("0.######") + " " + tank_null.Unit,
                                                         xmlRecord);
                }
                else
                {
                    // This uses the same three-decimal format as H1, so 2.1 shows as "2.1" and 7.0
                    // as "7".
                    Documentation.AddAttribute("Value",
                                                     tank_null.AbglHeGrayed_0.ToString("0.###") + " " + tank_null.Unit,
                                                         xmlRecord);
                }
                Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                // FadePart is complete here. It is attached before any shape page, which makes it
                // always the first sub-page.
                xmlPage2.AddElement(xmlRecord);

                // end of defintion of dynamic page
                xmlPage.AddElement(xmlPage2);

                // The shape pages are appended after FadePart, so in the report they always follow
                // the adjustment heights. Tank types not listed here get no shape page.
                if (tank_null.TankType == TankDefinitionBase.TankTypes.TankUserDef)
                {
                    // The explicit cast relies on TankType Segment always belonging to a
                    // TankDefinitionSegment. Any other object throws InvalidCastException.
                    TankDefinitionSegment tank5 = (TankDefinitionSegment)tank_null;

                    // Only the user-defined tank type gets this segment page. Its title reuses the
                    // FadePart label key for the same type, and its PageName matches the root
                    // page.
                    SXmlElement xmlPage3 = new SXmlElement("Page");

                    Documentation.AddAttribute("Label", dictionary.Text("104950000"), xmlPage3);
                    Documentation.AddAttribute("PageName", "LineraisationAssistent", xmlPage3);
                    Documentation.AddAttribute("GenericPage", false.ToString(), xmlPage3);
                    Documentation.AddAttribute("GuiVisible", true.ToString(), xmlPage3);

                    // The Unit row comes first and shows the bare unit string with no number.
                    // Every segment row that follows shows plain numbers and leaves the unit to
                    // this row.
                    xmlRecord = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "Unit", xmlRecord);
                    Documentation.AddAttribute("Text", dictionary.Text("2604"), xmlRecord);
                    Documentation.AddAttribute("Value", tank_null.Unit, xmlRecord);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                    xmlPage3.AddElement(xmlRecord);

                    // Each segment becomes one row named "SegBox" plus its index, whatever its
                    // shape. A shape not handled below leaves the text empty, and the value then
                    // holds only the height.
                    for (int i = 0; i < tank5.Items.Count; i++)
                    {
                        // Items is read by index up to its Count. With no segments the loop body
                        // never runs, and the page holds only the Unit row.
                        TankSegment segment = tank5.Items[i];
                        // text starts empty, so an unhandled shape still produces a row with an
                        // empty Text attribute rather than a missing one.
                        string text = "";
                        // Values are joined with three spaces and formatted "0.####". For example,
                        // a height of 1.5 and widths of 2 and 3 give "H = 1.5   A = 2   B = 3".
                        string value = "H = " + segment.Height.ToString("0.####") + "   ";
                        // The Shape value alone selects the branch. The actual class of the
                        // segment is checked only by the cast inside each case.
                        switch (segment.Shape)
                        {
                            case TankSegment.TankSegmentType.box:
                                {
                                    // Each cast assumes that the Shape value matches the concrete
                                    // segment class. A mismatch throws InvalidCastException.
                                    TankSegmentBox box = (TankSegmentBox)segment;
                                    text = dictionary.Text("jonas_sId_66");
                                    // A box adds its two widths, so height 1 with XWidth 0.5 and
                                    // YWidth 0.25 gives "H = 1   A = 0.5   B = 0.25".
                                    value = value + "A = " + box.XWidth.ToString("0.####") + "   B = " + box.YWidth.ToString("0.####");
                                }
                                break;

                            case TankSegment.TankSegmentType.pyramid:
                                {
                                    // A pyramid lists the top widths A1 and B1 before the bottom
                                    // widths A2 and B2, with the same three-space separator.
                                    TankSegmentPyramid pyramid = (TankSegmentPyramid)segment;
                                    text = dictionary.Text("jonas_sId_69");
                                    // For example, height 2, a top of 1 by 1 and a bottom of 3 by
                                    // 2 give "H = 2   A1 = 1   B1 = 1   A2 = 3   B2 = 2".
                                    value = value + "A1 = " + pyramid.XWidthTop.ToString("0.####") + "   B1 = " + pyramid.YWidthTop.ToString("0.####") +
                                                "   A2 = " + pyramid.XWidthBottom.ToString("0.####") + "   B2 = " + pyramid.YWidthBottom.ToString("0.####");
                                }
                                break;

                            case TankSegment.TankSegmentType.cylinder:
                                {
                                    // A cylinder adds a single diameter, so height 4 and diameter
                                    // 1.25 give "H = 4   D = 1.25".
                                    TankSegmentCylinder cylinder = (TankSegmentCylinder)segment;
                                    text = dictionary.Text("jonas_sId_68");
                                    value = value + "D = " + cylinder.Diameter.ToString("0.####");
                                }
                                break;

                            case TankSegment.TankSegmentType.cone:
                                {
                                    // A cone lists DiameterTop as D1 and DiameterBottom as D2. For
                                    // example, 1 and 0.5 after a height of 2 give "H = 2   D1 = 1
                                    // D2 = 0.5".
                                    TankSegmentCone cone = (TankSegmentCone)segment;
                                    // The cone text uses the same dictionary key as the cone cap
                                    // form text on the cap pages.
                                    text = dictionary.Text("jonas_sId_67");
                                    value = value + "D1 = " + cone.DiameterTop.ToString("0.####") + "   D2 = " + cone.DiameterBottom.ToString("0.####");
                                }
                                break;
                        }
                        // The row name carries the 0-based loop index, so the first segment is
                        // "SegBox0" and the third is "SegBox2". The rows therefore keep the order
                        // of Items.
                        xmlRecord = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", "SegBox" + i.ToString(), xmlRecord);
                        Documentation.AddAttribute("Text", text, xmlRecord);
                        Documentation.AddAttribute("Value", value, xmlRecord);
                        Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                        xmlPage3.AddElement(xmlRecord);
                    }

                    // The segment page is attached once, after the loop has added all of its rows.
                    xmlPage.AddElement(xmlPage3);
                }
                else if (tank_null.TankType == TankDefinitionBase.TankTypes.TankSphere)
                {
                    // A sphere gets a single page with one diameter row and no cap pages.
                    SXmlElement xmlPage4 = new SXmlElement("Page");

                    Documentation.AddAttribute("Label", dictionary.Text("jonas_sId_74"), xmlPage4);
                    Documentation.AddAttribute("PageName", "LineraisationAssistent", xmlPage4);
                    Documentation.AddAttribute("GenericPage", false.ToString(), xmlPage4);
                    Documentation.AddAttribute("GuiVisible", true.ToString(), xmlPage4);

                    // The diameter label is the dictionary text with " (D)" appended, matching the
                    // centre diameter rows of the cylinder branches.
                    xmlRecord = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "Diameter", xmlRecord);
                    Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_81") + " (D)", xmlRecord);
                    // The diameter is read through a cast that relies on TankType Sphere always
                    // being a TankDefinitionSphere.
                    Documentation.AddAttribute("Value", ((TankDefinitionSphere)tank_null).InnerDia.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                    xmlPage4.AddElement(xmlRecord);

                    xmlPage.AddElement(xmlPage4);
                }
                else if (tank_null.TankType == TankDefinitionBase.TankTypes.TankCylLy)
                {
                    // The explicit cast relies on TankType Ly always belonging to a
                    // TankDefinitionLy.
                    TankDefinitionLy tank6 = (TankDefinitionLy)tank_null;

                    // The Ly branch builds three pages in the order CenterPart, TopPart,
                    // BottomPart. The St branch further down builds TopPart first and CenterPart
                    // second.
                    SXmlElement xmlPage5 = new SXmlElement("Page");
                    Documentation.AddAttribute("Label", dictionary.Text("marek_sId_121114_160359"), xmlPage5);
                    Documentation.AddAttribute("PageName", "CenterPart", xmlPage5);
                    Documentation.AddAttribute("GenericPage", false.ToString(), xmlPage5);
                    Documentation.AddAttribute("GuiVisible", true.ToString(), xmlPage5);

                    xmlRecord = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "CentralDiameter", xmlRecord);
                    Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_81") + " (D)", xmlRecord);
                    // Diameter and length use six-decimal formatting, so 2.5 shows as "2.5" and
                    // 3.1234567 as "3.123457".
                    Documentation.AddAttribute("Value", tank6.InnerDia.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                    xmlPage5.AddElement(xmlRecord);

                    xmlRecord = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "CentralLength", xmlRecord);
                    // The row named CentralLength takes its number from CentralHeight.
                    Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_83") + " (L)", xmlRecord);
                    Documentation.AddAttribute("Value", tank6.CentralHeight.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                    xmlPage5.AddElement(xmlRecord);

                    xmlRecord = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "CentralAngle", xmlRecord);
                    // The angle row appears only in this branch. The St centre page has only a
                    // diameter row and a length row.
                    Documentation.AddAttribute("Text", dictionary.Text("101350000") + " (a)", xmlRecord);
                    // Unlike the other values, the angle uses default double formatting, so it is
                    // not rounded and follows the current culture.
                    Documentation.AddAttribute("Value", tank6.Angle.ToString() + " °", xmlRecord);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                    xmlPage5.AddElement(xmlRecord);

                    // CenterPart is attached before the cap pages are built, which sets its place
                    // in the report.
                    xmlPage.AddElement(xmlPage5);

                    // The top cap page starts with a form row whose text comes from the cap type.
                    // Dimension rows chosen by a second switch on the same cap type follow it.
                    SXmlElement xmlPage6 = new SXmlElement("Page");
                    Documentation.AddAttribute("Label", dictionary.Text("jonas_sId_75"), xmlPage6);
                    Documentation.AddAttribute("PageName", "TopPart", xmlPage6);
                    Documentation.AddAttribute("GenericPage", false.ToString(), xmlPage6);
                    Documentation.AddAttribute("GuiVisible", true.ToString(), xmlPage6);

                    xmlRecord = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "TopForm", xmlRecord);
                    Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_80"), xmlRecord);

                    // capFormText is declared here and reused for the bottom cap, where it is
                    // reset before that cap's switch.
                    string capFormText = "";
                    // Cap types not listed here leave the form text empty. The row is still
                    // written.
                    switch (tank6.top.Bodentyp)
                    {
                        case TankEnd.CapType.Dkloepper:
                            capFormText = dictionary.Text("jonas_sId_70");
                            break;
                        case TankEnd.CapType.Dkorb:
                            capFormText = dictionary.Text("jonas_sId_71");
                            break;
                        case TankEnd.CapType.D6608:
                            capFormText = dictionary.Text("jonas_sId_72");
                            break;
                        case TankEnd.CapType.Dkugel:
                            capFormText = dictionary.Text("102050000");
                            break;
                        case TankEnd.CapType.Dflach:
                            capFormText = dictionary.Text("106550000");
                            break;
                        case TankEnd.CapType.Dkegel:
                            capFormText = dictionary.Text("jonas_sId_67");
                            break;
                        case TankEnd.CapType.DSchraeg:
                            capFormText = dictionary.Text("tobias_sId_243");
                            break;
                    }
                    Documentation.AddAttribute("Value", capFormText, xmlRecord);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                    xmlPage6.AddElement(xmlRecord);

                    // For this tank type, only rounded and flat caps add dimension rows. Cone and
                    // Chord caps show the form only, and an open cap adds nothing.
                    switch (tank6.top.Bodentyp)
                    {
                        // The three rounded cap types share one case body through fall-through, so
                        // each yields TopThick followed by TopLength.
                        case TankEnd.CapType.Dkloepper:
                        case TankEnd.CapType.Dkorb:
                        case TankEnd.CapType.D6608:
                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "TopThick", xmlRecord);
                            Documentation.AddAttribute("Text", dictionary.Text("101250000"), xmlRecord);
                            // Half-sphere, ellipsoid and toric caps are cast to TankEndRounded. If
                            // the cap object is of another class, an InvalidCastException is
                            // thrown.
                            Documentation.AddAttribute("Value", ((TankEndRounded)tank6.top).WallThk.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage6.AddElement(xmlRecord);

                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "TopLength", xmlRecord);
                            Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_92") + " (h1)", xmlRecord);
                            // H1 is read through a second cast of the same cap object. If this
                            // cast threw, the TopThick row would already be on the page.
                            Documentation.AddAttribute("Value", ((TankEndRounded)tank6.top).H1.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage6.AddElement(xmlRecord);
                            break;

                        // This cap type yields only one row, and that row needs no cast.
                        case TankEnd.CapType.Dkugel:
                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "TopHeight", xmlRecord);
                            // The flat cap thickness is labelled "D" and taken from the cap's
                            // Height.
                            Documentation.AddAttribute("Text", "D", xmlRecord);
                            Documentation.AddAttribute("Value", tank6.top.Height.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage6.AddElement(xmlRecord);
                            break;

                        // This case, and any cap type not listed, leaves TopPart with just its
                        // form row.
                        case TankEnd.CapType.Dflach:
                            // Nothing to do
                            break;
                    }

                    // TopPart is attached to the root page before BottomPart is started.
                    xmlPage.AddElement(xmlPage6);

                    // BottomPart follows the same two-switch layout as TopPart, reading
                    // tank6.bottom instead of tank6.top.
                    SXmlElement xmlPage7 = new SXmlElement("Page");
                    Documentation.AddAttribute("Label", dictionary.Text("jonas_sId_76"), xmlPage7);
                    Documentation.AddAttribute("PageName", "BottomPart", xmlPage7);
                    Documentation.AddAttribute("GenericPage", false.ToString(), xmlPage7);
                    Documentation.AddAttribute("GuiVisible", true.ToString(), xmlPage7);

                    xmlRecord = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "BottomForm", xmlRecord);
                    Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_80"), xmlRecord);
                    // Resetting here keeps the top cap's text off the bottom form row when the
                    // bottom cap type is one the switch does not list.
                    capFormText = "";
                    // Cap types not listed here leave the form text empty. The row is still
                    // written.
                    switch (tank6.bottom.Bodentyp)
                    {
                        case TankEnd.CapType.Dkloepper:
                            capFormText = dictionary.Text("jonas_sId_70");
                            break;
                        case TankEnd.CapType.Dkorb:
                            capFormText = dictionary.Text("jonas_sId_71");
                            break;
                        case TankEnd.CapType.D6608:
                            capFormText = dictionary.Text("jonas_sId_72");
                            break;
                        case TankEnd.CapType.Dkugel:
                            capFormText = dictionary.Text("102050000");
                            break;
                        case TankEnd.CapType.Dflach:
                            capFormText = dictionary.Text("106550000");
                            break;
                        case TankEnd.CapType.Dkegel:
                            capFormText = dictionary.Text("jonas_sId_67");
                            break;
                        case TankEnd.CapType.DSchraeg:
                            capFormText = dictionary.Text("tobias_sId_243");
                            break;
                    }
                    Documentation.AddAttribute("Value", capFormText, xmlRecord);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                    xmlPage7.AddElement(xmlRecord);

                    // Same rule as for the top cap: only rounded and flat caps add dimension rows
                    // on this page.
                    switch (tank6.bottom.Bodentyp)
                    {
                        case TankEnd.CapType.Dkloepper:
                        case TankEnd.CapType.Dkorb:
                        case TankEnd.CapType.D6608:
                            // The row names change from the Top prefix to the Bottom prefix, so
                            // BottomThick and BottomLength stay distinct from TopThick and
                            // TopLength.
                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "BottomThick", xmlRecord);
                            Documentation.AddAttribute("Text", dictionary.Text("101250000"), xmlRecord);
                            // As on the top page, this cast assumes a rounded cap class for these
                            // three cap types.
                            Documentation.AddAttribute("Value", ((TankEndRounded)tank6.bottom).WallThk.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage7.AddElement(xmlRecord);

                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "BottomLength", xmlRecord);
                            Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_92") + " (h1)", xmlRecord);
                            Documentation.AddAttribute("Value", ((TankEndRounded)tank6.bottom).H1.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage7.AddElement(xmlRecord);
                            break;

                        // This is the same single row as on the top page, named BottomHeight.
                        case TankEnd.CapType.Dkugel:
                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "BottomHeight", xmlRecord);
                            Documentation.AddAttribute("Text", "D", xmlRecord);
                            Documentation.AddAttribute("Value", tank6.bottom.Height.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage7.AddElement(xmlRecord);
                            break;

                        case TankEnd.CapType.Dflach:
                            // Nothing to do
                            break;
                    }

                    // This is the last page of the Ly branch. The table page, when requested,
                    // follows it.
                    xmlPage.AddElement(xmlPage7);
                }
                else if (tank_null.TankType == TankDefinitionBase.TankTypes.TankCylSt)
                {
                    // The explicit cast relies on TankType H always belonging to a
                    // TankDefinitionSt.
                    TankDefinitionSt tank7 = (TankDefinitionSt)tank_null;

                    // The St branch opens with TopPart, so for this tank type the top cap is
                    // described before the centre part.
                    SXmlElement xmlPage8 = new SXmlElement("Page");
                    Documentation.AddAttribute("Label", dictionary.Text("jonas_sId_75"), xmlPage8);
                    Documentation.AddAttribute("PageName", "TopPart", xmlPage8);
                    Documentation.AddAttribute("GenericPage", false.ToString(), xmlPage8);
                    Documentation.AddAttribute("GuiVisible", true.ToString(), xmlPage8);

                    xmlRecord = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "TopForm", xmlRecord);
                    Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_80"), xmlRecord);

                    // This capFormText is separate from the one in the Ly branch, because each
                    // branch declares its own in its own block.
                    string capFormText = "";
                    // This is the same mapping as in the Ly branch, applied to the St tank's top
                    // cap.
                    switch (tank7.top.Bodentyp)
                    {
                        case TankEnd.CapType.Dkloepper:
                            capFormText = dictionary.Text("jonas_sId_70");
                            break;
                        case TankEnd.CapType.Dkorb:
                            capFormText = dictionary.Text("jonas_sId_71");
                            break;
                        case TankEnd.CapType.D6608:
                            capFormText = dictionary.Text("jonas_sId_72");
                            break;
                        case TankEnd.CapType.Dkugel:
                            capFormText = dictionary.Text("102050000");
                            break;
                        case TankEnd.CapType.Dflach:
                            capFormText = dictionary.Text("106550000");
                            break;
                        case TankEnd.CapType.Dkegel:
                            capFormText = dictionary.Text("jonas_sId_67");
                            break;
                        case TankEnd.CapType.DSchraeg:
                            capFormText = dictionary.Text("tobias_sId_243");
                            break;
                    }
                    Documentation.AddAttribute("Value", capFormText, xmlRecord);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                    xmlPage8.AddElement(xmlRecord);

                    // For this tank type, a cone top also lists its end diameter and height,
                    // whereas a chord top lists nothing beyond its form.
                    switch (tank7.top.Bodentyp)
                    {
                        // Fall-through works as in the Ly branch: a rounded cap gives a thickness
                        // row and then an h1 row.
                        case TankEnd.CapType.Dkloepper:
                        case TankEnd.CapType.Dkorb:
                        case TankEnd.CapType.D6608:
                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "TopThick", xmlRecord);
                            Documentation.AddAttribute("Text", dictionary.Text("101250000"), xmlRecord);
                            Documentation.AddAttribute("Value", ((TankEndRounded)tank7.top).WallThk.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage8.AddElement(xmlRecord);

                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "TopLength", xmlRecord);
                            Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_92") + " (h1)", xmlRecord);
                            Documentation.AddAttribute("Value", ((TankEndRounded)tank7.top).H1.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage8.AddElement(xmlRecord);
                            break;

                        case TankEnd.CapType.Dkugel:
                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "TopHeight", xmlRecord);
                            Documentation.AddAttribute("Text", "D", xmlRecord);
                            Documentation.AddAttribute("Value", tank7.top.Height.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage8.AddElement(xmlRecord);
                            break;

                        // A cone top puts TopDia and then TopHeight on the page. TopHeight reuses
                        // the row name from the case above, but only one case runs per cap.
                        case TankEnd.CapType.Dkegel:
                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "TopDia", xmlRecord);
                            Documentation.AddAttribute("Text", "D", xmlRecord);
                            // The cone cap is cast to TankEndCone to read EndDia, which relies on
                            // the Cone cap type always being that class.
                            Documentation.AddAttribute("Value", ((TankEndCone)tank7.top).EndDia.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage8.AddElement(xmlRecord);

                            // The height row labelled "L" reads Height from the base class, so
                            // only the diameter row above needs the cone cast.
                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "TopHeight", xmlRecord);
                            Documentation.AddAttribute("Text", "L", xmlRecord);
                            Documentation.AddAttribute("Value", tank7.top.Height.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage8.AddElement(xmlRecord);
                            break;

                        case TankEnd.CapType.Dflach:
                            // Nothing to do
                            break;
                    }

                    xmlPage.AddElement(xmlPage8);

                    // The St centre page carries only diameter and length, with no angle row.
                    SXmlElement xmlPage9 = new SXmlElement("Page");
                    Documentation.AddAttribute("Label", dictionary.Text("jonas_sId_73"), xmlPage9);
                    Documentation.AddAttribute("PageName", "CenterPart", xmlPage9);
                    Documentation.AddAttribute("GenericPage", false.ToString(), xmlPage9);
                    Documentation.AddAttribute("GuiVisible", true.ToString(), xmlPage9);

                    xmlRecord = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "CentralDiameter", xmlRecord);
                    Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_81") + " (D)", xmlRecord);
                    // The same six-decimal format and unit suffix are used as in the Ly centre
                    // page.
                    Documentation.AddAttribute("Value", tank7.InnerDia.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                    xmlPage9.AddElement(xmlRecord);

                    xmlRecord = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "CentralLength", xmlRecord);
                    Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_83") + " (L)", xmlRecord);
                    Documentation.AddAttribute("Value", tank7.CentralHeight.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                    xmlPage9.AddElement(xmlRecord);

                    xmlPage.AddElement(xmlPage9);


                    // BottomPart for St is built after CenterPart, so the top and bottom cap pages
                    // come before and after the centre part.
                    SXmlElement xmlPage10 = new SXmlElement("Page");
                    Documentation.AddAttribute("Label", dictionary.Text("jonas_sId_76"), xmlPage10);
                    Documentation.AddAttribute("PageName", "BottomPart", xmlPage10);
                    Documentation.AddAttribute("GenericPage", false.ToString(), xmlPage10);
                    Documentation.AddAttribute("GuiVisible", true.ToString(), xmlPage10);

                    xmlRecord = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "BottomForm", xmlRecord);
                    Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_80"), xmlRecord);
                    // The reset has the same purpose as in the Ly branch: an unlisted bottom cap
                    // type cannot show the top cap's text.
                    capFormText = "";
                    // Cap types not listed here leave the form text empty. The row is still
                    // written.
                    switch (tank7.bottom.Bodentyp)
                    {
                        case TankEnd.CapType.Dkloepper:
                            capFormText = dictionary.Text("jonas_sId_70");
                            break;
                        case TankEnd.CapType.Dkorb:
                            capFormText = dictionary.Text("jonas_sId_71");
                            break;
                        case TankEnd.CapType.D6608:
                            capFormText = dictionary.Text("jonas_sId_72");
                            break;
                        case TankEnd.CapType.Dkugel:
                            capFormText = dictionary.Text("102050000");
                            break;
                        case TankEnd.CapType.Dflach:
                            capFormText = dictionary.Text("106550000");
                            break;
                        case TankEnd.CapType.Dkegel:
                            capFormText = dictionary.Text("jonas_sId_67");
                            break;
                        case TankEnd.CapType.DSchraeg:
                            capFormText = dictionary.Text("tobias_sId_243");
                            break;
                    }
                    Documentation.AddAttribute("Value", capFormText, xmlRecord);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                    xmlPage10.AddElement(xmlRecord);

                    // The bottom cap also handles Chord, giving a height row labelled "L". The top
                    // cap switch has no such case.
                    switch (tank7.bottom.Bodentyp)
                    {
                        // These are the same rounded-cap rows as on the top page, with Bottom
                        // names.
                        case TankEnd.CapType.Dkloepper:
                        case TankEnd.CapType.Dkorb:
                        case TankEnd.CapType.D6608:
                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "BottomThick", xmlRecord);
                            Documentation.AddAttribute("Text", dictionary.Text("101250000"), xmlRecord);
                            Documentation.AddAttribute("Value", ((TankEndRounded)tank7.bottom).WallThk.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage10.AddElement(xmlRecord);

                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "BottomLength", xmlRecord);
                            Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_92") + " (h1)", xmlRecord);
                            Documentation.AddAttribute("Value", ((TankEndRounded)tank7.bottom).H1.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage10.AddElement(xmlRecord);
                            break;

                        // This case gives a single row labelled "D", taken from the cap's Height.
                        case TankEnd.CapType.Dkugel:
                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "BottomHeight", xmlRecord);
                            Documentation.AddAttribute("Text", "D", xmlRecord);
                            Documentation.AddAttribute("Value", tank7.bottom.Height.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage10.AddElement(xmlRecord);
                            break;

                        // A chord bottom reports only its Height, taken from the TankEnd base
                        // class, so no cast is needed.
                        case TankEnd.CapType.DSchraeg:
                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "BottomHeight", xmlRecord);
                            Documentation.AddAttribute("Text", "L", xmlRecord);
                            Documentation.AddAttribute("Value", tank7.bottom.Height.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage10.AddElement(xmlRecord);
                            break;

                        // A cone bottom gives BottomDia from EndDia and then BottomHeight labelled
                        // "L". A cone bottom and a chord bottom therefore both produce a
                        // BottomHeight row labelled "L".
                        case TankEnd.CapType.Dkegel:
                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "BottomDia", xmlRecord);
                            Documentation.AddAttribute("Text", "D", xmlRecord);
                            // The cast to TankEndCone is the only cast in this case.
                            Documentation.AddAttribute("Value", ((TankEndCone)tank7.bottom).EndDia.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage10.AddElement(xmlRecord);

                            xmlRecord = new SXmlElement("Parameter");
                            Documentation.AddAttribute("Name", "BottomHeight", xmlRecord);
                            Documentation.AddAttribute("Text", "L", xmlRecord);
                            Documentation.AddAttribute("Value", tank7.bottom.Height.ToString("0.######") + " " + tank_null.Unit, xmlRecord);
                            Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                            xmlPage10.AddElement(xmlRecord);
                            break;

                        case TankEnd.CapType.Dflach:
                            // Nothing to do
                            break;
                    }

                    // This is the last shape page for St.
                    xmlPage.AddElement(xmlPage10);
                }
                // The table page is added last, after all the shape pages.
                if (bWithLinearizationTable)
                {
                    // The table page is the same for every tank type. It is added after whichever
                    // shape pages were built, or directly after FadePart for types that get none.
                    SXmlElement xmlPage11 = new SXmlElement("Page");
                    Documentation.AddAttribute("Label", dictionary.Text("4204"), xmlPage11);
                    Documentation.AddAttribute("PageName", "LinTablePage", xmlPage11);
                    Documentation.AddAttribute("GenericPage", false.ToString(), xmlPage11);
                    Documentation.AddAttribute("GuiVisible", true.ToString(), xmlPage11);

                    xmlRecord = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "LinVolumn", xmlRecord);
                    // The volume value uses the caller's sVolFormat and sVolUnit, while the shape
                    // rows use fixed formats and the tank's Unit.
                    Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_84"), xmlRecord);
                    // The usable volume is (Vol_100 - Vol_0) × dVolFactor, formatted with
                    // sVolFormat. For example, 10 and 2 with a factor of 1000 give 8000.
                    Documentation.AddAttribute("Value", ((((tank_null.Vol_100) - (tank_null.Vol_0)) * (dVolFactor)).ToString(sVolFormat) + " " + sVolUnit), xmlRecord);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                    xmlPage11.AddElement(xmlRecord);

                    // This parameter carries only Visible and Synchronized, with no Text, Value or
                    // children.
                    xmlRecord = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "TankDefLinearization", xmlRecord);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                    Documentation.AddAttribute("Synchronized", true.ToString(), xmlRecord);
                    xmlPage11.AddElement(xmlRecord);

                    // LinTable stays detached until the finished table is nested into it after the
                    // loop.
                    xmlRecord = new SXmlElement("Parameter");
                    Documentation.AddAttribute("Name", "LinTable", xmlRecord);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlRecord);
                    Documentation.AddAttribute("Synchronized", true.ToString(), xmlRecord);


                    // The table holds one Column element per column, and each column holds one
                    // Parameter per table point, so the data are stored column by column rather
                    // than row by row.
                    SXmlElement xmlTable = new SXmlElement("Table");
                    Documentation.AddAttribute("Name", "LinTableArray", xmlTable);
                    Documentation.AddAttribute("Visible", true.ToString(), xmlTable);
                    // The column headers come from the dictionary. The percent columns append
                    // fixed unit hints, and the volume column appends sVolUnit in brackets, so "L"
                    // gives a header ending in " [L]".
                    SXmlElement xmlColumn = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "LinTableId", xmlColumn);
                    Documentation.AddAttribute("Text", dictionary.Text("15"), xmlColumn);
                    SXmlElement xmlColumn2 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "LinTablePercent", xmlColumn2);
                    Documentation.AddAttribute("Text", dictionary.Text("4331") + " [%]", xmlColumn2);
                    SXmlElement xmlColumn3 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "LinTableLinPercent", xmlColumn3);
                    Documentation.AddAttribute("Text", dictionary.Text("3114") + " [Lin %]", xmlColumn3);
                    SXmlElement xmlColumn4 = new SXmlElement("Column");
                    Documentation.AddAttribute("Name", "LinTableVol", xmlColumn4);
                    Documentation.AddAttribute("Text", dictionary.Text("2610") + " [" + sVolUnit + "]", xmlColumn4);

                    // Np sets the row count. Xp and Yp must each hold at least Np entries, or
                    // indexing throws. With Np equal to 0, the columns are added empty.
                    for (int i = 0; i < tank_null.Np; i++)
                    {
                        // Each pass adds one cell to each of the four columns. Every cell name
                        // ends in "_" plus the index, such as "LinTableVol_0", so the cells of one
                        // row share a suffix.
                        SXmlElement xmlRecord2 = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", "LinTableId_" + i.ToString(), xmlRecord2);
                        // The displayed row number starts at 1, while the parameter names keep the
                        // 0-based index.
                        Documentation.AddAttribute("Value", (i + 1).ToString(), xmlRecord2);
                        xmlColumn.AddElement(xmlRecord2);

                        xmlRecord2 = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", "LinTablePercent_" + i.ToString(), xmlRecord2);
                        // "{0:0.000}" always shows three decimals and uses the current culture's
                        // separator. For example, 12.5 becomes "12.500".
                        Documentation.AddAttribute("Value", string.Format("{0:0.000}", (tank_null.Xp[i])), xmlRecord2);
                        xmlColumn2.AddElement(xmlRecord2);

                        xmlRecord2 = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", "LinTableLinPercent_" + i.ToString(), xmlRecord2);
                        // The second percentage uses the same fixed three-decimal format and takes
                        // its value from Yp at the same index.
                        Documentation.AddAttribute("Value", string.Format("{0:0.000}", (tank_null.Yp[i])), xmlRecord2);
                        xmlColumn3.AddElement(xmlRecord2);

                        // Unlike the LinVolumn row, the volume cells carry no unit text. The unit
                        // appears once, in the column header.
                        xmlRecord2 = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", "LinTableVol_" + i.ToString(), xmlRecord2);
                        // The point volume is (Vol_100 × Yp / 100 + Vol_0) × dVolFactor. For
                        // example, Vol_100 10, Yp 50, Vol_0 2 and a factor of 1 give 7.
                        Documentation.AddAttribute("Value", ((((((tank_null.Vol_100 * tank_null.Yp[i])) / (100d)) + tank_null.Vol_0)) * (dVolFactor)).ToString(sVolFormat), xmlRecord2);
                        xmlColumn4.AddElement(xmlRecord2);
                    }
                    // The first three columns are always attached, in a fixed order: row number,
                    // percentage, then linearised percentage.
                    xmlTable.AddElement(xmlColumn);
                    xmlTable.AddElement(xmlColumn2);
                    xmlTable.AddElement(xmlColumn3);
                    // The volume column is attached only when a volume unit is given. Its cells
                    // are still built for every row.
                    if (sVolUnit != "")
                        xmlTable.AddElement(xmlColumn4);
                    // The table is attached only after all columns are filled, so column order
                    // here sets the column order in the report.
                    xmlRecord.AddElement(xmlTable);
                    // LinTable, now carrying the table, becomes the last row of the table page.
                    xmlPage11.AddElement(xmlRecord);

                    // The table page goes onto the root page as its final child.
                    xmlPage.AddElement(xmlPage11);
                }
            }
            // The root page is returned without being attached anywhere here, and the images list
            // still holds the picture registered for it.
            return xmlPage;
        }
        #endregion Tank
    }
}
