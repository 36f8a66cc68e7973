/*
 * Renders the linearisation page picture. For a type value of 128 or more with both LinTabX and
 * LinTabY present, it composes a 500×200 bitmap from a tank strip chosen by Picname and a curve
 * graph built by LintabGraphFlex80 from the table points. Otherwise it loads the file that Picname
 * returns. The layout fields and the virtual Picname let PictureGeneratorLinFlex80TablePage reuse
 * this drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// picture generator for linearisation pictures
    /// </summary>
    public class PictureGeneratorLinFlex80 : PictureGenerator
    {
        /// <summary>
        /// type of the picture
        /// </summary>
        protected string pictureType;

        /// <summary>
        /// Width of the tank strip copied into the composite, used both for the source and for the
        /// target width; the table page raises it to 450.
        /// </summary>
        protected int tankPicWidth = 230;

        protected int tankPicXOffset = 0;

        /// <summary>
        /// constructor
        /// </summary>
        public PictureGeneratorLinFlex80()
            : base()
        {
            pictureType = "Standard";
        }

        /// <summary>
        /// Left edge of the 250-wide graph in the composite; at 230 the graph spans 230 to 480,
        /// just right of a 230-wide tank strip.
        /// </summary>
        protected int graphPosX = 230;
        private bool showAdj = false;
        public bool ShowAdjustment { get { return showAdj; } set { showAdj = value; } }
        /// <summary>
        /// draws the picture
        /// </summary>
        /// <returns>the drawn picture</returns>
        protected override Bitmap getPicture(string selectedItem)
        {
            // Stays null unless the table branch builds a composite or the fallback loads a file;
            // with no instance data it is returned as null.
            Bitmap retImg = null;

            string picpath = pictPath + @"pages\lin_0.bmp";

            if (this.instData != null)
            {
                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId l_ZalvarenSubDeviceId = new DtmLibrary.ZalvarenSubDeviceId(this.instData.GetVariable("SubDeviceType").ValueStr);

                InstanceVariable l_LinType = instData.GetVariable("LinearisationTypeSel");

                // Type values of 128 and above select the table-driven curve; lower values go
                // straight to the fallback picture below.
                if (l_LinType.ValueInt >= 128)
                {
                        picpath = pictPath + @"pages\lin_128.bmp";

                        InstanceVariableArray l_LinTabX = instData.GetVariable("LinTabX") as InstanceVariableArray;
                        InstanceVariableArray l_LinTabY = instData.GetVariable("LinTabY") as InstanceVariableArray;

                        // If either table is missing, retImg stays null and the fallback picture
                        // is used instead.
                        if (l_LinTabY != null && l_LinTabX != null
                            && l_LinTabY.GetType().ToString().EndsWith("InstanceVariableArray")
                            && l_LinTabX.GetType().ToString().EndsWith("InstanceVariableArray"))
                        {
                            var l_LinTabY0 = l_LinTabY.Variables["LinTabY0"];
                            double zeroPoint = l_LinTabY0.ValueDbl;

                            double[] xValues = new double[l_LinTabX.Variables.Count];
                            double[] yValues = new double[l_LinTabY.Variables.Count];

                            // The loop runs over the X count and reads entries by name, so both
                            // arrays need entries LinTabX0, LinTabX1 and so on, and LinTabY0,
                            // LinTabY1 and so on, up to that count.
                            for (int i = 0; i < l_LinTabX.Variables.Count; i++)
                            {
                                xValues[i] = l_LinTabX.Variables["LinTabX" + i.ToString()].ValueDbl;
                                yValues[i] = l_LinTabY.Variables["LinTabY" + i.ToString()].ValueDbl;
                            }

                            ViewSettings l_DisplaySettings = ViewSettings.LoadFromFile(context.DtmPath + @"\xml\ViewSettings.xml");

                            Color BackgroundColor = Color.White;
                            double l_maxPercent = 0;
                            double l_minPercent = 100;

                            // Both percent bounds give how far an adjustment value lies below this
                            // sum, as a share of the vessel height. For example, a distance of
                            // 0.5, a height of 4 and a min value of 0.5 give (4.5 − 0.5) / 4 × 100
                            // = 100.
                            double l_minValue = (double)this.instData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl + (double)this.instData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
                            // An exception leaves any bound not yet assigned at its default: 0 for
                            // the max and 100 for the min.
                            try
                            {
                                l_maxPercent = (l_minValue - (double)this.instData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl) / (double)this.instData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl * 100;
                                l_minPercent = (l_minValue - (double)this.instData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl) / (double)this.instData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl * 100;
                            }
                            catch { }
                            string l_PercText = "Lin %";
                            string l_PercUnit = "%";
                            // With a dictionary, each label becomes the first character of a
                            // dictionary text followed by " %".
                            if (dictionary != null)
                            {
                                l_PercUnit = dictionary.Text("78").Substring(0, 1) + " %";
                                l_PercText = dictionary.Text("2610").Substring(0, 1) + " %";
                            }

                            Bitmap linTabGraph;
                            // A non-empty selectedItem is parsed as the point index for the graph;
                            // "3" gives 3, and text that is not an integer leaves 0.
                            if (selectedItem != "")
                            {
                                int selPoint = 0;
                                try
                                {
                                    selPoint = int.Parse(selectedItem);
                                }
                                catch { }
                                linTabGraph = LintabGraphFlex80.GetBitmap(xValues, yValues, 250, 200, selPoint, BackgroundColor, this.showAdj,
                                        l_maxPercent,
                                        l_minPercent, l_PercUnit, l_PercText);
                            }
                            else
                            {
                                linTabGraph = LintabGraphFlex80.GetBitmap(xValues, yValues, 250, 200, BackgroundColor, this.showAdj,
                                        l_maxPercent,
                                        l_minPercent, l_PercUnit, l_PercText);
                            }

                            Bitmap picTank = PictureGenerator.LoadPictureFile(this.Picname(l_LinType.ValueStr));

                            retImg = new Bitmap(500, 200);

                            Graphics gTank = Graphics.FromImage(retImg);
                            gTank.Clear(BackgroundColor);
                            // Copies a strip tankPicWidth wide and 192 high, starting at
                            // tankPicXOffset, to the left edge. The graph is drawn afterwards, so
                            // it covers any overlap, as on the table page.
                            gTank.DrawImage(picTank, new Rectangle(0, 0, this.tankPicWidth, 192), this.tankPicXOffset, 0, this.tankPicWidth, 192, GraphicsUnit.Pixel);

                            gTank.DrawImage(linTabGraph, new Rectangle(graphPosX, 0, 250, 200), 0, 0, 250, 200, GraphicsUnit.Pixel);
                        }
                }

                try
                {
                    if (retImg == null)
                    {
                        picpath = this.Picname(l_LinType.ValueStr);
                        retImg = PictureGenerator.LoadPictureFile(picpath);
                    }
                }
                catch (Exception e)
                {
                    // On a load failure the error is logged to the debugger and a 10 by 10 blank
                    // bitmap is returned, leaving pictureFilename unchanged.
                    System.Diagnostics.Debugger.Log(0, "err", picpath + " error" + e.Message + e.StackTrace);
                    return new Bitmap(10, 10);
                }
            }

            this.pictureFilename = Path.GetFileName(picpath);

            return retImg;
        }
        /// <summary>
        /// Get the picture File
        /// </summary>
        public override string PictureFile
        {
            get { return @"pages\Pg*_LIN_*"; }
        }

        /// <summary>
        /// Maps the type's string value to a name inside a fixed file pattern: "2" yields pictPath
        /// + pages\PgFX_LIN_3x08x_Kugeltank.png, and an unlisted value such as "4" gets
        /// Kugeltank_OhneDiagramm.
        /// </summary>
        protected virtual string Picname(string sel)
        {
            string ident = "FX";
            string sd = "3x08x";
            string picname = "Linear";
            switch (sel)
            {
                case "0":
                    picname = "Linear";
                    break;
                case "1":
                    {
                        picname = "LiegenderRundtank";
                    }
                    break;
                case "2":
                    {
                        picname = "Kugeltank";
                    }
                    break;
                case "3":
                    {
                        picname = "Rad";
                    }
                    break;
                case "5":
                    {
                        picname = "Venturi";
                    }
                    break;
                case "6":
                    {
                        picname = "Palmer";
                    }
                    break;
                case "8":
                    {
                        picname = "VNotch";
                    }
                    break;
                case "9":
                    {
                        picname = "BiLinear";
                    }
                    break;
                case "10":
                    {
                        picname = "BiRad";
                    }
                    break;
                default:
                    picname = "Kugeltank_OhneDiagramm";
                    break;
            }
            string ret = pictPath + @"pages\Pg" + ident + "_LIN_" + sd + "_" + picname + ".png";
            return ret;
        }
    }

    /// <summary>
    /// Reuses the parent's composite with a 450-wide tank strip and the graph placed at 100, so the
    /// graph overlaps the right part of the tank picture.
    /// </summary>
    public class PictureGeneratorLinFlex80TablePage : PictureGeneratorLinFlex80
    {
        public PictureGeneratorLinFlex80TablePage()
            : base()
        {
            graphPosX = 100;
            tankPicWidth = 450;
            tankPicXOffset = 0;
        }

        /// <summary>
        /// Ignores the type value and always returns the single table picture, for both the
        /// composite and the fallback.
        /// </summary>
        protected override string Picname(string sel)
        {

            string picname = pictPath + @"pages\PgFX_LIN_Tabelle_1.png";

            return picname;
        }
    }
}
