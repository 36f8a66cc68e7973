/*
 * Plots pairs of values from two instance-variable arrays as a graph bitmap. One unit variable
 * decides which pair of arrays, axis labels and regression type are used. The points are then
 * sorted by x, while a side list remembers each point's original index, and the selection is
 * translated through that list before ProTracLintabGraph draws. Without instance data or usable
 * arrays a stored image is loaded instead, and a failed load yields a blank 10×10 bitmap.
 */
using System;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorProTracTempComp : PictureGenerator
    {
        public PictureGeneratorProTracTempComp()
        {
        }

        override protected System.Drawing.Bitmap getPicture(string selectedItem)
        {
            System.Drawing.Bitmap resultBitmap = null;

            // Used only when there is no instance data; once instance data exists it is replaced
            // by lin_128.bmp below.
            string relImagePath = pictPath + @"pages\lin_0.bmp";
            if (instData != null)
            {

                DtmLibrary.UnitList unitList = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(2);
                DtmLibrary.ProTracFunctions proFunc = new DtmLibrary.ProTracFunctions();
                DtmLibrary.DtmMethodArgument arg = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(instData, context, dictionary);

                string TemperaturUnitStr = unitList.Unit(arg.Variables.GetVariable("TempCompUnit").ValueInt);
                string DensityUnitStr = unitList.Unit(proFunc.GetAdjustmentUnit(arg));
                ProTracLintabGraph.RegressionType type = ProTracLintabGraph.RegressionType.linear;
                // At most 4 points are plotted in the first branch and 8 in the other. For
                // example, a TempCompPoints of 12 is cut to 8 below, and a count of zero or less
                // leaves the sort loop unrun.
                int Anzahl = 0;

                ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray arrayTemp;
                ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray arrayDensity;
                int endIndex = 0;

                if (arg.Variables.GetVariable("DensityAdjustUnit").ValueInt == 104)
                {
                    ProTracLintabGraph.XAxiesText(DensityUnitStr);
                    ProTracLintabGraph.YAxiesText(dictionary.Text("7871") + " /°F");

                    arrayTemp = instData.GetVariable("TempCompApiDensity") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray;
                    arrayDensity = instData.GetVariable("TempCompApiCoeff") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray;
                    endIndex = arg.Variables.GetVariable("TempCompApiPoints").ValueInt;

                    type = ProTracLintabGraph.RegressionType.step_degAPI;
                    Anzahl = 4;
                }
                else
                {
                    ProTracLintabGraph.XAxiesText(dictionary.Text("19") + " (" + TemperaturUnitStr + ")");
                    ProTracLintabGraph.YAxiesText(dictionary.Text("2914") + " (" + DensityUnitStr + ")");

                    arrayTemp = instData.GetVariable("TempCompTemp") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray;
                    arrayDensity = instData.GetVariable("TempCompDensity") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray;
                    endIndex = arg.Variables.GetVariable("TempCompPoints").ValueInt;

                    Anzahl = 8;
                }

                // These settings sit on the graph class and are set before GetBitmap is called
                // further down.
                ProTracLintabGraph.MinMax(0, 100, 0, 10);
                ProTracLintabGraph.Regression(type);

                if (endIndex > Anzahl)
                    endIndex = Anzahl;



                relImagePath = pictPath + "pages\\" + "lin_128.bmp";



                // Both arrays must be present and their runtime type name must end with
                // InstanceVariableArray; otherwise resultBitmap stays null and the lin_128.bmp
                // file is loaded instead.
                if (arrayDensity != null && arrayTemp != null && arrayDensity.GetType().ToString().EndsWith("InstanceVariableArray") && arrayTemp.GetType().ToString().EndsWith("InstanceVariableArray"))
                {
                    System.Collections.ArrayList listTemp = new System.Collections.ArrayList();
                    System.Collections.ArrayList arrayPressure = new System.Collections.ArrayList();
                    System.Collections.ArrayList arrayIndex = new System.Collections.ArrayList();


                    // Insertion sort that keeps listTemp ascending and moves the density values
                    // and original indices in step. A value above the current last entry is
                    // appended; otherwise the inner loop scans back for the nearest smaller entry
                    // and inserts after it, or at 0 if none is smaller. Example: temperatures 10,
                    // 30, 20 yield listTemp 10, 20, 30 and arrayIndex 0, 2, 1.
                    for (int i = 0; i < endIndex; i++)
                    {
                        if (i == 0 || arrayTemp.Variables[i].ValueDbl > (double)listTemp[i - 1])
                        {
                            listTemp.Add(arrayTemp.Variables[i].ValueDbl);
                            arrayPressure.Add(arrayDensity.Variables[i].ValueDbl);
                            arrayIndex.Add(i);
                        }
                        else
                        {
                            int x = 0;
                            for (int j = i - 2; j >= 0; j--)
                            {
                                if (arrayTemp.Variables[i].ValueDbl > (double)listTemp[j])
                                {
                                    x = j + 1;

                                    break;
                                }
                            }

                            listTemp.Insert(x, arrayTemp.Variables[i].ValueDbl);
                            arrayPressure.Insert(x, arrayDensity.Variables[i].ValueDbl);
                            arrayIndex.Insert(x, i);

                        }

                    }


                    double[] xVal = (double[])listTemp.ToArray(typeof(System.Double));
                    double[] yVal = (double[])arrayPressure.ToArray(typeof(System.Double));

                    // The selection is an original point number, and IndexOf converts it to its
                    // sorted position, giving -1 if that point is not among the plotted ones. If
                    // parsing fails, index stays 0.
                    if (selectedItem != "")
                    {
                        int index = 0;
                        try
                        {
                            index = int.Parse(selectedItem);
                            index = arrayIndex.IndexOf(index);
                        }
                        catch { }
                        resultBitmap = ProTracLintabGraph.GetBitmap(xVal, yVal, 360, 200, index);
                    }
                    else
                    {
                        resultBitmap = ProTracLintabGraph.GetBitmap(xVal, yVal, 360, 200);
                    }
                }

            }

            // Set from relImagePath even when the graph was drawn, so it names lin_128.bmp
            // whenever instance data exists and lin_0.bmp otherwise.
            pictureFilename = System.IO.Path.GetFileName(relImagePath);

            try
            {
                // The file is loaded only when no graph was produced; any load error is logged and
                // a blank 10×10 bitmap is returned instead.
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
