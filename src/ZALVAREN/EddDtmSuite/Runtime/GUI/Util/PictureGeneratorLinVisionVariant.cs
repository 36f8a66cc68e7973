/*
 * Builds the bitmaps for linearization pages from a device's instance variables. Each class
 * overrides getPicture and reads state inherited from PictureGenerator, such as instData,
 * pictPath, context, dictionary and blockNo. When the curve type marks a user table, the FMCW
 * generators draw the table as a graph and place it beside a strip of the page picture on one
 * 500x200 bitmap. The MetV2 generator returns the graph on its own. Without a table, they fall
 * back to a page picture or a generic overlay. The table-page subclasses only change layout
 * fields, and PictureGeneratorLinCalcBase draws an info picture, its text labels and a tank
 * drawing side by side.
 */
using System;
using System.Drawing;
using System.IO;
using System.Diagnostics;

using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorLinFmcw : PictureGenerator
    {
        /// <summary>
        /// Passed to PagePictureFiles to choose the page picture; the constructor sets "Standard"
        /// and the table-page subclass sets "Table".
        /// </summary>
        protected string pictureType;
        /// <summary>
        /// Left edge of the 250-pixel graph on the composite bitmap; with the defaults the graph
        /// spans 230 to 480 of the 500-pixel width.
        /// </summary>
        protected int graphPosX = 230;
        /// <summary>
        /// Width of the strip copied from the page picture and drawn at x 0 of the composite.
        /// </summary>
        protected int tankPicWidth = 230;
        /// <summary>
        /// Source x where that strip starts in the page picture, so by default pixels 100 to 330 of
        /// the picture are shown.
        /// </summary>
        protected int tankPicXOffset = 100;
        /// <summary>
        /// Passed to the graph together with adjMin and adjMax, so the adjustment range is only
        /// drawn when the caller sets ShowAdjustment.
        /// </summary>
        private bool showAdj = false;
        public PictureGeneratorLinFmcw()
        {
            pictureType = "Standard";
        }
        public bool ShowAdjustment
        {
            get { return showAdj; }
            set { showAdj = value; }
        }
        /// <summary>
        /// Produces the composite for a user table, otherwise the plain page picture. selectedItem
        /// is an index text for the table entry to mark, or empty for none. Before returning it
        /// sets pictureFilename to the bare file name of the last path chosen.
        /// </summary>
        protected override Bitmap getPicture(String selectedItem)
        {
            // Stays null unless the user-table branch composes a picture; the fallback below tests
            // for null.
            Bitmap bmp = null;
            // Default path, kept only when instData is null; in that case null is returned with
            // this name as pictureFilename.
            String filename = pictPath + "pages\\lin_0.bmp";

            if (instData != null)
            {
                ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
                InstanceVariable v_linType = instData.GetVariable("LinarizationCurve_CurveType");
                if (v_linType.ValueInt >= 128) // v_linType == User defined
                {
                    filename = pictPath + "pages\\lin_128.bmp";

                    InstanceVariableArray t = (InstanceVariableArray)instData.GetVariable("LinTabX");
                    InstanceVariableArray h = (InstanceVariableArray)instData.GetVariable("LinTabY");

                    // Both arrays must be InstanceVariableArray instances before their entries are
                    // read.
                    if (h.GetType().ToString().EndsWith("InstanceVariableArray")
                               && t.GetType().ToString().EndsWith("InstanceVariableArray"))
                    {
                        double offset = h.Variables["LinTabY0"].ValueDbl;
                        double[] x = new double[t.Variables.Count];
                        double[] y = new double[h.Variables.Count];
                        // Entries are fetched by name with the index appended ("LinTabX0",
                        // "LinTabX1", ...), so point order follows the numeric suffix. The X
                        // array's count bounds both lookups.
                        for (int i = 0; i < t.Variables.Count; i++)
                        {
                            x[i] = t.Variables["LinTabX" + i.ToString()].ValueDbl;
                            y[i] = h.Variables["LinTabY" + i.ToString()].ValueDbl;
                        }

                        ViewSettings viewsettings = ViewSettings.LoadFromFile(context.DtmPath + "\\xml\\ViewSettings.xml");
                        Color gridColor = Color.White;

                        double adjMin = 0.0;
                        double adjMax = 100.0;
                        // d is the distance from sensor zero to the vessel bottom; with a 0.5 top
                        // distance and a 10 height, d is 10.5.
                        double d = instData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl +
                            instData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;

                        try
                        {
                            // Turns each adjustment distance into percent of vessel height counted
                            // from the bottom: a min value of 10 gives (10.5 - 10) / 10 * 100 = 5,
                            // and a max of 0.5 gives 100. If reading any variable throws, adjMin
                            // and adjMax keep 0 and 100.
                            adjMin = (d - instData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl) / instData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl * 100.0;
                            adjMax = (d - instData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl) / instData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl * 100.0;
                        }
                        catch
                        {
                        }

                        String s_yaxis = "Lin %";
                        String s_xaxis = "%";
                        // Axis captions use the first character of two localized texts plus " %";
                        // without a dictionary the fixed captions above are used.
                        if (dictionary != null)
                        {
                            s_xaxis = dictionary.Text("78").Substring(0, 1) + " %";
                            s_yaxis = dictionary.Text("2610").Substring(0, 1) + " %";
                        }
                        Bitmap grapBmp;
                        // A non-empty selection uses the overload that takes an entry index; text
                        // that does not parse leaves the index at 0.
                        if (selectedItem != "")
                        {
                            int actIndex = 0;
                            try
                            {
                                actIndex = Int32.Parse(selectedItem);
                            }
                            catch
                            {
                            }
                            grapBmp = LintabGraphFlex80.GetBitmap(x, y, 250, 200, actIndex, gridColor, showAdj, adjMin, adjMax, s_xaxis, s_yaxis);
                        }
                        else
                            grapBmp = LintabGraphFlex80.GetBitmap(x, y, 250, 200, gridColor, showAdj, adjMin, adjMax, s_xaxis, s_yaxis);

                        // The tank page picture is chosen from the instance data and pictureType,
                        // and filename is updated so pictureFilename names it at the end.
                        pictureFilename = PagePictureFiles.LinearisierungFmcw(instData, context, pictureType);
                        filename = Path.Combine(pictPath, "pages\\" + pictureFilename);
                        Bitmap backpic = LoadPictureFile(filename);

                        // Clears the canvas to the graph's white, then draws the page strip, then
                        // the graph. With the table-page layout the strip is 450 wide and the
                        // graph is drawn at 100 to 350, on top of it.
                        bmp = new Bitmap(500, 200);
                        Graphics b_gr = Graphics.FromImage(bmp);
                        b_gr.Clear(gridColor);
                        b_gr.DrawImage(backpic, new Rectangle(0, 0, tankPicWidth, 192), tankPicXOffset, 0, tankPicWidth, 192, GraphicsUnit.Pixel);
                        b_gr.DrawImage(grapBmp, new Rectangle(graphPosX, 0, 250, 200), 0, 0, 250, 200, GraphicsUnit.Pixel);
                    }
                }
                // Reached for non-table curve types, or when the arrays fail the type check. Only
                // a failure while loading the page picture is caught; it is logged and replaced by
                // a 10x10 empty bitmap.
                try
                {
                    if (bmp == null)
                    {
                        pictureFilename = PagePictureFiles.LinearisierungFmcw(instData, context, pictureType);
                        filename = Path.Combine(pictPath, "pages\\" + pictureFilename);

                        bmp = LoadPictureFile(filename);
                    }
                }
                catch (Exception e1)
                {
                    Debugger.Log(0, "err", filename + " error" + e1.Message + e1.StackTrace);
                    bmp = new Bitmap(10, 10);
                }

            }
            pictureFilename = Path.GetFileName(filename);

            return bmp;
        }
    }


    /// <summary>
    /// Table-page layout: the base constructor sets the defaults first, then this one widens the
    /// strip to 450 pixels from source x 0 and moves the graph to x 100.
    /// </summary>
    public class PictureGeneratorLinFmcwTablePage : PictureGeneratorLinFmcw
    {
        public PictureGeneratorLinFmcwTablePage()
            : base()
        {
            graphPosX = 100;
            tankPicWidth = 450;
            tankPicXOffset = 0;
            pictureType = "Table";
        }
    }


    /// <summary>
    /// Draws only the 250x200 table graph when the curve type marks a user table. Otherwise it asks
    /// the generic overlay generator for a "Linearization" picture and, failing that, loads a fixed
    /// page picture.
    /// </summary>
    public class PictureGeneratorLinMetV2 : PictureGenerator
    {
        protected string pictureType;
        public PictureGeneratorLinMetV2()
        {
            pictureType = "Standard";
        }
        protected override Bitmap getPicture(String selectedItem)
        {
            Bitmap bmp = null;
            String filename = pictPath + "pages\\lin_0.bmp";

            if (instData != null)
            {
                ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
                InstanceVariable v_linType;
                // A positive blockNo reads the type selection of that function block instead of
                // the device-wide variable.
                if (blockNo > 0)
                {
                    v_linType = instData.GetVariable("FbLinearisationTypeSel", "FB", blockNo); 
                }
                else
                {
                    v_linType = instData.GetVariable("LinearisationTypeSel"); 
                }

                // Values of 128 and above select a table, and in block mode the type value is also
                // used as the table index for the "LT" lookup below.
                if (v_linType.ValueInt >= 128) // v_linType == User defined
                {
                    filename = pictPath + "pages\\lin_128.bmp";
                    InstanceVariableArray t, h;
                    if (blockNo > 0)
                    {
                        t = (InstanceVariableArray)instData.GetVariable("LinTabX", "LT", v_linType.ValueInt);
                        h = (InstanceVariableArray)instData.GetVariable("LinTabY", "LT", v_linType.ValueInt);
                    }
                    else
                    {
                        t = (InstanceVariableArray)instData.GetVariable("LinTabX");
                        h = (InstanceVariableArray)instData.GetVariable("LinTabY");
                    }

                    // Both arrays must be InstanceVariableArray instances before their entries are
                    // read.
                    if (h.GetType().ToString().EndsWith("InstanceVariableArray")
                               && t.GetType().ToString().EndsWith("InstanceVariableArray"))
                    {
                        double offset = h.Variables["LinTabY0"].ValueDbl;
                        double[] x = new double[t.Variables.Count];
                        double[] y = new double[h.Variables.Count];
                        // Entries are fetched by name with the index appended, so point order
                        // follows the numeric suffix; the X count bounds both lookups.
                        for (int i = 0; i < t.Variables.Count; i++)
                        {
                            x[i] = t.Variables["LinTabX" + i.ToString()].ValueDbl;
                            y[i] = h.Variables["LinTabY" + i.ToString()].ValueDbl;
                        }

                        ViewSettings viewsettings = ViewSettings.LoadFromFile(context.DtmPath + "\\xml\\ViewSettings.xml");
                        // Background comes from ViewSettings.xml, and P3 flex sub-devices get the
                        // neutral colour instead of the standard one.
                        System.Drawing.Color color = viewsettings.LinearisationBackgroundColorStandard;


                        if (subDeviceId.Plattform == "P3" && subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                            color = viewsettings.LinearisationBackgroundColorNeutral;

                        // A non-empty selection uses the overload with an entry index; unparsable
                        // text leaves it at 0.
                        if (selectedItem != "")
                        {
                            int actIndex = 0;
                            try
                            {
                                actIndex = Int32.Parse(selectedItem);
                            }
                            catch
                            {
                            }

                            bmp = LintabGraph.GetBitmap(x, y, 250, 200, actIndex, color);
                        }
                        else
                            bmp = LintabGraph.GetBitmap(x, y, 250, 200, color);
                    }
                }

                // GenericOverlay Linearization
                if (bmp == null)
                {
                    // The overlay generator gets the same paths, data, block number, dictionary
                    // and context before GetPicture is called.
                    PictureGeneratorGenericOverlay fg = new PictureGeneratorGenericOverlay("Linearization");
                    fg.Initialize(pictPath, viewSettings, instData, blockNo, dictionary, context);
                    bmp = fg.GetPicture();
                }
            }
            // pictureFilename is set to lin_0.bmp or lin_128.bmp here, even when the bitmap came
            // from the graph or the overlay.
            pictureFilename = Path.GetFileName(filename);
            // Last fallback loads that fixed file directly; any load error is logged and a 10x10
            // bitmap is returned instead.
            try
            {
                if (bmp == null)
                    bmp = new Bitmap(filename);
            }
            catch (Exception e1)
            {
                Debugger.Log(0, "err", filename + " error" + e1.Message + e1.StackTrace);
                return new Bitmap(10, 10);
            }
            return bmp;
        }
        public override string PictureFile
        {
            get
            {
                // Returns a wildcard pattern over page pictures instead of one file name.
                return "pages\\Pg*_LIN_*";
            }
        }
    }


    /// <summary>
    /// Same composition as PictureGeneratorLinFmcw. Here the page picture comes from
    /// PagePictureFiles.LinearisierungPuls2x, and the strip starts at source x 0. The adjustment
    /// range is computed only when both vessel variables exist. Without a composed picture it falls
    /// back to a generic "Linearisierung" overlay.
    /// </summary>
    public class PictureGeneratorLinFmcwV2 : PictureGenerator
    {
        protected string pictureType;
        protected int graphPosX = 230;
        protected int tankPicWidth = 230;
        protected int tankPicXOffset = 0;
        private bool showAdj = false;
        public PictureGeneratorLinFmcwV2()
        {
            pictureType = "Standard";
        }
        public bool ShowAdjustment
        {
            get { return showAdj; }
            set { showAdj = value; }
        }
        /// <summary>
        /// Returns null when instData is null; otherwise it returns the composite or whatever the
        /// overlay produces. There is no catch around loading here.
        /// </summary>
        protected override Bitmap getPicture(String selectedItem)
        {
            Bitmap bmp = null;
            String filename = pictPath + "pages\\lin_0.bmp";

            if (instData != null)
            {
                ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
                InstanceVariable v_linType = instData.GetVariable("LinarizationCurve_CurveType");
                if (v_linType.ValueInt >= 128) // v_linType == User defined
                {
                    filename = pictPath + "pages\\lin_128.bmp";

                    InstanceVariableArray t = (InstanceVariableArray)instData.GetVariable("LinTabX");
                    InstanceVariableArray h = (InstanceVariableArray)instData.GetVariable("LinTabY");

                    if (h.GetType().ToString().EndsWith("InstanceVariableArray")
                               && t.GetType().ToString().EndsWith("InstanceVariableArray"))
                    {
                        double offset = h.Variables["LinTabY0"].ValueDbl;
                        double[] x = new double[t.Variables.Count];
                        double[] y = new double[h.Variables.Count];
                        for (int i = 0; i < t.Variables.Count; i++)
                        {
                            x[i] = t.Variables["LinTabX" + i.ToString()].ValueDbl;
                            y[i] = h.Variables["LinTabY" + i.ToString()].ValueDbl;
                        }

                        ViewSettings viewsettings = ViewSettings.LoadFromFile(context.DtmPath + "\\xml\\ViewSettings.xml");
                        Color gridColor = Color.White;

                        double adjMin = 0.0;
                        double adjMax = 100.0;
                        InstanceVariable varVesselHeight = instData.GetVariable("LinarizationCurve_VesselHeight");
                        InstanceVariable varSensorZeroToVesselTopDistance = instData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance");
                        // When either vessel variable is missing, adjMin and adjMax keep 0 and
                        // 100, and the graph gets the full range.
                        if (varVesselHeight != null && varSensorZeroToVesselTopDistance != null)
                        {
                            double d = varSensorZeroToVesselTopDistance.ValueDbl + varVesselHeight.ValueDbl;
                            // Example: top distance 0.5 and height 10 give d = 10.5, so a min
                            // physical value of 10 maps to 5 % and a max of 0.5 maps to 100 %.
                            adjMin = (d - instData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl) / varVesselHeight.ValueDbl * 100.0;
                            adjMax = (d - instData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl) / varVesselHeight.ValueDbl * 100.0;
                        }

                        String s_yaxis = "Lin %";
                        String s_xaxis = "%";
                        if (dictionary != null)
                        {
                            s_xaxis = dictionary.Text("78").Substring(0, 1) + " %";
                            s_yaxis = dictionary.Text("2610").Substring(0, 1) + " %";
                        }
                        Bitmap grapBmp;
                        // A non-empty selection uses the overload with an entry index; unparsable
                        // text leaves it at 0.
                        if (selectedItem != "")
                        {
                            int actIndex = 0;
                            try
                            {
                                actIndex = Int32.Parse(selectedItem);
                            }
                            catch
                            {
                            }
                            grapBmp = LintabGraphFlex80.GetBitmap(x, y, 250, 200, actIndex, gridColor, showAdj, adjMin, adjMax, s_xaxis, s_yaxis);
                        }
                        else
                            grapBmp = LintabGraphFlex80.GetBitmap(x, y, 250, 200, gridColor, showAdj, adjMin, adjMax, s_xaxis, s_yaxis);

                        pictureFilename = PagePictureFiles.LinearisierungPuls2x(instData, context, pictureType);
                        filename = Path.Combine(pictPath, "pages\\" + pictureFilename);
                        Bitmap backpic = LoadPictureFile(filename);

                        // Page strip first, then the graph on top, on a white 500x200 canvas; the
                        // layout fields decide where each lands.
                        bmp = new Bitmap(500, 200);
                        Graphics b_gr = Graphics.FromImage(bmp);
                        b_gr.Clear(gridColor);
                        b_gr.DrawImage(backpic, new Rectangle(0, 0, tankPicWidth, 192), tankPicXOffset, 0, tankPicWidth, 192, GraphicsUnit.Pixel);
                        b_gr.DrawImage(grapBmp, new Rectangle(graphPosX, 0, 250, 200), 0, 0, 250, 200, GraphicsUnit.Pixel);
                    }
                }

                // GenericOverlay Linearisierung
                if (bmp == null)
                {
                    PictureGeneratorGenericOverlay fg = new PictureGeneratorGenericOverlay("Linearisierung");
                    fg.Initialize(pictPath, viewSettings, instData, blockNo, dictionary, context);
                    bmp = fg.GetPicture();
                }

            }
            pictureFilename = Path.GetFileName(filename);

            return bmp;
        }
    }


    /// <summary>
    /// Table-page layout: a 450-pixel strip from source x 0, with the graph drawn over it at x 100.
    /// </summary>
    public class PictureGeneratorLinFmcwV2TablePage : PictureGeneratorLinFmcwV2
    {
        public PictureGeneratorLinFmcwV2TablePage()
            : base()
        {
            graphPosX = 100;
            tankPicWidth = 450;
            tankPicXOffset = 0;
            pictureType = "Table";
        }
    }


    /// <summary>
    /// Builds an 800x190 picture for tank calculation pages. Subclasses supply the info picture
    /// file name, and can override the highlight id and the maximum tank drawing height.
    /// </summary>
    public abstract class PictureGeneratorLinCalcBase : PictureGenerator
    {
        protected int imageWidth = 800;
        protected int imageHeight = 190;
        protected TankDefinitionBase tank = null;
        protected string picturePath = null;
        protected bool showTankDrawing = true;
        /// <summary>
        /// Holds the selection of the current getPicture call; it is assigned before labels are
        /// drawn and GetHighlightId is called.
        /// </summary>
        protected string selectedItem = null;

        protected PictureGeneratorLinCalcBase()
        {
        }

        protected abstract string GetInfoPictureFilename();

        /// <summary>
        /// Order matters: the tank is built from instData and Calculate runs before the tank
        /// drawing. If no tank can be built, null is returned and nothing is drawn.
        /// </summary>
        protected override Bitmap getPicture(String selectedItem)
        {
            Bitmap bmp = new Bitmap(imageWidth, imageHeight);
            Graphics bgr = Graphics.FromImage(bmp);
            this.selectedItem = selectedItem;

            picturePath = System.IO.Path.Combine(pictPath, @"tankedit\");

            tank = TankDefinitionBase.GetTankFromVariables(instData, true, context);
            if (tank == null)
                return null;
            tank.Calculate();
            String filename = System.IO.Path.Combine(picturePath, GetInfoPictureFilename());

            Bitmap backPic = PictureGenerator.LoadPictureFile(filename);
            // The info picture is drawn at its own size from (1, 1), and its width decides where
            // the tank drawing starts.
            bgr.DrawImage(backPic, new Rectangle(1, 1, backPic.Width, backPic.Height), 0, 0, backPic.Width, backPic.Height, GraphicsUnit.Pixel);

            DrawImageText(filename, bgr, selectedItem, bmp);

            // The tank drawing is 272 wide and at most GetMaxHeigth tall. It is centered
            // vertically: a 150-pixel drawing on the 190 canvas starts at y 20, over a light grey
            // fill of the same size.
            if (showTankDrawing)
            {
                string highlight = GetHighlightId(selectedItem);
                TankPict tp = new TankPict(tank, 272, GetMaxHeigth());
                Bitmap tankPict = tp.GetBitmap(highlight);
                bgr.FillRectangle(new SolidBrush(Color.FromArgb(240, 240, 240)), backPic.Width, (bmp.Height - tankPict.Height) / 2, tankPict.Width, tankPict.Height);
                bgr.DrawImage(tankPict, new Rectangle(backPic.Width, (bmp.Height - tankPict.Height) / 2, tankPict.Width, tankPict.Height), 0, 0, tankPict.Width, tankPict.Height, GraphicsUnit.Pixel);
            }

            return bmp;
        }

        /// <summary>
        /// Draws the labels listed for the info picture onto the canvas. Nothing is drawn unless
        /// loadPicInfo returns 2.
        /// </summary>
        private void DrawImageText(string pictureFilename, Graphics gr, string selectedItem, Bitmap backPic)
        {
            int retCode = loadPicInfo(@"tankedit\" + GetInfoPictureFilename());
            if (retCode == 2)
            {
                Brush b = new SolidBrush(Color.Black);
                foreach (PictureLabelInfo pie in picInfos.Items)
                {
                    SizeF stringSize;
                    Font actFont;
                    int left = 0;
                    // Font size in points is 900 divided by the horizontal resolution of the
                    // bitmap passed as backPic, which is the canvas; at 96 dpi this is (int)9.375
                    // = 9.
                    int fntSize = (int)(900f / backPic.HorizontalResolution);
                    actFont = new Font("Arial", fntSize, FontStyle.Regular);
                    stringSize = gr.MeasureString(pie.Text, actFont);

                    // pie.Left is the anchor: for centered text 40 pixels wide at Left 100 the
                    // text starts at 80, for right-aligned at 60, and unknown values fall back to
                    // left alignment.
                    switch (pie.TextAlign)
                    {
                        case PictureLabelInfo.LabelAlignment.center:
                            left = pie.Left - (int)stringSize.Width / 2;
                            break;
                        case PictureLabelInfo.LabelAlignment.right:
                            left = pie.Left - (int)stringSize.Width;
                            break;
                        case PictureLabelInfo.LabelAlignment.left:
                        default:
                            left = pie.Left;
                            break;
                    }

                    // The label whose ID equals a non-empty selection gets a yellow box of the
                    // measured text size behind it.
                    if (pie.ID == selectedItem && selectedItem != "")
                    {
                        gr.FillRectangle(new SolidBrush(Color.Yellow), left, pie.Top, stringSize.Width, stringSize.Height);
                    }
                    gr.DrawString(pie.Text, actFont, b, left, pie.Top);
                }
            }
        }

        /// <summary>
        /// The default highlights the tank part with the same id as the selected label; overrides
        /// can map ids.
        /// </summary>
        protected virtual string GetHighlightId(string highlight)
        {
            return highlight;
        }

        /// <summary>
        /// The default lets the tank drawing use the full 190-pixel image height.
        /// </summary>
        protected virtual int GetMaxHeigth()
        {
            return imageHeight;
        }
    }
}
