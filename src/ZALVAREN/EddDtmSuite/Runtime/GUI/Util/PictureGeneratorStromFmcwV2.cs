/*
 * Builds the current-output diagram for the Configuration1 variable set. The gradient type and
 * error-current type choose the background image. A red polyline is placed on it from the gradient
 * code and one current-limits setting, rather than from separate min and max values. currentOutput
 * switches the lookups to the AnalogChannel2_* variables, and the derived class only sets it to
 * "2". Missing data goes through null-propagation: no instData leaves the nullable settings null,
 * and a missing loop-current variable counts as mode 1.
 */
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// picturegenerator for elements on page ele details
    /// </summary>
    public class PictureGeneratorStromFmcwV2 : PictureGenerator
    {
        /// <summary>
        /// Only the exact string "2" selects the AnalogChannel2_* variables. Any other value uses
        /// the MainCurrentOutput_Configuration1_* variables.
        /// </summary>
        protected string currentOutput;

        /// <summary>
        /// ctor.
        /// </summary>
        public PictureGeneratorStromFmcwV2()
        {
            // The main output is the default, and the derived constructor overwrites it
            // afterwards.
            this.currentOutput = "1";
        }

        /// <summary>
        /// selectedItem is not read. The picture depends on instData, currentOutput and the
        /// base-class size and path fields.
        /// </summary>
        protected override Bitmap getPicture(string selectedItem)
        {
            Bitmap picture;

            // All curve coordinates are absolute pixels on this bitmap, which match the background
            // because it is stretched to this size.
            picture = new Bitmap(this.standardPictureWidth, this.standardPictureHeight);
            Graphics canvas = Graphics.FromImage(picture);
            // The fallback here is the grey grid. It is kept when instData is missing or the codes
            // match no case below.
            string backgroundPictureFilename = "PgXX_Current_Grid_Grau.png";
            // Four (0,0) points. They are drawn when instData is null or the gradient code is
            // outside 0..3.
            Point[] pointarr = new Point[4];


            // The result is an int?. Without instData it is null, matches no case in the nested
            // switch, and leaves the grey default.
            var errorCurrentType = this.instData?.GetVariable("MainCurrentOutput_Configuration1_ErrorCurrentType").ValueInt;

            // The ?? 1 makes a missing instData or missing variable behave like a non-fixed mode,
            // since only 0 selects the fixed simulation.
            var analogCurrentMode = this.instData?.GetVariable("LoopCurrentMode")?.ValueInt ?? 1;

            var gradientType = this.instData?.GetVariable("MainCurrentOutput_Configuration1_GradientType").ValueInt;

            // Channel 2 replaces all three settings. Its loop-current mode falls back to 1 in the
            // same way when its variable is absent.
            if (this.currentOutput == "2" && this.instData != null)
            {
                errorCurrentType = this.instData.GetVariable("AnalogChannel2_CurrentOutputData_ErrorCurrentType").ValueInt;
                analogCurrentMode = this.instData.GetVariable("AnalogChannel2_LoopCurrentMode")?.ValueInt ?? 1;
                gradientType = this.instData.GetVariable("AnalogChannel2_CurrentOutputData_GradientType").ValueInt;
            }

            // A null or out-of-range gradient skips the whole mapping. Codes 0 and 1 use the plain
            // images and codes 2 and 3 the Grid2 images.
            switch (gradientType)
            {
                // Linear
                case 0:
                // Square root
                case 1:
                    // Error types 2 and 4 share one image. Any other value, including null, keeps
                    // the grey grid.
                    switch (errorCurrentType)
                    {
                        // 3.55 mA
                        case 0:
                            backgroundPictureFilename = "PgXX_Current_355.png";
                            break;
                        // 20.5 mA
                        case 1:
                            backgroundPictureFilename = "PgXX_Current_205.png";
                            break;
                        // 2.2 mA
                        case 2:
                            backgroundPictureFilename = "PgXX_Current_22.png";
                            break;
                        // Grau
                        case 3:
                            backgroundPictureFilename = "PgXX_Current_Grid_Grau.png";
                            break;
                        // Default
                        case 4:
                            backgroundPictureFilename = "PgXX_Current_22.png";
                            break;
                    }
                    break;
                // Inverted linear
                case 2:
                // Inverted square root
                case 3:
                    // The same error-type mapping as above, onto the Grid2 image names.
                    switch (errorCurrentType)
                    {
                        // 3.55 mA
                        case 0:
                            backgroundPictureFilename = "PgXX_Current_Grid2_355.png";
                            break;
                        // 20.5 mA
                        case 1:
                            backgroundPictureFilename = "PgXX_Current_Grid2_205.png";
                            break;
                        // 2.2 mA
                        case 2:
                            backgroundPictureFilename = "PgXX_Current_Grid2_22.png";
                            break;
                        // Grau
                        case 3:
                            backgroundPictureFilename = "PgXX_Current_Grid2_Grau.png";
                            break;
                        // Default
                        case 4:
                            backgroundPictureFilename = "PgXX_Current_Grid2_22.png";
                            break;
                    }
                    break;
            }
            // X_INV* positions are used only by the inverted codes 2 and 3. The Y_* values are the
            // shared y positions for every curve.
            int X_4 = 90; //4 mA
            int X_5 = 103; //5 mA
            int X_205 = 102; // 20.5 mA
            int X_20 = 106; // 20 mA
            int X_21 = 288;
            int X_25 = 292;
            int X_249 = 291; // 24.9 mA
            int X_246 = 306; // 24.6 mA
            int Y_4 = 148;
            int Y_5 = 146;
            int Y_205 = 50;
            int Y_20 = 47;
            int X_INV4 = 28; //4 mA
            int X_INV5 = 41; //5 mA
            int X_INV205 = 41; // 20.5 mA
            int X_INV20 = 44; // 20 mA
            int X_INV21 = 224;
            int X_INV25 = 405;
            int X_INV249 = 408; // 24.9 mA
            int X_INV246 = 408; // 24.6 mA
            int X_INV24 = 422; // 24 mA

            // Without instData the curve stays at the origin fallback, even though the mode
            // defaulted to 1.
            if (this.instData != null)
            {
                // Read again as a plain int for the curve. For channel 2 it comes from the same
                // variable as gradientType above.
                var gradient = this.instData.GetVariable("MainCurrentOutput_Configuration1_GradientType").ValueInt;
                // Holds the name of the variable to look up later, so that one lookup serves both
                // outputs.
                string currentLimits = "MainCurrentOutput_Configuration1_CurrentLimits";

                if (this.currentOutput == "2")
                {
                    gradient = this.instData.GetVariable("AnalogChannel2_CurrentOutputData_GradientType").ValueInt;
                    currentLimits = "AnalogChannel2_CurrentOutputData_CurrentLimits";
                }

                // Any value other than 0, including the ?? 1 default, builds the limit-dependent
                // curve.
                if (analogCurrentMode != 0)
                {
                    int lowerLimit = 0;
                    int upperLimit = 1;
                    // A stored value of 0 gives lowerLimit 1 and upperLimit 0; any other value
                    // gives 0 and 1. Only these two combinations ever occur, so each case below
                    // reaches just two of its four branches.
                    if (this.instData.GetVariable(currentLimits).ValueInt == 0)
                    {
                        lowerLimit = 1;
                        upperLimit = 0;
                    }
                    // A code outside 0..3 leaves the origin fallback.
                    switch (gradient)
                    {
                        // Linear
                        case 0:
                            // Example: CurrentLimits 0 gives (90,148), (103,148), (292,47),
                            // (306,47). Any other value gives (90,146), (106,146), (288,50),
                            // (306,50).
                            if (upperLimit == 0)
                            {
                                if (lowerLimit == 0)
                                    pointarr = new Point[] { new Point(X_4, Y_4),
                                        new Point(X_5, Y_4), new Point(X_21, Y_205), new Point(X_246, Y_205) };
                                else
                                    pointarr = new Point[] { new Point(X_4, Y_4),
                                        new Point(X_5, Y_4), new Point(X_25, Y_20), new Point(X_246, Y_20) };
                            }
                            else
                            {
                                if (lowerLimit == 0)
                                    pointarr = new Point[] { new Point(X_4, Y_5),
                                        new Point(X_20, Y_5), new Point(X_21, Y_205), new Point(X_246, Y_205) };
                                else
                                    pointarr = new Point[] { new Point(X_4, Y_5),
                                        new Point(X_20, Y_5), new Point(X_25, Y_20), new Point(X_246, Y_20) };
                            }
                            break;
                        // Square root
                        case 1:
                            // lowerLimit is tested first here. CurrentLimits 0 gives (90,47),
                            // (102,47), (291,148), (306,148), falling down the image. Any other
                            // value gives (90,50), (106,50), (288,146), (306,146).
                            if (lowerLimit == 0)
                            {
                                if (upperLimit == 0)
                                    pointarr = new Point[] { new Point(X_4, Y_205),
                                        new Point(X_20, Y_205), new Point(X_249, Y_4), new Point(X_246, Y_4) };
                                else
                                    pointarr = new Point[] { new Point(X_4, Y_205),
                                        new Point(X_20, Y_205), new Point(X_21, Y_5), new Point(X_246, Y_5) };
                            }

                            else
                            {
                                if (upperLimit == 0)
                                    pointarr = new Point[] { new Point(X_4, Y_20),
                                        new Point(X_205, Y_20), new Point(X_249, Y_4), new Point(X_246, Y_4) };
                                else
                                    pointarr = new Point[] { new Point(X_4, Y_20),
                                        new Point(X_205, Y_20), new Point(X_21, Y_5), new Point(X_246, Y_5) };
                            }
                            break;
                        // Inverted linear
                        case 2:
                            // A five-point V with its low point at x 224. CurrentLimits 0 gives
                            // (28,47), (41,47), (224,148), (408,47), (422,47).
                            if (lowerLimit == 0)
                            {
                                if (upperLimit == 0)
                                    pointarr = new Point[] { new Point(X_INV4, Y_205),
                                        new Point(X_INV20, Y_205), new Point(X_INV21, Y_4), new Point(X_INV25, Y_205), new Point(X_INV24, Y_205) };
                                else
                                    pointarr = new Point[] { new Point(X_INV4, Y_205),
                                        new Point(X_INV20, Y_205), new Point(X_INV21, Y_5), new Point(X_INV25, Y_205), new Point(X_INV24, Y_205) };
                            }

                            else
                            {
                                if (upperLimit == 0)
                                    pointarr = new Point[] { new Point(X_INV4, Y_20),
                                        new Point(X_INV205, Y_20), new Point(X_INV21, Y_4), new Point(X_INV249, Y_20), new Point(X_INV24, Y_20) };
                                else
                                    pointarr = new Point[] { new Point(X_INV4, Y_20),
                                        new Point(X_INV205, Y_20), new Point(X_INV21, Y_5), new Point(X_INV249, Y_20), new Point(X_INV24, Y_20) };
                            }
                            break;
                        // Inverted square root
                        case 3:
                            // An inverted V with its peak at x 224 and outer level Y_4 or Y_5.
                            // CurrentLimits 0 gives (28,148), (41,148), (224,47), (408,148),
                            // (422,148).
                            if (lowerLimit == 0)
                            {
                                if (upperLimit == 0)
                                    pointarr = new Point[] { new Point(X_INV4, Y_4),
                                        new Point(X_INV5, Y_4), new Point(X_INV21, Y_205), new Point(X_INV246, Y_4), new Point(X_INV24, Y_4) };
                                else
                                    pointarr = new Point[] { new Point(X_INV4, Y_5),
                                        new Point(X_INV20, Y_5), new Point(X_INV21, Y_205), new Point(X_INV25, Y_5), new Point(X_INV24, Y_5) };
                            }

                            else
                            {
                                if (upperLimit == 0)
                                    pointarr = new Point[] { new Point(X_INV4, Y_4),
                                        new Point(X_INV5, Y_4), new Point(X_INV21, Y_20), new Point(X_INV246, Y_4), new Point(X_INV24, Y_4) };
                                else
                                    pointarr = new Point[] { new Point(X_INV4, Y_5),
                                        new Point(X_INV20, Y_5), new Point(X_INV21, Y_20), new Point(X_INV25, Y_5), new Point(X_INV24, Y_5) };

                            }
                            break;
                    }
                }
                else //Fixed loop current simulation
                {
                    // Uses the plain-int gradient, which already reflects the channel 2 override.
                    switch (gradient)
                    {
                        // Linear
                        case 0:
                        // Square root
                        case 1:
                            // All points share Y_5 (146), so this is a flat line from x 90 to 306.
                            pointarr = new Point[] { new Point(X_4, Y_5),
                                        new Point(X_20, Y_5), new Point(X_25, Y_5), new Point(X_246, Y_5) };

                            break;
                        // Inverted linear
                        case 2:
                        // Inverted square root
                        case 3:
                            // A single flat line at y 146 from x 28 to x 422.
                            pointarr = new Point[] { new Point(X_INV4, Y_5),
                                        new Point(X_INV24, Y_5) };
                            break;
                    }
                }
            }

            // Stored before loading, so the base-class field holds the chosen name even if the
            // load throws.
            this.pictureFilename = backgroundPictureFilename;

            // Looked up in the pages subfolder of pictPath through the base-class loader.
            Image startPage = PictureGenerator.LoadPictureFile(
                this.pictPath, @"pages\" + backgroundPictureFilename);

            // Stretched over the whole bitmap first, so the curve drawn next sits on top.
            canvas.DrawImage(startPage, 0, 0, this.standardPictureWidth, this.standardPictureHeight);

            Pen linkingPen = new Pen(Color.Red, 2);

            // DrawLines joins consecutive points into one open polyline, so the order of the array
            // is the shape.
            canvas.DrawLines(linkingPen, pointarr);

            return picture;
        }
    }


    /// <summary>
    /// picturegenerator for elements on page ele details
    /// </summary>
    public class PictureGeneratorStromAusgang2FmcwV2 : PictureGeneratorStromFmcwV2
    {
        /// <summary>
        /// ctor.
        /// </summary>
        public PictureGeneratorStromAusgang2FmcwV2()
            : base()
        {
            // Runs after the base constructor, so getPicture reads the AnalogChannel2_* variables
            // and the AnalogChannel2_CurrentOutputData_CurrentLimits setting.
            this.currentOutput = "2";
        }
    }
}
