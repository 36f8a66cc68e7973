/*
 * Turns a block's linearization table into documentation XML, but only when the block's
 * linearization type selector is 128 or higher. A LinTabManager is first loaded with the
 * adjustment, scaling and vessel geometry values and with the table points. It then supplies the
 * derived distance, height, percent, linearized percent and scaled values used in the output. Two
 * tables are built: one lists each stored point, the other lists only points between 0 and 100
 * percent plus interpolated rows where the curve crosses those limits. The table, a chart picture,
 * an optional tank dimension element and a scaled page with an adjustment summary are then
 * attached to the parent element in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.DataObjects;
using ZALVAREN.Documentation.Contracts.Enums;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        /// <summary>
        /// Adds the linearization elements for block BlockNo under parentElement; sPageName only
        /// names the chart parameter. Nothing is added when the selector variable is missing or
        /// below 128. Any exception stops the method silently and leaves whatever was already
        /// attached to parentElement in place.
        /// </summary>
        private void LinearisierungFlex80(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                // Linearisation - Curve
                int MaxPoints = -1;

                // Chart image name, also the key passed to GenerateLinPicture so the Image element
                // and the generated picture match; block 0 gives "LinearizationCurve", block 2
                // gives "LinearizationCurve2".
                string curveName = "LinearizationCurve";
                if (BlockNo > 0)
                {
                    curveName += BlockNo.ToString();
                }

                // The selector is looked up per block; when it is missing the method returns
                // without adding anything.
                InstanceVariable linTypeSel = VariablesAccess.GetInstanceVariable("LinearisationTypeSel", BlockNo);
                if (linTypeSel != null)
                {
                    // The selector value is copied first, but below 128 the method does nothing
                    // further. At 128 or above, MaxPoints becomes -1, and that -1 is the index
                    // argument of every later VariablesAccess lookup of LinTabX and LinTabY.
                    MaxPoints = linTypeSel.ValueInt;
                    if (linTypeSel.ValueInt >= 128)
                    {
                        MaxPoints = -1;
                        // This value is read again near the end: when its text starts with "<" it
                        // is deserialized as a curve definition.
                        InstanceVariable variable = VariablesAccess.GetInstanceVariable("LinTabX", MaxPoints);
                        string tankDefStr = variable.ValueStr;

                        //--------------------------------------------------------------------------

                        P3Functions P3functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                        // Argument bundle for the P3Functions lookups, which return the parameter
                        // names of the scaling unit, minimum and maximum scale and scaling format
                        // used below.
                        ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument p3Arg = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
                        ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList unitList = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(2);
                        double VesselHeightGrayed0 = 0.0;
                        double VesselHeightGrayed100 = 100.0;
                        // Unit index of the device; its text labels the distance and height
                        // columns, and the index is the source unit when tank heights are
                        // converted.
                        int deviceUnitIdx = devData.GetVariable("DeviceUnit").ValueInt;

                        string deviceUnit = unitList.Unit(deviceUnitIdx);

                        int scalingUnitIdx = devData.GetVariable(P3functions.GetParNameScalingUnit(p3Arg)).ValueInt;
                        string scalingUnit = unitList.Unit(scalingUnitIdx);

                        // Column header texts: percent and linearized percent carry a fixed "[%]"
                        // suffix, while the scaled header carries the device unit.
                        string lTabPercStr = dictionary.Text("78") + " [%]";
                        string lTabLinStr = dictionary.Text("2610") + " [%]";
                        string lTabsScaledStr = dictionary.Text("8") + " [" + deviceUnit + "]";

                        // Three-decimal fallback formats; all three are replaced further down
                        // before any value is formatted with them.
                        string linTabXFormat = "0.000";
                        string linTabScaledFormat = "0.000";
                        string deviceUnitFormat = "0.000";

                        // The manager holds the geometry and the point table; every derived value
                        // in both tables and in the scaled summary is read from it.
                        ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManager linTab = new ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManager();

                        double correctedAdj0 = 0.0;
                        double correctedAdj100 = 100.0;
                        // The physical min/max adjustment and their percent values are normalized
                        // into distances for 0 % and 100 %, returned through the two ref arguments
                        // and copied into the manager as AdjDist0 and AdjDist100.
                        DtmMethodsBase.NormalizePhysAdjTo100Percent(devData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl,
                                                                    devData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl,
                                                                    devData.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl,
                                                                    devData.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl,
                                                                    ref correctedAdj0, ref correctedAdj100);

                        linTab.AdjDist0 = (float)correctedAdj0;
                        linTab.AdjDist100 = (float)correctedAdj100;
                        // The manager receives all scale and geometry settings here, before any
                        // table point is loaded and before CalculateToScaledTank runs.
                        linTab.Scale0 = (float)devData.GetVariable(P3functions.GetParNameMinScale(p3Arg)).ValueDbl;
                        linTab.Scale100 = (float)devData.GetVariable(P3functions.GetParNameMaxScale(p3Arg)).ValueDbl;
                        linTab.SocketH = (float)devData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
                        linTab.VesselH = (float)devData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
                        linTab.ScalingUnit = scalingUnitIdx;
                        linTab.ScalingFormat = devData.GetVariable(P3functions.GetParNameScalingFormat(p3Arg)).ValueInt;

                        // The points come straight from devData here; the table rows further down
                        // read the same names through VariablesAccess.
                        InstanceVariableArray xPoints = (InstanceVariableArray)devData.GetVariable("LinTabX");
                        InstanceVariableArray yPoints = (InstanceVariableArray)devData.GetVariable("LinTabY");

                        for (int i = 0; i < xPoints.Variables.Count; i++)
                        {
                            float curveX = (float)xPoints.Variables[i].ValueDbl; // in %
                            float curveY = (float)yPoints.Variables[i].ValueDbl;

                            // Each point is passed with its index; the loop stops after the first
                            // X of 100 % or more, so that point is the last one loaded. For X
                            // values 0, 40, 100, 0 only the first three reach the manager.
                            linTab.InitPercentTablePoint(curveX, curveY, i);

                            if (curveX >= 100.0f)
                                break;
                        }
                        // fill in not used hight and and scaled tank
                        linTab.CalculateToScaledTank();

                        float linTabScaled0 = linTab.GetDisplayedScaled(0);
                        float linTabScaled100 = linTab.GetDisplayedScaled(100);

                        VesselHeightGrayed0 = linTabScaled0;
                        VesselHeightGrayed100 = linTabScaled100;

                        // Decimal counts become custom format strings, so a FormatInfo of 2 gives
                        // "0.00". The X format is used for the raw X and Y values and for both
                        // percent columns.
                        linTabXFormat = "0." + new string('0', (int)paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo", 3));
                        deviceUnitFormat = "0." + new string('0', P3functions.FormatInfoDeviceUnit(p3Arg));
                        linTabScaledFormat = "0." + new string('0', devData.GetVariable(P3functions.GetParNameScalingFormat(p3Arg)).ValueInt);

                        //--------------------------------------------------------------------------
                        string adjTxtA = linTab.Scale100.ToString("0." + new string('0', linTab.ScalingFormat)) + " " + scalingUnit;
                        // Uses deviceUnitFormat, so it has to stay after the format lines. The
                        // value is the span between the two adjustment distances, e.g. AdjDist0 10
                        // and AdjDist100 2 give "8.000" plus the device unit when three decimals
                        // are set.
                        string adjTxtB = (linTab.AdjDist0 - linTab.AdjDist100).ToString(deviceUnitFormat) + " " + deviceUnit;

                        // The localized sentence has both values inserted; it is then cut into the
                        // label text before the first value and the text between the two values.
                        string vesselHeightText = dictionary.Text("devA_sId_130326_103759", adjTxtA, adjTxtB);

                        // Example: "Volume 100.00 l at height 8.000 m" gives "Volume" as first
                        // label and "at height" as second. If either value is not found, or the
                        // height value comes first, a Remove call throws and the outer catch ends
                        // the method before anything reaches parentElement.
                        int firstAdjunstment = vesselHeightText.IndexOf(adjTxtA);
                        int secondAdjunstment = vesselHeightText.IndexOf(adjTxtB);

                        string firstAdjustmentText = vesselHeightText.Remove(firstAdjunstment, vesselHeightText.Length - firstAdjunstment).Trim();
                        string secondAdjustmentText = vesselHeightText.Remove(secondAdjunstment, vesselHeightText.Length - secondAdjunstment).Remove(0, firstAdjunstment + adjTxtA.Length).Trim();
                        //--------------------------------------------------------------------------

                        SXmlElement linTabElement = new SXmlElement("Parameter");
                        // First parameter wraps a four-column table of all stored points; its
                        // visibility and synchronization come from the LinTabX variable.
                        Documentation.AddAttribute("Name", "LinTab", linTabElement);
                        Documentation.AddAttribute("Text", dictionary.Text("devB_sId_121114_160359"), linTabElement);
                        Documentation.AddAttribute("Visible", VariablesAccess.IsVisible("LinTabX", MaxPoints).ToString(), linTabElement);
                        Documentation.AddAttribute("Synchronized", VariablesAccess.IsSyncronized("LinTabX", MaxPoints).ToString(), linTabElement);

                        SXmlElement linTabTable = new SXmlElement("Table");
                        Documentation.AddAttribute("Name", "LinTab", linTabTable);
                        Documentation.AddAttribute("Visible", true.ToString(), linTabTable);

                        SXmlElement numberColumn = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Numbers", numberColumn);
                        Documentation.AddAttribute("Text", "ID", numberColumn);

                        SXmlElement percentColumn = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Percent", percentColumn);
                        Documentation.AddAttribute("Text", lTabPercStr, percentColumn);

                        SXmlElement linPercentColumn = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "LinPercent", linPercentColumn);
                        Documentation.AddAttribute("Text", lTabLinStr, linPercentColumn);

                        SXmlElement scaledColumn = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Scaled", scaledColumn);
                        Documentation.AddAttribute("Text", lTabsScaledStr, scaledColumn);

                        // Second parameter, shown on the scaled page, wraps a six-column table of
                        // distance, filling height, percent, linearized percent and scaled value,
                        // limited to the 0–100 % range.
                        SXmlElement linTabElement2Py = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", "LinTabSkaled", linTabElement2Py);
                        Documentation.AddAttribute("Text", dictionary.Text("devA_sId_130326_110816"), linTabElement2Py);
                        Documentation.AddAttribute("Visible", VariablesAccess.IsVisible("LinTabX", MaxPoints).ToString(), linTabElement2Py);
                        Documentation.AddAttribute("Synchronized", VariablesAccess.IsSyncronized("LinTabX", MaxPoints).ToString(), linTabElement2Py);

                        SXmlElement linTabTableScaled = new SXmlElement("Table");
                        Documentation.AddAttribute("Name", "LinTabSkaled", linTabTableScaled);
                        Documentation.AddAttribute("Visible", true.ToString(), linTabTableScaled);

                        SXmlElement numberColumn2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Numbers2", numberColumn2);
                        Documentation.AddAttribute("Text", "ID", numberColumn2);

                        SXmlElement heightColumn2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Distance2", heightColumn2);
                        Documentation.AddAttribute("Text", dictionary.Text("8") + " [" + deviceUnit + "]", heightColumn2);

                        SXmlElement fillingHightColumn2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "FillingHight2", fillingHightColumn2);
                        Documentation.AddAttribute("Text", dictionary.Text("2003") + " [" + deviceUnit + "]", fillingHightColumn2);

                        SXmlElement percentColumn2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Percent2", percentColumn2);
                        Documentation.AddAttribute("Text", dictionary.Text("9") + " [%]", percentColumn2);

                        SXmlElement linPercentColumn2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "LinPercent2", linPercentColumn2);
                        Documentation.AddAttribute("Text", dictionary.Text("11") + " [%]", linPercentColumn2);

                        SXmlElement scaledColumn2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Scaled2", scaledColumn2);
                        Documentation.AddAttribute("Text", dictionary.Text("10") + " [" + scalingUnit + "]", scaledColumn2);

                        // Row values are read through VariablesAccess with the same -1 index as
                        // the visibility checks.
                        InstanceVariableArray arrArg1 = VariablesAccess.GetInstanceVariable("LinTabX", MaxPoints) as InstanceVariableArray;
                        InstanceVariableArray arrArg2 = VariablesAccess.GetInstanceVariable("LinTabY", MaxPoints) as InstanceVariableArray;

                        // Sized to the full array; entries after the stop point stay 0, and only
                        // the first GetPointsCount entries are passed to the chart.
                        double[] xAxisValues = new double[arrArg1.Variables.Count];
                        double[] yAxisValues = new double[arrArg2.Variables.Count];

                        // MinValue marks that there is no previous point yet. The crossing checks
                        // exclude it, so the first point never produces an interpolated row, even
                        // though MinValue lies below both 0 and 100.
                        float OldPerc = float.MinValue;
                        double OldDist = double.MinValue;
                        int counter = 0;

                        for (int i = 0; i < arrArg1.Variables.Count; i++)
                        {
                            // Values
                            string tmpArg1Val = arrArg1.Variables[i].ValueStr;
                            // Values are parsed from their string form and reformatted with the X
                            // format; dx also feeds every manager lookup for this row.
                            double dx = DtmMethodsBase.DoubleParse(tmpArg1Val);
                            tmpArg1Val = dx.ToString(linTabXFormat);

                            string tmpArg2Val = arrArg2.Variables[i].ValueStr;
                            tmpArg2Val = DtmMethodsBase.DoubleParse(tmpArg2Val).ToString(linTabXFormat);

                            // Displayed percent of this point; it drives the range filter and both
                            // crossing checks of the second table.
                            float percent = linTab.GetDisplayedPercent((float)dx);

                            string linTabDistance = linTab.GetDisplayedDistance((float)dx).ToString(deviceUnitFormat);
                            string linTabHeight = linTab.GetDisplayedHeight((float)dx).ToString(deviceUnitFormat);
                            string linTabPercent = percent.ToString(linTabXFormat);
                            string linTabPercentLin = linTab.GetDisplayedLinPercent((float)dx).ToString(linTabXFormat);
                            string linTabScaledValue = linTab.GetDisplayedScaled((float)dx).ToString(linTabScaledFormat);

                            // Values
                            AddParameter("Number_" + (i + 1), (i + 1).ToString(), (i + 1).ToString(), numberColumn);
                            AddParameter("LinTabX_" + (i + 1), (i + 1).ToString(), tmpArg1Val, percentColumn);
                            AddParameter("LinTabY_" + (i + 1), (i + 1).ToString(), tmpArg2Val, linPercentColumn);
                            AddParameter("Scaled_" + (i + 1), (i + 1).ToString(), linTabDistance, scaledColumn);
                            //second Table
                            if ((percent >= 0.0f && OldPerc < 0.0f) && OldPerc != float.MaxValue && OldPerc != float.MinValue)
                            {
                                if (!(linTabPercent == 0.0f.ToString(linTabXFormat)))
                                {
                                    float calcVal = 0.0f;
                                    // Linear interpolation of X where the percent equals calcVal.
                                    // Example: previous X 10 at -5 % and this X 20 at 15 % give a
                                    // slope of 10/20 = 0.5, so calcX = 20 - 0.5 * 15 = 12.5.
                                    double calcX = dx - (dx - OldDist) / (percent - OldPerc) * (percent - calcVal);

                                    string calcDistance = linTab.GetDisplayedDistance((float)calcX).ToString(deviceUnitFormat);
                                    string calcHeight = linTab.GetDisplayedHeight((float)calcX).ToString(deviceUnitFormat);
                                    string calcPercent = linTab.GetDisplayedPercent((float)calcX).ToString(linTabXFormat);
                                    string calcLinPercent = linTab.GetDisplayedLinPercent((float)calcX).ToString(linTabXFormat);
                                    string calcLinTabScaledValue = linTab.GetDisplayedScaled((float)calcX).ToString(linTabScaledFormat);

                                    // The inserted row has an empty number. Its key uses i + 1 +
                                    // counter, and counter then grows by one, so this point and
                                    // all later rows move one key down. Example: a crossing before
                                    // the second point puts the inserted row at key 2 and the
                                    // point itself at key 3.
                                    AddParameter("Number2_" + (i + 1 + counter), (i + 1 + counter).ToString(), "", numberColumn2);
                                    AddParameter("Distance2_" + (i + 1 + counter), (i + 1 + counter).ToString(), calcDistance, heightColumn2);
                                    AddParameter("FillingHight2_" + (i + 1 + counter), (i + 1 + counter).ToString(), calcHeight, fillingHightColumn2);
                                    AddParameter("Percent2_" + (i + 1 + counter), (i + 1 + counter).ToString(), calcPercent, percentColumn2);
                                    AddParameter("LinPercent2_" + (i + 1 + counter), (i + 1 + counter).ToString(), calcLinPercent, linPercentColumn2);
                                    AddParameter("Scaled2_" + (i + 1 + counter), (i + 1 + counter).ToString(), calcLinTabScaledValue, scaledColumn2);
                                    counter++;
                                }
                            }
                            // Same handling for the 100 % limit. When one segment spans both
                            // limits, the 0 % row is inserted before the 100 % row because this
                            // check comes second.
                            if ((percent >= 100.0f && OldPerc < 100.0f) && OldPerc != float.MaxValue && OldPerc != float.MinValue)
                            {
                                if (!(linTabPercent == (100.0f).ToString(linTabXFormat)))
                                {
                                    float calcVal = 100.0f;
                                    // Example with calcVal 100: previous X 80 at 90 % and this X
                                    // 100 at 110 % give calcX = 100 - 1 * 10 = 90.
                                    double calcX = dx - (dx - OldDist) / (percent - OldPerc) * (percent - calcVal);

                                    string calcDistance = linTab.GetDisplayedDistance((float)calcX).ToString(deviceUnitFormat);
                                    string calcHeight = linTab.GetDisplayedHeight((float)calcX).ToString(deviceUnitFormat);
                                    string calcPercent = linTab.GetDisplayedPercent((float)calcX).ToString(linTabXFormat);
                                    string calcLinPercent = linTab.GetDisplayedLinPercent((float)calcX).ToString(linTabXFormat);
                                    string calcLinTabScaledValue = linTab.GetDisplayedScaled((float)calcX).ToString(linTabScaledFormat);

                                    AddParameter("Number2_" + (i + 1 + counter), (i + 1 + counter).ToString(), "", numberColumn2);
                                    AddParameter("Distance2_" + (i + 1 + counter), (i + 1 + counter).ToString(), calcDistance, heightColumn2);
                                    AddParameter("FillingHight2_" + (i + 1 + counter), (i + 1 + counter).ToString(), calcHeight, fillingHightColumn2);
                                    AddParameter("Percent2_" + (i + 1 + counter), (i + 1 + counter).ToString(), calcPercent, percentColumn2);
                                    AddParameter("LinPercent2_" + (i + 1 + counter), (i + 1 + counter).ToString(), calcLinPercent, linPercentColumn2);
                                    AddParameter("Scaled2_" + (i + 1 + counter), (i + 1 + counter).ToString(), calcLinTabScaledValue, scaledColumn2);
                                    counter++;
                                }
                            }
                            // Updated only after both crossing checks, which need the previous
                            // point's values.
                            OldPerc = percent;
                            OldDist = dx;
                            // Points outside 0–100 % are left out of the second table but still
                            // use up their index i, so keys can have gaps; a first point at -5 %
                            // leaves key 1 unused. The Number cell shows the original point number
                            // i + 1.
                            if (percent >= 0.0f && percent <= 100.0f)
                            {
                                AddParameter("Number2_" + (i + 1 + counter), (i + 1 + counter).ToString(), (i + 1).ToString(), numberColumn2);
                                AddParameter("Distance2_" + (i + 1 + counter), (i + 1 + counter).ToString(), linTabDistance, heightColumn2);
                                AddParameter("FillingHight2_" + (i + 1 + counter), (i + 1 + counter).ToString(), linTabHeight, fillingHightColumn2);
                                AddParameter("Percent2_" + (i + 1 + counter), (i + 1 + counter).ToString(), linTabPercent, percentColumn2);
                                AddParameter("LinPercent2_" + (i + 1 + counter), (i + 1 + counter).ToString(), linTabPercentLin, linPercentColumn2);
                                AddParameter("Scaled2_" + (i + 1 + counter), (i + 1 + counter).ToString(), linTabScaledValue, scaledColumn2);
                            }

                            // Chart data keeps the raw values, including points outside 0–100 %.
                            xAxisValues[i] = arrArg1.Variables[i].ValueDbl;
                            yAxisValues[i] = arrArg2.Variables[i].ValueDbl;
                            // Setting i to Count ends the loop after this point, the same stop
                            // rule as the manager loading loop.
                            if (arrArg1.Variables[i].ValueDbl >= 100.0)
                                i = arrArg1.Variables.Count;
                        }

                        // Columns are attached only after all rows are added, in the order listed
                        // here.
                        linTabTable.AddElement(numberColumn);
                        linTabTable.AddElement(percentColumn);
                        linTabTable.AddElement(linPercentColumn);
                        linTabTable.AddElement(scaledColumn);

                        linTabElement.AddElement(linTabTable);

                        linTabTableScaled.AddElement(numberColumn2);
                        linTabTableScaled.AddElement(heightColumn2);
                        linTabTableScaled.AddElement(fillingHightColumn2);
                        linTabTableScaled.AddElement(percentColumn2);
                        linTabTableScaled.AddElement(linPercentColumn2);
                        linTabTableScaled.AddElement(scaledColumn2);

                        linTabElement2Py.AddElement(linTabTableScaled);
                        //-------------------------------------------add linear curve cahrt---------------------------------
                        SXmlElement linearCurveParameter = new SXmlElement("Parameter");
                        // Chart parameter named after the page; its Image element refers to the
                        // picture by curveName.
                        Documentation.AddAttribute("Name", sPageName + "_Curve", linearCurveParameter);
                        Documentation.AddAttribute("Text", dictionary.Text("3343"), linearCurveParameter);
                        Documentation.AddAttribute("Visible", true.ToString(), linearCurveParameter);
                        Documentation.AddAttribute("Synchronized", true.ToString(), linearCurveParameter);

                        SXmlElement vesselAdjustmentImage = new SXmlElement("Image");
                        Documentation.AddAttribute("Name", curveName, vesselAdjustmentImage);
                        linearCurveParameter.AddElement(vesselAdjustmentImage);

                        double correctedHmin = 0;
                        double correctedHmax = 100;
                        // Sum of the socket distance and the vessel height, also the base of the
                        // tank heights below.
                        double deviceHeight = VariablesAccess.GetDblValue("LinarizationCurve_SensorZeroToVesselTopDistance") + VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight");
                        try
                        {
                            // Example: socket 0.5 and vessel 10 give a total of 10.5; a min
                            // physical value of 10.5 maps to 0 and a max physical value of 0.5
                            // maps to (10.5 - 0.5) / 10 * 100 = 100. A zero vessel height gives
                            // infinity or NaN rather than an exception; only a read that throws
                            // leaves the remaining value at 0 or 100.
                            correctedHmin = (deviceHeight - VariablesAccess.GetDblValue("Level_AdjustmentData_MinPhysicalValue")) / VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight") * 100;
                            correctedHmax = (deviceHeight - VariablesAccess.GetDblValue("Level_AdjustmentData_MaxPhysicalValue")) / VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight") * 100;
                        }
                        catch { }

                        // The picture list is created on first use, before GenerateLinPicture is
                        // called.
                        if(images == null) images = new List<Picture>();
                        var pointsCount = GetPointsCount(xAxisValues);
                        GenerateLinPicture(PictureGenerator, new LinearisationCurveDto
                        {
                            XAxisText = lTabPercStr,
                            XAxisValues = xAxisValues.Take(pointsCount).ToArray(),
                            YAxisText = lTabLinStr,
                            YAxisValues = yAxisValues.Take(pointsCount).ToArray(),
                            MinAdjustment = correctedHmin,
                            MaxAdjustment = correctedHmax,
                        }, curveName);

                        // From here on elements go into parentElement, so a later exception keeps
                        // the table and chart but drops the tank element and the scaled page.
                        parentElement.AddElement(linTabElement);
                        parentElement.AddElement(linearCurveParameter);
                        //---------------------------------------------------------------------------------------
                        if (variable.ValueStr.StartsWith("<"))
                        {
                            // A LinTabX text starting with "<" is taken as a serialized curve
                            // definition.
                            LinCurveDefinition tank = LinCurveDefinition.DeSerialize(variable.ValueStr);
                            // Only tank-based definitions receive the adjustment heights, with
                            // IsAdjustmentRelativeLinCurve set to false.
                            if (tank is TankDefinitionBase)
                            {
                                // Vesseltop
                                double h0 = deviceHeight - VariablesAccess.GetDblValue("Level_AdjustmentData_MinPhysicalValue");
                                // Vesselbottomm
                                double h100 = (VariablesAccess.GetDblValue("Level_AdjustmentData_MaxPhysicalValue") - VariablesAccess.GetDblValue("LinarizationCurve_SensorZeroToVesselTopDistance"));

                                // Both heights are converted from the device unit into the tank
                                // definition's unit. Before conversion, a total of 10.5, min
                                // physical 10, max physical 1 and socket 0.5 give h0 = 0.5 and
                                // h100 = 0.5.
                                int iLengthUnitIdx = unitList.UnitNo((tank as TankDefinitionBase).Unit);
                                h0 = unitList.ConvertUnit(h0, deviceUnitIdx, iLengthUnitIdx);
                                h100 = unitList.ConvertUnit(h100, deviceUnitIdx, iLengthUnitIdx);

                                (tank as TankDefinitionBase).AbglHeGrayed_0 = h0;
                                (tank as TankDefinitionBase).AbglHeGrayed_100 = h100;
                                (tank as TankDefinitionBase).IsAdjustmentRelativeLinCurve = false;
                            }

                            // Every deserialized definition gets a dimension element, whether or
                            // not it is tank-based.
                            SXmlElement dimElement = LinTabTankDefinition(tank, dictionary.Text("78"), BlockNo);
                            parentElement.AddElement(dimElement);
                        }

                        // Linearisation - Curve scaled
                        SXmlElement linScaledPageElement = new SXmlElement("Page");
                        // Separate page that carries the adjustment summary and the second table.
                        Documentation.AddAttribute("Label", dictionary.Text("devA_sId_130326_110816"), linScaledPageElement);
                        Documentation.AddAttribute("PageName", "LineraisationSkaled", linScaledPageElement);
                        Documentation.AddAttribute("GenericPage", false.ToString(), linScaledPageElement);
                        Documentation.AddAttribute("GuiVisible", true.ToString(), linScaledPageElement);

                        // The two label texts cut from the localized sentence name the values: the
                        // full scale with scaling unit, and the adjustment span in the device
                        // unit.
                        AddParameter("AdjustedVol", firstAdjustmentText, adjTxtA, linScaledPageElement);
                        AddParameter("AdjustedHeight", secondAdjustmentText, adjTxtB, linScaledPageElement);

                        linScaledPageElement.AddElement(linTabElement2Py);

                        // Attached last, after the chart and the optional tank element.
                        parentElement.AddElement(linScaledPageElement);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the method without rethrowing; the message is only kept in a
                // local variable.
                string strException = ex.Message;
            }
        }
    }
}
