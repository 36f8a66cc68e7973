/*
 * Writes the documentation for one block's linearization table: two parameter tables, a curve
 * image, an optional tank definition and a page showing the adjusted maximum level, all added to
 * parentElement. Output is produced only when the block's curve-type variable holds 128 or more. A
 * LinTabManager is loaded with the device's adjustment, scaling and vessel values and the percent
 * table, and then converts every table point into the displayed distance, height, percent,
 * linearized percent and scaled value. Extra rows are interpolated where the table crosses 0 % or
 * 100 %. All errors are caught and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.DataObjects;
using ZALVAREN.Documentation.Contracts.Enums;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        #region helpFunctions
        #region Kurve zur Lin kurven DarsTELLUNG

        /// <summary>
        /// Nothing is returned; results go into parentElement as child elements. Elements are
        /// appended only near the end, so an exception before the first AddElement on parentElement
        /// leaves it unchanged, while one thrown after it leaves the parameter and curve elements
        /// without the page.
        /// </summary>
        private void LinearisierungFmcw(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                // Starts at -1 and is set back to -1 before use, so every LinTabX and LinTabY
                // lookup through VariablesAccess below uses index -1, not the block number.
                int iTankCurveNr = -1;
                string sLinCurve = "LinearizationCurve";

                // Block 0 keeps the plain image name, and block 2 gives "LinearizationCurve2". The
                // same name is used for the Image element and for the generated picture, which
                // keeps the two linked.
                if (BlockNo > 0)
                {
                    sLinCurve += BlockNo.ToString();
                }

                // If the variable is missing, the method writes nothing.
                InstanceVariable inv = VariablesAccess.GetInstanceVariable("LinarizationCurve_CurveType", BlockNo);

                if (inv != null)
                {
                    iTankCurveNr = inv.ValueInt;

                    // Values below 128 also skip the whole section, so no tables, curve or page
                    // are written for them.
                    if (iTankCurveNr >= 128)
                    {
                        iTankCurveNr = -1;
                        // LinTanDef is read again near the end. If its string starts with "<", it
                        // is deserialized into a curve definition.
                        InstanceVariable LinTanDef = VariablesAccess.GetInstanceVariable("LinTabX", iTankCurveNr);

                        string sPar = LinTanDef.ValueStr;

                        // The cast throws if the namespace yields another functions type. That
                        // exception is caught at the end, and nothing is written.
                        P3Functions DeviceFunctions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        DtmMethodArgument oDmArg = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
                        UnitList unitList = new UnitList(2);

                        double min = 0;
                        double max = 100;

                        // tem is the device's physical unit code. It labels the distance and
                        // height columns and is the source unit for the tank-definition conversion
                        // further down.
                        int tem = devData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

                        string meas = unitList.Unit(tem);

                        // The scaling parameter names come from DeviceFunctions for this oDmArg,
                        // so the same lookup pattern is used for the min/max scale and the scaling
                        // format.
                        int tem1 = devData.GetVariable(DeviceFunctions.GetParNameScalingUnit(oDmArg)).ValueInt;
                        string scalUnit = unitList.Unit(tem1);

                        // These two headers are also the axis labels of the curve picture, so the
                        // table columns and the plot carry the same text.
                        string Prozentwert = dictionary.Text("78") + " [%]";
                        String LinProzentwert = dictionary.Text("2610") + " [%]";
                        string SkalierterWert = dictionary.Text("8") + " [" + meas + "]";

                        // These are only defaults. All three are rebuilt from device format
                        // settings before any value is formatted.
                        string format1 = "0.000";
                        string format3 = "0.000";
                        string format8 = "0.000";

                        // o1 holds all conversion state. Its adjustment, scale and vessel fields
                        // and its percent table must be set before CalculateToScaledTank, and
                        // every GetDisplayed call below depends on that order.
                        LinTabManager o1 = new LinTabManager();

                        double SensorZeroToTankTop = 0;
                        double CurveRange = 100;

                        // Takes the physical and percent adjustment pairs and returns two values
                        // through the ref arguments. These become o1's 0 % and 100 % adjustment
                        // distances.
                        DtmMethodsBase.NormalizePhysAdjTo100Percent(
                            devData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl,
                            devData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl,
                            devData.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl,
                            devData.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl,
                            ref SensorZeroToTankTop, ref CurveRange);
                        o1.AdjDist0 = (float)SensorZeroToTankTop;
                        o1.AdjDist100 = (float)CurveRange;

                        // The scale endpoints, socket height, vessel height, scaling unit and
                        // decimal count give o1 what it needs to map table positions to scaled and
                        // physical values.
                        o1.Scale0 = (float)devData.GetVariable(DeviceFunctions.GetParNameMinScale(oDmArg)).ValueDbl;
                        o1.Scale100 = (float)devData.GetVariable(DeviceFunctions.GetParNameMaxScale(oDmArg)).ValueDbl;
                        o1.SocketH = (float)devData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
                        o1.VesselH = (float)devData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
                        o1.ScalingUnit = tem1;
                        o1.ScalingFormat = devData.GetVariable(DeviceFunctions.GetParNameScalingFormat(oDmArg)).ValueInt;

                        // These are read from devData. The rows shown below are read from
                        // VariablesAccess instead.
                        InstanceVariableArray OrgTabX = (InstanceVariableArray)devData.GetVariable("LinTabX");
                        InstanceVariableArray OrgTabY = (InstanceVariableArray)devData.GetVariable("LinTabY");
                        for (int i = 0; i < OrgTabX.Variables.Count; i++)
                        {
                            float fPos = (float)OrgTabX.Variables[i].ValueDbl;
                            float fVal = (float)OrgTabY.Variables[i].ValueDbl;
                            o1.InitPercentTablePoint(fPos, fVal, i);
                            // The first point at or beyond 100 is still loaded, and later points
                            // are ignored. The display loop below uses the same cut-off.
                            if (fPos >= 100) break;
                        }
                        // Must follow the table load. Called earlier, the conversion would run on
                        // an incomplete table.
                        o1.CalculateToScaledTank();

                        // min and max are not read again after this point.
                        float scaled0 = (float)o1.GetDisplayedScaled(0);
                        float scaled100 = (float)o1.GetDisplayedScaled(100);

                        min = scaled0;
                        max = scaled100;

                        // The format is built from a decimal count: with FormatInfo 2, format3
                        // becomes "0.00". A negative count makes new string throw, which ends the
                        // section through the outer catch.
                        format3 = "0." + new string('0', (int)paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo", 3));
                        format8 = "0." + new string('0', DeviceFunctions.FormatInfoDeviceUnit(oDmArg));

                        format1 = "0." + new string('0', devData.GetVariable(DeviceFunctions.GetParNameScalingFormat(oDmArg)).ValueInt);

                        // Scale100 uses o1's own ScalingFormat decimals. Example: Scale100 = 50,
                        // ScalingFormat 2 and a unit text "m³" give "50.00 m³". sMaxLevelVol is
                        // the difference between the two adjustment distances, in the physical
                        // unit.
                        string sMaxLevel = o1.Scale100.ToString("0." + new string('0', o1.ScalingFormat)) + " " + scalUnit;
                        string sMaxLevelVol = (o1.AdjDist0 - o1.AdjDist100).ToString(format8) + " " + meas;

                        // The two values are first placed into the localized sentence and then
                        // searched for again. The text around them becomes the two labels on the
                        // page. Example: "Max A 50.00 m³ B 9.500 m" gives the labels "Max A" and
                        // "B".
                        string volume = dictionary.Text("Jonas_sId_130326_103759", sMaxLevel, sMaxLevelVol);
                        int maxLevelPos = volume.IndexOf(sMaxLevel);
                        int maxLevelVolPos = volume.IndexOf(sMaxLevelVol);

                        // maxLevelLabel is everything before the first value.
                        string maxLevelLabel = volume.Remove(maxLevelPos, volume.Length - maxLevelPos).Trim();
                        // maxLevelVolLabel is the text between the end of sMaxLevel and the start of
                        // sMaxLevelVol. A negative IndexOf result throws and ends the section.
                        string maxLevelVolLabel = volume.Remove(maxLevelVolPos, volume.Length - maxLevelVolPos).Remove(0, maxLevelPos + sMaxLevel.Length).Trim();

                        // Parameter for the first table. Its visibility and synchronization come
                        // from the LinTabX variable at index -1.
                        SXmlElement parameter1 = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", "LinTab", parameter1);
                        Documentation.AddAttribute("Text", dictionary.Text("mira_sId_121114_160359"), parameter1);
                        Documentation.AddAttribute("Visible", VariablesAccess.IsVisible("LinTabX", iTankCurveNr).ToString(), parameter1);
                        Documentation.AddAttribute("Synchronized", VariablesAccess.IsSyncronized("LinTabX", iTankCurveNr).ToString(), parameter1);

                        // Table 1 lists every visited point with its raw percent, its linearized
                        // percent and the converted distance. The Scaled column shows distance
                        // values in the physical unit.
                        SXmlElement table1 = new SXmlElement("Table");
                        Documentation.AddAttribute("Name", "LinTab", table1);
                        Documentation.AddAttribute("Visible", true.ToString(), table1);

                        SXmlElement column1 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Numbers", column1);
                        Documentation.AddAttribute("Text", "ID", column1);

                        SXmlElement column2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Percent", column2);
                        Documentation.AddAttribute("Text", Prozentwert, column2);

                        SXmlElement column3 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "LinPercent", column3);
                        Documentation.AddAttribute("Text", LinProzentwert, column3);

                        SXmlElement column4 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Scaled", column4);
                        Documentation.AddAttribute("Text", SkalierterWert, column4);

                        // Parameter for the second table. It is not added to parentElement
                        // directly but nested inside the page built at the end.
                        SXmlElement parameter2 = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", "LinTabSkaled", parameter2);
                        Documentation.AddAttribute("Text", dictionary.Text("Jonas_sId_130326_110816"), parameter2);
                        Documentation.AddAttribute("Visible", VariablesAccess.IsVisible("LinTabX", iTankCurveNr).ToString(), parameter2);
                        Documentation.AddAttribute("Synchronized", VariablesAccess.IsSyncronized("LinTabX", iTankCurveNr).ToString(), parameter2);

                        SXmlElement table2 = new SXmlElement("Table");
                        Documentation.AddAttribute("Name", "LinTabSkaled", table2);
                        Documentation.AddAttribute("Visible", true.ToString(), table2);

                        // Table 2 has one row per table point between 0 % and 100 %, plus
                        // interpolated rows where the curve crosses those limits.
                        SXmlElement column5 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Numbers2", column5);
                        Documentation.AddAttribute("Text", "ID", column5);

                        SXmlElement column6 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Distance2", column6);
                        // Distance and filling height share the physical unit; only the scaled
                        // column uses the scaling unit.
                        Documentation.AddAttribute("Text", dictionary.Text("8") + " [" + meas + "]", column6);

                        SXmlElement column7 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "FillingHight2", column7);
                        Documentation.AddAttribute("Text", dictionary.Text("2003") + " [" + meas + "]", column7);

                        SXmlElement column8 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Percent2", column8);
                        Documentation.AddAttribute("Text", dictionary.Text("9") + " [%]", column8);

                        SXmlElement column9 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "LinPercent2", column9);
                        Documentation.AddAttribute("Text", dictionary.Text("11") + " [%]", column9);

                        SXmlElement column10 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Scaled2", column10);
                        Documentation.AddAttribute("Text", dictionary.Text("10") + " [" + scalUnit + "]", column10);


                        // If either variable is not an InstanceVariableArray, the cast yields null
                        // and the Count access throws, ending the section through the outer catch.
                        InstanceVariableArray variable1 = VariablesAccess.GetInstanceVariable("LinTabX", iTankCurveNr) as InstanceVariableArray;
                        InstanceVariableArray variable2 = VariablesAccess.GetInstanceVariable("LinTabY", iTankCurveNr) as InstanceVariableArray;

                        // Holds the raw X and Y values for the picture. Entries after the loop's
                        // cut-off stay 0.
                        double[] lindist = new double[variable1.Variables.Count];
                        double[] linvol = new double[variable2.Variables.Count];

                        // MinValue marks "no previous point". Because of this, the crossing checks
                        // never fire on the first point.
                        float fpercLastStep = float.MinValue;
                        double dpercLastStep = double.MinValue;
                        int insertCount = 0;
                        for (int i = 0; i < variable1.Variables.Count; i++)
                        {

                            // The stored string is parsed and reformatted, so the table shows the
                            // number with the LinTabX decimal count rather than the raw text.
                            string table = variable1.Variables[i].ValueStr;
                            double distVal = DtmMethodsBase.DoubleParse(table);
                            table = distVal.ToString(format3);

                            string tableY = variable2.Variables[i].ValueStr;
                            tableY = DtmMethodsBase.DoubleParse(tableY).ToString(format3);

                            // All displayed values for a point come from o1 using its X position.
                            // Percent is compared as a formatted string further down.
                            float iPerc = o1.GetDisplayedPercent((float)distVal);
                            string distance = o1.GetDisplayedDistance((float)distVal).ToString(format8);
                            string volume2 = o1.GetDisplayedHeight((float)distVal).ToString(format8);

                            string Percent = iPerc.ToString(format3);
                            string Percent2 = o1.GetDisplayedLinPercent((float)distVal).ToString(format3);
                            string scal = o1.GetDisplayedScaled((float)distVal).ToString(format1);

                            // Table 1 gets a row for each visited point, whatever its percent, and
                            // row keys there follow i + 1 directly.
                            AddParameter("Number_" + (i + 1), (i + 1).ToString(), (i + 1).ToString(), column1);
                            AddParameter("LinTabX_" + (i + 1), ((i + 1)).ToString(), table, column2);
                            AddParameter("LinTabY_" + (i + 1), ((i + 1)).ToString(), tableY, column3);
                            AddParameter("Scaled_" + (i + 1), ((i + 1)).ToString(), distance, column4);

                            // Fires when the previous point lay below 0 % and this one is at or
                            // above it, meaning the curve crosses the 0 % boundary between them.
                            if (iPerc >= 0 && fpercLastStep < 0 && fpercLastStep != float.MaxValue && fpercLastStep != float.MinValue)
                            {
                                // No row is inserted if this point already displays as exactly 0
                                // at format3 precision, since its own row then marks the boundary.
                                if (Percent != (0).ToString(format3))
                                {
                                    float newNullPoint = 0;
                                    // Straight-line interpolation of X where percent equals 0.
                                    // Example: previous point X 10 at -20 %, current X 30 at 20 %:
                                    // 30 - (20 / 40) * 20 = 20.
                                    double newTablePos = distVal - ((distVal - dpercLastStep) / (iPerc - fpercLastStep) * (iPerc - newNullPoint));
                                    string distanceOfNewPoint = o1.GetDisplayedDistance((float)newTablePos).ToString(format8);
                                    string volumeOfNewPoint = o1.GetDisplayedHeight((float)newTablePos).ToString(format8);
                                    string PercentageOfNewPoint = o1.GetDisplayedPercent((float)newTablePos).ToString(format3);
                                    string LinPercentOfNewPoint = o1.GetDisplayedLinPercent((float)newTablePos).ToString(format3);
                                    string SkaledOfNewPoint = o1.GetDisplayedScaled((float)newTablePos).ToString(format1);

                                    // The inserted row has an empty ID, so it shows as not being
                                    // an original table point. insertCount then shifts the keys of
                                    // later rows by one.
                                    AddParameter("Number2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), "", column5);
                                    AddParameter("Distance2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), distanceOfNewPoint, column6);
                                    AddParameter("FillingHight2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), volumeOfNewPoint, column7);
                                    AddParameter("Percent2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), PercentageOfNewPoint, column8);
                                    AddParameter("LinPercent2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), LinPercentOfNewPoint, column9);
                                    AddParameter("Scaled2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), SkaledOfNewPoint, column10);
                                    insertCount++;
                                }
                            }

                            // The same crossing check for the 100 % boundary. If one step jumps
                            // from below 0 % to 100 % or more, both rows are inserted, the 0 % one
                            // first, so table 2 stays in ascending order.
                            if (iPerc >= 100 && fpercLastStep < 100 && fpercLastStep != float.MaxValue && fpercLastStep != float.MinValue)
                            {
                                if (Percent != (100).ToString(format3))
                                {
                                    float newNullPoint = 100;
                                    // Same interpolation with target 100. Example: previous X 80
                                    // at 90 %, current X 100 at 110 %: 100 - (20 / 20) * 10 = 90.
                                    double newTablePos = distVal - ((distVal - dpercLastStep) / (iPerc - fpercLastStep) * (iPerc - newNullPoint));
                                    string distanceOfNewPoint = o1.GetDisplayedDistance((float)newTablePos).ToString(format8);
                                    string volumeOfNewPoint = o1.GetDisplayedHeight((float)newTablePos).ToString(format8);
                                    string PercentageOfNewPoint = o1.GetDisplayedPercent((float)newTablePos).ToString(format3);
                                    string LinPercentOfNewPoint = o1.GetDisplayedLinPercent((float)newTablePos).ToString(format3);
                                    string SkaledOfNewPoint = o1.GetDisplayedScaled((float)newTablePos).ToString(format1);

                                    AddParameter("Number2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), "", column5);
                                    AddParameter("Distance2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), distanceOfNewPoint, column6);
                                    AddParameter("FillingHight2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), volumeOfNewPoint, column7);
                                    AddParameter("Percent2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), PercentageOfNewPoint, column8);
                                    AddParameter("LinPercent2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), LinPercentOfNewPoint, column9);
                                    AddParameter("Scaled2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), SkaledOfNewPoint, column10);
                                    insertCount++;
                                }
                            }

                            // Updated after both crossing checks, so the checks compare the
                            // current point with the one before it.
                            fpercLastStep = iPerc;
                            dpercLastStep = distVal;

                            // Points outside 0 to 100 % are left out of table 2 but still used as
                            // the previous step. Their skipped index leaves a gap in the row keys.
                            if (iPerc >= 0 && iPerc <= 100)
                            {
                                // The row key includes insertCount, but the ID shown is the
                                // original point number. After one inserted row, point 3 has key 4
                                // and still shows 3.
                                AddParameter("Number2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), (i + 1).ToString(), column5);
                                AddParameter("Distance2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), distance, column6);
                                AddParameter("FillingHight2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), volume2, column7);
                                AddParameter("Percent2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), Percent, column8);
                                AddParameter("LinPercent2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), Percent2, column9);
                                AddParameter("Scaled2_" + (i + 1 + insertCount), (i + 1 + insertCount).ToString(), scal, column10);
                            }
                            // The picture uses the unconverted numeric values, not the displayed
                            // conversions.
                            lindist[i] = variable1.Variables[i].ValueDbl;
                            linvol[i] = variable2.Variables[i].ValueDbl;


                            // Setting i to Count ends the loop after this point. This matches the
                            // cut-off used when loading o1, so tables, picture and conversion all
                            // end at the first X of 100 or more.
                            if (variable1.Variables[i].ValueDbl >= 100) i = variable1.Variables.Count;

                        }
                        // Columns are attached only after all rows are added. Their order here
                        // sets the column order of each table.
                        table1.AddElement(column1);
                        table1.AddElement(column2);
                        table1.AddElement(column3);
                        table1.AddElement(column4);

                        // parameter1 wraps table1 and is later added to parentElement directly.
                        parameter1.AddElement(table1);

                        table2.AddElement(column5);
                        table2.AddElement(column6);
                        table2.AddElement(column7);
                        table2.AddElement(column8);
                        table2.AddElement(column9);
                        table2.AddElement(column10);

                        // parameter2 is later placed inside the page, not in parentElement.
                        parameter2.AddElement(table2);

                        // The curve parameter is named after the page, and its Image element
                        // carries the same name as the generated picture.
                        SXmlElement paraCurve = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", sPageName + "_Curve", paraCurve);
                        Documentation.AddAttribute("Text", dictionary.Text("3343"), paraCurve);
                        Documentation.AddAttribute("Visible", true.ToString(), paraCurve);
                        Documentation.AddAttribute("Synchronized", true.ToString(), paraCurve);

                        SXmlElement Image = new SXmlElement("Image");
                        Documentation.AddAttribute("Name", sLinCurve, Image);

                        paraCurve.AddElement(Image);

                        // These defaults stay in place if reading the adjustment values throws.
                        double min1 = 0;
                        double max1 = 100;
                        // Top reference is the socket distance plus the vessel height, the point
                        // from which the physical adjustment values are measured back down.
                        double topRefPoint = VariablesAccess.GetDblValue("LinarizationCurve_SensorZeroToVesselTopDistance")
                            + VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight");
                        // Only exceptions from the reads are caught here. A zero vessel height
                        // gives infinity or NaN without throwing, because this is double division.
                        try
                        {
                            // Example: socket 0.5 and vessel height 10 give a top of 10.5. A min
                            // physical value of 10 gives (10.5 - 10) / 10 * 100 = 5, and a max of
                            // 1 gives 95.
                            min1 = ((topRefPoint - VariablesAccess.GetDblValue("Level_AdjustmentData_MinPhysicalValue")) / VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight"))
                                * 100;

                            max1 = ((topRefPoint - VariablesAccess.GetDblValue("Level_AdjustmentData_MaxPhysicalValue")) / VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight"))
                                * 100;
                        }
                        catch { }

                        // Created on first use so the picture generator has a list to work with.
                        if (images == null) images = new List<Picture>();

                        // The count it returns limits both axis arrays, keeping the X and Y values
                        // the same length.
                        int amountPoints = GetPointsCount(lindist);

                        // The picture uses the same image name as the Image element above, with
                        // the min/max adjustment percentages passed along with the curve points.
                        GenerateLinPicture(PictureGenerator,
                            new LinearisationCurveDto
                            {
                                XAxisText = Prozentwert,
                                XAxisValues = lindist.Take(amountPoints).ToArray(),
                                YAxisText = LinProzentwert,
                                YAxisValues = linvol.Take(amountPoints).ToArray(),
                                MinAdjustment = min1,
                                MaxAdjustment = max1,
                            },
                            sLinCurve);

                        // First writes to parentElement. From here on, a failure leaves these two
                        // elements in place without the page.
                        parentElement.AddElement(parameter1);
                        parentElement.AddElement(paraCurve);// Curve für LinTab
                        // Only definitions stored as serialized markup are expanded into an extra
                        // element.
                        if (LinTanDef.ValueStr.StartsWith("<"))
                        {
                            LinCurveDefinition lintTabDef = LinCurveDefinition.DeSerialize(LinTanDef.ValueStr);
                            // Only tank-type definitions get their grayed adjustment heights
                            // replaced. Other definition types are passed on unchanged.
                            if (lintTabDef is TankDefinitionBase)
                            {
                                // Height is the distance from the top reference to the min
                                // adjustment. Length is the max adjustment minus the socket
                                // distance. Both are in the device's physical unit.
                                double Height = topRefPoint - VariablesAccess.GetDblValue("Level_AdjustmentData_MinPhysicalValue");
                                double Length = VariablesAccess.GetDblValue("Level_AdjustmentData_MaxPhysicalValue") - VariablesAccess.GetDblValue("LinarizationCurve_SensorZeroToVesselTopDistance");

                                // The values are converted between the device physical unit (tem)
                                // and the unit stored in the definition, so the grayed values
                                // match the definition's own unit.
                                int origUnit = unitList.UnitNo((lintTabDef as TankDefinitionBase).Unit);
                                Height = unitList.ConvertUnit(Height, tem, origUnit);
                                Length = unitList.ConvertUnit(Length, tem, origUnit);

                                (lintTabDef as TankDefinitionBase).AbglHeGrayed_0 = Height;
                                (lintTabDef as TankDefinitionBase).AbglHeGrayed_100 = Length;
                                (lintTabDef as TankDefinitionBase).IsAdjustmentRelativeLinCurve = false;
                            }

                            // The percent header text from the first table is passed in, so the
                            // tank-definition element uses the same percent label.
                            SXmlElement linTabReader = LinTabTankDefinition(lintTabDef, dictionary.Text("78"), BlockNo);

                            parentElement.AddElement(linTabReader);
                        }


                        // This page holds the adjusted maximum level, the matching volume and the
                        // second table.
                        SXmlElement page = new SXmlElement("Page");
                        Documentation.AddAttribute("Label", dictionary.Text("Jonas_sId_130326_110816"), page);
                        Documentation.AddAttribute("PageName", "LineraisationSkaled", page);
                        Documentation.AddAttribute("GenericPage", false.ToString(), page);
                        Documentation.AddAttribute("GuiVisible", true.ToString(), page);


                        // Labels and values come from the split sentence above, so each label is
                        // shown next to the value it preceded.
                        AddParameter("AdjustedVol", maxLevelLabel, sMaxLevel, page);
                        AddParameter("AdjustedHeight", maxLevelVolLabel, sMaxLevelVol, page);

                        // parameter2 with table2 reaches the output only through this page.
                        page.AddElement(parameter2);
                        parentElement.AddElement(page);
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is only stored in locals, so the caller never sees it. Any partial
                // output stays as it was.
                string s = e.StackTrace;
                string message = e.Message;
            }
        }
        #endregion
        #endregion
    }
}
