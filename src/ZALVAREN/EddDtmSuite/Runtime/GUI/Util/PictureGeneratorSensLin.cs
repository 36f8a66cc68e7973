/*
 * Draws a graph from the SensLinTabX and SensLinTabY instance arrays through SensLintabGraph and
 * returns it as a bitmap. Range and axis labels are set on the graph class first; then the point
 * values are copied out by name and drawn, with the selected point passed straight through.
 * Without instance data, or when no graph results, a stored image is loaded, and a failed load
 * yields a blank 10×10 bitmap.
 */
using System;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorSensLin : PictureGenerator
    {
        public PictureGeneratorSensLin()
        {
        }


        override protected System.Drawing.Bitmap getPicture(string selectedItem)
        {

            System.Drawing.Bitmap resultBitmap = null;

            string relImagePath = pictPath + @"pages\lin_0.bmp";
            if (instData != null)
            {

                SensLintabGraph.MinMax(-10000, 10000);
                SensLintabGraph.XAxiesText(dictionary.Text("axel_sId_12", "bar"));
                SensLintabGraph.YAxiesText(dictionary.Text("axel_sId_13", "bar"));

                relImagePath = pictPath + "pages\\" + "lin_128.bmp";



                // These are direct casts, so a variable of another type throws here rather than
                // skipping the graph.
                ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray arrayX = (ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)instData.GetVariable("SensLinTabX");
                ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray arrayY = (ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)instData.GetVariable("SensLinTabY");

                if (arrayY.GetType().ToString().EndsWith("InstanceVariableArray") && arrayX.GetType().ToString().EndsWith("InstanceVariableArray"))
                {
                    double[] xVal = new double[arrayX.Variables.Count];
                    double[] yVal = new double[arrayY.Variables.Count];
                    // Element values are looked up by name with the index appended, so i = 3 reads
                    // SensLinTabX3 and SensLinTabY3. The point count is taken from the X array.
                    for (int i = 0; i < arrayX.Variables.Count; i++)
                    {
                        xVal[i] = arrayX.Variables["SensLinTabX" + i.ToString()].ValueDbl;
                        yVal[i] = arrayY.Variables["SensLinTabY" + i.ToString()].ValueDbl;
                    }

                    if(selectedItem != "")
                    {
                        int index = 0;
                        try
                        {
                            // Unlike the ProTrac graph, the parsed number is used as the index
                            // unchanged, since the points are not reordered; a failed parse leaves
                            // 0.
                            index = int.Parse(selectedItem);
                        }
                        catch { }
                        resultBitmap = SensLintabGraph.GetBitmap(xVal, yVal, 260, 200, index);
                    }
                    else
                    {
                        resultBitmap = SensLintabGraph.GetBitmap(xVal, yVal, 260, 200);
                    }

                }

            }



            // Names lin_128.bmp whenever instance data exists, even if the graph was drawn.
            pictureFilename = System.IO.Path.GetFileName(relImagePath);

            try
            {
                if (resultBitmap == null)
                    resultBitmap = new System.Drawing.Bitmap(relImagePath);
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debugger.Log(0, "err", relImagePath + " error" + ex.Message + ex.StackTrace);
                return new System.Drawing.Bitmap(10, 10);
            }
            return resultBitmap;
        }


        public override string PictureFile
        {
            get
            {
                return @"pages\Pg*_LIN_*";
            }

        }

    }
}
