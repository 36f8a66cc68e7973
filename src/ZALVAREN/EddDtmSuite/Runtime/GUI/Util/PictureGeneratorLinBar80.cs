/*
 * Builds the linearisation picture for a bar device. For a user table (type 128 or higher), it
 * draws the curve with LintabGraphFlex80 and composes a 500x200 bitmap: the tank picture chosen by
 * Picname goes on the left and the graph goes at graphPosX. For standard curves, it loads the file
 * that Picname names. Picname chooses the file from P3BarFunctions' differential checks, the curve
 * type string and the active pressure application. The layout fields are protected and Picname is
 * virtual, so subclasses can change placement and naming.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// PictureGeneratorLinBar80
    /// </summary>
    public class PictureGeneratorLinBar80 : PictureGenerator
    {

        /// <summary>
        /// pictureType
        /// </summary>
        protected string pictureType;

        /// <summary>
        /// graphPosX
        /// </summary>
        protected int graphPosX = 240;

        /// <summary>
        /// graphWidth
        /// </summary>
        protected int graphWidth = 250;

        /// <summary>
        /// graphHeight
        /// </summary>
        protected int graphHeight = 200;

        /// <summary>
        /// tankPicWidth
        /// </summary>
        protected int tankPicWidth = 240;

        /// <summary>
        /// tankPicXOffset
        /// </summary>
        protected int tankPicXOffset = 0;

        /// <summary>
        /// Passed to the graph to switch the adjustment markers on or off. It has to be set through
        /// ShowAdjustment before getPicture runs.
        /// </summary>
        private bool showAdj = false;

        /// <summary>
        ///		Standard constructor
        /// </summary>
        public PictureGeneratorLinBar80()
        {
            this.pictureType = "Standard";
        }

        /// <summary>
        /// ShowAdjustment
        /// </summary>
        public bool ShowAdjustment
        {
            get { return showAdj; }
            set { showAdj = value; }
        }

        /// <summary>
        /// getPicture
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        protected override Bitmap getPicture(string selectedItem)
        {
            Bitmap bmp = null;
            string piPath;
            piPath = pictPath + @"pages\lin_0.bmp";

            if (this.instData != null)
            {
                ZalvarenSubDeviceId sdid = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
                // This class always reads the device-wide variables. It never uses a block index.
                InstanceVariable variableLinearisationTypeSel = this.instData.GetVariable("LinearisationTypeSel");

                if (variableLinearisationTypeSel.ValueInt >= 128)    // no standard linearisation
                {
                    #region Custom Linearitionmode
                    piPath = pictPath + @"pages\lin_128.bmp";

                    // Both tables are cast directly. The type-name check below decides whether the
                    // graph is built.
                    InstanceVariableArray varLinTabX = (InstanceVariableArray)this.instData.GetVariable("LinTabX");
                    InstanceVariableArray varLinTabY = (InstanceVariableArray)this.instData.GetVariable("LinTabY");

                    if (varLinTabY.GetType().ToString().EndsWith("InstanceVariableArray") && varLinTabX.GetType().ToString().EndsWith("InstanceVariableArray"))
                    {
                        //GetLintabDimensions
                        double height;

                        // get the height of the container from the third tab-point
                        height = varLinTabY.Variables["LinTabY0"].ValueDbl;

                        double[] linTabX = new double[varLinTabX.Variables.Count];
                        double[] linTabY = new double[varLinTabY.Variables.Count];
                        // Keys "LinTabX0", "LinTabY0" and so on are read up to the X table's
                        // count, so the Y table needs at least that many entries.
                        for (int i = 0; i < varLinTabX.Variables.Count; i++)
                        {
                            linTabX[i] = varLinTabX.Variables["LinTabX" + i.ToString()].ValueDbl;
                            linTabY[i] = varLinTabY.Variables["LinTabY" + i.ToString()].ValueDbl;
                        }

                        // create the linearisation graph picture out of the y values of the table y
                        // create der Behaelter
                        Color col = Color.White;
                        double adjmin, adjmax;

                        #region DisplayAdjustment

                        // These defaults are kept if any adjustment or vessel variable cannot be
                        // read, because the exception is swallowed.
                        adjmin = 0;
                        adjmax = 100;

                        try
                        {

                            // The adjustment is expressed as a percentage of vessel height. With a
                            // sensor-to-top distance of 0.5, a minimum of 0, a maximum of 4 and a
                            // height of 5, adjmin = 0.5 / 5 * 100 = 10 and adjmax = 4.5 / 5 * 100
                            // = 90.
                            adjmin = ((instData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl + instData.GetVariable("AdjustmentData_MinPhysicalValue").ValueDbl) /
                                    instData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl) * 100;
                            adjmax = ((instData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl + instData.GetVariable("AdjustmentData_MaxPhysicalValue").ValueDbl) /
                                    instData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl) * 100;
                        }
                        catch
                        {
                        }



                        // These are the axis labels. With a dictionary, each becomes the first
                        // letter of dictionary entry "78" or "2610" followed by " %", so those
                        // entries must not be empty.
                        string xunit = "V %";
                        string yunit = "H %";

                        if (this.dictionary != null)
                        {
                            yunit = this.dictionary.Text("78").Substring(0, 1) + " %";
                            xunit = this.dictionary.Text("2610").Substring(0, 1) + " %";
                        }

                        if (selectedItem != "")
                        {
                            // selected item is the point the cursor is over
                            int mousePointIndex = 0;
                            try
                            {
                                // The index of the point under the cursor. Non-numeric text falls
                                // back to point 0.
                                mousePointIndex = System.Int32.Parse(selectedItem);
                            }
                            catch
                            {
                                mousePointIndex = 0;
                            }
                            bmp = LintabGraphFlex80.GetBitmap(linTabX, linTabY, graphWidth, graphHeight, mousePointIndex, col, showAdj, adjmin, adjmax, yunit, xunit);
                        }
                        else
                        {
                            bmp = LintabGraphFlex80.GetBitmap(linTabX, linTabY, graphWidth, graphHeight, col, showAdj, adjmin, adjmax, yunit, xunit);
                        }
                        #endregion

                        #region combine pictures



                        // The tank picture supplies a 240x192 region starting at tankPicXOffset,
                        // drawn on the left. The 250x200 graph is drawn at x 240 and fills up to x
                        // 490 of the 500-pixel canvas.
                        Image imgold = PictureGenerator.LoadPictureFile(Picname(variableLinearisationTypeSel.ValueStr));
                        Bitmap combinedbmp = new Bitmap(500, 200);
                        Graphics grp = Graphics.FromImage(combinedbmp);
                        // Filled with the graph's background colour, so areas that neither image
                        // covers match it.
                        grp.Clear(col);
                        //draw the tankpicture graph

                        grp.DrawImage(imgold, new Rectangle(0, 0, tankPicWidth, 192), tankPicXOffset, 0, tankPicWidth, 192, GraphicsUnit.Pixel);
                        grp.DrawImage(bmp, new Rectangle(graphPosX, 0, graphWidth, graphHeight), 0, 0, graphWidth, graphHeight, GraphicsUnit.Pixel);
                        // The composed bitmap replaces the graph, so the file load below is
                        // skipped.
                        bmp = combinedbmp;
                        #endregion
                    }

                    #endregion
                }

                // Recorded from Picname even when a composed graph is returned. The name is the
                // tank picture's file name.
                pictureFilename = System.IO.Path.GetFileName(Picname(variableLinearisationTypeSel.ValueStr));


                #region load picture

                //get Pagepicture
                try
                {
                    // Only the standard-curve path reaches this load. A failure is logged, and a
                    // 10x10 bitmap is returned instead.
                    if (bmp == null)
                    {
                        piPath = Picname(variableLinearisationTypeSel.ValueStr);
                        bmp = PictureGenerator.LoadPictureFile(piPath);
                    }
                }
                catch (Exception bex)
                {
                    System.Diagnostics.Debugger.Log(0, @"err", piPath + @" error" + bex.Message + bex.StackTrace);
                    return new Bitmap(10, 10);
                }
                #endregion



            }


            return bmp;

        }

        /// <summary>
        /// Picname
        /// </summary>
        /// <param name="sel"></param>
        /// <returns></returns>
        protected virtual string Picname(string sel)
        {

            // The fallback name, used if no case below assigns a different one.
            string fpictn = @"PgBR_LIN_5xx8x_Linear.png";

            //new process to get the picture name - close to design picture name generall

            string piPath;
            P3BarFunctions hff = new P3BarFunctions();
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument args = new DtmMethodArgument(this.instData,
                               this.context, this.dictionary);

            bool diff, diffel;

            // Both checks use the same arguments. diff selects the grey 8xxxx picture set, and
            // diffel matters only in the non-differential default case.
            diffel = hff.IsElDif(args);
            diff = hff.IsDif(args);

            // In differential mode the choice depends on P3BarFunctions.Application.DiffPressure; otherwise it compares
            // the same variable against P3BarFunctions.Application.Level.
            if (diff == true)
            {
                switch (sel)
                {
                    case "0":
                        // In differential mode, the linear curve's picture depends on whether the
                        // active application is DiffPressure or not.
                        if (this.instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == (int)P3BarFunctions.Application.DiffPressure)
                            fpictn = @"PgBr_LIN_8xxxx_Linear_Grau.png";
                        else
                            fpictn = @"PgBr_LIN_8xxxx_Level_Grau.png";
                        break;
                    case "1":
                        fpictn = @"PgBr_LIN_Level_8xxxx_LiegenderRundtank_Grau.png";
                        break;
                    case "2":
                        fpictn = @"PgBr_LIN_Level_8xxxx_Kugeltank_Grau.png";
                        break;
                    case "3":
                        fpictn = @"PgBr_LIN_8xxxx_Rad_Grau.png";
                        break;
                    case "9":
                        fpictn = @"PgBr_LIN_8xxxx_BiLinear_Grau.png";
                        break;
                    case "10":
                        fpictn = @"PgBr_LIN_8xxxx_BiRad_Grau.png";
                        break;
                    default:
                        // Curve types that are not listed get a picture without a diagram, again
                        // chosen by whether the application is DiffPressure.
                        if (this.instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == (int)P3BarFunctions.Application.DiffPressure)
                            fpictn = @"PgBr_LIN_8xxxx_Linear_OhneDiagramm.png";
                        else
                            fpictn = @"PgBr_LIN_Level_8xxxx_Kugeltank_OhneDiagramm.png";
                        break;
                }
            }
            else
            {
                switch (sel)
                {
                    case "0":
                        // Outside differential mode, a Level application gets the grey linear
                        // picture. Any other application keeps the 5xx8x linear picture.
                        if (this.instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == (int)P3BarFunctions.Application.Level)
                            fpictn = @"PgBr_LIN_8xxxx_Linear_Grau.png";
                        else
                            fpictn = @"PgBR_LIN_5xx8x_Linear.png";
                        break;
                    case "1":
                        // Curve types "1" and "2" both map to the same sphere picture without a
                        // diagram.
                        fpictn = "PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";
                        break;
                    case "2":
                        fpictn = "PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";
                        break;
                    case "3":
                        fpictn = @"PgBr_LIN_8xxxx_Rad_Grau.png";
                        break;
                    case "5":
                        fpictn = @"PgBR_LIN_5xx8x_Venturi_Korrektur.png";
                        break;
                    case "6":
                        fpictn = @"PgBR_LIN_5xx8x_Palmer_Korrektur.png";
                        break;
                    case "8":
                        fpictn = @"PgBR_LIN_5xx8x_VNotch_Korrektur.png";
                        break;
                    case "9":
                        fpictn = @"PgBr_LIN_8xxxx_BiLinear_Grau.png";
                        break;
                    case "10":
                        fpictn = @"PgBr_LIN_8xxxx_BiRad_Grau.png";
                        break;
                    default:
                        // The order matters: the differential-electronic check with Level is
                        // tested before the plain Level check, so the combination of both gets the
                        // 8xxxx picture.
                        if (diffel && this.instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == (int)P3BarFunctions.Application.Level)
                            fpictn = @"PgBr_LIN_8xxxx_Linear_OhneDiagramm.png";
                        else if (this.instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == (int)P3BarFunctions.Application.Level)
                            fpictn = @"PgBR_LIN_5xx8x_Venturi_Korrektur_OhneDiagramm.png";
                        else
                            fpictn = "PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";
                        break;
                }
            }


            // Returns the full path, not just the name. getPicture takes the file name from it for
            // pictureFilename.
            piPath = pictPath + "pages\\" + fpictn;
            return piPath;
        }
    }
}
