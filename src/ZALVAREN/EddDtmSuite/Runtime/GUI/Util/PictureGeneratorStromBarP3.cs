/*
 * Draws a current-output diagram. A background image is chosen from the gradient type and the
 * error-current type, and a red polyline is laid over it. The polyline's corner points come from
 * the min/max current settings or, in fixed loop-current mode, from the gradient alone. Every
 * setting is read through instData. The currentOutput field decides whether the
 * MainCurrentOutput_* variables or the AnalogChannel2_* variables are used, and the derived class
 * only sets that field to "2". The background and the curve are two separate lookups, and each
 * keeps its own fallback when a code falls outside the handled cases.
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
    public class PictureGeneratorStromBarP3 : PictureGenerator
    {
        /// <summary>
        /// Picks which output getPicture reads. Only the exact string "2" switches to the
        /// AnalogChannel2_* variables; any other value keeps the main-output and LoopCurrentMode
        /// variables.
        /// </summary>
        protected string currentOutput;

        /// <summary>
        /// ctor.
        /// </summary>
        public PictureGeneratorStromBarP3()
        {
            // Defaults to the main output. A derived constructor runs after this one and can
            // overwrite the value.
            this.currentOutput = "1";
        }

        /// <summary>
        /// Builds a new bitmap on every call. selectedItem is not read, so the result depends only
        /// on instData, currentOutput and the size and path fields of the base class.
        /// </summary>
        protected override Bitmap getPicture(string selectedItem)
        {
            Bitmap picture;

            // All coordinates below are absolute pixels on this bitmap. The curve lines up with
            // the background only because the background is stretched to exactly this size.
            picture = new Bitmap(this.standardPictureWidth, this.standardPictureHeight);
            Graphics canvas = Graphics.FromImage(picture);
            string backgroundPictureFilename = "PgXX_Current_Grid.png";
            // Fallback curve of four default Point values, all at (0,0). It is what gets drawn
            // when instData is null or the gradient code matches no case.
            Point[] pointarr = new Point[4];


            // Without instData, all three settings become -1. That value matches none of the
            // switch cases, so the default grid background stays.
            var errorCurrentType = this.instData != null ? this.instData.GetVariable("MainCurrentOutput_Configuration_ErrorCurrentType").ValueInt : -1;

            var analogCurrentMode = this.instData != null ? this.instData.GetVariable("LoopCurrentMode").ValueInt : -1;

            var gradientType = this.instData != null ? this.instData.GetVariable("MainCurrentOutput_Configuration_GradientType").ValueInt : -1;

            // For the second output, all three settings are replaced together, and the main-output
            // values read above are discarded.
            if (this.currentOutput == "2" && this.instData != null)
            {
                errorCurrentType = this.instData.GetVariable("AnalogChannel2_CurrentOutputData_ErrorCurrentType").ValueInt;
                analogCurrentMode = this.instData.GetVariable("AnalogChannel2_LoopCurrentMode").ValueInt;
                gradientType = this.instData.GetVariable("AnalogChannel2_CurrentOutputData_GradientType").ValueInt;
            }

            // Codes 0 and 1 share one family of background images, and codes 2 and 3 share the
            // Grid2 family. Within each family, only the error-current type tells the backgrounds
            // apart.
            switch (gradientType)
            {
                // Linear
                case 0:
                // Square root
                case 1:
                    // An error-current type outside 0..4 leaves the default grid image in place.
                    // Types 2 and 4 resolve to the same file.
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
                    // The same error-type mapping as above, but onto the Grid2 images. A gradient
                    // code outside 0..3 skips both mappings and keeps the default grid.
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
            int A = 90;
            int B = 103;
            int C = 102;
            int D = 106;
            int E = 288;
            int F = 292;
            int G = 291;
            int H = 306;
            int I = 148;
            int J = 146;
            int K = 50;
            int L = 47;
            int M = 28;
            int N = 41;
            int O = 41;
            int P = 44;
            int Q = 224;
            int R = 405;
            int S = 408;
            int T = 408;
            int U = 422;

            // The curve is computed only when instData exists. Otherwise the array of origin
            // points from above is drawn.
            if (this.instData != null)
            {
                int minCurrent;
                int maxCurrent;
                // Read from the main output here. It is replaced below only when the mode is not 0
                // and channel 2 is selected. The fixed-mode branch uses gradientType instead.
                var gradient = this.instData.GetVariable("MainCurrentOutput_Configuration_GradientType").ValueInt;

                // Any mode other than 0 selects the curve that depends on min and max. Inside this
                // block instData is present, so the -1 placeholder cannot reach this test.
                if (analogCurrentMode != 0)
                {
                    minCurrent = this.instData.GetVariable("MainCurrentOutput_Configuration_MinCurrent").ValueInt;
                    maxCurrent = this.instData.GetVariable("MainCurrentOutput_Configuration_MaxCurrent").ValueInt;

                    // Channel 2 overrides min, max and gradient together, so all three values come
                    // from the same output.
                    if (this.currentOutput == "2")
                    {
                        minCurrent = this.instData.GetVariable("AnalogChannel2_CurrentOutputData_MinCurrent").ValueInt;
                        maxCurrent = this.instData.GetVariable("AnalogChannel2_CurrentOutputData_MaxCurrent").ValueInt;
                        gradient = this.instData.GetVariable("AnalogChannel2_CurrentOutputData_GradientType").ValueInt;
                    }

                    // The curve is chosen from the gradient code and two tests against zero. Min
                    // and max are compared only with 0, so every non-zero value takes the same
                    // branch.
                    switch (gradient)
                    {
                        // Linear
                        case 0:
                            // Example: minCurrent 0 and maxCurrent 1 take the inner else branch
                            // and give (90,148), (103,148), (292,47), (306,47). That is a flat
                            // start, a segment up the image (GDI+ y grows downward) and a flat
                            // end.
                            if (minCurrent == 0)
                            {
                                if (maxCurrent == 0)
                                    pointarr = new Point[] { new Point(A, I),
                                        new Point(B, I), new Point(E, K), new Point(H, K) };
                                else
                                    pointarr = new Point[] { new Point(A, I),
                                        new Point(B, I), new Point(F, L), new Point(H, L) };
                            }
                            else
                            {
                                if (maxCurrent == 0)
                                    pointarr = new Point[] { new Point(A, J),
                                        new Point(D, J), new Point(E, K), new Point(H, K) };

                                else
                                    pointarr = new Point[] { new Point(A, J),
                                        new Point(D, J), new Point(F, L), new Point(H, L) };
                            }
                            break;
                        // Square root
                        case 1:
                            if (maxCurrent == 0)
                            {
                                if (minCurrent == 0)
                                    pointarr = new Point[] { new Point(A, K),
                                        new Point(D, K), new Point(G, I), new Point(H, I) };
                                else
                                    pointarr = new Point[] { new Point(A, K),
                                        new Point(D, K), new Point(E, J), new Point(H, J) };
                            }

                            else
                            {
                                if (minCurrent == 0)
                                    pointarr = new Point[] { new Point(A, L),
                                        new Point(C, L), new Point(G, I), new Point(H, I) };
                                else
                                    pointarr = new Point[] { new Point(A, L),
                                        new Point(C, L), new Point(E, J), new Point(H, J) };
                            }
                            break;
                        // Inverted linear
                        case 2:
                            if (maxCurrent == 0)
                            {
                                if (minCurrent == 0)
                                    pointarr = new Point[] { new Point(M, K),
                                        new Point(P, K), new Point(Q, I), new Point(R, K), new Point(U, K) };
                                else
                                    pointarr = new Point[] { new Point(M, K),
                                        new Point(P, K), new Point(Q, J), new Point(R, K), new Point(U, K) };
                            }

                            else
                            {
                                if (minCurrent == 0)
                                    pointarr = new Point[] { new Point(M, L),
                                        new Point(O, L), new Point(Q, I), new Point(S, L), new Point(U, L) };
                                else
                                    pointarr = new Point[] { new Point(M, L),
                                        new Point(O, L), new Point(Q, J), new Point(S, L), new Point(U, L) };
                            }
                            break;
                        // Inverted square root
                        case 3:
                            if (maxCurrent == 0)
                            {
                                if (minCurrent == 0)
                                    pointarr = new Point[] { new Point(M, I),
                                        new Point(N, I), new Point(Q, K), new Point(T, I), new Point(U, I) };
                                else
                                    pointarr = new Point[] { new Point(M, J),
                                        new Point(P, J), new Point(Q, K), new Point(R, J), new Point(U, J) };
                            }

                            else
                            {
                                if (minCurrent == 0)
                                    pointarr = new Point[] { new Point(M, I),
                                        new Point(N, I), new Point(Q, L), new Point(T, I), new Point(U, I) };
                                else
                                    pointarr = new Point[] { new Point(M, J),
                                        new Point(P, J), new Point(Q, L), new Point(R, J), new Point(U, J) };
                            }
                            break;
                    }
                }
                else //Fixed loop current simulation
                {
                    // The fixed simulation switches on gradientType from the top of the method,
                    // which already includes the channel 2 override.
                    switch (gradientType)
                    {
                        // Linear
                        case 0:
                        // Square root
                        case 1:
                            // All four points share y J (146), so this is a horizontal line from x
                            // 90 to 306.
                            pointarr = new Point[] { new Point(A, J),
                                        new Point(D, J), new Point(F, J), new Point(H, J) };

                            break;
                        // Inverted linear
                        case 2:
                        // Inverted square root
                        case 3:
                            // Only two points: one horizontal line at y 146 from x 28 to x 422. A
                            // gradient code outside 0..3 leaves the origin fallback.
                            pointarr = new Point[] { new Point(M, J),
                                        new Point(U, J) };
                            break;
                    }
                }
            }

            // The chosen name is stored in the base-class field before loading, so it is recorded
            // even if loading the file then fails.
            this.pictureFilename = backgroundPictureFilename;

            // The base-class loader looks the image up in the pages subfolder of pictPath.
            Image startPage = PictureGenerator.LoadPictureFile(
                this.pictPath, @"pages\" + backgroundPictureFilename);

            // The background is drawn first, so the red curve lands on top of it.
            canvas.DrawImage(startPage, 0, 0, this.standardPictureWidth, this.standardPictureHeight);

            Pen linkingPen = new Pen(Color.Red, 2);

            // DrawLines joins consecutive points into one open polyline, so the order of the array
            // defines the shape of the curve.
            canvas.DrawLines(linkingPen, pointarr);

            return picture;
        }
    }


    /// <summary>
    /// picturegenerator for elements on page ele details
    /// </summary>
    public class PictureGeneratorStromAusgang2BarP3 : PictureGeneratorStromBarP3
    {
        /// <summary>
        /// ctor.
        /// </summary>
        public PictureGeneratorStromAusgang2BarP3()
            : base()
        {
            // Runs after the base constructor, so "2" wins and getPicture reads the
            // AnalogChannel2_* variables. Nothing else differs from the base class.
            this.currentOutput = "2";
        }
    }
}
