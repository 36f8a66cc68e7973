/*
 * Draws a current-output page as the grid image PgXX_Current_Grid.png with a red four-point line
 * whose shape comes from LoopCurrentMode, CurrentModeSel, CurrentMinSel and CurrentMaxSel in
 * instData. The points are fixed pixel positions picked by nested tests, so the settings change
 * only the line's shape and no value is scaled. The image name is stored in pictureFilename, the
 * background is stretched to the standard size, and the line is drawn on top.
 */
using System;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorStromPulsP3 : PictureGenerator
    {
        public PictureGeneratorStromPulsP3()
            : base()
        {
            // empty
        }

        protected override Bitmap getPicture(string selectedItem)
        {
            Bitmap bmp = new Bitmap(standardPictureWidth, standardPictureHeight);

            Graphics g = Graphics.FromImage(bmp);
            string currFile;
            // Keeps four default points when instData is null or CurrentModeSel is neither 0 nor
            // 1.
            Point[] line = new Point[4];

            // The background never changes here; only the line differs between settings.
            currFile = "PgXX_Current_Grid.png";
            int ampLeft = 90, ampFest = 103, ampRight = 102, ampMin = 106;
            int fullScaleLeft = 288, fullScaleFest = 292, fullScaleRight = 291, ampRight3 = 306;
            // With y growing downward, height3 (50) and height4 (47) sit near the top and height1
            // (148) and height2 (146) near the bottom.
            int height1 = 148, height2 = 146, height3 = 50, height4 = 47;

            if (instData != null)
            {
                // A zero LoopCurrentMode skips every selection and takes the flat line in the else
                // branch.
                if (instData.GetVariable("LoopCurrentMode").ValueInt != 0)
                {
                    int iMin;
                    int iMax;
                    int iOut;

                    int CurrentMinSel = instData.GetVariable("CurrentMinSel").ValueInt;
                    int CurrentMaxSel = instData.GetVariable("CurrentMaxSel").ValueInt;
                    iMin = CurrentMinSel;
                    iMax = CurrentMaxSel;

                    iOut = instData.GetVariable("CurrentModeSel").ValueInt;
                    // 0 gives a rising line and 1 a falling one; iMin and iMax are tested only for
                    // zero versus nonzero, which chooses the end-point pairs.
                    switch (iOut)
                    {
                        case 0:
                            // Example: CurrentMinSel 0 and CurrentMaxSel 0 give (90,148),
                            // (103,148), (288,50), (306,50), so the line is flat low, rises, then
                            // runs flat high.
                            if (iMin == 0)
                            {
                                if (iMax == 0)
                                    line = new Point[4] { 
                                    new Point(ampLeft, height1), 
                                    new Point(ampFest, height1), 
                                    new Point(fullScaleLeft,height3),
                                    new Point(ampRight3, height3) 
                                    };
                                else
                                    line = new Point[4] { 
                                    new Point(ampLeft, height1), 
                                    new Point(ampFest, height1), 
                                    new Point(fullScaleFest, height4),
                                    new Point(ampRight3, height4) 
                                    };
                            }
                            else
                            {
                                if (iMax == 0)
                                line = new Point[4] { 
                                    new Point(ampLeft, height2),
                                    new Point(ampMin, height2),
                                    new Point(fullScaleLeft, height3),
                                    new Point(ampRight3, height3) };
                                else
                                line = new Point[4] {
                                    new Point(ampLeft, height2), 
                                    new Point(ampMin, height2),
                                    new Point(fullScaleFest, height4), 
                                    new Point(ampRight3, height4) };
                            }
                            break;
                        case 1:
                            // Falling line: iMax picks the top start, 50 up to x 106 when zero or
                            // 47 up to x 102 otherwise, and iMin picks the bottom end, 148 from x
                            // 291 when zero or 146 from x 288 otherwise.
                            if (iMax == 0)
                            {
                                if (iMin == 0)
                                    line = new Point[] {
                                    new Point(ampLeft, height3), 
                                    new Point(ampMin, height3), 
                                    new Point(fullScaleRight, height1),
                                    new Point(ampRight3,height1) };
                                else
                                    line = new Point[] { 
                                    new Point(ampLeft, height3), 
                                    new Point(ampMin, height3), 
                                    new Point(fullScaleLeft, height2),
                                    new Point(ampRight3,height2) };
                            }
                            else
                            {
                                if (iMin == 0)
                                    line = new Point[] { 
                                    new Point(ampLeft,height4), 
                                    new Point(ampRight, height4), 
                                    new Point(fullScaleRight, height1),
                                    new Point(ampRight3,height1) };
                                else
                                    line = new Point[] { 
                                        new Point(ampLeft,height4), 
                                        new Point(ampRight, height4), 
                                        new Point(fullScaleLeft, height2),
                                        new Point(ampRight3,height2) };
                            }
                            break;
                    }
                }

                else
                {
                    // One flat line at y 146 across the whole axis.
                    line = new Point[] { 
                    new Point(ampLeft,height2),
                    new Point(ampMin,height2),
                    new Point(fullScaleFest, height2),
                    new Point(ampRight3,height2) };
                }
            }

            pictureFilename = currFile;
            Image img = LoadPictureFile(pictPath, "pages\\" + currFile);
            g.DrawImage(img, 0, 0, standardPictureWidth, standardPictureHeight);

            Pen pen1 = new Pen(Color.Red, 2.0f);
            // Drawn after the background so the red line stays visible.
            g.DrawLines(pen1, line);

            return bmp;
        }

        /// <summary>
        /// The pattern matches the grid file name used by getPicture.
        /// </summary>
        public override String PictureFile
        {
            get { return "PgXX_Current_*"; }
        }
    }
}
