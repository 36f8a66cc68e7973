/*
 * Renders the current-output page picture: a background image chosen by the current mode, with a
 * red line drawn on top. getPicture reads the mode and limit-selection variables of block blockNo
 * from instData and picks the image name. For modes 33 to 36, 39 and 40 it asks GetCurrentLineMet
 * for the line's points. GetCurrentLineMet builds them from fixed pixel coordinates, or, for one
 * device type id, scales two physical adjust values from FB block 1 onto the x axis. The chosen
 * name is stored in pictureFilename before the image is loaded from the pages folder under
 * pictPath.
 */
using System;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorStromMetV2 : PictureGenerator
    {
        public PictureGeneratorStromMetV2()
            : base()
        {
            // empty
        }

        protected override Bitmap getPicture(string selectedItem)
        {
            // The bitmap has the standard page size and the background is stretched to fill it, so
            // the fixed pixel coordinates in GetCurrentLineMet refer to that size.
            Bitmap bmp = new Bitmap(standardPictureWidth, standardPictureHeight);

            Graphics g = Graphics.FromImage(bmp);

            // get the background picture
            String currFile;
            // Stays five default points when no case sets it, for example for modes 12 and 13 or
            // when instData is null.
            Point[] linie = new Point[5];
            // The name stays empty when instData is null or the mode matches no case, and is still
            // passed to pictureFilename and the loader.
            currFile = "";

            ZalvarenSubDeviceId ZalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            // function is checked only in the Gesperrt branch, where GetCurrentLineMet is called
            // only for MetScanPrMethods.
            DtmMethodsBase function = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // Bundles instData, context and dictionary so GetCurrentLineMet can read variables and
            // the device type id through one argument.
            DtmMethodArgument dtmMethodArguments = new DtmMethodArgument(instData, context, dictionary);

            if (instData != null)
            {
                Boolean bMulti = false;
                Boolean Gesperrt = false;
                // Mode code of block blockNo among the AB variables; it selects both the
                // background image and the line shape.
                int aCurrentMode = instData.GetVariable("AbCurrentModeSel", "AB", blockNo).ValueInt;

                //Off-LOAD für Scanmaster
                Gesperrt = false;

                Variables.InstanceVariable av = instData.GetVariable("AbCurrentLimitSel", "AB", blockNo);
                // A missing AbCurrentLimitSel leaves bMulti false and any nonzero value sets it;
                // GetCurrentLineMet receives it as currentLimit to choose between two sets of end
                // points.
                if (av != null) bMulti = av.ValueInt != 0;

                if (Gesperrt)
                {
                    currFile = "PgXX_Current_Grid_Grau.png";
                    if(function is MetScanPrMethods)
                        linie = GetCurrentLineMet(dtmMethodArguments, bMulti, aCurrentMode);
                }
                else
                {
                    // Modes 33 to 36 share the grey grid and 39/40 the third grid, all with
                    // computed points; 12 and 13 only change the background and get no points from
                    // GetCurrentLineMet.
                    switch (aCurrentMode)
                    {
                        case 33: // Offload
                        case 34: // OnLoad
                        case 35:
                        case 36:
                            currFile = "PgXX_Current_Grid_Grau.png";

                            linie = GetCurrentLineMet(dtmMethodArguments, bMulti, aCurrentMode);
                            break;
                        case 39:// Umformer
                        case 40:// Zyklus  
                            currFile = "PgXX_Current_Grid3.png";
                            linie = GetCurrentLineMet(dtmMethodArguments, bMulti, aCurrentMode);
                            break;
                        case 12:
                            currFile = "PgXX_Current_FlowPulse.png";
                            break;
                        case 13:
                            currFile = "PgXX_Current_ProbePulse.png";
                            break;
                    }
                }
            }

            // Recorded before loading so that pictureFilename names the picture being shown.
            pictureFilename = currFile;
            Image img = LoadPictureFile(pictPath, "pages\\" + currFile);

            // draw background
            g.DrawImage(img, 0, 0, standardPictureWidth, standardPictureHeight);

            // draw stuff
            Pen pen1 = new Pen(Color.Red, 2.0f);
            // Drawn after the background so the red line stays on top; DrawLines joins consecutive
            // points with straight segments.
            g.DrawLines(pen1, linie);

            return bmp;
        }

        /// <summary>
        /// Returns four pixel points of the characteristic line. For device type id 161391 they
        /// come from FbAdjustMinPhysical and FbAdjustMaxPhysical of FB block 1; otherwise
        /// currentMode 33 to 36 picks the shape and currentLimit picks the end points. Any other
        /// mode returns four default points.
        /// </summary>
        [DtmFunction("Punkte für das Diagramm der Seite Stromausgang")]
        [UsedVariables("FbAdjustMaxPhysical,FbAdjustMinPhysical,CurrentMaxSel")]
		public Point[] GetCurrentLineMet(DtmMethodArgument arg, Boolean currentLimit, int currentMode)
		{
            // Fixed pixel positions on the background: x values from 90 to 306 span the axis, and
            // because GDI+ y grows downward, heights 47 and 50 lie near the top and 146 to 170
            // near the bottom.
            int ampLeft = 90, ampFest = 103, ampRight = 102, ampRight2 = 106;
            int fullScaleLeft = 288, fullScaleFest = 292, fullScaleRight = 291, ampRight3 = 306;
            int height1 = 170, height2 = 148, height3 = 146, height4 = 50, height4_2 = 47;
            Point[] line = new Point[4];

            if (arg.Context.DeviceTypeId == "161391")
            { // picture for loadtype
                double gmax = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueDbl;
                double gmin = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueDbl;
                // Pixels per unit over a 0..24 scale: the integer difference 216 divided by 24f
                // gives 9.0. For gmin 4 and gmax 20, xmin = 90 + 36 = 126 and xmax = 90 + 180 =
                // 270.
                double c = ((ampRight3 - ampLeft) / (24f));

                double xmax = ampLeft + c * gmax;
                double xmin = ampLeft + c * gmin;

                // The casts truncate toward zero, so 126.9 becomes 126; values above 24 put a
                // point right of x 306.
                int xgmax = (int)xmax;
                int xgmin = (int)xmin;

                // Flat at height 146 up to xmin, rising to height 50 at xmax, then flat to the
                // right end.
                line = new Point[4] {
                        new Point(ampLeft,height3),
			            new Point(xgmin, height3),
			            new Point(xgmax, height4),
			            new Point(ampRight3, height4) 
                };
            }
            else
            {
                // picture for scanmaster
                switch (currentMode)
                {
                    // OnLoad rises from the low level 170 to the top; the two branches differ in
                    // where and how high the rise ends, at (288,50) or (292,47).
                    case 34: // OnLoad
                        if (currentLimit) // Multidrop aktiviert
                            line = new Point[4] {
			                    new Point(ampLeft, height1),
			                    new Point(ampRight2, height1),
			                    new Point(fullScaleLeft, height4),
			                    new Point(ampRight3, height4) 
                            };
                        else
                            line = new Point[4] {
			                    new Point(ampLeft, height1),
			                    new Point(ampRight2, height1),
			                    new Point(fullScaleFest, height4_2),
			                    new Point(ampRight3, height4_2) 
                        };
                        break;
                    // OffLoad also rises, but starts at 146 from x 106 with the limit set, or at
                    // 148 from x 103 without it.
                    case 33: // OffLoad

                        if (currentLimit) // Multidrop aktiviert
                            line = new Point[4] {
			                    new Point(ampLeft, height3),
			                    new Point(ampRight2, height3),
			                    new Point(fullScaleLeft, height4),
			                    new Point(ampRight3, height4) 
                            };
                        else
                            line = new Point[4] {
			                    new Point(ampLeft, height2),
			                    new Point(ampFest, height2),
			                    new Point(fullScaleFest, height4_2),
			                    new Point(ampRight3, height4_2) 
                        };
                        break;
                    // The span cases run the other way, starting at the top and falling to 146 or
                    // 148 here, or to 170 for Span OnLoad.
                    case 35: // Span OffLoad

                        if (currentLimit) // Multidrop aktiviert
                            line = new Point[4] {
			                    new Point(ampLeft, height4),
			                    new Point(ampRight2, height4),
			                    new Point(fullScaleLeft, height3),
			                    new Point(ampRight3, height3) 
                            };
                        else
                            line = new Point[4] {
			                    new Point(ampLeft, height4_2),
			                    new Point(ampRight, height4_2),
			                    new Point(fullScaleRight, height2),
			                    new Point(ampRight3, height2) 
                        };
                        break;
                    case 36: // Span OnLoad

                        if (currentLimit) // Multidrop aktiviert
                            line = new Point[4] {
			                    new Point(ampLeft, height4),
			                    new Point(ampRight2, height4),
			                    new Point(fullScaleLeft, height1),
			                    new Point(ampRight3, height1) 
                            };
                        else
                            line = new Point[4] {
			                    new Point(ampLeft, height4_2),
			                    new Point(ampRight, height4_2),
			                    new Point(fullScaleLeft, height1),
			                    new Point(ampRight3, height1) 
                        };
                        break;

                }
            }

            return line;
		}

        /// <summary>
        /// Each non-empty name chosen in getPicture starts with PgXX_Current_, so the pattern
        /// covers all of them.
        /// </summary>
        public override String PictureFile
        {
            get { return "PgXX_Current_*"; }
        }
    }
}
